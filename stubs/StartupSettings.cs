// Stand-in: the maker's help and culture utilities, MFC's module state, and the database upgrade
// advisor.
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;

[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct SDbUpgradeAdvisorHelper { }
/// <summary>AFX_MODULE_STATE: +4 the application (CWinApp*).</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct AFX_MODULE_STATE { }

internal unsafe partial class Module1
{
    /// <summary>The trace flags the program was started with.</summary>
    internal static uint csn;

    private static AFX_MODULE_STATE* s_moduleState;

    internal static AFX_MODULE_STATE* AfxGetModuleState()
    {
        if (s_moduleState == null)
        {
            s_moduleState = (AFX_MODULE_STATE*)@new(16u);
            *(int*)((byte*)s_moduleState + 4) = (int)@new(64u);
        }
        return s_moduleState;
    }
}

namespace BarTender.Managed
{
    public static class HelpUtility
    {
        public static string HelpPath { get; private set; }

        public static void InitializeHelpPath(string helpPath)
        {
            HelpPath = helpPath;
        }
    }
}
namespace Seagull.Drawing.Scanning
{
    public static class HelpUtility
    {
        public static string HelpPath { get; private set; }

        public static void InitializeHelpPath(string helpPath)
        {
            HelpPath = helpPath;
        }
    }
}
namespace Seagull.Framework.Utility
{
    public static class CultureSupport
    {
        public static CultureInfo Culture { get; private set; }

        /// <summary>Takes the user's culture and makes it every new thread's culture too.</summary>
        public static void SetCultureInformation()
        {
            Culture = Thread.CurrentThread.CurrentCulture;
            CultureInfo.DefaultThreadCurrentCulture = Culture;
            CultureInfo.DefaultThreadCurrentUICulture = Thread.CurrentThread.CurrentUICulture;
        }
    }
}
namespace Seagull.BtSystem
{
    /// <summary>The system database's schema version against the one this program needs.</summary>
    public static class SDbUpgradeAdvisor
    {
        public const int RequiredVersion = 3;

        public static int DatabaseVersion { get; set; } = RequiredVersion;

        public static bool IsUpgradeRequired() => DatabaseVersion < RequiredVersion;
    }
}
