internal unsafe partial class Module1
{
    internal static void EnsureLocationManager(SLocationManager* b) => throw new System.NotImplementedException();
    internal static void EnsureLocationSetup(SLocationManager* b) => throw new System.NotImplementedException();
}
