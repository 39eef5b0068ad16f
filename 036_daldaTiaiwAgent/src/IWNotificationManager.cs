using daldaTia.iwObjects;
using daldaTia.Utilities;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// IWNotificationManager
    /// </summary>
    public interface IWNotificationManager
    {
        // commands
        void ClearAllNotifications();

        // show notification in message box
        void DisplayMessage(WServiceEventArgs e, out bool isFailure);
    }
}
