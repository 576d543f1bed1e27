/*
 * Links native structures to managed objects. Each structure stores GCHandle values as 32-bit
 * integers at fixed byte offsets; helpers read a slot, create the target when it is empty and cast
 * it back. Location helpers use the slots of b for the manager, the setup object and the
 * application name. The delegate-map helpers cache one proxy per map, and the ReleaseGcHandle
 * helpers free a handle and zero its slot. The remaining members keep mixed-mode module startup
 * and shutdown state: load and unload paths share g_threadcount, a reference-counted lock object
 * guards handle state, and the _initatexit helpers allocate the on-exit lists.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Reflection;
using System.Diagnostics;
using System.Resources;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualC.MFC;
using Seagull.BtSystem;
using Seagull.Librarian.LocationSetup;
using CrtImplementationDetails;

internal partial class Module1
{
    internal static unsafe void ResetLocationToDefault(SLocationManager* b, char* applicationName, char* locationName)
    {
        // When the slot at offset 0xc has no target, EnsureLocationManager runs. The slot is then
        // read again instead of reusing this local, so whatever that call stored is picked up.
        GCHandle handle = (GCHandle)new IntPtr(*(int*)((nint)b + 0xc));
        if (handle.Target == null)
        {
            EnsureLocationManager(b);
        }

        handle = (GCHandle)new IntPtr(*(int*)((nint)b + 0xc));
        LocationManager manager = (LocationManager)handle.Target;
        // If there is still no manager, the reset is skipped without any error.
        if (manager != null)
        {
            manager.ResetToDefault(new string(applicationName), new string(locationName));
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ShowLocationSetup(SLocationManager* b, HWND__* parent)
    {
        // Same lazy pattern as ResetLocationToDefault, using the slot at offset 0x10. It returns
        // false when no setup object is available, otherwise the result of Show with the parent
        // window as an IntPtr.
        GCHandle handle = (GCHandle)new IntPtr(*(int*)((nint)b + 0x10));
        if (handle.Target == null)
        {
            EnsureLocationSetup(b);
        }

        handle = (GCHandle)new IntPtr(*(int*)((nint)b + 0x10));
        LocationSetup setup = (LocationSetup)handle.Target;
        if (setup == null)
        {
            return false;
        }

        IntPtr parentHandle = (IntPtr)(void*)parent;
        return setup.Show(parentHandle);
    }

    internal static unsafe void AddLocationEntry(SLocationManager* b, char* locationName, int settingId, uint resourceId, ILocationStrategy strategy)
    {
        string description = null;
        // A resourceId of 0 means no description, and null is passed on.
        if (resourceId != 0u)
        {
            description = new string(SimpleStringGetString((ATL.CSimpleStringT*)GetString(resourceId)));
        }

        // The application name comes from the slot at offset 0x14. The setup object at offset 0x10
        // must already exist, because this method does not call EnsureLocationSetup.
        GCHandle nameHandle = (GCHandle)new IntPtr(*(int*)((nint)b + 0x14));
        string applicationName = (string)nameHandle.Target;
        GCHandle setupHandle = (GCHandle)new IntPtr(*(int*)((nint)b + 0x10));
        ((LocationSetup)setupHandle.Target).AddSetupLocation(applicationName, new string(locationName), settingId, description, strategy);
    }

    internal static unsafe void SetSettingPath(SLocationManager* b, int settingId, char* path)
    {
    }

    internal static unsafe SLocationManager.delegate_proxy_type GetDelegateProxy(msclr.delegate_map.@internal.LocationManagerDelegateMap* b, SLocationManager* pNativeTarget)
    {
        // The first call creates a proxy for pNativeTarget and stores it in the map's slot at
        // offset 4. Later calls return that stored proxy and ignore pNativeTarget.
        GCHandle handle = (GCHandle)new IntPtr(*(int*)((nint)b + 4));
        if (handle.Target == null)
        {
            SLocationManager.delegate_proxy_type proxy = new SLocationManager.delegate_proxy_type(pNativeTarget);
            GCHandle targetHandle = (GCHandle)new IntPtr(*(int*)((nint)b + 4));
            targetHandle.Target = proxy;
        }

        GCHandle resultHandle = (GCHandle)new IntPtr(*(int*)((nint)b + 4));
        return (SLocationManager.delegate_proxy_type)resultHandle.Target;
    }

    [DebuggerStepThrough]
    internal static unsafe void ReleaseGcHandleA(AutoGcRootA* b)
    {
        // Frees the handle and then zeroes the slot. Each slot may be released only once, since
        // GCHandle.Free on an unallocated handle throws InvalidOperationException.
        GCHandle handle = (GCHandle)new IntPtr(*(int*)b);
        handle.Free();
        *(int*)b = 0;
    }

    [DebuggerStepThrough]
    internal static unsafe void ReleaseGcHandleB(AutoGcRootB* b)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)b);
        handle.Free();
        *(int*)b = 0;
    }

    [DebuggerStepThrough]
    internal static unsafe void ReleaseGcHandleC(AutoGcRootC* b)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)b);
        handle.Free();
        *(int*)b = 0;
    }

    internal static unsafe CRuntimeClass* GetRuntimeClass()
    {
        return GetBaseRuntimeClass();
    }

    internal static unsafe SMsgTargetDataServices* AssignTargetData(SMsgTargetDataServices* b, SMsgTargetDataServices* rhObj)
    {
        // Self-assignment skips AssignObject. b is returned either way so assignments can chain.
        if (b != rhObj)
        {
            AssignObject((SObject*)b, (SObject*)rhObj);
        }

        return b;
    }

    internal static unsafe uint GetTargetDataSize(SMsgTargetDataServices* b)
    {
        return 0x20u;
    }

    internal static unsafe SMsgTargetPage* GetTargetPage(SMsgTargetDataServices* b)
    {
        return null;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSystemDbSetup()
    {
        // Missing server properties and any exception both read as false.
        try
        {
            XmlDataService service = SMsgDataServices.GetServerProperties();
            if (service == null)
            {
                return false;
            }

            return service.Settings.SystemDbIsSetup;
        }
        catch (Exception)
        {
            return false;
        }
    }

    internal static unsafe void RegisterCouWindowMessage()
    {
        // RegisterWindowMessageW returns the same message id for the same name in every process,
        // so windows registering this name can exchange the message.
        Msg_1 = RegisterWindowMessageW(Msg_1Name);
    }

    internal static unsafe CWnd* GetControlWindow(SDotNetCheckBox* b)
    {
        // Reads the CWnd pointer stored at offset 0x38 of b.
        return (CWnd*)*(int*)((nint)b + 0x38);
    }

    internal static unsafe int ToContentAlignment(SDotNetCheckBox* b, int horizontal, int vertical)
    {
        ContentAlignment alignment;
        // horizontal 0, 1 and 2 select left, center and right. vertical 0 is top, 2 is bottom, and
        // any other value is middle. Any other horizontal gives MiddleLeft whatever vertical is.
        // For example (2, 2) gives BottomRight and (1, 7) gives MiddleCenter.
        switch (horizontal)
        {
        case 0:
            if (vertical == 0)
            {
                alignment = ContentAlignment.TopLeft;
            }
            else if (vertical == 2)
            {
                alignment = ContentAlignment.BottomLeft;
            }
            else
            {
                alignment = ContentAlignment.MiddleLeft;
            }
            break;
        case 1:
            if (vertical == 0)
            {
                alignment = ContentAlignment.TopCenter;
            }
            else if (vertical == 2)
            {
                alignment = ContentAlignment.BottomCenter;
            }
            else
            {
                alignment = ContentAlignment.MiddleCenter;
            }
            break;
        case 2:
            if (vertical == 0)
            {
                alignment = ContentAlignment.TopRight;
            }
            else if (vertical == 2)
            {
                alignment = ContentAlignment.BottomRight;
            }
            else
            {
                alignment = ContentAlignment.MiddleRight;
            }
            break;
        default:
            alignment = ContentAlignment.MiddleLeft;
            break;
        }

        return (int)alignment;
    }

    internal static unsafe SDotNetCheckBox.delegate_proxy_type GetCheckBoxProxy(msclr.delegate_map.@internal.CheckBoxDelegateMap* b, SDotNetCheckBox* pNativeTarget)
    {
        // Same caching rule as GetDelegateProxy: the first pNativeTarget seen is kept in the slot
        // at offset 4.
        GCHandle handle = (GCHandle)new IntPtr(*(int*)((nint)b + 4));
        if (handle.Target == null)
        {
            SDotNetCheckBox.delegate_proxy_type proxy = new SDotNetCheckBox.delegate_proxy_type(pNativeTarget);
            GCHandle targetHandle = (GCHandle)new IntPtr(*(int*)((nint)b + 4));
            targetHandle.Target = proxy;
        }

        GCHandle resultHandle = (GCHandle)new IntPtr(*(int*)((nint)b + 4));
        return (SDotNetCheckBox.delegate_proxy_type)resultHandle.Target;
    }

    [DebuggerStepThrough]
    internal static unsafe void ReleaseGcHandleD(AutoGcRootD* b)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)b);
        handle.Free();
        *(int*)b = 0;
    }

    internal static unsafe void ReleaseMfcWindow(Microsoft.VisualC.MFC.WinFormsControlWrapper* b)
    {
        WndDestroyWindow((CWnd*)b);
    }

    internal static unsafe HWND__* GetControlHandle(Microsoft.VisualC.MFC.WinFormsControlWrapper* b)
    {
        // The control site is read from offset 0x50. Reading control.Handle makes Windows Forms
        // create the control's window if it has none yet.
        CWinFormsControlSite* site = (CWinFormsControlSite*)*(int*)((nint)b + 0x50);
        Control control = null;
        if (site != null)
        {
            control = GetControlFromSite(site);
        }

        return (HWND__*)control.Handle.ToPointer();
    }

    internal static unsafe void RegisterCqbWindowMessage()
    {
        Msg_2 = RegisterWindowMessageW(Msg_2Name);
    }

    internal static unsafe SDbUpgradeAdvisorHelper* GetWrapperPointer(SDbUpgradeAdvisorHelper* b)
    {
        return b;
    }

    internal static unsafe void ReleaseAdvisorHelper(SDbUpgradeAdvisorHelper* b)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsUpgradeRequired(SDbUpgradeAdvisorHelper* b)
    {
        return SDbUpgradeAdvisor.IsUpgradeRequired();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNativeDllMainDone()
    {
        // Returns true when __native_dllmain_reason is uint.MaxValue or __native_vcclrit_reason is
        // not. Otherwise it is true only for a dllmain reason other than 0 or 1: reason 1 with
        // vcclrit at uint.MaxValue gives false, while reason 3 gives true.
        if (__native_dllmain_reason == uint.MaxValue)
        {
            return true;
        }

        if (__native_vcclrit_reason != uint.MaxValue)
        {
            return true;
        }

        return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
    }

    internal static unsafe int KeepAliveCookie(void* cookie)
    {
        GC.KeepAlive(2147483647);
        return 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNativeStartupPending()
    {
        // Pending when the module header is managed but that flag is not yet recorded, or when it
        // is clean-dynamic, not yet recorded as such, and __native_startup_state is still 0.
        return IsManagedHeader() && !__nativeclrheader_is_managed
            || IsCleanDynamicHeader() && !__nativeclrheader_is_clean_dynamic && __native_startup_state == 0;
    }

    /// <summary>
    /// This and the following reset helpers each return exactly one counter, flag or mutex state to
    /// zero or false.
    /// </summary>
    internal static void ResetCqyCounter()
    {
        _cpp_exit_req = 0;
    }

    internal static void ResetCqoFlag()
    {
        _app_exit_flag = 0;
    }

    internal static void ClearCqtFlag()
    {
        bIsMFCLoaded = false;
    }

    internal static void ResetCrbState()
    {
        g_FreeResMutexState = 0;
    }

    internal static void ResetCqwState()
    {
        g_ResMutexState = 0;
    }

    internal static void ResetCreState()
    {
        g_InitSingleMutexState = 0;
    }

    internal static void ResetCqrState()
    {
        g_SinkListMutexState = 0;
    }

    internal static unsafe void ReportDefaultDomainFailure(LanguageSupport* b)
    {
        // The message is logged before ProcessExitEvent runs.
        _EXC_LogMessage(b, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        ProcessExitEvent();
    }

    [DebuggerStepThrough]
    internal static unsafe void ReportUnloadRegistrationFailure(LanguageSupport* b)
    {
        _EXC_LogMessage(b, "The C++ module failed to load during registration for the unload events.\n");
        // Logs first, then detaches OnAppDomainUnload from the domain unload event.
        UnregisterDomainUnload(new EventHandler(OnAppDomainUnload));
    }

    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    internal static unsafe int RunExitCallbacks(void* cookie)
    {
        // _exit_callback runs before any flag is cleared. _cexit and the startup-state reset
        // happen only for a mixed dynamic header.
        _exit_callback();
        __nativeclrheader_is_managed = false;
        if (__nativeclrheader_is_mixed_dynamic)
        {
            _cexit();
            __native_startup_state = 0;
            __nativeclrheader_is_mixed_dynamic = false;
        }

        __nativeclrheader_is_clean_dynamic = false;
        return 0;
    }

    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void OnAppDomainUnload(object source, EventArgs arguments)
    {
        // Runs only when _cpp_exit_req is nonzero. Interlocked.Exchange lets just the first caller
        // after _app_exit_flag is cleared continue. The thread count drops before the callback,
        // and ProcessDetachEvent runs after it only when the count reached zero.
        if (_cpp_exit_req != 0 && Interlocked.Exchange(ref _app_exit_flag, 1) == 0)
        {
            bool lastThread = Interlocked.Decrement(ref g_threadcount) == 0;
            _app_exit_callback();
            if (lastThread)
            {
                ProcessDetachEvent();
            }
        }
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal static unsafe void NotifyNativeLoadFailure(LanguageSupport* b, Exception innerException)
    {
        try
        {
            // Same sequence as OnAppDomainUnload without its guards. Any failure is passed to
            // _EXC_InnerException together with the original load exception.
            bool lastThread = Interlocked.Decrement(ref g_threadcount) == 0;
            RunAppExitCallback();
            if (lastThread)
            {
                ProcessDetachEvent();
            }
        }
        catch (Exception exception)
        {
            _EXC_InnerException(innerException, exception);
        }
        catch
        {
            _EXC_InnerException(innerException, null);
        }
    }

    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void InitializeNativeModule(LanguageSupport* b)
    {
        bool threadCounted = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            _EXC_LogMessage(b, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                // The increment sits in the finally of an empty try inside a constrained region,
                // so it and the threadCounted flag cannot be separated by an asynchronous abort.
                Interlocked.Increment(ref g_threadcount);
                threadCounted = true;
            }

            ProcessAttachEvent(b);
        }
        catch (Exception exception)
        {
            // The thread count is undone only when it was taken, before the load failure is thrown
            // again with the module's error message.
            if (threadCounted)
            {
                NotifyNativeLoadFailure(b, exception);
            }

            ThrowModuleLoadException(GetErrorMessage(b), exception);
        }
        catch
        {
            if (threadCounted)
            {
                NotifyNativeLoadFailure(b, null);
            }

            ThrowModuleLoadException(GetErrorMessage(b), null);
        }
    }

    internal static unsafe LanguageSupport* BeginNativeScope(LanguageSupport* b)
    {
        _LanguageSupport_vctor(b);
        return b;
    }

    internal static unsafe void EndNativeScope(LanguageSupport* b)
    {
        _LanguageSupport_vdtor(b);
    }

    [DebuggerStepThrough]
    internal static unsafe ValueType GetManagedHandleTarget()
    {
        if (tlsData != null)
        {
            // Rebuilds the GCHandle from the pointer in tlsData and returns it boxed, or null when
            // tlsData is empty.
            return GCHandle.FromIntPtr(new IntPtr(tlsData));
        }

        return null;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasHandleState()
    {
        return GetLockObject() != null;
    }

    [DebuggerStepThrough]
    internal static unsafe void EnterHandleScope()
    {
        // The first entry creates the lock object and zeroes tlsData and dwRefCount. Every call
        // then adds one to dwRefCount, and each call must be matched by LeaveHandleScope, which
        // runs Cleanup when the count returns to zero.
        if (!HasHandleState())
        {
            object lockObject = new object();
            tlsData = null;
            SetLockObject(lockObject);
            dwRefCount = 0;
        }

        ++dwRefCount;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterHandleLock()
    {
        bool entered = false;
        // Locks only when handle state exists. The result tells the caller whether a matching
        // TryExitHandleLock is owed.
        if (HasHandleState())
        {
            Monitor.Enter(GetLockObject());
            entered = true;
        }

        return entered;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitHandleLock()
    {
        bool exited = false;
        if (HasHandleState())
        {
            Monitor.Exit(GetLockObject());
            exited = true;
        }

        return exited;
    }

    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EnsureHandleState()
    {
        EnterHandleScope();
        return HasHandleState();
    }

    [DebuggerStepThrough]
    internal static void LeaveHandleScope()
    {
        --dwRefCount;
        if (dwRefCount == 0)
        {
            Cleanup();
        }
    }

    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        int result = 0;
        // The begin and end pointers start equal, which marks an empty list, and both hold the
        // encoded block address. It returns 1 only when handle state is available, whereas
        // _initatexit_app_domain returns 1 in every case.
        if (EnsureHandleState())
        {
            IntPtr block = Marshal.AllocHGlobal(0x80);
            __onexitbegin_m = (delegate*<void>*)_encode_pointer(block.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size_m = 0x20u;
            result = 1;
        }

        return result;
    }

    [DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        if (EnsureHandleState())
        {
            IntPtr block = Marshal.AllocHGlobal(0x80);
            __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(block.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 0x20u;
        }

        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        // Takes the module handle through the ThisModule type, so tokens resolve against this
        // module.
        return typeof(ThisModule).Module.ModuleHandle;
    }

    [DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
        ModuleHandle moduleHandle = GetThisModuleHandle();
        // The pointer value is taken as a 32-bit metadata token and resolved in this module to the
        // method's native entry point.
        RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)methodToken);
        IntPtr pointer = methodHandle.GetFunctionPointer();
        return (delegate*<void*>)pointer.ToPointer();
    }
}
