/*
 * Declares an event handler that takes a sender and form event arguments.
 */
using System;

namespace daldaTia.Work.Tools
{
	public delegate void WFormEventHandler(Object sender, WFormEventArgs e);
}
