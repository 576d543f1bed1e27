using System;
using System.Runtime.InteropServices;
using Seagull.Librarian.LocationSetup;

internal unsafe partial class Module1
{
    /// <summary>
    /// Puts a new LocationManager into the gcroot at +0xc unless it already holds one.
    /// </summary>
    internal static void EnsureLocationManager(SLocationManager* b)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)((nint)b + 0xc)));
        if (handle.Target == null)
        {
            handle.Target = new LocationManager();
        }
    }

    /// <summary>
    /// Puts a new LocationSetup into the gcroot at +0x10 unless it already holds one.
    /// </summary>
    internal static void EnsureLocationSetup(SLocationManager* b)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)((nint)b + 0x10)));
        if (handle.Target == null)
        {
            handle.Target = new LocationSetup();
        }
    }
}
