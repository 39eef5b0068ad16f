/*
 * Event delegate for the ApplicationMenuPreChange notice, plain EventArgs, hidden from COM.
 */
using System;
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(false)]
	public delegate void ApplicationMenuPreChangeCallbackHandler(object sender, EventArgs e);
}
