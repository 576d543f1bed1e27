// Stand-in: the rich-text view and dialog (native half) and the view manager.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 148)] internal struct RichTextDotNetView { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct BTRichTextDialog
{
    public enum SizeAndScaleOption { }
}

namespace BarTender.Managed
{
    public static class RichTextViewManager
    {
        public static void RemoveView(string name) => throw new System.NotImplementedException();
    }
}

internal unsafe partial class Module1
{
    internal static bool ecc(RichTextDotNetView* b) => throw new System.NotImplementedException();
    internal static uint eci(RichTextDotNetView* b) => throw new System.NotImplementedException();
    internal static void ece(RichTextDotNetView* b) => throw new System.NotImplementedException();
    internal static int DeleteFileW(char* lpFileName) => throw new System.NotImplementedException();
}
