using System;

namespace daldaTia.Work.Tools
{
	/// <summary>
	/// Method that handles Office events.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A <see cref="WOfficeEventArgs">WOfficeEventArgs</see> object containing the event data.</param>
	public delegate void WOfficeEventHandler(Object sender, WOfficeEventArgs e);
}
