/*
 * Decides, for a document that has just been opened, whether it clashes with another copy of the
 * same document: a copy in the local drive folder, in the Recent folder, on the server, or already
 * open in the host application. DetectConflict is the only entry point. It clears the result
 * properties, screens the file, and then passes it to the drive-file or online-file handler
 * according to its type. The handlers and their helpers share state through the public properties,
 * which tell the caller which file to close, open, or download, along with the returned conflict
 * code. IntegratedApplication is cleared when DetectConflict returns, so it must be set again
 * before each call.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.Utilities;
using iwObjects = daldaTia.iwObjects;

namespace Com.daldaTia.iwAddinExtension
{
    [ComVisible(true)]
    [Guid("46F6DB0C-4736-4C79-A482-C260E145A35F")]
    [DefaultMemberAttribute("Name")]
    [ProgIdAttribute("Com.daldaTia.iwAddinExtension.WAddinDetectConflictWithDrive")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class WAddinDetectConflictWithDrive : WAddinBaseCommand,
        IWAddinDetectConflictWithDrive
    {
        #region Constructors and initialization

        public WAddinDetectConflictWithDrive()
        {
            // Name is also the COM default member, as the DefaultMember attribute marks.
            this.Name = "Com.daldaTia.iwAddinExtension.WAddinDetectConflictWithDrive";

            this.FileOpened = null;
            this.CloseSource = false;
            this.CloseAndReopen = false;
            this.ExistingOpenedFile = null;
            this.TargetFile2Close = String.Empty;
            this.TargetFile2Open = String.Empty;
            this.TargetFile2DownloadAndOpen = null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The file to check. It is the only writable input, and DetectConflict may replace it with
        /// a reclassified file when the original has a non-managed type.
        /// </summary>
        public IWAddinFile FileOpened { get; set; }
        /// <summary>
        /// True when the caller should close the file being checked, either because another copy
        /// should be used instead or because an open copy already exists.
        /// </summary>
        public bool CloseSource { get; protected set; }
        /// <summary>
        /// An already-open document that the caller should switch to. It is set only when that
        /// document is not both read-only and saved.
        /// </summary>
        public IWIntegratedDocument ExistingOpenedFile { get; protected set; }
        /// <summary>
        /// Set only by the online-file handler, when the open file is stale and must be reloaded
        /// from its updated server profile.
        /// </summary>
        public bool CloseAndReopen { get; protected set; }
        /// <summary>
        /// Path of an open read-only, unmodified copy that the caller should close. CloseSource is
        /// false in that case.
        /// </summary>
        public string TargetFile2Close { get; protected set; }
        public string TargetFile2Open { get; protected set; }
        /// <summary>
        /// A server profile that the caller should download and open. The drive handler may point
        /// its FilePath at the expected Recent-folder path.
        /// </summary>
        public IWDocument TargetFile2DownloadAndOpen { get; protected set; }

        #endregion Properties

        #region IWAddinDetectConflictWithDrive

        /// <summary>
        /// Returns the conflict kind, NO_CONFLICT by default, and describes the needed follow-up in
        /// the properties. File types other than drive and online fall through the switch and
        /// return NO_CONFLICT.
        /// </summary>
        public IWDetectDriveConflict DetectConflict()
        {
            try
            {
                IWDetectDriveConflict conflictReason = IWDetectDriveConflict.NO_CONFLICT;
                // All outputs are reset first so that nothing from an earlier call leaks into this
                // result, even when the file is rejected early.
                this.CloseSource = false;
                this.CloseAndReopen = false;
                this.TargetFile2Close = this.TargetFile2Open = String.Empty;
                this.ExistingOpenedFile = null;
                this.TargetFile2DownloadAndOpen = null;

                // Stops here for files that are missing, not yet opened, or of a type that is not
                // handled.
                if (!ShouldSupportOpenedSourceFile())
                    return conflictReason;

                switch (this.FileOpened.FileType)
                {
                    case EnumFileType.FILE_TYPE_WORKDRIVE:
                        HandleOpenedWorkDriveDocument(this.FileOpened, out conflictReason);
                        break;
                    case EnumFileType.FILE_TYPE_WORKSITE:
                        HandleOpenedOnlineDocument(this.FileOpened, out conflictReason);
                        break;
                }

                return conflictReason;
            }
            finally
            {
                // Runs on every exit path, including exceptions, so the application reference is
                // never kept between calls.
                this.IntegratedApplication = null;
            }
        }

        /// <summary>
        /// Returns false when FileOpened is null, is not a local file, or is of a non-managed, web,
        /// unknown, Dropbox or Google type after reclassification. As a side effect it may replace
        /// FileOpened.
        /// </summary>
        private bool ShouldSupportOpenedSourceFile()
        {
            if (this.FileOpened == null) return false;

            // Only an existing plain file passes this check. A URL or a folder is rejected as
            // well.
            if (FileUtil.FileExists(this.FileOpened.FullName) != (int)IWFileExist.FILESYSTEM_ITEM_TYPE_FILE)
            {
                Log.Info("'" + this.FileOpened.FullName + "' does not exist locally.");
                return false;
            }
            if (this.FileOpened.FileType == EnumFileType.FILE_TYPE_NONMANAGE)
            {
                // A non-managed file is looked up again through the get-add-in-file command, which
                // can turn it into a drive or online file. If it is still non-managed, the check
                // below rejects it.
                WAddinGetAddinFile getAddinFile = new WAddinGetAddinFile { FileName = this.FileOpened.FullName, IntegratedApplication = this.IntegratedApplication };
                this.FileOpened = getAddinFile.ActiveFile;
            }

            if (this.FileOpened.FileType == EnumFileType.FILE_TYPE_NONMANAGE || this.FileOpened.FileType == EnumFileType.FILE_TYPE_WEB ||
                this.FileOpened.FileType == EnumFileType.FILE_TYPE_UNKNOWN || this.FileOpened.FileType == EnumFileType.FILE_TYPE_DROPBOX ||
                this.FileOpened.FileType == EnumFileType.FILE_TYPE_GOOGLE)
                return false;

            return true;
        }

        /// <summary>
        /// Handles a file of online type. It looks up the drive copy with the same document ID and
        /// chooses among reloading from the server, switching to an open copy, opening the drive
        /// copy, or only warning. Order matters, because each branch returns as soon as it decides.
        /// </summary>
        private void HandleOpenedOnlineDocument(IWAddinFile wAddinDoc, out IWDetectDriveConflict need2Handle)
        {
            Log.TraceEnter();
            need2Handle = IWDetectDriveConflict.NO_CONFLICT;

            // Virtual documents and files without a profile are skipped, as are files checked out
            // here, since the user can keep working on them.
            if (wAddinDoc.WDocument == null || wAddinDoc.WDocument.IsVirtual)
            {
                Log.TraceExit("'" + wAddinDoc.FullName + "' is not a valid daldaTia file.");
                return;
            }

            if (wAddinDoc.WDocument.IsDocumentCheckedOutByMeAtThisDevice)
            {
                Log.TraceExit("'" + wAddinDoc.FullName + "' has been checked out.");
                return;
            }

            // Whether the local file was changed since download. This is read once and reused by
            // several branches below.
            bool sourceFileContentsModified = Com.daldaTia.iwCommandUtilities.WDocumentManager.IsWorkSiteFileModified(wAddinDoc.WDocument, this.Options);
            IWDriveDocument wTargetDoc = iwObjects.WGlobals.DriveDocumentFactory.CreateDocumentById(wAddinDoc.WDocument.ID);
            // With no drive copy, only the server can prove the file stale. DetectSourceFileStaled
            // asks the server first; the local recent-file fallback then returns false because the
            // drive document is null.
            if (wTargetDoc == null)
            {
                if (!sourceFileContentsModified && DetectSourceFileStaled(wAddinDoc, wTargetDoc, out IWDocument onlineUpdatedDoc))
                {
                    need2Handle = IWDetectDriveConflict.FILE_STALED_NEED_REDOWNLOAD;
                    wAddinDoc.WDocument = onlineUpdatedDoc;
                    this.CloseAndReopen = true;
                    Log.TraceExit("'" + wAddinDoc.FullName + "' staled, needed to be redownloaded and maybe opened.");
                }
                else
                    Log.TraceExit("'" + wAddinDoc.WDocument.ID + "' does not exist in daldaTia Drive.");
                return;
            }
            else if (!wAddinDoc.WDocument.HasSameID(wTargetDoc.DocumentProfile) && ValidateServerConnection(wAddinDoc.WDocument))
            {
                Log.TraceEnter("Recent file " + wAddinDoc.WDocument.ID + " has different version than the drive file: " + wTargetDoc.DocumentProfile.ID);
                return;
            }
            else
            {
                // An open copy under any other drive path takes priority over all the checks
                // below.
                need2Handle = AnotherDriveFileOpened(wAddinDoc, wTargetDoc);
                if (need2Handle != IWDetectDriveConflict.NO_CONFLICT)
                {
                    Log.TraceExit($"{need2Handle} found . CloseSource: {this.CloseSource}, ExistingOpenedFile: '{this.ExistingOpenedFile?.FullName}', CloseTargetFile: '{this.TargetFile2Close}'");
                    return;
                }
                else
                {
                    // A drive copy that is checked out on this machine is preferred even if the
                    // recent file has local edits.
                    if (wTargetDoc.CheckedOutLocally)
                    {
                        this.CloseSource = true;
                        this.TargetFile2Open = wTargetDoc.Paths[0];
                        need2Handle = IWDetectDriveConflict.FILE_CHECKOUT_NEED_OPEN;
                        Log.TraceExit("DrivedFile checked out, will open '" + this.TargetFile2Open + "'.");
                        return;
                    }
                    else if (wTargetDoc.Updated && !sourceFileContentsModified)
                    {
                        this.CloseSource = true;
                        this.TargetFile2Open = wTargetDoc.Paths[0];
                        need2Handle = IWDetectDriveConflict.FILE_UPDATED_IN_DRIVE_ONLY;
                        Log.TraceExit("DrivedFile changed, will open '" + this.TargetFile2Open + "'.");
                        return;
                    }
                    else if (wTargetDoc.Updated & sourceFileContentsModified)
                    {
                        // Test runs put an "daldaTia.UnitTest" context item in place, so the modal
                        // message box does not block.
                        if (ContextItems?.ObjectByName("daldaTia.UnitTest") == null)
                        {
                            iwObjects.iwMessageBox.Show(String.Format(LocalizableResources.CONFLICTREASON_OFFLINE_DRIVE_BOTH_MODIFIED, wAddinDoc.WDocument.ID, wTargetDoc.Paths[0]),
                                                     LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }

                        need2Handle = IWDetectDriveConflict.FILE_UPDATED_IN_DRIVE_AND_RECENT;
                        Log.TraceExit("Both DriveFile '" + wTargetDoc.Paths[0] + "' and Recent file modified without synced to server.");
                    }
                    else if (!sourceFileContentsModified && wTargetDoc.DocumentProfile.VersionNumber > wAddinDoc.WDocument.VersionNumber)
                    {
                        this.CloseSource = true;
                        this.TargetFile2Open = wTargetDoc.Paths[0];
                        need2Handle = IWDetectDriveConflict.FILE_UPDATED_IN_DRIVE_ONLY;
                        Log.TraceExit("DrivedFile has newer version, will open '" + this.TargetFile2Open + "'.");
                        return;
                    }
                    else if (!sourceFileContentsModified && DetectSourceFileStaled(wAddinDoc, wTargetDoc, out IWDocument onlineUpdatedDoc))
                    {
                        if (!onlineUpdatedDoc.IsCheckedOut)
                        {
                            need2Handle = IWDetectDriveConflict.FILE_STALED_NEED_REDOWNLOAD;
                            wAddinDoc.WDocument = onlineUpdatedDoc;
                            this.CloseAndReopen = true;
                        }
                        else if (onlineUpdatedDoc.IsCheckedOut && onlineUpdatedDoc.IsDocumentCheckedOutByMeAtThisDevice)
                        {
                            need2Handle = IWDetectDriveConflict.FILE_CHECKOUT_BY_ME_NEED_DOWNLOAD;
                            wAddinDoc.WDocument = onlineUpdatedDoc;
                            this.CloseAndReopen = true;
                        }
                        else if (onlineUpdatedDoc.IsCheckedOut && onlineUpdatedDoc.IsDocumentCheckedOutByMe && onlineUpdatedDoc.IsCheckedout2CurrentLocation && FileUtil.FileExists(onlineUpdatedDoc.checkout_path) != (int)IWFileExist.FILESYSTEM_ITEM_TYPE_FILE)
                        {
                            need2Handle = IWDetectDriveConflict.FILE_CHECKOUT_NEED_OPEN;
                            this.CloseSource = true;
                            this.TargetFile2Open = wTargetDoc.Paths[0];
                        }
                    }
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// True with the updated profile when the server reports newer dates. A server answer with
        /// no newer dates returns false without any local check. Only when the server cannot be
        /// queried does the method compare the local drive and recent copies by file type.
        /// </summary>
        private bool DetectSourceFileStaled(IWAddinFile wAddinDoc, IWDriveDocument wDriveDocument, out IWDocument wUpdatedDoc)
        {
            Log.TraceEnter();
            // GetLatestDocProfileFromOnline returns true whenever the server answered. wUpdatedDoc
            // is non-null only when the server copy is newer.
            if (GetLatestDocProfileFromOnline(wAddinDoc, out wUpdatedDoc))
            {
                if (wUpdatedDoc != null)
                {
                    Log.TraceExit($"'{wAddinDoc.FullName}' type: {wAddinDoc.FileType} is out of date.");
                    return true;
                }
                Log.TraceExit();
                return false;
            }

            // Drive files take their profile from the drive document; other files use their own
            // profile.
            IWDocument wDoc = wAddinDoc.FileType == EnumFileType.FILE_TYPE_WORKDRIVE ? wAddinDoc.DriveDocument?.DocumentProfile : wAddinDoc.WDocument;
            if (wDoc == null)
            {
                Log.TraceExit($"Source FileType : {wAddinDoc.FileType}. Unable to get WDocument. ");
                return false;
            }

            if (wAddinDoc.FileType == EnumFileType.FILE_TYPE_WORKDRIVE)
            {
                return LocalDriveFileStaled(wAddinDoc, wDoc, out wUpdatedDoc);
            }
            else
            {
                bool res = LocalRecentFileStaled(wAddinDoc, wDriveDocument, out wUpdatedDoc);
                Log.TraceExit();
                return res;
            }
        }

        /// <summary>
        /// Offline check for a drive file. It compares the edit and file-modify dates stored in the
        /// drive profile with those of the same document found at its Recent-folder path.
        /// </summary>
        private bool LocalDriveFileStaled(IWAddinFile wAddinDoc, IWDocument wDocument, out IWDocument wUpdatedDoc)
        {
            Log.TraceEnter();
            wUpdatedDoc = null;
            if (wAddinDoc == null || wDocument == null || wAddinDoc.FileType != EnumFileType.FILE_TYPE_WORKDRIVE)
            {
                Log.TraceExit();
                return false;
            }

            DateTime prevFileModifyTimeS, prevEditTime, currFileModifyTime, currEditTime;

            prevFileModifyTimeS = wDocument.FileModifyDate;
            prevEditTime = wDocument.EditDate;

            // Finds the Recent-folder document by building its expected full path from the profile
            // and options, then loading the object at that path.
            IWDocument wSourceDocument = Com.daldaTia.iwCommandUtilities.WDocumentManager.GetWObjectFromPath(Com.daldaTia.iwCommandUtilities.WDocumentManager.GetDocumentFullPath(wDocument, this.Options, false, false));
            if (wSourceDocument == null)
            {
                Log.TraceExit("Recent file does not exist.");
                return false;
            }

            // Dates are compared only between copies with the same document ID. A different
            // version never counts as stale.
            if (!wDocument.HasSameID(wSourceDocument))
            {
                Log.TraceExit("Drive file has differnt version " + wDocument.ID + " than recent file " + wSourceDocument.ID + ".");
                return false;
            }

            currEditTime = wSourceDocument.EditDate;
            currFileModifyTime = wSourceDocument.FileModifyDate;

            int editTimeCompare = MiscUtility.IsSameTime(currEditTime, prevEditTime);
            int fileTimeCompare = MiscUtility.IsSameTime(currFileModifyTime, prevFileModifyTimeS);
            // Either date pair returning 1 from IsSameTime is enough to treat the drive file as
            // stale. The recent document is then returned as the newer one.
            if (editTimeCompare == 1 || fileTimeCompare == 1)
            {
                wUpdatedDoc = wSourceDocument;
                Log.TraceExit("Drive file '" + wAddinDoc.FullName + "' has staled contents. ");
                return true;
            }

            Log.TraceExit("Drive file is same or newer.");
            return false;
        }

        /// <summary>
        /// Offline check for a recent (online-type) file against its drive copy. Both copies must
        /// have the same document number. A newer drive version counts only while the server is
        /// unreachable; otherwise equal versions are compared by drive modified date against the
        /// recent file's modify date.
        /// </summary>
        private static bool LocalRecentFileStaled(IWAddinFile wAddinDoc, IWDriveDocument wDriveDocument, out IWDocument wUpdatedDoc)
        {
            Log.TraceEnter();
            wUpdatedDoc = null;
            if (wAddinDoc == null || wDriveDocument == null || wAddinDoc.FileType != EnumFileType.FILE_TYPE_WORKSITE ||
                wAddinDoc.WDocument == null || wDriveDocument.DocumentProfile == null)
            {
                Log.TraceExit();
                return false;
            }

            IWDocument wSourceDocument = wAddinDoc.WDocument;
            IWDocument wTargetDoc = wDriveDocument.DocumentProfile;
            if (wTargetDoc.DocNum != wSourceDocument.DocNum)
            {
                Log.TraceExit();
                return false;
            }

            // Example: drive version 4, recent version 3. With the server offline, the drive
            // profile is returned as the update. With the server reachable, the next branch
            // returns false, leaving the server to decide.
            if (wTargetDoc.VersionNumber > wSourceDocument.VersionNumber && !ValidateServerConnection(wSourceDocument))
            {
                wUpdatedDoc = wTargetDoc;
                Log.TraceExit($"Drive file has newer version: {wTargetDoc.VersionNumber} than recent file {wSourceDocument.ID}.");
                return true;
            }
            else if (wTargetDoc.VersionNumber != wSourceDocument.VersionNumber)
            {
                Log.TraceExit($"Recent file {wSourceDocument.ID} has different version: {wSourceDocument.VersionNumber} than drive file {wTargetDoc.VersionNumber}.");
                return false;
            }
            // Versions are equal here, so only the content time decides. A result of 1 makes the
            // drive profile the update.
            if (MiscUtility.IsSameTime(wDriveDocument.ModifiedDate, wSourceDocument.FileModifyDate) == 1)
            {
                wUpdatedDoc = wTargetDoc;
                Log.TraceExit("Drive file has newer contents " + wDriveDocument.Paths[0] + " than recent file " + wSourceDocument.FilePath + ".");
                return true;
            }

            Log.TraceExit();
            return false;
        }

        /// <summary>
        /// Handles a file of drive type. The checks run in a fixed order: another open copy, an
        /// opened drive or Recent copy, checkout state, the drive Updated flag, a Recent copy
        /// checked out here, a modified Recent copy, and finally staleness. The first check that
        /// finds something ends the method.
        /// </summary>
        private void HandleOpenedWorkDriveDocument(IWAddinFile wAddinDoc, out IWDetectDriveConflict need2Handle)
        {
            Log.TraceEnter();
            need2Handle = IWDetectDriveConflict.NO_CONFLICT;
            IWDriveDocument wDriveDocument = wAddinDoc.DriveDocument;
            // A file without an attached drive document is looked up by its path. If none is
            // found, there is no conflict.
            if (wDriveDocument == null)
                wDriveDocument = iwObjects.WGlobals.DriveDocumentFactory.CreateDocumentByFilePath(wAddinDoc.FullName);
            if (wDriveDocument == null)
            {
                Log.TraceExit("No drive document found for '" + wAddinDoc.FullName + "'.");
                return;
            }

            need2Handle = AnotherDriveFileOpened(wAddinDoc, wDriveDocument);
            if (need2Handle != 0)
            {
                Log.TraceExit($"Found a copy of the file. CloseSource: {this.CloseSource}, ExistingFile: '{this.ExistingOpenedFile?.FullName}', CloseTargetFile: '{this.TargetFile2Close}', OpenTargetFile: '{this.TargetFile2Open}'");
                return;
            }

            // Looks for the same document already open under its drive path or its Recent-folder
            // path.
            CheckFileOpened(wAddinDoc, wDriveDocument, out need2Handle);
            if (need2Handle != IWDetectDriveConflict.NO_CONFLICT)
            {
                Log.TraceExit("Found opened file");
                return;
            }

            // Stops when the file is checked out, even when FileCheckedout returns true without
            // setting a conflict. That case is the local checkout the user can keep editing.
            if (FileCheckedout(wDriveDocument, out need2Handle) || need2Handle != 0)
            {
                Log.TraceExit($"File '{wDriveDocument.DocumentProfile.ID}' is checked out. OpenTargetFile: '{TargetFile2Open}', CloseSource: {CloseSource}");
                return;
            }

            // Drive copies flagged as Updated are left untouched, as the log text explains.
            if (wDriveDocument.Updated)
            {
                Log.TraceExit("Drive file has been marked as InUse or CheckedOut, just don't do anything.");
                return;
            }

            // The Recent-folder path is computed once and reused both for the lookups below and as
            // the download target.
            string recentPath = Com.daldaTia.iwCommandUtilities.WDocumentManager.GetDocumentFullPath(wDriveDocument.DocumentProfile, this.Options, false, false);
            IWDocument recentWDoc = Com.daldaTia.iwCommandUtilities.WDocumentManager.GetWObjectFromPath(recentPath);
            // A Recent copy checked out on this device takes precedence, so the drive file is
            // closed and the checkout path is opened.
            if (recentWDoc != null && recentWDoc.IsDocumentCheckedOutByMeAtThisDevice)
            {
                need2Handle = IWDetectDriveConflict.FILE_CHECKOUT_BY_ME_NEED_OPEN;
                this.CloseSource = true;
                this.TargetFile2Open = recentWDoc.checkout_path;
                Log.TraceExit($"CloseSource: {this.CloseSource}, TargetFile2Open: {this.TargetFile2Open}.");
                return;
            }

            // Local edits in the Recent copy win over the drive file, so the Recent file is opened
            // instead.
            if (recentWDoc != null && Com.daldaTia.iwCommandUtilities.WDocumentManager.IsWorkSiteFileModified(recentWDoc, this.Options))
            {
                need2Handle = IWDetectDriveConflict.FILE_UPDATED_ONLINE;
                this.CloseSource = true;
                this.TargetFile2Open = recentWDoc.FilePath;
                Log.TraceExit($"CloseSource: {this.CloseSource}, TargetFile2Open: {this.TargetFile2Open}.");
                return;
            }

            // When the drive content is stale, the drive file is always closed. What follows
            // decides whether the Recent copy can be opened directly or must be downloaded first.
            if (DetectSourceFileStaled(wAddinDoc, wDriveDocument, out IWDocument wUpdatedDoc))
            {
                need2Handle = IWDetectDriveConflict.FILE_STALED_NEED_RELOAD;
                this.CloseSource = true;
                Log.Debug("Drive file '" + wDriveDocument.Paths[0] + "' has staled contents, the file will be reopened from Recent folder.");

                // With no Recent copy present, the updated profile is redirected to the expected
                // Recent path so that the caller downloads it there.
                if (recentWDoc == null)
                {
                    this.TargetFile2DownloadAndOpen = wUpdatedDoc;
                    this.TargetFile2DownloadAndOpen.FilePath = recentPath;
                    Log.TraceExit("Recent file '" + recentPath + " does not exist, download to that location and reopen it");
                    return;
                }

                DateTime prevFileModifyTimeS, prevEditTime, currFileModifyTime, currEditTime;
                prevFileModifyTimeS = recentWDoc.FileModifyDate;
                prevEditTime = recentWDoc.EditDate;
                currEditTime = wUpdatedDoc.EditDate;
                currFileModifyTime = wUpdatedDoc.FileModifyDate;

                // The Recent copy itself is compared with the update. If either date pair returns
                // 1, the Recent copy is also behind and is re-downloaded; otherwise it is opened
                // as it is.
                if (MiscUtility.IsSameTime(currEditTime, prevEditTime) == 1 || MiscUtility.IsSameTime(currFileModifyTime, prevFileModifyTimeS) == 1)
                {
                    need2Handle = IWDetectDriveConflict.FILE_STALED_NEED_REDOWNLOAD;
                    this.TargetFile2DownloadAndOpen = wUpdatedDoc;
                    Log.TraceExit("Recent file '" + recentWDoc.FilePath + "' has staled contents, needs to be redownloaded and opened.");
                    return;
                }
                this.TargetFile2Open = recentWDoc.FilePath;
                Log.TraceExit("Drive file's contents is staled, needs to open from Recent folder.");
            }
            else
            {
                need2Handle = IWDetectDriveConflict.NO_CONFLICT;
                Log.TraceExit("No conflict. Drive file '" + wDriveDocument.Paths[0] + "' is up-to-date.");
            }
        }

        /// <summary>
        /// Returns false, with NO_CONFLICT, when the profile is checked out neither by this user
        /// nor to the current location. A local checkout returns true without a conflict. A
        /// checkout path found in Recent, or present as a file or URL, returns true with a conflict
        /// and tells the caller to open that path.
        /// </summary>
        private bool FileCheckedout(IWDriveDocument wSourceDriveDocument, out IWDetectDriveConflict detectDriveConflict)
        {
            detectDriveConflict = IWDetectDriveConflict.NO_CONFLICT;
            IWDocument docProfile = wSourceDriveDocument.DocumentProfile;
            if (!docProfile.IsDocumentCheckedOutByMe && !docProfile.IsCheckedout2CurrentLocation)
                return false;

            if (wSourceDriveDocument.CheckedOutLocally)
            {
                // Points the profile at the local drive path so that later work uses the
                // checked-out file.
                docProfile.FilePath = wSourceDriveDocument.Paths[0];
                Log.Debug("'" + docProfile.FilePath + "' has been checked out. User can continue to work on it.");
                return true;
            }

            if (Com.daldaTia.iwCommandUtilities.WDocumentManager.IsDocumentInRecent(this, docProfile.checkout_path))
            {
                detectDriveConflict = IWDetectDriveConflict.FILE_CHECKOUT_BY_ME_NEED_OPEN;
                this.CloseSource = true;
                TargetFile2Open = docProfile.checkout_path;
                return true;
            }

            // FileExists returns a type code. Only the file and URL codes lead to opening the
            // checkout path; anything else falls through to false.
            int iRet = FileUtil.FileExists(docProfile.checkout_path);
            if (iRet == (int)IWFileExist.FILESYSTEM_ITEM_TYPE_FILE)
            {
                Log.Info("Should not happen for integrated files. The file was checked out to another path: '" +
                    docProfile.checkout_path + "'");
                this.CloseSource = true;
                TargetFile2Open = docProfile.checkout_path;
                detectDriveConflict = IWDetectDriveConflict.FILE_CHECKOUT_BY_OTHERS_BUT_EXIST;
                return true;
            }
            if (iRet == (int)IWFileExist.FILESYSTEM_ITEM_TYPE_URL)
            {
                Log.Info("The file was checked out to an url path: '" + docProfile.checkout_path + "'");
                this.CloseSource = true;
                TargetFile2Open = docProfile.checkout_path;
                detectDriveConflict = IWDetectDriveConflict.FILE_CHECKOUT_BY_OTHERS_BUT_EXIST;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets FILE_OPENED or RECENT_FILE_OPENED, through SetCloseTypeOnOpenedTargetFile, when
        /// another copy of the document is open under a path other than the source's own. Paths are
        /// compared case-insensitively.
        /// </summary>
        private void CheckFileOpened(IWAddinFile wAddinDoc, IWDriveDocument wDriveDocument, out IWDetectDriveConflict detectDonflict)
        {
            Log.TraceEnter();
            detectDonflict = IWDetectDriveConflict.NO_CONFLICT;
            if (wDriveDocument == null)
            {
                Log.TraceExit();
                return;
            }

            IWIntegratedDocument integratedDoc;
            // Multiple drive paths or a missing workspace ID or name make a plain path lookup
            // unreliable, so the application is asked to match the document by source instead.
            if (wDriveDocument.Paths.Length > 1 || String.IsNullOrEmpty(wDriveDocument.DocumentProfile.workspace_id) ||
                String.IsNullOrEmpty(wDriveDocument.DocumentProfile.workspace_name))
            {
                if (IntegratedApplication.IsFileOpenedBySource(wDriveDocument, true, out integratedDoc) &&
                     String.Compare(integratedDoc.FullName, wAddinDoc.FullName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    detectDonflict = IWDetectDriveConflict.FILE_OPENED;
                    SetCloseTypeOnOpenedTargetFile(integratedDoc);
                    Log.TraceExit($"CloseSource: {this.CloseSource}, CloseAnotherFile: '{this.TargetFile2Close}'");
                    return;
                }
            }
            // A single drive path is checked directly, skipping the case where that path is the
            // source file itself.
            if (wDriveDocument.Paths.Length == 1 && String.Compare(wAddinDoc.FullName, wDriveDocument.Paths[0], StringComparison.OrdinalIgnoreCase) != 0 &&
                IntegratedApplication.IsFileOpened(wDriveDocument.Paths[0], out integratedDoc))
            {
                Log.Debug(wDriveDocument.Paths[0] + " is opened.");
                detectDonflict = IWDetectDriveConflict.FILE_OPENED;
                SetCloseTypeOnOpenedTargetFile(integratedDoc);
                Log.TraceExit($"CloseSource: {this.CloseSource}, ExistingTargetFile: '{ExistingOpenedFile?.FullName}' CloseTargetFile: '{this.TargetFile2Close}'");
                return;
            }

            // The Recent path comes from the file's own profile, or from the drive profile when
            // the file has none.
            IWDocument wFileProfile = wAddinDoc.WDocument;
            if (wFileProfile == null)
                wFileProfile = wDriveDocument?.DocumentProfile;
            string recentPath = Com.daldaTia.iwCommandUtilities.WDocumentManager.GetDocumentFullPath(wFileProfile, this.Options, false, false);
            if (String.IsNullOrEmpty(recentPath))
            {
                Log.TraceExit("No conflict. Unable to get ideal recent file path.");
                return;
            }
            // An open Recent copy can only exist if the file is on disk, so a missing file ends
            // the check with no conflict.
            if (FileUtil.FileExists(recentPath) != (int)IWFileExist.FILESYSTEM_ITEM_TYPE_FILE)
            {
                Log.TraceExit("No conflict. '" + recentPath + "' does not exist locally.");
                return;
            }
            if (String.Compare(recentPath, wAddinDoc.FullName, StringComparison.OrdinalIgnoreCase) != 0 && IntegratedApplication.IsFileOpened(recentPath, out integratedDoc))
            {
                Log.Debug(recentPath + " is opened.");
                detectDonflict = IWDetectDriveConflict.RECENT_FILE_OPENED;
                SetCloseTypeOnOpenedTargetFile(integratedDoc);
                Log.TraceExit($"CloseSource: {this.CloseSource}, ExistingTargetFile: '{ExistingOpenedFile?.FullName}' CloseTargetFile: '{this.TargetFile2Close}'");
            }
        }

        /// <summary>
        /// Checks every drive path other than the source's own and returns FILE_OPENED for the
        /// first one that is open in the application. For a drive-type source with a single path,
        /// no check is made. With no application or no source path, the method returns NO_CONFLICT.
        /// </summary>
        private IWDetectDriveConflict AnotherDriveFileOpened(IWAddinFile sourceFile, IWDriveDocument wDriveDocument)
        {
            IWDetectDriveConflict detectConlict = IWDetectDriveConflict.NO_CONFLICT;
            if (wDriveDocument == null || sourceFile == null || IntegratedApplication == null || String.IsNullOrEmpty(sourceFile.FullName))
                return detectConlict;

            if (wDriveDocument.Paths?.Length > 1 || sourceFile.FileType != EnumFileType.FILE_TYPE_WORKDRIVE)
            {
                foreach (string filepath in wDriveDocument.Paths)
                {
                    if (String.Compare(filepath, sourceFile.FullName, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        try
                        {
                            // A failure on one path is published to the cloud log and the loop
                            // moves on to the next path, so one bad path does not stop the scan.
                            if (IntegratedApplication.IsFileOpened(filepath, out IWIntegratedDocument integratedDoc))
                            {
                                if (SetCloseTypeOnOpenedTargetFile(integratedDoc))
                                {
                                    return IWDetectDriveConflict.FILE_OPENED;
                                }
                                else
                                    (integratedDoc as IDisposable)?.Dispose();
                            }
                        }
                        catch (Exception ex)
                        {
                            iwObjects.WProdCloudLog.PublishException(ExceptionType.ERROR, ex, ex.StackTrace);
                        }
                    }
                }
            }
            return detectConlict;
        }

        /// <summary>
        /// Decides how the caller resolves a clash with an already-open copy and returns true for
        /// any non-null document. A read-only, saved copy is released and recorded for closing,
        /// keeping the source open. Any other copy is kept as ExistingOpenedFile, and the source is
        /// marked for closing instead.
        /// </summary>
        private bool SetCloseTypeOnOpenedTargetFile(IWIntegratedDocument integratedDoc)
        {
            if (integratedDoc == null) return false;
            if (integratedDoc.IsReadOnly && integratedDoc.Saved)
            {
                this.TargetFile2Close = integratedDoc.FullName;
                this.CloseSource = false;
                (integratedDoc as IDisposable)?.Dispose();
                return true;
            }
            else
            {
                this.CloseSource = true;
                this.ExistingOpenedFile = integratedDoc;
                return true;
            }
        }

        /// <summary>
        /// Asks the server for the current profile without UI. Returns true whenever the server
        /// answers, and false when the document has no profile, the server is unreachable, or the
        /// command fails. updatedDoc is set only when the server dates are newer.
        /// </summary>
        private bool GetLatestDocProfileFromOnline(IWAddinFile wAddinDoc, out IWDocument updatedDoc)
        {
            Log.TraceEnter();
            updatedDoc = null;
            IWDocument wDoc = wAddinDoc.FileType == EnumFileType.FILE_TYPE_WORKDRIVE ? wAddinDoc.DriveDocument?.DocumentProfile : wAddinDoc.WDocument;
            if (wDoc == null)
            {
                Log.TraceExit($"Source FileType : {wAddinDoc.FileType}. Unable to get WDocument. ");
                return false;
            }

            if (ValidateServerConnection(wDoc))
            {
                // A fresh context collection is used so the lookup cannot disturb this command's
                // own context items.
                WContextItems onlineContextItems = new WContextItems();
                WAddinGetWDocument onlineCmd = new WAddinGetWDocument
                {
                    ActiveFile = wAddinDoc,
                    IsUIVisible = false,
                    SelectionType = IWEnumSelectionType.SELECTION_TYPE_ACTIVELIB,
                    AttemptFileOperation = IWEnumAttemptFileOperation.ATTEMPT_FILE_OPERATION_FIND_AND_CHECKOUT,
                    ApplicationName = this.ApplicationName,
                    ApplicationObject = this.ApplicationObject,
                    IntegratedApplication = this.IntegratedApplication,
                    ContextItems = onlineContextItems
                };

                // The dates are captured before Execute, since the server copy is compared with
                // them afterwards.
                DateTime prevFileModifyTimeS, prevEditTime, currFileModifyTime, currEditTime;
                prevFileModifyTimeS = wDoc.FileModifyDate;
                prevEditTime = wDoc.EditDate;
                // The command reads the document from "daldaTia.SelectedWObject" and replaces it
                // there with the server's copy, which is read back below.
                onlineCmd.ContextItems.Add("daldaTia.SelectedWObject", wDoc);

                if (onlineCmd.Execute() == IWConstants.IWCMDRC_OK)
                {
                    if (onlineCmd.ContextItems.ObjectByName("daldaTia.SelectedWObject") is IWDocument currProfile)
                    {
                        currEditTime = currProfile.EditDate;
                        currFileModifyTime = currProfile.FileModifyDate;
                        // If IsSameTime returns 1 for either the edit date or the file-modify
                        // date, the server copy counts as newer.
                        if (MiscUtility.IsSameTime(currEditTime, prevEditTime) == 1 || MiscUtility.IsSameTime(currFileModifyTime, prevFileModifyTimeS) == 1)
                        {
                            updatedDoc = currProfile;
                            Log.TraceExit("Doc " + currProfile.ID + " has newer online changes.");
                            return true;
                        }
                    }

                    Log.TraceExit("File " + wAddinDoc.FullName + " is up-to-date.");
                    return true;
                }

                Log.TraceExit("Unable to get doc " + wDoc.ID + "'s infomation from server.");
                return false;
            }

            Log.TraceExit("Server is offline. ");
            return false;
        }

        /// <summary>
        /// Uses the cached reachability status first. Only when that status is neither OK nor
        /// FAILED does it ask the server's IsReachable. A document or server that is null counts as
        /// offline.
        /// </summary>
        private static bool ValidateServerConnection(IWDocument wDocument)
        {
            IWDaldaTiaServer iwSingleServer = wDocument?.Server;
            if (iwSingleServer == null) return false;
            if (iwSingleServer.LastReachableStatus == (int)IWReachable.REACHABLE_OK)
                return true;
            else if (iwSingleServer.LastReachableStatus == (int)IWReachable.REACHABLE_FAILED)
                return false;
            return iwSingleServer.IsReachable;
        }
        #endregion
    }
}
