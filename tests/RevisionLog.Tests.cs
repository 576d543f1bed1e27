/*
 * Checks the collection wrappers behind the revision log dialog and its item toggle.
 * SaveLogArrayGetAt indexes 56-byte elements with a bounds check, EditLogListGetNext walks a
 * linked list through a position pointer, and ShowItem finds the control by its name.
 */
using System.Windows.Forms;
using Xunit;

public unsafe class RevisionLogTests
{
  [Fact]
  public void SaveLogArrayAndEditLogListWalkTheNativeCollections()
  {
    var array = (ArraySaveLog*)Native.Block(20);
    byte* elements = Native.Block(3 * 56);
    *(int*)((byte*)array + 4) = (int)elements;
    *(int*)((byte*)array + 8) = 3;
    // Index 2 lies 2 × 56 = 112 bytes in. Indexes 3 and -1 fall outside 0..2 and throw.
    Assert.True(Module1.SaveLogArrayGetAt(array, 2) == elements + 112 && Module1.SaveLogArrayGetSize(array) == 3);
    Assert.Throws<CInvalidArgException>(() => Module1.SaveLogArrayGetAt(array, 3));
    Assert.Throws<CInvalidArgException>(() => Module1.SaveLogArrayGetAt(array, -1));

    // Three nodes (next +0, data +8) holding 1, 2, 3; the position starts at the list's head.
    int* nodes = (int*)Native.Block(36);
    int** position = (int**)Native.Block(4);
    *position = nodes;
    for (int i = 0; i < 3; i++)
    {
      // Each node is three ints: the next pointer at int 0 (12 bytes on, 0 for the last) and the
      // data at int 2.
      nodes[i * 3] = i < 2 ? (int)(nodes + i * 3 + 3) : 0;
      nodes[i * 3 + 2] = i + 1;
    }
    int[] logs = new int[3];
    for (int i = 0; i < 3; i++)
    {
      // Each call returns the current node's data and moves the position on. The list argument is
      // null, so only the position drives the walk.
      logs[i] = (int)*Module1.EditLogListGetNext(null, (__POSITION**)position);
    }
    Assert.Equal(new[] { 1, 2, 3 }, logs);
    // After the last node the position is 0, and another call throws.
    Assert.Throws<CInvalidArgException>(() => Module1.EditLogListGetNext(null, (__POSITION**)position));
  }

  [Fact]
  public void DialogShowsAndHidesItem7365()
  {
    using (Form form = Native.ShownForm(), other = Native.ShownForm())
    {
      Button item = new Button { Name = "7365" };
      form.Controls.Add(item);
      var dialog = (LabelFormatRevisionLogDialog*)Module1.AttachControl((CWnd*)Native.Block(200), form);
      Module1.LabelFormatRevisionLogDialogShowItem(dialog, false);
      Assert.False(item.Visible);
      Module1.LabelFormatRevisionLogDialogShowItem(dialog, true);
      Assert.True(item.Visible);
      Module1.LabelFormatRevisionLogDialogShowItem((LabelFormatRevisionLogDialog*)Module1.AttachControl((CWnd*)Native.Block(200), other), false);
    }
  }
}
