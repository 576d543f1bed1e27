// Stand-in: MFC windows over WinForms controls, the Win32 calls the module makes, and MFC's
// exceptions (one exception type each). A CWnd is a native block whose int at +32 is a control's
// Handle; a hosted control's CWnd has its CWinFormsControlSite* at +80.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualC.MFC;

internal unsafe partial class Module1
{
    private static readonly Dictionary<int, IntPtr> s_windows = new Dictionary<int, IntPtr>();

    internal static Control ControlFromHandle(HWND__* h) => h == null ? null : Control.FromHandle((IntPtr)h);

    internal static Control ControlOf(CWnd* w) => w == null ? null : ControlFromHandle(GetSafeHwnd(w));

    /// <summary>Makes the CWnd block w the window of control c.</summary>
    internal static CWnd* AttachControl(CWnd* w, Control c)
    {
        int h = (int)c.Handle;
        *(int*)((byte*)w + 32) = h;
        lock (s_windows)
        {
            s_windows[h] = (IntPtr)w;
        }
        return w;
    }

    /// <summary>Hosts c in the CWnd block w: a site at +80 whose +240 holds a GC handle to the
    /// events helper that names the control.</summary>
    internal static CWnd* HostControl(CWnd* w, Control c)
    {
        AttachControl(w, c);
        CWinFormsEventsHelper helper = new CWinFormsEventsHelper();
        helper.m_pControl = c;
        byte* site = (byte*)@new(300u);
        *(int*)(site + 240) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(helper));
        *(int*)((byte*)w + 80) = (int)site;
        return w;
    }

    /// <summary>CWnd::FromHandle: the window's CWnd, made on first use.</summary>
    internal static CWnd* WndFromHandle(HWND__* h)
    {
        if (h == null)
        {
            return null;
        }
        lock (s_windows)
        {
            if (s_windows.TryGetValue((int)h, out IntPtr w))
            {
                return (CWnd*)w;
            }
        }
        CWnd* block = (CWnd*)@new(128u);
        *(int*)((byte*)block + 32) = (int)h;
        lock (s_windows)
        {
            s_windows[(int)h] = (IntPtr)block;
        }
        return block;
    }

    /// <summary>CWnd::DestroyWindow: the control is disposed and the CWnd forgets it.</summary>
    internal static int WndDestroyWindow(CWnd* b)
    {
        if (b == null || *(int*)((byte*)b + 32) == 0)
        {
            return 0;
        }
        int h = *(int*)((byte*)b + 32);
        Control c = ControlFromHandle((HWND__*)h);
        lock (s_windows)
        {
            s_windows.Remove(h);
        }
        *(int*)((byte*)b + 32) = 0;
        byte* site = (byte*)*(int*)((byte*)b + 80);
        if (site != null)
        {
            FreeGcRootSlot(site + 240);
            free(site);
            *(int*)((byte*)b + 80) = 0;
        }
        if (c != null)
        {
            c.Dispose();
        }
        return 1;
    }

    /// <summary>CWnd::GetDlgItem: the child whose Name is the id in decimal.</summary>
    internal static CWnd* WndGetDlgItem(CWnd* b, int id)
    {
        Control parent = ControlOf(b);
        if (parent == null)
        {
            return null;
        }
        Control[] found = parent.Controls.Find(id.ToString(), true);
        return found.Length == 0 ? null : WndFromHandle((HWND__*)found[0].Handle);
    }

    /// <summary>CWnd::ShowWindow: SW_HIDE (0) hides, anything else shows; gives the old state.</summary>
    internal static int WndShowWindow(CWnd* b, int nCmdShow)
    {
        Control c = ControlOf(b);
        bool was = c.Visible;
        c.Visible = nCmdShow != 0;
        return was ? 1 : 0;
    }

    /// <summary>CWnd::EnableWindow.</summary>
    internal static int WndEnableWindow(CWnd* b, int bEnable)
    {
        Control c = ControlOf(b);
        bool wasDisabled = !c.Enabled;
        c.Enabled = bEnable != 0;
        return wasDisabled ? 1 : 0;
    }

    /// <summary>CWnd::UpdateWindow.</summary>
    internal static void WndUpdateWindow(CWnd* b)
    {
        ControlOf(b).Update();
    }

    /// <summary>CWnd::SetWindowText.</summary>
    internal static void WndSetWindowText(CWnd* b, char* text)
    {
        ControlOf(b).Text = new string(text);
    }

    internal static int GetWindowRect(HWND__* hWnd, tagRECT* lpRect)
    {
        Control c = ControlFromHandle(hWnd);
        if (c == null)
        {
            return 0;
        }
        Rectangle r = c.Parent == null ? c.Bounds : c.Parent.RectangleToScreen(c.Bounds);
        int* rect = (int*)lpRect;
        rect[0] = r.Left;
        rect[1] = r.Top;
        rect[2] = r.Right;
        rect[3] = r.Bottom;
        return 1;
    }

    /// <summary>The messages the module sends.</summary>
    internal static int SendMessageW(HWND__* hWnd, uint msg, uint wParam, int lParam)
    {
        Control c = ControlFromHandle(hWnd);
        if (c == null)
        {
            return 0;
        }
        switch (msg)
        {
            case 48:
                c.Font = wParam == 0 ? Control.DefaultFont : (Font)GCHandle.FromIntPtr(new IntPtr((int)wParam)).Target;
                return 0;
            case 240:
                return c is CheckBox box ? (int)box.CheckState : 0;
            case 243:
                if (c is CheckBox pushed)
                {
                    pushed.Checked = wParam != 0;
                }
                return 0;
            case 327:
                return ((ComboBox)c).SelectedIndex;
            case 331:
                ((ComboBox)c).Items.Clear();
                return 0;
            case 1025:
            {
                ProgressBar bar = (ProgressBar)c;
                int previous = bar.Maximum << 16 | bar.Minimum;
                bar.Minimum = (short)(lParam & 0xFFFF);
                bar.Maximum = (short)(lParam >> 16);
                return previous;
            }
            case 1026:
            {
                ProgressBar bar = (ProgressBar)c;
                int previous = bar.Value;
                bar.Value = Math.Min(Math.Max((int)wParam, bar.Minimum), bar.Maximum);
                return previous;
            }
        }
        return 0;
    }

    /// <summary>The focused control among the open forms.</summary>
    internal static HWND__* GetFocus()
    {
        foreach (Form form in Application.OpenForms)
        {
            Control focused = FindFocused(form);
            if (focused != null)
            {
                return (HWND__*)focused.Handle;
            }
        }
        return null;
    }

    private static Control FindFocused(Control c)
    {
        if (c.Focused)
        {
            return c;
        }
        foreach (Control child in c.Controls)
        {
            Control found = FindFocused(child);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>Shift (16), Ctrl (17) and Alt (18) read as down (high bit) from ModifierKeys.</summary>
    internal static short GetAsyncKeyState(int vKey)
    {
        Keys modifiers = Control.ModifierKeys;
        bool down = (vKey == 16 && (modifiers & Keys.Shift) != 0)
            || (vKey == 17 && (modifiers & Keys.Control) != 0)
            || (vKey == 18 && (modifiers & Keys.Alt) != 0);
        return down ? unchecked((short)0x8000) : (short)0;
    }

    /// <summary>The armed timers, by window and id, with their interval: the host delivers
    /// WM_TIMER from this table.</summary>
    internal static readonly Dictionary<Tuple<int, ulong>, uint> Timers = new Dictionary<Tuple<int, ulong>, uint>();

    internal static UIntPtr SetTimer(HWND__* hWnd, UIntPtr nIDEvent, uint uElapse, delegate*<HWND__*, uint, UIntPtr, int, void> lpTimerFunc)
    {
        Timers[Tuple.Create((int)hWnd, (ulong)nIDEvent)] = uElapse;
        return nIDEvent;
    }

    internal static int KillTimer(HWND__* hWnd, uint uIDEvent)
    {
        return Timers.Remove(Tuple.Create((int)hWnd, (ulong)uIDEvent)) ? 1 : 0;
    }

    /// <summary>A message map: the native half's static AFX_MSGMAP, one block per class.</summary>
    internal static AFX_MSGMAP* NewMessageMap(ref IntPtr map)
    {
        if (map == IntPtr.Zero)
        {
            map = (IntPtr)@new(24u);
        }
        return (AFX_MSGMAP*)map;
    }

    internal static void AfxThrowMemoryException()
    {
        throw new CMemoryException();
    }

    internal static void AfxThrowInvalidArgException()
    {
        throw new CInvalidArgException();
    }

    internal static void AfxThrowNotSupportedException()
    {
        throw new CNotSupportedException();
    }

    internal static void AfxThrowOleException(int sc)
    {
        throw new COleException(sc);
    }
}

internal class CMemoryException : OutOfMemoryException { }
internal class CInvalidArgException : ArgumentException { }
internal class CNotSupportedException : NotSupportedException { }
internal class COleException : ExternalException
{
    public COleException(int sc) : base("OLE exception", sc)
    {
    }
}

namespace Microsoft.VisualC.MFC
{
    /// <summary>Routes a hosted control's events; m_pControl is the control.</summary>
    internal class CWinFormsEventsHelper
    {
        public Control m_pControl;
    }
}
