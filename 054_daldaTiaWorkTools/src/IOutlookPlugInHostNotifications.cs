/*
 * Single event raised before an e-mail upload.
 */
namespace daldaTia.Work.Tools
{
    public interface IOutlookPlugInHostNotifications
    {
        event WEMailUploadNotificationHandler OnBeforeEMailUpload;
    }
}
