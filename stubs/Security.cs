// Stand-in: the maker's security library and the security center's native half.
using System.Runtime.InteropServices;

// +8 the key buffer handed out by the last SecurityCenterGetEncryptionKey.
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct SSecurityCenterSupport
{
    public enum EncryptionAlgorithm { None, TripleDes, Aes }
    public enum SecurityPermission { Open, Modify, Print, Export, Administer }
}

namespace Seagull.Security
{
    public class EncryptionKey
    {
        public EncryptionKey(int algorithm, byte[] key)
        {
            Algorithm = algorithm;
            Key = key;
        }

        public int Algorithm { get; }
        public byte[] Key { get; }
    }
}

internal unsafe partial class Module1
{
    /// <summary>The native half switches its module state before the query; nothing to switch here.</summary>
    internal static void egg()
    {
    }

    internal static void* AllocateMemory(uint size) => malloc(size);

    internal static void FreeMemory(void* p)
    {
        free(p);
    }
}
