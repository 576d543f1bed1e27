// Stand-in: the data navigator's holder (native half), the program's current document, and the
// maker's navigation strip. BTWinFormsDataNavigator: +32 the strip's window, +80 its site, +84
// the delegate map (+88 its GC handle), +108 the Shift-down byte.
// FormatDoc: +196 the current record.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct BTDataNavigator { }

namespace BarTender.Managed
{
    /// <summary>Previous and next buttons around a record box; Enter in the box or a button
    /// moves to a record and raises RecordChanged.</summary>
    public class DataNavigationStrip : UserControl
    {
        private const int ButtonWidth = 24, BoxWidth = 60;
        private readonly TextBox m_record = new TextBox { Left = ButtonWidth, Width = BoxWidth, Text = "1" };
        private int m_current = 1;

        public delegate void RecordChangedEvent(object sender, int newRecord);
        public delegate void ConnectedChangedEvent(object sender, EventArgs e);
        public event RecordChangedEvent RecordChanged;
#pragma warning disable 0067 // the strip has no data source here to connect
        public event ConnectedChangedEvent ConnectedChanged;
#pragma warning restore 0067

        public DataNavigationStrip()
        {
            Button previous = new Button { Width = ButtonWidth, Text = "<" };
            Button next = new Button { Left = ButtonWidth + BoxWidth, Width = ButtonWidth, Text = ">" };
            previous.Click += (s, e) => MoveTo(m_current - 1);
            next.Click += (s, e) => MoveTo(m_current + 1);
            Controls.AddRange(new Control[] { previous, m_record, next });
            Width = RequiredWidth;
        }

        public static int RequiredWidth => 2 * ButtonWidth + BoxWidth;

        public void SimulateEnterKey()
        {
            if (int.TryParse(m_record.Text, out int record))
            {
                MoveTo(record);
            }
        }

        private void MoveTo(int record)
        {
            m_current = record;
            m_record.Text = record.ToString();
            RecordChanged?.Invoke(this, record);
        }
    }
}

internal unsafe partial class Module1
{
    /// <summary>The program's current document (the host opens it).</summary>
    internal static FormatDoc* s_currentFormatDoc;

    /// <summary>The navigator's constructor: hosts a new strip and makes the delegate map.</summary>
    internal static BTWinFormsDataNavigator* BTWinFormsDataNavigatorConstruct(BTWinFormsDataNavigator* b)
    {
        HostControl((CWnd*)b, new BarTender.Managed.DataNavigationStrip());
        *(int*)((byte*)b + 88) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *((byte*)b + 108) = 0;
        return b;
    }

    /// <summary>CWnd::PreTranslateMessage: the message is not translated.</summary>
    internal static int WndPreTranslateMessage(CWnd* b, tagMSG* pMsg) => 0;

    /// <summary>The module asks with bCreate false: no document is made.</summary>
    internal static FormatDoc* GetCurrentFormatDoc(bool bCreate) => s_currentFormatDoc;

    internal static void FormatDocGoToRecord(FormatDoc* b, int record, int flags)
    {
        *(int*)((byte*)b + 196) = record;
    }
}
