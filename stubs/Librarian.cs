// Stand-in: the location settings and library (repository) client of the maker's librarian, the
// library server behind it, and their native half.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Seagull.Librarian;
using Seagull.Librarian.Xml;

[StructLayout(LayoutKind.Sequential, Size = 48)] internal struct BTLocationManager { }
// +4 the delegate map, +0xc the LocationManager, +0x10 the LocationSetup, +0x14 the application name.
[StructLayout(LayoutKind.Sequential, Size = 24)] internal unsafe partial struct SLocationManager { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct SLocationHandler { }
// +40 the selected files (CString slots), +44 their count, +56 the filter, +80 the title,
// +120 the flag the filter clears.
[StructLayout(LayoutKind.Sequential, Size = 124)] internal struct SRepositoryFileDialog { }
internal struct SRepositorySupport
{
    public enum PathType { Local, Library }
}

namespace Seagull.Librarian
{
    /// <summary>The program's session with the library server.</summary>
    public class RepositoryClientSupport : IDisposable
    {
        private LibraryServer m_server;
        private readonly Dictionary<string, int> m_known;
        private bool m_promptForCheckIn;

        /// <summary>Connects, learning the revisions the library holds now.</summary>
        public RepositoryClientSupport(LibraryServer server)
        {
            m_server = server;
            m_known = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, List<bool>> entry in server.Revisions)
            {
                m_known[entry.Key] = entry.Value.Count;
            }
        }

        internal string Root => Server.Root;

        private LibraryServer Server => m_server ?? throw new ObjectDisposedException(nameof(RepositoryClientSupport));

        public bool IsPromptForCheckInEnabled() => m_promptForCheckIn;

        public void SetPromptForCheckInEnabled(bool enabled)
        {
            m_promptForCheckIn = enabled;
        }

        /// <summary>A revision checked in since connecting; published tells whether the newest is.</summary>
        public bool HasNewerRevision(string path, out bool published)
        {
            published = true;
            if (!Server.Revisions.TryGetValue(path, out List<bool> revisions))
            {
                return false;
            }
            m_known.TryGetValue(path, out int known);
            if (revisions.Count <= known)
            {
                return false;
            }
            published = revisions[revisions.Count - 1];
            return true;
        }

        public bool DraftExists(string path) => Server.Drafts.Contains(path);

        public void Dispose()
        {
            m_server = null;
        }
    }
}
namespace Seagull.Librarian.Xml
{
    /// <summary>The library server: under its root, revisions (their published flags) and drafts per path.</summary>
    public class LibraryServer
    {
        public readonly string Root;
        internal readonly Dictionary<string, List<bool>> Revisions = new Dictionary<string, List<bool>>(StringComparer.OrdinalIgnoreCase);
        internal readonly HashSet<string> Drafts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public LibraryServer(string root)
        {
            Root = root;
        }

        /// <summary>A user saves: a draft, or a new revision checked in published or not.</summary>
        public void Store(string path, bool draft, bool published)
        {
            if (draft)
            {
                Drafts.Add(path);
                return;
            }
            Drafts.Remove(path);
            if (!Revisions.TryGetValue(path, out List<bool> revisions))
            {
                Revisions[path] = revisions = new List<bool>();
            }
            revisions.Add(published);
        }
    }
}
namespace Seagull.Librarian.LocationSetup
{
    public interface ILocationStrategy { }

    /// <summary>The locations set away from their defaults, per application.</summary>
    public class LocationManager
    {
        private readonly Dictionary<string, string> m_locations = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private static string Key(string applicationName, string locationName) => applicationName + "\\" + locationName;

        /// <summary>The user sets a location elsewhere.</summary>
        public void SetLocation(string applicationName, string locationName, string path)
        {
            m_locations[Key(applicationName, locationName)] = path;
        }

        public bool IsDefault(string applicationName, string locationName) => !m_locations.ContainsKey(Key(applicationName, locationName));

        public void ResetToDefault(string applicationName, string locationName)
        {
            m_locations.Remove(Key(applicationName, locationName));
        }
    }

    /// <summary>The setup dialog: one line per location added.</summary>
    public class LocationSetup
    {
        private readonly List<string> m_lines = new List<string>();

        public bool Show(IntPtr parent)
        {
            Form form = new Form();
            ListBox list = new ListBox { Dock = DockStyle.Fill };
            list.Items.AddRange(m_lines.ToArray());
            form.Controls.Add(list);
            form.Show(Control.FromHandle(parent));
            return form.Visible;
        }

        public void AddSetupLocation(string applicationName, string locationName, int settingId, string description, ILocationStrategy strategy)
        {
            m_lines.Add(applicationName + "\\" + locationName + (description == null ? "" : " " + description));
        }
    }
}

internal unsafe partial class Module1
{
    /// <summary>The native half reloads its locations after setting 7 changes; here it counts.</summary>
    internal static int s_locationReloads;

    internal static void dau()
    {
        s_locationReloads++;
    }

    /// <summary>The program's client support: set when it connects to a library, else null.</summary>
    internal static RepositoryClientSupport s_repositoryClientSupport;

    internal static RepositoryClientSupport GetRepositoryClientSupport() => s_repositoryClientSupport;

    /// <summary>A library path lies under the connected library's root.</summary>
    internal static SRepositorySupport.PathType RepositoryGetPathType(char* path)
    {
        RepositoryClientSupport support = GetRepositoryClientSupport();
        bool library = support != null && new string(path).StartsWith(support.Root, StringComparison.OrdinalIgnoreCase);
        return library ? SRepositorySupport.PathType.Library : SRepositorySupport.PathType.Local;
    }
}
