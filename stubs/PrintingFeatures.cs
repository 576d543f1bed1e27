// Stand-in: the printer-settings reader of the maker's printing library.
namespace Seagull.Printing.BarTender.Messaging
{
    public static class BartenderData
    {
        public static void Initialize(string btwprnFileName, string printerSettingsFileName) => throw new System.NotImplementedException();
    }
    public static class PrintingFeaturesDatabase
    {
        public static bool IsThermalPrinter(string printerName, string modelName) => throw new System.NotImplementedException();
        public static bool IsCDPrinter(string printerName, string modelName) => throw new System.NotImplementedException();
        public static bool IsPagePrinter(string printerName, string modelName) => throw new System.NotImplementedException();
        public static bool IsRollPrinter(string printerName, string modelName) => throw new System.NotImplementedException();
        public static bool IsCopyIncapablePrinter(string printerName, string modelName) => throw new System.NotImplementedException();
        public static bool GetDotSizeNeedsResIndex(string modelName) => throw new System.NotImplementedException();
        public static void Reload() => throw new System.NotImplementedException();
    }
}
