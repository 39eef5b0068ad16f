using System;

namespace daldaTia.Work.Tools
{
	/// <summary>
	/// Method that handles the Office notification.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A <see cref="WOfficeNotificationArgs">WOfficeNotificationArgs</see> object containing the event data.</param>
	public delegate void WOfficeNotificationHandler(Object sender, WOfficeNotificationArgs e);
}
