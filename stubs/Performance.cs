// Stand-in: the performance publisher's native half.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 68)] internal struct PerformancePublisher { }

internal unsafe partial class Module1
{
    internal static void dib() => throw new System.NotImplementedException();
    internal static void dic() => throw new System.NotImplementedException();
    internal static PerformancePublisher* dbg() => throw new System.NotImplementedException();
}
