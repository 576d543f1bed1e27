/*
 * Drives data values page 382: the source combo, the read-only check box, the grid and the list
 * source mirage at offset 532. Each test builds the page in a shown form, runs the data exchange
 * to obtain the grid, then calls the page's handlers directly and processes queued messages with
 * Application.DoEvents before checking grid state, focus and the flag bytes.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public unsafe class DataValuesPageTests
{
  /// <summary>Page 382 in a shown window after the exchange, three rows typed into the grid.</summary>
  private static DataValuesPage* NewPage(out DataGridView grid)
  {
    Form form = Native.ShownForm();
    // Only id 382 creates this page; 381 returns null.
    var page = (DataValuesPage*)Module1.CreateDotNetPage(382);
    form.Controls.Add(Module1.ControlOf((CWnd*)page));
    // The exchange block holds the page pointer at offset 4, and the exchange places the grid's
    // site pointer at offset 528.
    byte* dx = Native.Block(12);
    *(int*)(dx + 4) = (int)page;
    Module1.DataValuesDoDataExchange(page, (CDataExchange*)dx);
    grid = (DataGridView)Module1.GetControlFromSite((CWinFormsControlSite*)*(int*)((byte*)page + 528));
    grid.Rows.Add("a", "1");
    grid.Rows.Add("b", "2");
    grid.Rows.Add("c", "3");
    Application.DoEvents();
    return page;
  }

  private static Control At(DataValuesPage* page, int offset) => Module1.ControlFromHandle((HWND__*)*(int*)((byte*)page + offset));

  private static int Key(DataValuesPage* page, int key)
  {
    byte* msg = Native.Block(28);
    *(int*)(msg + 4) = 256;
    *(int*)(msg + 8) = key;
    return Module1.DataValuesPreTranslateMessage(page, (tagMSG*)msg);
  }

  private static void Select(DataValuesPage* page, DataGridView grid, int row, int col)
  {
    Module1.DataValuesPageSelectCell(page, grid, row, col);
    Application.DoEvents();
  }

  [Fact]
  public void SourceSwitchAndReadOnlyToggleRestyleTheGrid()
  {
    Assert.True(Module1.CreateDotNetPage(381) == null);
    DataValuesPage* page = NewPage(out DataGridView grid);
    byte* p = (byte*)page;
    // The combo and check box handles sit at offsets 224 and 380; the grid's Tag keeps its
    // original colours.
    ComboBox combo = Assert.IsType<ComboBox>(At(page, 224));
    CheckBox check = Assert.IsType<CheckBox>(At(page, 380));
    Assert.Equal(2, grid.ColumnCount);
    var mirage = (SListSourceMirage*)*(int*)(p + 532);
    Color[] tag = (Color[])grid.Tag;

    // Index 1 selects the database source: the grid is disabled, read-only and shaded ButtonFace,
    // and a script data source is created.
    combo.SelectedIndex = 1;
    Module1.DataValuesUpdateSource(page);
    ScriptDs* ds = Module1.ListSourceMirageGetScriptDs(mirage);
    Assert.True(!grid.Enabled && grid.ReadOnly && ds != null);
    Assert.Equal((int)ListItemData.ListSource.Database, *(int*)mirage);
    // The database source also sets byte 589 and the int at 584 to 1, hides the check box and
    // shows the control at offset 444.
    Assert.True(p[589] == 1 && *(int*)(p + 584) == 1);
    Assert.True(!check.Visible && Module1.ControlOf((CWnd*)*(int*)(p + 444)).Visible);
    Assert.Equal(SystemColors.ButtonFace, grid.DefaultCellStyle.BackColor);

    combo.SelectedIndex = 0;
    Module1.DataValuesUpdateSource(page);
    // Back on the manual source the grid is editable, byte 589 is 0, byte 536 is 1 and the
    // selection is cleared.
    Assert.True(grid.Enabled && !grid.ReadOnly && !grid.Columns[1].ReadOnly && p[589] == 0 && p[536] == 1);
    Assert.Equal((int)ListItemData.ListSource.Manual, *(int*)mirage);
    Assert.Empty(grid.SelectedCells);
    combo.SelectedIndex = 1;
    Module1.DataValuesUpdateSource(page);
    // Switching back to the database reuses the same script data source.
    Assert.True(Module1.ListSourceMirageGetScriptDs(mirage) == ds);

    combo.SelectedIndex = 0;
    Module1.DataValuesUpdateSource(page);
    // OnClick is invoked through reflection so that the check box toggles itself before the page
    // handles the click.
    typeof(CheckBox).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(check, new object[] { System.EventArgs.Empty });
    Module1.DataValuesOnCheckBoxClicked(page);
    Assert.True(check.Checked && grid.Columns[1].ReadOnly && p[589] == 1 && p[536] == 0);
    // Only the value column becomes read-only and shaded; the first column keeps the original
    // colour from the Tag.
    Assert.Equal(SystemColors.ButtonFace, grid.Columns[1].DefaultCellStyle.BackColor);
    Assert.Equal(tag[0], grid.Columns[0].DefaultCellStyle.BackColor);
    // A second call alone unchecks the box and restores column 1 to editable with its original
    // colour, byte 589 to 0 and byte 536 to 1.
    Module1.DataValuesOnCheckBoxClicked(page);
    Assert.True(!check.Checked && !grid.Columns[1].ReadOnly && p[589] == 0 && p[536] == 1);
    Assert.Equal(tag[0], grid.Columns[1].DefaultCellStyle.BackColor);
  }

  [Fact]
  public void TimerArmedAtInitFocusesTheGridOnce()
  {
    DataValuesPage* page = NewPage(out DataGridView grid);
    // Timers are keyed by the window handle at offset 32 and the page address.
    var key = System.Tuple.Create(*(int*)((byte*)page + 32), (ulong)page);
    Assert.Equal(1, Module1.DataValuesOnInitDialog(page));
    // Initialisation arms a timer with value 100.
    Assert.Equal(100u, Module1.Timers[key]);
    // A timer whose id is not the page address is ignored; only the matching id stops the timer
    // and focuses the grid.
    Module1.DataValuesOnTimer(page, (uint)page + 1);
    Assert.True(Module1.Timers.ContainsKey(key) && !grid.Focused);
    Module1.DataValuesOnTimer(page, (uint)page);
    Application.DoEvents();
    Assert.True(!Module1.Timers.ContainsKey(key) && grid.Focused);
  }

  [Fact]
  public void TabAndEnterWalkTheGrid()
  {
    DataValuesPage* page = NewPage(out DataGridView grid);
    Select(page, grid, 0, 0);
    Assert.Equal(1, Key(page, 9));
    // CurrentCellAddress is (column, row): Tab from (0, 0) moves to (1, 0), and the next Tab wraps
    // to the next row.
    Assert.Equal(new Point(1, 0), grid.CurrentCellAddress);
    Assert.Equal(1, Key(page, 9));
    Assert.Equal(new Point(0, 1), grid.CurrentCellAddress);
    // Enter moves down within the same column, from (0, 1) to (0, 2).
    Assert.Equal(1, Key(page, 13));
    Assert.Equal(new Point(0, 2), grid.CurrentCellAddress);

    int last = grid.Rows.Count - 1;
    Select(page, grid, last, 1);
    // On the last row Enter is not handled, while Tab is handled and moves focus out of the grid.
    Assert.Equal(0, Key(page, 13));
    Assert.Equal(1, Key(page, 9));
    Application.DoEvents();
    Assert.False(grid.ContainsFocus);

    Module1.DataValuesOnCheckBoxClicked(page);
    Select(page, grid, 0, 0);
    // With the value column read-only, Tab from (0, 0) skips it and goes to (0, 1).
    Assert.Equal(1, Key(page, 9));
    Assert.Equal(new Point(0, 1), grid.CurrentCellAddress);

    Module1.ControlOf(Module1.WndGetDlgItem((CWnd*)page, 601)).Focus();
    Application.DoEvents();
    // Tab from dialog item 601 enters the grid at (0, 0) and gives it focus.
    Assert.Equal(1, Key(page, 9));
    Assert.Equal(new Point(0, 0), grid.CurrentCellAddress);
    Assert.True(grid.Focused);
  }

  [Fact]
  public void ColumnZeroEditsMirrorIntoValuesOnlyWhileTheyFollowTheText()
  {
    DataValuesPage* page = NewPage(out DataGridView grid);
    Module1.DataValuesOnCheckBoxClicked(page);
    // Once the value column follows the text, each value is a copy of its text, so row 1 shows b.
    Assert.Equal("b", grid.Rows[1].Cells[1].Value);
    grid.Rows[1].Cells[0].Value = "X";
    Assert.Equal("X", grid.Rows[1].Cells[1].Value);
    grid.Rows[1].Cells[1].Value = "Y";
    // Mirroring runs only from column 0 to column 1; editing the value leaves the text unchanged.
    Assert.Equal("X", grid.Rows[1].Cells[0].Value);

    Module1.DataValuesOnCheckBoxClicked(page);
    grid.Rows[1].Cells[0].Value = "Z";
    // After the second click values stop following the text, so Z is not copied over Y.
    Assert.Equal("Y", grid.Rows[1].Cells[1].Value);
  }

  [Fact]
  public void SetListItemsReplacesTheDataSource()
  {
    DataValuesPage* page = NewPage(out DataGridView grid);
    var mirage = (SListSourceMirage*)*(int*)((byte*)page + 532);
    byte* items = Native.Block(16);
    byte* ds = Native.Block(16);
    ds[0] = 7;
    *(int*)(items + 4) = (int)ds;
    Module1.DataValuesPageSetListItems(page, (ListItemData*)items);
    byte* now = (byte*)Module1.ListSourceMirageGetScriptDs(mirage);
    // The mirage receives a new data source carrying the same content, here the first byte 7,
    // rather than the pointer that was passed in.
    Assert.True(now != null && now != ds && now[0] == 7);
  }
}
