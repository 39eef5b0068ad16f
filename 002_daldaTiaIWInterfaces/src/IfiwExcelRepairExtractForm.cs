/*
 * Standalone form shown through ShowDialog, which returns a DialogResult; unlike most forms here,
 * it does not extend IfiwForm.
 */
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    public interface IfiwExcelRepairExtractForm
    {
        DialogResult ShowDialog();
    }
}
