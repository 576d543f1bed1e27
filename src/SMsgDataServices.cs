/*
 * Every call opens its own connection through DataServicesServer.Connect and sends one named
 * message whose arguments keep the native call's order, so nothing is kept between calls.
 */
using System;
using Seagull.BtSystem;

/// <summary>
/// The module's messages to the data-services server: native strings and guids become managed
/// values, and each call is one request. Data services count as enabled while the server can be
/// reached.
/// </summary>
internal static unsafe class SMsgDataServices
{
    public static bool IsEnabled()
    {
        // Only InvalidOperationException is turned into false; a null connection also gives false,
        // and any other exception reaches the caller.
        try
        {
            return DataServicesServer.Connect() != null;
        }
        catch (InvalidOperationException)
        {
            return false;
        }
    }

    public static void StartPrintJobMonitor(long originalPrintId, _GUID printJobGuid, char* printerName, char* realPrinterName, char* hostName, char* portName, char* modelName, char* printerComment, int spoolerId, _GUID formatGuid, char* formatPath, uint formatChecksum, char* dataServicesXml, bool bPrintToFile, bool bSendFormat)
    {
        // Only the guids and character pointers are converted; the integers, checksum and flags
        // are sent unchanged.
        DataServicesServer.Connect().Send("StartPrintJobMonitor", originalPrintId, ToGuid(printJobGuid), ToText(printerName), ToText(realPrinterName), ToText(hostName), ToText(portName), ToText(modelName), ToText(printerComment), spoolerId, ToGuid(formatGuid), ToText(formatPath), formatChecksum, ToText(dataServicesXml), bPrintToFile, bSendFormat);
    }

    public static void CompleteLogging(_GUID printJobGuid)
    {
        DataServicesServer.Connect().Send("CompleteLogging", ToGuid(printJobGuid));
    }

    public static XmlDataService GetServerProperties() => DataServicesServer.Connect().Properties;

    public static void LogLabelImage(Guid logId, byte[] image, string imageFormat, int pageNumber, int labelNumber, bool labelBack)
    {
        DataServicesServer.Connect().Send("LogLabelImage", logId, image, imageFormat, pageNumber, labelNumber, labelBack);
    }

    /// <summary>
    /// Copies the 16 bytes of the native GUID into a Guid, whose fields have the same layout.
    /// </summary>
    private static Guid ToGuid(_GUID guid) => *(Guid*)&guid;

    /// <summary>
    /// A null pointer gives null; otherwise the characters up to the terminating null become the
    /// string.
    /// </summary>
    private static string ToText(char* text) => text == null ? null : new string(text);
}
