/*
 * Event delegate before the checkin-path step, passing WorkSiteAddinCommandEventArgs; hidden from
 * COM.
 */
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(false)]
	public delegate void CommandPreGetFileCheckinPathCallbackHandler(object sender, WorkSiteAddinCommandEventArgs e);
}
