/*
 * Declares the offline sync form's window members (title, sizes, position, disposed state and
 * dialog result) so callers can place and query it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    public interface IfiwSyncOfflineForm : IfiwForm
    {
        string Text { get; set; }

        Size ClientSize { get; set; }
        Size Size { get; set; }

        Point Location { get; set; }

        bool IsDisposed { get; }

        DialogResult DialogResult { get; set; }
    }
}
