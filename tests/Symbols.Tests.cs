/*
 * Checks the symbol button on a block attached to a button-style CheckBox. Key 32 creates the
 * symbol dialog, whose pointer sits at +292, while key 65 does not. The box's check mark follows
 * the dialog form's visibility through hiding, clicking, closing and the two callbacks.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Seagull.Text.Symbols;
using Xunit;

public unsafe class SymbolsTests
{
  [Fact]
  public void SymbolButtonShowsClosesAndFollowsTheForm()
  {
    Form main = Native.ShownForm();
    var box = new CheckBox { Appearance = Appearance.Button };
    main.Controls.Add(box);
    var b = (BTSymbolButton*)Native.Block(320);
    Module1.AttachControl((CWnd*)b, box);
    Module1.BTSymbolButtonOnKey(b, 65, 1, 0);
    Assert.Equal(0, *(int*)((byte*)b + 292));

    Module1.BTSymbolButtonOnKey(b, 32, 1, 0);
    SSymbolDialog* d = *(SSymbolDialog**)((byte*)b + 292);
    // The dialog holds its SymbolForm through a GC handle at +12.
    var form = (SymbolForm)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)d + 12))).Target;
    Assert.True(Module1.SSymbolDialogIsVisible(d) && box.Checked);
    Assert.Same(main, form.Owner);
    form.Hide();
    Assert.False(box.Checked);
    Module1.BTSymbolButtonOnLButtonUp(b, 0, default);
    Assert.True(form.Visible && box.Checked);

    Module1.BTSymbolButtonCloseSymbolDialog(b);
    Assert.True(Module1.SSymbolDialogIsDisposed(d));
    Assert.False(box.Checked);
    // After the dialog is disposed, a click brings it back in the same dialog block.
    Module1.BTSymbolButtonOnLButtonUp(b, 0, default);
    Assert.True(Module1.SSymbolDialogIsVisible(d) && !Module1.SSymbolDialogIsDisposed(d));
    // The closed callback clears the check mark, and the visibility callback sets it to its
    // argument.
    Module1.SymbolDialogClosedCallback(b);
    Assert.False(box.Checked);
    Module1.SymbolDialogVisibilityCallback(b, true);
    Assert.True(box.Checked);
    Module1.BTSymbolButtonCloseSymbolDialog(b);
    main.Close();
  }
}
