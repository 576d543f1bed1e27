// Stand-in: the printer-settings reader of the maker's printing library. The printer-settings
// file is XML: <Model Name="..." Features="..."/> and <Printer Name="..." Features="..."/>
// elements, Features naming any of Thermal, CD, Page, Roll, CopyIncapable, DotSizeNeedsResIndex.
// A printer has a feature when its model's entry or its own entry names it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Seagull.Printing.BarTender.Messaging
{
    public static class BartenderData
    {
        public static void Initialize(string btwprnFileName, string printerSettingsFileName)
        {
            PrintingFeaturesDatabase.Load(printerSettingsFileName);
        }
    }

    public static class PrintingFeaturesDatabase
    {
        private static string s_fileName;
        private static Dictionary<string, string[]> s_features = new Dictionary<string, string[]>();

        internal static void Load(string fileName)
        {
            s_fileName = fileName;
            Reload();
        }

        public static void Reload()
        {
            Dictionary<string, string[]> features = new Dictionary<string, string[]>();
            foreach (XElement entry in XDocument.Load(s_fileName).Root.Elements())
            {
                features[entry.Name.LocalName + "/" + (string)entry.Attribute("Name")] =
                    ((string)entry.Attribute("Features") ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            }
            s_features = features;
        }

        private static bool Entry(string kind, string name, string feature)
        {
            return s_features.TryGetValue(kind + "/" + name, out string[] names) && names.Contains(feature);
        }

        private static bool Has(string printerName, string modelName, string feature)
        {
            return Entry("Model", modelName, feature) || Entry("Printer", printerName, feature);
        }

        public static bool IsThermalPrinter(string printerName, string modelName) => Has(printerName, modelName, "Thermal");
        public static bool IsCDPrinter(string printerName, string modelName) => Has(printerName, modelName, "CD");
        public static bool IsPagePrinter(string printerName, string modelName) => Has(printerName, modelName, "Page");
        public static bool IsRollPrinter(string printerName, string modelName) => Has(printerName, modelName, "Roll");
        public static bool IsCopyIncapablePrinter(string printerName, string modelName) => Has(printerName, modelName, "CopyIncapable");
        public static bool GetDotSizeNeedsResIndex(string modelName) => Entry("Model", modelName, "DotSizeNeedsResIndex");
    }
}
