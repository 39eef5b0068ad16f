/*
 * Event delegate for a cancelled checkin-path step, passing WorkSiteAddinCommandEventArgs; hidden
 * from COM.
 */
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(false)]
    public delegate void CommandPostGetFileCheckinPathOnCancelCallbackHandler(object sender, WorkSiteAddinCommandEventArgs e);
}
