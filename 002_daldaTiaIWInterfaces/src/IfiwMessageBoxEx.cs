/*
 * Extends the message box with a settable caption and a checkbox whose checked state can also be
 * read back.
 */
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    public interface IfiwMessageBoxEx : IfiwMessageBox
    {
        string Caption { set; }
        bool CheckboxVisible { set; }
        string CheckboxText { set; }
        bool CheckboxChecked { get; set; }
    }
}
