/*
 * Event delegate for the ApplicationMenuPostChange notice, plain EventArgs, hidden from COM.
 */
using System;
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(false)]
    public delegate void ApplicationMenuPostChangeCallbackHandler(object sender, EventArgs e);
}
