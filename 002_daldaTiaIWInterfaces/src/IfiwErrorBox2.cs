/*
 * Error form like IfiwErrorBox that adds an overload taking an owner window.
 */
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    public interface IfiwErrorBox2 : IfiwForm
    {
        DialogResult ShowForm(string message, string details);
        DialogResult ShowForm(IWin32Window window, string message, string details);
    }
}
