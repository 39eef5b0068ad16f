/*
 * Declares an event handler that takes a sender and e-mail event arguments.
 */
using System;

namespace daldaTia.Work.Tools
{
	public delegate void WEmailEventHandler (Object sender, WEmailEventArgs e);
}
