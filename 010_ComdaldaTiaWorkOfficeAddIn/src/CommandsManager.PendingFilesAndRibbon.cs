/*
 * Drains two pending-file lists for the Office add-in and keeps the add-in's backstage view and
 * ribbon controls current. Files waiting to be closed are checked one by one. A file is handed to
 * close handling only once Office no longer holds it, with a final pass on shutdown that ignores
 * locks. Files waiting to be deleted are removed from disk once nothing holds them. Ribbon
 * refreshes are posted through the stored synchronization context, so the ribbon is touched on
 * that context's thread. The rest tracks opened file paths, reads timing limits from the registry,
 * and resolves conflicts between an opened file and the drive copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Office.Core;
using daldaTia.iwObjects;
using daldaTia.iwCommands;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using System.Linq;
using daldaTia.Common.Properties;

namespace Com.daldaTia.WorkOfficeAddIn
{
    public partial class CommandsManager : StandardOleMarshalObject, IDisposable, IWAddinInterfaces.IWAddinCommon, IWTaskPanelActionHandler
    {
        #region Crash, SR handling

        /// <summary>
        /// Runs one full pass over the pending close and delete lists, for example when the
        /// close-monitor timer fires or when the host shuts down. The retry count, lock-ignoring
        /// flag and server-reachable flag start fresh on each call. They are then shared by
        /// reference across the recursive passes of HandleTobeClosedFiles.
        /// </summary>
        private void OnHandlingPendingFiles(Boolean shutdown)
        {
            // The whole pass runs under _thisLock, so other code holding the same lock cannot
            // change the pending collections or the timer mid-pass.
            lock (_thisLock)
            {
                Log.TraceEnter();
                // The timer is stopped before the pass so it cannot fire again while files are
                // being handled. HandleTobeClosedFiles starts it again only when files remain and
                // the host is not shutting down.
                _monitorFileCloseTimer.Stop();
                int retry = 0;
                Boolean ignoreLockedFile = false;
                Boolean isServerReachable = true;

                try
                {
                    HandleTobeClosedFiles(shutdown, ref ignoreLockedFile, ref isServerReachable, ref retry);
                }
                catch (Exception ex)
                {
                    // Any failure is logged as critical and not rethrown, so a bad entry cannot
                    // break the timer callback or the host's shutdown path.
                    WProdCloudLog.PublishException(ExceptionType.Critical, ex, "OnHandlingPendingFiles");
                }

                Log.TraceExit(string.Format("OnHandlingPendingFiles: for shutdown: {0}", shutdown));
            }
        }

        /// <summary>
        /// Walks the close list first and then the delete list, then decides whether to run itself
        /// again. On shutdown it can run again at most twice: once as a plain retry while retry is
        /// below 1, and once more with ignoreLockedFile set to true. That limits shutdown to three
        /// passes. The ref flags carry state between those passes.
        /// </summary>
        private void HandleTobeClosedFiles(bool shutdown, ref bool ignoreLockedFile, ref bool isServerReachable, ref int retry)
        {
            // If either collection is null the pass does nothing, even when the other one holds
            // entries.
            if ((this._aFilesNeed2Close == null) || (this._aFilesNeed2Del == null) || ((this._aFilesNeed2Close.Count == 0) && (this._aFilesNeed2Del.Count == 0)))
            {
                return;
            }

            // Declared outside both loops; the delete loop below looks the document up again for
            // each file it handles.
            IWOfficeDocument? document = null;

            Log.TraceEnter($"FilesNeed2Close's count = {this._aFilesNeed2Close.Count}.");
            // After every removal the enumerator is fetched again, so the walk restarts from the
            // first remaining entry instead of moving on from a changed dictionary.
            Dictionary<string, IWAddinInterfaces.IWAddinFile?>.Enumerator iteratorFileNeed2close = this._aFilesNeed2Close.GetEnumerator();
            // Entries that were handled but must stay in the list (a retry status or a cached
            // document still to dispose) are recorded here. When the walk restarts, they are
            // skipped for the rest of this pass and are not handled twice.
            HashSet<string> deferredKeys = new HashSet<string>();
            while (iteratorFileNeed2close.MoveNext())
            {
                KeyValuePair<string, IWAddinInterfaces.IWAddinFile?> entry = iteratorFileNeed2close.Current;
                if (deferredKeys.Contains(entry.Key))
                {
                    continue;
                }
                IWAddinInterfaces.IWAddinFile? addinFile = entry.Value;

                // A null value carries nothing to close, so its key is dropped and the walk
                // restarts.
                if (addinFile == null)
                {
                    Log.Debug("aFilesNeed2Close remove: " + entry.Key);
                    this._aFilesNeed2Close.Remove(entry.Key);
                    iteratorFileNeed2close = this._aFilesNeed2Close.GetEnumerator();
                    continue;
                }

                // This is the time a close-time handling request was recorded for this key, or
                // DateTime.MinValue when there was none. It drives the 500 ms shutdown window
                // below.
                DateTime dtAfterClose = _aFilesRequested2HandleAfterClose.ContainsKey(entry.Key)
                    ? _aFilesRequested2HandleAfterClose[entry.Key]
                    : DateTime.MinValue;

                Log.Debug("OnHandlingPendingFiles: '" + addinFile.FullName + "'");
                // If the local file is already gone, there is nothing to close, and the entry is
                // dropped without contacting the server.
                if (FileUtil.FileExists(addinFile.FullName) != FileUtil.FileExistResult.fileExisted)
                {
                    Log.Debug("OnHandlingPendingFiles - file no longer exist: " + addinFile.FullName);

                    // for saveas a new db doc, there would be a temporary default file exists locally.
                    // it would be left behind if user cancels the save as operation.
                    int iLastIndex = addinFile.FullName.LastIndexOf(".");
                    // This strips the last extension and deletes the sibling .tmp file. For
                    // example, C:\w\memo.docx leads to deleting C:\w\memo.tmp. A name with no dot,
                    // or whose only dot is its first character, is skipped.
                    if (iLastIndex > 0)
                    {
                        FileUtil.DeleteFile(addinFile.FullName.Substring(0,iLastIndex) + ".tmp");
                    }

                    Log.Info("OnHandlingPendingFiles: file '" + addinFile.FullName + "' does not exists locally");
                    this._aFilesNeed2Close.Remove(entry.Key);
                    iteratorFileNeed2close = this._aFilesNeed2Close.GetEnumerator();
                }
                else
                {
                    // 1. There is no handle for the file itself;
                    // 2. The cached Office Document is no longer open;
                    // 3. The local file that has not been cached on AddinFile is no longer opened
                    document = ((addinFile as IWAddinInterfaces.IWAddinFileCache).CachedOfficeDocument) ?? OfficeApplication.GetOfficeDocument(addinFile.FullName, false);
                    // The file is handled when Office no longer has it open (no document found, or
                    // the file not reported as opened) and no other process has it in use. On the
                    // final shutdown pass, ignoreLockedFile forces handling regardless of both
                    // checks.
                    if (((document == null || !OfficeApplication.IsFileOpened(addinFile.FullName)) && !FileUtil.IsInUse(addinFile.FullName)) || ignoreLockedFile)
                    {
                        IWDocument? wDoc = addinFile.WDocument;
                        if (wDoc != null)
                        {
                            // If the file's server is missing or unreachable, the entry is left in
                            // the list and skipped. The flag is set to false, which blocks the
                            // shutdown retries at the end of this method. The flag reflects only
                            // the last server checked.
                            if (wDoc.Server == null || !wDoc.Server.IsReachable)
                            {
                                isServerReachable = false;
                                continue;
                            }

                            isServerReachable = true;
                        }

                        Log.Debug("OnHandlingPendingFiles - close " + addinFile.FullName);
                        bool needDisposeCachedOfficeDocument = false;

                        if (wDoc != null)
                        {
                            // If no profile is found for the local path, the add-in file's own
                            // WDocument is written as the profile before the close step runs.
                            IWDocument? wr4File = WDocProfileManager.GetWDocumentFromPath(addinFile.FullName);
                            if (wr4File == null)
                            {
                                Log.Warn(addinFile.FullName + " don't have daldaTia prf.");
                                wr4File = addinFile.WDocument;
                                if (wr4File != null)
                                {
                                    WDocProfileManager.WriteDocumentProfile(wr4File, addinFile.FullName);
                                }
                            }
                        }

                        IWCommandExecuteStatus status = 0;
                        bool removeFromFileToClose = false;
                        Log.Debug($"???checkpoint {dtAfterClose}");
                        // if unlock on shutting down
                        bool fileClosed = this.Attempt2CloseFileonShutdown(shutdown, ignoreLockedFile, ref document, ref addinFile);
                        bool handedOverPostAppExit = false;

                        // constraint the time waited for closing the file to 500 ms only..
                        if (shutdown && !fileClosed)
                        {
                            // The elapsed time is measured from the recorded request. Recorded 200
                            // ms ago gives 200 < 500, so the file is handed to the out-of-process
                            // release manager. Recorded 800 ms ago, or never recorded (MinValue
                            // gives a huge elapsed time), skips the handoff and falls through to
                            // the normal close handling.
                            if ((DateTime.Now - dtAfterClose).TotalMilliseconds < 500)
                            {
                                Log.Warn("cannot handle the file on shutdown - " + addinFile.FullName);
                                // if we fail todo normal close, put it for dispatch in out of process.
                                _fileReleaseManager.HandleFilePostAppExit(addinFile);

                                // An error status together with the handoff flag makes sure the
                                // normal close handling below is skipped for this file.
                                status = IWCommandExecuteStatus.kExecutionStatusError;
                                handedOverPostAppExit = true;
                            }
                        }

                        if (!handedOverPostAppExit)
                        {
                            if (wDoc != null)
                            {
                                removeFromFileToClose = this.HandleFileClose(null, addinFile.FullName, ref needDisposeCachedOfficeDocument, ref status, ignoreLockedFile);
                            }
                            else
                            {
                                // Entries without a WDocument do not go through HandleFileClose.
                                // They go only to the classic-link restore step.
                                this.HandleRestoreClassicLinkInDriveFile(addinFile);
                            }
                        }

                        // This restarts the walk after each handled entry. The removal or deferral
                        // just below is what keeps the same entry from being handled again.
                        iteratorFileNeed2close = this._aFilesNeed2Close.GetEnumerator();
                        // On shutdown the entry is always dropped. Otherwise it is dropped unless
                        // the close left a cached document to dispose or asked for a retry, in
                        // which case it stays for the next timer pass.
                        if (shutdown || (!needDisposeCachedOfficeDocument && status != IWCommandExecuteStatus.kExecutionStatusRetry))
                        {
                            Log.Debug($"return : {removeFromFileToClose}, remove: {entry.Key} from FilesNeeds2Close");
                            this._aFilesNeed2Close.Remove(entry.Key);
                            iteratorFileNeed2close = this._aFilesNeed2Close.GetEnumerator();
                        }
                        else
                        {
                            // The entry remains in the dictionary for a later pass and is only
                            // skipped for the rest of this one.
                            deferredKeys.Add(entry.Key);
                        }
                    }
                }

                // removal from the _aFilesRequested2HandleAfterClose
                if (dtAfterClose != DateTime.MinValue && !this._aFilesNeed2Close.ContainsKey(entry.Key))
                {
                    // The recorded request time is forgotten once its key has left the close list.
                    // A deferred or skipped key keeps its timestamp.
                    this._aFilesRequested2HandleAfterClose.Remove(entry.Key);
                }
            }

            // This runs after the close loop on every pass, so deletions are attempted even when
            // some closes are still pending.
            if ((this._aFilesNeed2Del != null) && (this._aFilesNeed2Del.Count > 0))
            {
                Log.Debug($"FilesNeed2Del's count: {this._aFilesNeed2Del.Count}");
                iteratorFileNeed2close = this._aFilesNeed2Del.GetEnumerator();
                while (iteratorFileNeed2close.MoveNext())
                {
                    KeyValuePair<string, IWAddinInterfaces.IWAddinFile?> entry = iteratorFileNeed2close.Current;

                    IWAddinInterfaces.IWAddinFile addinFile = entry.Value;
                    // Null entries and files that are already gone are dropped without raising the
                    // deleted notification.
                    if (addinFile == null || FileUtil.FileExists(addinFile.FullName) != FileUtil.FileExistResult.fileExisted)
                    {
                        this._aFilesNeed2Del.Remove(entry.Key);
                        iteratorFileNeed2close = this._aFilesNeed2Del.GetEnumerator();
                        continue;
                    }

                    Log.Debug("OnHandlingPendingFiles: '" + addinFile.FullName + "'");
                    document = OfficeApplication.GetOfficeDocument(addinFile.FullName, true);

                    // Deletes the file only when it exists, is not in use and has no open Office
                    // document. If the delete fails, the entry is kept and the loop moves on to the
                    // next entry.
                    if ((FileUtil.FileExists(addinFile.FullName) == FileUtil.FileExistResult.fileExisted && !FileUtil.IsInUse(addinFile.FullName)) && (document == null))
                    {
                        Log.Debug("OnHandlingPendingFiles - file no longer exist: " + addinFile.FullName + ".");
                        // If the delete fails, the entry stays and the enumerator is not
                        // refetched, so the walk simply moves on to the next entry. The file is
                        // tried again on a later pass.
                        if (FileUtil.DeleteFile(addinFile.FullName))
                        {
                            Log.Info("OnHandlingPendingFiles: file '" + addinFile.FullName + "' has been deleted from local.");
                            // Removal comes before the notification, so handlers of the deleted
                            // event see the file already gone from the delete list.
                            this._aFilesNeed2Del.Remove(entry.Key);

                            // notify post file deleted
                            this.NotifyFileDeleted(addinFile);
                            iteratorFileNeed2close = this._aFilesNeed2Del.GetEnumerator();
                        }
                    }
                }
            }

            // The follow-up step depends on the close list only. Undeleted files wait for the next
            // call of this method.
            if (_aFilesNeed2Close.Count > 0)
            {
                // There might be chance the the API for close a document get reentried for
                // multi time when Outlook sends email with attachments.
                if (isServerReachable && shutdown && retry < 1)
                {
                    // This is the single plain retry on shutdown. It is allowed only while the
                    // server was last seen reachable.
                    retry++;
                    Log.Debug($"FilesNeed2Close's count: {_aFilesNeed2Del?.Count}, retry: {retry}");
                    HandleTobeClosedFiles(shutdown, ref ignoreLockedFile, ref isServerReachable, ref retry);
                }
                else if (!shutdown)
                {
                    // restart the timer on moving away, only for the new Word(2107)
                    _monitorFileCloseTimer.Start();
                }
                else if (!ignoreLockedFile && isServerReachable)
                {   // shurdown with locked files, reset and process this the last time
                    // This is the last shutdown pass. Locked and still-open files are handled
                    // anyway, which also enables the direct close attempt in
                    // Attempt2CloseFileonShutdown.
                    ignoreLockedFile = true;
                    HandleTobeClosedFiles(shutdown, ref ignoreLockedFile, ref isServerReachable, ref retry);
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Attempt to close the file on shutdown.
        /// </summary>
        /// <param name="shutdown">if the host application is about to shutdown</param>
        /// <param name="ignoreLockedFile">if to ignore the potential locked file..</param>
        /// <param name="officeObject">the cached office document object, might be reset to null</param>
        /// <param name="addinFile">the addin file object, should be always valid</param>
        /// <returns>True if the file is closed properly, otherwise false.</returns>
        private bool Attempt2CloseFileonShutdown(bool shutdown, bool ignoreLockedFile, 
            ref IWOfficeDocument? officeObject, ref IWAddinInterfaces.IWAddinFile? addinFile)
        {
            // Returns true only when all of these hold: the call is on shutdown, locks are
            // ignored, both objects are present, the document asks for close-time handling, and
            // Close(false) reports success. In every other case it returns false and the caller
            // may hand the file to the out-of-process release manager.
            bool rtnValue = false;
            if (shutdown && ignoreLockedFile && officeObject != null && addinFile != null)
            {
                // Documents that do not ask for close-time handling are left alone and reported as
                // not closed.
                if (officeObject.ShouldHandleAfterClose())
                {
                    Log.Debug("trying to " + addinFile.FullName + " close file on shutting down.");
                    // note, any async method calls on officeObject would fail with null pointer exception
                    if (officeObject.Close(false))
                    {
                        // Close is called with false, and only its boolean result decides the
                        // return value.
                        Log.Debug("Closed " + addinFile.FullName + ".");
                        rtnValue = true;
                    }
                }
            }
            return rtnValue;
        }

        #endregion

        /// <summary>
        /// Fills the backstage open view with the application context, then initializes the folders
        /// view and the favorites view in that order. Nothing happens if no backstage view command
        /// is available.
        /// </summary>
        public void WBSInitializeView()
        {
            IWAddinInterfaces.IWAddinBackstageView wAddin = GetWSBackstageViewOpenMenu();
            if (wAddin != null)
            {
                wAddin.ApplicationName = ApplicationName;
                wAddin.ApplicationObject = Application;
                wAddin.IntegratedApplication = OfficeApplication;

                wAddin.InitializeView(IWEnumBrowseObjectType.kBrowseFolders);
                wAddin.InitializeView(IWEnumBrowseObjectType.kBrowseFavorites);
            }
        }

        /// <summary>
        /// Refreshes the backstage view only when the backstageView/AutoUpdateView option is on,
        /// which defaults to off. The return value tells the caller whether a refresh was
        /// requested.
        /// </summary>
        public bool Check4UpdateWBSView(bool refreshCache = false)
        {
            bool rtnValue = false;
            if (IsOptionEnabled("backstageView", "AutoUpdateView", false))
            {
                WBSInvalidateView(refreshCache);
                rtnValue = true;
            }
            return rtnValue;
        }
        /// <summary>
        /// The three context properties are set again before every invalidation, so the view always
        /// works against the current application objects.
        /// </summary>
        public void WBSInvalidateView(bool refreshCache = false)
        {
            IWAddinInterfaces.IWAddinBackstageView wAddin = GetWSBackstageViewOpenMenu();
            if (wAddin != null)
            {
                wAddin.ApplicationName = ApplicationName;
                wAddin.ApplicationObject = Application;
                wAddin.IntegratedApplication = OfficeApplication;
                wAddin.InvalidateView(refreshCache);
            }
        }

        /// <summary>
        /// Like WBSInvalidateView, but it refreshes only the current view and takes no cache flag.
        /// </summary>
        public void WBSInvalidateCurrentView()
        {
            IWAddinInterfaces.IWAddinBackstageView wAddin = GetWSBackstageViewOpenMenu();
            if (wAddin != null)
            {
                wAddin.ApplicationName = ApplicationName;
                wAddin.ApplicationObject = Application;
                wAddin.IntegratedApplication = OfficeApplication;
                wAddin.InvalidateCurrentView();
            }
        }

        #region Ribbon UI
        /// <summary>
        /// Refreshes the controls whose state follows the selection, and only while the host
        /// application window is visible. Each family name is expanded into its numbered variants
        /// by InvalidateRibbonControls.
        /// </summary>
        public void OnWindowSelectionChanged()
        {
            if (Com.daldaTia.WorkOfficeAddIn.Patcher.BaseOfficeAppPatcher.IsApplicationVisible(Application))
            {
                if (!InvalidateRibbonControls("daldaTia.InsertWorkSiteHyperLink"))
                {
                    return;
                }
                if (!InvalidateRibbonControls("daldaTia.WorkSitePicture"))
                {
                    return;
                }
                if (!InvalidateRibbonControls("daldaTia.WorkSiteOpen"))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Re-evaluates the state of the add-in's save, sync, co-authoring, link and insert
        /// controls. Refreshes are only posted while the application is visible. The backstage
        /// recent-file slots are refreshed only when the preferred server has changed and the
        /// backstage is not showing.
        /// </summary>
        public void InvalidatedaldaTiaRibbonControls()
        {
            if (Com.daldaTia.WorkOfficeAddIn.Patcher.BaseOfficeAppPatcher.IsApplicationVisible(Application))
            {
                if (!InvalidateRibbonControl("daldaTia.BSWorkSiteSave"))
                {
                    return;
                }
                if (!InvalidateRibbonControl("daldaTia.BSWorkSiteSaveAsVersion"))
                {
                    return;
                }
                if (!InvalidateRibbonControl("daldaTia.GetWServers"))
                {
                    return;
                }
                // The plural form also refreshes numbered copies of a control, for example
                // WorkSiteSave1 and WorkSiteSave.1.
                InvalidateRibbonControls("daldaTia.WorkSiteSave");
                InvalidateRibbonControls("daldaTia.WorkSiteSavenSync");
                InvalidateRibbonControls("daldaTia.WorkSiteSaveAsVersion");
                InvalidateRibbonControls("daldaTia.WorkSiteSaveAsFixedFormatDoc");
                if (!InvalidateRibbonControl("daldaTia.SyncOffline"))
                {
                    return;
                }
                InvalidateRibbonControls("daldaTia.CopyLink");
                InvalidateRibbonControls("daldaTia.DocActivities");
                InvalidateRibbonControls("daldaTia.EditProfile");
                InvalidateRibbonControls("daldaTia.Versions");
                if (!InvalidateRibbonControl("daldaTia.CoauthorShare"))
                {
                    return;
                }
                if (!InvalidateRibbonControl("daldaTia.CoauthorUnlock"))
                {
                    return;
                }
                if (!InvalidateRibbonControl("daldaTia.CoauthorSync"))
                {
                    return;
                }
                if (!InvalidateRibbonControl("daldaTia.CoauthorVersionHistory"))
                {
                    return;
                }
                if (!InvalidateRibbonControl("daldaTia.CoauthorStop"))
                {
                    return;
                }
                if (!InvalidateRibbonControl("daldaTia.CoauthorWorklist"))
                {
                    return;
                }

                InvalidateRibbonControls("daldaTia.SendWorkSiteLink");
                InvalidateRibbonControls("daldaTia.InsertWorkSiteHyperLink");
                InvalidateRibbonControl("daldaTia.WorkSiteOpen");
                InvalidateRibbonControls("daldaTia.WorkSitePicture");
                InvalidateRibbonControls("daldaTia.WorkSiteFile");
                InvalidateRibbonControls("daldaTia.WorkSiteInsertFooter");
                InvalidateRibbonControls("daldaTia.WorkSiteCompareDocuments");
                InvalidateRibbonControls("daldaTia.WorkSiteCompareMergeDocuments");
                InvalidateRibbonControls("daldaTia.WorkSiteSelectDataSource");
                // The edit-links control is refreshed only when the OLE linking feature is enabled
                // in the Office settings.
                if (global::daldaTia.Work.Integration.Objects.WOfficeSettings.OleLinking.FeatureEnabled)
                {
                    InvalidateRibbonControls("daldaTia.EditLinksToFiles");
                }

                // The application name is matched case-insensitively, so any host whose name
                // contains "word" qualifies. The option defaults to off.
                if (_APPLICATION_NAME.ToLowerInvariant().Contains("word")
                    && IsOptionEnabled("integration", "WordClauseFinder", false))
                {
                    InvalidateRibbonControl("daldaTia.ClauseFinder");
                    InvalidateRibbonControl("daldaTia.GroupResearch");
                }
                
                // The insert-field control is refreshed only in Word and only when a non-empty
                // firm ID option is set.
                if (_APPLICATION_NAME.ToLowerInvariant().Contains("word")
                    && global::daldaTia.Work.Integration.Objects.WOfficeUtil.GetCommonOptionValue("iwFirmID") != null
                    && global::daldaTia.Work.Integration.Objects.WOfficeUtil.GetCommonOptionValue("iwFirmID") != "")
                {
                    InvalidateRibbonControls("daldaTia.WorkSiteInsertField");
                }

                if (!this.BackStageVisible)
                {
                    // Refreshes of backstage controls are skipped unless the preferred server
                    // differs from the one last recorded.
                    if (this._lastPreferredServer != this.ServerMgr.PreferredServer)
                    {
                        if (!InvalidateRibbonControl("imTopButtons.BrowseFolders"))
                        {
                            return;
                        }
                        if (!InvalidateRibbonControl("imTopButtons.BrowseFavorites"))
                        {
                            return;
                        }

                        if (!InvalidateRibbonControl("imGrpOpenInfo.FilterTypeAll"))
                        {
                            return;
                        }

                        if (!InvalidateRibbonControl("imGrpOpenInfo.FilterTypeLimit"))
                        {
                            return;
                        }

                        if (!InvalidateRibbonControl("imTopSaveButtons.BrowseFolders"))
                        {
                            return;
                        }
                        if (!InvalidateRibbonControl("imGrpSaveInfo.FilterTypeAll"))
                        {
                            return;
                        }

                        if (!InvalidateRibbonControl("imGrpSaveInfo.FilterTypeLimit"))
                        {
                            return;
                        }

                        // Slots 1 to 40 each have four open-side and four save-side controls, so
                        // this loop posts 320 refresh requests.
                        for (int i = 1; i <= 40; i++)
                        {
                            if (!InvalidateRibbonControl("grpBoxWOpen.Recent.IMG.Open" + i.ToString()))
                            {
                                return;
                            }

                            if (!InvalidateRibbonControl("grpBoxWOpen.Recent.Open" + i.ToString()))
                            {
                                return;
                            }

                            if (!InvalidateRibbonControl("grpBoxWOpen.WhereUsed" + i.ToString()))
                            {
                                return;
                            }

                            if (!InvalidateRibbonControl("grpBoxWOpen.container.HorizontalSeparator" + i.ToString()))
                            {
                                return;
                            }

                            if (!InvalidateRibbonControl("grpBoxWSave.Recent.IMG.Save" + i.ToString()))
                            {
                                return;
                            }
                            if (!InvalidateRibbonControl("grpBoxWSave.Recent.Save" + i.ToString()))
                            {
                                return;
                            }
                            if (!InvalidateRibbonControl("grpBoxWSave.WhereUsed" + i.ToString()))
                            {
                                return;
                            }
                            if (!InvalidateRibbonControl("grpBoxWSave.container.HorizontalSeparator" + i.ToString()))
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// create a send or post call back to invalidate single one on the main thread,
        /// this works when we leverage the ribbonUI object with its parameter sets.
        /// </summary>
        /// <param name="ribbonID"></param>
        private bool InvalidateRibbonControl(string ribbonID)
        {
            // The refresh is queued, not run here. The method returns true as soon as the request
            // is posted, whatever happens when the callback runs later.
            System.Threading.SendOrPostCallback cb = InvalidateControlCallBack();
            this._syncContext.Post(cb, ribbonID);

            return true;
        }

        /// <summary>
        /// Builds the callback that the synchronization context runs. The state object is the
        /// control ID, turned back into a string.
        /// </summary>
        private System.Threading.SendOrPostCallback InvalidateControlCallBack()
        {
            return new System.Threading.SendOrPostCallback(
                (x) =>
                {
                    try
                    {
                        // Nothing happens if the ribbon has not been set. A failure is logged as
                        // an error inside the callback, because the poster's code has already
                        // returned by then.
                        this._ribbon?.InvalidateControl(x.ToString());
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Error, ex, string.Format("InvalidateRibbonControl: {0}", x));
                    }
                });
        }

        /// <summary>
        /// Posts the base ID, then for 1 to 3 posts both the ID with the number appended and the ID
        /// with ".number" appended. For "daldaTia.CopyLink" that is seven requests: CopyLink,
        /// CopyLink1, CopyLink.1, CopyLink2, CopyLink.2, CopyLink3 and CopyLink.3. It returns false
        /// only when posting throws.
        /// </summary>
        private bool InvalidateRibbonControls(String ribbonID)
        {
            try
            {
                for (int i = 0; i < 4; i++)
                {
                    if (!InvalidateRibbonControl(ribbonID + ((i >= 1) ? i.ToString() : "")))
                    {
                        break;
                    }
                    if (i >= 1) 
                    {
                        if (!InvalidateRibbonControl(ribbonID + "." + i.ToString()))
                        {
                            break;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "InvalidateRibbonControl: " + ribbonID);
            }
            return false;
        }
        #endregion 

        /// <summary>
        /// Returns false only when the current-user client key holds UseBlockingCollection equal to
        /// 1. A missing key, a missing value, or any other value returns true.
        /// </summary>
        private bool HandleCloseWithTimer()
        {
            using (var registryKey = IWorkRegistry.CurrentUser!.Invoke().OpenSubKey(@"Software\daldaTia\Work\10.0\Client\", false))
            {
                if (registryKey != null)
                {
                    int useBlocking = 0;
                    // A value that is not numeric leaves useBlocking at 0, which is treated like
                    // the value being absent.
                    int.TryParse(registryKey.GetValue("UseBlockingCollection", 0).ToString(), out useBlocking);
                    if (useBlocking == 1) { return false; }
                }
            }
            return true;
        }
        /// <summary>
        /// Works out how many seconds an opened file may skip validation. The default is 20, or 40
        /// when a document registry setting exists. A current-user override takes priority, then a
        /// local-machine one.
        /// </summary>
        private int AllowedOpenedFileinSecondAcrossApplications()
        {
            int ret = 20;

            // check if registered in registry
            if (!string.IsNullOrEmpty(SysWorkFolder.DocumentRegSetting))
            {
                ret += 20;
                //no matter what, 20 will give more time for user to click save or open operation.
            }
                

            // check if customized in registry
            using (var registryKey = IWorkRegistry.CurrentUser!.Invoke().OpenSubKey(@"Software\daldaTia\Work\10.0\Client\", false))
            {
                if (registryKey != null)
                {
                    // A missing value yields -1. A value of 0 or less falls back to the default,
                    // so with the registry setting present, -1 gives 40 and 15 gives 15.
                    Object oValue = registryKey.GetValue("imSkipValidatingOpenedFileinSeconds", -1);
                    int iage = -1;
                    if (oValue != null && int.TryParse(oValue.ToString(), out iage))
                    {
                        if (iage <= 0)
                        {
                            iage = ret;
                        }
                        // When the current-user key exists and its value parses, this return is
                        // reached, so the local-machine key is not read.
                        return iage;
                    }
                }
            }

            // check if customized in local machine
            using (var registryKey = IWorkRegistry.LocalMachine!.Invoke().OpenSubKey(@"Software\daldaTia\Work\10.0\Client\", false))
            {
                if (registryKey != null)
                {
                    // Here a missing value yields the default. A parsed value is returned as-is,
                    // including 0 or a negative number.
                    int.TryParse(registryKey.GetValue("imSkipValidatingOpenedFileinSeconds", ret).ToString(), out int iage);
                    return iage;
                }
            }

            // otherwise return system defined age.
            return ret;
        }

        /// <summary>
        /// an opened file may be created by save as operation, this should be added into the list,
        /// otherwise, the newly created file would be treated as not exists, especial in the case
        /// while save as a classic office doc to ql3dv type.
        /// </summary>
        private bool Add2OpenedFiles(IWAddinInterfaces.IWAddinFile wsFile)
        {
            if (wsFile == null)
            {
                return false;
            }
            string sFilePath = String.Empty;
            bool needAddAtTheEnd = false;

            // The key is the WDocument's FilePath when it has one, otherwise the file's FullName.
            // Either one is upper-cased, so paths that differ only in letter case count as the
            // same file.
            IWDocument? wifile = wsFile.WDocument;
            if (wifile != null && !String.IsNullOrEmpty(wifile.FilePath))
            {
                sFilePath = wifile.FilePath.ToUpperInvariant();
            }
            else if (!String.IsNullOrEmpty(wsFile.FullName))
            {
                sFilePath = wsFile.FullName.ToUpperInvariant();
            }

            if (String.IsNullOrEmpty(sFilePath))
            {
                return needAddAtTheEnd;
            }

			// Returns true only when the path was newly added. A duplicate, a null file, or an
			// empty path returns false.
			if (!_openedFiles.Contains(sFilePath))
            {
                _openedFiles.Add(sFilePath);
                needAddAtTheEnd = true;
            }
            return needAddAtTheEnd;
        }

        /// <summary>
        /// Keys on FullName alone, upper-cased. An entry added under the WDocument's FilePath is
        /// found here only when that path equals FullName. Returns true only when an entry was
        /// removed.
        /// </summary>
        private bool RemoveFromOpenedFiles(IWAddinInterfaces.IWAddinFile wsFile)
        {
            if (wsFile == null)
            {
                return false;
            }
            bool needRemoved = false;
            string sFilePath = wsFile.FullName.ToUpperInvariant();
            if (String.IsNullOrEmpty(sFilePath))
            {
                return needRemoved;
            }

			if (this._openedFiles.Contains(sFilePath))
            {
				this._openedFiles.Remove(sFilePath);
                needRemoved = true;
            }
            return needRemoved;
        }

        private void ValidateFilePreSave2OtherType(IWAddinInterfaces.IWAddinBaseInterface wAddinBase, 
            ref IWAddinInterfaces.IWAddinFile wsFile, ref Boolean cancelled)
        {
            bool needReloadWSFile = false;
            // Without a usable file, the active document is loaded into wsFile. The
            // needReloadWSFile flag remembers that this method created that object.
            if (wsFile == null || String.IsNullOrEmpty(wsFile.FullName))
            {
                GetActiveDocument4WAddinFile(WOptions, ref wsFile, true);
                needReloadWSFile = true;
            }
            if (wsFile == null || wAddinBase == null)
            {
                return;
            }

            if (!OfficeApplication.IsFileOpened(wsFile.FullName))
            {
                return;
            }

            var wDoc = wsFile.WDocument;
            if (!Com.daldaTia.iwCommandUtilities.WPortableManager.IsPortableDocument(wDoc))
            {
                return;
            }

            // The prompt is shown only when the document's server or the preferred server was last
            // seen in the configured state.
            if (wDoc.Server?.LastReachableStatus == IWServerReachableStatus.eIWServerConfigured 
                || ServerMgr.PreferredServer.LastReachableStatus == IWServerReachableStatus.eIWServerConfigured)
            {
                // check ql3dv file, if not registered to the offline service record, ask to upload as offline docs, rnd-291123
                DialogResult val = DialogResult.Yes;
                // Without visible UI, or when a "daldaTia.UnitTest" context item exists, no dialog
                // is shown and the answer defaults to Yes.
                if (wAddinBase.IsUIVisible && wAddinBase.ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                {
                    val = global::daldaTia.iwObjects.iwMessageBox.Show(string.Format(LocalizableResources.PROMPT_UPLOAD_OFFLINE_FILE, wsFile.Name),
                    LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                }

                // Cancel stops the caller's save. No leaves the file as it is and returns without
                // saving.
                if (val == DialogResult.Cancel)
                {
                    cancelled = true;
                    return;
                }
                else if (val == DialogResult.Yes)
                {
                    // The cached entry is dropped before the upload. The save then uses overwrite
                    // disposition, and the UI flag follows the add-in's visibility.
                    RemoveCachedFile(wsFile);
                    bool closed = false;
                    // one more confirm not required.
                    SaveTodaldaTia(wsFile, null, IWEnumSaveDisposition.kOverwrite, wAddinBase.IsUIVisible, string.Empty, ref closed, ref cancelled);
                    if (!cancelled)
                    {
                        // reget the activefile
                        if (needReloadWSFile)
                        {
                            (wsFile as IWAddinInterfaces.IWAddinFileCache)?.Dispose();
                        }
                        // After a successful upload, the caller receives a fresh active file. The
                        // old object is disposed first only when this method loaded it, so a file
                        // passed in by the caller is not disposed here.
                        wsFile = null;
                        GetActiveDocument4WAddinFile(WOptions, ref wsFile, true);
                    }
                }
            }
        }


        /// <summary>
        /// Raises the ManagedFileBeforeClose event for the file.
        /// </summary>
        /// <param name="wFile">current file or created file; for saveas on-prem document, before its profile be written</param>
        /// <param name="SkipSaveOnClose">False by default - indicate skip request</param>
        private void NotifyFileBeforeClose(IWAddinInterfaces.IWAddinFile? wFile, out Boolean SkipSaveOnClose)
        {
            SkipSaveOnClose = false;
            if (wFile == null || String.IsNullOrEmpty(wFile.FullName))
            {
                return;
            }
            // SkipSaveOnClose stays false when there are no subscribers. All handlers share one
            // args object, so the value left by the last handler is what the caller receives.
            if (ManagedFileBeforeClose != null)
            {
                FileBeforeCloseEventArgs eventArgs = new() { AddinFile = wFile, OfficeApplication = OfficeApplication };
                this.ManagedFileBeforeClose(this, eventArgs);
                SkipSaveOnClose = eventArgs.SkipSaveOnClose;
            }
        }

        /// <summary>
        /// Raises the ManagedDocumentDeleted event after the file was deleted.
        /// </summary>
        /// <param name="wFile"></param>
        private void NotifyFileDeleted(IWAddinInterfaces.IWAddinFile wFile)
        {
            // Null files and empty names raise nothing. It is called from the delete loop only
            // after a successful delete.
            if (wFile == null || String.IsNullOrEmpty(wFile.FullName))
            {
                return;
            }

            FileDeletedEventArgs eventArgs = new FileDeletedEventArgs() { FileName = wFile.FullName };
            this.ManagedDocumentDeleted?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Tests and consumes in one step. A match is removed and true is returned, so a second
        /// call for the same file returns false. It uses the same key rule as Add2OpenedFiles.
        /// </summary>
        private bool OpenedFileExisted(IWAddinInterfaces.IWAddinFile wsFile)
        {
            if (wsFile == null || this._openedFiles.Count == 0)
            {
                return false;
            }
            string sFilePath = String.Empty;
            bool fileExisted = false;

            IWDocument? wifile = wsFile.WDocument;
            if (wifile != null && !String.IsNullOrEmpty(wifile.FilePath))
            {
                sFilePath = wifile.FilePath.ToUpperInvariant();
            }
            else if (!String.IsNullOrEmpty(wsFile.FullName))
            {
                sFilePath = wsFile.FullName.ToUpperInvariant();
            }

            if (!String.IsNullOrEmpty(sFilePath) && this._openedFiles.Contains(sFilePath))
            {
                fileExisted = true;
                this._openedFiles.Remove(sFilePath);
            }
            return fileExisted;
        }

        /// <summary>
        /// Overload for callers that do not need the conflict-detection command object.
        /// </summary>
        public bool DetectConflictWithDrive(IWAddinInterfaces.IWAddinFile? wAddinDoc, IWEnumAttemptFileOperation op,  
            out bool activeFileClosed)
        {
            return DetectConflictWithDrive(wAddinDoc, op, out _, out activeFileClosed);
        }

        public bool DetectConflictWithDrive(IWAddinInterfaces.IWAddinFile? wAddinDoc, IWEnumAttemptFileOperation op, 
            out IWAddinInterfaces.IWAddinDetectConflictWithDrive? wAddinDetectFile, out bool activeFileClosed)
        {
            bool fileHandled = false;
            activeFileClosed = false;

            // If the command is missing or does not support conflict detection, nothing is handled
            // and false is returned.
            IWAddinInterfaces.IWAddinBaseInterface3? wadd = GetCommandByID("daldaTia.DetectConflictWithDrive", true);
            wAddinDetectFile = wadd as IWAddinInterfaces.IWAddinDetectConflictWithDrive;
            if (wAddinDetectFile != null)
            {
                wAddinDetectFile.IntegratedApplication = OfficeApplication;
                wAddinDetectFile.FileOpened = wAddinDoc;
                wAddinDetectFile.ApplicationName = ApplicationName;
                wAddinDetectFile.ApplicationObject = Application;
                wAddinDetectFile.ContextItems = ContextItems;

                // The five context properties must be set before DetectConflict runs. After it
                // runs, the command's flags and targets say which of the steps below apply.
                IWAddinInterfaces.IWDetectDriveConflict @checking = wAddinDetectFile.DetectConflict();

                // if a file with same ID is detected causing confliction with clipdrive, no need of additional 
                // message
                if (@checking != IWAddinInterfaces.IWDetectDriveConflict.kNoConflict)
                {
                    // In PowerPoint, any conflict is reported as handled at once. None of the
                    // close or reopen steps run, and the global cache is not updated.
                    if (OfficeApplication is IWPowerPointApplication)
                    {
                        return true;
                    }

                    // The steps below are independent. More than one can run for the same
                    // conflict, in this order.
                    if (wAddinDetectFile.CloseSource)
                    {
                        fileHandled = true;
                        IWCommandExecuteStatus status = 0;
                        bool needDisposeCachedOfficeDocument = false;
                        // The cache entry is removed and the Office close is tried only when close
                        // handling succeeded and left no cached document to dispose. If Office
                        // cannot close the file, it is passed to MonitorFiles2Close.
                        if (this.HandleFileClose(wAddinDoc.Object, wAddinDoc.FullName, ref needDisposeCachedOfficeDocument, ref status)
                            && !needDisposeCachedOfficeDocument)
                        {
                            activeFileClosed = true; // v10.0 the save as message only needed for the active file
                            this.RemoveCachedFile(wAddinDoc);
                            if (!OfficeApplication.CloseFile(wAddinDoc.FullName))
                            {
                                this.MonitorFiles2Close(wAddinDoc);
                            }
                        }

                        // existing opened file is active if the opened file selected for comparison is not any loaded version
                        // this is the case where user opened the version, then save as the latest version using the menu
                        // "daldaTia Save..."
                        if (wAddinDetectFile.ExistingOpenedFile != null)
                        {
                            // The already-open copy is brought to the front and its window caption
                            // is updated, then it is disposed.
                            wAddinDetectFile.ExistingOpenedFile.Activate();
                            // update the caption in the matter
                            this.UpdateWindowCaption(null, wAddinDetectFile.ExistingOpenedFile.FullName);

                            (wAddinDetectFile.ExistingOpenedFile as IDisposable)?.Dispose();
                        }
                    }

                    // Close the file and reopen it using the default behavior..
                    if (wAddinDetectFile.CloseAndReopen)
                    {
                        // The file is downloaded and reopened only when Office actually closed it.
                        fileHandled = true;
                        IWCommandExecuteStatus status = 0;
                        bool needDisposeCachedOfficeDocument = false;
                        if (this.HandleFileClose(wAddinDoc.Object, wAddinDoc.FullName, ref needDisposeCachedOfficeDocument, ref status) 
                            && !needDisposeCachedOfficeDocument)
                        {
                            activeFileClosed = true;
                            this.RemoveCachedFile(wAddinDoc);
                            if (OfficeApplication.CloseFile(wAddinDoc.FullName))
                            {
                                this.DownloadAndReopen(wAddinDoc.WDocument, op);
                            }
                        }
                    }

                    // Closing the other active file is the latest verison is detected
                    // caller should reopen other active file if itnot closed
                    if (!string.IsNullOrEmpty(wAddinDetectFile.TargetFile2Close))
                    {
                        // The target is looked up or added by path. Its cached Office document is
                        // disposed after the close attempt, whether or not the close succeeded.
                        var file2Close = this.GetOrAddWAddinFile(null, wAddinDetectFile.TargetFile2Close);
                        IWCommandExecuteStatus status = 0;
                        bool needDisposeCachedOfficeDocument = false;

                        fileHandled = true;
                        if (this.HandleFileClose(file2Close.Object, wAddinDetectFile.TargetFile2Close, ref needDisposeCachedOfficeDocument, ref status) 
                            && !needDisposeCachedOfficeDocument)
                        {
                            this.RemoveCachedFile(file2Close);
                            // show message will be shown only when the error occurs...
                            if (!OfficeApplication.CloseFile(wAddinDetectFile.TargetFile2Close))
                            {
                                this.MonitorFiles2Close(file2Close);
                            }

                            // never get the cached one, need reload..refresh the tile..
                            this.UpdateWindowCaption(wAddinDoc.Object, wAddinDoc.FullName);
                        }
                        
                        (file2Close as IWAddinInterfaces.IWAddinFileCache)?.DisposeCachedOfficeDocument();
                    }

                    // a file was detected to be open but the file needs to be downloaded to be reopened ..
                    // using the same template... just open the file!
                    if (!string.IsNullOrEmpty(wAddinDetectFile.TargetFile2Open))
                    {
                        bool needtoSendEvent = false;
                        fileHandled = true;

                        // Opens the target for reading without dialogs, through the application
                        // patcher.
                        Com.daldaTia.WorkOfficeAddIn.Patcher.BaseOfficeAppPatcher.OpenDocument(Application,
                            wAddinDetectFile.TargetFile2Open, 
                            IWEnumAttemptFileOperation.kOpenForReadWithoutDialogs, 
                            ref needtoSendEvent);
                    }

                    // Just download file and reopen w/o confirmation...
                    // this is the case where the latest version is seperated in view mode.. and
                    // user modified other property or saved as fod
                    // caller should reopen the opened file if it is not closed.
                    if (wAddinDetectFile.TargetFile2DownloadAndOpen != null)
                    {
                        // This branch does not set fileHandled. A caller that sees false should
                        // reopen its own file if it is still needed.
                        this.DownloadAndReopen(wAddinDetectFile.TargetFile2DownloadAndOpen, op);
                    }

                    // The global cache is updated only after a conflict that is not PowerPoint,
                    // once the steps above have run.
                    this.UpdateGlobalCache(wadd);
                }
            }
            // True when a close, a close-and-reopen, a target close or a target open was taken. It
            // also returns true for the PowerPoint case returned above.
            return fileHandled;
        }
    }
}
