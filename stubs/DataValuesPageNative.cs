// Stand-in: the data-values page's native half (its MFC dialog, the list-source and data-values
// mirages, the script data source).
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 156)] internal struct SComboBox { }
[StructLayout(LayoutKind.Sequential, Size = 100)] internal struct SCheckBox { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct SListSourceMirage { }
[StructLayout(LayoutKind.Sequential, Size = 48)] internal struct DataValuesMirage { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct ScriptDs { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct ScriptEventAssistant { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct ScriptEventDsAssistant { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct ListItemData
{
    public enum ListSource { Manual, Database }
}

internal unsafe partial class Module1
{
    internal static DataValuesPage* dct(DataValuesPage* b) => throw new System.NotImplementedException();
    internal static int ded(Microsoft.VisualC.MFC.fh* b, uint dwStyle, int nPlaceHolderID, int pParentWnd) => throw new System.NotImplementedException();
    internal static CWnd* eup(CWnd* b) => throw new System.NotImplementedException();
    internal static void ewp(SComboBox* b, CDataExchange* pDX) => throw new System.NotImplementedException();
    internal static void ewo(SCheckBox* b, CDataExchange* pDX) => throw new System.NotImplementedException();
    internal static int ewd(CPropertyPage* b) => throw new System.NotImplementedException();
    internal static int evy(CPropertyPage* b, tagMSG* pMsg) => throw new System.NotImplementedException();
    internal static void ewi(SCheckBox* b, int nCheck) => throw new System.NotImplementedException();
    internal static int ewv(SCheckBox* b) => throw new System.NotImplementedException();
    internal static void ddn(DataValuesPage* b, DataValuesPage.EReadReason reason) => throw new System.NotImplementedException();
    internal static ScriptDs* ddw(DataValuesPage* b, ScriptDs* source) => throw new System.NotImplementedException();
    internal static void ews(SListSourceMirage* b) => throw new System.NotImplementedException();
    internal static void ewt(SListSourceMirage* b, ScriptDs* ds) => throw new System.NotImplementedException();
    internal static void eww(SListSourceMirage* b, ListItemData.ListSource source) => throw new System.NotImplementedException();
    internal static ScriptDs* exc(SListSourceMirage* b) => throw new System.NotImplementedException();
    internal static bool exe(SListSourceMirage* b) => throw new System.NotImplementedException();
    internal static void ewq(SListSourceMirage* b, int n) => throw new System.NotImplementedException();
    internal static void ewy(DataValuesMirage* b, bool bEditable) => throw new System.NotImplementedException();
    internal static AFX_MSGMAP* dcs() => throw new System.NotImplementedException();
    internal static void evj(ScriptEventAssistant* b) => throw new System.NotImplementedException();
}
