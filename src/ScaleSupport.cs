using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Seagull.Scales;
using Seagull.Scales.Configuration;
using Seagull.Scales.IO;

/// <summary>Keeps the two depot file locations (at first the depots shipped in Data/ beside the
/// module), reads the depots from them, and handles the scale settings as XML.</summary>
internal static unsafe class ScaleSupport
{
    private static string s_scalesDepotFile = Shipped("ScalesDepot.xml");
    private static string s_scaleModelsDepotFile = Shipped("ScaleModelsDepot.xml");

    private static string Shipped(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);

    internal static ScalesDepot ReadScalesDepot() => Read<ScalesDepot>(s_scalesDepotFile);

    internal static ScaleModelsDepot ReadScaleModelsDepot() => Read<ScaleModelsDepot>(s_scaleModelsDepotFile);

    /// <summary>A missing file reads as an empty depot.</summary>
    private static T Read<T>(string file) where T : new()
    {
        if (!File.Exists(file))
        {
            return new T();
        }
        using (FileStream stream = File.OpenRead(file))
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }

    /// <summary>Finds the named scale and its model and makes the scale on its port; false, and
    /// nothing set, when the name or the model is unknown.</summary>
    public static bool GetScaleProperties(string scaleName, ScalesDepot scalesDepot, ScaleModelsDepot modelsDepot, ref ScaleDefinition definition, ref ScaleModel model, ref IScale scale)
    {
        ScaleDefinition found = scaleName == null ? null : scalesDepot.Scales.Find(d => d.Name == scaleName);
        ScaleModel foundModel = found == null ? null : modelsDepot.Models.Find(m => m.Name == found.Model);
        if (foundModel == null)
        {
            return false;
        }
        definition = found;
        model = foundModel;
        scale = new ScalePort(found.Port);
        return true;
    }

    /// <summary>Lists the depot's scales over the parent window; OK on a scale gives true and its
    /// name. The current name is selected at first.</summary>
    public static bool ShowScaleSetupDialog(HWND__* parent, ATL.CStringT* selectedScaleName)
    {
        using (Form form = new Form())
        {
            ListBox list = new ListBox { Dock = DockStyle.Fill };
            foreach (ScaleDefinition definition in ReadScalesDepot().Scales)
            {
                list.Items.Add(definition.Name);
            }
            list.SelectedItem = new string(Module1.SimpleStringGetString((ATL.CSimpleStringT*)selectedScaleName));
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            form.Controls.AddRange(new Control[] { list, ok, cancel });
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.StartPosition = FormStartPosition.CenterParent;
            form.Owner = Module1.ControlFromHandle(parent)?.FindForm();
            if (form.ShowDialog() != DialogResult.OK || list.SelectedItem == null)
            {
                return false;
            }
            Module1.StringAssign(selectedScaleName, (string)list.SelectedItem);
            return true;
        }
    }

    public static void SetScalesDepotFileLocation(char* location)
    {
        s_scalesDepotFile = new string(location);
    }

    public static void SetScaleModelsDepotFileLocation(char* location)
    {
        s_scaleModelsDepotFile = new string(location);
    }

    public static void GetDefaultControlXmlData(ATL.CStringT* xmlData)
    {
        Module1.StringAssign(xmlData, ToXml(new ScaleSettings()));
    }

    /// <summary>Names the depot's default scale in the settings XML; empty XML is taken as the
    /// default settings.</summary>
    public static void SetDefaultScaleName(ATL.CStringT* xmlData)
    {
        ScaleSettings settings = new ScaleSettings();
        if (!Module1.SimpleStringIsEmpty((ATL.CSimpleStringT*)xmlData))
        {
            using (StringReader reader = new StringReader(new string(Module1.SimpleStringGetString((ATL.CSimpleStringT*)xmlData))))
            {
                settings = (ScaleSettings)new XmlSerializer(typeof(ScaleSettings)).Deserialize(reader);
            }
        }
        settings.ScaleName = ReadScalesDepot().DefaultScaleName;
        Module1.StringAssign(xmlData, ToXml(settings));
    }

    private static string ToXml(ScaleSettings settings)
    {
        StringWriter writer = new StringWriter();
        new XmlSerializer(typeof(ScaleSettings)).Serialize(writer, settings);
        return writer.ToString();
    }
}
