/*
 * Exercises Module1's location calls. Handler lookup and reloading work on a BTLocationManager
 * block. Reset and setup work on an SLocationManager block whose GCHandle slots hold the
 * LocationManager (+0xc), the setup object (+0x10) and the application name (+0x14). Each managed
 * object is created in its empty slot once and reused afterwards.
 */
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Seagull.Librarian.LocationSetup;
using Xunit;

public unsafe class LocationTests
{
  // As the native half builds it: empty gcroots at +0xc and +0x10, the application name at +0x14.
  private static SLocationManager* NewManager()
  {
    // Ints 3, 4 and 5 of the block are those byte offsets, with the handle values stored as 32-bit
    // ints.
    int* b = (int*)Native.Block(24);
    b[3] = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
    b[4] = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
    b[5] = (int)GCHandle.ToIntPtr(GCHandle.Alloc("App"));
    return (SLocationManager*)b;
  }

  private static object Root(SLocationManager* b, int offset) => GCHandle.FromIntPtr((System.IntPtr)(*(int*)((byte*)b + offset))).Target;

  [Fact]
  public void HandlersBySettingAndSettingSevenReloads()
  {
    var m = (BTLocationManager*)Native.Block(48);
    // Each handler comes back as a pointer into m, and subtracting m gives its offset. Ids 8 to 12
    // map to 40, 24, 28, 32 and 44.
    int[] offsets = new[] { 8, 9, 10, 11, 12 }.Select(id => (int)((byte*)Module1.BTLocationManagerGetHandler(m, id) - (byte*)m)).ToArray();
    Assert.Equal(new[] { 40, 24, 28, 32, 44 }, offsets);
    Assert.True(Module1.BTLocationManagerGetHandler(m, 7) == null && Module1.BTLocationManagerGetHandler(m, 13) == null);
    int reloads = Module1.s_locationReloads;
    // Setting 6 does not reload and setting 7 does, which gives exactly one more reload.
    Module1.BTLocationManagerOnSettingChanged(m, 6);
    Module1.BTLocationManagerOnSettingChanged(m, 7);
    Assert.Equal(reloads + 1, Module1.s_locationReloads);
  }

  [Fact]
  public void ResetLocationReadsDefaultAndOneSetElsewhereDoesNot()
  {
    SLocationManager* b = NewManager();
    Module1.ResetLocationToDefault(b, Native.Str("App"), Native.Str("Templates"));
    LocationManager manager = (LocationManager)Root(b, 0xc);
    manager.SetLocation("App", "Templates", "/elsewhere");
    manager.SetLocation("App", "Data", "/elsewhere");
    // The second reset reuses the manager already in the slot and restores only Templates, so Data
    // keeps its other location.
    Module1.ResetLocationToDefault(b, Native.Str("App"), Native.Str("Templates"));
    Assert.True(Module1.SLocationManagerIsDefault(b, Native.Str("App"), Native.Str("Templates")) && !Module1.SLocationManagerIsDefault(b, Native.Str("App"), Native.Str("Data")));
    Assert.Same(manager, Root(b, 0xc));
  }

  [Fact]
  public void SetupListsEntriesAndShowsOverParentCreatedOnce()
  {
    SLocationManager* b = NewManager();
    Module1.EnsureLocationSetup(b);
    object setup = Root(b, 0x10);
    Module1.AddLocationEntry(b, Native.Str("Templates"), 8, 0, null);
    // List text is the application name, a backslash and the entry name, plus " #n" for a nonzero
    // third argument: 0 gives "App\Templates" and 5 gives "App\Data #5".
    Module1.AddLocationEntry(b, Native.Str("Data"), 9, 5, null);
    using (Form parent = Native.ShownForm())
    {
      Assert.True(Module1.ShowLocationSetup(b, (HWND__*)parent.Handle));
      Assert.True(Module1.ShowLocationSetup(b, (HWND__*)parent.Handle));
      Assert.Same(setup, Root(b, 0x10));
      Assert.Equal(2, parent.OwnedForms.Length);
      ListBox list = (ListBox)parent.OwnedForms[0].Controls[0];
      Assert.Equal(new[] { "App\\Templates", "App\\Data #5" }, list.Items.Cast<string>());
    }
  }
}
