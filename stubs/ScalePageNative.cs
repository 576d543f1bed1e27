// Stand-in: the scale page's native half.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 1612)] internal struct ScalePage { }

internal unsafe partial class Module1
{
    internal static ScalePage* dsl(ScalePage* b) => throw new System.NotImplementedException();
    internal static void dtm(ScalePage* b, bool bEnable) => throw new System.NotImplementedException();
}
