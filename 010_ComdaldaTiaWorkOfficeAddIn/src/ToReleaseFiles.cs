/*
 * Releases Office files the add-in has tracked, one at a time, on the thread that runs
 * MonitorAndReleaseFiles. AddFile puts a file into a blocking queue and into _hashSet, a pending
 * set keyed by lower-cased full name. The loop takes each item, and ProcessAddinFile, under a
 * lock, either deletes the leftovers of a vanished file or asks the CommandsManager to close it
 * and restore its profile. A file that could not be released while still in use is added again.
 * After CompleteAdding the loop keeps draining whatever is left in _hashSet, so pending files are
 * retried until each one is released or dropped.
 */
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwCommandUtilities;
using Status = daldaTia.IWInterfaces.IWServerReachableStatus;

namespace Com.daldaTia.WorkOfficeAddIn
{
    public class ToReleaseFiles : IDisposable
    {
        private readonly CommandsManager _cmdMgr;
        /// <summary>
        /// Names passed to RemoveFile. A later AddFile of the same name consumes the entry instead
        /// of tracking the file, so one removal cancels exactly one add.
        /// </summary>
        private readonly ConcurrentDictionary<string, IWAddinFile> _nolongerMonitoredFiles;
        /// <summary>
        /// Names already seen in use once after CompleteAdding; see FoundLockedFile for the
        /// two-pass rule.
        /// </summary>
        private readonly ConcurrentDictionary<string, IWAddinFile> _lockedFile;
        /// <summary>
        /// Pending files keyed by lower-cased full name. It stops a name from being queued twice,
        /// and once the queue is completed it is the only source of work for
        /// MonitorAndReleaseFiles.
        /// </summary>
        private readonly ConcurrentDictionary<string, IWAddinFile> _hashSet;
        /// <summary>
        /// HRESULT for a busy COM server, compared with COMException.ErrorCode in CanRelease;
        /// unchecked because the value is above int.MaxValue.
        /// </summary>
        private const int RPC_E_SERVERCALL_RETRYLATER = unchecked((int)0x8001010A);
        #region Locks
        private readonly object _thisLock = new object();
        private readonly BlockingCollection<IWAddinFile> _queue = new BlockingCollection<IWAddinFile>();
        #endregion
        #region Flags
        /// <summary>
        /// Set from TryTake's result, so it turns false once the queue is completed and empty;
        /// Dispose also clears it.
        /// </summary>
        private bool _isRunning = true;
        private bool disposed = false;
        #endregion

        public ToReleaseFiles(CommandsManager cmdMgr)
        {
            _cmdMgr = cmdMgr;
            _lockedFile = new ConcurrentDictionary<string, IWAddinFile>();
            _nolongerMonitoredFiles = new ConcurrentDictionary<string, IWAddinFile>();
            _hashSet = new ConcurrentDictionary<string, IWAddinFile>();
        }

        public void AddFile(IWAddinFile wAddinFile)
        {
            try
            {
                if (wAddinFile?.WDocument != null)
                {
                    string fullName = wAddinFile.FullName.ToLowerInvariant();
                    // The name is already pending: it is either in the queue or will be picked
                    // from _hashSet, so adding it again would process it twice.
                    if (_hashSet.ContainsKey(fullName))
                    {
                        return;
                    }
                    // TryRemove succeeds when RemoveFile marked this name, and in that case the
                    // file is not tracked.
                    if (!_nolongerMonitoredFiles.TryRemove(fullName, out _))
                    {
                        _hashSet.TryAdd(fullName, wAddinFile);
                        // After CompleteAdding the file is only recorded in _hashSet, and the
                        // monitor loop finds it there.
                        if (_isRunning && !_queue.IsCompleted)
                        {
                            _queue.TryAdd(wAddinFile);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Warning, ex, "AddFile");
            }
        }

        public void RemoveFile(IWAddinFile wAddinFile)
        {
            if (wAddinFile != null && !string.IsNullOrEmpty(wAddinFile.FullName))
            {
                string fullName = wAddinFile.FullName.ToLowerInvariant();
                _nolongerMonitoredFiles.TryAdd(fullName, wAddinFile);
                RemoveFromHashSet(wAddinFile);
            }
        }

        public void CompleteAdding()
        {
            _queue.CompleteAdding();
        }

        /// <summary>
        /// Runs until the queue has stopped and nothing is pending. TryTake waits for an item until
        /// adding is complete, so only a completed empty queue clears _isRunning, and the loop then
        /// continues only while _hashSet has entries.
        /// </summary>
        public void MonitorAndReleaseFiles()
        {
            while ((_isRunning && !_queue.IsCompleted) || !_hashSet.IsEmpty)
            {
                IWAddinFile wAddinFile = null;
                try
                {
                    // Blocks until an item arrives; it returns false only once adding is complete
                    // and the queue is empty.
                    _isRunning = _queue.TryTake(out wAddinFile, Timeout.Infinite);
                }
                catch (InvalidOperationException)
                {
                    // ignored
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Warning, ex, "MonitorAndReleaseFiles");
                }
                // The queue is drained, so any remaining pending file is taken from _hashSet; a
                // null result is ignored by ProcessAddinFile.
                if (_queue.IsCompleted && wAddinFile == null)
                {
                    wAddinFile = _hashSet.LastOrDefault().Value;
                }
                // Each item is disposed after processing when it is an IWAddinFileCache, including
                // one that ProcessAddinFile has just added back.
                ProcessAddinFile(wAddinFile);
                ((IDisposable)(wAddinFile as IWAddinFileCache))?.Dispose();
            }
            Log.Debug("No more items to take.");
        }

        private void ProcessAddinFile(IWAddinFile wAddinFile)
        {
            lock (_thisLock)
            {
                bool toEnqueue = false;
                try
                {
                    if (wAddinFile == null)
                    {
                        return;
                    }
                    if (!TryCleanupDeletedFile(wAddinFile))
                    {
                        // The file is re-added only when release failed and it is still in use. A
                        // failure for another reason, such as an unreachable server, drops it.
                        toEnqueue = !TryReleaseFile(wAddinFile, out var isInUse) && isInUse;
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Warning, ex, "ProcessAddinFile");
                    // An exception leaves the file pending so that it is tried again.
                    toEnqueue = true;
                }
                // The removal must come before AddFile. Otherwise AddFile's duplicate check on
                // _hashSet would return early and the file would never be re-added.
                RemoveFromHashSet(wAddinFile);
                if (toEnqueue)
                {
                    AddFile(wAddinFile);
                }
            }
        }
        private bool TryCleanupDeletedFile(IWAddinFile addinFile)
        {
            if (addinFile == null)
            {
                return true;
            }

            if (FileUtil.FileExists(addinFile?.FullName) == FileUtil.FileExistResult.fileExisted)
            {
                return false;
            }
            else
            {
                Log.Info($"OnHandlingPendingFiles - file no longer exist: {addinFile.FullName}");
                // Deletes the sibling .tmp file; for C:\docs\a.docx the path becomes
                // C:\docs\a.tmp.
                FileUtil.DeleteFile(addinFile.FullName.Substring(0, addinFile.FullName.LastIndexOf(".")) + ".tmp");
            }
            return true;
        }
        private bool TryReleaseFile(IWAddinFile addinFile, out bool isInUse)
        {
            bool isSuccess = false;
            // Starts as true so that a file CanRelease refuses counts as in use and is re-added.
            isInUse = true;
            if (CanRelease(addinFile))
            {
                isInUse = false;
                // With no server the file is reported as released, so it leaves the pending set.
                if (addinFile.WDocument?.Server == null)
                {
                    Log.Debug($"{addinFile.WDocument.Server} is null. ");
                    // return here to make sure remove from queue.
                    isSuccess = true;
                    return isSuccess;
                }
                // Unreachable server: this returns false with isInUse false, so ProcessAddinFile
                // drops the file instead of retrying it.
                if (addinFile.WDocument.Server.LastReachableStatus == Status.NotReachable)
                {
                    return isSuccess;
                }
                Log.Debug("OnHandlingPendingFiles - close " + addinFile.FullName);
                bool abortedAutoSaveSelected = false;
                // A file with no stored profile gets one written from its WDocument before it is
                // closed.
                if (WDocProfileManager.GetWDocumentFromPath(addinFile.FullName) == null)
                {
                    Log.Warn($"{addinFile.FullName} don't have daldaTia prf.");
                    if (addinFile.WDocument != null)
                    {
                        WDocProfileManager.WriteDocumentProfile(addinFile.WDocument, addinFile.FullName);
                    }
                }

                isInUse = FileUtil.IsInUse(addinFile.FullName);
                bool isFileLocked = false;
                // The two-pass rule applies only to an in-use file after CompleteAdding. Before
                // that, HandleFileClose is called with isFileLocked false.
                if (isInUse && _queue.IsCompleted) //wait till all files in queue
                {
                    isFileLocked = FoundLockedFile(addinFile);
                    if (!isFileLocked)
                    {
                        // First sighting: returning false with isInUse true re-adds the file. On
                        // the next pass FoundLockedFile returns true, and the close goes ahead
                        // flagged as locked.
                        return isSuccess;
                    }
                }
                IWCommandExecuteStatus status = IWCommandExecuteStatus.Success;
                isSuccess = _cmdMgr.HandleFileClose(addinFile, ref abortedAutoSaveSelected, ref status, isFileLocked);
                // A plain failure, one that is neither an abort nor an aborted auto-save, is
                // reported as success so the file leaves the pending set instead of looping.
                if (!isSuccess && !abortedAutoSaveSelected && status != IWCommandExecuteStatus.Aborted)
                {
                    Log.Debug($"return : {isSuccess}, remove: {addinFile.FullName} from TryReleaseFile");
                    //remove, not to be perform infinite loop
                    isSuccess = true;
                }
                else if (isSuccess && addinFile.WDocument != null && addinFile.WDocument.Server != null && addinFile.WDocument.Server.IsReachable)
                {
                    var lastVersion = _cmdMgr.GetOnlineDocument(addinFile.FullName);
                    // IsLatest 0 with a non-empty Latest is taken to mean a newer server version.
                    // Unless the user holds the check-out, the local copy is deleted and the
                    // profile is not restored.
                    if (lastVersion.IsLatest == 0 && !string.IsNullOrEmpty(lastVersion.Latest))
                    {
                        //means we have new version, no need to keep local copy
                        if (!lastVersion.IsCheckedOut || !lastVersion.IsDocumentCheckedOutByMe)
                        {
                            FileUtil.DeleteFile(addinFile.FullName);
                            return isSuccess;
                        }
                    }
                }
                // Reached after every close attempt that did not delete the local copy, aborted
                // ones included.
                WDocProfileManager.RestoreDocumentProfile(addinFile.FullName, true);
            }
            return isSuccess;
        }
        private bool CanRelease(IWAddinFile addinFile)
        {
            if (addinFile == null)
            {
                return false;
            }
            // After CompleteAdding, files are released whether or not Office still has them open.
            if (_queue.IsCompleted)
            {
                return true;
            }
            try
            {
                // Before CompleteAdding, a file can be released only when the Office application
                // no longer has it open. Any other result, or a COM error, returns false and
                // through TryReleaseFile re-adds the file.
                if (BaseOfficeAppPatcher.GetOfficeObjectByFileNameNoCatch(_cmdMgr.Application, addinFile.FullName) == null)
                {
                    return true;
                }
            }
            catch (COMException ex)
            {
                // Excel sometimes returns this error code while it is busy; it is not logged.
                if (ex.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
                {
                    WProdCloudLog.PublishException(ExceptionType.Warning, ex, "CanRelease : " + addinFile?.FullName);
                }
            }
            return false;
        }
        /// <summary>
        /// Two-pass check keyed by lower-cased name. The first call records the file and returns
        /// false; the next call for the same name removes the record and returns true, so a file
        /// found in use twice is closed as locked.
        /// </summary>
        private bool FoundLockedFile(IWAddinFile addinFile)
        {
            if (addinFile == null || string.IsNullOrEmpty(addinFile.FullName))
            {
                return false;
            }
            IWAddinFile cachedAddinFile;
            string fullName = addinFile.FullName.ToLowerInvariant();
            _lockedFile.TryGetValue(fullName, out cachedAddinFile);
            if (cachedAddinFile != null)
            {
                _lockedFile.TryRemove(fullName, out cachedAddinFile);
                return true;
            }
            _lockedFile.TryAdd(fullName, addinFile);
            return false;
        }
        private void RemoveFromHashSet(IWAddinFile wAddinFile)
        {
            if (wAddinFile == null)
            {
                return;
            }
            var key = wAddinFile?.FullName?.ToLowerInvariant();
            _hashSet.TryRemove(key, out _);
        }

        #region Dispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly or indirectly by a user's code. Managed and unmanaged resources can be disposed.
        // If disposing equals false, the method has been called by the runtime from inside the finalizer and you should not reference other objects. Only unmanaged resources can be disposed.
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!disposed)
            {
                // If disposing equals true, dispose all managed and unmanaged resources.
                if (disposing)
                {
                    // Stops the loop condition in MonitorAndReleaseFiles and stops AddFile from
                    // queueing before the queue itself is disposed.
                    _isRunning = false;
                    _queue.Dispose();
                    _lockedFile.Clear();
                    _nolongerMonitoredFiles.Clear();
                    _hashSet.Clear();
                }

                // Note disposing has been done.
                disposed = true;
            }
        }

        #endregion
    }
}
