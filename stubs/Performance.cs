// Stand-in: the performance publisher's native half (registering the counter category, and the
// publisher block the module's Publisher* functions use). The counting is Mono's own
// System.Diagnostics.PerformanceCounter. Mono keeps one value per counter name whatever the
// instance, so each counter's total twin is a counter of its own ("Total " + name), and it
// refuses to delete a category once a counter of it has been used in the process.
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>+4..+24 the six counters, +28..+48 their total twins (GC handles); +56 the category
/// name, +60 the mutex (GC handles); +64 the enable byte.</summary>
[StructLayout(LayoutKind.Sequential, Size = 68)] internal struct PerformancePublisher { }

internal unsafe partial class Module1
{
    internal const string PerformanceCategory = "Label Printing";
    internal static readonly string[] PerformanceCounterNames = { "Start", "Stop", "Size", "Counter 3", "Counter 4", "Label image" };
    private static PerformancePublisher* s_publisher;

    /// <summary>Registers the category with every counter and its total twin.</summary>
    internal static void RegisterPerformanceCategory()
    {
        if (PerformanceCounterCategory.Exists(PerformanceCategory))
        {
            return;
        }
        CounterCreationDataCollection counters = new CounterCreationDataCollection();
        foreach (string name in PerformanceCounterNames)
        {
            counters.Add(new CounterCreationData(name, "", PerformanceCounterType.NumberOfItems32));
            counters.Add(new CounterCreationData("Total " + name, "", PerformanceCounterType.NumberOfItems32));
        }
        PerformanceCounterCategory.Create(PerformanceCategory, "", PerformanceCounterCategoryType.MultiInstance, counters);
    }

    internal static void UnregisterPerformanceCategory()
    {
        if (PerformanceCounterCategory.Exists(PerformanceCategory))
        {
            PerformanceCounterCategory.Delete(PerformanceCategory);
        }
    }

    /// <summary>The publisher, made on first use; it publishes only if the category was registered
    /// by then.</summary>
    internal static PerformancePublisher* GetPerformancePublisher()
    {
        if (s_publisher != null)
        {
            return s_publisher;
        }
        PerformancePublisher* p = (PerformancePublisher*)@new(68u);
        StringHandleAssign(StringHandleInit((GcRootString*)((byte*)p + 56)), PerformanceCategory);
        *(int*)((byte*)p + 60) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(new Mutex()));
        string instance = Process.GetCurrentProcess().Id.ToString();
        for (int i = 0; i < 6; i++)
        {
            string name = PerformanceCounterNames[i];
            *(int*)((byte*)p + 4 + i * 4) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(PublisherCreateCounter(p, name, instance)));
            *(int*)((byte*)p + 28 + i * 4) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(PublisherCreateCounter(p, "Total " + name, "_Total")));
        }
        *((byte*)p + 64) = PerformanceCounterCategory.Exists(PerformanceCategory) ? (byte)1 : (byte)0;
        s_publisher = p;
        return p;
    }
}
