using System.Windows.Forms;
using Xunit;

// WinForms under Mono keeps one message queue per thread: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What the native half hands the module: native strings, CStrings and blocks.</summary>
internal static unsafe class Native
{
  public static char* Str(string text) => Module1.NewStringBlock(text);

  public static ATL.CStringT* CString(string text)
  {
    var s = (ATL.CStringT*)Module1.malloc(4);
    if (text != null)
    {
      Module1.StringAssign(s, Str(text));
    }
    return s;
  }

  public static string Text(void* s) => new string(Module1.SimpleStringGetString((ATL.CSimpleStringT*)s));

  public static byte* Block(uint size) => (byte*)Module1.@new(size);

  /// <summary>A shown form, as the program's main window.</summary>
  public static Form ShownForm()
  {
    Form form = new Form();
    form.Show();
    Application.DoEvents();
    return form;
  }
}
