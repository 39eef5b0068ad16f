/*
 * Declares a message box form with three buttons whose visibility and text can only be set, and
 * ShowForm overloads that all take text and a caption and return a DialogResult.
 */
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    public interface IfiwMessageBox : IfiwForm
    {
        bool Button1Visible { set; }
        string Button1Text { set; }

        bool Button2Visible { set; }
        string Button2Text { set; }

        bool Button3Visible { set; }
        string Button3Text { set; }

        DialogResult ShowForm(string text, string caption);

        DialogResult ShowForm(string text, string caption, MessageBoxButtons buttons);

        DialogResult ShowForm(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);

        /// <summary>
        /// This is the only overload that takes an owner window, and it has no default-button
        /// parameter; the overload below has a default button but no owner.
        /// </summary>
        DialogResult ShowForm(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);

        DialogResult ShowForm(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton);

    }
}
