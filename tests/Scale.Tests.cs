/*
 * Checks the scale page calls. UseDepots writes scale and model depots as XML and points the
 * module at them. NewPage creates a page and fills the ScaleSettings held in its GC root at +1584.
 * The scale control sits at +1388, the status control at +1012 and the page window at +0. Byte
 * 1604 is set while connected and byte 1605 while disconnected. ScalePort.Attached decides whether
 * port P1 opens.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Seagull.Controls.ScaleInput;
using Seagull.Scales;
using Seagull.Scales.Configuration;
using Seagull.Scales.IO;
using Xunit;

public unsafe class ScaleTests
{
  /// <summary>Depots: "Bench" (model M1, port P1), "Orphan" (model M9, unknown).</summary>
  private static void UseDepots(string defaultScale)
  {
    // Each default name gets its own directory, so the two depot setups in the setup test never
    // share files.
    string dir = Path.Combine(Path.GetTempPath(), "scales-" + defaultScale);
    Directory.CreateDirectory(dir);
    ScalesDepot scales = new ScalesDepot { DefaultScaleName = defaultScale };
    scales.Scales.Add(new ScaleDefinition { Name = "Bench", Model = "M1", Port = "P1" });
    scales.Scales.Add(new ScaleDefinition { Name = "Orphan", Model = "M9", Port = "P1" });
    ScaleModelsDepot models = new ScaleModelsDepot();
    models.Models.Add(new ScaleModel { Name = "M1" });
    using (StreamWriter w = new StreamWriter(Path.Combine(dir, "s.xml"))) new XmlSerializer(typeof(ScalesDepot)).Serialize(w, scales);
    using (StreamWriter w = new StreamWriter(Path.Combine(dir, "m.xml"))) new XmlSerializer(typeof(ScaleModelsDepot)).Serialize(w, models);
    Module1.SetScalesDepotFileLocation(Native.Str(Path.Combine(dir, "s.xml")));
    Module1.SetScaleModelsDepotFileLocation(Native.Str(Path.Combine(dir, "m.xml")));
  }

  private static byte* NewPage(string scaleName)
  {
    // The settings ask for grams and both capture and tare buttons, so the asserts show what
    // connecting changes.
    byte* page = (byte*)Module1.CreateDotNetDatasourcedPage(2282);
    ScaleSettings settings = Module1.GetScaleSettings((GcRootScaleSettings*)(page + 1584));
    settings.ScaleName = scaleName;
    settings.WeightUnits = WeightUnits.Grams;
    settings.ScaleAppearanceSettings.ShowCaptureButton = true;
    settings.ScaleAppearanceSettings.ShowTareButton = true;
    return page;
  }

  private static ScaleControl ControlOn(byte* page) => (ScaleControl)Module1.ControlOf((CWnd*)(page + 1388));

  private static string Status(byte* page) => Module1.ControlOf((CWnd*)(page + 1012)).Text;

  [Fact]
  public void ConnectsTheNamedScaleAndDisconnects()
  {
    UseDepots("Bench");
    ScalePort.Attached.Add("P1");
    byte* page = NewPage("Bench");
    Module1.ScalePageConnectScale((ScalePage*)page);
    ScaleControl control = ControlOn(page);
    ScalePort port = (ScalePort)control.ConnectedScale;
    Assert.Equal("Bench", control.Definition.Name);
    Assert.True(port.IsOpen);
    Assert.Equal(WeightUnits.Grams, control.WeightUnits);
    Assert.Equal(ViewMode.Connected, control.ViewMode);
    // While connected no buttons show, even though two were asked for. After disconnecting, the
    // first two show.
    Assert.Equal(new[] { false, false, false }, control.ButtonsShown);
    // The status reads "#170" when connected and "#171" when disconnected. It stays empty when
    // connecting fails.
    Assert.Equal("#170", Status(page));
    Assert.True(Module1.ControlOf((CWnd*)(page + 1012)).Enabled);
    Control window = Module1.ControlOf((CWnd*)page);
    Assert.True(window != null && window == control.Parent && window == Module1.ControlOf((CWnd*)(page + 1012)).Parent);
    Assert.Equal(1, page[1604]);
    Assert.Equal(0, page[1605]);

    Module1.ScalePageDisconnectScale((ScalePage*)page);
    Assert.False(port.IsOpen);
    Assert.Equal("#171", Status(page));
    Assert.Equal(ViewMode.Disconnected, control.ViewMode);
    Assert.Equal(new[] { true, true, false }, control.ButtonsShown);
    Assert.Equal(0, page[1604]);
    Assert.Equal(1, page[1605]);
    // Freeing the root also zeroes its slot.
    Module1.FreeGcRoot((GcRootScaleSettings*)(page + 1584));
    Assert.Equal(0, *(int*)(page + 1584));
  }

  [Theory]
  [InlineData("Nowhere", true)]
  [InlineData("Orphan", true)]
  [InlineData("Bench", false)]
  public void UnknownScaleOrFailedConnectionLeavesThePageDisconnected(string name, bool attached)
  {
    UseDepots("Bench");
    // Cleared so that Bench's port P1 is missing in the last case.
    ScalePort.Attached.Clear();
    if (attached)
    {
      ScalePort.Attached.Add("P1");
    }
    byte* page = NewPage(name);
    Module1.ScalePageConnectScale((ScalePage*)page);
    ScalePort port = (ScalePort)ControlOn(page).ConnectedScale;
    // There is no port for an unknown name or for Orphan, whose model M9 is not in the model
    // depot. Bench without its port gets a port object that stays closed.
    Assert.Equal(attached, port == null);
    Assert.True(port == null || !port.IsOpen);
    // The view mode stays 0 without a port and is Connected once a port exists, even an unopened
    // one.
    Assert.Equal(attached ? (ViewMode)0 : ViewMode.Connected, ControlOn(page).ViewMode);
    Assert.Equal("", Status(page));
    Assert.Equal(0, page[1604]);
    Assert.Equal(1, page[1605]);
  }

  private static ScaleSettings Read(ATL.CStringT* xml) => (ScaleSettings)new XmlSerializer(typeof(ScaleSettings)).Deserialize(new StringReader(Native.Text(xml)));

  /// <summary>Runs the setup dialog; a timer picks the scale and presses the button.</summary>
  private static bool Setup(Form main, ATL.CStringT* name, string pick, bool ok)
  {
    // ShowScaleSetupDialog runs a modal loop, so a 100 ms timer polls for the modal form. It then
    // stops itself, records the owner, selects the pick and presses OK or Cancel.
    Form dialog = null, owner = null;
    Timer timer = new Timer { Interval = 100 };
    timer.Tick += (s, e) =>
    {
      dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
      if (dialog == null)
      {
        return;
      }
      timer.Stop();
      owner = dialog.Owner;
      dialog.Controls.OfType<ListBox>().Single().SelectedItem = pick;
      (ok ? dialog.AcceptButton : dialog.CancelButton).PerformClick();
    };
    timer.Start();
    // The result is true only when OK was pressed, and only then is the name rewritten.
    bool result = Module1.ShowScaleSetupDialog((HWND__*)main.Handle, name);
    timer.Dispose();
    Assert.Same(main, owner);
    return result;
  }

  [Fact]
  public void SetupFunctionsReadTheDepotsAndWriteTheSettings()
  {
    UseDepots("Orphan");
    ATL.CStringT* xml = Native.CString(null);
    Module1.GetDefaultControlXmlData(xml);
    Assert.Null(Read(xml).ScaleName);
    // The default name is read from the depot on each call, so switching depots to Bench changes
    // it. Orphan is taken even though its model is unknown.
    Module1.SetDefaultScaleName(xml);
    Assert.Equal("Orphan", Read(xml).ScaleName);
    UseDepots("Bench");
    Module1.SetDefaultScaleName(xml);
    Assert.Equal("Bench", Read(xml).ScaleName);

    Form main = Native.ShownForm();
    ATL.CStringT* name = Native.CString("Orphan");
    Assert.False(Setup(main, name, "Bench", false));
    Assert.Equal("Orphan", Native.Text(name));
    Assert.True(Setup(main, name, "Bench", true));
    Assert.Equal("Bench", Native.Text(name));
    main.Close();
  }
}
