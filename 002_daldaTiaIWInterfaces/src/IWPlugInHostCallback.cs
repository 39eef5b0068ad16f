/*
 * Declares notification methods around document download and upload, one before and one after
 * each, taking the IWDocument, server name and file path. A fifth method covers a changed document
 * profile.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWPlugInHostCallback
    {
        void OnBeforeDocumentDownload(IWDocument wdoc, string serverName, string downloadFilePath);
        void OnAfterDocumentDownload(IWDocument wdoc, string serverName, string downloadFilePath);
        void OnBeforeDocumentUpload(IWDocument wdoc, string serverName, string uploadFilePath);
        void OnAfterDocumentUpload(IWDocument wdoc, string serverName, string uploadFilePath);

        void OnDocumentProfileChanged(IWDocument wdoc, string serverName);
    }
}
