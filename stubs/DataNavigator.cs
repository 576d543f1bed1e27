// Stand-in: the data navigator's holder (native half) and the maker's navigation strip.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct BTDataNavigator { }

namespace BarTender.Managed
{
    public class DataNavigationStrip : System.Windows.Forms.ToolStrip
    {
        public delegate void RecordChangedEvent(object sender, int newRecord);
        public delegate void ConnectedChangedEvent(object sender, System.EventArgs e);
        public event RecordChangedEvent RecordChanged;
        public event ConnectedChangedEvent ConnectedChanged;
        public static int RequiredWidth => throw new System.NotImplementedException();
        public void SimulateEnterKey() => throw new System.NotImplementedException();
    }
}

internal unsafe partial class Module1
{
    internal static BTWinFormsDataNavigator* edf(BTWinFormsDataNavigator* b) => throw new System.NotImplementedException();
    internal static int fje(CWnd* b, tagMSG* pMsg) => throw new System.NotImplementedException();
    internal static FormatDoc* GetCurrentFormatDoc(bool bCreate) => throw new System.NotImplementedException();
    internal static void fid(FormatDoc* b, int record, int flags) => throw new System.NotImplementedException();
}
