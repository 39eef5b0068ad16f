/*
 * Event delegate raised around a local save-as, plain EventArgs, not COM-visible.
 */
using System;
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(false)]
	public delegate void BeforeLocalSaveAsHandler(object sender, EventArgs e);
}
