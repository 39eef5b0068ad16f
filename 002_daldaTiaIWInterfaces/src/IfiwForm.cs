/*
 * Base form contract: show with or without an owner and return a DialogResult, then close and
 * dispose.
 */
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    public interface IfiwForm
    {
        DialogResult ShowForm();
        DialogResult ShowForm(IWin32Window owner);
        void CloseForm();
        void DisposeForm();
    }
}
