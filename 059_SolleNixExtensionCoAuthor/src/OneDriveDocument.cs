// A stored document co-authored in the user's OneDrive (online engine, through
// OneDriveInspector); OneDriveOnPremDocument overrides the engine's steps for SharePoint on
// premises. The item lives at "<OneDrive root>/imPortable/<database>/<user>/<name>".
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using daldaTia.Utilities;

namespace SolleNix.Extension.CoAuthor
{
    public class OneDriveDocument : CoauthorDocument, IfOneDriveDocument
    {
        public OneDriveDocument(IfIWorkDocument iwDoc) : base(iwDoc) { }

        public static Func<IfIWorkDocument, IfOneDriveDocument> CreateInstance { get; set; } = (iwDoc) => new OneDriveDocument(iwDoc);

        /// <summary>The local folder the sync client keeps in step with the online library.</summary>
        protected string OneDriveMountingPath { get; set; }

        public IfIWorkDocument WorkDocument { get { return _iwDoc; } }

        public bool SaveAsNewDocument { get; set; }

        /// <summary>A path made a web path: forward slashes, no doubled ones after the host.</summary>
        protected static string ValidateUrlPath(string path)
        {
            string url = path.Replace('\\', '/');
            int start = url.IndexOf("://", StringComparison.Ordinal);
            start = start < 0 ? 0 : start + 3;
            while (url.IndexOf("//", start, StringComparison.Ordinal) >= 0)
                url = url.Substring(0, start) + url.Substring(start).Replace("//", "/");
            return url;
        }

        public virtual string LocalCheckoutPath
        {
            get { return Path.Combine(OneDriveMountingPath ?? CoAuthorConfigure.OneDriveMountingPath(), Constants.Keyword.PortableRoot, WorkDocument.CoAuthorOneDriveCheckoutPath.Replace('\\', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar)); }
        }

        public virtual string OnlineCheckoutPath
        {
            get { return ValidateUrlPath(OneDriveInspector.GetRootWebUrl().TrimEnd('/') + "/" + OnlineCheckoutRelativePath); }
        }

        /// <summary>The item's path in the library, e.g. "imPortable/DB/me/Plan_12.docx".</summary>
        public virtual string OnlineCheckoutRelativePath
        {
            get { return ValidateUrlPath(Constants.Keyword.PortableRoot + "/" + WorkDocument.CoAuthorOneDriveCheckoutPath.TrimStart('\\', '/')); }
        }

        public string FileName { get { return Path.GetFileName(OnlineCheckoutRelativePath); } }

        public string FileNameWithoutExtension { get { return Path.GetFileNameWithoutExtension(OnlineCheckoutRelativePath); } }

        public virtual string ItemLink { get { return OneDriveInspector.GetItemLink(OnlineCheckoutRelativePath); } }

        public virtual string ItemPreviewLink { get { return ItemLink; } }

        public virtual bool Exists { get { return OneDriveInspector.FileItemExists(OnlineCheckoutRelativePath); } }

        public virtual OneDriveSharing[] Sharings { get { return OneDriveInspector.GetItemSharings(OnlineCheckoutRelativePath); } }

        public virtual bool Unshare() { return OneDriveInspector.UnshareItem(OnlineCheckoutRelativePath); }

        public virtual bool Share(OneDriveSharing sharing) { return OneDriveInspector.ShareItem(OnlineCheckoutRelativePath, sharing); }

        public virtual bool ShareToExternalUser(OneDriveSharing sharing, string message) { return Share(sharing); }

        public virtual bool UpdateShare(OneDriveSharing newSharing) { return RemoveShare(newSharing) && Share(newSharing); }

        public virtual bool RemoveShare(OneDriveSharing sharing) { return OneDriveInspector.RemoveItemShare(OnlineCheckoutRelativePath, sharing); }

        public virtual bool FileInUse { get { return OneDriveInspector.IsFileItemInuse(OnlineCheckoutRelativePath); } }

        public virtual bool Delete() { return OneDriveInspector.DeleteItem(OnlineCheckoutRelativePath); }

        public virtual void Open()
        {
            OfficeInspector inspector = OfficeInspectorFactory.GetAssociatedInspectorByFileExt(WorkDocument.FileExtension);
            if (inspector == null)
                IWorkProcess.StartWithFileName(ItemLink);
            else
                inspector.Open(OnlineCheckoutPath);
        }

        public virtual OneDriveFileVersion[] Versions { get { return OneDriveInspector.GetItemVersions(OnlineCheckoutRelativePath); } }

        public virtual OneDriveFileVersion[] GetVersionsFromFileName(string fileName) { return OneDriveInspector.GetItemVersions(fileName); }

        /// <summary>Downloads the online copy into a new temporary folder.</summary>
        public string Download()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return Download(Path.Combine(folder, FileName));
        }

        public virtual string Download(string downloadFileName)
        {
            return OneDriveInspector.DownloadFileItem(OnlineCheckoutRelativePath, downloadFileName) ? downloadFileName : null;
        }

        public virtual string PreviewDownload() { return Download(); }

        public virtual bool WaitUntilUploaded() { return OneDriveInspector.WaitUntilItemAvailable(OnlineCheckoutRelativePath); }

        public virtual bool Upload() { return OneDriveInspector.Upload(LocalCheckoutPath, OnlineCheckoutRelativePath); }

        public virtual void Checkout() { Checkout(string.Empty); }

        /// <summary>Checks the document out to the local sync folder and records the online address.</summary>
        public virtual void Checkout(string comments)
        {
            string checkoutPath = LocalCheckoutPath;
            Directory.CreateDirectory(Path.GetDirectoryName(checkoutPath));
            WorkDocument.CheckoutTo(checkoutPath, string.IsNullOrEmpty(comments) ? LocalizableResources.IDS_COAUTHORCHECKOUT_COMMENT : comments);
            if (Upload())
                WorkDocument.UpdateCheckoutPath(OnlineCheckoutPath);
        }

        public virtual bool CheckedoutShare(string comments)
        {
            try
            {
                Checkout(comments);
                return Exists;
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
                return false;
            }
        }

        /// <summary>Unlocks the document and removes the online copy.</summary>
        public virtual void Unlock()
        {
            WorkDocument.Unlock();
            if (Exists && !Delete())
                IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_DELETE_ONEDRIVEFILE.Replace("%1", OnlineCheckoutRelativePath), LocalizableResources.IDS_PRODUCT, "");
        }

        public void CopyLink() { Clipboard.SetText(ItemLink); }

        public void SendLink(OneDriveSharing sharing)
        {
            IWorkProcess.StartWithFileName("mailto:" + sharing.UserEmail + "?body=" + Uri.EscapeDataString(ItemLink));
        }

        #region notification e-mails
        public void CoAuthorTemplateNotifyOnStart(OneDriveSharing[] arrRecipients, string message)
        {
            IfCoAuthorStartTransformer t = CoAuthorStartTransformer.CreateInstance();
            t.CoAuthoringLink = ItemLink;
            t.PersonalMessage = message;
            Notify(TemplateStart, arrRecipients, t as IfIWorkEmailTransformer, WorkDocument);
        }

        public void CoAuthorTemplateNotifyOnFinish(OneDriveSharing[] arrRecipients, IfIWorkUser coauthorOwner, IfIWorkDocument iwNewDoc)
        {
            IfCoAuthorFinishTransformer t = CoAuthorFinishTransformer.CreateInstance();
            t.OriginalDocumentObject = WorkDocument;
            t.NewDocumentOjbect = iwNewDoc;
            if (t is IWorkEmailTransformer finish)
                finish.NewDocIwl = iwNewDoc?.DocumentLink?.Iwl;
            Notify(TemplateFinish, arrRecipients, t as IfIWorkEmailTransformer, WorkDocument, coauthorOwner);
        }

        public void CoAuthorTemplateNotifyOnCancel(OneDriveSharing[] arrRecipients, IfIWorkUser coauthorOwner)
        {
            Notify(TemplateCancel, arrRecipients, CoAuthorCancelTransformer.CreateInstance() as IfIWorkEmailTransformer, WorkDocument, coauthorOwner);
        }

        public void CoAuthorTemplateNotifyOnRequestAccess(OneDriveSharing[] sharings, string message)
        {
            IfCoAuthorRequestAccessTransformer t = CoAuthorRequestAccessTransformer.CreateInstance();
            t.PersonalMessage = message;
            Notify(TemplateRequestAccess, sharings, t as IfIWorkEmailTransformer, WorkDocument);
        }

        /// <summary>The e-mail template files, found through the caller's options.</summary>
        public const string TemplateStart = "CoAuthorStart.htm";
        public const string TemplateFinish = "CoAuthorFinish.htm";
        public const string TemplateCancel = "CoAuthorCancel.htm";
        public const string TemplateRequestAccess = "CoAuthorRequestAccess.htm";

        /// <summary>Fills the template for the recipients and hands it to the mail client.</summary>
        protected virtual void Notify(string template, OneDriveSharing[] recipients, IfIWorkEmailTransformer transformer, IfIWorkDocument doc, IfIWorkUser sender = null)
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => template);
            if (recipients == null || recipients.Length == 0 || transformer == null)
                return;
            transformer.DocumentObject = doc;
            transformer.SenderName = (sender ?? doc.CoAuthoringOwner)?.FullName;
            transformer.IWLLink = doc.DocumentLink?.Iwl;
            if (transformer is IfIWorkEmailTransformerWithRecipients withRecipients)
            {
                withRecipients.Editors = recipients.Where(r => !r.ReadOnly).Select(r => new RecepientInfo(r.UserDisplayName, r.UserEmail)).ToArray();
                withRecipients.Viewers = recipients.Where(r => r.ReadOnly).Select(r => new RecepientInfo(r.UserDisplayName, r.UserEmail)).ToArray();
            }
            string templateFile = IWorkConfigure.Options?.GetEmailTemplate(template);
            MapiInspector.NewEmailByTemplate(string.IsNullOrEmpty(templateFile) ? template : templateFile,
                recipients.Select(r => r.UserEmail).ToArray(), transformer, CoAuthorConfigure.IsReviewInOutlookEnabled());
            IWorkLogger.CallReturn();
        }
        #endregion
    }
}
