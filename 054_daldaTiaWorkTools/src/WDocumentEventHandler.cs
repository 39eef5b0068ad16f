/*
 * Declares an event handler that takes a sender and document event arguments.
 */
using System;

namespace daldaTia.Work.Tools
{
	public delegate void WDocumentEventHandler(Object sender, WDocumentEventArgs e);
}
