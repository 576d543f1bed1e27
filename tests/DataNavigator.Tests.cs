/*
 * Drives the data navigator strip by feeding key messages to
 * BTWinFormsDataNavigatorPreTranslateMessage. Enter commits the record number typed in the strip's
 * box to the current format document, and Tab moves focus among the strip's three controls,
 * backwards while Shift is held.
 */
using System.Windows.Forms;
using BarTender.Managed;
using Xunit;

public unsafe class DataNavigatorTests
{
  private static int Key(BTWinFormsDataNavigator* n, int message, int key)
  {
    // The message id goes at offset 4 and the key code at offset 8; 256 is key-down and 257
    // key-up.
    byte* msg = Native.Block(28);
    *(int*)(msg + 4) = message;
    *(int*)(msg + 8) = key;
    return Module1.BTWinFormsDataNavigatorPreTranslateMessage(n, (tagMSG*)msg);
  }

  private static BTWinFormsDataNavigator* Navigator(Form main, out DataNavigationStrip strip)
  {
    var holder = (BTDataNavigator*)Native.Block(4);
    Module1.CreateDataNavigator(holder);
    // CreateDataNavigator writes the navigator pointer into the holder.
    BTWinFormsDataNavigator* n = *(BTWinFormsDataNavigator**)holder;
    strip = (DataNavigationStrip)Module1.ControlOf((CWnd*)n);
    main.Controls.Add(strip);
    return n;
  }

  [Fact]
  public void RecordChangeMovesTheCurrentDocument()
  {
    Form main = Native.ShownForm();
    BTWinFormsDataNavigator* n = Navigator(main, out DataNavigationStrip strip);
    Module1.BTWinFormsDataNavigatorAttachEvents(n);
    byte* doc = Native.Block(200);
    Module1.s_currentFormatDoc = (FormatDoc*)doc;
    Control box = strip.Controls[1];
    box.Text = "4";
    // Enter on record 4 is handled (1) and stores 4 at offset 196 of the current document.
    Assert.Equal(1, Key(n, 256, 13));
    Assert.Equal(4, *(int*)(doc + 196));
    box.Text = "0";
    // Record 0 is not taken, so the document keeps 4.
    Key(n, 256, 13);
    Assert.Equal(4, *(int*)(doc + 196));
    // A letter key is not handled and returns 0.
    Assert.Equal(0, Key(n, 256, 65));
    Module1.s_currentFormatDoc = null;
    main.Close();
  }

  [Fact]
  public void TabMovesFocusBackwardsWhileShiftIsDown()
  {
    Form main = Native.ShownForm();
    BTWinFormsDataNavigator* n = Navigator(main, out DataNavigationStrip strip);
    Control previous = strip.Controls[0], box = strip.Controls[1], next = strip.Controls[2];
    strip.ActiveControl = box;
    Assert.Equal(1, Key(n, 256, 9));
    Assert.Same(next, strip.ActiveControl);
    // A Shift key-down is not consumed but is remembered; a Ctrl key-up does not clear it, so the
    // next Tabs go backwards until Shift is released.
    Assert.Equal(0, Key(n, 256, 16));
    Key(n, 257, 17);
    Key(n, 256, 9);
    Assert.Same(box, strip.ActiveControl);
    Key(n, 256, 9);
    Assert.Same(previous, strip.ActiveControl);
    Key(n, 257, 16);
    Key(n, 256, 9);
    Assert.Same(box, strip.ActiveControl);
    main.Close();
  }
}
