using System.Windows.Forms;

namespace iwForms
{
    /// <summary>
    /// A menu item of the forms library for one choice of several (such as a sort order): the
    /// chooser sets its text, tag and checked state, which a menu item already shows.
    /// </summary>
    public class ToolStripRadioButtonMenuItem : ToolStripMenuItem
    {
    }
}
