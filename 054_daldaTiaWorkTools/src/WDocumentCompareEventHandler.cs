/*
 * Declares the handler type behind the Word and PowerPoint compare and combine events.
 */
using System;

namespace daldaTia.Work.Tools
{
	public delegate void WDocumentCompareEventHandler (Object sender, WDocumentCompareEventArgs e);
}
