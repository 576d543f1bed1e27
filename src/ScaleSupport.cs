using Seagull.Scales;
using Seagull.Scales.Configuration;

internal static unsafe class ScaleSupport
{
    public static bool GetScaleProperties(string scaleName, ScalesDepot scalesDepot, ScaleModelsDepot modelsDepot, ref ScaleDefinition definition, ref ScaleModel model, ref IScale scale) => throw new System.NotImplementedException();
    public static bool ShowScaleSetupDialog(HWND__* parent, ATL.az* selectedScaleName) => throw new System.NotImplementedException();
    public static void SetScalesDepotFileLocation(char* location) => throw new System.NotImplementedException();
    public static void SetScaleModelsDepotFileLocation(char* location) => throw new System.NotImplementedException();
    public static void GetDefaultControlXmlData(ATL.az* xmlData) => throw new System.NotImplementedException();
    public static void SetDefaultScaleName(ATL.az* xmlData) => throw new System.NotImplementedException();
}
