// Stand-in: the C runtime (memory, BSTRs, checked copies) and its module start-up
// (CrtImplementationDetails). Native memory comes from one arena mapped below 2 GB, since the
// module keeps pointers in 4-byte fields; every block is zero-filled.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CrtImplementationDetails;

internal unsafe partial class Module1
{
    [DllImport("libc", EntryPoint = "mmap")]
    private static extern IntPtr ArenaMap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

    /// <summary>
    /// The whole native heap is this one 256 MB arena, so once it is used up malloc returns null
    /// even if the system has memory to spare; freed blocks are reused only for requests of the
    /// same rounded size, unlike the CRT heap, which grows and merges free space.
    /// </summary>
    private const uint ArenaSize = 0x10000000;
    private static readonly object s_arenaLock = new object();
    private static byte* s_arenaNext;
    private static byte* s_arenaEnd;
    private static readonly Dictionary<uint, Stack<IntPtr>> s_freeBlocks = new Dictionary<uint, Stack<IntPtr>>();

    private static void MapArena()
    {
        // PROT_READ|PROT_WRITE, MAP_PRIVATE|MAP_ANONYMOUS; a low hint first, MAP_32BIT after.
        IntPtr p = ArenaMap(new IntPtr(0x20000000), new UIntPtr(ArenaSize), 3, 0x22, -1, IntPtr.Zero);
        if ((long)p == -1 || (long)p + ArenaSize > int.MaxValue)
        {
            p = ArenaMap(IntPtr.Zero, new UIntPtr(ArenaSize), 3, 0x62, -1, IntPtr.Zero);
        }
        if ((long)p == -1 || (long)p + ArenaSize > int.MaxValue)
        {
            throw new OutOfMemoryException("no native memory below 2 GB");
        }
        s_arenaNext = (byte*)p;
        s_arenaEnd = (byte*)p + ArenaSize;
    }

    /// <summary>Each block is preceded by 8 bytes holding its rounded size.</summary>
    internal static void* malloc(uint size)
    {
        uint rounded = (size + 15u) & ~15u;
        lock (s_arenaLock)
        {
            byte* block;
            if (s_freeBlocks.TryGetValue(rounded, out Stack<IntPtr> stack) && stack.Count > 0)
            {
                block = (byte*)stack.Pop();
                for (uint i = 0; i < rounded; i += 4)
                {
                    *(int*)(block + i) = 0;
                }
            }
            else
            {
                if (s_arenaNext == null)
                {
                    MapArena();
                }
                if (s_arenaNext + rounded + 8 > s_arenaEnd)
                {
                    return null;
                }
                *(uint*)s_arenaNext = rounded;
                block = s_arenaNext + 8;
                s_arenaNext += rounded + 8;
            }
            return block;
        }
    }

    internal static void free(void* p)
    {
        if (p == null)
        {
            return;
        }
        uint rounded = *(uint*)((byte*)p - 8);
        lock (s_arenaLock)
        {
            if (!s_freeBlocks.TryGetValue(rounded, out Stack<IntPtr> stack))
            {
                s_freeBlocks[rounded] = stack = new Stack<IntPtr>();
            }
            stack.Push((IntPtr)p);
        }
    }

    internal static void* @new(uint size)
    {
        void* p = malloc(size);
        if (p == null)
        {
            AfxThrowMemoryException();
        }
        return p;
    }

    internal static void delete(void* p) => free(p);

    internal static void ___CxxCallUnwindDelDtor(delegate*<void*, void> pDtor, void* pThis)
    {
        pDtor(pThis);
    }

    /// <summary>memcpy_s: 22 (EINVAL) for a null pointer, 34 (ERANGE) for a small destination,
    /// which is then zeroed.</summary>
    internal static int memcpy_s(void* dest, uint destMax, void* src, uint count)
    {
        if (count == 0)
        {
            return 0;
        }
        // Errors are only returned here, whereas the CRT's memcpy_s first calls the invalid
        // parameter handler, which by default ends the process, and returns EINVAL or ERANGE only
        // if that handler lets execution go on.
        if (dest == null)
        {
            return 22;
        }
        if (src == null || destMax < count)
        {
            for (uint i = 0; i < destMax; i++)
            {
                ((byte*)dest)[i] = 0;
            }
            return src == null ? 22 : 34;
        }
        Buffer.MemoryCopy(src, dest, destMax, count);
        return 0;
    }

    /// <summary>ATL's checked memcpy: the same call as CopyMemoryChecked.</summary>
    internal static void AtlCheckedMemcpy(void* dest, uint destMax, void* src, uint count)
    {
        CopyMemoryChecked(dest, destMax, src, count);
    }

    /// <summary>AtlThrow: the same as ThrowHResult.</summary>
    internal static void AtlThrow(int hr)
    {
        ThrowHResult(hr);
    }

    internal static int lstrlenW(char* s)
    {
        int n = 0;
        if (s != null)
        {
            while (s[n] != '\0')
            {
                n++;
            }
        }
        return n;
    }

    /// <summary>A BSTR: a 4-byte byte count, the characters, and a terminator.</summary>
    internal static char* SysAllocStringLen(char* src, uint length)
    {
        byte* block = (byte*)malloc(length * 2 + 6);
        if (block == null)
        {
            return null;
        }
        *(uint*)block = length * 2;
        char* s = (char*)(block + 4);
        // With a null source the characters stay zero because the arena zero-fills every block,
        // whereas SysAllocStringLen leaves them uninitialized in that case.
        if (src != null)
        {
            Buffer.MemoryCopy(src, s, length * 2, length * 2);
        }
        return s;
    }

    internal static char* SysAllocString(char* src) => src == null ? null : SysAllocStringLen(src, (uint)lstrlenW(src));

    internal static uint SysStringLen(char* bstr) => bstr == null ? 0u : *(uint*)((byte*)bstr - 4) / 2;

    internal static void SysFreeString(char* bstr)
    {
        if (bstr != null)
        {
            free((byte*)bstr - 4);
        }
    }

    /// <summary>ATL.NativeValue holds a BSTR: copying duplicates it, release frees it.</summary>
    internal static void CopyNativeValue(ATL.NativeValue* b, ATL.NativeValue* e)
    {
        char* src = (char*)*(int*)e;
        *(int*)b = src == null ? 0 : (int)SysAllocStringLen(src, SysStringLen(src));
    }

    internal static void ReleaseNativeValue(ATL.NativeValue* b)
    {
        SysFreeString((char*)*(int*)b);
        *(int*)b = 0;
    }

    // ---- Module start-up and exit (CrtImplementationDetails) ----
    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static uint __native_vcclrit_reason = uint.MaxValue;
    internal static int __native_startup_state;
    internal static bool __nativeclrheader_is_managed;
    internal static bool __nativeclrheader_is_clean_dynamic;
    internal static bool __nativeclrheader_is_mixed_dynamic;
    // The exit lists hold function pointers. Mono cannot load a field typed as a pointer to a
    // function pointer, so the lists are kept as void*.
    internal static void* __onexitbegin_m;
    internal static void* __onexitend_m;
    internal static uint __exit_list_size_m;
    internal static void* __onexitbegin_app_domain;
    internal static void* __onexitend_app_domain;
    internal static uint __exit_list_size_app_domain;
    internal static int _cpp_exit_req;
    internal static int _app_exit_flag;
    internal static bool bIsMFCLoaded;
    internal static int g_FreeResMutexState;
    internal static int g_ResMutexState;
    internal static int g_InitSingleMutexState;
    internal static int g_SinkListMutexState;
    internal static int g_threadcount;
    [ThreadStatic] internal static void* tlsData;
    [ThreadStatic] internal static int dwRefCount;
    [ThreadStatic] private static object s_lockObject;

    internal static object GetLockObject() => s_lockObject;

    internal static void SetLockObject(object lockObject)
    {
        s_lockObject = lockObject;
    }

    internal static void Cleanup()
    {
        if (tlsData != null)
        {
            GCHandle.FromIntPtr(new IntPtr(tlsData)).Free();
            tlsData = null;
        }
        s_lockObject = null;
    }

    /// <summary>The assembly is IL only: its header is managed, not clean-dynamic.</summary>
    internal static bool IsManagedHeader() => true;

    internal static bool IsCleanDynamicHeader() => false;

    /// <summary>
    /// The pointer comes back unchanged, so the exit lists hold plain function pointers that
    /// RunExitList calls directly; the CRT's _encode_pointer instead encodes it with a per-process
    /// value.
    /// </summary>
    internal static void* _encode_pointer(void* p) => p;

    internal static void _LanguageSupport_vctor(LanguageSupport* b)
    {
        *(int*)b = (int)GCHandle.ToIntPtr(GCHandle.Alloc(string.Empty));
    }

    internal static void _LanguageSupport_vdtor(LanguageSupport* b)
    {
        if (*(int*)b != 0)
        {
            FreeGcRootSlot(b);
        }
    }

    /// <summary>Keeps the message that a failure at this step reports.</summary>
    internal static void _EXC_LogMessage(LanguageSupport* b, string message)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)b));
        handle.Target = message;
    }

    internal static string GetErrorMessage(LanguageSupport* b) => (string)GetGcRootTarget(b);

    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    internal static void _EXC_InnerException(Exception innerException, Exception nestedException)
    {
        throw new ModuleLoadException("The C++ module failed to load while handling a load failure.\n", nestedException ?? innerException);
    }

    /// <summary>Native initialization: a second start while the first is still running fails.</summary>
    internal static void ProcessAttachEvent(LanguageSupport* b)
    {
        if (__native_startup_state == 1)
        {
            throw new InvalidOperationException("native start-up re-entered");
        }
        __native_startup_state = 1;
        __nativeclrheader_is_managed = true;
        AppDomain.CurrentDomain.DomainUnload += OnAppDomainUnload;
        __native_startup_state = 2;
        _cpp_exit_req = 1;
    }

    internal static void ProcessDetachEvent()
    {
        _exit_callback();
    }

    internal static void ProcessExitEvent()
    {
        _exit_callback();
    }

    internal static void UnregisterDomainUnload(EventHandler handler)
    {
        AppDomain.CurrentDomain.DomainUnload -= handler;
    }

    /// <summary>Runs a list's functions last to first and frees it. (Mono cannot pass these
    /// function-pointer fields by reference, so each caller takes them out first.)</summary>
    private static void RunExitList(IntPtr* begin, IntPtr* end)
    {
        if (begin == null)
        {
            return;
        }
        while (end > begin)
        {
            end--;
            if (*end != IntPtr.Zero)
            {
                ((delegate*<void>)*end)();
            }
        }
        Marshal.FreeHGlobal((IntPtr)begin);
    }

    internal static void _app_exit_callback()
    {
        IntPtr* begin = (IntPtr*)__onexitbegin_app_domain;
        IntPtr* end = (IntPtr*)__onexitend_app_domain;
        __onexitbegin_app_domain = null;
        __onexitend_app_domain = null;
        RunExitList(begin, end);
    }

    internal static void _exit_callback()
    {
        IntPtr* begin = (IntPtr*)__onexitbegin_m;
        IntPtr* end = (IntPtr*)__onexitend_m;
        __onexitbegin_m = null;
        __onexitend_m = null;
        RunExitList(begin, end);
    }

    /// <summary>
    /// Does nothing here, whereas the CRT's _cexit runs the functions registered by atexit and
    /// _onexit from last to first and then flushes and closes open streams before returning.
    /// </summary>
    internal static void _cexit()
    {
    }

    internal static int _atexit_m(delegate*<void> func)
    {
        if (__onexitbegin_m == null && _initatexit_m() == 0)
        {
            return -1;
        }
        // The list was sized for 4-byte entries: size * 4 bytes.
        IntPtr* begin = (IntPtr*)__onexitbegin_m;
        IntPtr* end = (IntPtr*)__onexitend_m;
        if ((end - begin + 1) * sizeof(IntPtr) > __exit_list_size_m * 4)
        {
            uint size = __exit_list_size_m * 2;
            IntPtr grown = Marshal.ReAllocHGlobal((IntPtr)begin, new IntPtr(size * 4));
            end = (IntPtr*)grown + (end - begin);
            begin = (IntPtr*)grown;
            __onexitbegin_m = begin;
            __exit_list_size_m = size;
        }
        *end = (IntPtr)_encode_pointer(func);
        __onexitend_m = end + 1;
        return 0;
    }

    /// <summary>The module's static destructor; the module keeps no native globals to destroy.</summary>
    internal static void ExitHandler()
    {
    }
}

namespace CrtImplementationDetails
{
    /// <summary>+0: a GCHandle to the message a load failure reports.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct LanguageSupport { }

    internal class ThisModule { }

    internal class ModuleLoadException : Exception
    {
        public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
