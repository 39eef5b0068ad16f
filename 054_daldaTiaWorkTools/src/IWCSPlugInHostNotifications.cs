/*
 * Declares a single event raised before an e-mail upload.
 */
namespace daldaTia.Work.Tools
{
	public interface IWCSPlugInHostNotifications
	{
		event WEMailUploadNotificationHandler OnBeforeEMailUpload;
	}
}
