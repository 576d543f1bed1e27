using System.Windows.Forms;

internal unsafe partial class Module1
{
    internal static void EnsureLocationManager(SLocationManager* b) => throw new System.NotImplementedException();
    internal static void EnsureLocationSetup(SLocationManager* b) => throw new System.NotImplementedException();
    internal static bool ddo(DataValuesPage* b, DataGridView grid, bool bNextRow, bool bBackwards) => throw new System.NotImplementedException();
}
