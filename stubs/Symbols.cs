// Stand-in: the symbol button and symbol dialog (native half) and the maker's symbol form.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 320)] internal struct BTSymbolButton { }
[StructLayout(LayoutKind.Sequential, Size = 300)] internal struct SBitmapButton { }
[StructLayout(LayoutKind.Sequential, Size = 48)] internal unsafe partial struct SSymbolDialog { }

namespace Seagull.Text.Symbols
{
    public class SymbolForm : System.Windows.Forms.Form
    {
        public void Show(System.IntPtr owner) => throw new System.NotImplementedException();
        public void InvokeClose() => throw new System.NotImplementedException();
    }
}

internal unsafe partial class Module1
{
    internal static AFX_MSGMAP* dwx() => throw new System.NotImplementedException();
    internal static void fgq(SBitmapButton* b, uint nFlags, CPoint point) => throw new System.NotImplementedException();
    internal static void dxf(BTSymbolButton* b) => throw new System.NotImplementedException();
    internal static void fad(CWnd* b) => throw new System.NotImplementedException();
    internal static void eia(SSymbolDialog* b) => throw new System.NotImplementedException();
    internal static void OnSymbolDialogClosed(SSymbolDialog* b, object sender, System.Windows.Forms.FormClosedEventArgs e) => throw new System.NotImplementedException();
    internal static void OnSymbolDialogVisibleChanged(SSymbolDialog* b, object sender, System.EventArgs e) => throw new System.NotImplementedException();
}
