using System.Windows.Forms;

internal unsafe partial class Module1
{
    /// <summary>Moves the grid's selection to the next cell (or row), backwards on request; false
    /// when the move leaves the grid, which then keeps its selection.</summary>
    internal static bool DataValuesPageSelectNextCell(DataValuesPage* b, DataGridView grid, bool bNextRow, bool bBackwards)
    {
        int row, col;
        bool found = DataValuesPageGetNextCell(b, grid, &row, &col, bNextRow, bBackwards);
        if (found)
        {
            DataValuesPageSelectCell(b, grid, row, col);
        }
        return found;
    }
}
