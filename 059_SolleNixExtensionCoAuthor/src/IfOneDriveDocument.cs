/*
 * Contract for a document co-authored online that links a local checkout path with an online
 * location. It gathers the operations on such a document: sharing, download and upload, check-out,
 * unlock, version listing, links, and notices sent to recipients at the start, finish or cancel of
 * co-authoring. IfOneDriveOnPremDocument extends it without adding members, so it only marks
 * on-premises documents.
 */
using daldaTia.Utilities;
namespace SolleNix.Extension.CoAuthor
{
    public interface IfOneDriveDocument
    {
        IfIWorkDocument WorkDocument { get; }
        string LocalCheckoutPath { get; }
        string OnlineCheckoutPath { get; }
        string OnlineCheckoutRelativePath { get; }
        bool Exists { get; }
        string FileName { get; }
        string FileNameWithoutExtension { get; }
        OneDriveSharing[] Sharings { get; }

        bool Unshare();
        bool Share(OneDriveSharing sharing);

        bool FileInUse { get; }

        bool Delete();
        void Open();

        /// <summary>
        /// All three template notices take the recipients as an array; finish also receives the
        /// owner and the new work document.
        /// </summary>
        void CoAuthorTemplateNotifyOnStart(OneDriveSharing[] arrRecipients, string message);
        void CoAuthorTemplateNotifyOnFinish(OneDriveSharing[] arrRecipients, IfIWorkUser coauthorOwner, IfIWorkDocument iwNewDoc);
        void CoAuthorTemplateNotifyOnCancel(OneDriveSharing[] arrRecipients, IfIWorkUser coauthorOwner);

        OneDriveFileVersion[] Versions { get; }

        string Download();
        string Download(string downloadFileName);
        bool WaitUntilUploaded();
        void CopyLink();
        void SendLink(OneDriveSharing sharing);
        bool Upload();
        void Checkout();
        void Checkout(string comments);
        void Unlock();
        bool UpdateShare(OneDriveSharing newSharing);
        bool RemoveShare(OneDriveSharing sharing);
        string PreviewDownload();
        void CoAuthorTemplateNotifyOnRequestAccess(OneDriveSharing[] sharings, string message);
        bool CheckedoutShare(string comments);
        OneDriveFileVersion[] GetVersionsFromFileName(string fileName);

        string ItemLink { get; }

        bool ShareToExternalUser(OneDriveSharing sharing, string message);

        string ItemPreviewLink { get; }

        bool SaveAsNewDocument { get; set; }
    }
}

namespace SolleNix.Extension.CoAuthor
{
    /// <summary>A document co-authored in SharePoint on premises.</summary>
    public interface IfOneDriveOnPremDocument : IfOneDriveDocument
    {
    }
}
