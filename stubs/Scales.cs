// Stand-in: the maker's scale libraries (Seagull.Scales, Seagull.Scales.Configuration,
// Seagull.Controls.ScaleInput) and the scale device (Seagull.Scales.IO).
namespace Seagull.Scales
{
    public enum WeightUnits { Grams, Kilograms, Ounces, Pounds }
    public interface IScale { }
    public class ScaleDefinition { }
    public class ScaleModel { }
}
namespace Seagull.Scales.IO
{
    public class ScalePort { }
}
namespace Seagull.Scales.Configuration
{
    public class ScaleAppearanceSettings
    {
        public bool ShowCaptureButton { get; set; }
        public bool ShowTareButton { get; set; }
        public bool ShowClearTareWeightButton { get; set; }
    }
    public class ScaleSettings
    {
        public string ScaleName { get; set; }
        public Seagull.Scales.WeightUnits WeightUnits { get; set; }
        public ScaleAppearanceSettings ScaleAppearanceSettings { get; set; }
    }
    public class ScalesDepot { }
    public class ScaleModelsDepot { }
    public static class HelpUtility
    {
        public static string HelpPath { get; private set; }

        public static void InitializeHelpPath(string helpPath)
        {
            HelpPath = helpPath;
        }
    }
}
namespace Seagull.Controls.ScaleInput
{
    public enum ViewMode { }
    public class ScaleControl : System.Windows.Forms.Control
    {
        public void SetWeightUnits(Seagull.Scales.WeightUnits units) => throw new System.NotImplementedException();
        public void SetViewMode(ViewMode mode, bool showCapture, bool showTare, bool showClearTare) => throw new System.NotImplementedException();
        public bool StartConnection(Seagull.Scales.IScale scale, Seagull.Scales.ScaleDefinition definition) => throw new System.NotImplementedException();
        public void StopConnection() => throw new System.NotImplementedException();
    }
}
