/*
 * 152-byte native check-box struct with a managed proxy. The proxy forwards CheckedChanged events
 * to Module1.OnCheckBoxCheckedChanged for the native target it was built with.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Drawing;
using System.Resources;
[StructLayout(LayoutKind.Sequential, Size = 152)]
internal unsafe struct SDotNetCheckBox
{
    // Nested Types
    public class delegate_proxy_type
    {
        private unsafe SDotNetCheckBox* m_p_native_target;

        // Constructors
        public unsafe delegate_proxy_type(SDotNetCheckBox* pNativeTarget)
        {
            m_p_native_target = pNativeTarget;
        }

        public unsafe void detach()
        {
            // After detach, every further CheckedChangedEvent throws ArgumentNullException instead
            // of forwarding.
            m_p_native_target = null;
        }

        public unsafe void CheckedChangedEvent(object arg0, EventArgs arg1)
        {
            // The field is read once into a local, so the null check and the call use the same
            // pointer.
            SDotNetCheckBox* nativeTarget = m_p_native_target;
            if (nativeTarget != null)
            {
                Module1.OnCheckBoxCheckedChanged(nativeTarget, arg0, arg1);
            }
            else
            {
                throw new ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
            }
        }
    }
}
