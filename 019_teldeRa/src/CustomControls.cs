// The project's own layout controls of the filing locations dialog:
// plain WinForms controls under the names the dialog's layout code creates.
using System.ComponentModel;
using System.Windows.Forms;

namespace teldeRa
{
    /// <summary>A placeholder that keeps the place in the layout of a control the derived dialog
    /// puts there.</summary>
    public class DummyControl : UserControl
    {
    }

    public class CustomPanel : Panel
    {
    }

    public class CustomListView : ListView
    {
    }

    public class CustomTableLayoutPanel : TableLayoutPanel
    {
        /// <summary>Designer form: the panel joins the form's component container.</summary>
        public CustomTableLayoutPanel(IContainer container)
        {
            container.Add(this);
        }
    }
}
