/*
 * Event delegate for the BeforePrintDialog notice, plain EventArgs, not COM-visible.
 */
using System;
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(false)]
	public delegate void BeforePrintDialogHandler(object sender, EventArgs e);
}
