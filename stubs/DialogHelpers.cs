// Stand-in: small MFC dialogs and controls of the native half.
using System.Runtime.InteropServices;

/// <summary>
/// Imitates the native half's small dialog types as sized blocks; a dialog's window is a WinForms
/// form, shown on create, then closed and destroyed with its CWnd on close.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 160)] internal struct SDialog { }
[StructLayout(LayoutKind.Sequential, Size = 160)] internal struct SMessageWaitBox { }
[StructLayout(LayoutKind.Sequential, Size = 160)] internal struct SComboBoxEdit { }
[StructLayout(LayoutKind.Sequential, Size = 128)] internal struct SEdit { }
[StructLayout(LayoutKind.Sequential, Size = 348)] internal struct PromptPage { }
[StructLayout(LayoutKind.Sequential, Size = 64)] internal struct ValidationData { }
[StructLayout(LayoutKind.Sequential, Size = 732)] internal struct DataSource { }
[StructLayout(LayoutKind.Sequential, Size = 44)] internal struct DatabaseLogSetupData { }

internal unsafe partial class Module1
{
    private static System.IntPtr s_promptPageMessageMap;

    /// <summary>SDialog::Create: the dialog's window is a modeless form, shown.</summary>
    internal static int DialogCreate(SDialog* b)
    {
        System.Windows.Forms.Form form = new System.Windows.Forms.Form();
        form.ShowInTaskbar = false;
        AttachControl((CWnd*)b, form);
        form.Show();
        return 1;
    }

    /// <summary>SDialog::Close: the form closes and the window is destroyed.</summary>
    internal static void DialogClose(SDialog* b)
    {
        System.Windows.Forms.Control form = ControlOf((CWnd*)b);
        if (form != null)
        {
            ((System.Windows.Forms.Form)form).Close();
            WndDestroyWindow((CWnd*)b);
        }
    }

    internal static AFX_MSGMAP* PromptPageGetThisMessageMap() => NewMessageMap(ref s_promptPageMessageMap);
}
