using System;

namespace daldaTia.Work.Tools
{

	/// <summary>
	/// Method that handles the generic notification.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A <see cref="WNotificationArgs">WNotificationArgs</see> object containing the event data.</param>
	public delegate void WNotificationHandler(Object sender, WNotificationArgs e);
}
