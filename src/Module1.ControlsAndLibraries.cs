/*
 * Connects native window and dialog objects, reached through raw pointers and fixed byte offsets,
 * to managed WinForms controls and managed services for scales, repositories, security, the splash
 * screen and the symbol picker. Managed objects are kept in native memory as GCHandle values in
 * 32-bit slots: GetGcRootTarget reads a slot and FreeGcRootSlot releases it. Hosted WinForms
 * controls are found through a CWinFormsControlSite pointer inside the native object and cast to
 * the control type the caller expects. Some routines work in pairs on shared fields: scale connect
 * and disconnect both set the connected flag, and rich text reset and update share the stored
 * version and temp-file fields.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BarTender.Managed;
using Microsoft.VisualC.MFC;
using Seagull.Controls.ScaleInput;
using Seagull.Framework.About;
using Seagull.Librarian;
using Seagull.Librarian.LocationSetup;
using Seagull.Scales.Configuration;
using Seagull.Security;
using Seagull.Text.Symbols;

internal partial class Module1
{
    /// <summary>
    /// Reads only 4 bytes from the slot and turns them into a GCHandle. The slot must hold a live
    /// handle, because GCHandle.FromIntPtr rejects zero, but that handle's Target may be null.
    /// </summary>
    private static unsafe object GetGcRootTarget(void* slot)
    {
        return GCHandle.FromIntPtr(new IntPtr(*(int*)slot)).Target;
    }

    /// <summary>
    /// Frees the handle and then zeroes the slot. The zeroed slot cannot be passed to
    /// GetGcRootTarget until a new handle is stored in it.
    /// </summary>
    private static unsafe void FreeGcRootSlot(void* slot)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)slot));
        handle.Free();
        *(int*)slot = 0;
    }

    /// <summary>
    /// The site pointer is stored at offset 1468 of the page. A null site gives a null control, and
    /// casting null to ScaleControl succeeds.
    /// </summary>
    private static unsafe ScaleControl GetScalePageScaleControl(ScalePage* b)
    {
        CWinFormsControlSite* site = *(CWinFormsControlSite**)((nint)b + 1468);
        Control control = null;
        if (site != null)
        {
            control = GetControlFromSite(site);
        }
        return (ScaleControl)control;
    }

    /// <summary>
    /// The three managed inputs come from handle slots at 1584, 1588 and 1592. GetScaleProperties
    /// fills definition, model and scale through ref. When it returns false, nothing on the page
    /// changes.
    /// </summary>
    internal static unsafe void ScalePageConnectScale(ScalePage* b)
    {
        Seagull.Scales.IScale scale = null;
        Seagull.Scales.ScaleDefinition definition = null;
        Seagull.Scales.ScaleModel model = null;
        ScaleModelsDepot modelsDepot = (ScaleModelsDepot)GetGcRootTarget((void*)((nint)b + 1592));
        ScalesDepot scalesDepot = (ScalesDepot)GetGcRootTarget((void*)((nint)b + 1588));
        ScaleSettings settings = (ScaleSettings)GetGcRootTarget((void*)((nint)b + 1584));
        if (ScaleSupport.GetScaleProperties(settings.ScaleName, scalesDepot, modelsDepot, ref definition, ref model, ref scale))
        {
            // Units and view mode 1, with every button flag false, are applied before the
            // connection starts. Disconnect later switches to mode 2 with the configured buttons.
            GetScalePageScaleControl(b).SetWeightUnits(settings.WeightUnits);
            GetScalePageScaleControl(b).SetViewMode((ViewMode)1, false, false, false);
            ScalePageEnableSettingControls(b, false);
            // The status text window is embedded in the page at offset 1012; it is not a pointer.
            // It stays disabled during the attempt and is re-enabled and repainted after either
            // outcome.
            CWnd* statusText = (CWnd*)((nint)b + 1012);
            WndEnableWindow(statusText, 0);
            // The connected flag is set only after StartConnection succeeds. On failure, ScalePageEnableSettingControls is
            // called with true, the same call disconnecting makes, and the flag stays clear.
            if (GetScalePageScaleControl(b).StartConnection(scale, definition))
            {
                // Resource string 170 appears only on success. On failure the status text keeps
                // its previous content.
                WndSetWindowText(statusText, SimpleStringGetString((ATL.CSimpleStringT*)GetString(170u)));
                *(sbyte*)((nint)b + 1604) = 1;
            }
            else
            {
                ScalePageEnableSettingControls(b, true);
            }
            WndEnableWindow(statusText, 1);
            WndUpdateWindow(statusText);
        }
    }

    /// <summary>
    /// This mirrors the connect path in reverse: stop the connection, call ScalePageEnableSettingControls with true, show the
    /// disconnected string, restore the button layout, then clear the connected flag.
    /// </summary>
    internal static unsafe void ScalePageDisconnectScale(ScalePage* b)
    {
        GetScalePageScaleControl(b).StopConnection();
        ScalePageEnableSettingControls(b, true);
        WndSetWindowText((CWnd*)((nint)b + 1012), SimpleStringGetString((ATL.CSimpleStringT*)GetString(171u)));
        ScaleSettings settings = (ScaleSettings)GetGcRootTarget((void*)((nint)b + 1584));
        // The button flags come from the same settings handle slot (1584) that connect reads, so
        // the restored layout follows the saved appearance settings.
        GetScalePageScaleControl(b).SetViewMode((ViewMode)2, settings.ScaleAppearanceSettings.ShowCaptureButton, settings.ScaleAppearanceSettings.ShowTareButton, settings.ScaleAppearanceSettings.ShowClearTareWeightButton);
        *(sbyte*)((nint)b + 1604) = 0;
    }

    /// <summary>
    /// Each FreeGcRoot overload passes the wrapper's own address as the slot, so the handle sits at
    /// offset 0 of the wrapper.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe void FreeGcRoot(GcRootScaleSettings* b)
    {
        FreeGcRootSlot(b);
    }

    /// <summary>
    /// Reads the handle at offset 0 of the wrapper, the same slot that
    /// FreeGcRoot(GcRootScaleSettings*) releases.
    /// </summary>
    internal static unsafe ScaleSettings GetScaleSettings(GcRootScaleSettings* b)
    {
        return (ScaleSettings)GetGcRootTarget(b);
    }

    /// <summary>
    /// Releases the handle stored at the pointer's address, in the same way as the other FreeGcRoot
    /// overloads.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe void FreeGcRoot(gk* b)
    {
        FreeGcRootSlot(b);
    }

    [DebuggerStepThrough]
    internal static unsafe void FreeGcRoot(gl* b)
    {
        FreeGcRootSlot(b);
    }

    /// <summary>
    /// The control site is read from offset 80. Reading Control.Handle creates the window handle if
    /// the control has none yet.
    /// </summary>
    internal static unsafe HWND__* GetWinFormsControlHandle(Microsoft.VisualC.MFC.gb* b)
    {
        CWinFormsControlSite* site = *(CWinFormsControlSite**)((nint)b + 80);
        Control control = null;
        if (site != null)
        {
            control = GetControlFromSite(site);
        }
        return (HWND__*)control.Handle.ToPointer();
    }

    /// <summary>
    /// The font is applied only when there is no screen font or its handle field is zero. ScreenFontCreateHandle runs
    /// first, and the screen font is then read again, because ScreenFontCreateHandle may create it.
    /// </summary>
    internal static unsafe void ApplyTextControlFont(TextControlData* pTextControlData, CWnd* pControl)
    {
        ScreenFont* font = ControlStringDataGetScreenFont((ControlStringData*)pTextControlData);
        if (font == null || *(int*)((nint)font + 4) == 0)
        {
            ScreenFontCreateHandle(font);
            if (pControl != null)
            {
                void* fontHandle;
                CFont* screenFont = (CFont*)ControlStringDataGetScreenFont((ControlStringData*)pTextControlData);
                if (screenFont == null)
                {
                    fontHandle = null;
                }
                else
                {
                    // The handle is read from offset 4 of the font object, the same field that is
                    // tested for zero above.
                    fontHandle = (void*)*(int*)((nint)screenFont + 4);
                }
                // Message 48 is WM_SETFONT. The control's HWND comes from offset 32 of the CWnd,
                // and an lParam of 1 asks the control to redraw with the new font.
                SendMessageW((HWND__*)*(int*)((nint)pControl + 32), 48u, (uint)fontHandle, 1);
            }
        }
    }

    /// <summary>
    /// Style bit 8192 (0x2000) is added when TextControlDataGetTextDirection reports 2 and removed otherwise. WndModifyStyle takes the
    /// bits to remove first and the bits to add second.
    /// </summary>
    internal static unsafe void UpdateTextDirectionStyle(TextControlView* b)
    {
        TextControlData* data = (TextControlData*)*(int*)((nint)b + 580);
        if (data != null)
        {
            // The data pointer is at offset 580 and the edit control pointer at 568. If either is
            // null, the style is left as it is.
            CWnd* editControl = (CWnd*)*(int*)((nint)b + 568);
            if (editControl != null)
            {
                if (TextControlDataGetTextDirection(data) == 2)
                {
                    WndModifyStyle(editControl, 0u, 8192u, 0u);
                }
                else
                {
                    WndModifyStyle(editControl, 8192u, 0u, 0u);
                }
            }
        }
    }

    /// <summary>
    /// A placement command is sent only when this view's data is the current selection and its
    /// placement is not 2. Placement 0 maps to 5017 or 5018, and any other placement maps to 5015
    /// or 5016, with the second id used when TextControlDataGetTextDirection reports 2.
    /// </summary>
    internal static unsafe void UpdatePlacementCommand(TextControlView* b)
    {
        TextControlData* data = (TextControlData*)*(int*)((nint)b + 580);
        if (data != null && TextControlDataGetFormatDoc(data) != null)
        {
            FormatDoc* document = (FormatDoc*)*(int*)((nint)b + 456);
            if (document != null)
            {
                SelectionManager* selection = FormatDocGetSelectionManager(document);
                CWnd* commandTarget = (CWnd*)*(int*)((nint)b + 692);
                if (commandTarget != null && selection != null)
                {
                    TextControlData* selected;
                    // A zero at offset 96 of the selection manager means there is no selection. In
                    // that case selected is null, it cannot match the non-null data, and no
                    // command is sent.
                    if (*(int*)((nint)selection + 96) == 0)
                    {
                        selected = null;
                    }
                    else
                    {
                        selected = (TextControlData*)*(int*)((nint)selection + 140);
                    }
                    // The data pointer is read again from offset 580 just before the comparison,
                    // after the document and selection calls above.
                    data = (TextControlData*)*(int*)((nint)b + 580);
                    if (selected == data && TextControlDataGetPlacement(data) != (TextControlData.Placement)2)
                    {
                        uint commandId;
                        if (TextControlDataGetPlacement(data) == (TextControlData.Placement)0)
                        {
                            // Example: placement 0 with direction 2 sends 5018, and placement 1
                            // with direction 0 reaches the else branch and sends 5015.
                            commandId = TextControlDataGetTextDirection(data) != 2 ? 5017u : 5018u;
                        }
                        else
                        {
                            commandId = TextControlDataGetTextDirection(data) != 2 ? 5015u : 5016u;
                        }
                        WndSendCommand(commandTarget, commandId);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates a GDI font from the LOGFONT and attaches it to the CFont, returning whatever
    /// GdiObjectAttach returns.
    /// </summary>
    internal static unsafe int CreateFontFromLogFont(CFont* b, tagLOGFONTW* lpLogFont)
    {
        return GdiObjectAttach((CGdiObject*)b, CreateFontIndirectW(lpLogFont));
    }

    /// <summary>
    /// RegisterWindowMessageW gives the same message id for the same string throughout the session,
    /// so the stored id matches messages from any window that registered that name. The other
    /// InitializeWindowMessage methods follow the same pattern.
    /// </summary>
    internal static unsafe void InitializeWindowMessage1()
    {
        bim = RegisterWindowMessageW(blm);
    }

    internal static unsafe void InitializeWindowMessage2()
    {
        bma = RegisterWindowMessageW(bnt);
    }

    /// <summary>
    /// Returns the class's static message map; the instance pointer is not used.
    /// </summary>
    internal static unsafe AFX_MSGMAP* BTSymbolButtonGetMessageMap(BTSymbolButton* b)
    {
        return BTSymbolButtonGetThisMessageMap();
    }

    /// <summary>
    /// Stores the pointer only, at offset 308. The object data setter below does the same at offset
    /// 300.
    /// </summary>
    internal static unsafe void BTSymbolButtonSetEditControl(BTSymbolButton* b, CWnd* editControl)
    {
        *(CWnd**)((nint)b + 308) = editControl;
    }

    internal static unsafe void BTSymbolButtonSetObjectData(BTSymbolButton* b, ObjectData* objectData)
    {
        *(ObjectData**)((nint)b + 300) = objectData;
    }

    /// <summary>
    /// The base bitmap-button handling for the release runs first, and the symbol dialog opens
    /// afterward.
    /// </summary>
    internal static unsafe void BTSymbolButtonOnLButtonUp(BTSymbolButton* b, uint nFlags, CPoint point)
    {
        BitmapButtonOnLButtonUp((SBitmapButton*)b, nFlags, point);
        BTSymbolButtonShowSymbolDialog(b);
    }

    /// <summary>
    /// The key goes through default window processing first. Only the space key (32) then opens the
    /// symbol dialog.
    /// </summary>
    internal static unsafe void BTSymbolButtonOnKey(BTSymbolButton* b, uint nChar, uint nRepCnt, uint nFlags)
    {
        WndDefault((CWnd*)b);
        if (nChar == 32u)
        {
            BTSymbolButtonShowSymbolDialog(b);
        }
    }

    /// <summary>
    /// Message 243 is BM_SETSTATE with 0, which clears the button's pushed look. It is sent even
    /// when no dialog pointer is stored at offset 292.
    /// </summary>
    internal static unsafe void BTSymbolButtonCloseSymbolDialog(BTSymbolButton* b)
    {
        SSymbolDialog* dialog = *(SSymbolDialog**)((nint)b + 292);
        if (dialog != null)
        {
            SSymbolDialogClose(dialog);
        }
        SendMessageW(*(HWND__**)((nint)b + 32), 243u, 0u, 0);
    }

    /// <summary>
    /// The callback object is treated as a window object whose HWND is at offset 32, as on the
    /// button. When the dialog closes, the pushed look is cleared.
    /// </summary>
    internal static unsafe void SymbolDialogClosedCallback(void* callbackObject)
    {
        if (callbackObject != null)
        {
            SendMessageW(*(HWND__**)((nint)callbackObject + 32), 243u, 0u, 0);
        }
    }

    /// <summary>
    /// BM_SETSTATE follows visibility, so the button looks pressed while the dialog is shown and
    /// released when it is hidden.
    /// </summary>
    internal static unsafe void SymbolDialogVisibilityCallback(void* callbackObject, [MarshalAs(UnmanagedType.U1)] bool bVisible)
    {
        if (callbackObject != null)
        {
            uint state = bVisible ? 1u : 0u;
            SendMessageW(*(HWND__**)((nint)callbackObject + 32), 243u, state, 0);
        }
    }

    internal static unsafe void InitializeWindowMessage3()
    {
        boi = RegisterWindowMessageW(bps);
    }

    internal static unsafe void InitializeWindowMessage4()
    {
        bpv = RegisterWindowMessageW(bqf);
    }

    internal static unsafe void InitializeWindowMessage5()
    {
        brr = RegisterWindowMessageW(bvi);
    }

    /// <summary>
    /// Maps setting ids 8 to 12 to handler objects embedded in the manager. The offsets are not in
    /// id order: 9, 10 and 11 map to 24, 28 and 32, 8 maps to 40 and 12 maps to 44. Any other id
    /// returns null.
    /// </summary>
    internal static unsafe SLocationHandler* BTLocationManagerGetHandler(BTLocationManager* b, int settingId)
    {
        switch (settingId)
        {
            case 8:
                return (SLocationHandler*)((nint)b + 40);
            case 9:
                return (SLocationHandler*)((nint)b + 24);
            case 10:
                return (SLocationHandler*)((nint)b + 28);
            case 11:
                return (SLocationHandler*)((nint)b + 32);
            case 12:
                return (SLocationHandler*)((nint)b + 44);
            default:
                return null;
        }
    }

    /// <summary>
    /// Only setting id 7 triggers the call; every other id is ignored.
    /// </summary>
    internal static unsafe void BTLocationManagerOnSettingChanged(BTLocationManager* b, int settingId)
    {
        if (settingId == 7)
        {
            dau();
        }
    }

    internal static unsafe void InitializeWindowMessage6()
    {
        bvn = RegisterWindowMessageW(bvz);
    }

    internal static unsafe void DestroyControlWindow(Microsoft.VisualC.MFC.hi* b)
    {
        WndDestroyWindow((CWnd*)b);
    }

    /// <summary>
    /// The current element count at offset 8 becomes the new index, and SetAtGrow at index == count
    /// appends one element. Example: with 3 elements, the string is stored at index 3 and 3 is
    /// returned.
    /// </summary>
    internal static unsafe int CStringArrayAdd(CStringArray* b, ATL.CStringT* newElement)
    {
        int index = *(int*)((nint)b + 8);
        StringArraySetAtGrow(b, index, newElement);
        return index;
    }

    /// <summary>
    /// The option is stored as a raw int at offset 28 and cast to the enum.
    /// </summary>
    internal static unsafe BTRichTextDialog.SizeAndScaleOption BTRichTextDialogGetSizeAndScaleOption(BTRichTextDialog* b)
    {
        return (BTRichTextDialog.SizeAndScaleOption)(*(int*)((nint)b + 28));
    }

    /// <summary>
    /// Record numbers below 1 are ignored, and nothing happens when there is no current format
    /// document.
    /// </summary>
    internal static unsafe void GoToRecord(int newRecord)
    {
        if (newRecord > 0)
        {
            FormatDoc* document = GetCurrentFormatDoc(false);
            if (document != null)
            {
                FormatDocGoToRecord(document, newRecord, 0);
            }
        }
    }

    /// <summary>
    /// Offsets 4 and 8 are always cleared. Everything else runs only if one of the fields at 128,
    /// 136, 140 or 144 is nonzero; offset 132 is cleared with them but is not part of that test.
    /// </summary>
    internal static unsafe void RichTextViewReset(RichTextDotNetView* b)
    {
        *(int*)((nint)b + 4) = 0;
        *(int*)((nint)b + 8) = 0;
        // Offset 144 is the stored version that RichTextViewUpdate compares against, so after a
        // reset the next update re-renders unless nothing has changed and the version is also 0.
        if (*(int*)((nint)b + 128) != 0 || *(int*)((nint)b + 136) != 0 || *(int*)((nint)b + 140) != 0 || *(int*)((nint)b + 144) != 0)
        {
            *(int*)((nint)b + 128) = 0;
            *(int*)((nint)b + 132) = 0;
            *(int*)((nint)b + 136) = 0;
            *(int*)((nint)b + 140) = 0;
            *(int*)((nint)b + 144) = 0;
            // The view is removed from the manager under the name held in the string at offset 0
            // of the view object.
            RichTextViewManager.RemoveView(new string(SimpleStringGetString((ATL.CSimpleStringT*)b)));
            ATL.CSimpleStringT* tempFile = (ATL.CSimpleStringT*)((nint)b + 112);
            if (!SimpleStringIsEmpty(tempFile))
            {
                DeleteFileW(SimpleStringGetString(tempFile));
                SimpleStringEmpty(tempFile);
            }
            // A start of 0 with a count of -1 is the same call that CStringArrayRemoveAll makes.
            StringArrayRemoveAt((CStringArray*)((nint)b + 84), 0, -1);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool RichTextViewUpdate(RichTextDotNetView* b)
    {
        // Returns false only when nothing has changed and the version matches. Modes 1 and 2
        // return the change flag, and every other path returns true after rendering.
        bool changed = RichTextViewIsChanged(b);
        uint version = RichTextViewGetVersion(b);
        // Example: with the stored version at 5, no change, and RichTextViewGetVersion returning 5, the method skips
        // work. If RichTextViewGetVersion returns 6, it renders and stores 6.
        if (!changed && (int)version == *(int*)((nint)b + 144))
        {
            return false;
        }
        // The previous temp file is deleted before the mode switch, so it is removed even in modes
        // 1 and 2, which return without rendering.
        ATL.CSimpleStringT* tempFile = (ATL.CSimpleStringT*)((nint)b + 112);
        if (!SimpleStringIsEmpty(tempFile))
        {
            DeleteFileW(SimpleStringGetString(tempFile));
            SimpleStringEmpty(tempFile);
        }
        *(sbyte*)((nint)b + 124) = 1;
        // Modes 1 and 2 return before RichTextViewRender runs, so the stored version is not updated and the next
        // call tries again. Unknown modes are reset to 0 and then rendered.
        switch (*(int*)((nint)b + 116))
        {
            case 0:
                break;
            case 1:
            case 2:
                return changed;
            default:
                *(int*)((nint)b + 116) = 0;
                break;
        }
        RichTextViewRender(b);
        *(int*)((nint)b + 144) = (int)version;
        return true;
    }

    /// <summary>
    /// Removes every element by removing from index 0 with a count of -1, as RichTextViewReset also
    /// does.
    /// </summary>
    internal static unsafe void CStringArrayRemoveAll(CStringArray* b)
    {
        StringArrayRemoveAt(b, 0, -1);
    }

    /// <summary>
    /// The site is read from offset 80, as in GetWinFormsControlHandle. If the site is null, no
    /// handlers are attached.
    /// </summary>
    internal static unsafe void BTWinFormsDataNavigatorAttachEvents(BTWinFormsDataNavigator* b)
    {
        CWinFormsControlSite* site = *(CWinFormsControlSite**)((nint)b + 80);
        DataNavigationStrip strip = null;
        if (site != null)
        {
            strip = (DataNavigationStrip)GetControlFromSite(site);
        }
        if (strip != null)
        {
            // Both events go through the one proxy held in the delegate map at offset 84, and that
            // proxy is created on first use by GetDataNavigatorDelegateProxy.
            msclr.delegate_map.@internal.DataNavigatorDelegateMap* delegates = (msclr.delegate_map.@internal.DataNavigatorDelegateMap*)((nint)b + 84);
            strip.RecordChanged += new DataNavigationStrip.RecordChangedEvent(GetDataNavigatorDelegateProxy(delegates, b).DataNavigationStrip_RecordChanged);
            strip.ConnectedChanged += new DataNavigationStrip.ConnectedChangedEvent(GetDataNavigatorDelegateProxy(delegates, b).DataNavigationStrip_ConnectedChanged);
        }
    }

    internal static unsafe int BTWinFormsDataNavigatorPreTranslateMessage(BTWinFormsDataNavigator* b, tagMSG* pMsg)
    {
        // Offsets 4 and 8 of the MSG are the message id and wParam. 256 is WM_KEYDOWN, 257 is
        // WM_KEYUP, and the keys 9, 13 and 16 are Tab, Enter and Shift.
        uint message = *(uint*)((nint)pMsg + 4);
        if (message == 256u)
        {
            uint key = *(uint*)((nint)pMsg + 8);
            switch (key)
            {
                case 9:
                {
                    CWinFormsControlSite* site = *(CWinFormsControlSite**)((nint)b + 80);
                    Control control = null;
                    if (site != null)
                    {
                        control = GetControlFromSite(site);
                    }
                    // The Shift flag at offset 108 reverses direction. Example: after a Shift
                    // key-down sets it to 1, Tab makes forward false and focus moves backward,
                    // wrapping at the ends.
                    bool forward = *(byte*)((nint)b + 108) == 0;
                    control.SelectNextControl(((ContainerControl)control).ActiveControl, forward, true, true, true);
                    // Returning 1 marks the message as handled, so it does not reach
                    // WndPreTranslateMessage or normal dispatch.
                    return 1;
                }
                case 13:
                {
                    CWinFormsControlSite* site = *(CWinFormsControlSite**)((nint)b + 80);
                    Control control = null;
                    if (site != null)
                    {
                        control = GetControlFromSite(site);
                    }
                    ((DataNavigationStrip)control).SimulateEnterKey();
                    return 1;
                }
            }
            // Shift is tracked on both key-down and key-up, and those messages still go on to the
            // base handler below.
            if (key == 16u)
            {
                *(sbyte*)((nint)b + 108) = 1;
            }
        }
        else if (message == 257u && *(int*)((nint)pMsg + 8) == 16)
        {
            *(sbyte*)((nint)b + 108) = 0;
        }
        return WndPreTranslateMessage((CWnd*)b, pMsg);
    }

    internal static unsafe void DestroyControlWindow(Microsoft.VisualC.MFC.hl* b)
    {
        WndDestroyWindow((CWnd*)b);
    }

    internal static unsafe BTDataNavigator* CreateDataNavigator(BTDataNavigator* b)
    {
        // The 112-byte allocation holds the navigator, including the Shift flag at offset 108. A
        // failed allocation stores a null navigator.
        BTWinFormsDataNavigator* memory = (BTWinFormsDataNavigator*)@new(112u);
        BTWinFormsDataNavigator* navigator;
        bool constructed = false;
        try
        {
            navigator = memory != null ? BTWinFormsDataNavigatorConstruct(memory) : null;
            constructed = true;
        }
        finally
        {
            // If the constructor throws, constructed stays false and the unwind helper frees the
            // raw memory before the exception continues.
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&DeleteMemory), memory);
            }
        }
        *(BTWinFormsDataNavigator**)b = navigator;
        return b;
    }

    internal static int GetDataNavigatorRequiredWidth()
    {
        return DataNavigationStrip.RequiredWidth;
    }

    internal static unsafe BTWinFormsDataNavigator.delegate_proxy_type GetDataNavigatorDelegateProxy(msclr.delegate_map.@internal.DataNavigatorDelegateMap* b, BTWinFormsDataNavigator* pNativeTarget)
    {
        // The proxy handle lives at offset 4 of the map. The first call creates a proxy bound to
        // pNativeTarget, and later calls return that same proxy whatever target they pass.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)((nint)b + 4)));
        if (handle.Target == null)
        {
            handle.Target = new BTWinFormsDataNavigator.delegate_proxy_type(pNativeTarget);
        }
        return (BTWinFormsDataNavigator.delegate_proxy_type)handle.Target;
    }

    [DebuggerStepThrough]
    internal static unsafe void FreeGcRoot(hn* b)
    {
        FreeGcRootSlot(b);
    }

    [DebuggerStepThrough]
    internal static unsafe void FreeGcRoot(ho* b)
    {
        FreeGcRootSlot(b);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool RepositoryIsLibraryPath(char* path)
    {
        // Returns true only for path type 1.
        return RepositoryGetPathType(path) == (SRepositorySupport.PathType)1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool RepositoryIsPromptForCheckInEnabled()
    {
        // Each repository wrapper checks GetRepositoryClientSupport for null and then returns
        // false or does nothing.
        RepositoryClientSupport support = GetRepositoryClientSupport();
        if (support != null)
        {
            return support.IsPromptForCheckInEnabled();
        }
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool RepositoryHasNewerRevision(char* path, bool* getPublished)
    {
        *getPublished = true;
        RepositoryClientSupport support = GetRepositoryClientSupport();
        if (support == null)
        {
            return false;
        }
        bool hasNewer = false;
        bool published = false;
        if (support.HasNewerRevision(new string(path), out published))
        {
            hasNewer = true;
            *getPublished = published;
        }
        return hasNewer;
    }

    internal static void RepositorySetPromptForCheckInEnabled([MarshalAs(UnmanagedType.U1)] bool bEnabled)
    {
        RepositoryClientSupport support = GetRepositoryClientSupport();
        if (support != null)
        {
            support.SetPromptForCheckInEnabled(bEnabled);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool RepositoryDraftExists(char* path)
    {
        RepositoryClientSupport support = GetRepositoryClientSupport();
        if (support != null)
        {
            return support.DraftExists(new string(path));
        }
        return false;
    }

    internal static void RepositoryDisposeClientSupport()
    {
        RepositoryClientSupport support = GetRepositoryClientSupport();
        if (support != null)
        {
            ((IDisposable)support).Dispose();
        }
    }

    internal static unsafe void SAboutDialogSetTitle(SAboutDialog* b, char* sTitle)
    {
        // The title is stored in the string at offset 4 and the subtitle in the string at offset
        // 8.
        StringAssign((ATL.CStringT*)((nint)b + 4), sTitle);
    }

    internal static unsafe void SAboutDialogSetSubTitle(SAboutDialog* b, char* sSubTitle)
    {
        StringAssign((ATL.CStringT*)((nint)b + 8), sSubTitle);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SecurityCenterEncryptLabelFormats()
    {
        return SSecurityManagerWrapper.EncryptLabelFormats();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SecurityCenterHasFormatEncryptionKeys()
    {
        // A null collection and an empty collection both give false.
        ReadOnlyCollection<EncryptionKey> keys = SSecurityManagerWrapper.FormatEncryptionKeys();
        if (keys == null)
        {
            return false;
        }
        return keys.Count != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SecurityCenterAllowLoginOverride()
    {
        return SSecurityManagerWrapper.AllowLoginOverride();
    }

    internal static unsafe int SecurityCenterGetEncryptionKey(SSecurityCenterSupport* b, SSecurityCenterSupport.EncryptionAlgorithm* nAlgorithm, byte** ppKeyBytes)
    {
        // The buffer from the previous call, held at offset 8, is freed first. A key pointer
        // handed out earlier is therefore invalid after the next call.
        void* previousBuffer = *(void**)((nint)b + 8);
        if (previousBuffer != null)
        {
            FreeMemory(previousBuffer);
            *(int*)((nint)b + 8) = 0;
        }
        *nAlgorithm = default(SSecurityCenterSupport.EncryptionAlgorithm);
        // Returns 0 when encryption is off or there is no key. In both cases the algorithm has
        // already been reset to its default.
        if (!SSecurityManagerWrapper.EncryptLabelFormats())
        {
            return 0;
        }
        EncryptionKey key = SSecurityManagerWrapper.EncryptionKey();
        if (key == null)
        {
            return 0;
        }
        *nAlgorithm = (SSecurityCenterSupport.EncryptionAlgorithm)key.Algorithm;
        // With a null ppKeyBytes the algorithm is still reported, but 0 is returned. An empty key
        // also returns 0 and leaves *ppKeyBytes unwritten.
        if (ppKeyBytes != null)
        {
            byte[] keyBytes = key.Key;
            int length = keyBytes.Length;
            if (length != 0)
            {
                // The copy stays owned by this object through offset 8 until the next call.
                // Example: a 32-byte key gets a 32-byte buffer, and 32 is returned.
                void* buffer = AllocateMemory((uint)length);
                *(void**)((nint)b + 8) = buffer;
                Marshal.Copy(keyBytes, 0, (IntPtr)buffer, keyBytes.Length);
                *ppKeyBytes = (byte*)buffer;
            }
            return keyBytes.Length;
        }
        return 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SecurityCenterHasPotentialPermission(SSecurityCenterSupport.SecurityPermission permission, [MarshalAs(UnmanagedType.U1)] bool bIgnoreLoginOverride)
    {
        egg();
        return SSecurityManagerWrapper.HasPotentialPermission(permission, bIgnoreLoginOverride);
    }

    internal static void SecurityCenterRefreshEditionInformation()
    {
        SSecurityManagerWrapper.RefreshEditionInformation();
    }

    internal static void SecurityCenterCleanup()
    {
        SSecurityManagerWrapper.Cleanup();
    }

    internal static unsafe void SRepositoryFileDialogGetSelectedFiles(SRepositoryFileDialog* b, CStringArray* list)
    {
        // Offset 44 holds the count and offset 40 the array base, with a 4-byte stride per string.
        // Strings are appended to the list in order, and the inner range check throws on an
        // out-of-range index.
        for (int index = 0; index < *(int*)((nint)b + 44); index++)
        {
            if (index < 0 || index >= *(int*)((nint)b + 44))
            {
                AfxThrowInvalidArgException();
                break;
            }
            CStringArrayAdd(list, (ATL.CStringT*)(*(int*)((nint)b + 40) + index * 4));
        }
    }

    internal static unsafe void SRepositoryFileDialogSetTitle(SRepositoryFileDialog* b, int resourceId)
    {
        // Loads the title from string resource resourceId into the string at offset 80.
        StringLoadString((ATL.CStringT*)((nint)b + 80), (uint)resourceId);
    }

    internal static unsafe void SRepositoryFileDialogSetFilterList(SRepositoryFileDialog* b, ATL.CStringT* FilterList)
    {
        // An empty filter list is ignored. A non-empty one is stored at offset 56 and clears the
        // flag at offset 120.
        if (!SimpleStringIsEmpty((ATL.CSimpleStringT*)FilterList))
        {
            StringAssign((ATL.CStringT*)((nint)b + 56), FilterList);
            *(sbyte*)((nint)b + 120) = 0;
        }
    }

    internal static unsafe void SSplashSetTitle(SSplash* b, char* sTitle)
    {
        // The splash wrappers act on the shared Splash.Instance and do nothing when it is null.
        Splash splash = Splash.Instance;
        if (splash != null)
        {
            splash.Title = new string(sTitle);
        }
    }

    internal static unsafe void SSplashSetSubTitle(SSplash* b, char* sSubTitle)
    {
        Splash splash = Splash.Instance;
        if (splash != null)
        {
            splash.SubTitle = new string(sSubTitle);
        }
    }

    internal static unsafe void SSplashShow(SSplash* b)
    {
        Splash splash = Splash.Instance;
        if (splash != null)
        {
            // The order is close-on-deactivate, centering, data collection, then showing the
            // splash.
            splash.CloseOnDeactivate = true;
            splash.CenterOnScreen();
            splash.CollectData();
            splash.Show();
        }
    }

    internal static unsafe void SSymbolDialogRefresh(SSymbolDialog* b)
    {
    }

    /// <summary>
    /// SSymbolDialogEnsureForm prepares the form first. A missing parent window gives a zero owner handle, so the form
    /// is shown without an owner.
    /// </summary>
    internal static unsafe void SSymbolDialogShow(SSymbolDialog* b)
    {
        SSymbolDialogEnsureForm(b);
        HWND__* parentHandle;
        CWnd* parent = *(CWnd**)((nint)b + 28);
        if (parent == null)
        {
            parentHandle = null;
        }
        else
        {
            // The owner HWND is read from offset 32 of the parent CWnd, the offset used for window
            // handles throughout this code.
            parentHandle = *(HWND__**)((nint)parent + 32);
        }
        IntPtr owner = new IntPtr(parentHandle);
        SymbolForm form = (SymbolForm)GetGcRootTarget((void*)((nint)b + 12));
        form.Show(owner);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SSymbolDialogShowModal(SSymbolDialog* b)
    {
        // Unlike SSymbolDialogShow, no owner handle is passed. Only DialogResult.OK counts as
        // success.
        SSymbolDialogEnsureForm(b);
        Form form = (Form)GetGcRootTarget((void*)((nint)b + 12));
        return form.ShowDialog() == DialogResult.OK;
    }

    /// <summary>
    /// Close, Visible and IsDisposed all read the form from the handle slot at offset 12, the slot
    /// that the show methods prepare through SSymbolDialogEnsureForm.
    /// </summary>
    internal static unsafe void SSymbolDialogClose(SSymbolDialog* b)
    {
        ((SymbolForm)GetGcRootTarget((void*)((nint)b + 12))).InvokeClose();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SSymbolDialogIsVisible(SSymbolDialog* b)
    {
        return ((SymbolForm)GetGcRootTarget((void*)((nint)b + 12))).Visible;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SSymbolDialogIsDisposed(SSymbolDialog* b)
    {
        return ((Control)GetGcRootTarget((void*)((nint)b + 12))).IsDisposed;
    }

    internal static unsafe SSymbolDialog.delegate_proxy_type GetSymbolDialogDelegateProxy(msclr.delegate_map.@internal.SymbolDialogDelegateMap* b, SSymbolDialog* pNativeTarget)
    {
        // Uses the same lazy single-proxy pattern as GetDataNavigatorDelegateProxy, keeping the
        // proxy at offset 4 of the map.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)((nint)b + 4)));
        if (handle.Target == null)
        {
            handle.Target = new SSymbolDialog.delegate_proxy_type(pNativeTarget);
        }
        return (SSymbolDialog.delegate_proxy_type)handle.Target;
    }

    [DebuggerStepThrough]
    internal static unsafe void FreeGcRoot(gv* b)
    {
        FreeGcRootSlot(b);
    }

    [DebuggerStepThrough]
    internal static unsafe void FreeGcRoot(gs* b)
    {
        FreeGcRootSlot(b);
    }

    internal static unsafe void SLocationManagerOnSettingChanged(SLocationManager* b, int settingId)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SLocationManagerIsDefault(SLocationManager* b, char* applicationName, char* locationName)
    {
        // The manager slot at offset 12 is filled on demand. If the handle target is still null
        // after EnsureLocationManager, every location counts as the default.
        if (GetGcRootTarget((void*)((nint)b + 12)) == null)
        {
            EnsureLocationManager(b);
        }
        LocationManager manager = (LocationManager)GetGcRootTarget((void*)((nint)b + 12));
        if (manager == null)
        {
            return true;
        }
        return manager.IsDefault(new string(applicationName), new string(locationName));
    }
}
