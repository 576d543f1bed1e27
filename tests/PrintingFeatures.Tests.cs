/*
 * Checks the printer feature queries against a settings XML. Model and Printer elements list
 * features separated by spaces, and an answer combines the features of the printer's name with
 * those of its model. ReloadPrintingFeatures reads the last given file again.
 */
using System;
using System.IO;
using Xunit;

public unsafe class PrintingFeaturesTests
{
  private static bool[] Features(string printer, string model)
  {
    char* p = Native.Str(printer), m = Native.Str(model);
    // The flags come in this order: thermal, CD, page, roll, copy-incapable, then
    // dot-size-needs-res-index, which takes only the model.
    return new[] { Module1.IsThermalPrinter(p, m), Module1.IsCDPrinter(p, m), Module1.IsPagePrinter(p, m), Module1.IsRollPrinter(p, m), Module1.IsCopyIncapablePrinter(p, m), Module1.GetDotSizeNeedsResIndex(m) };
  }

  [Fact]
  public void QueriesAnswerPerPrinterAndModelAndReloadReadsTheFileAgain()
  {
    string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "PrinterSettings.xml");
    Module1.InitializeBartenderData(Native.Str("printers.dat"), Native.Str(shipped));
    Assert.Equal(new bool[6], Features("Desk", "TH-2"));
    string file = Path.GetTempFileName();
    File.WriteAllText(file, "<PrinterSettings><Model Name='TH-2' Features='Thermal Roll'/><Model Name='LP-8' Features='Page'/><Printer Name='Disc' Features='CD CopyIncapable'/></PrinterSettings>");
    Module1.InitializeBartenderData(Native.Str("printers.dat"), Native.Str(file));
    Assert.Equal(new[] { true, false, false, true, false, false }, Features("Desk", "TH-2"));
    Assert.Equal(new[] { false, false, true, false, false, false }, Features("Desk", "LP-8"));
    Assert.Equal(new bool[6], Features("Desk", "XX-0"));
    // Disc gets CD and CopyIncapable from its Printer element and Page from model LP-8.
    Assert.Equal(new[] { false, true, true, false, true, false }, Features("Disc", "LP-8"));
    File.WriteAllText(file, "<PrinterSettings><Model Name='TH-2' Features='Page DotSizeNeedsResIndex'/></PrinterSettings>");
    // The reload reads the rewritten file, in which Disc is gone and TH-2 carries only Page and
    // DotSizeNeedsResIndex.
    Module1.ReloadPrintingFeatures();
    Assert.Equal(new[] { false, false, true, false, false, true }, Features("Disc", "TH-2"));
    File.Delete(file);
  }
}
