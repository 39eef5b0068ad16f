/*
 * Event delegate for closing a document's sources, plain EventArgs, not COM-visible.
 */
using System;
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(false)]
	public delegate void DocumentCloseSourcesHandler(object sender, EventArgs e);
}
