/*
 * Checks rich text rendering on a raw view block. An update renders the text to a temp file only
 * when the version differs from the last rendered one. A reset deletes that file, drops the view
 * name and zeroes the counters.
 */
using System.IO;
using BarTender.Managed;
using Xunit;

public unsafe class RichTextTests
{
  /// <summary>
  /// The block holds the name CString at 0, the version at +4, changes at +8, lines in a
  /// CStringArray at +84, the temp file path at +112, the mode at +116 and the rendered version at
  /// +144.
  /// </summary>
  private static byte* View(string name, string line, int version, int changes, int mode)
  {
    byte* v = Native.Block(148);
    Module1.StringAssign((ATL.CStringT*)v, Native.Str(name));
    Module1.StringArraySetAtGrow((CStringArray*)(v + 84), 0, Native.CString(line));
    *(int*)(v + 4) = version;
    *(int*)(v + 8) = changes;
    *(int*)(v + 116) = mode;
    return v;
  }

  [Fact]
  public void UpdateRendersOnceAndResetDeletesTheTempFile()
  {
    byte* v = View("view1", "Hello", 5, 1, 0);
    var view = (RichTextDotNetView*)v;
    Assert.True(Module1.RichTextViewUpdate(view));
    string first = Native.Text(v + 112);
    Assert.Contains("Hello", File.ReadAllText(first));
    Assert.Equal(5, *(int*)(v + 144));
    Assert.Contains("view1", RichTextViewManager.Views);
    Assert.False(Module1.RichTextViewUpdate(view));
    Assert.Equal(first, Native.Text(v + 112));

    *(int*)(v + 4) = 6;
    // A new version renders a new file and deletes the previous one.
    Assert.True(Module1.RichTextViewUpdate(view));
    string second = Native.Text(v + 112);
    Assert.False(File.Exists(first));
    Assert.Equal(6, *(int*)(v + 144));

    Module1.RichTextViewReset(view);
    Assert.False(File.Exists(second));
    Assert.Equal("", Native.Text(v + 112));
    Assert.DoesNotContain("view1", RichTextViewManager.Views);
    Assert.Equal(0, *(int*)(v + 4) | *(int*)(v + 8) | *(int*)(v + 144));
    File.WriteAllText(second, "");
    // The path is already empty, so a second reset leaves the recreated file alone.
    Module1.RichTextViewReset(view);
    Assert.True(File.Exists(second));
    File.Delete(second);
  }

  [Theory]
  [InlineData(1, false)]
  [InlineData(2, false)]
  [InlineData(7, true)]
  public void ModesOneAndTwoDoNotRenderAndUnknownModesResetToZero(int mode, bool renders)
  {
    // Modes 1 and 2 skip rendering and keep their value. Mode 7 renders and is set back to 0.
    byte* v = View("view" + mode, "Text", 3, 0, mode);
    Assert.Equal(renders, Module1.RichTextViewUpdate((RichTextDotNetView*)v));
    Assert.Equal(renders ? 3 : 0, *(int*)(v + 144));
    Assert.Equal(renders, Native.Text(v + 112) != "");
    Assert.Equal(renders ? 0 : mode, *(int*)(v + 116));
    Module1.RichTextViewReset((RichTextDotNetView*)v);
  }
}
