// Stand-in: the symbol button and symbol dialog (native half) and the maker's symbol form.
// BTSymbolButton: a CWnd (+32 its window, a push-like CheckBox whose Checked is the pushed state),
// +292 its SSymbolDialog*, +300 the object data, +308 the edit control.
// SSymbolDialog: +12 gcroot of the SymbolForm, +16 the delegate map (+20 its GC handle), +28 the
// parent CWnd* (read as a pointer: +32 stays 0), +36 the callback object (the button) that the
// form's events report to.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

[StructLayout(LayoutKind.Sequential, Size = 320)] internal struct BTSymbolButton { }
[StructLayout(LayoutKind.Sequential, Size = 300)] internal struct SBitmapButton { }
[StructLayout(LayoutKind.Sequential, Size = 48)] internal unsafe partial struct SSymbolDialog { }

namespace Seagull.Text.Symbols
{
    public class SymbolForm : Form
    {
        /// <summary>Shows the form owned by the form of the window owner (none for zero).</summary>
        public void Show(IntPtr owner)
        {
            Control c = owner == IntPtr.Zero ? null : Control.FromHandle(owner);
            Owner = c?.FindForm();
            Show();
        }

        public void InvokeClose()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(Close));
            }
            else
            {
                Close();
            }
        }
    }
}

internal unsafe partial class Module1
{
    private static IntPtr s_symbolButtonMap;

    internal static AFX_MSGMAP* BTSymbolButtonGetThisMessageMap() => NewMessageMap(ref s_symbolButtonMap);

    /// <summary>CButton's default mouse release: the button pops up (BM_SETSTATE 0).</summary>
    internal static void BitmapButtonOnLButtonUp(SBitmapButton* b, uint nFlags, CPoint point)
    {
        SendMessageW((HWND__*)*(int*)((byte*)b + 32), 243u, 0u, 0);
    }

    /// <summary>The symbol action: shows the symbol dialog, made on first use with the button's
    /// parent window as its parent and the button as its callback object.</summary>
    internal static void BTSymbolButtonShowSymbolDialog(BTSymbolButton* b)
    {
        byte* dialog = (byte*)*(int*)((byte*)b + 292);
        if (dialog == null)
        {
            dialog = (byte*)@new(48u);
            *(int*)(dialog + 20) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
            Control parent = ControlOf((CWnd*)b).Parent;
            *(int*)(dialog + 28) = parent == null ? 0 : (int)WndFromHandle((HWND__*)parent.Handle);
            *(int*)(dialog + 36) = (int)b;
            *(int*)((byte*)b + 292) = (int)dialog;
        }
        SSymbolDialogShow((SSymbolDialog*)dialog);
    }

    /// <summary>CWnd::Default for the key message: nothing the module observes.</summary>
    internal static void WndDefault(CWnd* b)
    {
    }

    /// <summary>Makes the form when there is none or it was disposed (closed), and subscribes the
    /// dialog's proxy to its FormClosed and VisibleChanged.</summary>
    internal static void SSymbolDialogEnsureForm(SSymbolDialog* b)
    {
        int* slot = (int*)((byte*)b + 12);
        if (*slot == 0)
        {
            *slot = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        }
        GCHandle root = GCHandle.FromIntPtr(new IntPtr(*slot));
        if (root.Target != null && !((Form)root.Target).IsDisposed)
        {
            return;
        }
        var form = new Seagull.Text.Symbols.SymbolForm();
        root.Target = form;
        SSymbolDialog.delegate_proxy_type proxy = GetSymbolDialogDelegateProxy((msclr.delegate_map.@internal.SymbolDialogDelegateMap*)((byte*)b + 16), b);
        form.FormClosed += proxy.FormClosed;
        form.VisibleChanged += proxy.VisibleChanged;
    }

    internal static void OnSymbolDialogClosed(SSymbolDialog* b, object sender, FormClosedEventArgs e)
    {
        SymbolDialogClosedCallback((void*)*(int*)((byte*)b + 36));
    }

    internal static void OnSymbolDialogVisibleChanged(SSymbolDialog* b, object sender, EventArgs e)
    {
        SymbolDialogVisibilityCallback((void*)*(int*)((byte*)b + 36), ((Form)sender).Visible);
    }
}
