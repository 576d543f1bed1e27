// Stand-in: the format revision log's native half and the maker's revision log control.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 200)] internal struct LabelFormatRevisionLogDialog { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct EditLog { }
[StructLayout(LayoutKind.Sequential, Size = 56)] internal struct SaveLog { }

namespace BarTender.Managed
{
    public class RevisionLogControl : System.Windows.Forms.Control { }
}

internal unsafe partial class Module1
{
    internal static AFX_MSGMAP* dff() => throw new System.NotImplementedException();
}
