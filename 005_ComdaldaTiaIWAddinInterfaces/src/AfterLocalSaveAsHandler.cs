/*
 * Event delegate carrying plain EventArgs, kept out of COM by ComVisible(false).
 */
using System;
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(false)]
	public delegate void AfterLocalSaveAsHandler(object sender, EventArgs e);
}
