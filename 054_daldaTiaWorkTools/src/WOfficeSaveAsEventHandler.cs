using System;

namespace daldaTia.Work.Tools
{
	/// <summary>
	/// Method that handles the Office SaveAs event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A <see cref="WOfficeSaveAsEventArgs">WOfficeSaveAsEventArgs</see> object containing the event data.</param>
	public delegate void WOfficeSaveAsEventHandler(Object sender, WOfficeSaveAsEventArgs e);
}
