using System;
using System.Runtime.InteropServices;
/// <summary>
/// The data navigator window: a hosted DataNavigationStrip. Record changes reach GoToRecord
/// through the proxy; the proxy must be detached before the native navigator is destroyed.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 112)]
internal unsafe struct BTWinFormsDataNavigator
{
    // Nested Types
    public class delegate_proxy_type
    {
        private unsafe BTWinFormsDataNavigator* m_p_native_target;

        // Constructors
        public unsafe delegate_proxy_type(BTWinFormsDataNavigator* pNativeTarget)
        {
            m_p_native_target = pNativeTarget;
        }

        public unsafe void detach()
        {
            m_p_native_target = null;
        }

        public unsafe void DataNavigationStrip_RecordChanged(object arg0, int arg1)
        {
            if (m_p_native_target == null)
            {
                throw new ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
            }
            Module1.GoToRecord(arg1);
        }

        public unsafe void DataNavigationStrip_ConnectedChanged(object arg0, EventArgs arg1)
        {
            if (m_p_native_target == null)
            {
                throw new ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
            }
        }
    }
}
