using System.Collections.ObjectModel;
using Seagull.Security;

internal static class SSecurityManagerWrapper
{
    public static bool EncryptLabelFormats() => throw new System.NotImplementedException();
    public static ReadOnlyCollection<EncryptionKey> FormatEncryptionKeys() => throw new System.NotImplementedException();
    public static bool AllowLoginOverride() => throw new System.NotImplementedException();
    public static EncryptionKey EncryptionKey() => throw new System.NotImplementedException();
    public static bool HasPotentialPermission(SSecurityCenterSupport.SecurityPermission permission, bool bIgnoreLoginOverride) => throw new System.NotImplementedException();
    public static void RefreshEditionInformation() => throw new System.NotImplementedException();
    public static void Cleanup() => throw new System.NotImplementedException();
}
