/*
 * Checks the checkbox label object: storing and loading through an archive, copying and the
 * display text. It also checks the WinForms CheckBox built for it and the alignment mapping.
 * Archive builds the archive block, ScreenFont a font record, and Checkbox an object with its
 * strings and default state filled in.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

public unsafe class CheckboxTests
{
  /// <summary>
  /// The archive holds a GC handle to the stream at offset 4, the mode at 28 (0 to store, 1 to
  /// load) and the version at 44.
  /// </summary>
  private static SArchive* Archive(Stream stream, int mode, int version)
  {
    byte* ar = Native.Block(48);
    *(int*)(ar + 4) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(stream));
    *(int*)(ar + 28) = mode;
    *(int*)(ar + 44) = version;
    return (SArchive*)ar;
  }

  /// <summary>A screen font with no handle yet: LOGFONT height -px, bold when asked.</summary>
  internal static byte* ScreenFont(int px, bool bold)
  {
    // The font record keeps its handle at offset 4 and the LOGFONT from offset 8, so height sits
    // at 8, weight at 24 and face name at 36.
    byte* font = Native.Block(100);
    *(int*)(font + 8) = -px;
    *(int*)(font + 24) = bold ? 700 : 400;
    // The face name is copied without a terminator; FontFromLogFont cuts it at the first null
    // character.
    Marshal.Copy(FontFamily.GenericSansSerif.Name.ToCharArray(), 0, (System.IntPtr)(font + 36), FontFamily.GenericSansSerif.Name.Length);
    return font;
  }

  private static byte* Checkbox(params string[] strings)
  {
    // The strings start at offset 1060, 4 bytes apart, and the default state is the int at 1076.
    byte* data = (byte*)Module1.CreateCheckboxObject();
    for (int i = 0; i < strings.Length; i++)
    {
      Module1.StringAssign((ATL.CStringT*)(data + 1060 + 4 * i), Native.Str(strings[i]));
    }
    *(int*)(data + 1076) = 1;
    return data;
  }

  [Fact]
  public void SerializeRoundTripKeepsStringsAndStateTrailerFromVersion87803()
  {
    byte* data = Checkbox("Accept", "Y", "N");
    MemoryStream current = new MemoryStream(), old = new MemoryStream();
    Module1.SerializeCheckbox((CheckboxControlData*)data, Archive(current, 0, 88300));
    // Version 87802 lies below 87803, so this stream leaves out the 4-byte state trailer that
    // version 88300 writes.
    Module1.SerializeCheckbox((CheckboxControlData*)data, Archive(old, 0, 87802));
    // After the first 4 bytes comes the header of the string Accept: the length 6 matches its six
    // characters, and 'A', 0 is its first character in UTF-16.
    Assert.Equal(new byte[] { 0xFF, 0xFE, 0xFF, 6, (byte)'A', 0 }, current.ToArray().Skip(4).Take(6));
    Assert.Equal(4, current.Length - old.Length);
    foreach (MemoryStream stored in new[] { current, old })
    {
      stored.Position = 0;
      byte* loaded = (byte*)Module1.CreateCheckboxObject();
      // Loading uses version 0 in the archive, yet both streams must be read to their last byte.
      Module1.SerializeCheckbox((CheckboxControlData*)loaded, Archive(stored, 1, 0));
      Assert.Equal(stored.Length, stored.Position);
      Assert.Equal(new[] { "Accept", "Y", "N" }, new[] { 1060, 1064, 1068 }.Select(n => Native.Text(loaded + n)));
      // Both the newer and the older stream load back with a default state of 1.
      Assert.Equal(1, Module1.GetCheckboxDefaultState((CheckboxControlData*)loaded));
    }
  }

  [Fact]
  public void CopyIsANewDefaultObjectAndMode2ShowsResource33211()
  {
    byte* data = Checkbox("Accept");
    byte* copy = (byte*)Module1.CreateCheckboxCopy((CheckboxControlData*)data);
    Assert.True(copy != data);
    // The copy is a fresh default object: its strings are empty and its state is 0, not the
    // source's.
    Assert.Equal("", Native.Text(copy + 1060));
    Assert.Equal(0, *(int*)(copy + 1076));
    byte* display = Native.Block(64);
    foreach (int mode in new[] { 2, 1 })
    {
      *(int*)(display + 48) = mode;
      Module1.GetCheckboxDisplayProperties((CheckboxControlData*)data, (ObjectDisplayProperties*)display);
      // Display mode 2 yields the resource reference #33211, while mode 1 yields an empty text.
      Assert.Equal(mode == 2 ? "#33211" : "", Native.Text(display));
    }
  }

  [Fact]
  public void CheckBoxControlIsAChildAtTheRectangleWithTheFontAndTellsTheParent()
  {
    using (Form form = Native.ShownForm())
    {
      CWnd* parent = Module1.AttachControl((CWnd*)Native.Block(128), form);
      int* rect = (int*)Native.Block(16);
      rect[0] = 10; rect[1] = 20; rect[2] = 110; rect[3] = 45;
      byte* data = Checkbox("Accept");
      *(int*)(data + 996) = (int)ScreenFont(20, true);
      // A null parent or null data gives no control.
      Assert.True(Module1.CreateCheckBoxControl(null, (CRect*)rect, (CheckboxControlData*)data, 5) == null);
      Assert.True(Module1.CreateCheckBoxControl(parent, (CRect*)rect, null, 5) == null);

      SDotNetCheckBox* control = Module1.CreateCheckBoxControl(parent, (CRect*)rect, (CheckboxControlData*)data, 5);
      CheckBox box = Module1.GetCheckBoxControl((Microsoft.VisualC.MFC.WinFormsControlCheckBox*)Module1.GetControlWindow(control));
      Assert.Same(form, box.Parent);
      // The rectangle is stored as left, top, right, bottom, so (10, 20, 110, 45) becomes a box at
      // (10, 20) with size 100 by 25.
      Assert.Equal(new Rectangle(10, 20, 100, 25), box.Bounds);
      Assert.Equal("Accept", box.Text);
      // The 20-pixel height from the font record gives Size 20, because the font is created in
      // pixel units, and weight 700 makes it bold.
      Assert.True(box.Checked && box.Font.Bold && box.Font.Size == 20f);
      Module1.Commands.Clear();
      box.Checked = false;
      // Unchecking sends WM_COMMAND with id 5 to the parent form, recorded here as its handle
      // paired with the id.
      Assert.Equal(new[] { new System.Collections.Generic.KeyValuePair<int, uint>((int)form.Handle, 5u) }, Module1.Commands);
      // After the delegate map at offset 0x40 is detached, changing Checked throws
      // ArgumentNullException.
      Module1.GetCheckBoxProxy((msclr.delegate_map.@internal.CheckBoxDelegateMap*)((byte*)control + 0x40), control).detach();
      Assert.Throws<System.ArgumentNullException>(() => box.Checked = true);
    }
  }

  [Theory]
  [InlineData(2, 0, ContentAlignment.TopRight)]
  [InlineData(7, 0, ContentAlignment.MiddleLeft)]
  public void ContentAlignmentFromHorizontalAndVertical(int horizontal, int vertical, ContentAlignment expected)
  {
    // Horizontal 2 with vertical 0 maps to TopRight, and 7 with 0 maps to MiddleLeft.
    Assert.Equal((int)expected, Module1.ToContentAlignment(null, horizontal, vertical));
  }
}
