/*
 * Exercises the module's low-level helpers on raw blocks from Native.Block. They cover BSTR and
 * string-array handling, checked copies, GUID equality, HRESULT-to-exception mapping, temporary
 * buffers and native values. They also cover module start-up and exit lists, help paths, culture,
 * trace flags, window messages, window wrappers, progress and combo helpers, and the wait box.
 * Several tests set static Module1 fields such as __native_startup_state, csn, _app_exit_flag and
 * _cpp_exit_req, and restore them at the end so that later tests see the initialised state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CrtImplementationDetails;
using Microsoft.VisualC.MFC;
using Xunit;

public unsafe class NativeMemoryTests
{
  [Fact]
  public void BstrAppendAndAssign()
  {
    var b = (ATL.CComBSTR*)Native.Block(4);
    Module1.BstrAssign(b, Native.Str("ab"));
    // A return of 0 means success; the length check below confirms that the two parts were joined,
    // 2 + 3 = 5 characters.
    Assert.Equal(0, Module1.BstrAppend(b, Native.Str("cde")));
    Assert.Equal("abcde", new string(Module1.BstrGetPointer(b)));
    Assert.Equal(5u, Module1.SysStringLen(Module1.BstrGetPointer(b)));
    // A null source with a length of 3 still succeeds and leaves the text untouched.
    Assert.Equal(0, Module1.BstrAppend(b, null, 3));
    Assert.Equal("abcde", new string(Module1.BstrGetPointer(b)));
    Module1.BstrFree(b);
  }

  [Fact]
  public void StringArrayGrowsAndChecksItsBounds()
  {
    var a = (CStringArray*)Native.Block(20);
    Assert.Equal(0, Module1.CStringArrayAdd(a, Native.CString("one")));
    Assert.Equal(1, Module1.CStringArrayAdd(a, Native.CString("two")));
    Assert.Equal("two", Native.Text(Module1.StringArrayGetAt(a, 1)));
    // Add returns the new index, so after two adds only 0 and 1 are valid and index 2 is outside
    // the bounds.
    Assert.Throws<CInvalidArgException>(() => Module1.StringArrayGetAt(a, 2));
    Module1.CStringArrayRemoveAll(a);
    Assert.Equal(0, Module1.StringArrayGetSize(a));
  }

  [Fact]
  public void CopyMemoryCheckedCopiesOrThrows()
  {
    byte* src = Native.Block(8);
    byte* dst = Native.Block(8);
    src[0] = 7;
    src[3] = 9;
    // Arguments are destination, its size, source and the count: 4 bytes fit in 8, so byte 3 is
    // copied.
    Module1.CopyMemoryChecked(dst, 8, src, 4);
    Assert.Equal(9, dst[3]);
    // A 2-byte destination cannot take 4 bytes, and a null source is rejected in the same way.
    Assert.Throws<CInvalidArgException>(() => Module1.CopyMemoryChecked(dst, 2, src, 4));
    Assert.Throws<CInvalidArgException>(() => Module1.CopyMemoryChecked(dst, 8, null, 4));
  }

  [Fact]
  public void GuidsCompareByteForByte()
  {
    _GUID* a = (_GUID*)Native.Block(16);
    _GUID* b = (_GUID*)Native.Block(16);
    ((byte*)a)[15] = ((byte*)b)[15] = 5;
    Assert.Equal(1, Module1.IsEqualGUID(a, b));
    ((byte*)b)[15] = 6;
    // One differing byte, the last of the 16, is enough to make the GUIDs unequal.
    Assert.Equal(0, Module1.IsEqualGUID(a, b));
  }

  [Fact]
  public void HResultsBecomeMfcExceptions()
  {
    // An out-of-memory HRESULT becomes CMemoryException, while other failure codes become
    // COleException carrying the code.
    Assert.Throws<CMemoryException>(() => Module1.ThrowHResult(-2147024882));
    COleException ole = Assert.Throws<COleException>(() => Module1.ThrowHResult(-2147467259));
    Assert.Equal(-2147467259, ole.ErrorCode);
  }

  [Fact]
  public void HeapBufferIsFreedButInlineStorageIsNot()
  {
    var buffer = (ATL.TempBufferChar*)Native.Block(260);
    Module1.AllocateBuffer(buffer, 64);
    // The first int of the buffer is its data pointer; after a 64-byte allocation it points to
    // heap memory.
    void* heap = (void*)*(int*)buffer;
    Module1.FreeHeapBuffer(buffer);
    // The heap block was freed, so the allocator hands the same address back for the next 64-byte
    // request.
    Assert.True(heap == Module1.malloc(64));
    *(int*)buffer = (int)((byte*)buffer + 4);
    Module1.FreeHeapBuffer(buffer);
    // When the pointer refers to the inline storage just after it, FreeHeapBuffer must not free
    // it, so malloc never returns that address.
    Assert.True(Module1.malloc(64) != (byte*)buffer + 4);
  }

  [Fact]
  public void NativeValueCopiesAndReleasesThroughTheModule()
  {
    var from = (ATL.NativeValue*)Native.Block(4);
    var to = (ATL.NativeValue*)Native.Block(4);
    *(int*)from = (int)Module1.SysAllocString(Native.Str("value"));
    ATL.NativeValue.CopyFrom(to, from);
    // The copy is a separate string at a different address with the same text, and Release frees
    // it and zeroes the holder.
    Assert.NotEqual(*(int*)from, *(int*)to);
    Assert.Equal("value", new string((char*)*(int*)to));
    ATL.NativeValue.Release(to);
    Assert.Equal(0, *(int*)to);
  }
}

public unsafe class ModuleLoadTests
{
  [Fact]
  public void LoadsAndReportsAFailedAttachWithTheLoggedMessage()
  {
    LanguageSupport* scope = Module1.BeginNativeScope((LanguageSupport*)Native.Block(8));
    // State 0 means not yet started; a successful initialisation leaves it at 2.
    Module1.__native_startup_state = 0;
    Module1.InitializeNativeModule(scope);
    Assert.Equal(2, Module1.__native_startup_state);
    Module1.__native_startup_state = 1;
    // State 1 makes the attach fail, and the failure is wrapped with the fixed message and an
    // InvalidOperationException as the inner cause.
    ModuleLoadException e = Assert.Throws<ModuleLoadException>(() => Module1.InitializeNativeModule(scope));
    Assert.Equal("The C++ module failed to load.\n", e.Message);
    Assert.IsType<InvalidOperationException>(e.InnerException);
    Module1.EndNativeScope(scope);
    // The state is reset to 2 so that later tests see a loaded module.
    Module1.__native_startup_state = 2;
  }

  private static int s_exitCalls;

  private static void CountExit() => s_exitCalls++;

  [Fact]
  public void ExitListsRunOnceAndClearTheHeader()
  {
    LanguageSupport* scope = Module1.BeginNativeScope((LanguageSupport*)Native.Block(8));
    Module1.InitializeNativeModule(scope);
    Assert.Equal(1, Module1._initatexit_app_domain());
    // The end pointer marks the next free slot of the app-domain exit list; the callback is
    // written there and the end moves one slot on.
    IntPtr* end = (IntPtr*)Module1.__onexitend_app_domain;
    *end = (IntPtr)(delegate*<void>)&CountExit;
    Module1.__onexitend_app_domain = end + 1;
    Module1.EndNativeScope(scope);
    // With the exit flag cleared, the unload handler runs the list; the second call must not run
    // it again, so the count stays at 1.
    Module1._app_exit_flag = 0;
    Module1.OnAppDomainUnload(null, EventArgs.Empty);
    Module1.OnAppDomainUnload(null, EventArgs.Empty);
    Assert.Equal(1, s_exitCalls);

    Assert.Equal(1, Module1._initatexit_m());
    // After its own initialisation the module exit list holds 32 entries.
    Assert.Equal(32u, Module1.__exit_list_size_m);
    Module1.__nativeclrheader_is_managed = Module1.__nativeclrheader_is_clean_dynamic = true;
    // Running the exit callbacks clears both header flags, which the test sets beforehand so the
    // clearing can be seen.
    Module1.RunExitCallbacks(null);
    Assert.False(Module1.__nativeclrheader_is_managed || Module1.__nativeclrheader_is_clean_dynamic);
    Module1._cpp_exit_req = 0;
  }
}

public unsafe class StartupSettingsTests
{
  [Fact]
  public void HelpPathsCultureAndUpgradeAdvice()
  {
    Module1.InitializeHelpPaths(Native.Str("C:/help"));
    Assert.Equal("C:/help", BarTender.Managed.HelpUtility.HelpPath);
    Assert.Equal("C:/help", Seagull.Drawing.Scanning.HelpUtility.HelpPath);
    Assert.Equal("C:/help", Seagull.Scales.Configuration.HelpUtility.HelpPath);
    Module1.SetCultureInformation();
    Assert.Equal(System.Threading.Thread.CurrentThread.CurrentCulture, Seagull.Framework.Utility.CultureSupport.Culture);
    Seagull.BtSystem.SDbUpgradeAdvisor.DatabaseVersion = 1;
    // A database version of 1 calls for an upgrade, while a version equal to RequiredVersion does
    // not.
    Assert.True(Module1.IsUpgradeRequired(null));
    Seagull.BtSystem.SDbUpgradeAdvisor.DatabaseVersion = Seagull.BtSystem.SDbUpgradeAdvisor.RequiredVersion;
    Assert.False(Module1.IsUpgradeRequired(null));
  }

  [Theory]
  [InlineData(0x100u, true)]
  [InlineData(0x4000u, true)]
  [InlineData(1u << 20, true)]
  [InlineData(0x200u, false)]
  [InlineData(0u, false)]
  public void TraceFlags(uint flags, bool expected)
  {
    // Each of bits 0x100, 0x4000 and 1 << 20 turns tracing on, whereas 0x200 and 0 do not; csn is
    // reset afterwards because it is shared static state.
    Module1.csn = flags;
    Assert.Equal(expected, Module1.HasTraceFlags());
    Module1.csn = 0;
  }

  [Fact]
  public void WindowMessagesAndTheApplication()
  {
    Module1.RegisterCouWindowMessage();
    Module1.InitializeWindowMessage1();
    // Registering these two messages leaves both ids at 0.
    Assert.Equal(0u, Module1.Msg_1);
    Assert.Equal(0u, Module1.bim);
    uint id = Module1.RegisterWindowMessageW(Native.Str("named"));
    // Named messages get ids from 0xC000 upwards, and the same name gives the same id again.
    Assert.True(id >= 0xC000);
    Assert.Equal(id, Module1.RegisterWindowMessageW(Native.Str("named")));
    // The application pointer is the one stored at offset 4 of the module state.
    Assert.True(Module1.AfxGetApp() == *(CWinApp**)((byte*)Module1.AfxGetModuleState() + 4));
    Assert.True(Module1.AfxGetApp() != null);
  }
}

public unsafe class WindowTests
{
  [Fact]
  public void HandlesAndRectanglesOfRealControls()
  {
    using (Form form = Native.ShownForm())
    {
      Button button = new Button { Bounds = new Rectangle(10, 20, 30, 40) };
      form.Controls.Add(button);
      CWnd* wnd = Module1.WndFromHandle((HWND__*)button.Handle);
      Assert.Equal(button.Handle, new SIWin32WindowWrapper(wnd).Handle);
      Assert.Equal(IntPtr.Zero, new SIWin32WindowWrapper((CWnd*)null).Handle);
      Assert.Equal(button.Handle, new CWin32Window((HWND__*)button.Handle).Handle);
      Assert.True(Module1.GetSafeHwnd(wnd) == (HWND__*)button.Handle);
      int* rect = (int*)Native.Block(16);
      // The rectangle is filled in screen coordinates as left, top, right, bottom, matching the
      // button's bounds mapped from the form.
      Module1.WndGetWindowRect(wnd, (tagRECT*)rect);
      Rectangle screen = form.RectangleToScreen(button.Bounds);
      Assert.Equal(new[] { screen.Left, screen.Top, screen.Right, screen.Bottom }, new[] { rect[0], rect[1], rect[2], rect[3] });

      TextBox hosted = new TextBox();
      form.Controls.Add(hosted);
      var wrapper = (WinFormsControlWrapper*)Native.Block(128);
      Module1.HostControl((CWnd*)wrapper, hosted);
      Assert.True(Module1.GetControlHandle(wrapper) == (HWND__*)hosted.Handle);
      // Releasing the wrapper disposes the hosted WinForms control.
      Module1.ReleaseMfcWindow(wrapper);
      Assert.True(hosted.IsDisposed);
    }
  }
}

public unsafe class DialogHelperTests
{
  [Fact]
  public void ProgressComboAndWaitBox()
  {
    using (Form form = Native.ShownForm())
    {
      ProgressBar bar = new ProgressBar();
      ComboBox combo = new ComboBox();
      combo.Items.AddRange(new object[] { "a", "b" });
      form.Controls.Add(bar);
      form.Controls.Add(combo);
      var progress = (CProgressCtrl*)Module1.WndFromHandle((HWND__*)bar.Handle);
      Module1.ProgressSetRange(progress, 5, 250);
      // With range 5 to 250 the position starts at 5; setting 999 returns that old 5 and clamps
      // the position to 250.
      Assert.Equal(5, Module1.ProgressSetPos(progress, 999));
      // Setting 1 returns the old 250 and clamps to the minimum, so the bar ends with value 5.
      Assert.Equal(250, Module1.ProgressSetPos(progress, 1));
      Assert.Equal(new[] { 5, 250, 5 }, new[] { bar.Minimum, bar.Maximum, bar.Value });
      Module1.ComboBoxResetContent((CComboBox*)Module1.WndFromHandle((HWND__*)combo.Handle));
      Assert.Empty(combo.Items);
    }
    var box = (SMessageWaitBox*)Native.Block(160);
    Assert.Equal(1, Module1.MessageWaitBoxStart(box));
    // The int at offset 152 reads 10 once the box is shown and 11 after Stop, which also disposes
    // the form.
    Assert.Equal(10, *(int*)((byte*)box + 152));
    Form shown = (Form)Module1.ControlOf((CWnd*)box);
    Assert.True(shown.Visible);
    Module1.MessageWaitBoxStop(box);
    Assert.Equal(11, *(int*)((byte*)box + 152));
    Assert.True(shown.IsDisposed);
  }

  [Fact]
  public void PromptOptionsAndOrientation()
  {
    var page = (PromptPage*)Native.Block(348);
    Assert.Equal(0, Module1.PromptPageHasOption(page));
    ((byte*)page)[344] = 1;
    Assert.Equal(1, Module1.PromptPageHasOption(page));
    // Orientations 0 and 2 count as horizontal, while 1 and -1 do not.
    Assert.Equal(new[] { true, false, true, false }, new[] { Module1.IsHorizontal(0), Module1.IsHorizontal(1), Module1.IsHorizontal(2), Module1.IsHorizontal(-1) });
  }
}
