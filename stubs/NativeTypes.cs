// Stand-in: the native half's types (MFC, ATL, the C runtime and the program's own native
// classes). They are opaque blocks of native memory: the module reads them only at fixed offsets,
// so each declares its size and nothing else.
using System.Runtime.InteropServices;

/// <summary>HWND: a window handle; here a WinForms control's Handle.</summary>
public struct HWND__ { }

/// <summary>CWnd: +32 the window handle, +80 the CWinFormsControlSite* of a hosted control.</summary>
[StructLayout(LayoutKind.Sequential, Size = 128)]
public struct CWnd { }

[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _GUID { }
/// <summary>
/// Fixed at MSG's 32-bit size. The Windows headers make MSG 48 bytes in a 64-bit build, so this
/// size, like every 4-byte pointer or handle slot in these blocks, matches only a 32-bit layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct tagMSG { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct tagRECT { }
[StructLayout(LayoutKind.Sequential, Size = 92)] internal struct tagLOGFONTW { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CPoint { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CRect { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CSize { }
/// <summary>
/// CObject holds only its vtable pointer. That takes 4 bytes in a 32-bit build and 8 in a 64-bit
/// one, but this stub keeps 4 either way.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CObject { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct CRuntimeClass { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct AFX_MSGMAP { }
[StructLayout(LayoutKind.Sequential, Size = 20)] internal struct CPtrArray { }
[StructLayout(LayoutKind.Sequential, Size = 20)] internal struct CStringArray { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct CObList { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct CPtrList
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}
internal struct __POSITION { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CDataExchange { }
[StructLayout(LayoutKind.Sequential, Size = 300)] internal struct CWinFormsControlSite { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CGdiObject { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CFont { }
[StructLayout(LayoutKind.Sequential, Size = 128)] internal struct CButton { }
[StructLayout(LayoutKind.Sequential, Size = 128)] internal struct CComboBox { }
[StructLayout(LayoutKind.Sequential, Size = 128)] internal struct CProgressCtrl { }
[StructLayout(LayoutKind.Sequential, Size = 192)] internal struct CPropertyPage { }
[StructLayout(LayoutKind.Sequential, Size = 192)] internal struct DotNetPage { }
[StructLayout(LayoutKind.Sequential, Size = 192)] internal struct DotNetDatasourcedPage { }
[StructLayout(LayoutKind.Sequential, Size = 64)] internal struct CWinApp { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CControlCreationInfoEx { }
[StructLayout(LayoutKind.Sequential, Size = 40)] internal struct CArchive { }
[StructLayout(LayoutKind.Sequential, Size = 48)] internal struct SArchive { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct SStringW { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct SDC { }

// GC-root slots: each is one int holding a GCHandle.
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct AutoGcRootA { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct AutoGcRootB { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct AutoGcRootC { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct AutoGcRootD { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct fj { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct GcRootPerformanceCounter { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct GcRootString { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct fw { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct GcRootScaleSettings { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct gk { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct gl { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct gs { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct gv { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct hn { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ho { }

// MFC collections of the program's objects: CObList / CPtrList / CArray instances.
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct bh { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct bi { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct bj { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct bk { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct TypedPtrListEditLog { }
[StructLayout(LayoutKind.Sequential, Size = 20)] internal struct ArraySaveLog { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct ek { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct el { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct em { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct en { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct fx { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct fy { }

namespace ATL
{
    /// <summary>CStringW: one slot holding a pointer to zero-terminated UTF-16.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CStringT { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CSimpleStringT { }
    /// <summary>CTempBuffer: +0 the buffer pointer, +4 the inline storage.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 260)] internal struct TempBufferChar { }
    [StructLayout(LayoutKind.Sequential, Size = 260)] internal struct TempBufferWideChar { }
    /// <summary>CComBSTR: one slot holding a BSTR.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CComBSTR { }
}

namespace Microsoft.VisualC.MFC
{
    // CWinFormsControl<T>: a CWnd hosting a WinForms control (its site at +80).
    [StructLayout(LayoutKind.Sequential, Size = 128)] internal struct WinFormsControlDataGridView { }
    [StructLayout(LayoutKind.Sequential, Size = 128)] internal struct WinFormsControlRevisionLogControl { }
    [StructLayout(LayoutKind.Sequential, Size = 128)] internal struct gb { }
    [StructLayout(LayoutKind.Sequential, Size = 128)] internal struct hi { }
    [StructLayout(LayoutKind.Sequential, Size = 128)] internal struct hl { }
    [StructLayout(LayoutKind.Sequential, Size = 128)] internal struct WinFormsControlCheckBox { }
    [StructLayout(LayoutKind.Sequential, Size = 128)] internal struct WinFormsControlWrapper { }
}

namespace msclr.delegate_map.@internal
{
    // delegate_map: +4 a GCHandle holding the delegate proxy.
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct DataValuesPageDelegateMap { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct SymbolDialogDelegateMap { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct DataNavigatorDelegateMap { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct LocationManagerDelegateMap { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CheckBoxDelegateMap { }
}

namespace std
{
    /// <summary>auto_ptr&lt;SXmlString&gt;: one slot holding the pointer.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct AutoPtrXmlString { }
}
