// Stand-in: the rich-text view and dialog (native half) and the view manager.
// RichTextDotNetView: +0 its name (CString), +4 the content version, +8 the changed count (edits
// since the last rendering), +84 the text lines (CStringArray), +112 the temp file path (CString),
// +116 the mode, +128 the rendered size in bytes, +144 the version last rendered.
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 148)] internal struct RichTextDotNetView { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct BTRichTextDialog
{
    public enum SizeAndScaleOption { }
}

namespace BarTender.Managed
{
    /// <summary>The rendered views, by name.</summary>
    public static class RichTextViewManager
    {
        internal static readonly HashSet<string> Views = new HashSet<string>();

        public static void RemoveView(string name)
        {
            Views.Remove(name);
        }
    }
}

internal unsafe partial class Module1
{
    internal static bool RichTextViewIsChanged(RichTextDotNetView* b) => *(int*)((byte*)b + 8) != 0;

    internal static uint RichTextViewGetVersion(RichTextDotNetView* b) => *(uint*)((byte*)b + 4);

    /// <summary>Renders the lines into a new temp file, registers the view under its name and
    /// clears the changed count.</summary>
    internal static void RichTextViewRender(RichTextDotNetView* b)
    {
        byte* v = (byte*)b;
        var lines = new string[*(int*)(v + 92)];
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i] = new string(SimpleStringGetString((ATL.CSimpleStringT*)(*(int*)(v + 88) + i * 4)));
        }
        string path = Path.GetTempFileName();
        File.WriteAllText(path, "{\\rtf1 " + string.Join("\\par ", lines) + "}");
        StringAssign((ATL.CStringT*)(v + 112), path);
        *(int*)(v + 128) = (int)new FileInfo(path).Length;
        *(int*)(v + 8) = 0;
        BarTender.Managed.RichTextViewManager.Views.Add(new string(SimpleStringGetString((ATL.CSimpleStringT*)b)));
    }

    internal static int DeleteFileW(char* lpFileName)
    {
        string path = new string(lpFileName);
        if (!File.Exists(path))
        {
            return 0;
        }
        File.Delete(path);
        return 1;
    }
}
