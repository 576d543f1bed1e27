/*
 * Follows one print job at a time through static state shared by every instance. Initialize
 * subscribes handlers on a single EventMonitor for a printer name and spooler id. Each progress
 * handler overwrites LastStatus with a fixed English word and LastStatusDescription with a
 * resource string, or with the printer's status text for OnJobError. Completion, cancellation and
 * the error handler end monitoring: they unsubscribe, clear m_initialized and set the manual-reset
 * CompletedEvent so a waiting caller wakes and reads the final status. Reset restores the static
 * constructor's values, and Dispose unsubscribes only while a job is being followed.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Security;
using System.Diagnostics;
using System.Resources;
using Maestro.Interface;
internal partial class JobEventsMonitor : IDisposable
{
    // Fields
    private static EventMonitor m_eventMonitor;
    /// <summary>
    /// Manual-reset, so once set it stays signalled for every waiter until Initialize or Reset
    /// resets it.
    /// </summary>
    private static EventWaitHandle m_completedEvent;
    /// <summary>
    /// True from a successful subscribe until the completed, cancelled or error-handler path, or
    /// Reset. It decides whether a later Initialize, Reset or Dispose has to unsubscribe first.
    /// </summary>
    private static bool m_initialized;
    /// <summary>
    /// Set by Initialize and cleared only by Reset, so unlike m_initialized it stays true after the
    /// job has ended.
    /// </summary>
    private static bool m_wasInitialized;
    /// <summary>
    /// Set only by OnJobCompleted, so a cancelled job or one ended by the error handler leaves it
    /// false.
    /// </summary>
    private static bool m_completed;
    /// <summary>
    /// The spooler id and printer name passed to SubscribeJobEvents must also be the ones handed to
    /// UnsubscribeJobEvents, so both stay in fields for the teardown paths.
    /// </summary>
    private static uint m_spoolerId;
    private static string m_printerName;
    private static string m_lastStatus;
    private static string m_lastStatusDescription;
    private static int m_printedPages;

    // Properties
    public static EventWaitHandle CompletedEvent
    {
        get
        {
            return m_completedEvent;
        }
    }

    public static string LastStatus
    {
        get
        {
            return m_lastStatus;
        }
    }

    public static string LastStatusDescription
    {
        get
        {
            return m_lastStatusDescription;
        }
    }

    // Methods
    static unsafe JobEventsMonitor()
    {
        m_initialized = false;
        m_wasInitialized = false;
        m_completed = false;
        m_spoolerId = 0u;
        // One EventMonitor serves every job; Initialize resubscribes this object instead of
        // creating a new one.
        m_eventMonitor = new EventMonitor();
        // Created unsignalled, so a wait on CompletedEvent blocks until a job ends.
        m_completedEvent = new EventWaitHandle(false, EventResetMode.ManualReset);
        m_lastStatus = string.Empty;
        // The starting description uses resource 34149, the same id as Reset and the
        // DataQueueError branch.
        IntPtr description = new IntPtr(Module1.SimpleStringGetString((ATL.CSimpleStringT*)Module1.GetString(34149u)));
        m_lastStatusDescription = Marshal.PtrToStringUni(description);
    }

    /// <summary>
    /// This is the shared end-of-job path. It records pages printed when return data is enabled,
    /// unsubscribes and marks the monitor uninitialized, then signals waiters.
    /// </summary>
    private static unsafe void FinalizeJob(JobEventInfo eventInfo)
    {
        XMLReturnPrintDataSingleton* returnData = Module1.GetReturnPrintData();
        // Pages are recorded only when the return-data singleton exists and is enabled;
        // PagesPrinted is cast to int on the way in.
        if (returnData != null && Module1.IsReturnPrintDataEnabled(returnData))
        {
            Module1.SetPagesPrinted(returnData, 0, (int)eventInfo.PagesPrinted);
        }

        m_eventMonitor.UnsubscribeJobEvents(m_printerName, m_spoolerId);
        m_eventMonitor.ErrorHandler = null;
        // m_initialized is cleared before the event is set, so a waiter woken by CompletedEvent
        // already sees IsInitialized() return false.
        m_initialized = false;
        m_completedEvent.Set();
    }

    private void DisposeManaged()
    {
        // Same guard as Dispose(bool). It unsubscribes but leaves m_initialized unchanged.
        if ((!object.ReferenceEquals(m_eventMonitor, null) && m_initialized))
        {
            UnsubscribeEvents();
        }
    }

    private void DisposeUnmanaged()
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool IsInitialized()
    {
        return m_initialized;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool WasInitialized()
    {
        return m_wasInitialized;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool IsCompleted()
    {
        return m_completed;
    }

    public static unsafe void Initialize(char* printerName, uint spoolerId)
    {
        IntPtr namePointer = new IntPtr(printerName);
        // Copies the null-terminated UTF-16 name into a managed string before forwarding, so the
        // caller's buffer need not outlive the call.
        Initialize(Marshal.PtrToStringUni(namePointer), spoolerId);
    }

    private static void OnJobCompleted(JobEventInfo eventInfo)
    {
        // Set before FinalizeJob so IsCompleted is already true when CompletedEvent wakes a
        // waiter.
        m_completed = true;
        FinalizeJob(eventInfo);
    }

    private static unsafe void OnJobCancelled(JobEventInfo eventInfo)
    {
        // The status is written before FinalizeJob signals, so a woken waiter reads "Cancelled";
        // m_completed stays false.
        m_lastStatus = "Cancelled";
        IntPtr description = new IntPtr(Module1.SimpleStringGetString((ATL.CSimpleStringT*)Module1.GetString(34151u)));
        m_lastStatusDescription = Marshal.PtrToStringUni(description);
        FinalizeJob(eventInfo);
    }

    private static unsafe void OnJobStarted(JobEventInfo eventInfo)
    {
        // Progress handlers like this one only replace the status pair and keep the subscription
        // active.
        m_lastStatus = "Sending";
        IntPtr description = new IntPtr(Module1.SimpleStringGetString((ATL.CSimpleStringT*)Module1.GetString(34152u)));
        m_lastStatusDescription = Marshal.PtrToStringUni(description);
    }

    private static unsafe void OnJobSent(JobEventInfo eventInfo)
    {
        m_lastStatus = "Sent";
        IntPtr description = new IntPtr(Module1.SimpleStringGetString((ATL.CSimpleStringT*)Module1.GetString(34153u)));
        m_lastStatusDescription = Marshal.PtrToStringUni(description);
    }

    private static unsafe void OnJobPrinted(JobEventInfo eventInfo)
    {
        m_lastStatus = "Sent (Printing Verified)";
        IntPtr description = new IntPtr(Module1.SimpleStringGetString((ATL.CSimpleStringT*)Module1.GetString(34154u)));
        m_lastStatusDescription = Marshal.PtrToStringUni(description);
    }

    private static unsafe void OnJobPaused(JobEventInfo eventInfo)
    {
        m_lastStatus = "Paused";
        IntPtr description = new IntPtr(Module1.SimpleStringGetString((ATL.CSimpleStringT*)Module1.GetString(34155u)));
        m_lastStatusDescription = Marshal.PtrToStringUni(description);
    }

    private static unsafe void OnJobResumed(JobEventInfo eventInfo)
    {
        m_lastStatus = "Resumed";
        IntPtr description = new IntPtr(Module1.SimpleStringGetString((ATL.CSimpleStringT*)Module1.GetString(34156u)));
        m_lastStatusDescription = Marshal.PtrToStringUni(description);
    }

    private static void OnJobError(JobEventInfo eventInfo)
    {
        m_lastStatus = "Error";
        // The description comes from the event's printer status rather than a resource. Monitoring
        // continues, unlike in ErrorHandler.
        m_lastStatusDescription = eventInfo.PrinterStatus;
    }

    private static unsafe void OnJobSpooled(JobEventInfo eventInfo)
    {
        m_lastStatus = "Queued";
        IntPtr description = new IntPtr(Module1.SimpleStringGetString((ATL.CSimpleStringT*)Module1.GetString(34157u)));
        m_lastStatusDescription = Marshal.PtrToStringUni(description);
    }

    private static unsafe void ErrorHandler(ErrorInfo errorInfo)
    {
        // The status is "Unknown" for every error type; each known type picks a resource
        // description. An unmatched type asserts in debug builds and keeps the previous
        // description.
        m_lastStatus = "Unknown";
        if (errorInfo.Type == ErrorType.PrinterError)
        {
            IntPtr description = new IntPtr(Module1.SimpleStringGetString((ATL.CSimpleStringT*)Module1.GetString(34158u)));
            m_lastStatusDescription = Marshal.PtrToStringUni(description);
        }
        else if (errorInfo.Type == ErrorType.FileError)
        {
            IntPtr description = new IntPtr(Module1.SimpleStringGetString((ATL.CSimpleStringT*)Module1.GetString(34161u)));
            m_lastStatusDescription = Marshal.PtrToStringUni(description);
        }
        else if (errorInfo.Type == ErrorType.ControlFileError)
        {
            IntPtr description = new IntPtr(Module1.SimpleStringGetString((ATL.CSimpleStringT*)Module1.GetString(34160u)));
            m_lastStatusDescription = Marshal.PtrToStringUni(description);
        }
        else if (errorInfo.Type == ErrorType.DataFileError)
        {
            IntPtr description = new IntPtr(Module1.SimpleStringGetString((ATL.CSimpleStringT*)Module1.GetString(34159u)));
            m_lastStatusDescription = Marshal.PtrToStringUni(description);
        }
        else if (errorInfo.Type == ErrorType.DataQueueError)
        {
            IntPtr description = new IntPtr(Module1.SimpleStringGetString((ATL.CSimpleStringT*)Module1.GetString(34149u)));
            m_lastStatusDescription = Marshal.PtrToStringUni(description);
        }
        else
        {
            Debug.Assert(false);
        }

        // Ends monitoring like FinalizeJob, but records no pages and leaves m_completed false.
        m_eventMonitor.UnsubscribeJobEvents(m_printerName, m_spoolerId);
        m_eventMonitor.ErrorHandler = null;
        m_initialized = false;
        m_completedEvent.Set();
    }

    private static void UnsubscribeEvents()
    {
        // Does not touch m_initialized. Initialize and Reset set it themselves afterwards, and
        // Dispose leaves it true.
        m_eventMonitor.UnsubscribeJobEvents(m_printerName, m_spoolerId);
        m_eventMonitor.ErrorHandler = null;
    }

    public JobEventsMonitor()
    {
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
    {
        // Work happens only when b is true: it drops the shared static subscription while a job is
        // being followed, and m_initialized remains true.
        if (b)
        {
            if ((!object.ReferenceEquals(m_eventMonitor, null) && m_initialized))
            {
                UnsubscribeEvents();
            }
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Starts monitoring one job. A job still being monitored is unsubscribed first, so that only
    /// the new job's events reach the handlers.
    /// </summary>
    public static void Initialize(string printerName, uint spoolerId)
    {
        if (m_initialized)
        {
            // This must run before the fields below are overwritten, because unsubscribing uses
            // the previous printer name and spooler id.
            UnsubscribeEvents();
        }
        m_printerName = printerName;
        m_spoolerId = spoolerId;
        // Clearing the flag and resetting the event before subscribing means an early completion
        // of the new job cannot have its signal wiped by a later reset.
        m_completed = false;
        m_completedEvent.Reset();
        // Handlers go in positional order: spooled, started, sent, printed, paused, resumed,
        // error, cancelled, completed.
        m_eventMonitor.SubscribeJobEvents(printerName, spoolerId, OnJobSpooled, OnJobStarted, OnJobSent, OnJobPrinted, OnJobPaused, OnJobResumed, OnJobError, OnJobCancelled, OnJobCompleted);
        // Attached after subscribing and set to null again on each teardown path.
        m_eventMonitor.ErrorHandler = ErrorHandler;
        m_initialized = true;
        m_wasInitialized = true;
    }

    /// <summary>
    /// Puts the monitor back as the static constructor leaves it. The completed event is kept (its
    /// handle may be held by the native half) and only reset.
    /// </summary>
    public static unsafe void Reset()
    {
        if (m_initialized)
        {
            UnsubscribeEvents();
        }
        // Cleared even when no job was subscribed, so WasInitialized reads false again after
        // Reset.
        m_initialized = false;
        m_wasInitialized = false;
        m_completed = false;
        m_spoolerId = 0u;
        m_printerName = null;
        m_completedEvent.Reset();
        m_lastStatus = string.Empty;
        IntPtr description = new IntPtr(Module1.SimpleStringGetString((ATL.CSimpleStringT*)Module1.GetString(34149u)));
        m_lastStatusDescription = Marshal.PtrToStringUni(description);
    }
}
