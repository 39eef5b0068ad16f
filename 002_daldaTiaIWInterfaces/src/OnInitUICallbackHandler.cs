/*
 * Declares a non-COM-visible callback that receives a sender and WCommandCallbackEventArgs.
 */
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(false)]
    public delegate void OnInitUICallbackHandler(object sender, WCommandCallbackEventArgs e);
}
