using System;
/// <summary>
/// Event sink for the location manager's setting changes. The proxy must be detached before the
/// native manager is destroyed, so later events throw rather than reach freed memory.
/// </summary>
internal unsafe partial struct SLocationManager
{
    // Nested Types
    public class delegate_proxy_type
    {
        private unsafe SLocationManager* m_p_native_target;

        // Constructors
        public unsafe delegate_proxy_type(SLocationManager* pNativeTarget)
        {
            m_p_native_target = pNativeTarget;
        }

        public unsafe void detach()
        {
            m_p_native_target = null;
        }

        public unsafe void SettingChanged(object arg0, int arg1)
        {
            SLocationManager* nativeTarget = m_p_native_target;
            if (nativeTarget != null)
            {
                Module1.SLocationManagerOnSettingChanged(nativeTarget, arg1);
            }
            else
            {
                throw new ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
            }
        }
    }
}
