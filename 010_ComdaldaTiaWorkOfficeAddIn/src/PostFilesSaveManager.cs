/*
 * Tracks local files that stay open after a Save As to another location, so that the online file
 * can be released and the local copy cleaned up on close. It listens to three FileSaveManager
 * events. After a local Save As it records the source file and its last-write UTC time, on close
 * it may offer to delete an unchanged local copy, and on delete it drops the entry. Two
 * dictionaries keyed by the upper-cased path hold the file and its recorded time, and they are
 * added to and removed from together. Files still in use when deletion is asked for are queued,
 * and a scheduler retries them until the queue empties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using Com.daldaTia.iwAddinObjects;
using File = System.IO.File;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// This class is responsible for dealing with the files 
    /// which have been saved to local or server, but still have 
    /// a lot of works to do before closing. Such as deleting the reserve copy.
    /// </summary>
    public class PostFilesSaveManager : IDisposable
    {
        /// <summary>
        /// Keyed by the upper-cased document file path, or by the full name when no path is known.
        /// </summary>
        private Dictionary<string, IWAddinFile> _aPostSavedFile;
        /// <summary>
        /// Holds the last-write UTC time taken when each file was recorded; on close it is compared
        /// to tell whether the local copy changed since.
        /// </summary>
        private Dictionary<string, DateTime> _aModifiedDate;

        private IWorkScheduler _monitorFileDelTimer;
        /// <summary>
        /// Upper-cased full names of files that were in use when deletion was requested, each
        /// queued once; OnDelFile retries the first one.
        /// </summary>
        private List<string> _a2DelFile;

        protected PostFilesSaveManager()
        {
        }
        public PostFilesSaveManager(FileSaveManager saveMgr)
        {
            // The tick handler is attached here, but the scheduler is started only from
            // DeleteLocalFile when names remain queued.
            _monitorFileDelTimer = new WScheduler { Interval = 500 };
            _monitorFileDelTimer.Tick += OnDelFile;

            FileSaveManager = saveMgr;
            FileSaveManager.DocumentAfterLocalSaveAs += FileSaveManager_DocumentAfterLocalSaveAsFile;
            FileSaveManager.DocumentBeforeClose += FileSaveManager_DocumentBeforeClose;
            FileSaveManager.DocumentDeleted += FileSaveManager_DocumentDeleted;

            _aPostSavedFile = new Dictionary<string, IWAddinFile>();
            _aModifiedDate = new Dictionary<string, DateTime>();
            _a2DelFile = new List<string>();
        }

        /// <summary>
        /// Drops the deleted file from both dictionaries; a name with no entries is ignored.
        /// </summary>
        private void FileSaveManager_DocumentDeleted(object sender, FileDeletedEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            RemoveFromCachedList(args.FileName);
        }

        private void FileSaveManager_DocumentBeforeClose(object sender, FileBeforeCloseEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            IWAddinFile addinFile = args.AddinFile;
            // Only files recorded by a Save As that are also portable documents are handled; any
            // other file closes with no change here.
            if (addinFile != null && IsFileinPostSavedList(addinFile.FullName))
            {
                if (WPortableManager.IsPortableDocument(addinFile.WDocument))
                {
                    DateTime modifiedDate;
                    // IsSameTime returning 0 means the current last-write time matches the
                    // recorded one, so the local copy was not edited after the Save As.
                    if (_aModifiedDate.TryGetValue(addinFile.FullName.ToUpperInvariant(), out modifiedDate) &&
                        MiscUtility.IsSameTime(new FileInfo(addinFile.FullName).LastWriteTimeUtc, modifiedDate) == 0)
                    {
                        // This is set before the prompt, so the close skips saving whatever the
                        // user answers.
                        args.SkipSaveOnClose = true;
                        // Button2 is No, so the default choice deletes the local copy;
                        // DeleteLocalFile drops the cache entry itself on success, or queues the
                        // file if it is still in use.
                        if (iwMessageBox.Show(
                                string.Format(LocalizableResources.PROMPT_KEEP_OFFLINE_FILE, addinFile.Name),
                                LocalizableResources._DALDATIA_NORMAL,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                MessageBoxDefaultButton.Button2) == DialogResult.No)
                        {
                            DeleteLocalFile(addinFile);
                            return;
                        }
                    }

                    // Reached when the user keeps the file, when it changed since the Save As, or
                    // when no time was recorded, so later closes do not prompt again.
                    RemoveAddinFromCachedList(addinFile);
                }
            }
        }

        public FileSaveManager FileSaveManager { get; set; }
        private void FileSaveManager_DocumentAfterLocalSaveAsFile(object sender, PostFileSaveEventArgs args)
        {
            if (args == null)
                return;

            IWAddinFile preSaveFile = args.PreSaveFile;
            if (preSaveFile == null)
                return;


            // Recording comes first, so the branches below may remove the entry that was just
            // added.
            Add2PostSavedCollection(args);

            bool canceled = false;

            // A full name equal to the bare name means the document has no path yet; if the
            // application no longer has it open, the entry just recorded is dropped.
            if (string.CompareOrdinal(preSaveFile.FullName, preSaveFile.Name) == 0 &&
                args.OfficeApplication != null && !args.OfficeApplication.IsFileOpened(preSaveFile.FullName))
            {
                //Remove the file from the cache if user cancel the file save operation.
                RemoveAddinFromCachedList(preSaveFile);
                return;
            }


            // The entry is dropped only when the release succeeded and HandleFileClose did not set
            // the cancel flag; a sync after a fixed-format export leaves the flag false.
            if (ReleaseOnlineFile(args, ref canceled) && !canceled)
            {
                //remove the catched file from daldaTia 
                RemoveAddinFromCachedList(preSaveFile);
            }
        }



        /// <summary>
        /// Refreshes wCurrentFile from the active document (the ref call can replace the caller's
        /// reference) and updates its link stream info before copying, so the clone carries the
        /// refreshed state.
        /// </summary>
        public IWAddinFile CloneTobeSavedFile(ref IWAddinFile wCurrentFile)
        {
            FileSaveManager.GetActiveDocument4WAddinFile(ref wCurrentFile, true);
            FileSaveManager.UpdateLinkStreamInfo(wCurrentFile);
            return WAddinFile.CreateInstance(wCurrentFile);
        }

        private bool IsFileinPostSavedList(string strFileName)
        {
            // Keys are stored upper-cased, so lookups ignore case; a null or empty name is never
            // found.
            string key = strFileName?.ToUpperInvariant();
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }

            return _aPostSavedFile.ContainsKey(key);
        }

        private void RemoveAddinFromCachedList(IWAddinFile wAddinFile)
        {
            if (wAddinFile != null && !string.IsNullOrEmpty(wAddinFile.FullName))
            {
                RemoveFromCachedList(wAddinFile.FullName);
            }
        }

        #region Operations on the online file

        /// <summary>
        /// If the used opened a new file and saved to the legacy daldaTia location. Then we need to release the online-opened file.
        /// </summary>
        /// <param name="args">holds the file we are saving, and about to save.</param>
        ///  <param name="Cancel">state passed on to the HandleFileClose function.</param>
        protected bool ReleaseOnlineFile(PostFileSaveEventArgs args, ref bool Cancel)
        {
            IWAddinFile preSaveFile = args.PreSaveFile;
            IWDocument virtualDocument = args.VirtualDocument;
            IExportAsFixedFormatParams fixedFormatParams = args.FixedFormatParams;

            // An unknown type is resolved once and written back onto the file, so later calls skip
            // the inspection.
            if (preSaveFile.FileType == EnumFileType.Unknown)
            {
                preSaveFile.FileType = OfficeFileInspector.GetFileType(args.OfficeApplication, preSaveFile.Object, preSaveFile.FullName);
            }

            if (preSaveFile.FileType != EnumFileType.OnlineDocFile)
                return false;

            if (preSaveFile.ReadOnly)
                return false;

            // For a fixed-format export, the source must be a non-virtual document with the same
            // document number as the export target; otherwise nothing is released.
            if (fixedFormatParams != null)
            {
                if (preSaveFile.WDocument == null ||
                    preSaveFile.WDocument.IsOfflineVirtual ||
                    virtualDocument.DocNum != preSaveFile.WDocument.DocNum)
                {
                    return false;
                }
            }

            // Release happens only when the save targeted a different document: the IDs differ, or
            // the virtual document has a VirtualID unlike its own ID. With equal IDs and an empty
            // VirtualID, the method returns false.
            if (string.Compare(preSaveFile.WDocument.ID, virtualDocument.ID, StringComparison.OrdinalIgnoreCase) != 0
                || (!string.IsNullOrEmpty(virtualDocument.VirtualID) &&
                    string.Compare(virtualDocument.VirtualID, virtualDocument.ID, StringComparison.OrdinalIgnoreCase) != 0))
            {
                /// HandleFileClose will validate the name length, so we don't do this task once again.
                /// We only handle required fields here, which has been tested strictly.
                if (preSaveFile.WDocument.MissedRequiredFields)
                {
                    // Each required field still empty on the source document is filled from the
                    // virtual document; fields that already hold a value are kept.
                    foreach (WSProfileAttributeID attributeType in preSaveFile.WDocument.RequiredFields)
                    {
                        if (preSaveFile.WDocument.GetAttributeValueByID(attributeType) == null)
                        {
                            preSaveFile.WDocument.SetAttributeByID(attributeType, virtualDocument.GetAttributeValueByID(attributeType));
                        }
                    }
                }

                // An export only syncs the file and leaves Cancel untouched, while a regular save
                // goes through HandleFileClose, which can set it.
                if (fixedFormatParams != null)
                {
                    return FileSaveManager.SyncTodaldaTia(preSaveFile);
                }

                return FileSaveManager.HandleFileClose(preSaveFile, ref Cancel);
            }

            return false;
        }


        /// <summary>
        /// If the used opened a new file and saved to the new  daldaTia location. Then we need to clear the local file 
        /// to avoid continuely the file edit and save.
        /// </summary>
        public bool DeleteLocalFile(IWAddinFile wCurrentFile)
        {
            // The scheduler stays idle while the queue changes, and restarts at the end only if
            // names remain.
            _monitorFileDelTimer.Stop();
            bool bRet = false;
            if (wCurrentFile != null && IsFileinPostSavedList(wCurrentFile.FullName))
            {
                // A file already gone from disk counts as success at this point.
                if (FileUtil.FileExists(wCurrentFile.FullName) != FileUtil.FileExistResult.fileExisted)
                {
                    bRet = true;
                }

                // A locked file is queued by its upper-cased name, and bRet keeps the value set
                // above, so a locked file that still exists returns false.
                if (FileUtil.IsInUse(wCurrentFile.FullName))
                {
                    string strFileName = wCurrentFile.FullName.ToUpperInvariant();
                    if (!_a2DelFile.Contains(strFileName))
                    {
                        _a2DelFile.Add(strFileName);
                    }
                }
                else
                {
                    // For a file that is not in use, the delete result replaces bRet, even when
                    // the file was missing.
                    bRet = FileUtil.DeleteFile(wCurrentFile.FullName);
                    Log.Debug(wCurrentFile.FullName + " has been deleted.");
                }
            }

            if (bRet)
            {
                string strFileName = wCurrentFile.FullName.ToUpperInvariant();
                _a2DelFile.Remove(strFileName);
                RemoveAddinFromCachedList(wCurrentFile);
            }

            if (_a2DelFile.Count > 0)
            {
                _monitorFileDelTimer.Start();
            }

            return bRet;
        }
        #endregion

        #region helper functions



        /// <summary>
        /// Records a file to a map with unique name.
        /// </summary>
        /// <param name="args"></param>
        private void Add2PostSavedCollection(PostFileSaveEventArgs args)
        {
            IWAddinFile preSaveFile = args.PreSaveFile;
            IWDocument virtualDocument = args.VirtualDocument;
            if (preSaveFile == null || virtualDocument == null)
                return;

            Log.TraceEnter();
            // Prefers the document's recorded file path and falls back to the full name; either is
            // upper-cased to match the other lookups.
            string pathWildcardString = string.Empty;
            if (!string.IsNullOrEmpty(preSaveFile.WDocument?.FilePath))
            {
                pathWildcardString = preSaveFile.WDocument.FilePath.ToUpperInvariant();
            }
            else if (!string.IsNullOrEmpty(preSaveFile.FullName))
            {
                pathWildcardString = preSaveFile.FullName.ToUpperInvariant();
            }

            if (string.IsNullOrEmpty(pathWildcardString))
            {
                Log.TraceExit("Current file's path is null");
                return;
            }

            if (string.IsNullOrEmpty(virtualDocument.FilePath))
            {
                Log.TraceExit("Virtual path is null.");
                return;
            }

            // Saving onto the same path leaves no separate copy to clean up, so nothing is
            // recorded.
            if (string.Compare(pathWildcardString, virtualDocument.FilePath, StringComparison.OrdinalIgnoreCase) == 0)
            {
                Log.TraceExit("Will not cached the file when saving to itself.");
                return;
            }

            // Any entry keyed by the file's full name or by the recorded path is dropped first,
            // because Dictionary.Add throws on a key that is already present.
            RemoveAddinFromCachedList(preSaveFile);
            RemoveFromCachedList(pathWildcardString);

            // Only a file still open in the application and present on disk is recorded, with the
            // last-write time that DocumentBeforeClose compares later.
            if (args.OfficeApplication != null && args.OfficeApplication.IsFileOpened(preSaveFile.FullName) &&
                FileUtil.FileExists(preSaveFile.FullName) == FileUtil.FileExistResult.fileExisted)
            {
                FileInfo fileInfo = new FileInfo(preSaveFile.FullName);
                _aModifiedDate.Add(pathWildcardString, fileInfo.LastWriteTimeUtc);
                _aPostSavedFile.Add(pathWildcardString, preSaveFile);
            }

            Log.TraceExit();
        }


        /// <summary>
        /// Remove the file from the collection if it doesn't exist any more.
        /// </summary>
        private void RemoveFromCachedList(string strFileName)
        {
            // Removes the key from both dictionaries; a missing key changes nothing.
            string key = strFileName?.ToUpperInvariant();
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            if (_aPostSavedFile.ContainsKey(key))
            {
                _aPostSavedFile.Remove(key);
            }

            if (_aModifiedDate.ContainsKey(key))
            {
                _aModifiedDate.Remove(key);
            }
        }

        /// <summary>
        /// Each tick retries only the first queued name through DeleteLocalFile, which restarts the
        /// scheduler while names remain.
        /// </summary>
        private void OnDelFile(object sender, EventArgs e)
        {
            _monitorFileDelTimer.Stop();
            if (_a2DelFile.Count == 0)
                return;

            string filename = _a2DelFile[0];
            // The first name is retried only while it still has a cached entry, looked up with the
            // same upper-cased key the queue uses.
            if (_aPostSavedFile.ContainsKey(filename))
            {
                DeleteLocalFile(_aPostSavedFile[filename]);
            }
        }
        #endregion

        #region IDispose implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            //Don't dispose managed objects owned by other objects.
            if (disposing)
            {
                // Handlers are detached before the collections are set to null, so later
                // FileSaveManager events no longer reach this instance; any exception during
                // teardown is swallowed.
                try
                {
                    _monitorFileDelTimer.Tick -= OnDelFile;
                    _monitorFileDelTimer.Dispose();
                    _monitorFileDelTimer = null;

                    FileSaveManager.DocumentAfterLocalSaveAs -= FileSaveManager_DocumentAfterLocalSaveAsFile;
                    FileSaveManager.DocumentBeforeClose -= FileSaveManager_DocumentBeforeClose;
                    FileSaveManager.DocumentDeleted -= FileSaveManager_DocumentDeleted;

                    _aPostSavedFile.Clear();
                    _aPostSavedFile = null;
                    _aModifiedDate.Clear();
                    _aModifiedDate = null;
                    _a2DelFile.Clear();
                    _a2DelFile = null;
                }
                catch
                {
                }
            }
        }

        #endregion
    }
}
