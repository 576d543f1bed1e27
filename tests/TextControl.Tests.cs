/*
 * Checks the text control helpers on raw blocks. Font application reads the screen font pointer at
 * +996 of the control data, and right-to-left reading follows the direction int at +1004. The
 * placement command is sent only for the selected data.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

public unsafe class TextControlTests
{
  [Fact]
  public void FontIsMadeOnceAndSentToTheControlOrTheDefaultWithoutScreenFont()
  {
    using (TextBox edit = new TextBox())
    {
      CWnd* control = Module1.AttachControl((CWnd*)Native.Block(128), edit);
      byte* data = Native.Block(1012);
      byte* font = CheckboxTests.ScreenFont(30, false);
      *(int*)(data + 996) = (int)font;
      // The first apply makes a font from the screen font, keeps its handle at +4 of that block
      // and gives the control size 30.
      Module1.ApplyTextControlFont((TextControlData*)data, control);
      Assert.NotEqual(0, *(int*)(font + 4));
      Assert.Equal(30f, edit.Font.Size);
      edit.Font = new Font(edit.Font.FontFamily, 9f);
      // With the font already made, nothing is sent again, so the 9 set on the control survives.
      Module1.ApplyTextControlFont((TextControlData*)data, control);
      Assert.Equal(9f, edit.Font.Size);
      *(int*)(data + 996) = 0;
      // Without a screen font, the control gets Control.DefaultFont.
      Module1.ApplyTextControlFont((TextControlData*)data, control);
      Assert.Equal(Control.DefaultFont, edit.Font);
    }
    byte* cfont = Native.Block(8);
    // The LOGFONT starts 8 bytes into the screen font block. The new Font is bold, 16 pixels, and
    // held through a GC handle at +4 of the CFont.
    Assert.Equal(1, Module1.CreateFontFromLogFont((CFont*)cfont, (tagLOGFONTW*)(CheckboxTests.ScreenFont(16, true) + 8)));
    Font made = (Font)GCHandle.FromIntPtr(new System.IntPtr(*(int*)(cfont + 4))).Target;
    Assert.True(made.Bold && made.Size == 16f && made.Unit == GraphicsUnit.Pixel);
  }

  [Fact]
  public void RightToLeftReadingSetsAndClearsStyle0x2000()
  {
    using (TextBox edit = new TextBox())
    {
      CWnd* control = Module1.AttachControl((CWnd*)Native.Block(128), edit);
      byte* view = Native.Block(700);
      byte* data = Native.Block(1012);
      *(int*)(view + 568) = (int)control;
      *(int*)(view + 580) = (int)data;
      *(int*)(data + 1004) = 2;
      // Direction 2 sets right-to-left and direction 1 clears it.
      Module1.UpdateTextDirectionStyle((TextControlView*)view);
      Assert.Equal(RightToLeft.Yes, edit.RightToLeft);
      Assert.Equal(0, Module1.WndModifyStyle(control, 0, 0x2000, 0));
      *(int*)(data + 1004) = 1;
      Module1.UpdateTextDirectionStyle((TextControlView*)view);
      Assert.Equal(RightToLeft.No, edit.RightToLeft);
    }
  }

  /// <summary>
  /// Placement and direction pick the command: (0,0) gives 5017, (0,2) 5018, (1,0) 5015 and (3,2)
  /// 5016. Placement 2, an empty selection or a selection holding other data sends none.
  /// </summary>
  [Theory]
  [InlineData(0, 0, 1, true, 5017u)]
  [InlineData(0, 2, 1, true, 5018u)]
  [InlineData(1, 0, 1, true, 5015u)]
  [InlineData(3, 2, 1, true, 5016u)]
  [InlineData(2, 0, 1, true, 0u)]
  [InlineData(0, 0, 1, false, 0u)]
  [InlineData(0, 0, 0, true, 0u)]
  public void PlacementCommandOnlyForTheSelectedDataNotPlacement2(int placement, int direction, int count, bool selected, uint expected)
  {
    byte* view = Native.Block(700), data = Native.Block(1012), doc = Native.Block(200);
    // Commands go to the value at +32 of the target block, so 0x1234 is every command's key.
    byte* selection = Native.Block(144), target = Native.Block(128);
    *(int*)(target + 32) = 0x1234;
    *(int*)(view + 456) = (int)doc;
    *(int*)(view + 580) = (int)data;
    *(int*)(view + 692) = (int)target;
    *(int*)(data + 1000) = placement;
    *(int*)(data + 1004) = direction;
    *(int*)(data + 1008) = (int)doc;
    *(int*)(doc + 100) = (int)selection;
    *(int*)(selection + 96) = count;
    *(int*)(selection + 140) = selected ? (int)data : (int)Native.Block(1012);
    // The command list is static, so it is cleared before each case.
    Module1.Commands.Clear();
    Module1.UpdatePlacementCommand((TextControlView*)view);
    Assert.Equal(expected == 0 ? new uint[0] : new[] { expected }, Module1.Commands.ConvertAll(c => c.Value));
    Assert.All(Module1.Commands, c => Assert.Equal(0x1234, c.Key));
  }
}
