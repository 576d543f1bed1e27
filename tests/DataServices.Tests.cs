/*
 * Checks the calls that pass print-job data to the DataServicesServer set in Current. Job start
 * carries its arguments in order, completion needs a ReturnPrintData block holding the job id, and
 * label images are sent from a file on disk. The tests also check the system database flags and
 * the enable byte of the image logger.
 */
using System;
using System.IO;
using Seagull.BtSystem;
using Xunit;

public unsafe class DataServicesTests
{
  private static readonly Guid Job = Guid.NewGuid(), Format = Guid.NewGuid();

  /// <summary>
  /// Each test installs a fresh server whose Received list records every call as its name followed
  /// by its arguments.
  /// </summary>
  private static DataServicesServer Serve() => DataServicesServer.Current = new DataServicesServer();

  private static char* S(string text) => Native.Str(text);

  [Fact]
  public void JobStartAndCompletionReachTheServer()
  {
    DataServicesServer server = Serve();
    Guid job = Job, format = Format;
    Module1.StartPrintJobMonitor(7L, *(_GUID*)&job, S("P"), S("R"), S("H"), S("O"), S("TH-2"), S("C"), 12, *(_GUID*)&format, S("F"), 99u, S("<x/>"), true, false);
    Assert.Equal(new object[] { "StartPrintJobMonitor", 7L, Job, "P", "R", "H", "O", "TH-2", "C", 12, Format, "F", 99u, "<x/>", true, false }, server.Received[0]);
    // With no ReturnPrintData set, completing sends nothing, so only the start call has been
    // received.
    Module1.CompleteDataServicesLogging();
    Assert.Single(server.Received);
    byte* data = Native.Block(24);
    *(Guid*)(data + 8) = Job;
    // The job id is read from offset 8 of the return-data block.
    Module1.ReturnPrintData = (XMLReturnPrintDataSingleton*)data;
    Module1.CompleteDataServicesLogging();
    Module1.ReturnPrintData = null;
    Assert.Equal(new object[] { "CompleteLogging", Job }, server.Received[1]);
    server.Properties.Settings.SystemDbIsSetup = true;
    Assert.True(Module1.IsSystemDbSetup() && Module1.IsDataServicesEnabled());
    DataServicesServer.Current = null;
    // Without a current server both checks report false.
    Assert.False(Module1.IsSystemDbSetup() || Module1.IsDataServicesEnabled());
  }

  [Fact]
  public void LabelImageLogSendsTheFileAndSkipsAMissingOne()
  {
    // The value read with PerformanceTests.Read(24) should rise by exactly one for the single
    // image sent.
    long images = PerformanceTests.Read(24);
    DataServicesServer server = Serve();
    var logger = (LabelImageToDataServices*)Native.Block(28);
    *(Guid*)((byte*)logger + 8) = Job;
    Module1.LabelImageSetPageNumber(logger, 2);
    string file = Path.GetTempFileName();
    byte[] bytes = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
    File.WriteAllBytes(file, bytes);
    Module1.LabelImageLog(logger, Native.CString(file), Native.CString("PNG"), 3, true);
    File.Delete(file);
    // The file has been deleted, so this call sends nothing and only the earlier image reaches the
    // server.
    Module1.LabelImageLog(logger, Native.CString(file), Native.CString("PNG"), 4, true);
    Assert.Equal(new object[] { "LogLabelImage", Job, bytes, "PNG", 2, 3, true }, Assert.Single(server.Received));
    Assert.Equal(images + 1, PerformanceTests.Read(24));
  }

  [Fact]
  public void EnableByteIsWrittenOnlyWhenItChanges()
  {
    byte* logger = Native.Block(28), wrapper = Native.Block(4);
    *(int*)wrapper = (int)logger;
    logger[4] = 2;
    Module1.LabelImageSetEnabled((LabelImageToDataServices*)logger, true);
    // The enable byte at offset 4 holds 2, which already counts as enabled, so enabling does not
    // rewrite it.
    byte kept = logger[4];
    // The wrapper holds the logger pointer at its start; disabling writes 0, and enabling
    // afterwards writes 1.
    Module1.LabelImageWrapperDisable((d.__l10.LabelImageToDataServicesWrapper*)wrapper);
    byte disabled = logger[4];
    Module1.LabelImageSetEnabled((LabelImageToDataServices*)logger, true);
    Assert.Equal(new byte[] { 2, 0, 1 }, new[] { kept, disabled, logger[4] });
  }
}
