// Plays the program's native half for the print-job status monitor: starts monitoring a job,
// hands each named event to the spooler stand-in, and prints the status the module then gives.
using System;
using Maestro.Interface;

internal static unsafe class Program
{
    private static int Main(string[] args)
    {
        if (args.Length < 2 || !uint.TryParse(args[1], out uint spoolerId))
        {
            return Usage();
        }
        byte* printData = (byte*)Module1.@new(24);
        *(int*)printData = 1;
        Module1.ReturnPrintData = (XMLReturnPrintDataSingleton*)printData;
        Module1.InitializeJobEventsMonitor(Module1.NewStringBlock(args[0]), spoolerId);
        for (int i = 2; i < args.Length; i++)
        {
            // NAME or NAME:VALUE, the value being the pages printed or the printer's status.
            string[] parts = args[i].Split(new[] { ':' }, 2);
            string value = parts.Length > 1 ? parts[1] : null;
            uint.TryParse(value, out uint pages);
            if (!EventMonitor.Report(args[0], spoolerId, parts[0], new JobEventInfo { PagesPrinted = pages, PrinterStatus = value }))
            {
                return Usage();
            }
            ATL.CStringT* status = (ATL.CStringT*)Module1.malloc(4);
            ATL.CStringT* description = (ATL.CStringT*)Module1.malloc(4);
            Module1.GetLastJobStatus(status, description);
            Console.WriteLine("{0}: {1} ({2})", parts[0], new string(Module1.SimpleStringGetString((ATL.CSimpleStringT*)status)), new string(Module1.SimpleStringGetString((ATL.CSimpleStringT*)description)));
        }
        Console.WriteLine(Module1.IsJobEventsMonitorCompleted()
            ? "job completed, " + *(int*)(printData + 4) + " page(s) recorded"
            : "job not completed");
        return 0;
    }

    private static int Usage()
    {
        Console.WriteLine("usage: Example.exe PRINTER SPOOLER-ID EVENT[:PAGES|:STATUS]... (EVENT: spooled, started, sent, printed, paused, resumed, error, cancelled, completed, or an error type such as FileError)");
        return 1;
    }
}
