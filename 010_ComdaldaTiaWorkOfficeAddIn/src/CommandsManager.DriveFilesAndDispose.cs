/*
 * Records the classic OLE links of drive files when they are saved, restores them after the file
 * is closed and reopened, and releases the manager's resources. Before a save,
 * OnDriveFileBeforeSave picks a drive file whose profile has content_type "5" and an OLE link,
 * reads its link list through GetClassicLinks, and stores it both in the document's additional
 * properties and in a dictionary keyed by the lower-cased full path. HandleDriveFileBeforeClose
 * passes only files in that dictionary to MonitorFiles2Close. HandleRestoreClassicLinkInDriveFile
 * writes the stored list back when the document reports no links, and drops the entry once
 * ShouldUpdateLinks returns true.
 */
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// daldaTia WorkOfficeAddIn commands manager class. This class takes care of all the WorkOffice specific events.
    /// </summary>
    public partial class CommandsManager : StandardOleMarshalObject, IDisposable, IWAddinCommon, global::daldaTia.IWInterfaces.IWTaskPanelActionHandler
    {
        #region Constants
        /// <summary>
        /// Holds the digits 1 to 9 followed by the letters A to Z, 35 characters in all, so index 0
        /// gives '1' and index 9 gives 'A'.
        /// </summary>
        public static readonly string ACCESS_KEY_NUMBER_MAP = "123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        #endregion

        #region Public Members
        public void OnDriveFileBeforeSave(Com.daldaTia.IWAddinInterfaces.IWAddinFile addinFile)
        {
            // Keeps concurrent saves from both passing the ContainsKey check and then calling Add
            // for the same path, which would throw on the duplicate key.
            lock (_thisLock)
            {
                if (addinFile.FileType != global::daldaTia.IWInterfaces.EnumFileType.FILE_TYPE_DRIVE ||
                    addinFile.DriveDocument == null)
                {
                    return;
                }
                global::daldaTia.IWInterfaces.IWDocument wDoc = addinFile.DriveDocument.DocumentProfile;
                if (wDoc.content_type != "5")
                {
                    return;
                }
                // The key is lower-cased, so paths that differ only in letter case share one
                // entry; the close and restore methods lower-case the path the same way before
                // looking it up.
                var fileFullPath = addinFile.FullName.ToLowerInvariant();
                // Only files not yet recorded are examined, so a file saved again keeps the link
                // list captured at its first save.
                if (!_aClassicLinkDriveFileNeeded2HandleAfterClose.ContainsKey(fileFullPath))
                {
                    global::daldaTia.IWInterfaces.IWIntegratedDocument idoc;
                    OfficeApplication.IsFileOpened(fileFullPath, out idoc);
                    var linkhandler = idoc as global::daldaTia.IWInterfaces.IWOleLinkHandler;
                    // If no integrated document is returned or it is not a link handler, the cast
                    // gives null and nothing is recorded for this file.
                    if (linkhandler == null || !linkhandler.ContainsOleLink(wDoc, out _))
                    {
                        if (_aClassicLinkDriveFileNeeded2HandleAfterClose.ContainsKey(fileFullPath))
                        {
                            _aClassicLinkDriveFileNeeded2HandleAfterClose.Remove(fileFullPath);
                        }
                        return;
                    }
                    // The original-case path is set on the profile before the link manager is
                    // built from it.
                    wDoc.FilePath = addinFile.FullName;
                    WOLELinkManager linkMgr;
                    var links = GetClassicLinks(wDoc, out linkMgr);
                    // A null or empty list, for example under an application name GetClassicLinks
                    // does not recognise, leaves the file unrecorded, so close handling will skip
                    // it.
                    if (string.IsNullOrEmpty(links))
                    {
                        return;
                    }

                    wDoc.AdditionalProperties.AddItem("daldaTiaLink", links);

                    // The same list goes into the dictionary so it can be written back after the
                    // file is reopened.
                    _aClassicLinkDriveFileNeeded2HandleAfterClose.Add(fileFullPath, links);
                }
            }
        }
        public void HandleDriveFileBeforeClose(Com.daldaTia.IWAddinInterfaces.IWAddinFile addinFile)
        {
            string fileFullPath = addinFile.FullName.ToLowerInvariant();
            // Files without a recorded link list never enter close monitoring.
            if (!_aClassicLinkDriveFileNeeded2HandleAfterClose.ContainsKey(fileFullPath))
            {
                return;
            }
            MonitorFiles2Close(addinFile);
        }
        /// <summary>
        /// Chooses the link reader from the application name, compared in lower case, so "WINWORD"
        /// becomes "winword" and reads Word links. For any other name linkMgr stays null and the
        /// method returns an empty string; it returns null only when wDoc is null.
        /// </summary>
        private string GetClassicLinks(global::daldaTia.IWInterfaces.IWDocument wDoc, out WOLELinkManager linkMgr)
        {
            linkMgr = null;
            if (wDoc == null)
            {
                return null;
            }

            var linklist = string.Empty;
            switch (ApplicationName.ToLowerInvariant())
            {
                case "word":
                case "microsoft word":
                case "winword":
                    linkMgr = new WOLELinkManager(wDoc, null);
                    linklist = linkMgr.GetLinksFromOpenedWordFile();
                    break;
                case "microsoft excel":
                case "excel":
                    linkMgr = new WOLELinkManager(wDoc, null);
                    linklist = linkMgr.GetLinksFromOpenedExcelFile();
                    break;
                case "powerpnt":
                case "powerpoint":
                case "microsoft powerpoint":
                    linkMgr = new WOLELinkManager(wDoc, null);
                    linklist = linkMgr.GetLinksFromOpenedPowerPointFile();
                    break;
            }
            return linklist;
        }
        private void HandleRestoreClassicLinkInDriveFile(Com.daldaTia.IWAddinInterfaces.IWAddinFile wAddinFile)
        {
            if (wAddinFile != null &&
                wAddinFile.FileType == global::daldaTia.IWInterfaces.EnumFileType.FILE_TYPE_DRIVE)
            {
                // The same lower-cased key as at save time is used, so the lookup matches the
                // recorded entry.
                string fileFullPath = wAddinFile?.FullName?.ToLowerInvariant();
                if (!_aClassicLinkDriveFileNeeded2HandleAfterClose.ContainsKey(fileFullPath))
                {
                    return;
                }

                var wDoc = wAddinFile.DriveDocument?.DocumentProfile;
                if (wDoc != null)
                {
                    wDoc.FilePath = wAddinFile.FullName;
                    WOLELinkManager linkMgr;
                    var links = GetClassicLinks(wDoc, out linkMgr);
                    // Returns when the document already has links and there is nothing to restore,
                    // or when no link manager exists for this application.
                    if (!string.IsNullOrEmpty(links) || linkMgr == null)
                    {
                        return;
                    }
                    if (_aClassicLinkDriveFileNeeded2HandleAfterClose.TryGetValue(fileFullPath, out string linkrecs))
                    {
                        wDoc.AdditionalProperties.AddItem("daldaTiaLink", linkrecs);
                        // The entry is removed only when ShouldUpdateLinks returns true. Otherwise
                        // it stays, and a later call can restore the links again.
                        if (linkMgr.ShouldUpdateLinks())
                        {
                            _aClassicLinkDriveFileNeeded2HandleAfterClose.Remove(fileFullPath);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches server options lazily and discards the copy once it is more than five seconds
        /// old.
        /// </summary>
        private class OptionsCache
        {
            private IWOptions cachedOptions;
            private readonly IWServerMgr serverMgr;
            private readonly object optionsLock = new object();
            private DateTime lastRefreshTime = DateTime.MinValue;

            public OptionsCache(IWServerMgr serverMgr)
            {
                this.serverMgr = serverMgr;
            }

            private bool IsTimeToRefresh()
            {
                bool ret = false;
                // lastRefreshTime starts at DateTime.MinValue, so the first read always counts as
                // due for a refresh.
                if ((System.DateTime.Now - this.lastRefreshTime).TotalSeconds > 5)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }

                return ret;
            }

            /// <summary>
            /// Loads the options from the server only when the cache is empty and records the load
            /// time under the lock.
            /// </summary>
            private IWOptions CachedOptions
            {
                get
                {
                    lock (this.optionsLock)
                    {
                        Log.TraceEnter(0);
                        if (this.cachedOptions == null)
                        {
                            this.cachedOptions = serverMgr.Options; ;
                            lastRefreshTime = System.DateTime.Now;
                        }

                        Log.TraceExit(0);
                        return this.cachedOptions;
                    }
                }
            }
            private void ResetOptions()
            {
                Log.TraceEnter(0);
                lock (this.optionsLock)
                {
                    this.cachedOptions = null;
                }
                Log.TraceExit(0);
            }

            /// <summary>
            /// Example: options loaded at t=0; a read at t=3 returns the cached copy, and a read at
            /// t=6 resets the cache and reloads, which moves lastRefreshTime to 6. The reset and
            /// the reload each take the lock separately.
            /// </summary>
            public IWOptions Options
            {
                get
                {
                    if (this.IsTimeToRefresh())
                    {
                        this.ResetOptions();
                    }
                    return this.CachedOptions;
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated calls do nothing; with disposing false, only the flag
        /// is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    try
                    {
                        // Dispose managed resources.
                        if (!_handleCloseWithTimer)
                        {
                            _toReleaseFile.Dispose();
                            _releaseTask.Dispose();
                        }

                        _wCachedFileManager.Dispose();

                        if (_monitorFileCloseTimer != null)
                        {
                            // The Tick handler is detached before the timer is disposed, so a late
                            // tick cannot call OnHandlingPendingFiles on a disposed manager.
                            _monitorFileCloseTimer.Tick -=
                                new EventHandler(OnHandlingPendingFiles);
                            _monitorFileCloseTimer.Dispose();
                            _monitorFileCloseTimer = null;
                        }

                        if (_requestAppCloseFileTimer != null)
                        {
                            _requestAppCloseFileTimer.Tick -=
                                new EventHandler(OnRequestAppCloseFiles);
                            _requestAppCloseFileTimer.Dispose();
                        }

                        var birw = GetWSBackstageViewOpenMenu() as WAddinBackstageView;
                        birw?.DisposeObject();
                        _miscUtils.CleanupCachedComponents();
                        _fileSaveManager.Dispose();
                        OfficeApplication.Dispose();
                    }
                    catch
                    {
                        // Do nothing.
                    }
                }
                _disposed = true;
            }
        }
        #endregion
    }


}
