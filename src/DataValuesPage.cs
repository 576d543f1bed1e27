using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
/// <summary>
/// The data-values property page. The grid's CellValueChanged reaches the page through the
/// proxy; the proxy must be detached before the native page is destroyed.
/// Layout: +0 the CPropertyPage (window at +32), +192 the source SComboBox, +348 the read-only
/// SCheckBox, +444 the CWnd* shown for a database source, +448 the grid's CWnd (site at +528),
/// +532 the SListSourceMirage*, +536 the DataValuesMirage, +576 the grid's delegate map (GC
/// handle at +580), +584 the cached source selection, +589 values follow the text, +597 forces
/// a source update.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 600)]
internal unsafe struct DataValuesPage
{
    // Nested Types
    public enum EReadReason
    {
        SourceChanged,
        ReadOnly,
        Editable
    }

    public class delegate_proxy_type
    {
        private unsafe DataValuesPage* m_p_native_target;

        // Constructors
        public unsafe delegate_proxy_type(DataValuesPage* pNativeTarget)
        {
            m_p_native_target = pNativeTarget;
        }

        public unsafe void detach()
        {
            m_p_native_target = null;
        }

        public unsafe void CellValueChanged(object arg0, DataGridViewCellEventArgs arg1)
        {
            DataValuesPage* nativeTarget = m_p_native_target;
            if (nativeTarget != null)
            {
                Module1.DataValuesPageCellValueChanged(nativeTarget, arg0, arg1);
            }
            else
            {
                throw new ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
            }
        }
    }
}
