/*
 * Declares the handler type of OnBeforeEMailUpload, which receives a sender and upload arguments.
 */
using System;

namespace daldaTia.Work.Tools
{
	public delegate void WEMailUploadNotificationHandler ( Object sender , WEMailUploadNotificationArgs e );
}
