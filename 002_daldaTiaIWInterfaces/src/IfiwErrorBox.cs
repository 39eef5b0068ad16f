/*
 * Error form shown with a message and details, which returns the dialog result.
 */
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    public interface IfiwErrorBox : IfiwForm
    {
        DialogResult ShowForm(string message, string details);
    }
}
