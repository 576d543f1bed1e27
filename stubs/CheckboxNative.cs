// Stand-in: the check-box label object, its view and control (the program's native half), and
// MFC's archive.
// Layouts: ObjectData +8 the object's rectangle (CRect); ControlStringData +996 its ScreenFont*;
// CheckboxControlData +1060/+1064/+1068 the caption and two other CStrings, +1072 its control
// (SDotNetCheckBox*), +1076 the state. ScreenFont +4 the HFONT (0 until made), +8 the LOGFONT.
// ObjectDisplayProperties +0 the display text (CString), +48 the display mode. SArchive +4 its
// CArchive, +28 the mode (bit 0 set = loading), +44 the version it stores; CArchive +0 a GC handle
// to the System.IO.Stream it reads or writes. SDotNetCheckBox +0x38 the CWnd* hosting the
// WinForms CheckBox, +0x40 its delegate map (+4 the proxy's GC handle).
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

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
    private static CRuntimeClass* s_checkboxClass;

    /// <summary>The constructor: empty strings, state 0.</summary>
    internal static CheckboxControlData* CheckboxControlDataConstruct(CheckboxControlData* b)
    {
        StringConstruct((ATL.CStringT*)((byte*)b + 1060));
        StringConstruct((ATL.CStringT*)((byte*)b + 1064));
        StringConstruct((ATL.CStringT*)((byte*)b + 1068));
        *(int*)((byte*)b + 1076) = 0;
        return b;
    }

    /// <summary>The base's Serialize: like CObject's, it has nothing of its own to write.</summary>
    internal static void PromptEntryControlDataSerialize(PromptEntryControlData* b, SArchive* ar)
    {
    }

    private static bool IsLoading(SArchive* ar) => (*(int*)((byte*)ar + 28) & 1) != 0;

    /// <summary>The schema version: stored as a 4-byte int (the archive's, or the default when it
    /// has none), or read back.</summary>
    internal static uint SArchiveSerializeVersion(SArchive* ar, uint defaultVersion)
    {
        CArchive* a = (CArchive*)((byte*)ar + 4);
        int version = *(int*)((byte*)ar + 44);
        if (IsLoading(ar))
        {
            ArchiveReadInt(a, &version);
            return (uint)version;
        }
        if (version == 0)
        {
            version = (int)defaultVersion;
        }
        ArchiveWriteInt(a, version);
        return (uint)version;
    }

    /// <summary>The trailing block: a byte count and that many bytes; stored empty, skipped when
    /// read.</summary>
    internal static void SArchiveSerializeTrailingBlock(SArchive* ar)
    {
        CArchive* a = (CArchive*)((byte*)ar + 4);
        if (!IsLoading(ar))
        {
            ArchiveWriteInt(a, 0);
            return;
        }
        int count;
        ArchiveReadInt(a, &count);
        if (Reader(a).ReadBytes(count).Length != count)
        {
            throw new EndOfStreamException();
        }
    }

    private static Stream ArchiveStream(CArchive* ar) => (Stream)GetGcRootTarget(ar);

    private static BinaryReader Reader(CArchive* ar) => new BinaryReader(ArchiveStream(ar), Encoding.Unicode, true);

    private static BinaryWriter Writer(CArchive* ar) => new BinaryWriter(ArchiveStream(ar), Encoding.Unicode, true);

    /// <summary>MFC's string length prefix: 0xFF 0xFFFE marks UTF-16; the length is a byte below
    /// 0xFF, else 0xFF and a word below 0xFFFE, else 0xFF 0xFFFF and a dword.</summary>
    internal static void AfxWriteStringLength(CArchive* ar, uint nLength, int bUnicode)
    {
        BinaryWriter w = Writer(ar);
        if (bUnicode != 0)
        {
            w.Write((byte)0xFF);
            w.Write((ushort)0xFFFE);
        }
        if (nLength < 0xFF)
        {
            w.Write((byte)nLength);
            return;
        }
        w.Write((byte)0xFF);
        if (nLength < 0xFFFE)
        {
            w.Write((ushort)nLength);
            return;
        }
        w.Write((ushort)0xFFFF);
        w.Write(nLength);
    }

    /// <summary>CArchive::Write.</summary>
    internal static void ArchiveWrite(CArchive* ar, void* lpBuf, uint nMax)
    {
        new UnmanagedMemoryStream((byte*)lpBuf, nMax).CopyTo(ArchiveStream(ar));
    }

    /// <summary>Reads a CString in MFC's format (UTF-16, or one byte a character).</summary>
    internal static void ArchiveReadString(CArchive* ar, ATL.CStringT* str)
    {
        BinaryReader r = Reader(ar);
        int charSize = 1;
        uint length = r.ReadByte();
        while (length == 0xFF)
        {
            length = r.ReadUInt16();
            if (length == 0xFFFE)
            {
                charSize = 2;
                length = r.ReadByte();
            }
            else if (length == 0xFFFF)
            {
                length = r.ReadUInt32();
                break;
            }
            else
            {
                break;
            }
        }
        byte[] bytes = r.ReadBytes((int)length * charSize);
        if (bytes.Length != length * charSize)
        {
            throw new EndOfStreamException();
        }
        StringAssign(str, charSize == 2 ? Encoding.Unicode.GetString(bytes) : Encoding.GetEncoding(28591).GetString(bytes));
    }

    internal static void ArchiveWriteInt(CArchive* ar, int i)
    {
        Writer(ar).Write(i);
    }

    internal static void ArchiveReadInt(CArchive* ar, int* i)
    {
        *i = Reader(ar).ReadInt32();
    }

    /// <summary>The base's display properties: no display text of its own.</summary>
    internal static void ObjectDataGetDisplayProperties(ObjectData* b, ObjectDisplayProperties* displayProperties)
    {
        StringDestruct((ATL.CStringT*)displayProperties);
    }

    /// <summary>The display text from the string table.</summary>
    internal static void ObjectDisplayPropertiesLoadDisplayText(ObjectDisplayProperties* b, uint resourceId)
    {
        StringLoadString((ATL.CStringT*)b, resourceId);
    }

    /// <summary>Creates the object's control at its rectangle in the parent.</summary>
    internal static void CheckboxControlDataCreateControl(CheckboxControlData* b, CWnd* pParent)
    {
        *(int*)((byte*)b + 1072) = (int)CreateCheckBoxControl(pParent, (CRect*)((byte*)b + 8), b, 0);
    }

    /// <summary>A hidden CheckBox named by the id, child of the parent at the rectangle, whose
    /// CheckedChanged goes through the delegate map's proxy.</summary>
    internal static SDotNetCheckBox* SDotNetCheckBoxCreate(CWnd* pParent, CRect* rLocation, int controlId)
    {
        Control parent = ControlOf(pParent);
        if (parent == null)
        {
            return null;
        }
        int* r = (int*)rLocation;
        CheckBox box = new CheckBox();
        box.Name = controlId.ToString();
        box.Visible = false;
        box.Bounds = Rectangle.FromLTRB(r[0], r[1], r[2], r[3]);
        parent.Controls.Add(box);
        byte* b = (byte*)@new(152u);
        *(int*)(b + 0x38) = (int)HostControl((CWnd*)@new(128u), box);
        *(int*)(b + 0x44) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        box.CheckedChanged += GetCheckBoxProxy((msclr.delegate_map.@internal.CheckBoxDelegateMap*)(b + 0x40), (SDotNetCheckBox*)b).CheckedChangedEvent;
        return (SDotNetCheckBox*)b;
    }

    private static CheckBox CheckBoxOf(SDotNetCheckBox* b) => (CheckBox)ControlOf(GetControlWindow(b));

    /// <summary>Three-state checking.</summary>
    internal static void SDotNetCheckBoxSetThreeState(SDotNetCheckBox* b, bool bValue)
    {
        CheckBoxOf(b).ThreeState = bValue;
    }

    /// <summary>Sizing to the text (off keeps the rectangle).</summary>
    internal static void SDotNetCheckBoxSetAutoSize(SDotNetCheckBox* b, bool bValue)
    {
        CheckBoxOf(b).AutoSize = bValue;
    }

    /// <summary>Shows the data's caption and state.</summary>
    internal static void CheckboxControlDataUpdateControl(CheckboxControlData* b, SDotNetCheckBox* pControl)
    {
        CheckBox box = CheckBoxOf(pControl);
        box.Text = new string(SimpleStringGetString((ATL.CSimpleStringT*)((byte*)b + 1060)));
        box.CheckState = (CheckState)(*(int*)((byte*)b + 1076));
    }

    /// <summary>Shows the control once it is set up.</summary>
    internal static void CheckboxControlDataShowControl(CheckboxControlData* b, SDotNetCheckBox* pControl)
    {
        CheckBoxOf(pControl).Visible = true;
    }

    internal static ScreenFont* ControlStringDataGetScreenFont(ControlStringData* b) => (ScreenFont*)*(int*)((byte*)b + 996);

    internal static void SDotNetCheckBoxSetFont(SDotNetCheckBox* b, tagLOGFONTW* lf, int bRedraw)
    {
        CheckBox box = CheckBoxOf(b);
        box.Font = FontFromLogFont(lf);
        if (bRedraw != 0)
        {
            box.Invalidate();
        }
    }

    /// <summary>The base view's OnDraw: the hosted control paints itself, so it draws nothing.</summary>
    internal static void ControlViewOnDraw(ControlView* b, SDC* pDC)
    {
    }

    /// <summary>The class's runtime class: +4 the object size.</summary>
    internal static CRuntimeClass* CheckboxControlDataGetThisClass()
    {
        if (s_checkboxClass == null)
        {
            s_checkboxClass = (CRuntimeClass*)@new(24u);
            *(int*)((byte*)s_checkboxClass + 4) = 1080;
        }
        return s_checkboxClass;
    }

    /// <summary>CButton's destructor: destroys its window.</summary>
    internal static void ButtonDestruct(CButton* b)
    {
        WndDestroyWindow((CWnd*)b);
    }

    /// <summary>The native sink: the parent gets WM_COMMAND with the control's id (BN_CLICKED).</summary>
    internal static void OnCheckBoxCheckedChanged(SDotNetCheckBox* b, object sender, EventArgs e)
    {
        CheckBox box = CheckBoxOf(b);
        WndSendCommand(WndFromHandle((HWND__*)box.Parent.Handle), uint.Parse(box.Name));
    }
}
