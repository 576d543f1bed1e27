/*
 * Holds a native window handle pointer, fixed at construction, and exposes it as an IntPtr through
 * IWin32Window for Windows Forms APIs that take one.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Windows.Forms;
namespace Microsoft.VisualC.MFC
{
    public class CWin32Window : IWin32Window
    {
        // Fields
        private unsafe HWND__* m_hWnd;

        // Methods
        public unsafe CWin32Window(HWND__* hWnd)
        {
            m_hWnd = hWnd;
        }

        public unsafe virtual IntPtr Handle
        {
            get
            {
                return (IntPtr)(void*)m_hWnd;
            }
        }
    }
}
