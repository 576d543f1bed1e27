// Stand-in: the check-box label object, its view and control (the program's native half), and
// MFC's archive.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 1080)] internal struct CheckboxControlData { }
[StructLayout(LayoutKind.Sequential, Size = 600)] internal struct CheckboxControlView { }
[StructLayout(LayoutKind.Sequential, Size = 1060)] internal struct PromptEntryControlData { }
[StructLayout(LayoutKind.Sequential, Size = 1000)] internal struct ObjectData { }
[StructLayout(LayoutKind.Sequential, Size = 1000)] internal struct ControlStringData { }
[StructLayout(LayoutKind.Sequential, Size = 600)] internal struct ControlView { }
[StructLayout(LayoutKind.Sequential, Size = 64)] internal struct ObjectDisplayProperties { }
[StructLayout(LayoutKind.Sequential, Size = 100)] internal struct ScreenFont { }

internal unsafe partial class Module1
{
    internal static CheckboxControlData* cuk(CheckboxControlData* b) => throw new System.NotImplementedException();
    internal static void eow(PromptEntryControlData* b, SArchive* ar) => throw new System.NotImplementedException();
    internal static uint eov(SArchive* ar, uint defaultVersion) => throw new System.NotImplementedException();
    internal static void eor(SArchive* ar) => throw new System.NotImplementedException();
    internal static void AfxWriteStringLength(CArchive* ar, uint nLength, int bUnicode) => throw new System.NotImplementedException();
    internal static void epq(CArchive* ar, void* lpBuf, uint nMax) => throw new System.NotImplementedException();
    internal static void cwq(CArchive* ar, ATL.az* str) => throw new System.NotImplementedException();
    internal static void cwr(CArchive* ar, int i) => throw new System.NotImplementedException();
    internal static void cwj(CArchive* ar, int* i) => throw new System.NotImplementedException();
    internal static void eoq(ObjectData* b, ObjectDisplayProperties* displayProperties) => throw new System.NotImplementedException();
    internal static void eop(ObjectDisplayProperties* b, uint resourceId) => throw new System.NotImplementedException();
    internal static void cxw(CheckboxControlData* b, CWnd* pParent) => throw new System.NotImplementedException();
    internal static SDotNetCheckBox* cya(CWnd* pParent, CRect* rLocation, int controlId) => throw new System.NotImplementedException();
    internal static void elh(SDotNetCheckBox* b, bool bValue) => throw new System.NotImplementedException();
    internal static void elg(SDotNetCheckBox* b, bool bValue) => throw new System.NotImplementedException();
    internal static void cxy(CheckboxControlData* b, SDotNetCheckBox* pControl) => throw new System.NotImplementedException();
    internal static void cxz(CheckboxControlData* b, SDotNetCheckBox* pControl) => throw new System.NotImplementedException();
    internal static ScreenFont* eqf(ControlStringData* b) => throw new System.NotImplementedException();
    internal static void elo(SDotNetCheckBox* b, tagLOGFONTW* lf, int bRedraw) => throw new System.NotImplementedException();
    internal static void eqj(ControlView* b, SDC* pDC) => throw new System.NotImplementedException();
    internal static CRuntimeClass* epb() => throw new System.NotImplementedException();
    internal static void exi(CButton* b) => throw new System.NotImplementedException();
    internal static void OnCheckBoxCheckedChanged(SDotNetCheckBox* b, object sender, System.EventArgs e) => throw new System.NotImplementedException();
}
