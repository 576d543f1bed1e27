// Stand-in: the maker's scale libraries (Seagull.Scales, Seagull.Scales.Configuration,
// Seagull.Controls.ScaleInput) and the scale device (Seagull.Scales.IO). The depots and settings
// are plain classes that the module reads and writes as XML; the device answers on the ports the
// test attaches.
using System.Collections.Generic;

namespace Seagull.Scales
{
    public enum WeightUnits { Pounds, Ounces, Kilograms, Grams }

    public interface IScale
    {
        bool Open();
        void Close();
    }

    /// <summary>A named scale in the scales depot: its model and the port it sits on.</summary>
    public class ScaleDefinition
    {
        public string Name { get; set; }
        public string Model { get; set; }
        public string Port { get; set; }
    }

    public class ScaleModel
    {
        public string Name { get; set; }
    }
}
namespace Seagull.Scales.IO
{
    /// <summary>The scale device on a port: it opens when a scale is attached there.</summary>
    public class ScalePort : Seagull.Scales.IScale
    {
        /// <summary>The host: the ports where a scale answers.</summary>
        public static readonly HashSet<string> Attached = new HashSet<string>();

        private readonly string m_port;

        public ScalePort(string port)
        {
            m_port = port;
        }

        public bool IsOpen { get; private set; }

        public bool Open()
        {
            IsOpen = m_port != null && Attached.Contains(m_port);
            return IsOpen;
        }

        public void Close()
        {
            IsOpen = false;
        }
    }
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
        public ScaleAppearanceSettings ScaleAppearanceSettings { get; set; } = new ScaleAppearanceSettings();
    }
    public class ScalesDepot
    {
        public string DefaultScaleName { get; set; }
        public List<Seagull.Scales.ScaleDefinition> Scales { get; set; } = new List<Seagull.Scales.ScaleDefinition>();
    }
    public class ScaleModelsDepot
    {
        public List<Seagull.Scales.ScaleModel> Models { get; set; } = new List<Seagull.Scales.ScaleModel>();
    }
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
    public enum ViewMode { Connected = 1, Disconnected = 2 }

    /// <summary>Shows a scale's weight; it keeps what the page sets so that a test can see it.</summary>
    public class ScaleControl : System.Windows.Forms.Control
    {
        public Seagull.Scales.WeightUnits WeightUnits { get; private set; }
        public ViewMode ViewMode { get; private set; }
        public bool[] ButtonsShown { get; private set; } = new bool[3];
        public Seagull.Scales.IScale ConnectedScale { get; private set; }
        public Seagull.Scales.ScaleDefinition Definition { get; private set; }

        public void SetWeightUnits(Seagull.Scales.WeightUnits units)
        {
            WeightUnits = units;
        }

        public void SetViewMode(ViewMode mode, bool showCapture, bool showTare, bool showClearTare)
        {
            ViewMode = mode;
            ButtonsShown = new[] { showCapture, showTare, showClearTare };
        }

        public bool StartConnection(Seagull.Scales.IScale scale, Seagull.Scales.ScaleDefinition definition)
        {
            ConnectedScale = scale;
            Definition = definition;
            return scale.Open();
        }

        public void StopConnection()
        {
            ConnectedScale?.Close();
        }
    }
}
