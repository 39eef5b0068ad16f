using System;

namespace daldaTia.Work.Tools
{
	/// <summary>
    /// Method that raises the file transfer notifications.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">An <see cref="WFileTransferNotificationArgs">WFileTransferNotificationArgs</see> object containing the event data.</param> 
    public delegate void WFileTransferNotificationHandler(Object sender, WFileTransferNotificationArgs e);
}
