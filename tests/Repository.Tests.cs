/*
 * Checks Module1's repository calls and the file dialog helpers. The calls answer through the
 * static RepositoryClientSupport over a LibraryServer, and answer false when it is absent. The
 * file dialog helpers work on a raw SRepositoryFileDialog block.
 */
using System;
using Seagull.Librarian;
using Seagull.Librarian.Xml;
using Xunit;

public unsafe class RepositoryTests
{
  private static char* P(string name) => Native.Str("lib://h/" + name);

  [Fact]
  public void ClientSupportAnswersFromTheServer()
  {
    LibraryServer server = new LibraryServer("lib://h/");
    server.Store("lib://h/a", false, true);
    server.Store("lib://h/b", false, true);
    RepositoryClientSupport support = Module1.s_repositoryClientSupport = new RepositoryClientSupport(server);
    try
    {
      // Storing a again once the support exists is what gives a a newer revision. c, stored with
      // the first flag set, is the only draft.
      server.Store("lib://h/a", false, false);
      server.Store("lib://h/c", true, false);
      Assert.True(Module1.RepositoryIsLibraryPath(P("a")) && !Module1.RepositoryIsLibraryPath(Native.Str("/tmp/a")));
      Module1.RepositorySetPromptForCheckInEnabled(true);
      Assert.True(Module1.RepositoryIsPromptForCheckInEnabled());
      bool published;
      Assert.True(Module1.RepositoryHasNewerRevision(P("a"), &published) && !published);
      Assert.True(!Module1.RepositoryHasNewerRevision(P("b"), &published) && published);
      Assert.True(Module1.RepositoryDraftExists(P("c")) && !Module1.RepositoryDraftExists(P("b")));
      // Disposing reaches the support object itself, so it throws afterwards. The finally clears
      // the static.
      Module1.RepositoryDisposeClientSupport();
      Assert.Throws<ObjectDisposedException>(() => support.DraftExists("lib://h/c"));
    }
    finally
    {
      Module1.s_repositoryClientSupport = null;
    }
  }

  [Fact]
  public void WithoutClientSupportEveryCallAnswersFalse()
  {
    bool published = false;
    Module1.RepositorySetPromptForCheckInEnabled(true);
    Module1.RepositoryDisposeClientSupport();
    Assert.False(Module1.RepositoryIsLibraryPath(P("a")) || Module1.RepositoryIsPromptForCheckInEnabled() || Module1.RepositoryDraftExists(P("a")));
    // With no support, the revision call still sets published to true.
    Assert.True(!Module1.RepositoryHasNewerRevision(P("a"), &published) && published);
  }

  [Fact]
  public void FileDialogFilesTitleAndFilter()
  {
    // The dialog keeps a pointer to its selected CStrings at +40 and their count at +44. Each
    // CString is one pointer wide, so copying its buffer pointer copies the string.
    byte* d = Native.Block(124);
    int* files = (int*)Native.Block(12);
    for (int i = 0; i < 3; i++)
    {
      files[i] = *(int*)Native.CString("f" + i);
    }
    *(int*)(d + 40) = (int)files;
    *(int*)(d + 44) = 3;
    byte* list = Native.Block(20);
    Module1.SRepositoryFileDialogGetSelectedFiles((SRepositoryFileDialog*)d, (CStringArray*)list);
    // The CStringArray keeps its data pointer at +4 and its size at +8.
    Assert.Equal(3, *(int*)(list + 8));
    for (int i = 0; i < 3; i++)
    {
      Assert.Equal("f" + i, Native.Text((void*)(*(int*)(list + 4) + i * 4)));
    }
    *(int*)(d + 56) = *(int*)Native.CString("*.a");
    d[120] = 1;
    // An empty filter changes nothing. A non-empty one replaces the filter at +56 and clears the
    // byte at 120.
    Module1.SRepositoryFileDialogSetFilterList((SRepositoryFileDialog*)d, Native.CString(""));
    Assert.True(Native.Text(d + 56) == "*.a" && d[120] == 1);
    Module1.SRepositoryFileDialogSetFilterList((SRepositoryFileDialog*)d, Native.CString("*.b"));
    Assert.True(Native.Text(d + 56) == "*.b" && d[120] == 0);
    Module1.SRepositoryFileDialogSetTitle((SRepositoryFileDialog*)d, 7);
    Assert.Equal("#7", Native.Text(d + 80));
  }
}
