// Stand-in: the location settings and library (repository) client of the maker's librarian, the
// library server behind it, and their native half.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 48)] internal struct BTLocationManager { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal unsafe partial struct SLocationManager { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct SLocationHandler { }
[StructLayout(LayoutKind.Sequential, Size = 124)] internal struct SRepositoryFileDialog { }
internal struct SRepositorySupport
{
    public enum PathType { }
}

namespace Seagull.Librarian
{
    public class RepositoryClientSupport : System.IDisposable
    {
        public bool IsPromptForCheckInEnabled() => throw new System.NotImplementedException();
        public void SetPromptForCheckInEnabled(bool enabled) => throw new System.NotImplementedException();
        public bool HasNewerRevision(string path, out bool published) => throw new System.NotImplementedException();
        public bool DraftExists(string path) => throw new System.NotImplementedException();
        public void Dispose() => throw new System.NotImplementedException();
    }
}
namespace Seagull.Librarian.Xml
{
    public class LibraryServer { }
}
namespace Seagull.Librarian.LocationSetup
{
    public interface ILocationStrategy { }
    public class LocationManager
    {
        public bool IsDefault(string applicationName, string locationName) => throw new System.NotImplementedException();
        public void ResetToDefault(string applicationName, string locationName) => throw new System.NotImplementedException();
    }
    public class LocationSetup
    {
        public bool Show(System.IntPtr parent) => throw new System.NotImplementedException();
        public void AddSetupLocation(string applicationName, string locationName, int settingId, string description, ILocationStrategy strategy) => throw new System.NotImplementedException();
    }
}

internal unsafe partial class Module1
{
    internal static void dau() => throw new System.NotImplementedException();
    internal static SRepositorySupport.PathType eek(char* path) => throw new System.NotImplementedException();
    internal static Seagull.Librarian.RepositoryClientSupport eeh() => throw new System.NotImplementedException();
}
