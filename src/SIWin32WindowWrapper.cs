/*
 * Wraps a native window handle as an IWin32Window for Windows Forms calls, taken either directly
 * or from a CWnd.
 */
using System;
using System.Windows.Forms;
public class SIWin32WindowWrapper : IWin32Window
{
    // Fields
    private IntPtr m_hwnd;

    // Constructors
    public unsafe SIWin32WindowWrapper(HWND__* hWnd)
    {
        m_hwnd = new IntPtr((long)(nint)hWnd);
    }

    public unsafe SIWin32WindowWrapper(CWnd* pWnd)
    {
        HWND__* windowHandle;
        // A null CWnd yields a zero Handle; otherwise the handle is read from offset 0x20.
        if ((pWnd == null))
        {
            windowHandle = null;
        }
        else
        {
            windowHandle = (HWND__*)*(int*)((nint)pWnd + 0x20);
        }

        m_hwnd = new IntPtr((long)(nint)windowHandle);
    }

    // Properties
    public virtual IntPtr Handle
    {
        get
        {
            return m_hwnd;
        }
    }
}
