// Stand-in: the data-values page's native half (its MFC dialog in its plainest form, since the
// dialog resource is missing; the list-source and data-values mirages; the script data source).
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

[StructLayout(LayoutKind.Sequential, Size = 156)] internal struct SComboBox { }
[StructLayout(LayoutKind.Sequential, Size = 100)] internal struct SCheckBox { }
/// <summary>+0 the list source, +4 the ScriptDs* it owns, +8 the value field (0: the text).</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct SListSourceMirage { }
/// <summary>+0 whether the values are editable.</summary>
[StructLayout(LayoutKind.Sequential, Size = 40)] internal struct DataValuesMirage { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct ScriptDs { }
/// <summary>+4 a gcroot to its managed helper.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct ScriptEventAssistant { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct ScriptEventDsAssistant { }
/// <summary>Laid out as SListSourceMirage.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct ListItemData
{
    public enum ListSource { Manual, Database }
}

internal unsafe partial class Module1
{
    // The dialog's items: the source combo box, the read-only check box, the window shown in
    // its place for a database source.
    private const int DataValuesComboId = 600, DataValuesCheckId = 602, DataValuesDbWindowId = 604;
    private static IntPtr s_dataValuesMap;

    /// <summary>The page's constructor: its dialog, the mirages and the grid's delegate map.</summary>
    internal static DataValuesPage* DataValuesPageConstruct(DataValuesPage* b)
    {
        byte* p = (byte*)b;
        UserControl page = new UserControl { Size = new Size(320, 280) };
        ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        combo.Items.AddRange(Enum.GetNames(typeof(ListItemData.ListSource)));
        Control[] items = { combo, new CheckBox { AutoCheck = false }, new Button { Visible = false }, new Button(), new Panel { Height = 150 } };
        int[] ids = { DataValuesComboId, DataValuesCheckId, DataValuesDbWindowId, 601, 603 };
        for (int i = 0; i < items.Length; i++)
        {
            items[i].Name = ids[i].ToString();
            items[i].Top = i == 2 ? items[1].Top : i * 30;
            page.Controls.Add(items[i]);
        }
        combo.SelectedIndex = 0;
        AttachControl((CWnd*)b, page);
        *(int*)(p + 444) = (int)WndFromHandle((HWND__*)items[2].Handle);
        *(int*)(p + 532) = (int)@new(16u);
        *(int*)(p + 580) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return b;
    }

    /// <summary>CWinFormsControl::CreateManagedControl: the grid in place of the placeholder, with
    /// its two columns, its editable colours in Tag, and the page's CellValueChanged sink.</summary>
    internal static int WinFormsControlCreateManagedControl(Microsoft.VisualC.MFC.WinFormsControlDataGridView* b, uint dwStyle, int nPlaceHolderID, int pParentWnd)
    {
        Control[] found = ControlOf((CWnd*)pParentWnd).Controls.Find(nPlaceHolderID.ToString(), true);
        if (found.Length == 0)
        {
            return 0;
        }
        Control holder = found[0];
        DataGridView grid = new DataGridView { Bounds = holder.Bounds, Name = holder.Name, ColumnCount = 2 };
        grid.Tag = new[] { grid.DefaultCellStyle.BackColor, grid.DefaultCellStyle.SelectionBackColor };
        holder.Parent.Controls.Add(grid);
        holder.Dispose();
        HostControl((CWnd*)b, grid);
        DataValuesPage* page = (DataValuesPage*)((byte*)b - 448);
        grid.CellValueChanged += DelegateMapGetProxy((msclr.delegate_map.@internal.DataValuesPageDelegateMap*)((byte*)page + 576), page).CellValueChanged;
        return 1;
    }

    /// <summary>The CWnd when it has a window, else null.</summary>
    internal static CWnd* WndGetControlUnknown(CWnd* b) => *(int*)((byte*)b + 32) == 0 ? null : b;

    /// <summary>DDX_Control: attaches the dialog's item to the CWnd block on first exchange.</summary>
    private static void DataValuesAttachItem(CWnd* b, CDataExchange* pDX, int id)
    {
        if (*(int*)((byte*)b + 32) == 0)
        {
            AttachControl(b, ControlOf((CWnd*)*(int*)((byte*)pDX + 4)).Controls.Find(id.ToString(), false)[0]);
        }
    }

    internal static void DataValuesExchangeComboBox(SComboBox* b, CDataExchange* pDX) => DataValuesAttachItem((CWnd*)b, pDX, DataValuesComboId);

    internal static void DataValuesExchangeCheckBox(SCheckBox* b, CDataExchange* pDX) => DataValuesAttachItem((CWnd*)b, pDX, DataValuesCheckId);

    /// <summary>CPropertyPage::OnInitDialog: the default focus is kept.</summary>
    internal static int PropertyPageOnInitDialog(CPropertyPage* b) => 1;

    /// <summary>CPropertyPage::PreTranslateMessage: Tab (Shift+Tab backwards) moves the focus to
    /// the page's next control and is consumed; nothing else is handled.</summary>
    internal static int PropertyPagePreTranslateMessage(CPropertyPage* b, tagMSG* pMsg)
    {
        if (*(int*)((byte*)pMsg + 4) != 256 || *(int*)((byte*)pMsg + 8) != 9)
        {
            return 0;
        }
        Control page = ControlOf((CWnd*)b);
        Control from = ControlFromHandle(GetFocus());
        while (from != null && from.Parent != page)
        {
            from = from.Parent;
        }
        return page.SelectNextControl(from, GetAsyncKeyState(16) >= 0, true, false, true) ? 1 : 0;
    }

    /// <summary>CButton::SetCheck.</summary>
    internal static void CheckBoxSetCheck(SCheckBox* b, int nCheck)
    {
        ((CheckBox)ControlOf((CWnd*)b)).CheckState = (CheckState)nCheck;
    }

    /// <summary>CButton::GetCheck.</summary>
    internal static int CheckBoxGetCheck(SCheckBox* b) => (int)((CheckBox)ControlOf((CWnd*)b)).CheckState;

    /// <summary>Reads the values again: made read-only, they become the texts.</summary>
    internal static void DataValuesPageReadValues(DataValuesPage* b, DataValuesPage.EReadReason reason)
    {
        if (reason == DataValuesPage.EReadReason.ReadOnly)
        {
            foreach (DataGridViewRow row in DataValuesPageGetGrid(b).Rows)
            {
                row.Cells[1].Value = row.Cells[0].Value;
            }
        }
    }

    /// <summary>The page's own data source: a copy of source, or a new one.</summary>
    internal static ScriptDs* DataValuesPageCreateScriptDs(DataValuesPage* b, ScriptDs* source)
    {
        ScriptDs* ds = (ScriptDs*)@new(16u);
        if (source != null)
        {
            *ds = *source;
        }
        return ds;
    }

    /// <summary>Deletes the data source the mirage owns.</summary>
    internal static void ListSourceMirageDeleteScriptDs(SListSourceMirage* b)
    {
        delete((void*)*(int*)((byte*)b + 4));
        *(int*)((byte*)b + 4) = 0;
    }

    internal static void ListSourceMirageSetScriptDs(SListSourceMirage* b, ScriptDs* ds)
    {
        *(int*)((byte*)b + 4) = (int)ds;
    }

    internal static void ListSourceMirageSetListSource(SListSourceMirage* b, ListItemData.ListSource source)
    {
        *(int*)b = (int)source;
    }

    internal static ScriptDs* ListSourceMirageGetScriptDs(SListSourceMirage* b) => (ScriptDs*)*(int*)((byte*)b + 4);

    /// <summary>Whether the values come from a field of their own rather than the text.</summary>
    internal static bool ListSourceMirageHasValueField(SListSourceMirage* b) => *(int*)((byte*)b + 8) != 0;

    /// <summary>Sets the field the values come from.</summary>
    internal static void ListSourceMirageSetValueField(SListSourceMirage* b, int n)
    {
        *(int*)((byte*)b + 8) = n;
    }

    internal static void DataValuesMirageSetEditable(DataValuesMirage* b, bool bEditable)
    {
        *(bool*)b = bEditable;
    }

    internal static AFX_MSGMAP* DataValuesPageGetThisMessageMap() => NewMessageMap(ref s_dataValuesMap);

    /// <summary>~ScriptEventAssistant: frees its helper's gcroot.</summary>
    internal static void ScriptEventAssistantDestruct(ScriptEventAssistant* b)
    {
        if (*(int*)((byte*)b + 4) != 0)
        {
            FreeGcRootSlot((byte*)b + 4);
        }
    }
}
