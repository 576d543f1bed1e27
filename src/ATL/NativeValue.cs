/*
 * Four-byte struct with two static helpers that forward to Module1: CopyFrom hands both pointers
 * to CopyNativeValue, and Release hands its pointer to ReleaseNativeValue.
 */
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Resources;
namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct NativeValue
    {
        // Methods
        [SpecialName]
        public static unsafe void CopyFrom(NativeValue* b, NativeValue* e)
        {
            Module1.CopyNativeValue(b, e);
        }

        [SpecialName]
        public static unsafe void Release(NativeValue* b)
        {
            Module1.ReleaseNativeValue(b);
        }
    }
}
