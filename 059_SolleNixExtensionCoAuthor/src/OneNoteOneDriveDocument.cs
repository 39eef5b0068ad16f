/*
 * Adapts the OneDrive coauthoring document to OneNote. A section (.one) is handled as a single
 * file, and a package (.onepkg) is handled as a notebook folder online. IsPackageFile chooses the
 * branch in most members: package branches go through OneNoteInspector and the folder calls of
 * OneDriveInspector, while section branches mostly defer to the base class. Checkout uploads the
 * local copy, turning a package into a notebook. Unlock brings the content back, exporting a
 * package notebook into a local file, copies that file to a legacy path and deletes the cloud
 * copy. Online paths are built under an "imPortable" folder from the document's checkout path.
 */
using daldaTia.Utilities;
using Microsoft.Office.Interop.OneNote;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public class OneNoteOneDriveDocument : OneDriveDocument, IfOneNoteOneDriveDocument
    {
        #region " Constructor "
        public OneNoteOneDriveDocument(IfIWorkDocument iwDoc) : base(iwDoc)
        { 
        }
        #endregion " Constructor "

        #region " Properties "
        public override string OnlineCheckoutPath
        {
            get
            {
                string rootWebUrl = OneDriveInspector.GetRootWebUrl();
                // Trailing separators are trimmed so the join below yields a single slash; a root
                // that is empty after trimming throws.
                rootWebUrl = rootWebUrl.TrimEnd(new[] { '/', '\\' });
                if (string.IsNullOrEmpty(rootWebUrl))
                {
                    throw new InvalidOperationException(LocalizableResources.IDS_ERROR_ONEDRIVEBASEURL);
                }

                // Example: a root of "R/" and a section checkout path of "Team/Notes.one" give
                // "R/imPortable/Team/Notes.one" before ValidateUrlPath is applied.
                string retVal = $"{rootWebUrl}/{"imPortable"}/{GetOneNoteCheckoutPath()}";
                string path = ValidateUrlPath(retVal);
                IWorkLogger.Debug("OneNoteDocument.OnlineCheckoutPath = {0}", path);
                return path;
            }
        }

        /// <summary>
        /// For packages the extension is removed from the checkout path, matching the folder-based
        /// calls used for packages elsewhere in this class.
        /// </summary>
        protected string GetOneNoteCheckoutPath()
        {
            string path = WorkDocument.CoAuthorCheckoutPath;
            if (IsPackageFile(WorkDocument.FileExtension))
            {
                path = IWorkFileOp.RemoveFileExtension(path);
            }
            return path;
        }

        public override string OnlineCheckoutRelativePath
        {
            get
            {
                // Builds the same path as OnlineCheckoutPath but without the web root, so it
                // starts with "/imPortable/".
                string retVal = string.Format("/{0}/{1}", "imPortable", GetOneNoteCheckoutPath());
                string path = ValidateUrlPath(retVal);
                IWorkLogger.Debug("OneNoteDocument.OnlineCheckoutRelativePath = {0}", path);
                return path;
            }
        }
        #endregion " Properties "

        #region " Methods "
        /// <summary>
        /// Runs the base checkout first and then uploads the file at LocalCheckoutPath. A package
        /// is turned into a notebook at the online path, waited for and then closed; a section is
        /// uploaded as a file.
        /// </summary>
        public override void Checkout()
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            base.Checkout();

            // upload local file to onedrive
            bool bRet = false;
            string localFilePath = this.LocalCheckoutPath;
            // The branch here is chosen by the local file's extension, whereas the other members
            // use WorkDocument.FileExtension.
            if (IsPackageFile(Path.GetExtension(localFilePath)))
            {
                using (OneNoteInspector oneNoteInspector = new OneNoteInspector())
                {
                    bRet = oneNoteInspector.CreateNotebookFromPackage(localFilePath, this.OnlineCheckoutPath);
                    if (bRet)
                    {
                        bRet = WaitUntilUploaded();
                        if (bRet)
                        {
                            // The notebook is closed only after the upload has been confirmed.
                            oneNoteInspector.CloseNotebookIfOpen(this.OnlineCheckoutPath);
                        }
                    }
                }
            }
            else
            {
                bRet = this.Upload();
            }

            if (bRet)
            {
                // cleanup local file
                try
                {
                    // The local copy is deleted only after a successful upload, and a failed
                    // delete is ignored.
                    File.Delete(localFilePath);
                }
                catch
                {
                }
            }
            else
            {
                // upload failure
                if (CoAuthorWaitCursor.Active)
                {
                    CoAuthorWaitCursor.Hide();       
                }
                IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_UPLOAD.Replace("%1", WorkDocument.CoAuthorCheckoutFileName), LocalizableResources.IDS_PRODUCT);
                // On failure the document is unlocked and the local copy is removed before the
                // abort is signalled.
                WorkDocument.Unlock();
                // abort checkout operation
                if (IWorkFile.Exists(localFilePath))
                {
                    IWorkFile.Delete(localFilePath);
                }
                IWorkLogger.CallReturn("abort");
                // The throw stops the caller's following steps, such as CoAuthorOpen calling Open
                // after Checkout.
                throw new OperationCanceledException();
            }
            IWorkLogger.CallReturn();
        }

        protected bool IsPackageFile(string fileExt)
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => fileExt);
            // Compares without the leading dot and ignores case, so "onepkg", ".ONEPKG" and
            // ".OnePkg" all count as packages.
            bool retVal = String.Compare(fileExt.TrimStart('.'), "onepkg", StringComparison.InvariantCultureIgnoreCase) == 0;
            IWorkLogger.CallReturn(retVal);
            return retVal;
        }

        public override bool Exists
        {
            get
            {
                if (!IsPackageFile(WorkDocument.FileExtension))
                {
                    // OneNote section
                    return base.Exists;
                }

                // OneNote package
                string filePath = WorkDocument.CheckedoutPath;
                // When no checked-out path has been recorded, the computed online path is checked
                // instead.
                if (String.IsNullOrEmpty(filePath))
                {
                    filePath = OnlineCheckoutPath; 
                }
                bool bRet = OneDriveInspector.FolderItemExists(filePath);
                IWorkLogger.Debug("OneNoteDocument.Exists = {0}", bRet);
                return bRet;
            }
        }

        public override string ItemLink
        {
            get
            {
                if (!IsPackageFile(WorkDocument.FileExtension))
                {
                    // OneNote section
                    return base.ItemLink;
                }

                // OneNote package
                string webUrl = OneDriveInspector.GetFolderLink(OnlineCheckoutPath);
                IWorkLogger.Debug("OneNoteDocument.ItemLink = {0}", webUrl);
                return webUrl;
            }
        }

        /// <summary>
        /// Unlocks WorkDocument first and then brings the cloud content back into
        /// LocalCheckoutPath. A section is downloaded as a file. A package folder is downloaded
        /// into a working folder named after the local file, exported to the local path, and then
        /// its notebook is closed.
        /// </summary>
        public override void Unlock()
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            // passivate local copy
            WorkDocument.Unlock();

            string filePath = this.LocalCheckoutPath;
            bool bRet = false;
            if (!IsPackageFile(WorkDocument.FileExtension))
            {
                // OneNote section
                bRet = OneDriveInspector.DownloadFileItem(this.OnlineCheckoutPath, filePath);
            }
            else
            {
                // OneNote package
                using (OneNoteInspector oneNoteInspector = new OneNoteInspector())
                {
                    // Example: a local path ending in "Notes.onepkg" uses the working subfolder
                    // "Notes".
                    string workFolder = Path.Combine(IWorkConfigure.OneNoteWorkingFolder(), Path.GetFileNameWithoutExtension(filePath));
                    IWorkFileOp.EnsureFolderExistence(workFolder, true, true);
                    if (OneDriveInspector.DownloadFolderItem(this.OnlineCheckoutPath, workFolder))
                    {
                        bRet = oneNoteInspector.ExportNotebook(workFolder, filePath); 
                    }
                    if (bRet)
                    {
                        oneNoteInspector.CloseNotebookIfOpen(this.OnlineCheckoutPath);
                    }
                }
            }

            // IW 8.5 advance OneDrive grid view to show file offline from manager URL
            string legacyFilePath = Path.Combine( IWorkConfigure.LegacyEchoRootPath() , WorkDocument.CoAuthorCheckoutPath.TrimStart('\\', '/'));
            // The local result is copied to the legacy path only if the download or export
            // succeeded.
            if (bRet)
            {
                IWorkFileOp.Copy(filePath, legacyFilePath);
            }

            // clean up cloud copy
            if (!this.Delete())
            {
                if (CoAuthorWaitCursor.Active)
                {
                    CoAuthorWaitCursor.Hide();
                }
                // A failed cloud delete only shows a message; Unlock carries on and does not
                // throw.
                IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_DELETE_ONEDRIVEFILE.Replace("%1", OnlineCheckoutRelativePath), LocalizableResources.IDS_PRODUCT);
            }

            // cleanup local file
            try
            {
                // The local file is removed whether or not the earlier steps succeeded, and any
                // delete error is swallowed.
                if (IWorkFile.Exists(filePath))
                {
                    IWorkFile.Delete(filePath);
                }
            }
            catch (Exception) {}

            IWorkLogger.CallReturn();
        }

        /// <summary>
        /// Sections use the base download. Packages download the notebook folder and export it to
        /// downloadFileName, generating a temp path when none is given.
        /// </summary>
        public override string Download(string downloadFileName)
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => downloadFileName);
            if (!IsPackageFile(WorkDocument.FileExtension))
            {
                // OneNote section
                downloadFileName = base.Download(downloadFileName);
            }
            else
            {
                // OneNote package
                if (string.IsNullOrEmpty(downloadFileName))
                {
                    // generate a unique file
                    downloadFileName = Path.Combine(IWorkPath.GetTempPath(), @"BrivaVo", Path.GetFileName(IWorkPath.GetTempFileName()));
                    // The generated temp name takes the extension of FileName.
                    downloadFileName = Path.ChangeExtension(downloadFileName, Path.GetExtension(FileName));
                }
                IWorkFileOp.EnsureFolderExistence(downloadFileName, false, false);

                bool bRet = false;
                using (OneNoteInspector oneNoteInspector = new OneNoteInspector())
                {
                    string workFolder = Path.Combine(IWorkConfigure.OneNoteWorkingFolder(), Path.GetFileNameWithoutExtension(downloadFileName));
                    IWorkFileOp.EnsureFolderExistence(workFolder, true, true);
                    if (OneDriveInspector.DownloadFolderItem(this.OnlineCheckoutPath, workFolder))
                    {
                        bRet = oneNoteInspector.ExportNotebook(workFolder, downloadFileName);
                    }
                }
                if (!bRet)
                {
                    // An empty string tells the caller that the package export failed, instead of
                    // an exception.
                    downloadFileName = string.Empty;
                }
            }

            IWorkLogger.CallReturn(downloadFileName);
            return downloadFileName;
        }

        public override OneDriveFileVersion[] Versions
        {
            get
            {
                // not supported
                IWorkLogger.Debug("OneNoteDocument.Versions = n/a", new OneDriveFileVersion[] { });
                return new OneDriveFileVersion[] { };
            }
        }

        public override bool FileInUse
        {
            get
            {
                bool bRet;
                // Sections are checked as a file by their relative path, and packages are checked
                // as a folder by their full online path.
                if (!IsPackageFile(WorkDocument.FileExtension))
                {
                    // OneNote section
                    bRet = OneDriveInspector.IsFileItemInuse(OnlineCheckoutRelativePath);
                }
                else
                {
                    // OneNote package
                    bRet = OneDriveInspector.IsFolderItemInuse(OnlineCheckoutPath);
                }
                IWorkLogger.Debug("OneNoteDocument.FileInUse = {0}", bRet);
                return bRet;
            }
        }

        public void CloseIfOpen()
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            if (IsPackageFile(WorkDocument.FileExtension))
            {
                // OneNote package
                using (OneNoteInspector oneNoteInspector = new OneNoteInspector())
                {
                    oneNoteInspector.CloseNotebookIfOpen(this.OnlineCheckoutPath);
                }
            }
            IWorkLogger.CallReturn();
        }

        /// <summary>
        /// Passes Download a fresh temp path ending in ".pdf", so the download or export writes to
        /// a file with that extension; the result is empty when a package export fails.
        /// </summary>
        public override string PreviewDownload()
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            string downloadFileName = Path.Combine(IWorkPath.GetTempPath(), @"BrivaVo", Path.GetFileName(IWorkPath.GetTempFileName()));
            downloadFileName = Path.ChangeExtension(downloadFileName, ".pdf");
            string retVal = Download(downloadFileName);
            IWorkLogger.CallReturn(retVal);
            return retVal;
        }
        public override bool WaitUntilUploaded()
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            // Waits on the relative online path, and Checkout continues or aborts depending on the
            // result.
            bool bRet = OneDriveInspector.WaitUntilItemAvailable(this.OnlineCheckoutRelativePath);
            IWorkLogger.CallReturn(bRet);
            return bRet;
        }

        #endregion " Methods "

        #region " Factories "
        /// <summary>
        /// Replaceable factory used by CoAuthorOpen, whose default builds a new
        /// OneNoteOneDriveDocument.
        /// </summary>
        public static Func<IfIWorkDocument, IfOneNoteOneDriveDocument> CreateInstance { get; set; } =
            ((IfIWorkDocument iwDoc) =>
            {
                return new OneNoteOneDriveDocument(iwDoc);
            });
        #endregion " Factories "
    }
}
