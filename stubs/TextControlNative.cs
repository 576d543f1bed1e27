// Stand-in: the text label object, its view, the document and its selection (native half), and
// the GDI fonts: an HFONT is the int of a GC handle to a System.Drawing.Font.
// Layouts: TextControlData +1000 the placement, +1004 the reading direction (2 = right to left),
// +1008 its FormatDoc*. FormatDoc +100 its SelectionManager*. SelectionManager +96 the count of
// selected objects, +140 the selected data. CGdiObject +4 its handle. LOGFONT: +0 height, +16
// weight, +20 italic, +21 underline, +22 strike-out, +23 charset, +28 the face name.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

[StructLayout(LayoutKind.Sequential, Size = 1012)] internal struct TextControlData
{
    public enum Placement { }
}
[StructLayout(LayoutKind.Sequential, Size = 700)] internal struct TextControlView { }
[StructLayout(LayoutKind.Sequential, Size = 200)] internal struct FormatDoc { }
[StructLayout(LayoutKind.Sequential, Size = 144)] internal struct SelectionManager { }

internal unsafe partial class Module1
{
    private static readonly Dictionary<int, uint> s_windowStyles = new Dictionary<int, uint>();

    /// <summary>The WM_COMMAND messages sent: target window handle and command id; the host
    /// delivers them from this list.</summary>
    internal static readonly List<KeyValuePair<int, uint>> Commands = new List<KeyValuePair<int, uint>>();

    /// <summary>Makes the screen font's handle from its LOGFONT, once.</summary>
    internal static void ScreenFontCreateHandle(ScreenFont* b)
    {
        if (b != null && *(int*)((byte*)b + 4) == 0)
        {
            *(int*)((byte*)b + 4) = (int)CreateFontIndirectW((tagLOGFONTW*)((byte*)b + 8));
        }
    }

    internal static int TextControlDataGetTextDirection(TextControlData* b) => *(int*)((byte*)b + 1004);

    /// <summary>CWnd::ModifyStyle: the window's style bits are kept here; 0x2000 (right-to-left
    /// reading) is the control's RightToLeft. Gives 0 when nothing changed.</summary>
    internal static int WndModifyStyle(CWnd* b, uint dwRemove, uint dwAdd, uint nFlags)
    {
        Control c = ControlOf(b);
        int h = *(int*)((byte*)b + 32);
        if (!s_windowStyles.TryGetValue(h, out uint old) && c != null && c.RightToLeft == RightToLeft.Yes)
        {
            old = 0x2000u;
        }
        uint style = (old & ~dwRemove) | dwAdd;
        s_windowStyles[h] = style;
        if (style == old)
        {
            return 0;
        }
        if (c != null)
        {
            c.RightToLeft = (style & 0x2000u) != 0 ? RightToLeft.Yes : RightToLeft.No;
        }
        return 1;
    }

    internal static FormatDoc* TextControlDataGetFormatDoc(TextControlData* b) => (FormatDoc*)*(int*)((byte*)b + 1008);

    internal static SelectionManager* FormatDocGetSelectionManager(FormatDoc* b) => (SelectionManager*)*(int*)((byte*)b + 100);

    internal static TextControlData.Placement TextControlDataGetPlacement(TextControlData* b) => (TextControlData.Placement)(*(int*)((byte*)b + 1000));

    /// <summary>Sends WM_COMMAND with the id to the window.</summary>
    internal static void WndSendCommand(CWnd* b, uint commandId)
    {
        Commands.Add(new KeyValuePair<int, uint>(*(int*)((byte*)b + 32), commandId));
    }

    /// <summary>CGdiObject::Attach: 0 for a null handle.</summary>
    internal static int GdiObjectAttach(CGdiObject* b, void* hObject)
    {
        if (hObject == null)
        {
            return 0;
        }
        *(int*)((byte*)b + 4) = (int)hObject;
        return 1;
    }

    internal static void* CreateFontIndirectW(tagLOGFONTW* lplf)
    {
        return (void*)(int)GCHandle.ToIntPtr(GCHandle.Alloc(FontFromLogFont(lplf)));
    }

    /// <summary>The font a LOGFONT names: a negative or positive height in pixels (0: the default
    /// size), bold from weight 600.</summary>
    internal static Font FontFromLogFont(tagLOGFONTW* lf)
    {
        byte* p = (byte*)lf;
        FontStyle style = (*(int*)(p + 16) >= 600 ? FontStyle.Bold : 0) | (p[20] != 0 ? FontStyle.Italic : 0)
            | (p[21] != 0 ? FontStyle.Underline : 0) | (p[22] != 0 ? FontStyle.Strikeout : 0);
        string face = new string((char*)(p + 28), 0, 32).Split('\0')[0];
        if (face.Length == 0)
        {
            face = Control.DefaultFont.Name;
        }
        int height = Math.Abs(*(int*)p);
        return height == 0
            ? new Font(face, Control.DefaultFont.SizeInPoints, style, GraphicsUnit.Point, p[23])
            : new Font(face, height, style, GraphicsUnit.Pixel, p[23]);
    }
}
