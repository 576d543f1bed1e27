/*
 * Bridges native page, dialog and list structures to WinForms controls, MFC/ATL helpers and
 * Windows performance counters by reading fields at fixed byte offsets of the passed pointers. The
 * data-values grid helpers find the hosted DataGridView through its control site, then navigate,
 * select, recolor and mirror cells in a two-column grid. Managed objects owned by native structs
 * are kept as GCHandle integers: an Init or Alloc creates the handle, Assign and Get use it, and
 * Free releases it and zeroes the slot. The publisher helpers do nothing unless the byte at offset
 * 64 is set. Label-image logging reads a temp file, sends it to data services and then bumps one
 * of those counters.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualC.MFC;
using BarTender.Managed;

internal unsafe partial class Module1
{
  /// <summary>
  /// Reads the control-site pointer stored at offset 528 of the page; a null site yields a null
  /// grid, so callers get null rather than an exception.
  /// </summary>
  private static DataGridView DataValuesPageGetGrid(DataValuesPage* b)
  {
    CWinFormsControlSite* site = (CWinFormsControlSite*) *(int*) ((byte*) b + 528);
    Control control = null;
    if (site != null)
      control = GetControlFromSite(site);
    return (DataGridView) control;
  }

  internal static void DataValuesPageCellValueChanged(DataValuesPage* b, object sender, DataGridViewCellEventArgs e) {
    // Mirrors an edit only when the page's byte at 589 is set and the edited cell is in column 0;
    // the value is copied into column 1 of the same row.
    if (*((byte*) b + 589) != 0 && e.ColumnIndex == 0) {
      DataGridView grid = DataValuesPageGetGrid(b);
      grid.Rows[e.RowIndex].Cells[1].Value = grid.Rows[e.RowIndex].Cells[0].Value;
    }
  }

  internal static void DataValuesPageSelectCell(DataValuesPage* b, DataGridView grid, int row, int col) {
    // Column bounds are checked against row 0's cell count; that row exists whenever the row check
    // passes, because row < Rows.Count implies at least one row.
    bool flag = row >= 0 && row < grid.Rows.Count && (col >= 0 && col < grid.Rows[0].Cells.Count);
    if (flag) {
      // Focus comes first and the old selection is cleared, so exactly one highlighted cell
      // remains after CurrentCell moves; Invalidate repaints the change.
      grid.Focus();
      grid.ClearSelection();
      grid.CurrentCell = grid.Rows[row].Cells[col];
      grid.CurrentCell.Selected = true;
      grid.Invalidate();
    }
  }

  /// <summary>
  /// Computes the neighbouring cell in a grid treated as two columns wide, wrapping between rows.
  /// Example forward from (X=1, Y=3): col 2 exceeds 1, so the result is column 0, row 4. With 4
  /// rows, row 4 is out of range, so the method returns false and resets the row to 0, while the
  /// column stays 0. Backward from (0,0): column 1, row -1, then false.
  /// </summary>
  internal static bool DataValuesPageGetNextCell(DataValuesPage* b, DataGridView grid, int* rRow, int* rCol, bool bNextRow, bool bBackwards) {
    *rRow = 0;
    *rCol = 0;
    Point currentCellAddress = grid.CurrentCellAddress;
    int rows = grid.Rows.Count;
    int step = bBackwards ? -1 : 1;
    // A whole-row step keeps column 0, set above, and moves only the row by +1 or -1.
    if (bNextRow) {
      *rRow = currentCellAddress.Y + step;
    } else {
      *rRow = currentCellAddress.Y;
      int col = step + currentCellAddress.X;
      *rCol = col;
      if (col > 1) {
        *rCol = 0;
        *rRow = *rRow + 1;
      } else if (col < 0) {
        *rCol = 1;
        *rRow = *rRow - 1;
      }
    }
    // Only the row is range-checked; the column is already 0 or 1 from the wrap logic.
    if (*rRow >= 0 && *rRow < rows)
      return true;
    *rRow = 0;
    return false;
  }

  internal static void DataValuesPageUpdateGridColors(DataValuesPage* b) {
    DataGridView grid = DataValuesPageGetGrid(b);
    // Tag is expected to hold the editable colors: index 0 is the normal background and index 1
    // the selection background. A null Tag leaves editable styles untouched.
    Color[] tag = (Color[]) grid.Tag;
    // Read-only cells use ButtonFace for both normal and selection backgrounds, so selecting them
    // shows no highlight.
    if (grid.ReadOnly) {
      grid.DefaultCellStyle.BackColor = SystemColors.ButtonFace;
      grid.DefaultCellStyle.SelectionBackColor = SystemColors.ButtonFace;
    } else if (tag != null) {
      grid.DefaultCellStyle.BackColor = tag[0];
      grid.DefaultCellStyle.SelectionBackColor = tag[1];
    }
    int num = 0;
    // Visits only columns 0 and 1; the loop exits after column 1 and, for a read-only grid, also
    // drops any selection.
    while (true) {
      if (grid.Columns[num].ReadOnly) {
        grid.Columns[num].DefaultCellStyle.BackColor = SystemColors.ButtonFace;
        grid.Columns[num].DefaultCellStyle.SelectionBackColor = SystemColors.ButtonFace;
      } else if (tag != null) {
        grid.Columns[num].DefaultCellStyle.BackColor = tag[0];
        grid.Columns[num].DefaultCellStyle.SelectionBackColor = tag[1];
      }
      if (num == 1) {
        if (grid.ReadOnly)
          grid.ClearSelection();
        return;
      }
      ++num;
    }
  }

  internal static void DataValuesPageSetListItems(DataValuesPage* b, ListItemData* pListItems) {
    // Acts only if the page already holds a list source at offset 532. The replacement ScriptDs is
    // built from the incoming items before the old one is deleted and the new one installed. With
    // no source, the incoming items are ignored.
    if (*(int*) ((byte*) b + 532) != 0) {
      ScriptDs* dataSource = DataValuesPageCreateScriptDs(b, ListSourceMirageGetScriptDs((SListSourceMirage*) pListItems));
      ListSourceMirageDeleteScriptDs((SListSourceMirage*) *(int*) ((byte*) b + 532));
      ListSourceMirageSetScriptDs((SListSourceMirage*) *(int*) ((byte*) b + 532), dataSource);
    }
  }

  internal static DataValuesPage.delegate_proxy_type DelegateMapGetProxy(msclr.delegate_map.@internal.DataValuesPageDelegateMap* b, DataValuesPage* pNativeTarget) {
    // The map keeps one GCHandle at offset 4. The proxy is created on the first call and stored in
    // that handle, and later calls return the same proxy object.
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*) ((byte*) b + 4));
    if (gcHandle.Target == null) {
      DataValuesPage.delegate_proxy_type delegateProxyType = new DataValuesPage.delegate_proxy_type(pNativeTarget);
      GCHandle proxyHandle = (GCHandle) new IntPtr(*(int*) ((byte*) b + 4));
      proxyHandle.Target = delegateProxyType;
    }
    GCHandle resultHandle = (GCHandle) new IntPtr(*(int*) ((byte*) b + 4));
    return (DataValuesPage.delegate_proxy_type) resultHandle.Target;
  }

  [DebuggerStepThrough]
  internal static void ProxyHandleFree(fj* b)
  {
    // Releases the GCHandle and zeroes the slot, so a later read sees 0 rather than the released
    // handle value.
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*) b);
    gcHandle.Free();
    *(int*) b = 0;
  }

  internal static HWND__* WinFormsControlGetHandle(Microsoft.VisualC.MFC.WinFormsControlDataGridView* b)
  {
    // The control site sits at offset 80 here, unlike 528 on the data-values page. The HWND comes
    // from the WinForms control's Handle.
    CWinFormsControlSite* site = (CWinFormsControlSite*) *(int*) ((byte*) b + 80);
    Control control = null;
    if (site != null)
      control = GetControlFromSite(site);
    return (HWND__*) control.Handle.ToPointer();
  }

  internal static void WndGetWindowRect(CWnd* b, tagRECT* lpRect)
  {
    // Offset 32 holds the window handle used for Win32 calls; CComboBox and CProgressCtrl below
    // read the same offset.
    GetWindowRect((HWND__*) *(int*) ((byte*) b + 32), lpRect);
  }

  internal static void ComboBoxResetContent(CComboBox* b)
  {
    // Sends the Win32 reset-content message to the combo box, which removes all of its items.
    SendMessageW((HWND__*) *(int*) ((byte*) b + 32), 331U, 0U, 0);
  }

  /// <summary>
  /// Only page id 382 is handled; other ids and a failed allocation both return null.
  /// </summary>
  internal static DotNetPage* CreateDotNetPage(uint pageId) {
    if (pageId != 382U)
      return null;
    DataValuesPage* page = (DataValuesPage*) @new(600U);
    if (page == null)
      return null;
    // If the constructor throws, the raw 600-byte block is freed before rethrowing, so the
    // partially built page does not leak.
    try {
      return (DotNetPage*) DataValuesPageConstruct(page);
    } catch {
      DeleteMemory(page);
      throw;
    }
  }

  /// <summary>
  /// Same pattern as CreateDotNetPage, but for id 2282 with a 1612-byte ScalePage.
  /// </summary>
  internal static DotNetDatasourcedPage* CreateDotNetDatasourcedPage(uint pageId) {
    if (pageId != 2282U)
      return null;
    ScalePage* page = (ScalePage*) @new(1612U);
    if (page == null)
      return null;
    try {
      return (DotNetDatasourcedPage*) ScalePageConstruct(page);
    } catch {
      DeleteMemory(page);
      throw;
    }
  }

  internal static AFX_MSGMAP* LabelFormatRevisionLogDialogGetMessageMap(LabelFormatRevisionLogDialog* b)
  {
    return LabelFormatRevisionLogDialogGetThisMessageMap();
  }

  internal static void LabelFormatRevisionLogDialogShowItem(LabelFormatRevisionLogDialog* b, bool bShow) {
    CWnd* item = WndGetDlgItem((CWnd*) b, 7365);
    if (item == null)
      return;
    int nCmdShow;
    // 0 and 5 are the Win32 ShowWindow codes for hide and show.
    if (!bShow) {
      nCmdShow = 0;
    } else {
      nCmdShow = 5;
    }
    WndShowWindow(item, nCmdShow);
  }

  internal static EditLog** EditLogListGetNext(TypedPtrListEditLog* b, __POSITION** rPosition)
  {
    // The position is a list node whose first field links to the next node and whose payload
    // starts at offset 8. The position is advanced before the payload pointer is returned, and a
    // null position throws.
    CPtrList.CNode* pnode = (CPtrList.CNode*) *(int*) rPosition;
    if (pnode == null)
      AfxThrowInvalidArgException();
    *(int*) rPosition = *(int*) pnode;
    return (EditLog**) ((byte*) pnode + 8);
  }

  internal static int SaveLogArrayGetSize(ArraySaveLog* b)
  {
    return *(int*) ((byte*) b + 8);
  }

  internal static SaveLog* SaveLogArrayGetAt(ArraySaveLog* b, int nIndex) {
    // Elements are 56 bytes each, starting at the data pointer at offset 4; the count is at offset
    // 8. Example: index 2 addresses base + 112. An out-of-range index goes to the MFC
    // invalid-argument exception, and the null return only follows if that call returns.
    if (nIndex >= 0 && nIndex < *(int*) ((byte*) b + 8))
      return (SaveLog*) (nIndex * 56 + *(int*) ((byte*) b + 4));
    AfxThrowInvalidArgException();
    return null;
  }

  internal static RevisionLogControl RevisionLogViewGetControl(Microsoft.VisualC.MFC.WinFormsControlRevisionLogControl* b) {
    CWinFormsControlSite* site = (CWinFormsControlSite*) *(int*) ((byte*) b + 80);
    Control control = null;
    if (site != null)
      control = GetControlFromSite(site);
    return (RevisionLogControl) control;
  }

  internal static void RevisionLogViewUpdate(Microsoft.VisualC.MFC.WinFormsControlRevisionLogControl* b)
  {
    WndDestroyWindow((CWnd*) b);
  }

  internal static HWND__* RevisionLogViewGetHandle(Microsoft.VisualC.MFC.WinFormsControlRevisionLogControl* b)
  {
    CWinFormsControlSite* site = (CWinFormsControlSite*) *(int*) ((byte*) b + 80);
    Control control = null;
    if (site != null)
      control = GetControlFromSite(site);
    return (HWND__*) control.Handle.ToPointer();
  }

  internal static ATL.CStringT* StringArrayGetAt(CStringArray* b, int nIndex) {
    // Same bounds rule as SaveLogArrayGetAt, with 4-byte elements.
    if (nIndex >= 0 && nIndex < *(int*) ((byte*) b + 8))
      return (ATL.CStringT*) (nIndex * 4 + *(int*) ((byte*) b + 4));
    AfxThrowInvalidArgException();
    return null;
  }

  internal static int StringArrayGetSize(CStringArray* b)
  {
    return *(int*) ((byte*) b + 8);
  }

  internal static __POSITION* PtrListGetHeadPosition(CPtrList* b)
  {
    return (__POSITION*) *(int*) ((byte*) b + 4);
  }

  internal static ATL.CStringT* DatabaseLogSetupGetFirstText(DatabaseLogSetupData* b)
  {
    return (ATL.CStringT*) ((byte*) b + 32);
  }

  internal static ATL.CStringT* DatabaseLogSetupGetSecondText(DatabaseLogSetupData* b)
  {
    return (ATL.CStringT*) ((byte*) b + 36);
  }

  internal static int DatabaseLogSetupGetValue(DatabaseLogSetupData* b)
  {
    return *(int*) ((byte*) b + 40);
  }

  internal static void XmlRequestSetFromCommandLine(BtXMLRequest* b, bool bIsFromCommandLine)
  {
    *(bool*) ((byte*) b + 40) = bIsFromCommandLine;
  }

  internal static void LabelImageSetPageNumber(LabelImageToDataServices* b, int nPageNumber)
  {
    *(int*) ((byte*) b + 24) = nPageNumber;
  }

  /// <summary>
  /// Field 152 is set to 10 before the dialog is created; Stop sets it to 11 before closing.
  /// </summary>
  internal static int MessageWaitBoxStart(SMessageWaitBox* b)
  {
    *(int*) ((byte*) b + 152) = 10;
    return DialogCreate((SDialog*) b);
  }

  internal static void MessageWaitBoxStop(SMessageWaitBox* b) {
    *(int*) ((byte*) b + 152) = 11;
    DialogClose((SDialog*) b);
  }

  internal static SXmlString* XmlResponseGetXml(XMLResponseMessage* b)
  {
    return (SXmlString*) *(int*) ((byte*) b + 128);
  }

  internal static void LabelImageWrapperDisable(d.__l10.LabelImageToDataServicesWrapper* b) {
    LabelImageToDataServices* services = (LabelImageToDataServices*) *(int*) b;
    // Clears the enable byte at offset 4 of the wrapped services object, writing only when it is
    // currently set.
    if (*((byte*) services + 4) == 0)
      return;
    *((byte*) services + 4) = 0;
  }

  internal static void LabelImageSetEnabled(LabelImageToDataServices* b, bool bEnable) {
    byte current = *((byte*) b + 4);
    // Writes the flag only when the requested state differs from the stored byte; any nonzero byte
    // counts as enabled.
    if ((current == 0 && bEnable) || (current != 0 && !bEnable))
      *(bool*) ((byte*) b + 4) = bEnable;
  }

  internal static void LabelImageLog(LabelImageToDataServices* b, ATL.CStringT* sTempFile, ATL.CStringT* sImageFormatType, int nLabel, bool labelBack)
  {
      // Any failure, such as an unreadable temp file, is swallowed by the empty catch. In that
      // case nothing is logged and the counter is not incremented.
      try
      {
          IntPtr tempFilePtr = new IntPtr(SimpleStringGetString((ATL.CSimpleStringT*) sTempFile));
          byte[] buffer = File.ReadAllBytes(Marshal.PtrToStringUni(tempFilePtr));
          IntPtr formatPtr = new IntPtr(SimpleStringGetString((ATL.CSimpleStringT*) sImageFormatType));
          string stringUni = Marshal.PtrToStringUni(formatPtr);
          byte* p = (byte*) b;
          // The GUID is assembled from bytes 8 through 23 of the services object: one 32-bit
          // field, two 16-bit fields and eight single bytes.
          Guid guid = new Guid((uint) *(int*) (p + 8), *(ushort*) (p + 12), *(ushort*) (p + 14), p[16], p[17], p[18], p[19], p[20], p[21], p[22], p[23]);
          // Offset 24 is the page number stored by LabelImageSetPageNumber.
          SMsgDataServices.LogLabelImage(guid, buffer, stringUni, *(int*) (p + 24), nLabel, labelBack);
          PerformancePublisher* nativePublisher = GetPerformancePublisher();
          if (nativePublisher != null)
              PublisherIncrementCounter5(nativePublisher);
      }
      catch (Exception) { }
  }

  /// <summary>
  /// Returns 0 on success. It returns -2147024882, the COM out-of-memory HRESULT, when the combined
  /// length overflows or allocation fails. Example: existing "ab" plus "cd" with nLen 2 gives
  /// length 2 and total 4. Four bytes of old text are copied, four bytes of new text are written at
  /// character 2, and a terminator is written at index 4.
  /// </summary>
  internal static int BstrAppend(ATL.CComBSTR* b, char* lpsz, int nLen) {
    if (lpsz == null)
      return 0;
    char* current = (char*) *(int*) b;
    // A null lpsz, or an empty append to a non-null string, changes nothing. An empty append to a
    // null string still allocates an empty string.
    if (current != null && nLen == 0)
      return 0;
    int length = (int) SysStringLen(current);
    int total = nLen + length;
    // Integer wraparound makes the sum smaller than the old length, which is how overflow is
    // detected here.
    if (total < length)
      return -2147024882;
    char* pchFrom = SysAllocStringLen(null, (uint) total);
    if (pchFrom == null)
      return -2147024882;
    if (SysStringLen((char*) *(int*) b) > 0U)
      AtlCheckedMemcpy(pchFrom, (uint) (total * 2), (void*) *(int*) b, (uint) (length * 2));
    uint num3 = (uint) (nLen * 2);
    AtlCheckedMemcpy(pchFrom + length, num3, lpsz, num3);
    pchFrom[total] = '\0';
    // The old string is freed only after its content has been copied into the new buffer, and then
    // the new pointer replaces it.
    SysFreeString((char*) *(int*) b);
    *(int*) b = (int) pchFrom;
    return 0;
  }

  internal static int BstrAppend(ATL.CComBSTR* b, char* lpsz)
  {
    // Length in characters, without the terminator, from the Win32 lstrlenW.
    int nLen = lstrlenW(lpsz);
    return Module1.BstrAppend(b, lpsz, nLen);
  }

  internal static ATL.CComBSTR* BstrAssign(ATL.CComBSTR* b, char* pSrc) {
    // A null source stores a null string. Otherwise the copy's pointer is stored first and a null
    // result then raises the out-of-memory error through AtlThrow.
    if (pSrc == null) {
      *(int*) b = 0;
    }
    else {
      char* pSrc1 = SysAllocString(pSrc);
      *(int*) b = (int) pSrc1;
      if (pSrc1 == null)
        AtlThrow(-2147024882);
    }
    return b;
  }

  internal static void** PtrArrayGetAt(CPtrArray* b, int nIndex)
  {
    // Same bounds rule and 4-byte element layout as StringArrayGetAt.
    bool flag = nIndex >= 0 && nIndex < *(int*) ((byte*) b + 8);
    if (flag)
      return (void**) (nIndex * 4 + *(int*) ((byte*) b + 4));
    AfxThrowInvalidArgException();
    return null;
  }

  internal static int ProgressSetPos(CProgressCtrl* b, int nPos)
  {
    // Uses the Win32 progress-bar set-position message, whose result is the previous position.
    return SendMessageW((HWND__*) *(int*) ((byte*) b + 32), 1026U, (uint) nPos, 0);
  }

  internal static void ProgressSetRange(CProgressCtrl* b, short nLower, short nUpper)
  {
    // Packs lower into the low 16 bits and upper into the high 16 bits. Example: 0 to 100 gives
    // 6553600. The ushort casts keep a negative lower value, such as -1 becoming 0xFFFF, from
    // spilling into the high word.
    SendMessageW((HWND__*) *(int*) ((byte*) b + 32), 1025U, 0U, (ushort) nUpper << 16 | (ushort) nLower);
  }

  internal static char* BstrGetPointer(ATL.CComBSTR* b)
  {
    return (char*) *(int*) b;
  }

  internal static void BstrFree(ATL.CComBSTR* b)
  {
    SysFreeString((char*) *(int*) b);
  }

  /// <summary>
  /// Each publisher counter pair follows one pattern: the byte at 64 gates everything. The first
  /// counter is incremented directly, and the second is incremented only while the shared mutex at
  /// offset 60 is held. Pairs are at 4/28, 8/32, 16/40, 20/44 and 24/48.
  /// </summary>
  internal static void PublisherIncrementCounter1(PerformancePublisher* b) {
    if (*((byte*) b + 64) == 0)
      return;
    GCHandle gcHandle1 = (GCHandle) new IntPtr(*(int*) ((byte*) b + 4));
    if (gcHandle1.Target != null)
        ((PerformanceCounter) gcHandle1.Target).Increment();
    GCHandle gcHandle2 = (GCHandle) new IntPtr(*(int*) ((byte*) b + 28));
    if (gcHandle2.Target == null)
      return;
    GCHandle mutexHandle = (GCHandle) new IntPtr(*(int*) ((byte*) b + 60));
    // The mutex is released only after a successful wait, so it is never released without being
    // owned.
    if (((WaitHandle) mutexHandle.Target).WaitOne())
    {
        ((PerformanceCounter) gcHandle2.Target).Increment();
        ((Mutex) mutexHandle.Target).ReleaseMutex();
    }
  }

  internal static void PublisherIncrementCounter2(PerformancePublisher* b) {
    if (*((byte*) b + 64) == 0)
      return;
    GCHandle gcHandle1 = (GCHandle) new IntPtr(*(int*) ((byte*) b + 8));
    if (gcHandle1.Target != null)
        ((PerformanceCounter) gcHandle1.Target).Increment();
    GCHandle gcHandle2 = (GCHandle) new IntPtr(*(int*) ((byte*) b + 32));
    if (gcHandle2.Target == null)
      return;
    GCHandle mutexHandle = (GCHandle) new IntPtr(*(int*) ((byte*) b + 60));
    if (((WaitHandle) mutexHandle.Target).WaitOne())
    {
        ((PerformanceCounter) gcHandle2.Target).Increment();
        ((Mutex) mutexHandle.Target).ReleaseMutex();
    }
  }

  /// <summary>
  /// Sets the absolute value of the counter at offset 12, replacing it rather than incrementing.
  /// </summary>
  internal static void PublisherSetRawValue(PerformancePublisher* b, int nSize) {
    if (*((byte*) b + 64) == 0)
      return;
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*) ((byte*) b + 12));
    if (gcHandle.Target == null)
      return;
    ((PerformanceCounter) gcHandle.Target).RawValue = nSize;
  }

  internal static void PublisherIncrementCounter3(PerformancePublisher* b) {
    if (*((byte*) b + 64) == 0)
      return;
    GCHandle gcHandle1 = (GCHandle) new IntPtr(*(int*) ((byte*) b + 16));
    if (gcHandle1.Target != null)
        ((PerformanceCounter) gcHandle1.Target).Increment();
    GCHandle gcHandle2 = (GCHandle) new IntPtr(*(int*) ((byte*) b + 40));
    if (gcHandle2.Target == null)
      return;
    GCHandle mutexHandle = (GCHandle) new IntPtr(*(int*) ((byte*) b + 60));
    if (((WaitHandle) mutexHandle.Target).WaitOne())
    {
        ((PerformanceCounter) gcHandle2.Target).Increment();
        ((Mutex) mutexHandle.Target).ReleaseMutex();
    }
  }

  internal static void PublisherIncrementCounter4(PerformancePublisher* b) {
    if (*((byte*) b + 64) == 0)
      return;
    GCHandle gcHandle1 = (GCHandle) new IntPtr(*(int*) ((byte*) b + 20));
    if (gcHandle1.Target != null)
        ((PerformanceCounter) gcHandle1.Target).Increment();
    GCHandle gcHandle2 = (GCHandle) new IntPtr(*(int*) ((byte*) b + 44));
    if (gcHandle2.Target == null)
      return;
    GCHandle mutexHandle = (GCHandle) new IntPtr(*(int*) ((byte*) b + 60));
    if (((WaitHandle) mutexHandle.Target).WaitOne())
    {
        ((PerformanceCounter) gcHandle2.Target).Increment();
        ((Mutex) mutexHandle.Target).ReleaseMutex();
    }
  }

  internal static void PublisherIncrementCounter5(PerformancePublisher* b) {
    if (*((byte*) b + 64) == 0)
      return;
    GCHandle gcHandle1 = (GCHandle) new IntPtr(*(int*) ((byte*) b + 24));
    if (gcHandle1.Target != null)
        ((PerformanceCounter) gcHandle1.Target).Increment();
    GCHandle gcHandle2 = (GCHandle) new IntPtr(*(int*) ((byte*) b + 48));
    if (gcHandle2.Target == null)
      return;
    GCHandle mutexHandle = (GCHandle) new IntPtr(*(int*) ((byte*) b + 60));
    if (((WaitHandle) mutexHandle.Target).WaitOne())
    {
        ((PerformanceCounter) gcHandle2.Target).Increment();
        ((Mutex) mutexHandle.Target).ReleaseMutex();
    }
  }

  internal static PerformanceCounter PublisherCreateCounter(PerformancePublisher* b, string name, string instance)
  {
    GCHandle categoryHandle = (GCHandle) new IntPtr(*(int*) ((byte*) b + 56));
    // The category name comes from the string handle at offset 56. Passing false for readOnly
    // makes the counter writable, and "." targets the local machine.
    PerformanceCounter performanceCounter = new PerformanceCounter((string) categoryHandle.Target, name, instance, false);
    performanceCounter.MachineName = ".";
    return performanceCounter;
  }

  [DebuggerStepThrough]
  internal static void CounterHandleFree(GcRootPerformanceCounter* b)
  {
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*) b);
    gcHandle.Free();
    *(int*) b = 0;
  }

  [DebuggerStepThrough]
  internal static GcRootPerformanceCounter* CounterHandleAssign(GcRootPerformanceCounter* b, PerformanceCounter t)
  {
    // Replaces the target of the handle already stored in the slot, so the slot must hold an
    // allocated handle first.
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*) b);
    gcHandle.Target = t;
    return b;
  }

  internal static PerformanceCounter CounterHandleGet(GcRootPerformanceCounter* b)
  {
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*) b);
    return (PerformanceCounter) gcHandle.Target;
  }

  [DebuggerStepThrough]
  internal static GcRootString* StringHandleInit(GcRootString* b)
  {
    // Allocates a normal handle with no target and stores its integer form; StringHandleAssign
    // later sets the string into it.
    IntPtr firedHandle = (IntPtr) GCHandle.Alloc(null);
    *(int*) b = (int) firedHandle.ToPointer();
    return b;
  }

  [DebuggerStepThrough]
  internal static void StringHandleFree(GcRootString* b)
  {
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*) b);
    gcHandle.Free();
    *(int*) b = 0;
  }

  [DebuggerStepThrough]
  internal static GcRootString* StringHandleAssign(GcRootString* b, string t)
  {
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*) b);
    gcHandle.Target = t;
    return b;
  }

  internal static string StringHandleGet(GcRootString* b)
  {
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*) b);
    return (string) gcHandle.Target;
  }

  [DebuggerStepThrough]
  internal static void HandleFree(fw* b)
  {
    GCHandle gcHandle = (GCHandle) new IntPtr(*(int*) b);
    gcHandle.Free();
    *(int*) b = 0;
  }

  internal static void RegisterPerformanceCounters()
  {
    RegisterPerformanceCategory();
  }

  internal static void UnregisterPerformanceCounters()
  {
    UnregisterPerformanceCategory();
  }

  internal static void CreatePerformanceCounters()
  {
    // Called for its side effect of obtaining the publisher; the returned pointer is discarded.
    GetPerformancePublisher();
  }

  internal static bool IsHorizontal(int r)
  {
    // Returns true only for orientation values 0 and 2.
    switch (r)
    {
      case 0:
        break;
      case 2:
        break;
      default:
        return false;
    }
    return true;
  }

  internal static int ValidationGetValueA(ValidationData* b)
  {
    return *(int*) ((byte*) b + 8);
  }

  internal static SStringW* ValidationGetTextA(ValidationData* b)
  {
    return (SStringW*) ((byte*) b + 12);
  }

  internal static int ValidationGetValueB(ValidationData* b)
  {
    return *(int*) ((byte*) b + 60);
  }

  internal static ATL.CStringT* ValidationGetTextB(ValidationData* b)
  {
    return (ATL.CStringT*) ((byte*) b + 40);
  }

  internal static int ValidationGetValueC(ValidationData* b)
  {
    return *(int*) ((byte*) b + 52);
  }

  internal static int ValidationGetValueD(ValidationData* b)
  {
    return *(int*) ((byte*) b + 56);
  }

  internal static char* ValidationGetPattern(ValidationData* b)
  {
    // Returns the static csr pointer whatever b is.
    return csr;
  }

  internal static int DataSourceGetValue(DataSource* b)
  {
    return *(int*) ((byte*) b + 148);
  }

  internal static ValidationData* DataSourceGetValidation(DataSource* b)
  {
    // Returns the address of validation data embedded at offset 332, not a pointer stored there.
    return (ValidationData*) ((byte*) b + 332);
  }

  internal static byte DataSourceGetFlag(DataSource* b)
  {
    return *((byte*) b + 728);
  }

  internal static SEdit* ComboBoxEditGetEdit(SComboBoxEdit* b)
  {
    return (SEdit*) *(int*) ((byte*) b + 152);
  }

  internal static AFX_MSGMAP* PromptPageGetMessageMap(PromptPage* b)
  {
    return PromptPageGetThisMessageMap();
  }

  internal static void ReleaseFirstList(fx* b)
  {
    PtrListRemoveAll((CPtrList*) b);
  }

  internal static void ReleaseSecondList(fy* b)
  {
    PtrListRemoveAll((CPtrList*) b);
  }

  internal static void PromptPageExchangeData(PromptPage* b, CDataExchange* pDX)
  {
  }

  internal static int PromptPageHasOption(PromptPage* b)
  {
    // Returns 1 when either byte 344 or byte 345 is set, otherwise 0.
    return *((byte*) b + 345) != 0 || *((byte*) b + 344) != 0 ? 1 : 0;
  }

  internal static int PromptPageGetFlag(PromptPage* b)
  {
    // Returns byte 345 as an int, so the result ranges from 0 to 255 rather than strictly 0 or 1.
    return *((byte*) b + 345);
  }
}
