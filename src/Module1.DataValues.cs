using System.Windows.Forms;

internal unsafe partial class Module1
{
    internal static bool ddo(DataValuesPage* b, DataGridView grid, bool bNextRow, bool bBackwards) => throw new System.NotImplementedException();
}
