/*
 * Declares the generic event handler that takes a sender and WEventArgs.
 */
using System;

namespace daldaTia.Work.Tools
{
	public delegate void WEventHandler (Object sender, WEventArgs e);
}
