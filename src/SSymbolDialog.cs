/*
 * Forwards the hosted form's FormClosed and VisibleChanged events, with their sender and
 * arguments, to Module1 handlers along with the native dialog they belong to.
 */
using System;
using System.Windows.Forms;
/// <summary>
/// Event sink for the symbol dialog's form. The proxy must be detached before the native dialog is
/// destroyed, so later events throw rather than reach freed memory.
/// </summary>
internal unsafe partial struct SSymbolDialog
{
    // Nested Types
    public class delegate_proxy_type
    {
        /// <summary>
        /// Set by the constructor and cleared only by detach; while it is null every handler
        /// throws.
        /// </summary>
        private unsafe SSymbolDialog* m_p_native_target;

        // Constructors
        public unsafe delegate_proxy_type(SSymbolDialog* pNativeTarget)
        {
            m_p_native_target = pNativeTarget;
        }

        /// <summary>
        /// Nothing sets the target again, so after this each later event throws instead of reaching
        /// the dialog.
        /// </summary>
        public unsafe void detach()
        {
            m_p_native_target = null;
        }

        public unsafe void FormClosed(object arg0, FormClosedEventArgs arg1)
        {
            // The field is read once, so the null check and the call use the same pointer.
            SSymbolDialog* nativeTarget = m_p_native_target;
            if (nativeTarget != null)
            {
                Module1.OnSymbolDialogClosed(nativeTarget, arg0, arg1);
            }
            else
            {
                // The exception goes back to whoever raised the event, and nothing is forwarded.
                throw new ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
            }
        }

        public unsafe void VisibleChanged(object arg0, EventArgs arg1)
        {
            SSymbolDialog* nativeTarget = m_p_native_target;
            if (nativeTarget != null)
            {
                Module1.OnSymbolDialogVisibleChanged(nativeTarget, arg0, arg1);
            }
            else
            {
                throw new ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
            }
        }
    }
}
