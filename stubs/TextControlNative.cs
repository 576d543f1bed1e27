// Stand-in: the text label object, its view, the document and its selection (native half).
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 1000)] internal struct TextControlData
{
    public enum Placement { }
}
[StructLayout(LayoutKind.Sequential, Size = 700)] internal struct TextControlView { }
[StructLayout(LayoutKind.Sequential, Size = 200)] internal struct FormatDoc { }
[StructLayout(LayoutKind.Sequential, Size = 144)] internal struct SelectionManager { }

internal unsafe partial class Module1
{
    internal static void fee(ScreenFont* b) => throw new System.NotImplementedException();
    internal static int exf(TextControlData* b) => throw new System.NotImplementedException();
    internal static int ewl(CWnd* b, uint dwRemove, uint dwAdd, uint nFlags) => throw new System.NotImplementedException();
    internal static FormatDoc* fdk(TextControlData* b) => throw new System.NotImplementedException();
    internal static SelectionManager* ffp(FormatDoc* b) => throw new System.NotImplementedException();
    internal static TextControlData.Placement ffs(TextControlData* b) => throw new System.NotImplementedException();
    internal static void ffj(CWnd* b, uint commandId) => throw new System.NotImplementedException();
    internal static int fgj(CGdiObject* b, void* hObject) => throw new System.NotImplementedException();
    internal static void* CreateFontIndirectW(tagLOGFONTW* lplf) => throw new System.NotImplementedException();
}
