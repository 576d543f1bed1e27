/*
 * Connects native MFC-style objects, reached through raw pointers and fixed byte offsets, to
 * managed Windows Forms controls and managed services. A checkbox label object is built by an
 * allocate-then-construct path, serialized field by field in one fixed order, and shown as a
 * managed CheckBox whose font is re-applied from its data before each draw. The data-values
 * property page keeps its state in fields at fixed offsets: the cached combo selection at 584 and
 * the read-only flag at 589. DataValuesUpdateSource and DataValuesOnCheckBoxClicked both update
 * these fields and then end by re-reading the values and refreshing the grid colours. The
 * remaining members pass native strings and handles on to job monitoring, data services, printer
 * feature and scale services, or wrap small buffer, string and list helpers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualC;
using Microsoft.VisualC.MFC;
using ATL;
using Maestro.Interface;
using Seagull.Controls.ScaleInput;
using Seagull.Drawing.Scanning;
using Seagull.Framework.Utility;
using Seagull.Librarian;
using Seagull.Librarian.Xml;
using Seagull.Printing.BarTender.Messaging;
using Seagull.Scales;
using Seagull.Scales.IO;
using Seagull.Text;
using Seagull.Text.Symbols;
using BarTender.Managed;
using Seagull.Scales.Configuration;

#pragma warning disable 0169
internal partial class Module1
{
	/// <summary>
	/// Gets the managed control behind a native site. The GCHandle stored at offset 240 points to a
	/// CWinFormsEventsHelper, and its m_pControl is the result. If the handle's target or the
	/// control is null, AfxThrowInvalidArgException is raised instead of returning null, so callers
	/// get either a control or an exception.
	/// </summary>
	internal unsafe static Control GetControlFromSite(CWinFormsControlSite* b)
	{
		Control control;
		GCHandle gchandle = (GCHandle)new IntPtr(*(int*)((byte*)b + 240));
		control = ((CWinFormsEventsHelper)gchandle.Target).m_pControl;
		GCHandle gchandle2 = (GCHandle)new IntPtr(*(int*)((byte*)b + 240));
		if (gchandle2.Target == null || control == null)
		{
			Module1.AfxThrowInvalidArgException();
		}
		return control;
	}

	internal unsafe static bool CheckboxIsInputControl(CheckboxControlData* b) => true;

	/// <summary>
	/// Allocates 1080 bytes for the object and then runs its constructor. The flag becomes true
	/// only after construction finishes, so if the constructor throws, the finally block frees the
	/// raw memory with DeleteMemory. If the allocation returns null, null is returned and nothing
	/// is constructed.
	/// </summary>
	internal unsafe static CObject* CreateCheckboxObject()
	{
		CheckboxControlData* ptr = (CheckboxControlData*)Module1.@new(1080U);
		bool flag = false;
		CheckboxControlData* ptr2;
		try
		{
			if (ptr != null)
			{
				ptr2 = Module1.CheckboxControlDataConstruct(ptr);
				flag = true;
			}
			else
			{
				ptr2 = null;
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				Module1.___CxxCallUnwindDelDtor((delegate*<void*, void>)(&Module1.DeleteMemory), ptr);
			}
		}
		return (CObject*)ptr2;
	}

	internal unsafe static CRuntimeClass* GetCheckboxRuntimeClass() => Module1.CheckboxControlDataGetThisClass();

	/// <summary>
	/// Builds a new object by the same allocate-and-construct path as CreateCheckboxObject and
	/// returns it typed as ObjectData*.
	/// </summary>
	internal unsafe static ObjectData* CreateCheckboxCopy(CheckboxControlData* b)
	{
		CheckboxControlData* ptr = (CheckboxControlData*)Module1.@new(1080U);
		bool flag = false;
		CheckboxControlData* ptr2;
		try
		{
			if (ptr != null)
			{
				ptr2 = Module1.CheckboxControlDataConstruct(ptr);
				flag = true;
			}
			else
			{
				ptr2 = null;
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				Module1.___CxxCallUnwindDelDtor((delegate*<void*, void>)(&Module1.DeleteMemory), ptr);
			}
		}
		return (ObjectData*)ptr2;
	}

	/// <summary>
	/// The base PromptEntryControlData fields are serialized first and the version is read or
	/// written after them. Bit 0 of the flags at offset 28 selects the direction: clear means
	/// store, set means load. Both branches handle the three strings at offsets 1060, 1064 and 1068
	/// and then the int at 1076, in that order. Any change to one branch must be made to the other
	/// as well, or archives will no longer read back.
	/// </summary>
	internal unsafe static void SerializeCheckbox(CheckboxControlData* b, SArchive* ar)
	{
		Module1.PromptEntryControlDataSerialize((PromptEntryControlData*)b, ar);
		uint version = Module1.SArchiveSerializeVersion(ar, 0U);
		if ((*(int*)((byte*)ar + 28) & 1) == 0)
		{
			ATL.CStringT* ptr = (ATL.CStringT*)((byte*)b + 1060);
			CArchive* ptr2 = (CArchive*)((byte*)ar + 4);
			// Each string is written as a length prefix followed by its UTF-16 data. The byte
			// count is the length shifted left by one, so a 5-character string writes 10 bytes.
			Module1.AfxWriteStringLength(ptr2, (uint)Module1.SimpleStringGetLength((ATL.CSimpleStringT*)ptr), 1);
			Module1.ArchiveWrite(ptr2, Module1.SimpleStringGetString((ATL.CSimpleStringT*)ptr), (uint)(Module1.SimpleStringGetLength((ATL.CSimpleStringT*)ptr) << 1));
			ATL.CStringT* ptr3 = (ATL.CStringT*)((byte*)b + 1064);
			CArchive* ptr4 = (CArchive*)((byte*)ar + 4);
			Module1.AfxWriteStringLength(ptr4, (uint)Module1.SimpleStringGetLength((ATL.CSimpleStringT*)ptr3), 1);
			Module1.ArchiveWrite(ptr4, Module1.SimpleStringGetString((ATL.CSimpleStringT*)ptr3), (uint)(Module1.SimpleStringGetLength((ATL.CSimpleStringT*)ptr3) << 1));
			ATL.CStringT* ptr5 = (ATL.CStringT*)((byte*)b + 1068);
			CArchive* ptr6 = (CArchive*)((byte*)ar + 4);
			Module1.AfxWriteStringLength(ptr6, (uint)Module1.SimpleStringGetLength((ATL.CSimpleStringT*)ptr5), 1);
			Module1.ArchiveWrite(ptr6, Module1.SimpleStringGetString((ATL.CSimpleStringT*)ptr5), (uint)(Module1.SimpleStringGetLength((ATL.CSimpleStringT*)ptr5) << 1));
			Module1.ArchiveWriteInt((CArchive*)((byte*)ar + 4), *(int*)((byte*)b + 1076));
		}
		else
		{
			SArchive* ptr7 = (SArchive*)((byte*)ar + 4);
			Module1.ArchiveReadString((CArchive*)ptr7, (ATL.CStringT*)((byte*)b + 1060));
			Module1.ArchiveReadString((CArchive*)ptr7, (ATL.CStringT*)((byte*)b + 1064));
			Module1.ArchiveReadString((CArchive*)ptr7, (ATL.CStringT*)((byte*)b + 1068));
			Module1.ArchiveReadInt((CArchive*)ptr7, (int*)((byte*)b + 1076));
		}
		// Archives at version 87803 or later carry an extra trailing block, read or written by
		// SArchiveSerializeTrailingBlock.
		if (version >= 87803U)
		{
			Module1.SArchiveSerializeTrailingBlock(ar);
		}
	}

	internal unsafe static void GetCheckboxDisplayProperties(CheckboxControlData* b, ObjectDisplayProperties* displayProperties)
	{
		Module1.ObjectDataGetDisplayProperties((ObjectData*)b, displayProperties);
		// The base class fills the properties first. Only when the int at offset 48 equals 2 is
		// the display text replaced with resource 33211.
		if (*(int*)((byte*)displayProperties + 48) == 2)
		{
			Module1.ObjectDisplayPropertiesLoadDisplayText(displayProperties, 33211U);
		}
	}

	internal unsafe static void CreateCheckboxWindow(CheckboxControlData* b, CWnd* pParent)
	{
		Module1.CheckboxControlDataCreateControl(b, pParent);
	}

	internal unsafe static bool CheckboxSupportsRotation(CheckboxControlData* b) => false;

	internal unsafe static bool CheckboxSupportsScaling(CheckboxControlData* b) => false;

	internal unsafe static bool CheckboxSupportsFont(CheckboxControlData* b) => true;

	internal unsafe static bool CheckboxSupportsBorder(CheckboxControlData* b) => false;

	/// <summary>
	/// Mode 2 gives resource 16019 and any other mode gives 16018.
	/// </summary>
	internal unsafe static int GetCheckboxNameResourceId(CheckboxControlData* b, int mode) => (mode != 2) ? 16018 : 16019;

	internal unsafe static int GetCheckboxHelpId(CheckboxControlData* b) => 5799;

	internal unsafe static int GetCheckboxTypeFlag(CheckboxControlData* b) => 524288;

	internal unsafe static int GetCheckboxDescriptionId(CheckboxControlData* b) => 16031;

	internal unsafe static bool CheckboxHasCaption(CheckboxControlData* b) => true;

	internal unsafe static bool CheckboxHasValue(CheckboxControlData* b) => true;

	internal unsafe static int GetCheckboxSizingMode(CheckboxControlData* b, bool bCheckLock) => 2;

	internal unsafe static int GetCheckboxVersion(CheckboxControlData* b) => 88300;

	/// <summary>
	/// Returns the same int at offset 1076 that SerializeCheckbox saves and loads last.
	/// </summary>
	internal unsafe static int GetCheckboxDefaultState(CheckboxControlData* b) => *(int*)((byte*)b + 1076);

	internal unsafe static int GetCheckboxOptionCount(CheckboxControlData* b) => 0;

	/// <summary>
	/// The site pointer is read from offset 80. A null site leaves the control null, and casting
	/// null to CheckBox gives null rather than throwing.
	/// </summary>
	internal unsafe static CheckBox GetCheckBoxControl(WinFormsControlCheckBox* b)
	{
		CWinFormsControlSite* ptr = (CWinFormsControlSite*)(*(int*)((byte*)b + 80));
		Control control = null;
		if (ptr != null)
		{
			control = Module1.GetControlFromSite(ptr);
		}
		return (CheckBox)control;
	}

	/// <summary>
	/// Each of these overloads reinterprets its own list type as a CObList and empties it.
	/// </summary>
	internal unsafe static void RemoveAllObjects(bh* b)
	{
		Module1.ObListRemoveAll((CObList*)b);
	}

	internal unsafe static void RemoveAllObjects(bi* b)
	{
		Module1.ObListRemoveAll((CObList*)b);
	}

	internal unsafe static void RemoveAllObjects(bj* b)
	{
		Module1.ObListRemoveAll((CObList*)b);
	}

	internal unsafe static void RemoveAllObjects(bk* b)
	{
		Module1.ObListRemoveAll((CObList*)b);
	}

	/// <summary>
	/// StringCompare returns 0 only for equal strings, so any difference at all gives true.
	/// </summary>
	internal unsafe static bool StringsNotEqual(ATL.CStringT* str1, ATL.CStringT* str2) => Module1.StringCompare(str1, Module1.SimpleStringGetString((ATL.CSimpleStringT*)str2)) != 0;

	/// <summary>
	/// Stores the malloc result in the first field of the buffer. A null result goes to
	/// ThrowHResult, which raises a memory exception for this HRESULT.
	/// </summary>
	internal unsafe static void AllocateBuffer(ATL.TempBufferChar* b, uint nBytes)
	{
		sbyte* ptr = (sbyte*)Module1.malloc(nBytes);
		if (ptr == null)
		{
			Module1.ThrowHResult(-2147024882);
		}
		*(int*)b = (int)ptr;
	}

	internal unsafe static void FreeBuffer(ATL.TempBufferChar* b)
	{
		Module1.free((void*)(*(int*)b));
	}

	/// <summary>
	/// The first field points at offset 4 of the buffer itself when the buffer's own storage is in
	/// use. Only a pointer that differs from that, meaning a heap block from AllocateBuffer, is
	/// freed.
	/// </summary>
	internal unsafe static void FreeHeapBuffer(ATL.TempBufferChar* b)
	{
		if (*(int*)b != (int)((byte*)b + 4))
		{
			Module1.FreeBuffer(b);
		}
	}

	internal unsafe static void AllocateWideBuffer(ATL.TempBufferWideChar* b, uint nBytes)
	{
		char* ptr = (char*)Module1.malloc(nBytes);
		if (ptr == null)
		{
			Module1.ThrowHResult(-2147024882);
		}
		*(int*)b = (int)ptr;
	}

	internal unsafe static void FreeWideBuffer(ATL.TempBufferWideChar* b)
	{
		Module1.free((void*)(*(int*)b));
	}

	/// <summary>
	/// Follows the same rule as FreeHeapBuffer: only freed when the pointer is not the buffer's own
	/// storage at offset 4.
	/// </summary>
	internal unsafe static void FreeWideHeapBuffer(ATL.TempBufferWideChar* b)
	{
		if (*(int*)b != (int)((byte*)b + 4))
		{
			Module1.FreeWideBuffer(b);
		}
	}

	internal unsafe static void* AllocateObject(uint nSize) => Module1.@new(nSize);

	[SpecialName]
	internal unsafe static SStringW* AssignString(SStringW* b, SStringW* stringSrc)
	{
		Module1.StringConstruct((ATL.CStringT*)b, (ATL.CStringT*)stringSrc);
		return b;
	}

	internal unsafe static CSize* ToSizePointer(CSize* b) => b;

	internal unsafe static CRect* ToRectPointer(CRect* b) => b;

	/// <summary>
	/// The one HRESULT that AllocateBuffer and AllocateWideBuffer pass in becomes an MFC memory
	/// exception. Any other value becomes an OLE exception carrying hr.
	/// </summary>
	internal static void ThrowHResult(int hr)
	{
		if (hr == -2147024882)
		{
			Module1.AfxThrowMemoryException();
		}
		Module1.AfxThrowOleException(hr);
	}

	internal unsafe static void DeleteMemory(void* p) => Module1.delete(p);

	/// <summary>
	/// Returns null, without creating anything, when either the parent or the data is null, or when
	/// creating the control fails. The control is set to two-state and fixed size before the data
	/// is pushed into it.
	/// </summary>
	internal unsafe static SDotNetCheckBox* CreateCheckBoxControl(CWnd* pParent, CRect* rLocation, CheckboxControlData* pData, int controlId)
	{
		if (pParent == null)
		{
			return null;
		}
		if (pData == null)
		{
			return null;
		}
		SDotNetCheckBox* ptr = Module1.SDotNetCheckBoxCreate(pParent, rLocation, controlId);
		if (ptr == null)
		{
			return null;
		}
		Module1.SDotNetCheckBoxSetThreeState(ptr, false);
		Module1.SDotNetCheckBoxSetAutoSize(ptr, false);
		Module1.CheckboxControlDataUpdateControl(pData, ptr);
		// The font is applied after CheckboxControlDataUpdateControl and before CheckboxControlDataShowControl, keeping that setup order on the new
		// control.
		Module1.UpdateCheckBoxFont(pData, ptr);
		Module1.CheckboxControlDataShowControl(pData, ptr);
		return ptr;
	}

	/// <summary>
	/// The data pointer at offset 580 and the control pointer at offset 584 are used to re-apply
	/// the font before the base view draws. This way a font change in the data appears on the next
	/// paint.
	/// </summary>
	internal unsafe static void DrawCheckboxView(CheckboxControlView* b, SDC* pDC)
	{
		Module1.UpdateCheckBoxFont((CheckboxControlData*)(*(int*)((byte*)b + 580)), (SDotNetCheckBox*)(*(int*)((byte*)b + 584)));
		Module1.ControlViewOnDraw((ControlView*)b, pDC);
	}

	/// <summary>
	/// Does nothing when the data, the control or its screen font is null. Otherwise it passes the
	/// LOGFONTW stored at offset 8 of the ScreenFont.
	/// </summary>
	internal unsafe static void UpdateCheckBoxFont(CheckboxControlData* pCheckboxControlData, SDotNetCheckBox* pControl)
	{
		if (pCheckboxControlData != null)
		{
			if (pControl != null)
			{
				ScreenFont* ptr = Module1.ControlStringDataGetScreenFont((ControlStringData*)pCheckboxControlData);
				if (ptr != null)
				{
					Module1.SDotNetCheckBoxSetFont(pControl, (tagLOGFONTW*)((byte*)ptr + 8), 1);
				}
			}
		}
	}

	/// <summary>
	/// Each overload reinterprets its list type as a CPtrList and empties it.
	/// </summary>
	internal unsafe static void RemoveAllPointers(ek* b)
	{
		Module1.PtrListRemoveAll((CPtrList*)b);
	}

	internal unsafe static void RemoveAllPointers(el* b)
	{
		Module1.PtrListRemoveAll((CPtrList*)b);
	}

	internal unsafe static void RemoveAllPointers(em* b)
	{
		Module1.PtrListRemoveAll((CPtrList*)b);
	}

	internal unsafe static void RemoveAllPointers(en* b)
	{
		Module1.PtrListRemoveAll((CPtrList*)b);
	}

	/// <summary>
	/// True when any of bits 8, 14 or 20 of csn is set; 16640 is the mask for bits 8 and 14.
	/// </summary>
	internal static bool HasTraceFlags() => (Module1.csn & 16640U) != 0U || (Module1.csn >> 20 & 1U) != 0U;

	internal unsafe static void RegisterExitHandler()
	{
		// Registers ExitHandler through _atexit_m so that it runs at module exit.
		Module1._atexit_m((delegate*<void>)(&Module1.ExitHandler));
	}

	internal unsafe static void CompleteDataServicesLogging()
	{
		// Logging is completed only when the return-print-data singleton exists, and the
		// singleton's print job GUID is passed on.
		XMLReturnPrintDataSingleton* ptr = Module1.GetReturnPrintData();
		if (ptr != null)
		{
			SMsgDataServices.CompleteLogging(*Module1.ReturnPrintDataGetPrintJobGuid(ptr));
		}
	}

	internal unsafe static void InitializeHelpPaths(char* helpPath)
	{
		// The native path is converted once and the same managed string is given to all three help
		// utilities.
		string helpPath2 = new string(helpPath);
		BarTender.Managed.HelpUtility.InitializeHelpPath(helpPath2);
		Seagull.Drawing.Scanning.HelpUtility.InitializeHelpPath(helpPath2);
		Seagull.Scales.Configuration.HelpUtility.InitializeHelpPath(helpPath2);
	}

	internal static void SetCultureInformation()
	{
		CultureSupport.SetCultureInformation();
	}

	internal unsafe static void InitializeJobEventsMonitor(char* printerName, uint spoolerId)
	{
		JobEventsMonitor.Initialize(printerName, spoolerId);
	}

	internal static void ResetJobEventsMonitor()
	{
		JobEventsMonitor.Reset();
	}

	internal static bool IsJobEventsMonitorInitialized() => JobEventsMonitor.IsInitialized();

	internal static bool WasJobEventsMonitorInitialized() => JobEventsMonitor.WasInitialized();

	internal static bool IsJobEventsMonitorCompleted() => JobEventsMonitor.IsCompleted();

	/// <summary>
	/// DangerousGetHandle returns the raw handle without taking a reference on the SafeWaitHandle.
	/// The pointer is therefore only valid while JobEventsMonitor.CompletedEvent is alive, and
	/// closing it from native code would invalidate the monitor's event.
	/// </summary>
	internal unsafe static void* GetJobCompletedEventHandle() => JobEventsMonitor.CompletedEvent.SafeWaitHandle.DangerousGetHandle().ToPointer();

	internal unsafe static void GetLastJobStatus(ATL.CStringT* sJobStatus, ATL.CStringT* sJobDescription)
	{
		IntPtr hglobalUni = Marshal.StringToHGlobalUni(JobEventsMonitor.LastStatus);
		Module1.StringAssign(sJobStatus, (char*)hglobalUni.ToPointer());
		// Each HGLOBAL copy is freed right after StringAssign consumes it, so the target strings must hold
		// their own copies.
		if (hglobalUni != IntPtr.Zero)
		{
			Marshal.FreeHGlobal(hglobalUni);
		}
		// The description goes through the same copy, assign and free sequence as the status
		// above.
		IntPtr hglobalUni2 = Marshal.StringToHGlobalUni(JobEventsMonitor.LastStatusDescription);
		Module1.StringAssign(sJobDescription, (char*)hglobalUni2.ToPointer());
		if (hglobalUni2 != IntPtr.Zero)
		{
			Marshal.FreeHGlobal(hglobalUni2);
		}
	}

	internal static bool IsDataServicesEnabled() => SMsgDataServices.IsEnabled();

	internal unsafe static void StartPrintJobMonitor(long originalPrintId, _GUID printJobGuid, char* printerName, char* realPrinterName, char* hostName, char* portName, char* modelName, char* printerComment, int spoolerId, _GUID formatGuid, char* formatPath, uint formatChecksum, char* dataServicesXml, bool bPrintToFile, bool bSendFormat)
	{
		SMsgDataServices.StartPrintJobMonitor(originalPrintId, printJobGuid, printerName, realPrinterName, hostName, portName, modelName, printerComment, spoolerId, formatGuid, formatPath, formatChecksum, dataServicesXml, bPrintToFile, bSendFormat);
	}

	internal unsafe static void PublishPerformanceStart()
	{
		// Does nothing when no publisher exists. Start increments counter 1,
		// PublishPerformanceStop increments counter 2, and PublishPerformanceSize sets the raw
		// value.
		PerformancePublisher* ptr = Module1.GetPerformancePublisher();
		if (ptr != null)
		{
			Module1.PublisherIncrementCounter1(ptr);
		}
	}

	internal unsafe static void PublishPerformanceStop()
	{
		PerformancePublisher* ptr = Module1.GetPerformancePublisher();
		if (ptr != null)
		{
			Module1.PublisherIncrementCounter2(ptr);
		}
	}

	internal unsafe static void PublishPerformanceSize(int nSize)
	{
		PerformancePublisher* ptr = Module1.GetPerformancePublisher();
		if (ptr != null)
		{
			Module1.PublisherSetRawValue(ptr, nSize);
		}
	}

	internal unsafe static void InitializeBartenderData(char* btwprnFileName, char* printerSettingsFileName)
	{
		BartenderData.Initialize(new string(btwprnFileName), new string(printerSettingsFileName));
	}

	/// <summary>
	/// Each printer query converts the native names to managed strings and asks
	/// PrintingFeaturesDatabase. ReloadPrintingFeatures refreshes the database that these calls
	/// read.
	/// </summary>
	internal unsafe static bool IsThermalPrinter(char* printerName, char* modelName) => PrintingFeaturesDatabase.IsThermalPrinter(new string(printerName), new string(modelName));

	internal unsafe static bool IsCDPrinter(char* printerName, char* modelName) => PrintingFeaturesDatabase.IsCDPrinter(new string(printerName), new string(modelName));

	internal unsafe static bool IsPagePrinter(char* printerName, char* modelName) => PrintingFeaturesDatabase.IsPagePrinter(new string(printerName), new string(modelName));

	internal unsafe static bool IsRollPrinter(char* printerName, char* modelName) => PrintingFeaturesDatabase.IsRollPrinter(new string(printerName), new string(modelName));

	internal unsafe static bool IsCopyIncapablePrinter(char* printerName, char* modelName) => PrintingFeaturesDatabase.IsCopyIncapablePrinter(new string(printerName), new string(modelName));

	internal unsafe static bool GetDotSizeNeedsResIndex(char* modelName) => PrintingFeaturesDatabase.GetDotSizeNeedsResIndex(new string(modelName));

	internal static void ReloadPrintingFeatures()
	{
		PrintingFeaturesDatabase.Reload();
	}

	internal unsafe static bool ShowScaleSetupDialog(HWND__* parent, ATL.CStringT* selectedScaleName)
	{
		return ScaleSupport.ShowScaleSetupDialog(parent, selectedScaleName);
	}

	internal unsafe static void SetScalesDepotFileLocation(char* scalesDepotFileLocation)
	{
		ScaleSupport.SetScalesDepotFileLocation(scalesDepotFileLocation);
	}

	internal unsafe static void SetScaleModelsDepotFileLocation(char* scaleModelsDepotFileLocation)
	{
		ScaleSupport.SetScaleModelsDepotFileLocation(scaleModelsDepotFileLocation);
	}

	internal unsafe static void GetDefaultControlXmlData(ATL.CStringT* sXmlData)
	{
		ScaleSupport.GetDefaultControlXmlData(sXmlData);
	}

	internal unsafe static void SetDefaultScaleName(ATL.CStringT* sXmlData)
	{
		ScaleSupport.SetDefaultScaleName(sXmlData);
	}

	/// <summary>
	/// The owned pointer is stored at offset 0. A null pointer means nothing is owned; otherwise
	/// the string is destroyed and its memory released.
	/// </summary>
	internal unsafe static void DeleteXmlString(std.AutoPtrXmlString* b)
	{
		SXmlString* ptr = (SXmlString*)(*(int*)b);
		if (ptr != null)
		{
			Module1.XmlStringDestruct(ptr);
			Module1.delete(ptr);
		}
	}

	/// <summary>
	/// Reads the application pointer stored at offset 4 of the module state.
	/// </summary>
	internal unsafe static CWinApp* AfxGetApp() => (CWinApp*)(*(int*)((byte*)Module1.AfxGetModuleState() + 4));

	internal unsafe static int GetPtrArraySize(CPtrArray* b) => *(int*)((byte*)b + 8);

	/// <summary>
	/// A null CWnd gives a null handle; otherwise the handle is read from offset 32. The page code
	/// uses the same rule, for example the button handle at 380 is 348 + 32.
	/// </summary>
	internal unsafe static HWND__* GetSafeHwnd(CWnd* b) => (b != null) ? (HWND__*)(*(int*)((byte*)b + 32)) : null;

	/// <summary>
	/// Compares the two GUIDs byte by byte, with num counting down from 16. The result is 1 only
	/// when the byte with num equal to 1, the sixteenth, also matches. A difference at any earlier
	/// byte ends the loop with result 0.
	/// </summary>
	internal unsafe static int IsEqualGUID(_GUID* rguid1, _GUID* rguid2)
	{
		uint num = 16U;
		byte* ptr1 = (byte*)rguid1;
		byte* ptr2 = (byte*)rguid2;
		byte b = *ptr1;
		byte b2 = *ptr2;
		int result = 0;
		while (b == b2)
		{
			if (num == 1U)
			{
				result = 1;
				break;
			}
			num -= 1U;
			ptr1++;
			ptr2++;
			b = *ptr1;
			b2 = *ptr2;
		}
		return result;
	}

	internal unsafe static void CopyMemoryChecked(void* _S1, uint _S1max, void* _S2, uint _N)
	{
		// Results 0 and 80 return normally. Result 12 raises a memory exception, and every other
		// result raises an invalid-argument exception.
		int errorCode = Module1.memcpy_s(_S1, _S1max, _S2, _N);
		switch (errorCode)
		{
		case 0:
		case 80:
			break;
		case 12:
			Module1.AfxThrowMemoryException();
			break;
		case 22:
		case 34:
			Module1.AfxThrowInvalidArgException();
			break;
		default:
			Module1.AfxThrowInvalidArgException();
			break;
		}
	}

	internal unsafe static SStringW* InitializeString(SStringW* b)
	{
		Module1.StringConstruct((ATL.CStringT*)b);
		return b;
	}

	internal unsafe static void DestroyString(SStringW* b)
	{
		Module1.StringDestruct((ATL.CStringT*)b);
	}

	internal unsafe static void FreeControlHandle(CControlCreationInfoEx* b)
	{
		// Frees the GCHandle at offset 4 and then zeroes the field, so a later read cannot turn it
		// back into a freed handle.
		GCHandle gchandle = (GCHandle)new IntPtr(*(int*)((byte*)b + 4));
		gchandle.Free();
		*(int*)((byte*)b + 4) = 0;
	}

	internal unsafe static AFX_MSGMAP* GetDataValuesMessageMap(DataValuesPage* b) => Module1.DataValuesPageGetThisMessageMap();

	internal unsafe static void DestroyCheckBox(SCheckBox* b)
	{
		Module1.ButtonDestruct((CButton*)b);
	}

	internal unsafe static void DestroyDataGridControl(WinFormsControlDataGridView* b)
	{
		Module1.WndDestroyWindow((CWnd*)b);
	}

	internal unsafe static void DataValuesDoDataExchange(DataValuesPage* b, CDataExchange* pDX)
	{
		// Exchanges the combo box at offset 192 and the checkbox at 348. The grid at 448 is
		// created with id 603 only when it has neither a window handle nor a control unknown. If
		// that creation fails, a not-supported exception is raised.
		Module1.DataValuesExchangeComboBox((SComboBox*)((byte*)b + 192), pDX);
		Module1.DataValuesExchangeCheckBox((SCheckBox*)((byte*)b + 348), pDX);
		WinFormsControlDataGridView* ptr = (WinFormsControlDataGridView*)((byte*)b + 448);
		if (*(int*)((byte*)ptr + 32) == 0 && Module1.WndGetControlUnknown((CWnd*)ptr) == null && Module1.WinFormsControlCreateManagedControl(ptr, 0U, 603, *(int*)((byte*)pDX + 4)) == 0)
		{
			Module1.AfxThrowNotSupportedException();
		}
	}

	internal unsafe static int DataValuesOnInitDialog(DataValuesPage* b)
	{
		// The base initialization runs first so that the page window exists. The timer then uses
		// the page address as its id, fires after 100 ms and has no callback, so WM_TIMER reaches
		// DataValuesOnTimer.
		int result = Module1.PropertyPageOnInitDialog((CPropertyPage*)b);
		Module1.SetTimer((HWND__*)(*(int*)((byte*)b + 32)), (UIntPtr)b, 100U, default(delegate*<HWND__*, uint, UIntPtr, int, void>));
		return result;
	}

	/// <summary>
	/// Handles only key-down messages (256) while Ctrl is not held. flag is the read-only checkbox
	/// state and flag2 is whether Shift is down. Tab inside the grid moves to the next cell, and
	/// the result of SelectNextCell decides whether the key is consumed. Enter without Shift inside
	/// the grid always returns the result of SelectNextCell. Tab from dialog item 601 without Shift
	/// selects cell (0,0). Every other case falls through to the base handler.
	/// </summary>
	internal unsafe static int DataValuesPreTranslateMessage(DataValuesPage* b, tagMSG* pMsg)
	{
		DataGridView dataGridView = null;
		CWinFormsControlSite* ptr = (CWinFormsControlSite*)(*(int*)((byte*)b + 528));
		if (ptr != null)
		{
			dataGridView = (DataGridView)Module1.GetControlFromSite(ptr);
		}
		if (*(int*)((byte*)pMsg + 4) == 256 && Module1.GetAsyncKeyState(17) >= 0)
		{
			bool flag = Module1.SendMessageW((HWND__*)(*(int*)((byte*)b + 380)), 240U, 0U, 0) > 0;
			bool flag2 = Module1.GetAsyncKeyState(16) < 0;
			uint num = (uint)(*(int*)((byte*)pMsg + 8));
			if (num != 9U)
			{
				if (!flag2 && num == 13U && dataGridView.ContainsFocus)
				{
					return Module1.DataValuesPageSelectNextCell(b, dataGridView, true, false) ? 1 : 0;
				}
			}
			else if (dataGridView.ContainsFocus)
			{
				if (Module1.DataValuesPageSelectNextCell(b, dataGridView, flag, flag2))
				{
					return 1;
				}
			}
			else
			{
				CWnd* focusWnd = Module1.WndFromHandle(Module1.GetFocus());
				CWnd* itemWnd = Module1.WndGetDlgItem((CWnd*)b, 601);
				if (!flag2 && focusWnd == itemWnd)
				{
					Module1.DataValuesPageSelectCell(b, dataGridView, 0, 0);
					return 1;
				}
			}
		}
		return Module1.PropertyPagePreTranslateMessage((CPropertyPage*)b, pMsg);
	}

	internal unsafe static void DataValuesUpdateSource(DataValuesPage* b)
	{
		// Runs when the dirty byte at 597 is set or the combo's current selection, read with
		// CB_GETCURSEL (327) on the handle at 224, differs from the value cached at 584. Selection
		// 0 switches to a manual list and selection 1 to a database list. Any other selection
		// skips both branches but still re-reads the values and caches the selection.
		if (*((byte*)b + 597) != 0 || *(int*)((byte*)b + 584) != Module1.SendMessageW((HWND__*)(*(int*)((byte*)b + 224)), 327U, 0U, 0))
		{
			int num = Module1.SendMessageW((HWND__*)(*(int*)((byte*)b + 224)), 327U, 0U, 0);
			if (num != 0)
			{
				if (num == 1)
				{
					// For a database source, the checkbox is hidden, the window at offset 444 is
					// shown, and the grid is disabled and made read-only.
					Module1.WndShowWindow((CWnd*)((byte*)b + 348), 0);
					Module1.WndShowWindow((CWnd*)(*(int*)((byte*)b + 444)), 5);
					CWinFormsControlSite* ptr = (CWinFormsControlSite*)(*(int*)((byte*)b + 528));
					Control control = null;
					if (ptr != null)
					{
						control = Module1.GetControlFromSite(ptr);
					}
					control.Enabled = false;
					CWinFormsControlSite* ptr2 = (CWinFormsControlSite*)(*(int*)((byte*)b + 528));
					Control control2 = null;
					if (ptr2 != null)
					{
						control2 = Module1.GetControlFromSite(ptr2);
					}
					((DataGridView)control2).ReadOnly = true;
					Module1.ListSourceMirageSetListSource((SListSourceMirage*)(*(int*)((byte*)b + 532)), ListItemData.ListSource.Database);
					// A ScriptDs is created only when the mirage has none, so an existing one is
					// kept when the source is switched to database again.
					if (Module1.ListSourceMirageGetScriptDs((SListSourceMirage*)(*(int*)((byte*)b + 532))) == null)
					{
						ScriptDs* ds = Module1.DataValuesPageCreateScriptDs(b, (ScriptDs*)0);
						int num2 = *(int*)((byte*)b + 532);
						if (num2 != 0)
						{
							Module1.ListSourceMirageSetScriptDs((SListSourceMirage*)num2, ds);
						}
					}
					Module1.ListSourceMirageSetValueField((SListSourceMirage*)(*(int*)((byte*)b + 532)), 0);
					// Offset 589 holds the read-only state; it is set here from the mirage's
					// answer (set when ListSourceMirageHasValueField returns false).
					int num3 = Module1.ListSourceMirageHasValueField((SListSourceMirage*)(*(int*)((byte*)b + 532))) ? 0 : 1;
					*(sbyte*)((byte*)b + 589) = (sbyte)num3;
				}
			}
			else
			{
				// For a manual source, the checkbox is shown, the window at 444 is hidden, and the
				// grid is enabled and made editable.
				Module1.WndShowWindow((CWnd*)((byte*)b + 348), 5);
				Module1.WndShowWindow((CWnd*)(*(int*)((byte*)b + 444)), 0);
				CWinFormsControlSite* ptr3 = (CWinFormsControlSite*)(*(int*)((byte*)b + 528));
				Control control3 = null;
				if (ptr3 != null)
				{
					control3 = Module1.GetControlFromSite(ptr3);
				}
				control3.Enabled = true;
				CWinFormsControlSite* ptr4 = (CWinFormsControlSite*)(*(int*)((byte*)b + 528));
				Control control4 = null;
				if (ptr4 != null)
				{
					control4 = Module1.GetControlFromSite(ptr4);
				}
				((DataGridView)control4).ReadOnly = false;
				Module1.ListSourceMirageSetListSource((SListSourceMirage*)(*(int*)((byte*)b + 532)), ListItemData.ListSource.Manual);
				// Only when the checkbox state (CheckBoxGetCheck) is not 2 is the read-only flag refreshed from
				// BM_GETCHECK (240) on the button at offset 380; otherwise the previous flag is
				// kept.
				if (Module1.CheckBoxGetCheck((SCheckBox*)((byte*)b + 348)) != 2)
				{
					int num4 = Module1.SendMessageW((HWND__*)(*(int*)((byte*)b + 380)), 240U, 0U, 0) > 0 ? 1 : 0;
					*(sbyte*)((byte*)b + 589) = (sbyte)num4;
				}
				CWinFormsControlSite* ptr5 = (CWinFormsControlSite*)(*(int*)((byte*)b + 528));
				Control control5 = null;
				if (ptr5 != null)
				{
					control5 = Module1.GetControlFromSite(ptr5);
				}
				((DataGridView)control5).Columns[1].ReadOnly = (*((byte*)b + 589) != 0);
				CWinFormsControlSite* ptr6 = (CWinFormsControlSite*)(*(int*)((byte*)b + 528));
				Control control6 = null;
				if (ptr6 != null)
				{
					control6 = Module1.GetControlFromSite(ptr6);
				}
				((DataGridView)control6).ClearSelection();
				byte b2 = (byte)(*((byte*)b + 589) == 0 ? 1 : 0);
				Module1.DataValuesMirageSetEditable((DataValuesMirage*)((byte*)b + 536), b2 != 0);
			}
			// Re-read happens before the new selection is cached, so DataValuesPageUpdateGridColors
			// sees the updated cached value only after the read.
			Module1.DataValuesPageReadValues(b, DataValuesPage.EReadReason.SourceChanged);
			*(int*)((byte*)b + 584) = num;
			Module1.DataValuesPageUpdateGridColors(b);
		}
	}

	internal unsafe static void DestroyScriptEventDsAssistant(ScriptEventDsAssistant* b)
	{
		Module1.ScriptEventAssistantDestruct((ScriptEventAssistant*)b);
	}

	internal unsafe static void DataValuesOnTimer(DataValuesPage* b, uint timerId)
	{
		// Only the timer whose id is this page's address is handled. Killing it on the first tick
		// makes it one-shot, and the grid then receives focus.
		if ((uint)b == timerId)
		{
			Module1.KillTimer((HWND__*)(*(int*)((byte*)b + 32)), timerId);
			CWinFormsControlSite* ptr = (CWinFormsControlSite*)(*(int*)((byte*)b + 528));
			Control control = null;
			if (ptr != null)
			{
				control = Module1.GetControlFromSite(ptr);
			}
			control.Focus();
		}
	}

	internal unsafe static void DataValuesOnCheckBoxClicked(DataValuesPage* b)
	{
		// num is 1 when the button is currently unchecked and 0 otherwise, so the click toggles
		// the check. The state is then read again from the handle at 380.
		int num = Module1.SendMessageW((HWND__*)(*(int*)((byte*)b + 380)), 240U, 0U, 0) == 0 ? 1 : 0;
		Module1.CheckBoxSetCheck((SCheckBox*)((byte*)b + 348), num);
		bool flag = Module1.SendMessageW((HWND__*)(*(int*)((byte*)b + 380)), 240U, 0U, 0) > 0;
		CWinFormsControlSite* ptr = (CWinFormsControlSite*)(*(int*)((byte*)b + 528));
		Control control = null;
		if (ptr != null)
		{
			control = Module1.GetControlFromSite(ptr);
		}
		((DataGridView)control).Columns[1].ReadOnly = flag;
		// ReadValues runs before the flag at 589 is stored, so it sees the previous read-only
		// state. The mirage's editable state and the grid colours are updated after the flag is
		// stored.
		DataValuesPage.EReadReason reason = flag ? DataValuesPage.EReadReason.ReadOnly : DataValuesPage.EReadReason.Editable;
		Module1.DataValuesPageReadValues(b, reason);
		*(bool*)((byte*)b + 589) = flag;
		byte b2 = (byte)(flag ? 0 : 1);
		Module1.DataValuesMirageSetEditable((DataValuesMirage*)((byte*)b + 536), b2 != 0);
		Module1.DataValuesPageUpdateGridColors(b);
	}
}
