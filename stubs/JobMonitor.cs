// Stand-in: the print spooler's event service (Maestro.Interface) and the native print-data
// singleton. The spooler is played by whoever calls EventMonitor.Report.
using System.Runtime.InteropServices;

/// <summary>The print-data singleton: +0 enabled (int), +4 pages printed (int), +8 the print job's
/// guid (_GUID).</summary>
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct XMLReturnPrintDataSingleton { }

namespace Maestro.Interface
{
    public enum ErrorType { PrinterError, FileError, ControlFileError, DataFileError, DataQueueError }
    public class ErrorInfo { public ErrorType Type; }
    public class JobEventInfo { public uint PagesPrinted; public string PrinterStatus; }
    public class EventMonitor
    {
        public System.Action<ErrorInfo> ErrorHandler { get; set; }
        public void UnsubscribeJobEvents(string printerName, uint spoolerId) => throw new System.NotImplementedException();
    }
}

internal unsafe partial class Module1
{
    internal static XMLReturnPrintDataSingleton* GetReturnPrintData() => throw new System.NotImplementedException();
    internal static bool IsReturnPrintDataEnabled(XMLReturnPrintDataSingleton* b) => throw new System.NotImplementedException();
    internal static void SetPagesPrinted(XMLReturnPrintDataSingleton* b, int index, int pages) => throw new System.NotImplementedException();
}
