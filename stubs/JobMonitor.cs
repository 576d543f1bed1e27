// Stand-in: the print spooler's event service (Maestro.Interface) and the native print-data
// singleton. The spooler is played by whoever calls EventMonitor.Report; the native half's
// singleton is whatever block the host puts in Module1.ReturnPrintData.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>The print-data singleton: +0 enabled (int), +4 pages printed (int), +8 the print job's
/// guid (_GUID).</summary>
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct XMLReturnPrintDataSingleton { }

namespace Maestro.Interface
{
    public enum ErrorType { PrinterError, FileError, ControlFileError, DataFileError, DataQueueError }
    public class ErrorInfo { public ErrorType Type; }
    public class JobEventInfo { public uint PagesPrinted; public string PrinterStatus; }

    /// <summary>One service for the process: a job's events reach only the handlers subscribed
    /// for that printer and spooler id, and its errors only their monitor's ErrorHandler.</summary>
    public class EventMonitor
    {
        private static readonly string[] s_events =
            { "spooled", "started", "sent", "printed", "paused", "resumed", "error", "cancelled", "completed" };
        private static readonly List<Tuple<EventMonitor, string, uint, Action<JobEventInfo>[]>> s_subscriptions =
            new List<Tuple<EventMonitor, string, uint, Action<JobEventInfo>[]>>();

        public Action<ErrorInfo> ErrorHandler { get; set; }

        public void SubscribeJobEvents(string printerName, uint spoolerId, Action<JobEventInfo> spooled,
            Action<JobEventInfo> started, Action<JobEventInfo> sent, Action<JobEventInfo> printed,
            Action<JobEventInfo> paused, Action<JobEventInfo> resumed, Action<JobEventInfo> error,
            Action<JobEventInfo> cancelled, Action<JobEventInfo> completed)
        {
            Action<JobEventInfo>[] handlers = { spooled, started, sent, printed, paused, resumed, error, cancelled, completed };
            s_subscriptions.Add(Tuple.Create(this, printerName, spoolerId, handlers));
        }

        public void UnsubscribeJobEvents(string printerName, uint spoolerId)
        {
            s_subscriptions.RemoveAll(s => s.Item1 == this && s.Item2 == printerName && s.Item3 == spoolerId);
        }

        /// <summary>The spooler's side: reports event <paramref name="name"/> (a job event, e.g.
        /// "completed", or an ErrorType name) of job <paramref name="spoolerId"/> on
        /// <paramref name="printerName"/>. False when the name is neither.</summary>
        public static bool Report(string printerName, uint spoolerId, string name, JobEventInfo info)
        {
            int index = Array.IndexOf(s_events, name.ToLowerInvariant());
            int type = Array.FindIndex(Enum.GetNames(typeof(ErrorType)), n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (index < 0 && type < 0)
            {
                return false;
            }
            foreach (var s in s_subscriptions.FindAll(s => s.Item2 == printerName && s.Item3 == spoolerId))
            {
                if (index >= 0)
                {
                    s.Item4[index]?.Invoke(info);
                }
                else
                {
                    s.Item1.ErrorHandler?.Invoke(new ErrorInfo { Type = (ErrorType)type });
                }
            }
            return true;
        }
    }
}

internal unsafe partial class Module1
{
    /// <summary>The host's side: the singleton the native half holds, or null when it has none.</summary>
    internal static XMLReturnPrintDataSingleton* ReturnPrintData;

    internal static XMLReturnPrintDataSingleton* GetReturnPrintData() => ReturnPrintData;

    internal static bool IsReturnPrintDataEnabled(XMLReturnPrintDataSingleton* b) => *(int*)b != 0;

    /// <summary>The singleton keeps one job's record (index 0).</summary>
    internal static void SetPagesPrinted(XMLReturnPrintDataSingleton* b, int index, int pages)
    {
        *(int*)((byte*)b + 4) = pages;
    }
}
