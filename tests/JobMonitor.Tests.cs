/*
 * Drives the module's job events monitor. Start watches job 12 on "Label Printer", Report feeds
 * named events through EventMonitor.Report, and each test reads back the status and description
 * pair, the initialized and completed flags, and the completion event. The monitor's state is
 * static in Module1, so every test calls Start first and none relies on test order.
 */
using System;
using System.Threading;
using Maestro.Interface;
using Microsoft.Win32.SafeHandles;
using Xunit;

public unsafe class JobMonitorTests
{
  /// <summary>
  /// Wraps the module's event handle without owning it (ownsHandle is false), so a wait never
  /// closes the module's event.
  /// </summary>
  private sealed class Handle : WaitHandle
  {
    public Handle(void* h) => SafeWaitHandle = new SafeWaitHandle((IntPtr)h, false);
  }

  /// <summary>
  /// A zero timeout makes this a poll that is true only if the event is already set.
  /// </summary>
  private static bool Signalled() => new Handle(Module1.GetJobCompletedEventHandle()).WaitOne(0);

  private static string[] Status()
  {
    ATL.CStringT* status = Native.CString(null), description = Native.CString(null);
    Module1.GetLastJobStatus(status, description);
    return new[] { Native.Text(status), Native.Text(description) };
  }

  private static void Start() => Module1.InitializeJobEventsMonitor(Native.Str("Label Printer"), 12);

  /// <summary>
  /// The defaults match Start, so only an explicit printer or id sends an event for a job the
  /// monitor is not watching.
  /// </summary>
  private static void Report(string name, uint pages = 0, string printer = "Label Printer", uint id = 12, string printerStatus = null) =>
    EventMonitor.Report(printer, id, name, new JobEventInfo { PagesPrinted = pages, PrinterStatus = printerStatus });

  [Theory]
  [InlineData(1, 3)]
  [InlineData(0, 0)]
  public void SpooledStartedCompletedRecordsPagesWhenEnabled(int enabled, int recorded)
  {
    // The test sets the first int as the switch. With 1, the page count of the completed event (3
    // here) lands in the int at +4. With 0, that int stays 0.
    byte* data = Native.Block(24);
    *(int*)data = enabled;
    Module1.ReturnPrintData = (XMLReturnPrintDataSingleton*)data;
    try
    {
      Start();
      Assert.True(Module1.IsJobEventsMonitorInitialized() && Module1.WasJobEventsMonitorInitialized());
      Assert.False(Module1.IsJobEventsMonitorCompleted() || Signalled());
      Report("spooled");
      Assert.Equal(new[] { "Queued", "#34157" }, Status());
      Report("started");
      Assert.Equal(new[] { "Sending", "#34152" }, Status());
      // Completion sets the completed flag and the event, and clears initialized.
      Report("completed", 3);
      Assert.True(Module1.IsJobEventsMonitorCompleted() && Signalled());
      Assert.False(Module1.IsJobEventsMonitorInitialized());
      Assert.Equal(recorded, *(int*)(data + 4));
    }
    finally
    {
      Module1.ReturnPrintData = null;
    }
  }

  [Theory]
  [InlineData("sent", "Sent", "#34153")]
  [InlineData("printed", "Sent (Printing Verified)", "#34154")]
  [InlineData("paused", "Paused", "#34155")]
  [InlineData("resumed", "Resumed", "#34156")]
  [InlineData("error", "Error", "Out of labels")]
  public void JobEventSetsStatus(string name, string status, string description)
  {
    Start();
    // The printer status shows only for "error", where it becomes the description. Other events
    // keep their own description.
    Report(name, printerStatus: "Out of labels");
    Assert.Equal(new[] { status, description }, Status());
    Assert.True(Module1.IsJobEventsMonitorInitialized());
  }

  [Theory]
  [InlineData("cancelled", "Cancelled", "#34151")]
  [InlineData("FileError", "Unknown", "#34161")]
  [InlineData("PrinterError", "Unknown", "#34158")]
  [InlineData("DataQueueError", "Unknown", "#34149")]
  public void CancelOrErrorEndsMonitoringWithoutCompleting(string name, string status, string description)
  {
    Start();
    Report(name);
    Assert.Equal(new[] { status, description }, Status());
    // Cancel and the error events set the event and end monitoring without marking completion, so
    // a later "completed" for the same job is ignored.
    Assert.True(Signalled());
    Assert.False(Module1.IsJobEventsMonitorCompleted() || Module1.IsJobEventsMonitorInitialized());
    Report("completed", 1);
    Assert.False(Module1.IsJobEventsMonitorCompleted());
  }

  [Fact]
  public void EventsOfAnotherPrinterOrJobChangeNothing()
  {
    Start();
    Report("paused");
    // Events that differ in printer name or job id change nothing, even ending ones.
    Report("completed", 1, "Other Printer");
    Report("cancelled", id: 13);
    Report("FileError", id: 13);
    Assert.Equal(new[] { "Paused", "#34155" }, Status());
    Assert.True(Module1.IsJobEventsMonitorInitialized());
    Assert.False(Module1.IsJobEventsMonitorCompleted() || Signalled());
  }

  [Fact]
  public void ResetRestoresTheFirstState()
  {
    Start();
    Report("completed", 1);
    Module1.ResetJobEventsMonitor();
    Assert.False(Module1.IsJobEventsMonitorCompleted() || Signalled());
    Start();
    // A reset right after Start stops watching and clears WasJobEventsMonitorInitialized, so the
    // cancel only writes its pair and sets nothing.
    Module1.ResetJobEventsMonitor();
    Report("cancelled");
    Assert.Equal(new[] { "", "#34149" }, Status());
    Assert.False(Module1.WasJobEventsMonitorInitialized() || Module1.IsJobEventsMonitorInitialized());
    Assert.False(Module1.IsJobEventsMonitorCompleted() || Signalled());
  }
}
