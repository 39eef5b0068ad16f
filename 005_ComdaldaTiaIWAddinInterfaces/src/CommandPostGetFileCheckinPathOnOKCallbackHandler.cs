/*
 * Event delegate for an OK'd checkin-path step, passing WorkSiteAddinCommandEventArgs; hidden from
 * COM.
 */
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(false)]
	public delegate void CommandPostGetFileCheckinPathOnOKCallbackHandler(object sender, WorkSiteAddinCommandEventArgs e);
}
