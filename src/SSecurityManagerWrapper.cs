using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Seagull.Security;

/// <summary>
/// Answers from the security settings: a file named by the SECURITY_SETTINGS environment variable,
/// else Data/SecuritySettings.xml in the program's folder. Its root holds the EncryptLabelFormats and
/// AllowLoginOverride flags, EncryptionKey elements (Algorithm, Key in hex; the first is the one
/// formats are encrypted with) and Deny elements (Permission, Override: a login override grants it).
/// </summary>
internal static class SSecurityManagerWrapper
{
    private static XElement s_settings;

    private static XElement Settings
    {
        get
        {
            if (s_settings == null)
            {
                string path = Environment.GetEnvironmentVariable("SECURITY_SETTINGS");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "SecuritySettings.xml");
                }
                s_settings = XElement.Load(path);
            }
            return s_settings;
        }
    }

    private static bool Flag(XElement e, string name) => (bool?)e.Attribute(name) ?? false;

    private static byte[] Hex(string s) => Enumerable.Range(0, s.Length / 2).Select(i => Convert.ToByte(s.Substring(i * 2, 2), 16)).ToArray();

    public static bool EncryptLabelFormats() => Flag(Settings, "EncryptLabelFormats");

    public static ReadOnlyCollection<EncryptionKey> FormatEncryptionKeys()
    {
        return Settings.Elements("EncryptionKey").Select(k => new EncryptionKey((int)k.Attribute("Algorithm"), Hex((string)k.Attribute("Key")))).ToList().AsReadOnly();
    }

    public static bool AllowLoginOverride() => Flag(Settings, "AllowLoginOverride");

    public static EncryptionKey EncryptionKey() => FormatEncryptionKeys().FirstOrDefault();

    /// <summary>Granted unless denied; a denied one the user may still gain by a login override.</summary>
    public static bool HasPotentialPermission(SSecurityCenterSupport.SecurityPermission permission, bool bIgnoreLoginOverride)
    {
        XElement deny = Settings.Elements("Deny").FirstOrDefault(d => (string)d.Attribute("Permission") == permission.ToString());
        return deny == null || (!bIgnoreLoginOverride && AllowLoginOverride() && Flag(deny, "Override"));
    }

    /// <summary>Reads the settings again.</summary>
    public static void RefreshEditionInformation()
    {
        s_settings = null;
        _ = Settings;
    }

    /// <summary>Lets the settings go; the next query reads them again.</summary>
    public static void Cleanup()
    {
        s_settings = null;
    }
}
