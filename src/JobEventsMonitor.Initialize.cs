internal partial class JobEventsMonitor
{
    public static void Initialize(string printerName, uint spoolerId) => throw new System.NotImplementedException();
    public static void Reset() => throw new System.NotImplementedException();
}
