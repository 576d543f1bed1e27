// Stand-in: the maker's security library and the security center's native half.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct SSecurityCenterSupport
{
    public enum EncryptionAlgorithm { }
    public enum SecurityPermission { }
}

namespace Seagull.Security
{
    public class EncryptionKey
    {
        public int Algorithm => throw new System.NotImplementedException();
        public byte[] Key => throw new System.NotImplementedException();
    }
}

internal unsafe partial class Module1
{
    internal static void egg() => throw new System.NotImplementedException();
    internal static void* eps(uint size) => throw new System.NotImplementedException();
    internal static void epz(void* p) => throw new System.NotImplementedException();
}
