using daldaTia.Utilities;
using System;
using System.Linq;
using System.IO;
using System.Reflection;

namespace SolleNix.Extension.CoAuthor
{
   /// <summary>
   /// Co-authoring document kept in an on-premises sync folder. Local files live under
   /// "&lt;mounting path&gt;\imPortable\..." and online items under "&lt;root web
   /// url&gt;/imPortable/...". After checkout, WorkDocument.CheckedoutPath holds the online URL,
   /// and several members below choose their lookup based on that.
   /// </summary>
   public class OneDriveOnPremDocument : OneDriveDocument , IfOneDriveOnPremDocument
   {
        #region Constructors
        /// -----------------------------------------------------------------------------
        /// Function : OneDriveOnPremDocument::OneDriveOnPremDocument
        ///
        /// <summary>
        ///   Parameterized constructor.
        /// </summary>
        ///
        /// <param name="iwDoc"
        ///   The IWorkObject object.
        /// </param>
        ///
        /// <returns>
        ///   Not used.
        /// </returns>
        /// -----------------------------------------------------------------------------
        public OneDriveOnPremDocument(IfIWorkDocument iwDoc) : base(iwDoc)
        {
        }
        #endregion

        #region Factory instance
        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Get/set the static factory instance for the class
        /// </summary>
        public static Func<IfIWorkDocument, IfOneDriveOnPremDocument> CreateInstance { get; set; } = (iwDoc) => { return new OneDriveOnPremDocument(iwDoc); };
        #endregion

        #region base class implementations
        /// <summary>
        /// Gets whether the object is OK.
        /// </summary>
        public override bool IsOK
        {
            // This getter has a side effect: it refreshes OneDriveMountingPath, which
            // LocalCheckoutPath reads. A missing sync folder is reported by throwing, not by
            // returning false, so callers must be ready for an exception here.
            get
            {
                if (WorkDocument == null || !WorkDocument.IsOK)
                    return false;

                // Reassigned every time IsOK is evaluated, so a changed mounting path is picked up
                // on the next check.
                OneDriveMountingPath = OneDriveOnPremInspector.GetMountingPath();
                if (!IWorkDirectory.Exists(OneDriveMountingPath))
                    throw new InvalidOperationException(LocalizableResources.IDS_ERROR_ONEDRIVESETUP);

                return true;
            }
        }

        /// <summary>
        /// Gets the local checked out path
        /// </summary>
        public override string LocalCheckoutPath
        {
            // Works even before IsOK has run, because it falls back to asking the inspector for
            // the mounting path.
            get
            {
                string mountingPath = OneDriveMountingPath;
                if (string.IsNullOrEmpty(mountingPath))
                    mountingPath = OneDriveOnPremInspector.GetMountingPath();
                // The leading separators must be trimmed because Path.Combine drops every earlier
                // part when a later part is rooted. Example: mounting "C:\M" and checkout path
                // "\a\b.docx" give "C:\M\imPortable\a\b.docx".
                string localCheckoutPath = Path.Combine(mountingPath, "imPortable", WorkDocument.CoAuthorCheckoutPath.TrimStart('\\', '/'));
                IWorkLogger.Debug("OneDriveOnPremDocument.LocalCheckoutPath = {0}", localCheckoutPath);
                return localCheckoutPath;
            }
        }

        /// <summary>
        /// Gets the online full sharing path
        /// </summary>
        public override string OnlineCheckoutPath
        {
            get
            {
                string onlineCheckoutPath = OneDriveOnPremInspector.GetRootWebUrl().TrimEnd('/', '\\');
                if (string.IsNullOrEmpty(onlineCheckoutPath))
                    throw new InvalidOperationException(LocalizableResources.IDS_ERROR_ONEDRIVEBASEURL);

                onlineCheckoutPath += "/imPortable/" + WorkDocument.CoAuthorOneDriveCheckoutPath;
                onlineCheckoutPath = ValidateUrlPath(onlineCheckoutPath);
                IWorkLogger.Debug("OneDriveOnPremDocument.OnlineCheckoutPath = {0}", onlineCheckoutPath);
                return onlineCheckoutPath;
            }
        }

        /// <summary>
        /// Gets the link to the OneDrive item
        /// </summary>
        public override string ItemLink
        {
            get
            {
                string itemLink;
                // Once checked out, CheckedoutPath is the online URL set by Checkout, so the link
                // is resolved by URL. Before checkout, it is resolved from the relative path.
                if (WorkDocument.IsCoAuthorCheckedOut)
                    itemLink = OneDriveOnPremInspector.GetItemLinkByUrl(WorkDocument.CheckedoutPath);
                else
                    itemLink = OneDriveOnPremInspector.GetItemLinkByPath(OnlineCheckoutRelativePath);

                IWorkLogger.Debug("OneDriveOnPremDocument.ItemLink = {0}", itemLink);
                return itemLink;
            }
        }

        /// <summary>
        /// Gets the link to the OneDrive item preview page
        /// </summary>
        public override string ItemPreviewLink
        {
            get
            {
                string itemLink;
                if (WorkDocument.IsCoAuthorCheckedOut)
                    itemLink = OneDriveOnPremInspector.GetItemPreviewLinkByUrl(WorkDocument.CheckedoutPath);
                else
                    itemLink = OneDriveOnPremInspector.GetItemPreviewLinkByPath(OnlineCheckoutRelativePath);

                IWorkLogger.Debug("OneDriveOnPremDocument.ItemLink = {0}", itemLink);
                return itemLink;
            }
        }

        /// <summary>
        /// Check whether the file exists in OneDrive
        /// </summary>
        public override bool Exists
        {
            get
            {
                // If nothing is checked out, CheckedoutPath is null or empty, and the computed
                // online location is tested instead.
                string checkoutPath = WorkDocument.CheckedoutPath;
                if (string.IsNullOrEmpty(checkoutPath))
                    checkoutPath = OnlineCheckoutPath;
                bool existsOnline = OneDriveOnPremInspector.FileItemExists(checkoutPath);
                IWorkLogger.Debug("OneDriveOnPremDocument.Exists = {0}", existsOnline);
                return existsOnline;
            }
        }

        /// <summary>
        /// Get all the sharing of this OneDrive file
        /// </summary>
        public override OneDriveSharing[] Sharings
        {
            get
            {
                OneDriveSharing[] sharings = OneDriveOnPremInspector.GetItemSharings(OnlineCheckoutRelativePath);
                IWorkLogger.Debug("OneDriveOnPremDocument.Sharings = {0}", sharings);
                return sharings;
            }
        }

        /// <summary>
        /// Unshare the OneDrive file.
        /// </summary>
        public override bool Unshare()
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            bool result = OneDriveOnPremInspector.UnshareItem(OnlineCheckoutRelativePath);
            IWorkLogger.CallReturn(result);
            return result;
        }

        /// <summary>
        /// Share the OneDrive file.
        /// </summary>
        public override bool Share(OneDriveSharing sharing)
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            bool result = OneDriveOnPremInspector.ShareItem(OnlineCheckoutRelativePath, sharing);
            IWorkLogger.CallReturn(result);
            return result;
        }

        /// <summary>
        /// Whether the OneDrive file is being used
        /// </summary>
        public override bool FileInUse
        {
            get
            {
                bool inUse = OneDriveOnPremInspector.IsFileItemInuse(OnlineCheckoutRelativePath);
                IWorkLogger.Debug("OneDriveOnPremDocument.FileInUse = {0}", inUse);
                return inUse;
            }
        }

        /// <summary>
        /// Delete the OneDrive file.
        /// </summary>
        public override bool Delete()
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            bool result = OneDriveOnPremInspector.DeleteItem(OnlineCheckoutRelativePath);
            IWorkLogger.CallReturn(result);
            return result;
        }

        /// <summary>
        /// Open the OneDrive file.
        /// </summary>
        public override void Open()
        {
            // Order matters: existence is checked first, then Excel's online option, then a
            // desktop application. Each early exit hides the wait cursor before showing a message
            // or starting a process.
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            if (!Exists)
            {
                if (CoAuthorWaitCursor.Active)
                    CoAuthorWaitCursor.Hide();
                // The online item is missing but the local copy exists, so the sync client has not
                // uploaded it yet. This is reported differently from a file missing in both
                // places.
                if (IWorkFile.Exists(LocalCheckoutPath))
                {
                    // The file has just been seleced to be checked out. So it's just not sync'ed to OneDrive yet.
                    string error = LocalizableResources.IDS_ERROR_NOTSYNCYET.Replace("%1", FileName);
                    IWorkLogger.Debug(error);
                    IWorkMessage.ShowError(error, LocalizableResources.IDS_PRODUCT, "");
                }
                else
                {
                    string error = LocalizableResources.IDS_ERROR_ONLINEFILE_NOTEXIST.Replace("%1", FileName);
                    IWorkLogger.Debug(error);
                    IWorkMessage.ShowError(error, LocalizableResources.IDS_PRODUCT, "");
                }
                IWorkLogger.CallReturn();
                return;
            }

            // Prepare to open
            string ext = WorkDocument.FileExtension;
            OfficeInspector.FileFormat fileFormat = OfficeInspector.GetFileFormat(ext);
            // Only Excel files can open in the browser, and only when the configuration asks for
            // it. Other formats, or Excel with that option off, fall through to the desktop
            // application.
            if (fileFormat == OfficeInspector.FileFormat.Excel)
            {
                if (CoAuthorWaitCursor.Active)
                    CoAuthorWaitCursor.Hide();
                // Excel file opens online in default
                if (CoAuthorConfigure.OpenInOnlineExcel())
                {
                    // Open in Excel Online
                    try
                    {
                        // A failure to start the browser is only logged. The method still returns
                        // without trying the desktop application.
                        IWorkProcess.StartWithFileName(ItemLink);
                    }
                    catch (Exception ex)
                    {
                        IWorkLogger.Error(ex);
                    }
                    IWorkLogger.CallReturn();
                    return;
                }
            }
            // Open in local app if Office file
            OfficeInspector inspector = OfficeInspectorFactory.GetAssociatedInspectorByFileExt(ext);
            // Extensions with no associated Office inspector are rejected with a message and are
            // never opened.
            if (inspector == null)
            {
                if (CoAuthorWaitCursor.Active)
                    CoAuthorWaitCursor.Hide();
                string error = LocalizableResources.IDS_ERROR_NOTSUPPORTEDFILETYPE.Replace("%1", FileName);
                IWorkLogger.Debug(error);
                IWorkMessage.ShowError(error, LocalizableResources.IDS_PRODUCT, "");
                IWorkLogger.CallReturn();
                return;
            }
            else
                inspector.Open(WorkDocument.CheckedoutPath);
            IWorkLogger.CallReturn();
        }

        /// <summary>
        /// Get versions in OneDrive
        /// </summary>
        public override OneDriveFileVersion[] Versions
        {
            get
            {
                OneDriveFileVersion[] versions = OneDriveOnPremInspector.GetItemVersions(OnlineCheckoutRelativePath);
                IWorkLogger.Debug("OneDriveOnPremDocument.Versions = {0}", versions);
                return versions;
            }
        }

        /// <summary>
        /// Download the OneDrive file
        /// </summary>
        public override string Download(string downloadFileName)
        {
            // Returns the path written to, or an empty string when the document is not co-author
            // checked out or the download fails.
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => downloadFileName);
            if (string.IsNullOrEmpty(downloadFileName))
            {
                // When no name is given, the target is built from the file part of a temp file
                // name, placed under a subfolder of the temp path, and given the document's own
                // extension.
                downloadFileName = Path.Combine(IWorkPath.GetTempPath(), "BrivaVo", Path.GetFileName(IWorkPath.GetTempFileName()));
                downloadFileName = Path.ChangeExtension(downloadFileName, Path.GetExtension(FileName));
            }

            // The target folder must exist before the inspector writes the downloaded file.
            IWorkFileOp.EnsureFolderExistence(downloadFileName, false, false);
            if (!WorkDocument.IsCoAuthorCheckedOut ||
                !OneDriveOnPremInspector.DownloadFileItem(WorkDocument.CheckedoutPath, downloadFileName))
            {
                downloadFileName = string.Empty;
            }
            IWorkLogger.CallReturn(downloadFileName);
            return downloadFileName;
        }

        /// <summary>
        /// Wait until the file is synchronized to OneDrive
        /// </summary>
        public override bool WaitUntilUploaded()
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            bool result = OneDriveOnPremInspector.WaitUntilItemUploaded(LocalCheckoutPath, OnlineCheckoutRelativePath);
            IWorkLogger.CallReturn(result);
            return result;
        }

        /// <summary>
        /// Upload a file to OneDrive. We need to wait since it's automatic by the sync client.
        /// </summary>
        public override bool Upload()
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            bool result = OneDriveOnPremInspector.Upload(LocalCheckoutPath, OnlineCheckoutRelativePath);
            IWorkLogger.CallReturn(result);
            return result;
        }

        /// <summary>
        /// Checkout CoAuthor document.
        /// </summary>
        public override void Checkout(string comments)
        {
            // Throws OperationCanceledException after showing the error if an online item already
            // exists. Callers treat this as a cancel, not a fault.
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => comments);
            // In case the document legacy checked out and user select to continue, the file might exist already.
            // We require to have a new file.
            if (Exists)
            {
                if (CoAuthorWaitCursor.Active)
                    CoAuthorWaitCursor.Hide();
                IWorkMessage.ShowError(
                    LocalizableResources.IDS_ERROR_EXISTONONEDRIVE.Replace("%1", FileName),
                    LocalizableResources.IDS_PRODUCT,
                    "");

                throw new OperationCanceledException();
            }
            // Steps run in order: create the local folder, check the document out into the sync
            // folder, then store the online URL as the checkout path. Members such as ItemLink and
            // Download depend on that stored URL.
            string checkoutPath = LocalCheckoutPath;
            IWorkFileOp.EnsureFolderExistence(checkoutPath, false, false);
            WorkDocument.CheckoutTo(checkoutPath, string.IsNullOrEmpty(comments) ? LocalizableResources.IDS_COAUTHORCHECKOUT_COMMENT : comments);

            // Update Checkout path
            WorkDocument.UpdateCheckoutPath(OnlineCheckoutPath);

            IWorkLogger.CallReturn();
        }

        /// <summary>
        /// Unlock the CoAuthor document and remove.
        /// </summary>
        public override void Unlock()
        {
            // The online copy is downloaded over the local file before the document is unlocked,
            // so the latest co-authored content can reach the echo folder. The copy happens only
            // if that download succeeded.
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            string localFilName = LocalCheckoutPath;
            bool download = OneDriveOnPremInspector.DownloadFileItem(OnlineCheckoutPath, localFilName);
            WorkDocument.Unlock();
            // Copy the local file to Echo folder from OneDrive in case the content is different, e.g., another user
            // has updated the content.
            string echoFileName = Path.Combine(IWorkConfigure.LegacyEchoRootPath(), WorkDocument.CoAuthorCheckoutPath.TrimStart('\\', '/'));
            if (download)
            {
                IWorkFileOp.Copy(localFilName, echoFileName);
            }
            // Remove the file from OneDrive
            if (Exists && !Delete())
            {
                if (CoAuthorWaitCursor.Active)
                    CoAuthorWaitCursor.Hide();
                IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_DELETE_ONEDRIVEFILE.Replace("%1", OnlineCheckoutRelativePath), LocalizableResources.IDS_PRODUCT, "");
            }
            // Remove local file
            try
            {
                // Failures while removing the local file are swallowed, so Unlock completes even
                // if the file cannot be deleted.
                if (IWorkFile.Exists(localFilName))
                    IWorkFile.Delete(localFilName);
            }
            catch
            {
                // Catch this operation since it maynot delete the folder due to existence
            }
            IWorkLogger.CallReturn();
        }
        /// <summary>
        /// Update the one drive sharing link.
        /// </summary>
        /// <param name="newSharing">The new sharing.</param>
        /// <returns>True if the operation succeeds, false otherwise.</returns>
        public override bool UpdateShare(OneDriveSharing newSharing)
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => newSharing);
            bool result = OneDriveOnPremInspector.UpdateItemShare(OnlineCheckoutRelativePath, newSharing);
            IWorkLogger.CallReturn(result);
            return result;
        }
        /// <summary>
        /// Remove the one drive sharing link.
        /// </summary>
        /// <param name="sharing">The sharing.</param>
        /// <returns>True if the operation succeeds, false otherwise.</returns>
        public override bool RemoveShare(OneDriveSharing sharing)
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => sharing);
            bool result = OneDriveOnPremInspector.RemoveItemShare(OnlineCheckoutRelativePath, sharing);
            IWorkLogger.CallReturn(result);
            return result;
        }

        /// <summary>
        /// Checkout the legacy shared file.
        /// </summary>
        /// <param name="comments">The comments to the checkout.</param>
        /// <returns>True if the operation succeeds, false otherwise.</returns>
        public override bool CheckedoutShare(string comments)
        {
            // Unlike Checkout, this does not reject an existing online item. It waits for the sync
            // client instead, and records the online path only after the upload is confirmed. Any
            // exception is logged and reported as false.
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => comments);

            bool result = false;
            try
            {
                string localFilName = LocalCheckoutPath;
                IWorkFileOp.EnsureFolderExistence(localFilName, false, false);
                WorkDocument.CheckoutTo(localFilName, string.IsNullOrEmpty(comments) ? LocalizableResources.IDS_COAUTHORCHECKOUT_COMMENT : comments);
                // If the upload is not confirmed, the document stays checked out to the local
                // path, but CheckedoutPath is not switched to the online URL.
                if (WaitUntilUploaded())
                {
                    // Update Checkout path
                    WorkDocument.UpdateCheckoutPath(OnlineCheckoutPath);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
            }
            IWorkLogger.CallReturn(result);
            return result;
        }

        /// <summary>
        /// Get the file versions for a given filename. It also validate that the filename is from OneDrive
        /// </summary>
        /// <param name="fileName">The file name in local client folder, or the URL.</param>
        public override OneDriveFileVersion[] GetVersionsFromFileName(string fileName)
        {
            // A null fileName throws here. Only URLs under the root web URL, or paths under an
            // existing mounting folder, are accepted; anything else yields an empty array.
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => fileName);
            // The whole name is lowercased first, so the scheme test is case-insensitive. The
            // relative path passed on is lowercased too.
            fileName = fileName.ToLowerInvariant();
            if (fileName.StartsWith("http:") || fileName.StartsWith("https:"))
            {
                // Check web url
                string rootUrl = OneDriveOnPremInspector.GetRootWebUrl();
                if (!fileName.StartsWith(rootUrl, StringComparison.OrdinalIgnoreCase))
                {
                    IWorkLogger.CallReturn();
                    return new OneDriveFileVersion[] { };
                }
                fileName = fileName.Substring(rootUrl.Length).TrimStart('/');
            }
            else
            {
                // Check if it's a client file
                string mountingPath = OneDriveOnPremInspector.GetMountingPath();
                if (!IWorkDirectory.Exists(mountingPath))
                {
                    IWorkLogger.CallReturn();
                    return new OneDriveFileVersion[] { };
                }
                // Both sides use backslashes so that a path typed with forward slashes still
                // matches the prefix.
                mountingPath = mountingPath.Replace('/', '\\');
                fileName = fileName.Replace('/', '\\');
                if (!fileName.StartsWith(mountingPath, StringComparison.OrdinalIgnoreCase))
                {
                    IWorkLogger.CallReturn();
                    return new OneDriveFileVersion[] { };
                }
                // The remainder keeps its leading backslash. Example: mount "C:\M" and
                // "c:\m\importable\a.docx" give "\importable\a.docx".
                fileName = fileName.Substring(mountingPath.Length);
            }

            OneDriveFileVersion[] versions = OneDriveOnPremInspector.GetItemVersions(fileName);
            IWorkLogger.CallReturn(versions);
            return versions;
        }

        /// <summary>
        /// Always returns false in this implementation and performs no sharing.
        /// </summary>
        public override bool ShareToExternalUser(OneDriveSharing sharing, string message)
        {
            // not supported for on prem
            return false;
        }
        #endregion
    }
}
