// Stand-in: the format revision log's native half (its dialog, edit and save logs, their list and
// array) and the maker's revision log control.
using System;
using System.Runtime.InteropServices;

/// <summary>A dialog (a CWnd); item 7365 is among its children.</summary>
[StructLayout(LayoutKind.Sequential, Size = 200)] internal struct LabelFormatRevisionLogDialog { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct EditLog { }
[StructLayout(LayoutKind.Sequential, Size = 56)] internal struct SaveLog { }

namespace BarTender.Managed
{
    /// <summary>The revision log view's hosted control.</summary>
    public class RevisionLogControl : System.Windows.Forms.Control { }
}

internal unsafe partial class Module1
{
    private static IntPtr s_revisionLogMessageMap;

    /// <summary>The dialog's message map.</summary>
    internal static AFX_MSGMAP* LabelFormatRevisionLogDialogGetThisMessageMap() => NewMessageMap(ref s_revisionLogMessageMap);
}
