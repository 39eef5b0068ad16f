/*
 * Declares host events raised before and after document uploads and downloads, and when a
 * document's profile changes.
 */
namespace daldaTia.Work.Tools
{
	public interface IPlugInHostNotifications
	{
		event WFileTransferNotificationHandler Document_BeforeUpload;
		event WFileTransferNotificationHandler Document_AfterUpload;
		event WFileTransferNotificationHandler Document_BeforeDownload;
		event WFileTransferNotificationHandler Document_AfterDownload;
		event WNotificationHandler Document_ProfileChanged;
	}
}
