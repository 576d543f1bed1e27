using System;
using Seagull.BtSystem;

internal static unsafe class SMsgDataServices
{
    public static bool IsEnabled() => throw new System.NotImplementedException();
    public static void StartPrintJobMonitor(long originalPrintId, _GUID printJobGuid, char* printerName, char* realPrinterName, char* hostName, char* portName, char* modelName, char* printerComment, int spoolerId, _GUID formatGuid, char* formatPath, uint formatChecksum, char* dataServicesXml, bool bPrintToFile, bool bSendFormat) => throw new System.NotImplementedException();
    public static void CompleteLogging(_GUID printJobGuid) => throw new System.NotImplementedException();
    public static XmlDataService GetServerProperties() => throw new System.NotImplementedException();
    public static void LogLabelImage(Guid logId, byte[] image, string imageFormat, int pageNumber, int labelNumber, bool labelBack) => throw new System.NotImplementedException();
}
