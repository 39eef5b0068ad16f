using System;

namespace daldaTia.Work.Tools
{
	/// <summary>
    /// Method that handles the Send Attachment event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="WSendAttachmentEventArgs">WSendAttachmentEventArgs</see> object containing the event data.</param>
    public delegate void WSendAttachmentEventHandler(Object sender, WSendAttachmentEventArgs e);
}
