/*
 * Event delegate whose payload is WorkSiteAddinCommandEventArgs wrapping the command; hidden from
 * COM.
 */
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(false)]
    public delegate void CommandOnRefreshCallbackHandler(object sender, WorkSiteAddinCommandEventArgs e);
}
