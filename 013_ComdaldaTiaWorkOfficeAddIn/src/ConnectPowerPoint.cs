/*
 * Connects PowerPoint application events to the command manager (_wsCmdMgr) and to the plug-in
 * host, deciding for each presentation whether it is a managed file and, if so, running open,
 * save, print and close handling for it. Most event handlers push a COM checkpoint, enter the
 * manager's office-event-handling section when it grants one, do their work, then pop the
 * checkpoint, release the COM object and leave the section, usually through
 * EndHandlingPresentation. Work that should not run inside an Office event is put into shared
 * queues (post-save, post-open, delayed open, download-and-reopen, post-protected, background
 * close) and drained by WinForms timers. Each tick stops its timer, processes the entries, drops
 * the finished ones and restarts while any remain. Close handling can show its own save prompt,
 * save or discard through the manager, and mark presentations saved so PowerPoint does not prompt
 * again.
 */
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.Integration.Objects;
using daldaTia.Work.Tools;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using daldaTia.PowerPointVstoAddIn;
using WOptionsManager = Com.daldaTia.iwCommandUtilities.WOptionsManager;

namespace Com.daldaTia.WorkOfficeAddIn;

public partial class ConnectPowerPoint : IDisposable
{
    #region Class Variables
    /// <summary>
    /// Monitor event fired for these worksheets
    /// </summary>
    private readonly ArrayList _arMonitorMarkedSavedDocuments;

    /// <summary>
    /// Monitor event fired for these worksheets
    /// </summary>
    private readonly Hashtable _arMonitorMarkedSavedDocumentsHash;

    /// <summary>
    /// Helper method to being able to Yield Windows Application Queue
    /// </summary>
    private MiscUtils _miscUtils;

    /// <summary>
    /// Full paths of presentations queued by AddDocumentToPostSave during an online before-save.
    /// PostSaveTimer_Tick re-checks each path after the save, either refreshing its caption or
    /// dropping it. RemoveDocumentFromPostSave takes paths out on print, save and before-close, so
    /// an entry only lives between a before-save and the next of those events.
    /// </summary>
    private readonly ArrayList _aPostSaveDocument;
    /// <summary>
    /// Maps a full path to the profile captured before its save, for DoubleCheckdaldaTiaProfile.
    /// </summary>
    private readonly Hashtable _aBeforeSaveDocument;
    /// <summary>
    /// Restarted by AddDocumentToPostSave and by its own tick while _aPostSaveDocument is
    /// non-empty, and stopped around every removal so a tick never sees a half-edited list.
    /// </summary>
    private System.Windows.Forms.Timer _postSaveTimer;
    private const int POST_SAVE_TIMER = 300;
    /// <summary>
    /// Add-in whose Application is the PowerPoint instance that every handler reads presentations,
    /// windows and visibility from.
    /// </summary>
    private readonly PptThisAddIn _pptThisAddin;

    /// <summary>
    /// One-shot UI refresh timer: End_PostNewPresentation and End_PresentationOpen start it, and
    /// UpdateUITimer_Tick stops it and raises a single eEnableCommands update if PowerPoint is
    /// visible.
    /// </summary>
    private System.Windows.Forms.Timer _updateUITimer;
    private const int UPDATE_UI_TIMER = 300;
    
    /// <summary>
    /// Auto-recovery folder cache. IsAutoRecoveredFileExisted fills it with
    /// AppData\Microsoft\PowerPoint\ the first time and replaces it with the registry
    /// AutoRecoverPath whenever that value is present, so the last value read carries over to later
    /// calls.
    /// </summary>
    private string _recoverPPTPath;

    /// <summary>
    /// Paths PowerPoint should close after the current event returns, such as the old copy after
    /// the manager opened the file at another path, or the source file of a drive conflict. It is
    /// only changed under _thisLock, and entries stay until CloseFile succeeds.
    /// </summary>
    private readonly ArrayList _aPostOpenDocument;
    private System.Windows.Forms.Timer _postOpenTimer;

    /// <summary>
    /// Documents to close and then download and reopen, each with the attempt mode (read-only or
    /// write) to reopen in. Keys are IWDocument objects, so one document can be queued only once.
    /// </summary>
    private readonly Dictionary<IWDocument, IWEnumAttemptFileOperation> _aPostDownloadOpenDocument;
    private System.Windows.Forms.Timer _postDownloadOpenTimer;
    /// <summary>
    /// Paths the add-in is closing itself. PresentationBeforeClose, PresentationClose and
    /// PresentationCloseFinal return early for these so a close started by
    /// PostDownloadOpenTimer_Tick is not handled like a user close.
    /// </summary>
    private readonly ArrayList _aSkipHandleFileCloseEvent;

    /// <summary>
    /// Lower-cased paths waiting to be opened with write access by DelayFileOpen_Tick. Lower-casing
    /// makes the duplicate check case-insensitive.
    /// </summary>
    private readonly ArrayList _aDelayOpenFile;
    private System.Windows.Forms.Timer _delayFileOpenTimer;
    private const int DELAY_OPEN_TIMER = 350;

    /// <summary>
    /// Documents to download and reopen without first closing anything in PowerPoint, drained by
    /// DelayDownloadReOpen_Tick.
    /// </summary>
    private readonly Dictionary<IWDocument, IWEnumAttemptFileOperation> _aDelayDownloadReOpen;
    private System.Windows.Forms.Timer _delayDownloadReopenTimer;
    private const int POST_OPEN_TIMER = 300;
    /// <summary>
    /// Guards the post-open, post-download-open, delayed-open and delayed-reopen queues between the
    /// AddDocumentTo* methods and the matching tick handlers.
    /// </summary>
    private readonly object _thisLock;

    /// <summary>
    /// Raised once open handling has produced a presentation, from RaiseOfficeFileOpenEvent.
    /// </summary>
    internal event OnOfficeFileOpenHandler OnOfficeFileOpened;
    /// <summary>
    /// Raised at final close of online, offline, smart and drive files, at an online protected-view
    /// close, and when HandleConflictWithDrive closes a conflicting target file.
    /// </summary>
    internal event OnOfficeFileCloseHandler OnOfficeFileClose;
    /// <summary>
    /// Raised by PostSaveTimer_Tick when a saved path can no longer be opened as an office document
    /// and the manager's close handling for it succeeds.
    /// </summary>
    internal event OnOfficeFileUpdatedHandler OnOfficeFileUpdated;
    /// <summary>
    /// Carries enable or disable requests for the add-in's commands; raised on window activate,
    /// from the UI timer, and when the last presentation closes.
    /// </summary>
    internal event OnUpdateUIHandler OnUpdateUI;
    #endregion Class Variables

    #region Application Event Handlers

    /// <summary>
    /// Occurs when a presentation's window is deactivated
    /// </summary>
    private void Application_WindowDeactivate(Presentation Pres, DocumentWindow Wn)
    {
        // Every handler that checks _wsCmdMgr for null does nothing while it is unset, including
        // after OnShutdown clears it.
        if (_wsCmdMgr == null)
        {
            return;
        }

        Log.TraceEnter(0);
        ComUtil.PushCheckpoint(Pres);
        ComUtil.PushCheckpoint(Wn);

        // The section counts as entered only when EnterOfficeEventHandling returns a positive
        // value; LeaveOfficeEventHandling is called only in that case, so enter and leave stay
        // paired.
        bool locked = _wsCmdMgr.EnterOfficeEventHandling() > 0;

        // Deactivation clears the manager's last active presentation and name, so no stale window
        // is remembered between activations.
        SetLastActiveFile(null);

        ComUtil.PopCheckpoint(Pres);
        ComUtil.PopCheckpoint(Wn);
        // The event's COM arguments are released here after both checkpoints are popped; Pres and
        // Wn must not be used after this point.
        ComUtil.ComRelease(Pres);
        ComUtil.ComRelease(Wn);
        if (locked)
        {
            _wsCmdMgr.LeaveOfficeEventHandling();
        }

        Log.TraceExit(0);
    }

    /// <summary>
    /// Occurs when a presentation's window becomes active
    /// </summary>
    private void Application_WindowActivate(Presentation Pres, DocumentWindow Wn)
    {
        if (_wsCmdMgr == null)
        {
            return;
        }

        Log.TraceEnter(0);
        ComUtil.PushCheckpoint(Pres);
        ComUtil.PushCheckpoint(Wn);

        bool locked = _wsCmdMgr.EnterOfficeEventHandling() > 0;

        // Records the newly active presentation and its FullName on the manager; exceptions are
        // swallowed inside SetLastActiveFile.
        SetLastActiveFile(Pres);

        ComUtil.PopCheckpoint(Pres);
        ComUtil.PopCheckpoint(Wn);
        ComUtil.ComRelease(Pres);
        ComUtil.ComRelease(Wn);

        if (locked)
        {
            _wsCmdMgr.LeaveOfficeEventHandling();
        }

        // Raised after the handling section is left, and always with eEnableCommands whatever the
        // file type of the activated presentation.
        OnUpdateUI?.Invoke(this, new OfficeUIEventArgs(EnumUIUpdateType.eEnableCommands));
        Log.TraceExit(0);
    }
    #endregion Application Event Handlers

    /// <summary>
    /// Post-save pass, run once the save that AddDocumentToPostSave queued for has finished. For
    /// each path it restores the before-save profile if needed, checks whether the path is still an
    /// open, known file, and either refreshes its caption or drops it.
    /// </summary>
    private void PostSaveTimer_Tick(object sender, System.EventArgs e)
    {
        // Stopping first keeps the timer from firing again while entries are processed; it is
        // started again at the end only if entries remain.
        _postSaveTimer.Stop();
        // i holds the live count and j the index. When an entry is removed both drop by one, so
        // the next entry, which shifts into slot j, is not skipped. For example, with [A, B] and A
        // removed at j=0, j goes to -1 then back to 0, reading B, and i becomes 1.
        for (int i = _aPostSaveDocument.Count, j = 0; j < i; j++)
        {
            bool validDoc = true;
            string fileFullName = _aPostSaveDocument[j] as string;
            // Runs before the office document is created so a profile the save dropped is written
            // back first.
            DoubleCheckdaldaTiaProfile(fileFullName);

            // Both wrappers are created for each entry and disposed at the end of this block, so
            // no COM wrapper outlives a single entry.
            using (IWOfficeApplication wOfficeApp = WIntegratedAppFactory.CreateOfficeApplication(_pptThisAddin.Application))
            using (IWOfficeDocument wOfficeDoc = WOfficeDocumentFactory.CreateOfficeDocument(wOfficeApp, fileFullName, true))
            {
                // When no office document is found for the path, close handling runs by path only.
                // On success, unless the entry was locked, listeners get OnOfficeFileUpdated and
                // the entry is marked invalid.
                if (wOfficeDoc == null)
                {
                    IWCommandExecuteStatus status = IWCommandExecuteStatus.eOK;
                    bool cancel = false;
                    if (_wsCmdMgr.HandleFileClose(null, fileFullName, ref cancel, ref status, false) && status != IWCommandExecuteStatus.eErrorEntryLocked)
                    {
                        OnOfficeFileUpdated?.Invoke(this, new OfficeDocumentCallbackEventArgs(null, fileFullName));
                        validDoc = false;
                    }

                    // An expired session also invalidates the entry, even though close handling
                    // did not report success.
                    if (validDoc && status == IWCommandExecuteStatus.eSessionExpired)
                    {
                        validDoc = false;
                    }
                }

                // The entry is kept only if the file is still on disk, the manager still has a
                // document for the path, and it was not invalidated above; any other outcome
                // removes it.
                if (FileUtil.FileExists(fileFullName) == FileUtil.FileExistResult.fileExisted &&
                    _wsCmdMgr.GetWDocumentByPath(fileFullName) != null && validDoc)
                {
                    // If wOfficeDoc was null but the entry is still valid, null is passed and
                    // UpdateWindowCaption(Presentation) does nothing.
                    UpdateWindowCaption(wOfficeDoc?.NativeObject as Presentation);
                }
                else
                {
                    _aPostSaveDocument.Remove(fileFullName);
                    j--;
                    i--;
                }
            }
        }

        // Kept entries, for example a file that is still open and managed, make the timer tick
        // again and be re-checked.
        if (_aPostSaveDocument.Count > 0)
        {
            _postSaveTimer.Start();
        }
    }

    /// <summary>
    /// post open document process.
    /// close document if it's not protected view.
    /// </summary>
    private void PostOpenTimer_Tick(object sender, System.EventArgs e)
    {
        // While another Office event is being handled the tick returns without stopping the timer,
        // so the same work is retried on the next interval.
        if (_wsCmdMgr.IsInOfficeEventHandling()) return;
        lock (_thisLock)
        {
            _postOpenTimer.Stop();
            // Closed paths are collected and removed after the loop because removing from an
            // ArrayList while enumerating it throws InvalidOperationException.
            var aRemovedDocs = new ArrayList();
            foreach (string doc in _aPostOpenDocument)
            {
                // Paths whose CloseFile returns false stay queued and are retried on the next
                // tick.
                if (_wsCmdMgr.OfficeApplication.CloseFile(doc))
                {
                    Log.Debug($"closed post-open presentation file - {doc}");
                    aRemovedDocs.Add(doc);
                }
            }

            foreach (string removedDoc in aRemovedDocs)
            {
                _aPostOpenDocument.Remove(removedDoc);
            }

            if (_aPostOpenDocument.Count > 0)
            {
                _postOpenTimer.Start();
            }
        }
    }

    /// <summary>
    /// Drains _aPostDownloadOpenDocument: each document is closed in PowerPoint and, once closed,
    /// downloaded and reopened with its stored attempt mode.
    /// </summary>
    private void PostDownloadOpenTimer_Tick(object sender, System.EventArgs e)
    {
        if (_wsCmdMgr.IsInOfficeEventHandling()) return;
        lock (_thisLock)
        {
            _postDownloadOpenTimer.Stop();
            var aRemovedDocs = new Dictionary<IWDocument, IWEnumAttemptFileOperation>();
            foreach (var pair in _aPostDownloadOpenDocument)
            {
                // The path is marked before CloseFile so the close events this raises skip add-in
                // handling; the mark is cleared right after a successful close, before the
                // download starts.
                _aSkipHandleFileCloseEvent.Add(pair.Key.FilePath);
                if (_wsCmdMgr.OfficeApplication.CloseFile(pair.Key.FilePath))
                {
                    _aSkipHandleFileCloseEvent.Remove(pair.Key.FilePath);
                    // A document leaves the queue only when DownloadAndReopen succeeds; otherwise
                    // it is closed and downloaded again on the next tick.
                    if (_wsCmdMgr.DownloadAndReopen(pair.Key, pair.Value))
                        aRemovedDocs.Add(pair.Key, pair.Value);
                }
            }

            foreach (var pair in aRemovedDocs)
            {
                _aPostDownloadOpenDocument.Remove(pair.Key);
            }

            if (_aPostDownloadOpenDocument.Count > 0)
            {
                _postDownloadOpenTimer.Start();
            }
        }
    }

    /// <summary>
    /// Opens each queued path through BaseOfficeAppPatcher.OpenDocument with write access, retrying
    /// on later ticks until the open succeeds.
    /// </summary>
    private void DelayFileOpen_Tick(object sender, System.EventArgs e)
    {
        if (_wsCmdMgr.IsInOfficeEventHandling()) return;
        lock (_thisLock)
        {
            _delayFileOpenTimer.Stop();
            var aRemovedDocs = new ArrayList();
            foreach (string filename in _aDelayOpenFile)
            {
                bool activateFileClosed = false;
                // A return value of 0 counts as success: the path is dropped and the window
                // caption for that name is refreshed.
                if (BaseOfficeAppPatcher.OpenDocument(_pptThisAddin.Application, filename, IWEnumAttemptFileOperation.eAttemptToWriteAccess, ref activateFileClosed) == 0)
                {
                    Log.Debug("closed post-open presentation file - " + filename);
                    aRemovedDocs.Add(filename);
                    _wsCmdMgr.UpdateWindowCaption(null, filename);
                }
            }

            foreach (string removedDoc in aRemovedDocs)
            {
                _aDelayOpenFile.Remove(removedDoc);
            }

            if (_aDelayOpenFile.Count > 0)
            {
                _delayFileOpenTimer.Start();
            }
        }
    }

    /// <summary>
    /// Retries DownloadAndReopen for each queued document until it succeeds, keeping failed ones
    /// for the next tick.
    /// </summary>
    private void DelayDownloadReOpen_Tick(object sender, System.EventArgs e)
    {
        if (_wsCmdMgr.IsInOfficeEventHandling()) return;
        lock (_thisLock)
        {
            _delayDownloadReopenTimer.Stop();
            var aRemovedDocs = new Dictionary<IWDocument, IWEnumAttemptFileOperation>();
            foreach (var pair in _aDelayDownloadReOpen)
            {
                if (_wsCmdMgr.DownloadAndReopen(pair.Key, pair.Value))
                    aRemovedDocs.Add(pair.Key, pair.Value);
            }

            foreach (var pair in aRemovedDocs)
            {
                _aDelayDownloadReOpen.Remove(pair.Key);
            }

            if (_aDelayDownloadReOpen.Count > 0)
            {
                _delayDownloadReopenTimer.Start();
            }
        }
    }
    /// <summary>
    /// Restores the profile captured at before-save onto the add-in file when the save left it with
    /// no WDocument. The captured entry is dropped once an add-in file is found; if
    /// GetOrAddWAddinFile returns null the entry stays for a later call.
    /// </summary>
    private void DoubleCheckdaldaTiaProfile(string fileFullName)
    {
        if (string.IsNullOrEmpty(fileFullName))
            return;

        if (!_aBeforeSaveDocument.Contains(fileFullName))
            return;

        var wAddin = _wsCmdMgr.GetOrAddWAddinFile(null, fileFullName, false);
        if (wAddin == null)
            return;

        var wDoc = wAddin.WDocument;
        // A WDocument that is still attached wins; the captured copy is written back only when the
        // add-in file lost its profile.
        if (wDoc == null)
        {
            wDoc = _aBeforeSaveDocument[fileFullName] as IWDocument;
            if (wDoc != null)
                wAddin.WriteDocumentProfile(wDoc);
        }
        _aBeforeSaveDocument.Remove(fileFullName);
    }
    /// <summary>
    /// This method would be called when the add-in is first loaded 
    /// </summary>
    internal void OnStartup()
    {
        // Runs once when the add-in loads. It processes presentations that were already open
        // before the add-in was ready, since their open events were missed.
        Log.Info($"On Startup, PID {Process.GetCurrentProcess().Id}");
        Log.TraceEnter();

        DateTime dt = DateTime.Now;
        // No handling is possible without a command manager; only the entry and exit are logged.
        if (_wsCmdMgr == null)
        {
            Log.TraceExit("CommandsManager is null.");
            return;
        }

        // Called with the PowerPoint application before any presentation is handled.
        BaseOfficeAppPatcher.AddDoNotDisableLlst(_pptThisAddin.Application);

        // Existing presentations are handled only when PowerPoint is visible and at least one
        // presentation is open.
        if (IsAppVisible() && _pptThisAddin.Application.Presentations.Count > 0)
        {
            bool dummy;
            // Protected-view windows are handled first, with eOpenExistingFileProtectedView;
            // ordinary presentations follow with their own read-only state. The closed flags from
            // these calls are ignored.
            foreach (ProtectedViewWindow pvw in _pptThisAddin.Application.ProtectedViewWindows)
            {
                // A null entry ends the loop instead of being skipped, so any windows after it are
                // not handled.
                if (pvw == null)
                    break;

                HandleOpenedPresentation(pvw.Presentation, IWEnumAttemptFileOperation.eOpenExistingFileProtectedView, out dummy);
            }

            foreach (Presentation pres in _pptThisAddin.Application.Presentations)
            {
                if (pres == null)
                    break;

                // For example, a presentation opened read-only maps to eAttemptToReadOnly and
                // every other presentation maps to eAttemptToWriteAccess.
                HandleOpenedPresentation(
                    pres,
                    pres.ReadOnly == MsoTriState.msoTrue ?
                        IWEnumAttemptFileOperation.eAttemptToReadOnly :
                        IWEnumAttemptFileOperation.eAttemptToWriteAccess,
                    out dummy);
            }
        }

        TimeSpan ts = DateTime.Now - dt;
        Log.TraceExit($"Automation: OnStartup, time : {ts.TotalMilliseconds} ms");
    }

    /// <summary>
    /// Registers a presentation with the manager and runs its open handling. If the manager
    /// switched to an existing file at another path, it closes the original later and cleans the
    /// recent list. It then raises the open event and resolves any drive conflict. activeFileClosed
    /// tells callers whether the presentation they passed in is being closed.
    /// </summary>
    private void HandleOpenedPresentation(Presentation pres, IWEnumAttemptFileOperation attempt, out bool activeFileClosed)
    {
        activeFileClosed = false;
        if (pres == null)
            return;

        IWAddinFile wAddinFile = null;
        try
        {
            // The name is captured before HandleOpenedFile because the manager may move the file
            // to another path; the old name is what gets closed.
            string oldName = pres.FullName;
            wAddinFile = _wsCmdMgr.GetOrAddWAddinFile(pres, pres.FullName);
            IWCommandExecuteStatus status = IWCommandExecuteStatus.eOK;
            bool visible = pres.Application.Visible == MsoTriState.msoTrue;
            // Office will switch the other instance of PP to read-only mode if we open a file from MRU in read-only.
            // This won't happen if you open from File -> Open or the recent file link in left panel.
            IWAddinFile outNewFile = null;
            IWAddinDetectConflictWithDrive wAddinDetectFile = null;
            // The attempt mode sent here comes from visibility and read-only state, not from the
            // attempt parameter. A hidden application always counts as read-only. The parameter
            // only reaches HandleConflictWithDrive.
            _wsCmdMgr.HandleOpenedFile(wAddinFile, ref status, 
                (!visible || pres.ReadOnly == MsoTriState.msoTrue) ? IWEnumAttemptFileOperation.eAttemptToReadOnly : IWEnumAttemptFileOperation.eAttemptToWriteAccess,
                out outNewFile, out wAddinDetectFile,
                out activeFileClosed);

            if (status == IWCommandExecuteStatus.eOpenExistingFile && outNewFile != null)
            {
                // Case-insensitive, so "C:\A.pptx" and "c:\a.pptx" count as the same file and
                // nothing is closed; only a different path closes the original.
                if (string.Compare(oldName, outNewFile.FullName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    IWCommandExecuteStatus status2 = IWCommandExecuteStatus.eOK;
                    bool cancel = false;
                    if (_wsCmdMgr.HandleFileClose(pres, oldName, outNewFile.FullName, ref cancel, ref status2, false) && status2 != IWCommandExecuteStatus.eErrorEntryLocked)
                    {
                        activeFileClosed = true;
                        // The original presentation is queued for closing after the event instead
                        // of being closed inside it.
                        AddDocumentToPostOpen(oldName);
                        _wsCmdMgr.DeleteMisplacedFileInRecent(oldName, outNewFile.FullName);
                    }
                }
            }

            RaiseOfficeFileOpenEvent(outNewFile);

            // When a drive conflict is found its result overwrites activeFileClosed, including any
            // true set above.
            if (wAddinDetectFile != null)
                HandleConflictWithDrive(wAddinFile, wAddinDetectFile, attempt, out activeFileClosed);
        }
        catch (Exception ex)
        {
            // Failures are logged and not rethrown, so a broken open handler never stops
            // PowerPoint's own open. The finally block still disposes the cached add-in file.
            WProdCloudLog.PublishException(ExceptionType.APPLICATION, ex, nameof(HandleOpenedPresentation));
        }
        finally
        {
            (wAddinFile as IWAddinFileCache)?.Dispose();
        }
    }

    /// <summary>
    /// Raises OnOfficeFileOpened for the file the open handling ended with and refreshes its
    /// caption. It only acts when that file resolves to a Presentation.
    /// </summary>
    private void RaiseOfficeFileOpenEvent(IWAddinFile outNewFile)
    {
        // With no live object, the office document is looked up by name and cached on the add-in
        // file so that Object can resolve to the presentation below.
        if (outNewFile != null && outNewFile.Object == null)
        {
            IWOfficeDocument wOfficeDoc = _wsCmdMgr.OfficeApplication?.GetOfficeDocument(outNewFile.FullName, false);
            (outNewFile as IWAddinFileCache).CachedOfficeDocument = wOfficeDoc;
        }

        Presentation Pres = (outNewFile?.Object as Presentation);
        if (Pres != null)
        {
            string oldName = Pres.FullName;
            OnOfficeFileOpened?.Invoke(this, new OfficeDocumentCallbackEventArgs(Pres, oldName));
            // The caption is updated only for supported file types (alwaysUpdate false), and the
            // cached office document is disposed right after.
            UpdateWindowCaption(outNewFile, false);
            (outNewFile as IWAddinFileCache).DisposeCachedOfficeDocument();
        }
    }

    internal void OnShutdown()
    {
        Log.Info($"On Shutdown, PID {Process.GetCurrentProcess().Id}");
        Log.TraceEnter();
        if (_wsCmdMgr == null)
        {
            Log.TraceExit("CommandsManager is null.");
            return;
        }
        // Clearing the manager after its shutdown turns every handler that checks for null into a
        // no-op for the rest of the process.
        _wsCmdMgr.OnShutdown();
        _wsCmdMgr = null;
        Log.TraceExit();
    }

    /// <summary>
    /// Occurs when a new presentation is created
    /// </summary>
    private void Application_AfterNewPresentation(Microsoft.Office.Interop.PowerPoint.Presentation Pres)
    {
        if (_wsCmdMgr == null)
        {
            return;
        }

        Log.TraceEnter(Pres?.FullName ?? String.Empty);
        ComUtil.PushCheckpoint(Pres);

        bool locked = false;
        // Pre-profiling of a new presentation only happens when PowerPoint is visible and not
        // running inside another container.
        if (IsAppVisible() && !_wsCmdMgr.OfficeApplication.IsOperatingInsideOtherContainer())
        {
            // start PreProfile
            Log.Debug($"isEmbedded = false, name: {Pres?.FullName}");
            // Both preProfile options must be enabled (each defaults to false). Otherwise the
            // plug-in event and UI refresh still run, but without entering the handling section.
            if (!_wsCmdMgr.IsOptionEnabled("preProfile", "PowerPoint", false)
                || !_wsCmdMgr.IsOptionEnabled("preProfile", "enableProfilingNewFile", false))
            {
                ComUtil.PopCheckpoint(Pres);
                End_PostNewPresentation(Pres, locked);
                Log.TraceExit();
                return;
            }
            // The section entered here is left in End_PostNewPresentation through
            // EndHandlingPresentation.
            locked = _wsCmdMgr.EnterOfficeEventHandling() > 0;

            // If a new file is open, it should create blank document and profile document.
            _wsCmdMgr.WNewWorkSiteFile();
        }

        ComUtil.PopCheckpoint(Pres);
        End_PostNewPresentation(Pres, locked);
        Log.TraceExit();
    }

    /// <summary>
    /// Common tail for new presentations: notifies the plug-in host, releases the presentation,
    /// leaves the section if entered, and schedules the UI refresh.
    /// </summary>
    private void End_PostNewPresentation(Presentation Pres, bool locked)
    {
        // A presentation with no Path gets no profile; any other presentation is looked up by its
        // full path.
        IWDocument doc = IsNewPresentation(Pres) ? null : _wsCmdMgr.GetWDocumentByPath(Pres.FullName);
        WPlugInHost host = WPlugInHost.ThisHost;
        if (host != null)
        {
            var e = new WOfficeEventArgs
            {
                DocumentProfile = doc != null ? WDocumentProfile.Parse(doc) : null,
                OfficeDocument = Pres,
                ServerName = doc?.Server?.Display_name
            };

            host.OnAction(PowerPointPlugInHost.SupportedActions.OnNewPresentation, e);
        }
        EndHandlingPresentation(Pres, locked);

        // The UI refresh is deferred to the timer instead of being raised while the
        // new-presentation event is still running.
        _updateUITimer.Start();
    }

    /// <summary>
    /// Occurs when an existing presentation is opened.
    /// </summary>
    private void Application_PresentationOpen(Presentation Pres)
    {
        // Runs on every open. It filters out files the add-in should not handle, then sends the
        // file to the handler for its type, and finally notifies plug-ins unless the handler
        // closed the presentation.
        if (_wsCmdMgr == null || Pres == null)
        {
            return;
        }

        Log.TraceEnter();
        ComUtil.PushCheckpoint(Pres);

        string newName = Pres.FullName;
        // Entered before any checks; each exit path below calls EndHandlingPresentation or
        // End_PresentationOpen with this flag to leave it.
        bool locked = _wsCmdMgr.EnterOfficeEventHandling() > 0;
        IWDocument outwdoc = null;
        bool outhasRelatedFiles = false;
        IWAddinFile outNewFile = null;

        try
        {
            Log.Debug($"filename: {newName}, application visible: {this._pptThisAddin.Application.Visible}, file size: {FileUtil.FileSize(newName)}");
            // The visibility cache records the presentation at open, before filtering. Later save
            // and close handlers ask it whether hidden or embedded files should still be handled.
            _officeFileVisibleCache.OnFileNewOrOpen(Pres, _pptThisAddin.Application);
            // ShouldHandleFileEvent may create outNewFile through its ref parameter. On this early
            // exit the plug-in still gets the open event and the add-in file is disposed.
            if (!ShouldHandleFileEvent(Pres, false, ref outNewFile))
            {
                Raise_PluginOpenEvent(Pres, outNewFile?.WDocument);
                (outNewFile as IWAddinFileCache)?.Dispose();
                ComUtil.PopCheckpoint(Pres);
                EndHandlingPresentation(Pres, locked);
                Log.TraceExit("abort, reason: should not handle the file here");
                return;
            }
        }
        catch (Exception ex)
        {
            // If the eligibility check throws, no plug-in event is raised; the presentation is
            // only released and the section left.
            WProdCloudLog.PublishException(ExceptionType.INTEROP, ex);
            ComUtil.PopCheckpoint(Pres);
            EndHandlingPresentation(Pres, locked);
            return;
        }

        try
        {
            outwdoc = outNewFile?.WDocument;

            // outhasRelatedFiles receives each type handler's activeFileClosed result, not a count
            // of related files.
            switch (outNewFile?.FileType)
            {
                case EnumFileType.eOnLine:
                    OnOnlinePresentationOpen(outNewFile, out outhasRelatedFiles);
                    if (!outhasRelatedFiles)
                    {
                        // OLE links are handled only when the opened presentation was not closed
                        // in favour of another copy.
                        _wsCmdMgr.HandleOleLinksOnOpen(outNewFile);
                    }
                    break;
                case EnumFileType.eOffLine:
                    OnOfflinePresentationOpen(outNewFile, out outhasRelatedFiles);
                    break;
                case EnumFileType.eSmart:
                    OnSmartPresentationOpen(outNewFile, out outhasRelatedFiles);
                    break;
                case EnumFileType.eCoauthored:
                    OnCoauthoredPresentationOpen(Pres);
                    break;
                case EnumFileType.eDrive:
                    OnWorkDrivePresentationOpen(outNewFile, out outhasRelatedFiles);
                    if (!outhasRelatedFiles)
                    {
                        _wsCmdMgr.HandleOleLinksOnOpen(outNewFile);
                    }
                    break;
                // Types with no handler, such as eNone or eExtension, notify plug-ins and stop
                // here, so only the eligibility check ran.
                default:
                    Raise_PluginOpenEvent(Pres, outwdoc);
                    (outNewFile as IWAddinFileCache)?.Dispose();
                    ComUtil.PopCheckpoint(Pres);
                    EndHandlingPresentation(Pres, locked);
                    Log.TraceExit($"abort, reason: not supported add-in file type - {outNewFile?.FileType}");
                    return;
            }
        }
        catch (Exception ex)
        {
            // Errors from a type handler are shown to the user, but the common ending below still
            // runs, so the add-in file is disposed and the section left.
            WProdCloudLog.PublishException(ExceptionType.INTEROP, ex, $"PresentationOpen : {newName}");
            using (new EnableThemingInScope(true))
            {
                iwErrorBox.Show(string.Format(LocalizableResources.ERROR_DOCOPEN, newName), ex, null, null, true);
            }
        }

        // call before office opens the file completely.
        (outNewFile as IWAddinFileCache)?.Dispose();
        // When the handler closed the active file, the plug-in open event is not raised for this
        // presentation.
        if (!outhasRelatedFiles)
        {
            Raise_PluginOpenEvent(Pres, outwdoc);
        }

        ComUtil.PopCheckpoint(Pres);
        // Releases the presentation, leaves the section when entered, and starts the deferred UI
        // refresh.
        End_PresentationOpen(Pres, locked);
        if (!outhasRelatedFiles)
        {
            Log.TraceExit("file: " + newName + " is opened.");
        }
        else
        {
            Log.TraceExit();
        }
    }

    /// <summary>
    /// Sends OnOpenPresentation to the plug-in host, with a parsed profile and server name when a
    /// document is known; it does nothing when no host exists.
    /// </summary>
    private static void Raise_PluginOpenEvent(Presentation Pres, IWDocument wDoc)
    {
        WPlugInHost host = WPlugInHost.ThisHost;
        if (host is null)
            return;

        var e = new WOfficeEventArgs
        {
            DocumentProfile = wDoc != null ? WDocumentProfile.Parse(wDoc) : null,
            OfficeDocument = Pres,
            ServerName = wDoc?.Server?.Display_name
        };

        host.OnAction(PowerPointPlugInHost.SupportedActions.OnOpenPresentation, e);
    }

    private void End_PresentationOpen(Presentation Pres, bool locked)
    {
        EndHandlingPresentation(Pres, locked);

        _updateUITimer.Start();
    }

    /// <summary>
    /// Handles a smart file unless protected view is active or the file is on the ignore list that
    /// OnSmartProtectedViewWindowOpen fills. If the manager points to an existing copy, this
    /// presentation is closed in the background; otherwise only its caption is updated.
    /// </summary>
    private void OnSmartPresentationOpen(IWAddinFile wAddinFile, out bool activeFileClosed)
    {
        Log.TraceEnter();
        activeFileClosed = false;
        if (!BaseOfficeAppPatcher.IsProtectedViewActivated(_pptThisAddin.Application, wAddinFile.Object) && 
            !ShouldIgnoreSmartDocument(wAddinFile.FullName))
        {
            IWCommandExecuteStatus status = IWCommandExecuteStatus.eOK;
            object pres = wAddinFile.Object; // pointer to the presentation may be changed/re-init after calling HandleOpenedSmartDocument
            IWAddinFile newWAddinFile = null;
            _wsCmdMgr.HandleOpenedSmartDocument(wAddinFile, ref status, out newWAddinFile);
            // eOpenExistingFile with a replacement file means another copy is used, so this one is
            // queued for BackgroundCloseDocument.
            if (status == IWCommandExecuteStatus.eOpenExistingFile && newWAddinFile != null)
            {
                activeFileClosed = true;
                BackgroundCloseDocument(pres);
            }
            else
            {
                UpdateWindowCaption(wAddinFile, false);
            }
            // The replacement is disposed only if it is a different object; the original
            // wAddinFile is disposed by Application_PresentationOpen.
            if (newWAddinFile != wAddinFile)
            {
                (newWAddinFile as IWAddinFileCache)?.Dispose();
            }
        }
        Log.TraceExit();
    }

    private void OnOfflinePresentationOpen(IWAddinFile addinFile, out bool activeFileClosed)
    {
        // Offline files get drive-conflict detection with an attempt mode that follows the add-in
        // file's read-only state.
        DetectingDriveConflictOnOpen(addinFile, addinFile.ReadOnly ? IWEnumAttemptFileOperation.eAttemptToReadOnly : IWEnumAttemptFileOperation.eAttemptToWriteAccess, out activeFileClosed);
    }

    private void OnCoauthoredPresentationOpen(Presentation Pres)
    {
        // Coauthored presentations only get a caption refresh, and their activeFileClosed result
        // stays false.
        UpdateWindowCaption(Pres);
    }

    /// <summary>
    /// Online files go through the same path as presentations handled at startup, with an attempt
    /// mode taken from the add-in file's read-only flag.
    /// </summary>
    private void OnOnlinePresentationOpen(IWAddinFile addinFile, out bool activeFileClosed)
    {
        activeFileClosed = false;
        // An object that is not a Presentation leaves activeFileClosed false and does nothing.
        if (!(addinFile.Object is Presentation pres))
            return;
        
        HandleOpenedPresentation(pres, addinFile.ReadOnly ? IWEnumAttemptFileOperation.eAttemptToReadOnly : IWEnumAttemptFileOperation.eAttemptToWriteAccess, out activeFileClosed);
    }

    private void OnWorkDrivePresentationOpen(IWAddinFile addinFile, out bool activeFileClosed)
    {
        // Drive files are always checked as a write-access attempt, whatever their read-only
        // state.
        DetectingDriveConflictOnOpen(addinFile, IWEnumAttemptFileOperation.eAttemptToWriteAccess, out activeFileClosed);
    }

    /// <summary>
    /// Runs drive-conflict detection for an open and applies its result. activeFileClosed starts as
    /// true, so an add-in file whose Object is not a Presentation is reported as closed and the
    /// caller skips the plug-in event and OLE links.
    /// </summary>
    private void DetectingDriveConflictOnOpen(IWAddinFile addinFile, IWEnumAttemptFileOperation op, out bool activeFileClosed)
    {
        activeFileClosed = true;
        if (!(addinFile.Object is Presentation pres))
            return;

        IWAddinDetectConflictWithDrive wAddinDetectFile = null;
        // DetectConflictWithDrive sets activeFileClosed itself; HandleConflictWithDrive then
        // overwrites it only when a detection result comes back.
        if (_wsCmdMgr.DetectConflictWithDrive(addinFile, op, out wAddinDetectFile, out activeFileClosed)
            && wAddinDetectFile != null)
        {
            HandleConflictWithDrive(addinFile, wAddinDetectFile, op, out activeFileClosed);
        }
    }

    /// <summary>
    /// Applies one drive-conflict result in a fixed order: close the source, close another target,
    /// open a target later, close and reopen, download and open. Only the activation and the target
    /// close happen at once; everything else is queued on a timer.
    /// </summary>
    private void HandleConflictWithDrive(IWAddinFile addinFile, IWAddinDetectConflictWithDrive wAddinDetectFile, IWEnumAttemptFileOperation op, out bool activeFileClosed)
    {
        activeFileClosed = false;
        string fileName = addinFile.FullName;
        // CloseSource queues this file for closing after the event and brings any already-open
        // copy to the front with a refreshed caption.
        if (wAddinDetectFile.CloseSource)
        {
            activeFileClosed = true;
            AddDocumentToPostOpen(fileName);
            if (wAddinDetectFile.ExistingOpenedFile != null)
            {
                wAddinDetectFile.ExistingOpenedFile.Activate();
                _wsCmdMgr.UpdateWindowCaption(null, wAddinDetectFile.ExistingOpenedFile.FullName);
            }
        }

        if (!string.IsNullOrEmpty(wAddinDetectFile.TargetFile2Close))
        {
            // The target is closed at once through the manager; on success and no cancel,
            // listeners are told and PowerPoint's copy is queued for closing.
            IWAddinFile wAddinFile = _wsCmdMgr.GetOrAddWAddinFile(null, wAddinDetectFile.TargetFile2Close);
            IWCommandExecuteStatus status = IWCommandExecuteStatus.eOK;
            bool cancel = false;
            if (_wsCmdMgr.HandleFileClose(wAddinFile.Object, wAddinDetectFile.TargetFile2Close, ref cancel, ref status, false) && !cancel)
            {
                OnOfficeFileClose?.Invoke(this, new OfficeDocumentCallbackEventArgs(wAddinFile.Object, wAddinFile.FullName));
                AddDocumentToPostOpen(wAddinDetectFile.TargetFile2Close);
                // The caption refreshed is the current file's, not the closed target's.
                _wsCmdMgr.UpdateWindowCaption(addinFile.Object, addinFile.FullName);
            }
        }

        if (!string.IsNullOrEmpty(wAddinDetectFile.TargetFile2Open))
        {
            // The target is opened later by DelayFileOpen_Tick; an empty name is ignored in
            // AddDocumentToDelayOpen.
            AddDocumentToDelayOpen(wAddinDetectFile.TargetFile2Open);
        }

        if (wAddinDetectFile.CloseAndReopen)
        {
            var updatedDoc = addinFile.WDocument;
            // Close-and-reopen is keyed by this file's WDocument and stored with the same attempt
            // mode the detection ran with.
            AddDocumentToPostDownloadOpen(updatedDoc, op);
        }

        var wDoc = wAddinDetectFile.TargetFile2DownloadAndOpen;
        if (wDoc != null)
        {
            // A document to download and open is queued without closing anything first.
            AddDocumentToDelayDownloadReOpen(wDoc, op);
        }
    }

    /// <summary>
    /// Queues a path for closing after the current event, ignoring duplicates. The check uses exact
    /// string equality, so two casings of one path are stored twice.
    /// </summary>
    private void AddDocumentToPostOpen(string preProcessedFileName)
    {
        lock (_thisLock)
        {
            if (!_aPostOpenDocument.Contains(preProcessedFileName))
            {
                _aPostOpenDocument.Add(preProcessedFileName);
                _postOpenTimer.Start();
            }
        }
    }

    /// <summary>
    /// Queues a document for close-then-reopen; a document already queued keeps its first attempt
    /// mode.
    /// </summary>
    private void AddDocumentToPostDownloadOpen(IWDocument updatedDoc, IWEnumAttemptFileOperation op)
    {
        lock (_thisLock)
        {
            if (!_aPostDownloadOpenDocument.ContainsKey(updatedDoc))
            {
                _aPostDownloadOpenDocument.Add(updatedDoc, op);
                _postDownloadOpenTimer.Start();
            }
        }
    }

    /// <summary>
    /// Queues a path to open later. For example, "C:\Docs\A.pptx" and "c:\docs\a.pptx" become the
    /// single key "c:\docs\a.pptx", and that lower-cased path is what gets opened.
    /// </summary>
    private void AddDocumentToDelayOpen(string fileName)
    {
        lock (_thisLock)
        {
            if (string.IsNullOrEmpty(fileName))
                return;

            string key = fileName.ToLowerInvariant();
            if (!_aDelayOpenFile.Contains(key))
            {
                _aDelayOpenFile.Add(key);
                _delayFileOpenTimer.Start();
            }
        }
    }

    /// <summary>
    /// Queues a document to download and reopen; a document already queued keeps its first attempt
    /// mode.
    /// </summary>
    private void AddDocumentToDelayDownloadReOpen(IWDocument doc, IWEnumAttemptFileOperation op)
    {
        lock (_thisLock)
        {
            if (!_aDelayDownloadReOpen.ContainsKey(doc))
            {
                _aDelayDownloadReOpen.Add(doc, op);
                _delayDownloadReopenTimer.Start();
            }
        }
    }

    /// <summary>
    /// Occurs just before the presentation is printed
    /// </summary>
    private void Application_PresentationPrint(Presentation Pres)
    {
        // Notifies plug-ins of every print. It audits the print only for online and drive files
        // when the audit option allows it, after the same eligibility check used for open.
        if (_wsCmdMgr == null)
        {
            return;
        }

        Log.TraceEnter(Pres.FullName ?? "");
        ComUtil.PushCheckpoint(Pres);

        bool locked = false;
        // A print drops any pending post-save entry for this presentation before anything else.
        RemoveDocumentFromPostSave(Pres);
        try
        {
            // An unsaved new presentation, or one whose file is not on disk, only gets the plug-in
            // event, with no profile.
            if (IsNewPresentation(Pres) || FileUtil.FileExists(Pres.FullName) != FileUtil.FileExistResult.fileExisted)
            {
                Raise_PluginPrintEvent(Pres, null);
                Log.TraceExit("abort, reason: new presentation or file does not exist");
                return;
            }

            // The cached entry is dropped so GetOrAddWAddinFile builds fresh file information for
            // the print.
            _wsCmdMgr.RemoveCachedFile(Pres.FullName);

            var wAddinFile = _wsCmdMgr.GetOrAddWAddinFile(Pres, Pres.FullName);
            Raise_PluginPrintEvent(Pres, wAddinFile?.WDocument);

            if (wAddinFile == null
                || wAddinFile.FileType == EnumFileType.eNone
                || wAddinFile.FileType == EnumFileType.eExtension)
            {
                Log.TraceExit("abort, reason: null add-in file object or not supported add-in file type");
                return;
            }

            // Only online and drive files are audited, and only while EnableAuditPowerPointPrint
            // is on (it defaults to true).
            if ((wAddinFile.FileType != EnumFileType.eOnLine && wAddinFile.FileType != EnumFileType.eDrive)
                || !_wsCmdMgr.IsOptionEnabled("audit", "EnableAuditPowerPointPrint", true))
            {
                Log.TraceExit("abort, reason: not supported add-in file type or print auditing is disabled");
                return;
            }

            // The handling section is entered only once auditing applies; the finally block leaves
            // it.
            locked = _wsCmdMgr.EnterOfficeEventHandling() > 0;
            if (!ShouldHandleFileEvent(Pres, false, ref wAddinFile))
            {
                Log.TraceExit("abort, should not handle here");
                return;
            }

            // Online and drive files share the same print handler.
            switch (wAddinFile.FileType)
            {
                case EnumFileType.eOnLine:
                    OnOnlinePresentationPrint(wAddinFile);
                    break;
                case EnumFileType.eDrive:
                    OnOnlinePresentationPrint(wAddinFile);
                    break;
            }

            Log.TraceExit($"PresentationPrint: filename: {Pres.FullName}");
        }
        catch (Exception ex)
        {
            WProdCloudLog.PublishException(ExceptionType.INTEROP, ex, string.Empty);
            using (new EnableThemingInScope(true))
            {
                iwErrorBox.Show(string.Format(LocalizableResources.ERROR_DOCPRINT, Pres.FullName), ex, null, null, true);
            }
        }
        finally
        {
            ComUtil.PopCheckpoint(Pres);
            EndHandlingPresentation(Pres, locked);
        }
    }

    private static void Raise_PluginPrintEvent(Presentation Pres, IWDocument wDoc)
    {
        WPlugInHost host = WPlugInHost.ThisHost;
        if (host is null)
            return;

        var e = new WOfficeEventArgs
        {
            DocumentProfile = wDoc != null ? WDocumentProfile.Parse(wDoc) : null,
            OfficeDocument = Pres,
            ServerName = wDoc?.Server?.Display_name
        };

        host.OnAction(PowerPointPlugInHost.SupportedActions.OnPrint, e);
    }

    /// <summary>
    /// Implement the callback features of print
    /// </summary>
    private void OnOnlinePresentationPrint(IWAddinFile wAddinFile)
    {
        if (wAddinFile == null)
            return;

        bool withAll = false;
        // The option defaults to the name of eCurrentPage, which selects single-page logging.
        object printPages = WOptionsManager.GetOptionValue(
            WServerMgr.Instance.Options,
            "audit",
            "AuditPowerPointPrintPages",
            IWEnumAuditPrintPageType.eCurrentPage.ToString());

        if (printPages != null)
        {
            string type = (string)Convert.ChangeType(printPages, typeof(String));

            // Three spellings select every page: "All" and "IWEnumAuditPrintPageType.All" in any
            // case, and the eAll enum name in exact case; anything else logs one page.
            if (String.Compare(type, "All", true) == 0
                || String.Compare(type, "IWEnumAuditPrintPageType.All", true) == 0
                || String.Compare(type, IWEnumAuditPrintPageType.eAll.ToString(), false) == 0)
            {
                withAll = true;
            }
        }

        var iCallbackStatus = IWEnumCallbackStatusType.eOK;
        _wsCmdMgr.GetAddinCommandExtensibility().Fire_DocumentBeforePrint(
            wAddinFile.Object, _wsCmdMgr.WOptions, _wsCmdMgr.ContextItems, ref iCallbackStatus);

        // eCancel ends here; any status other than eOK or eCancel also logs nothing, because of
        // the check below.
        if (iCallbackStatus == IWEnumCallbackStatusType.eCancel)
        {
            return;
        }

        if (iCallbackStatus == IWEnumCallbackStatusType.eOK)
        {
            if (!withAll)
            {
                // For example, a 12-slide deck logs 1 page by default and 12 pages when the option
                // selects all pages.
                _wsCmdMgr.FilePrintOut(wAddinFile, 1);
            }
            else
            {
                _wsCmdMgr.FilePrintOut(wAddinFile, (wAddinFile.Object as Presentation).Slides.Count);
            }
        }
    }

    /// <summary>
    /// Occurs before the presentation is saved.
    /// </summary>
    private void Application_PresentationBeforeSave(Presentation Pres, ref bool Cancel)
    {
        // Plug-ins always get the before-save event and may cancel the save. Managed online files
        // are then queued for post-save processing and drive files are handed to the manager.
        if (Pres == null)
        {
            return;
        }

        Log.TraceEnter(Pres.FullName ?? "");
        ComUtil.PushCheckpoint(Pres);
        bool locked = _wsCmdMgr.EnterOfficeEventHandling() > 0;
        try
        {
            // Hidden or embedded presentations that the visibility cache does not track only reach
            // the plug-in.
            if (IsEmbeddedOrHidden(Pres) && !_officeFileVisibleCache.ShouldHandleFile(Pres, _pptThisAddin.Application))
            {
                Raise_PluginBeforeSaveEvent(Pres, null, ref Cancel);
                Log.TraceExit("abort, reason: presentation is not visible");
                return;
            }

            IWAddinFile addinFile = _wsCmdMgr.GetOrAddWAddinFile(Pres, Pres.FullName, false);
            IWDocument wDoc = addinFile?.WDocument;
            // The plug-in can set Cancel, which the next check uses to stop the add-in's own
            // handling.
            Raise_PluginBeforeSaveEvent(Pres, wDoc, ref Cancel);

            if (addinFile == null
                || addinFile.FileType == EnumFileType.eNone
                || addinFile.FileType == EnumFileType.eExtension
                || Cancel)
            {
                Log.TraceExit("abort, reason: null add-in file object, not supported add-in file type or cancelled");
                return;
            }

            // The link map is refreshed for every supported, uncancelled save unless the file is
            // protected.
            if (!_wsCmdMgr.OfficeApplication.IsFileProtected(Pres.FullName))
                _wsCmdMgr.UpdateLinkMap(addinFile);

            // Support link file saving.
            if (UrlUtil.IsValidURL(Pres.FullName) || !ShouldHandleFileEvent(Pres, false, ref addinFile))
            {
                Log.TraceExit("abort, reason: presentation full name is url or should not handled here");
                return;
            }

            switch (addinFile.FileType)
            {
                case EnumFileType.eOnLine:
                    // Online saves only queue the post-save pass; the real follow-up happens in
                    // PostSaveTimer_Tick once the save has finished.
                    OnOnlinePresentationBeforeSave(Pres, wDoc);
                    break;
                case EnumFileType.eDrive:
                    _wsCmdMgr.OnDriveFileBeforeSave(addinFile);
                    break;
            }

            Log.TraceExit($"BeforeSave : name: {Pres.FullName}, cancel flag : {Cancel}");
        }
        catch (Exception ex)
        {
            WProdCloudLog.PublishException(ExceptionType.INTEROP, ex, string.Empty);
            using (new EnableThemingInScope(true))
            {
                iwErrorBox.Show(string.Format(LocalizableResources.ERROR_DOCSAVE, Pres.FullName), ex, null, null, true);
            }
        }
        finally
        {
            ComUtil.PopCheckpoint(Pres);
            EndHandlingPresentation(Pres, locked);
        }
    }

    /// <summary>
    /// Common tail of the presentation handlers. It releases the COM reference and leaves the
    /// handling section only if it was entered; callers that never enter pass false.
    /// </summary>
    private void EndHandlingPresentation(Presentation Pres, bool locked)
    {
        ComUtil.ComRelease(Pres);
        if (locked)
        {
            _wsCmdMgr.LeaveOfficeEventHandling();
        }
    }

    /// <summary>
    /// Sends OnBeforeSave to the plug-in host, if any. A plug-in can only set Cancel to true, never
    /// clear a cancel already set.
    /// </summary>
    private static void Raise_PluginBeforeSaveEvent(Presentation Pres, IWDocument wDoc, ref bool Cancel)
    {
        var e = new WOfficeBeforeSaveEventArgs
        {
            DocumentProfile = wDoc != null ? WDocumentProfile.Parse(wDoc) : null,
            OfficeDocument = Pres,
            ServerName = wDoc?.Server?.Display_name,
            SaveAsUI = -1
        };

        WPlugInHost.ThisHost?.OnAction(PowerPointPlugInHost.SupportedActions.OnBeforeSave, e);

        if (e.Cancel)
        {
            Cancel = true;
        }
    }

    /// <summary>
    /// Handle saving file after trigger "before-save" event.
    /// </summary>
    private void OnOnlinePresentationBeforeSave(Presentation Pres, IWDocument wDoc)
    {
        // We always want to setup the post save timer to sync the CVs or any other post save processes.
        AddDocumentToPostSave(Pres, wDoc);
    }

    /// <summary>
    /// Occurs after the presentation is saved
    /// </summary>
    private void Application_PresentationSave(Presentation Pres)
    {
        // Runs after a save. It drops the pending post-save entry, notifies plug-ins and always
        // refreshes the caption. It never enters the handling section and passes false when
        // releasing.
        if (Pres == null || _wsCmdMgr == null)
        {
            return;
        }

        Log.TraceEnter(Pres.FullName ?? "");

        ComUtil.PushCheckpoint(Pres);
        try
        {
            if (IsEmbeddedOrHidden(Pres) && !_officeFileVisibleCache.ShouldHandleFile(Pres, _pptThisAddin.Application))
            {
                Log.TraceExit($"Skip hidden file '{Pres.FullName}'.");
                return;
            }

            // Only a file that exists on disk clears its post-save entry and gets a profile
            // lookup. Otherwise the plug-in gets the event without a profile and the entry stays
            // for the timer.
            if (FileUtil.FileExists(Pres.FullName) == FileUtil.FileExistResult.fileExisted)
            {
                RemoveDocumentFromPostSave(Pres);
                var addinFile = _wsCmdMgr.GetOrAddWAddinFile(Pres, Pres.FullName);
                Raise_PluginSaveEvent(Pres, addinFile?.WDocument);

                // alwaysUpdate is true, so the caption is refreshed even for eNone and eExtension
                // files after a save.
                UpdateWindowCaption(addinFile, true);
            }
            else
            {
                Raise_PluginSaveEvent(Pres, null);
            }
            Log.TraceExit();
        }
        finally
        {
            ComUtil.PopCheckpoint(Pres);
            EndHandlingPresentation(Pres, false);
        }
    }

    private static void Raise_PluginSaveEvent(Presentation Pres, IWDocument wDoc)
    {
        WPlugInHost host = WPlugInHost.ThisHost;
        if (host is null)
            return;

        var e = new WOfficeEventArgs
        {
            DocumentProfile = wDoc != null ? WDocumentProfile.Parse(wDoc) : null,
            OfficeDocument = Pres,
            ServerName = wDoc?.Server?.Display_name
        };
        host.OnAction(PowerPointPlugInHost.SupportedActions.OnSavePresentation, e);
    }

    /// <summary>
    /// Occurs before the presentation is closed
    /// </summary>
    private void Application_PresentationBeforeClose(Presentation Pres, ref bool Cancel)
    {
        // Before-close pipeline: filters skipped, hidden and unsupported files, asks plug-ins and
        // extensions, then lets InternalPresentationBeforeClose run the save prompt and close
        // handling. Any step can set Cancel to keep the presentation open.
        if (Pres == null)
        {
            Log.Debug("abort, reason: null Pres");
            return;
        }

        Log.TraceEnter();
        ComUtil.PushCheckpoint(Pres);
        // Pending post-save and post-protected entries are cleared first so no timer acts on a
        // presentation that is closing.
        RemoveDocumentFromPostSave(Pres);
        RemoveDocumentFromPostProtected(Pres);

        bool locked = _wsCmdMgr.EnterOfficeEventHandling() > 0;
        string fileFullName = null;
        IWAddinFile wAddin = null;
        try
        {
            // The patcher resolves the name using the manager's options; it may differ from
            // Pres.FullName, which the skip list check below uses.
            fileFullName = BaseOfficeAppPatcher.GetDocumentFullName(_pptThisAddin.Application, _wsCmdMgr.WOptions, Pres);
            Log.Debug($"FullName: {fileFullName}");

            if (String.IsNullOrEmpty(fileFullName))
            {
                Raise_PluginBeforeCloseEvent(Pres, null, ref Cancel);
                Log.TraceExit("File's full name is empty. ");
                return;
            }

            // Closes started by PostDownloadOpenTimer_Tick are skipped here, with only the plug-in
            // told.
            if (_aSkipHandleFileCloseEvent.Contains(Pres.FullName))
            {
                Raise_PluginBeforeCloseEvent(Pres, null, ref Cancel);
                Log.TraceExit($"Skip handle Close'{Pres.FullName}'.");
                return;
            }

            if (IsEmbeddedOrHidden(Pres) && !_officeFileVisibleCache.ShouldHandleFile(Pres, _pptThisAddin.Application))
            {
                Raise_PluginBeforeCloseEvent(Pres, null, ref Cancel);
                Log.TraceExit();
                return;
            }

            // A Cancel set by EndPreview is not checked at once; the flow goes on to the plug-in
            // event, and the check after it returns early.
            EndPreview(Pres, ref Cancel);
            // Closing removes the file from the smart ignore list, so opening it again gets full
            // smart handling.
            RemoveFromIgnoredSmartDocumentList(fileFullName);
            _wsCmdMgr.RemoveCachedFile(fileFullName);
            wAddin = _wsCmdMgr.GetOrAddWAddinFile(Pres, fileFullName);

            // eNone and eExtension files stop here unless they are new presentations, which
            // continue to get the add-in's close handling.
            if (wAddin == null || ((wAddin.FileType == EnumFileType.eNone || wAddin.FileType == EnumFileType.eExtension) && !IsNewPresentation(Pres)))
            {
                Raise_PluginBeforeCloseEvent(Pres, wAddin, ref Cancel);
                Log.TraceExit($"This file {fileFullName}'s type {wAddin?.FileType} don't need to be supported. Cancel: {Cancel}.");
                return;
            }

            Raise_PluginBeforeCloseEvent(Pres, wAddin, ref Cancel);
            if (Cancel)
            {
                Log.TraceExit($"plugin onAction canceled the presentation {Pres.FullName}.");
                return;
            }

            // supportNewFile is true, so unsaved new presentations pass this check, unlike in
            // open, save and print.
            if (!ShouldHandleFileEvent(Pres, true, ref wAddin))
            {
                Log.TraceExit($"Should not handle before close event on {Pres.FullName}.");
                return;
            }

            // A saved, existing, non-drive file gets its link stream info updated before it
            // closes.
            if (!IsNewPresentation(Pres) && (Pres.Saved == MsoTriState.msoTrue) && wAddin.FileType != EnumFileType.eDrive)
            {
                _wsCmdMgr.UpdateLinkStreamInfo(wAddin);
            }

            // Drive files stop here; their close work is done in
            // Application_PresentationCloseFinal through HandleDriveFileBeforeClose.
            if (wAddin is not null && wAddin.FileType == EnumFileType.eDrive)
            {
                Log.TraceExit($"Return false, will not handle daldaTia Drive at {fileFullName}.");
                return;
            }
            // The modified state is only computed when debug logging is on; it does not change the
            // flow.
            if (Log.IsDebugEnabled && !IsNewPresentation(Pres))
            {
                bool bStatus = (Pres.Saved == MsoTriState.msoFalse);
                if (!bStatus)
                {
                    bStatus = WDocumentManager.IsWorkSiteFileModified(fileFullName, _wsCmdMgr.WOptions);
                }
                Log.Debug($"BeforeClose : name : {fileFullName} has been changed = {bStatus}.");
            }

            // A file without a profile, while the manager is not in active mode, is left to
            // PowerPoint's own close.
            if (wAddin?.WDocument == null && !_wsCmdMgr.IsActiveMode)
            {
                Log.TraceExit("document profile missing and not in active mode");
                return;
            }

            Log.Debug("Fire DocumentBeforeClose events");

            // Raise BeforeClose event in daldaTia Object
            IWEnumCallbackStatusType iCallbackStatus = IWEnumCallbackStatusType.eOK;
            _wsCmdMgr.GetAddinCommandExtensibility().Fire_DocumentBeforeClose(Pres, _wsCmdMgr.WOptions, _wsCmdMgr.ContextItems, ref iCallbackStatus);
            Log.Debug($"BeforeClose: - DaldaTia IWEnumCallbackStatusType's status :{iCallbackStatus}");

            // An extension returning eCancel keeps the presentation open without running the save
            // prompt.
            if (iCallbackStatus == IWEnumCallbackStatusType.eCancel)
            {
                Log.Debug($"Closing the presentation : {fileFullName} has been canceled.");
                Cancel = true;
                Log.TraceExit();
                return;
            }
            InternalPresentationBeforeClose(Pres, wAddin?.WDocument, ref Cancel);
            Log.TraceExit($"BeforeClose : name: {Pres.FullName}, cancel flag : {Cancel}");
        }
        catch (Exception ex)
        {
            WProdCloudLog.PublishException(ExceptionType.INTEROP, ex, $"BeforeClose : {Pres.FullName}");
        }
        finally
        {
            // Runs on every path, including exceptions: the add-in file is disposed and the
            // section left.
            ComUtil.PopCheckpoint(Pres);
            (wAddin as IWAddinFileCache)?.Dispose();
            EndHandlingPresentation(Pres, locked);
        }
    }

    /// <summary>
    /// For a presentation in review (merge) mode, Yes ends the review and lets the close continue;
    /// any other answer sets Cancel.
    /// </summary>
    private void EndPreview(Presentation Pres, ref bool Cancel)
    {
        if (Pres.InMergeMode)
        {
            if (iwMessageBox.Show(string.Format(LocalizableResources.IDS_ENDREVIEW, Pres.Name), LocalizableResources._DALDATIA_NORMAL,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                Pres.EndReview();
                return;
            }

            Cancel = true;
        }
    }

    /// <summary>
    /// Sends OnClosePresentation to the plug-in host, if any; a plug-in can only add a cancel,
    /// never clear one.
    /// </summary>
    private static void Raise_PluginBeforeCloseEvent(Presentation Pres, IWAddinFile wAddin, ref bool Cancel)
    {
        var e = new WOfficeEventArgs
        {
            DocumentProfile = wAddin?.WDocument != null ? WDocumentProfile.Parse(wAddin.WDocument) : null,
            OfficeDocument = Pres,
            ServerName = wAddin?.WDocument?.Server?.Display_name
        };

        WPlugInHost.ThisHost?.OnAction(PowerPointPlugInHost.SupportedActions.OnClosePresentation, e);

        if (e.Cancel)
        {
            Cancel = true;
        }
    }

    /// <summary>
    /// Occurs when the selection changes in the active window of the presentation
    /// </summary>
    private void Application_WindowSelectionChange(Selection Sel)
    {
        Log.TraceEnter($"{Sel?.Type}");
        ComUtil.PushCheckpoint(Sel);
        // Forwards the selection change to the manager; the Selection object is only checkpointed,
        // not released here.
        _wsCmdMgr.OnWindowSelectionChanged();
        ComUtil.PopCheckpoint(Sel);
        Log.TraceExit();
    }

    /// <summary>
    /// Occurs when the presentation is closed
    /// </summary>
    private void Application_PresentationClose(Presentation Pres)
    {
        // Runs during close. It skips add-in-initiated, hidden, Word-embedded and untouched new
        // presentations and refreshes link stream info for saved managed files. Its finally block
        // raises the plug-in OnCloseFinal action on every path except a null Pres.
        if (Pres == null)
            return;

        Log.TraceEnter();
        ComUtil.PushCheckpoint(Pres);

        string fileFullName = Pres.FullName;
        Log.Debug(fileFullName ?? "");

        bool locked = false;
        IWDocument wdoc = null;
        IWAddinFile wAddin = null;
        try
        {
            if (_aSkipHandleFileCloseEvent.Contains(fileFullName))
            {
                Log.TraceExit($"Skip handle Close'{fileFullName}'.");
                return;
            }

            if (IsEmbeddedOrHidden(Pres) && !_officeFileVisibleCache.ShouldHandleFile(Pres, _pptThisAddin.Application))
            {
                Log.TraceExit($"Skip hidden file '{fileFullName}'.");
                return;
            }

            locked = _wsCmdMgr.EnterOfficeEventHandling() > 0;

            // A presentation embedded in an open Word document with unsaved changes is not handled
            // here.
            if (HandleEmbeddedPresentation(Pres))
            {
                Log.TraceExit($"Skip handle Close'{fileFullName}'.");
                return;
            }

            // New presentations are skipped in passive mode, or when they were never changed
            // (Saved is true).
            if ((IsNewPresentation(Pres) && _wsCmdMgr.IsPassiveMode())
                || (IsNewPresentation(Pres) && Pres.Saved == MsoTriState.msoTrue))
            {
                Log.TraceExit();
                return;
            }

            wAddin = _wsCmdMgr.GetOrAddWAddinFile(Pres, fileFullName);
            wdoc = wAddin?.WDocument;
            if (wAddin == null || ((wAddin.FileType == EnumFileType.eNone || wAddin.FileType == EnumFileType.eExtension)))
            {
                Log.TraceExit($"This file {fileFullName}'s type {wAddin?.FileType} don't need to be supported. saved : {Pres.Saved} ");
                return;
            }

            if (!IsNewPresentation(Pres)
             && Pres.Saved == MsoTriState.msoTrue
             && wAddin.FileType != EnumFileType.eDrive)
            {
                _wsCmdMgr.UpdateLinkStreamInfo(wAddin);
            }

            Log.TraceExit();
        }
        finally
        {
            // wdoc is still null on the early-return paths, so plug-ins then get the event without
            // a profile.
            Raise_PluginCLoseEvent(Pres, wdoc);
            ComUtil.PopCheckpoint(Pres);
            (wAddin as IWAddinFileCache)?.Dispose();
            EndHandlingPresentation(Pres, locked);
        }
    }

    /// <summary>
    /// Checks whether the presentation is embedded in a document open in Word
    /// and still has unsaved changes.
    /// </summary>
    private bool HandleEmbeddedPresentation(Presentation pres)
    {
        // val is reused as a found flag: it starts as the visibility state and is set to msoFalse
        // when a matching embedded presentation is found.
        var val = _pptThisAddin.Application.Visible;
        if (val != MsoTriState.msoTrue)
        {
            return false;
        }

        if (!_wsCmdMgr.IsOptionEnabled("integration", "CheckEmbeddedWordFile", false))
        {
            return false;
        }

        Microsoft.Office.Interop.Word._Application wordApp;
        try
        {
            wordApp = Marshal.GetActiveObject("Word.Application")
                      as Microsoft.Office.Interop.Word._Application;
        }
        catch (Exception)
        {
            // If there is no active instance of Word, the runtime helper service will throw
            // exception. Let us catch that exception and handle the situation.
            wordApp = null;
        }

        if (wordApp == null)
            return false;

        string fullName = pres.FullName;

        // Every inline shape of every open Word document is scanned; the inner loop breaks on the
        // first name match and the check below ends the outer loop too.
        foreach (var doc in wordApp.Documents)
        {
            foreach (Microsoft.Office.Interop.Word.InlineShape shape in ((Microsoft.Office.Interop.Word._Document)doc).InlineShapes)
            {
                if (shape.Type == Microsoft.Office.Interop.Word.WdInlineShapeType.wdInlineShapeEmbeddedOLEObject)
                {
                    Microsoft.Office.Interop.PowerPoint._Presentation embeddedPres = shape.OLEFormat.Object as Microsoft.Office.Interop.PowerPoint._Presentation;
                    if (embeddedPres != null)
                    {
                        // The match is by full name, ignoring case. Each non-matching embedded
                        // presentation is released at once so references do not pile up across
                        // documents.
                        if (String.Compare(embeddedPres.FullName, fullName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            val = MsoTriState.msoFalse;
                            ComUtil.ComRelease(embeddedPres);
                            break;
                        }
                        else
                        {
                            ComUtil.ComRelease(embeddedPres);
                        }
                    }
                }
            }
            if (val == MsoTriState.msoFalse)
            {
                break;
            }
        }

        ComUtil.ComRelease(wordApp);
        // Example: an embedded match with Saved false in active mode returns true; the same match
        // with Saved true returns false.
        if (val == MsoTriState.msoFalse && pres.Saved == MsoTriState.msoFalse && (!_wsCmdMgr.IsPassiveMode()))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sends OnCloseFinal to the plug-in host, if any. It is called from the finally block of
    /// Application_PresentationClose.
    /// </summary>
    private static void Raise_PluginCLoseEvent(Presentation Pres, IWDocument wDoc)
    {
        WPlugInHost host = WPlugInHost.ThisHost;
        if (host is null)
            return;

        var e = new WOfficeEventArgs
        {
            DocumentProfile = wDoc != null ? WDocumentProfile.Parse(wDoc) : null,
            OfficeDocument = Pres,
            ServerName = wDoc?.Server?.Display_name
        };

        host.OnAction(PowerPointPlugInHost.SupportedActions.OnCloseFinal, e);
    }

    /// <summary>
    /// Occurs after the presentation is closed
    /// </summary>
    private void Application_PresentationCloseFinal(Presentation Pres)
    {
        Log.TraceEnter();
        ComUtil.PushCheckpoint(Pres);
        IWAddinFile wAddin = null;
        try
        {
            string fileFullName = Pres.FullName;
            Log.Debug($"FullName: {fileFullName}");
            if (_aSkipHandleFileCloseEvent.Contains(fileFullName))
            {
                Log.TraceExit($"Skip handle Close'{fileFullName}'.");
                return;
            }

            if (IsEmbeddedOrHidden(Pres) && !_officeFileVisibleCache.ShouldHandleFile(Pres, _pptThisAddin.Application))
            {
                Log.TraceExit($"Skip embedded or hidden file '{fileFullName}'."); // V-PROT filtered
                return;
            }

            // The visibility cache entry for this presentation is removed here, matching the entry
            // added in Application_PresentationOpen.
            _officeFileVisibleCache.RemoveCache(Pres, _pptThisAddin.Application);
            wAddin = _wsCmdMgr.GetOrAddWAddinFile(Pres, Pres.FullName);
            if (wAddin == null || ((wAddin.FileType == EnumFileType.eNone || wAddin.FileType == EnumFileType.eExtension)))
            {
                Raise_PluginCloseFinalEvent(Pres, wAddin?.WDocument);
                Log.TraceExit($"This file {fileFullName}'s type {wAddin?.FileType} don't need to be supported. ");
                return;
            }

            IWDocument wDoc = wAddin.WDocument;
            // Unlike before-close, no new-presentation check comes first, so only the Saved flag
            // and the drive type decide.
            if (Pres.Saved == MsoTriState.msoTrue && wAddin.FileType != EnumFileType.eDrive)
            {
                _wsCmdMgr.UpdateLinkStreamInfo(wAddin);
            }

            Raise_PluginCloseFinalEvent(Pres, wDoc);

            // enable commands if no file is open
            if (this._pptThisAddin.Application.Presentations.Count == 1)
            {
                // A presentation with no profile enables commands and a managed one disables them,
                // only when exactly one presentation is in the collection.
                OnUpdateUI?.Invoke(this, new OfficeUIEventArgs(
                    wDoc == null ? EnumUIUpdateType.eEnableCommands : EnumUIUpdateType.eDisableCommands));
            }

            // New presentations never raise OnOfficeFileClose.
            if (IsNewPresentation(Pres))
            {
                Log.TraceExit("abort, reason: new presentation");
                return;
            }

            switch (wAddin.FileType)
            {
                case EnumFileType.eOnLine:
                case EnumFileType.eOffLine:
                case EnumFileType.eSmart:
                    Log.Debug($"fire OnOfficeFileClose event, file: {Pres.FullName}");
                    OnOfficeFileClose?.Invoke(this, new OfficeDocumentCallbackEventArgs(Pres, Pres.FullName));
                    break;
                case EnumFileType.eDrive:
                    // Drive files run the manager's drive close handling before listeners are
                    // told.
                    _wsCmdMgr.HandleDriveFileBeforeClose(wAddin);
                    Log.Debug($"fire OnOfficeFileClose event, file: {Pres.FullName}");
                    OnOfficeFileClose?.Invoke(this, new OfficeDocumentCallbackEventArgs(Pres, Pres.FullName));
                    break;
            }

            Log.TraceExit();
        }
        finally
        {
            (wAddin as IWAddinFileCache)?.Dispose();
            ComUtil.PopCheckpoint(Pres);
            EndHandlingPresentation(Pres, false);
        }
    }

    /// <summary>
    /// Sends OnClosePresentationFinal to the plug-in host, if any; new presentations and files
    /// without a document get no profile, and no server name is sent.
    /// </summary>
    private void Raise_PluginCloseFinalEvent(Presentation Pres, IWDocument wDoc)
    {
        WPlugInHost host = WPlugInHost.ThisHost;
        if (host is null)
            return;

        var e = new WOfficeEventArgs
        {
            DocumentProfile = IsNewPresentation(Pres) || wDoc == null ? null : WDocumentProfile.Parse(wDoc),
            OfficeDocument = Pres
        };

        host.OnAction(PowerPointPlugInHost.SupportedActions.OnClosePresentationFinal, e);
    }

    /// <summary>
    /// Handles a file opened in protected view: writes its profile for managed types, checks that
    /// its server is reachable unless it is a drive document, and runs the online or smart handler.
    /// </summary>
    private void Application_ProtectedViewWindowOpen(ProtectedViewWindow Pvw)
    {
        if (_wsCmdMgr == null)
        {
            return;
        }

        Log.TraceEnter();
        ComUtil.PushCheckpoint(Pvw);

        bool locked = _wsCmdMgr.EnterOfficeEventHandling() > 0;
        Presentation pres = Pvw.Presentation;
        try
        {
            // The wrapper is only used for the container check and is disposed before the file
            // type is inspected.
            using (IWOfficeDocument wOfficeDoc = WOfficeDocumentFactory.CreateOfficeDocument(pres, _pptThisAddin.Application))
            {
                if (wOfficeDoc?.IsOperatingInsideOtherContainer() == true)
                {
                    Log.TraceExit("abort, reason: operating inside other container");
                    return;
                }
            }

            // Inspection returns the database name, the document and any drive document, which are
            // used below to pick the server.
            EnumFileType fileType = OfficeFileInspector.GetFileType(_pptThisAddin.Application, pres, pres.FullName,
                out string db, out IWDocument outwdoc, out IWDriveDocument outdriveDoc);

            if (fileType == EnumFileType.eOnLine || fileType == EnumFileType.eOffLine || fileType == EnumFileType.eSmart)
            {
                // Online, offline and smart files have their profile written before the server
                // check, so this also happens when the server is unreachable.
                WDocProfileManager.WriteDocumentProfile(outwdoc, pres.FullName);
            }

            // A known document picks its server directly; otherwise the first server matching the
            // database name is used.
            IWDaldaTiaServer wMgrServer = outwdoc != null ? _wsCmdMgr.ServerMgr?.GetServer(outwdoc) : _wsCmdMgr.ServerMgr.GetServerByDatabase(db, out _)?.Item(0);
            // An unreachable or unknown server stops handling unless the file is a drive document.
            if (wMgrServer == null || !wMgrServer.IsReachable)
            {
                if (outdriveDoc == null)
                {
                    if (wMgrServer != null)
                    {
                        Log.Debug($"Application_ProtectedViewWindowOpen: server {wMgrServer.RestHostUrl}, reachable : {wMgrServer.LastReachableStatus}");
                    }
                    Log.TraceExit("abort, reason: null server object or server not reachable and null drive document object");
                    return;
                }
            }

            // Only online and smart files have protected-view open handlers; other types go no
            // further than the profile write.
            switch (fileType)
            {
                case EnumFileType.eOnLine:
                    OnOnlineProtectedViewWindowOpen(Pvw, pres);
                    break;
                case EnumFileType.eSmart:
                    OnSmartProtectedViewWindowOpen(Pvw, pres);
                    break;
            }

            Log.TraceExit();
        }
        catch (Exception ex)
        {
            WProdCloudLog.PublishException(ExceptionType.INTEROP, ex, nameof(Application_ProtectedViewWindowOpen));
        }
        finally
        {
            ComUtil.PopCheckpoint(Pvw);
            // Pvw is released in the finally block; the Presentation read from it is not released
            // in this method.
            ComUtil.ComRelease(Pvw);

            if (locked)
            {
                _wsCmdMgr.LeaveOfficeEventHandling();
            }
        }
    }

    /// <summary>
    /// Smart file in protected view: if the manager points to an existing copy, the protected
    /// window is closed in the background. Otherwise the name is added to the ignore list, so
    /// OnSmartPresentationOpen skips it later.
    /// </summary>
    private void OnSmartProtectedViewWindowOpen(ProtectedViewWindow Pvw, Presentation pres)
    {
        Log.TraceEnter();
        IWCommandExecuteStatus status = IWCommandExecuteStatus.eOK;
        IWAddinFile wAddinFile = _wsCmdMgr.GetOrAddWAddinFile(pres, pres.FullName, false);
        IWAddinFile newWAddinFile = null;
        _wsCmdMgr.HandleOpenedSmartDocument(wAddinFile, ref status, out newWAddinFile);

        if (status == IWCommandExecuteStatus.eOpenExistingFile && newWAddinFile != null)
        {
            BackgroundCloseDocument(Pvw);
        }
        else
        {
            IgnoreSmartDocument(pres.FullName);
        }
        (wAddinFile as IWAddinFileCache)?.Dispose();
        Log.TraceExit();
    }

    /// <summary>
    /// Sets the application caption to the managed caption followed by the bracketed
    /// IDS_PROTECTED_VIEW text, falling back to Pvw.Presentation when pres is null. An empty
    /// caption leaves it unchanged.
    /// </summary>
    private void OnOnlineProtectedViewWindowOpen(ProtectedViewWindow Pvw, Presentation pres)
    {
        if (Pvw == null)
        {
            return;
        }
        if (pres == null)
        {
            pres = Pvw.Presentation;
        }
        if (pres == null)
        {
            return;
        }
        string captionName = _wsCmdMgr.GetFileCaption(pres.FullName, pres, true);

        if (!string.IsNullOrEmpty(captionName))
        {
            Pvw.Application.Caption = $"{captionName} [{LocalizableResources.IDS_PROTECTED_VIEW}]";
        }
    }

    /// <summary>
    /// Runs before a protected-view window becomes editable. Online files drop their pending
    /// profile request context, and drive files get conflict detection. Only the active window is
    /// handled, and a Cancel set earlier is only logged.
    /// </summary>
    private void Application_ProtectedViewWindowBeforeEdit(ProtectedViewWindow Pvw, ref bool Cancel)
    {
        Log.TraceEnter();
        ComUtil.PushCheckpoint(Pvw);
        bool locked = _wsCmdMgr.EnterOfficeEventHandling() > 0;
        try
        {
            Presentation pres = Pvw.Presentation;
            if (Cancel)
            {
                Log.Debug("ProtectedViewWindowBeforeEdit will be cancelled");
            }
            else if (pres != null
                && Pvw.Active == MsoTriState.msoTrue)
            {
                using (IWOfficeDocument wOfficeDoc = WOfficeDocumentFactory.CreateOfficeDocument(Pvw.Presentation, _pptThisAddin.Application))
                {
                    if (wOfficeDoc?.IsOperatingInsideOtherContainer() == true)
                    {
                        Log.TraceExit("abort, reason: operating inside other container");
                        return;
                    }
                }

                // Only the drive document is kept from inspection; it is passed to the drive
                // handler, and the closed flag that handler returns is not used.
                EnumFileType fileType = OfficeFileInspector.GetFileType(_pptThisAddin.Application, pres, pres.FullName, out _, out IWDriveDocument wDriveDocument);

                switch (fileType)
                {
                    case EnumFileType.eOnLine:
                        OnOnlineProtectedViewWindowBeforeEdit(pres);
                        break;
                    case EnumFileType.eDrive:
                        OnWorkDriveProtectedViewWindowBeforeEdit(Pvw, pres, wDriveDocument, out bool activeFileClosed);
                        break;
                }
            }
            Log.TraceExit();
        }
        catch (COMException ex)
        {
            WProdCloudLog.PublishException(ExceptionType.INTEROP, ex, string.Empty);
            using (new EnableThemingInScope(true))
            {
                iwErrorBox.Show(ex, null, null, true);
            }
        }
        catch (Exception ex)
        {
            WProdCloudLog.PublishException(ExceptionType.INTEROP, ex, string.Empty);
            using (new EnableThemingInScope(true))
            {
                iwErrorBox.Show(ex, null, null, true);
            }
        }
        finally
        {
            ComUtil.PopCheckpoint(Pvw);
            ComUtil.ComRelease(Pvw);

            if (locked)
            {
                _wsCmdMgr.LeaveOfficeEventHandling();
            }
        }
    }
    /// <summary>
    /// Attaches the inspected drive document to the add-in file, then runs conflict detection as a
    /// write-access attempt, applying any result through HandleConflictWithDrive.
    /// </summary>
    private void OnWorkDriveProtectedViewWindowBeforeEdit(ProtectedViewWindow pvw, Presentation pres, IWDriveDocument wDriveDocument, out bool activeFileClosed)
    {
        activeFileClosed = false;
        if (pvw == null)
        {
            return;
        }
        if (pres == null)
        {
            pres = pvw.Presentation;
        }
        if (pres == null)
        {
            return;
        }
        string fullName = pres.FullName;
        IWAddinFile wAddinFile = _wsCmdMgr.GetOrAddWAddinFile(pres, fullName, false);
        wAddinFile.DriveDocument = wDriveDocument;

        IWAddinDetectConflictWithDrive wAddinDetectFile = null;
        if (_wsCmdMgr.DetectConflictWithDrive(wAddinFile, IWEnumAttemptFileOperation.eAttemptToWriteAccess, out wAddinDetectFile, out activeFileClosed)
            && wAddinDetectFile != null)
        {
            HandleConflictWithDrive(wAddinFile, wAddinDetectFile, IWEnumAttemptFileOperation.eAttemptToWriteAccess, out activeFileClosed);
        }
        (wAddinFile as IWAddinFileCache)?.Dispose();
    }

    /// <summary>
    /// Removes a pending request profile context for an online file when one exists, then disposes
    /// only the cached office document of the add-in file.
    /// </summary>
    private void OnOnlineProtectedViewWindowBeforeEdit(Presentation pres)
    {
        Log.TraceEnter();
        string fullName = pres.FullName;
        IWAddinFile wAddinFile = _wsCmdMgr.GetOrAddWAddinFile(pres, fullName, true);
        IWDocumentInteropContext driveInteropContext = WDocProfileManager.GetDocumentInteropContext(wAddinFile.WDocument, false);
        if (driveInteropContext != null)
        {
            WDocProfileManager.RemoveRequestProfileCtx(wAddinFile.WDocument, driveInteropContext);
        }
        (wAddinFile as IWAddinFileCache)?.DisposeCachedOfficeDocument();
        Log.TraceExit();
    }

    /// <summary>
    /// Before a protected-view window closes, an active online file whose server is reachable is
    /// handed to OnOnlineProtectedViewWindowBeforeClose. Other windows and files only get the
    /// checkpoint and release work.
    /// </summary>
    private void Application_ProtectedViewWindowBeforeClose(ProtectedViewWindow Pvw, PpProtectedViewCloseReason ProtectedViewCloseReason, ref bool Cancel)
    {
        if (_wsCmdMgr == null)
        {
            return;
        }

        Log.TraceEnter();
        ComUtil.PushCheckpoint(Pvw);
        bool locked = _wsCmdMgr.EnterOfficeEventHandling() > 0;
        try
        {
            Presentation pres = Pvw.Presentation;
            string fileFullName = null;
            fileFullName = pres?.FullName;

            if (pres == null)
            {
                Log.TraceExit("abort, reason: null presentation object");
                return;
            }

            if (Pvw.Active == MsoTriState.msoTrue)
            {
                using (IWOfficeDocument wOfficeDoc = WOfficeDocumentFactory.CreateOfficeDocument(pres, _pptThisAddin.Application))
                {
                    if (wOfficeDoc?.IsOperatingInsideOtherContainer() == true)
                    {
                        Log.TraceExit("abort, reason: operating insider other container");
                        return;
                    }
                }

                // An empty FullName falls back to the patcher's resolved name, with no options
                // passed.
                if (String.IsNullOrEmpty(fileFullName))
                {
                    fileFullName = BaseOfficeAppPatcher.GetDocumentFullName(_pptThisAddin.Application, null, pres);
                }

                IWDaldaTiaServer wMgrServer = _wsCmdMgr.GetDaldaTiaServerByFile(fileFullName);
                if (wMgrServer == null || !wMgrServer.IsReachable)
                {
                    Log.TraceExit("abort, reason: null server object or server not reachable");
                    return;
                }

                // The cached entry is dropped before the file type is inspected again.
                _wsCmdMgr.RemoveCachedFile(fileFullName);

                if (OfficeFileInspector.GetFileType(_pptThisAddin.Application, pres, fileFullName) == EnumFileType.eOnLine)
                {
                    OnOnlineProtectedViewWindowBeforeClose(pres, fileFullName, ref Cancel);
                }

            }
            Log.TraceExit();
        }
        finally
        {
            ComUtil.PopCheckpoint(Pvw);
            ComUtil.ComRelease(Pvw);
            if (locked)
            {
                _wsCmdMgr.LeaveOfficeEventHandling();
            }
        }
    }

    /// <summary>
    /// Notifies listeners, runs the manager's close handling, and queues the path for the
    /// post-protected pass.
    /// </summary>
    private void OnOnlineProtectedViewWindowBeforeClose(Presentation pres, string fullName, ref bool Cancel)
    {
        // Cancel is reset to false first, so a cancel set before this point is discarded and only
        // HandleFileClose can set it again.
        Cancel = false;
        try
        {
            if (pres == null)
            {
                return;
            }
            if (String.IsNullOrEmpty(fullName))
            {
                fullName = pres.FullName;
            }

            OnOfficeFileClose?.Invoke(this, new OfficeDocumentCallbackEventArgs(pres, fullName));

            IWCommandExecuteStatus status = IWCommandExecuteStatus.eOK;
            _wsCmdMgr.HandleFileClose(pres, fullName, ref Cancel, ref status, false);
            // Queued for PostProtectedTimer_Tick, which handles OLE links once the file is found
            // open and no longer protected.
            AddDocumentToPostProtected(pres);
        }
        catch (Exception ex)
        {
            WProdCloudLog.PublishException(ExceptionType.INTEROP, ex, nameof(OnOnlineProtectedViewWindowBeforeClose));
        }
    }

    #region Internal Functions Specific To PPT
    /// <summary>
    /// Common function which checks passibility of further execution of NewDoc event, Open and Save
    /// </summary>
    /// <param name="Pres">Current presentation</param>
    /// <returns>return TRUE if file type is eligible to execute event handlers</returns>
    private bool ShouldHandleFileEvent(Presentation Pres, bool supportNewFile, ref IWAddinFile wAddinFile)
    {
        // The check shared by open, save, print and close. It returns true only for presentations
        // the add-in should manage, and fills wAddinFile for the caller, who owns disposing it.
        Log.TraceEnter();
        bool retVal = false;

        if (Pres == null)
        {
            Log.TraceExit();
            return false;
        }

        bool isNew = IsNewPresentation(Pres);
        // New presentations are rejected unless supportNewFile is set, as it is only for
        // before-close.
        if (!supportNewFile && isNew)
        {
            Log.TraceExit($"return {retVal}.");
            return retVal;
        }

        // 13.2.1 V-PROT case no 1,2
        if (IsEmbeddedOrHidden(Pres) && !_officeFileVisibleCache.ShouldHandleFile(Pres, _pptThisAddin.Application))
        {
            Log.TraceExit();
            return retVal;
        }

        bool isEmbedded = false;
        // Eligibility also needs a visible application with at least one presentation, and the
        // manager's application not running inside another container.
        if (_pptThisAddin.Application.Presentations.Count > 0 && IsAppVisible())
        {
            isEmbedded = _wsCmdMgr.OfficeApplication != null && _wsCmdMgr.OfficeApplication.IsOperatingInsideOtherContainer();

            if (!isEmbedded)
            {
                retVal = true;
            }
        }

        if (retVal)
        {
            bool isLinkFile = UrlUtil.IsValidURL(Pres.FullName);
            // The add-in file is only created when the caller did not pass one in.
            if (wAddinFile == null)
            {
                wAddinFile = _wsCmdMgr.GetOrAddWAddinFile(Pres, Pres.FullName);
            }

            // if the document has not been declared and the file type is none
            // or link file, and not coauthored file.
            if ((!isLinkFile
                    && ((wAddinFile.FileType == EnumFileType.eNone) || (wAddinFile.FileType == EnumFileType.eExtension))
                    && !isNew)
                || (isLinkFile && (wAddinFile.FileType != EnumFileType.eCoauthored)))
            {
                Log.TraceExit($"return {retVal} due to {Pres.FullName} is not supported.");
                return false;
            }
        }
        Log.TraceExit($"return : {retVal}, app visible : {_pptThisAddin.Application.Visible}, isEmbedded : {isEmbedded}");
        return retVal;
    }

    /// <summary>
    /// Runs the add-in's save prompt and close handling for a presentation that passed the
    /// before-close checks. It sets Cancel to block or allow the close and marks saved
    /// presentations so PowerPoint shows no prompt of its own.
    /// </summary>
    private void InternalPresentationBeforeClose(Presentation Pres, IWDocument wDoc, ref bool Cancel)
    {
        Log.TraceEnter();
        string fileFullName;
        bool CanFileClose = false;  // Return parameter common function stating the presentation status
        if (_wsCmdMgr == null || Pres == null || String.IsNullOrEmpty(Pres.FullName))
        {
            Log.TraceExit("No file needs to be handled.");
            return;
        }

        // Entered again inside the caller's section; it is left in the finally block only if this
        // call was granted the section.
        bool locked = _wsCmdMgr.EnterOfficeEventHandling() > 0;

        try
        {
            // An untouched blank new deck is marked saved, so PowerPoint closes it without a
            // prompt.
            if (string.IsNullOrEmpty(Pres.Path) && IsBlankFileSaved(Pres))
            {
                Log.TraceExit("Won't handle not modified blank file.");
                Pres.Saved = MsoTriState.msoTrue;
                return;
            }
            bool IsFileSaved = (Pres.Saved == MsoTriState.msoTrue);
            fileFullName = BaseOfficeAppPatcher.GetDocumentFullName(_pptThisAddin.Application, null, Pres);

            // A file without a profile that is already saved is left to PowerPoint unchanged.
            if (wDoc == null && IsFileSaved)
            {
                Log.TraceExit("fileName: " + fileFullName);
                return;
            }

            Log.Debug($"file : {fileFullName}, isSaved : {Pres.Saved}");

            // If the helper throws, Cancel stays true and the exception reaches the caller's
            // catch, so the close stays blocked.
            Cancel = true;  // To prompt the application not to permit the presentation to close 
            bool cancelClose = false;

            ActiveModeFileCloseHelper(Pres, wDoc, ref CanFileClose, ref IsFileSaved, ref cancelClose);
            // The helper's own cancel returns here with Cancel still true.
            if (cancelClose)
            {
                Log.TraceExit("fileName: " + fileFullName);
                return;
            }

            Cancel = false;
            Log.Debug($"file : {Pres.Name}, Can Close :{CanFileClose}, Is file saved(value of is presentation saved):{IsFileSaved}, Is document saved(value of Wb.Saved):{Pres.Saved}");
            if (CanFileClose)
            {
                bool add2monitor = true;

                // An unsaved presentation already in the monitor hash is not added again, which
                // also keeps Hashtable.Add from throwing on a duplicate key.
                if ((Pres.Saved == MsoTriState.msoFalse) && (_arMonitorMarkedSavedDocuments.Count > 0)
                     && _arMonitorMarkedSavedDocumentsHash.ContainsKey(fileFullName))
                {
                    try
                    {
                        // check if the presentation is present in the suppression list
                        object o = _arMonitorMarkedSavedDocumentsHash[fileFullName];
                        if (o is Presentation)
                        {
                            add2monitor = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(ExceptionType.INTEROP, ex, nameof(InternalPresentationBeforeClose));
                    }
                }

                // Check if the presentation is to be added into the suppression list
                if (add2monitor && (Pres.Saved == MsoTriState.msoFalse))
                {
                    // Add the unsaved files to a watch list, since setting the Saved = True property will reset the Patcher.
                    try
                    {
                        // The hash is keyed by the resolved full name and the list holds the
                        // presentation objects; both are added together so they stay in step.
                        _arMonitorMarkedSavedDocumentsHash.Add(fileFullName, Pres);
                        _arMonitorMarkedSavedDocuments.Add(Pres);
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(ExceptionType.INTEROP, ex, nameof(InternalPresentationBeforeClose));
                    }
                }

                // Marking the presentation saved stops PowerPoint from showing its own prompt
                // after the add-in's prompt or close handling.
                if (IsFileSaved)
                {
                    Pres.Saved = MsoTriState.msoTrue;
                }

                Cancel = false;
            }
            else
            {
                if (!CanFileClose)
                {
                    Cancel = true; // Block the presentation from closing
                    // A blocked close resets Saved to false on every monitored presentation and
                    // removes it, always taking index 0 until the list is empty; any failure
                    // clears both collections, which also ends the loop.
                    if (_arMonitorMarkedSavedDocuments.Count > 0)
                    {
                        // If the CommandExecuteStatus for these documents were set to "handled" to suppress the default get latest message
                        // Reverse the status so that the default get latest message is displayed.

                        while (_arMonitorMarkedSavedDocuments.Count > 0)
                        {
                            try
                            {
                                // to handle collection changed when enumerating.
                                Presentation wb = (Presentation)_arMonitorMarkedSavedDocuments[0];
                                wb.Saved = MsoTriState.msoFalse;
                                _arMonitorMarkedSavedDocumentsHash.Remove(wb.FullName);
                                _arMonitorMarkedSavedDocuments.Remove(wb);
                            }
                            catch
                            {
                                _arMonitorMarkedSavedDocumentsHash.Clear();
                                _arMonitorMarkedSavedDocuments.Clear();
                            }
                        }
                    }
                }
            }
        }
        finally
        {
            if (locked)
            {
                _wsCmdMgr.LeaveOfficeEventHandling();
            }
        }
        Log.TraceExit("fileName: " + fileFullName);
    }

    /// <summary>
    /// Function to detect if the presentation is a blank unsaved document without any changes
    /// </summary>
    private bool IsBlankFileSaved(Presentation Pres)
    {
        if (Pres == null || !String.IsNullOrEmpty(Pres.Path))
        {
            return false;
        }

        bool blnRetVal = Pres.Name.ToLowerInvariant().StartsWith(LocalizableResources.IDS_PRESENTATION);

        // Examples: one slide with two shapes returns true, one slide with three shapes returns
        // false, and two slides return false.
        if (blnRetVal && Pres.Slides.Count == 1)
        {
            Slide sld = Pres.Slides[1];
            if (sld.Shapes?.Count != 2)
            {
                blnRetVal = false;
            }

            if (sld.Hyperlinks != null && sld.Hyperlinks.Count > 0)
            {
                blnRetVal = false;
            }
        }
        else if (blnRetVal && Pres.Slides.Count > 1)
        {
            blnRetVal = false;
        }

        return blnRetVal;
    }

    /// <summary>
    /// To Perform File Save operation while closing the document
    /// </summary>
    /// <param name="Pres"></param>
    /// <param name="wDoc"></param>
    /// <param name="CanCloseFile"></param>
    /// <param name="IsFileSaved"></param>
    /// <param name="Cancel"></param>
    private void ActiveModeFileCloseHelper(Presentation Pres, IWDocument wDoc, ref bool CanCloseFile, ref bool IsFileSaved, ref bool Cancel)
    {
        Log.TraceEnter();
        string fileName = BaseOfficeAppPatcher.GetDocumentFullName(_pptThisAddin.Application, null, Pres);
        if (BaseOfficeAppPatcher.IsDocumentNew(fileName))
        {
            if (Pres.Saved == MsoTriState.msoTrue)
            {
                Log.Debug($"name : {fileName}, saved : {Pres.Saved}, CanFileClose: {CanCloseFile} ");
                CanCloseFile = true;
                IsFileSaved = true;
            }
            else
            {
                Log.Debug($"name : {fileName}");
                SaveDirtyPresentations(Pres, wDoc, ref CanCloseFile, out IsFileSaved, ref Cancel);
            }
        }
        else
        {
            SaveDirtyPresentations(Pres, wDoc, ref CanCloseFile, out IsFileSaved, ref Cancel);
        }

        Log.TraceExit($"name : {fileName}, saved : {Pres.Saved}, CanExcelClose: {CanCloseFile} ");
    }

    /// <summary>
    /// Shows the add-in's own save prompt for an unsaved presentation and acts on Yes, No or
    /// Cancel. For a saved file it only runs close handling. Results go back through CanFileClose,
    /// bSavedDoc and Cancel.
    /// </summary>
    private void SaveDirtyPresentations(Presentation Pres, IWDocument wDoc, ref bool CanFileClose, out bool bSavedDoc, ref bool Cancel)
    {
        Log.TraceEnter();
        bSavedDoc = false;
        bool status;
        IWCommandExecuteStatus iwStatus = IWCommandExecuteStatus.eOK;
        string fileName = BaseOfficeAppPatcher.GetDocumentFullName(_pptThisAddin.Application, null, Pres);
        Log.Debug($"name : {fileName}, saved : {Pres.Saved}");

        if (Pres.Saved == MsoTriState.msoFalse)
        {
            DialogResult dsResult;
            bool isAutoRecovFileExisted = false;
            try
            {
                // MiscUtils is taken from the manager on first use and kept for later prompts.
                if (_miscUtils == null)
                {
                    _miscUtils = _wsCmdMgr.MiscUtils;
                }

                FileInfo fileInfo = new FileInfo(fileName); // user may change the file name and auto-recovered file is existed

                // A found auto-recovery file adds IDS_MSG_PROMPT_AUTORECOVERY to the prompt text
                // and changes how No is treated below.
                isAutoRecovFileExisted = IsAutoRecoveredFileExisted(Pres, wDoc);

                // The window whose caption equals the full name is activated and PowerPoint is
                // brought to the front, so the prompt opens over the right window.
                foreach (DocumentWindow wnw in _pptThisAddin.Application.Windows)
                {
                    if (wnw.Caption == fileName)
                    {
                        wnw.Activate();
                    }
                }
                BaseOfficeAppPatcher.BringOfficeWindowToFront(Pres.Application);
                dsResult = _miscUtils.WantToSaveThis(new Win32Window(BaseOfficeAppPatcher.FindOfficeWindow(fileName)), fileInfo.Name
                    , isAutoRecovFileExisted ? LocalizableResources.IDS_MSG_PROMPT_AUTORECOVERY : null);
            }
            catch (Exception ex)
            {
                // If building the owned prompt fails, a prompt without an owner window is shown,
                // and auto-recovery is checked again if it was not found before.
                WProdCloudLog.PublishException(ExceptionType.INTEROP, ex, string.Empty);

                if (!isAutoRecovFileExisted)
                {
                    isAutoRecovFileExisted = IsAutoRecoveredFileExisted(Pres, wDoc);
                }
                dsResult = _miscUtils.WantToSaveThis(Pres.Name, isAutoRecovFileExisted ? LocalizableResources.IDS_MSG_PROMPT_AUTORECOVERY : null);
            }

            if (dsResult == DialogResult.Yes)
            {
                Log.Debug($"User has selected YES in the save prompt");
                // Note : Scenario -> User wants to save the changes in the presentation, 

                // Save the presentation
                SaveFileOnClose(Pres, ref Cancel);

                if (Cancel || (Pres.Saved == MsoTriState.msoFalse))
                {
                    CanFileClose = false;
                    bSavedDoc = false;
                }
                else
                {
                    CanFileClose = true;
                    bSavedDoc = true;

                    // bRetry is true when saving changed the resolved name. For example, saving
                    // "C:\a.pptx" as "D:\b.pptx" runs close handling for both paths.
                    bool bRetry = string.Compare(fileName, BaseOfficeAppPatcher.GetDocumentFullName(_pptThisAddin.Application, null, Pres),
                        StringComparison.OrdinalIgnoreCase) != 0;

                    // Close handling for the original path runs when the file is on disk or known
                    // to the manager. A failure or locked entry, while the document is still known
                    // and not cancelled, blocks the close.
                    if (FileUtil.FileExists(fileName) == FileUtil.FileExistResult.fileExisted || _wsCmdMgr.GetWDocumentByPath(fileName) != null)
                    {
                        Log.Debug("Word::SaveDirtyDocuments - Handle Auto versioning");
                        status = _wsCmdMgr.HandleFileClose(Pres, fileName, ref Cancel, ref iwStatus, false);

                        Log.Debug($"Excel::SaveDirtyPresentations:  - is AutoVersioning Succeeded: {status}");

                        // 13.3 RESTAPI fix for removing document
                        if ((!status || iwStatus == IWCommandExecuteStatus.eErrorEntryLocked) &&
                            (iwStatus != IWCommandExecuteStatus.eCanceled && (_wsCmdMgr.GetWDocumentByPath(Pres.FullName) != null)))
                        {
                            CanFileClose = false;
                            bSavedDoc = false;
                        }
                    }

                    if (bRetry)
                    {
                        // handle save as path
                        status = _wsCmdMgr.HandleFileClose(Pres, Pres.FullName, ref Cancel, ref iwStatus, false);

                        // 13.3 RESTAPI fix for removing document
                        if ((!status || iwStatus == IWCommandExecuteStatus.eErrorEntryLocked) &&
                            (iwStatus != IWCommandExecuteStatus.eCanceled &&
                             (_wsCmdMgr.GetWDocumentByPath(Pres.FullName) != null)))
                        {
                            CanFileClose = false;
                            bSavedDoc = false;
                        }
                    }
                }
            }
            else if (dsResult == DialogResult.No)
            {
                Log.Debug($"User has selected NO in the save prompt");
                // With an auto-recovery file present, No allows the close but does not mark the
                // presentation saved.
                if (isAutoRecovFileExisted)
                {
                    bSavedDoc = false;
                }
                else
                {
                    // No is selected in the prompt, so just set the Saved flag to True to prevent the message prompt from the
                    // Microsoft Office application framework.
                    // Note : Setting this flag to true ensures that if the user selected to discard changes in the
                    //        prompt, the Patcher wouldn't get reloaded so that any changes made after this step to 
                    //        discard changes are also reloaded in place of discarding all pre-existing changes as well.
                    //        The flag is cleared once the document is actually closed (farewell event)
                    bSavedDoc = true;
                }
                CanFileClose = true;

                string fileFullName = BaseOfficeAppPatcher.GetDocumentFullName(_pptThisAddin.Application, null, Pres);
                // Note : This step is specifically added to handle the scenario where the file does not show up in the
                //          recent document list since the "NO" Button is selected. So will reset the profile again.

                Log.Debug($"#5***Changes are discarded by the user and the presentation : {fileFullName} is modified : {WDocumentManager.IsWorkSiteFileModified(fileFullName, _wsCmdMgr.WOptions)}.");

                //This flag is used to check whether the document really needs to be reverted back ( as in case of guest user, for which there is no need to revert back.)
                if (!string.IsNullOrEmpty(Pres.Path))
                {
                    // Only saved-to-disk presentations go on: missing required profile fields
                    // cancel the close, otherwise the manager is asked to watch the file to close.
                    IWDocument wDocument = _wsCmdMgr.GetWDocumentByPath(fileName);

                    if (_wsCmdMgr.MissingCoreRequiredFields(wDocument, true))
                    {
                        Cancel = true;
                        return;
                    }
                    
                    RequestCloseBasedOnDocStatus(Pres);
                }
            }
            else
            {
                // Any answer other than Yes or No keeps the presentation open.
                CanFileClose = false;
                bSavedDoc = false;
                // Once file cannot be closed block the presentation from closing
                Cancel = true;
            }
        }
        else
        {
            // If the file has been saved ( the File Save operation has been explicitly carried out )
            // Then allow the File Save operation to proceed normally 
            if (!string.IsNullOrEmpty(Pres.Path))
            {
                // A saved presentation with a Path closes silently through close handling. One
                // without a Path returns with CanFileClose unchanged and bSavedDoc false.
                CanFileClose = true;
                Log.Debug("close the document silently.");
                bSavedDoc = true;

                // Try to check in .
                status = _wsCmdMgr.HandleFileClose(Pres, fileName, ref Cancel, ref iwStatus, false);

                if ((!status || iwStatus == IWCommandExecuteStatus.eErrorEntryLocked)
                    && (iwStatus != IWCommandExecuteStatus.eCanceled))
                {
                    // 13.3 RESTAPI fix for removing document
                    IWDocument wDocument = _wsCmdMgr.GetWDocumentByPath(Pres.FullName);

                    // On close failure a document still known to the manager loses bSavedDoc, and
                    // it stays open unless it is a portable document.
                    if (wDocument != null)
                    {
                        if (!WPortableManager.IsPortableDocument(wDocument))
                        {
                            CanFileClose = false;
                        }

                        //reset yes from here instead from internalpresentationbefore close and suppress it
                        bSavedDoc = false;
                    }
                }
            }
        }
        Log.TraceExit();
    }

    /// <summary>
    /// Checks whether an auto-recovered copy of the presentation exists
    /// </summary>
    /// <param name="Pres"></param>
    /// <returns> true - an auto-recovered file was found </returns>
    private bool IsAutoRecoveredFileExisted(Presentation Pres, IWDocument wDoc)
    {
        if (Pres == null)
        {
            return false;
        }

        bool retVal = false;
        Log.TraceEnter();
        if (wDoc == null)
        {
            WDocumentManager.IsWorkSiteDocument(BaseOfficeAppPatcher.GetDocumentFullName(_pptThisAddin.Application, null, Pres), out wDoc);
        }
        if (String.IsNullOrEmpty(_recoverPPTPath))
            _recoverPPTPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Microsoft\PowerPoint\");

        // The key path uses the running PowerPoint Version string, so each Office version reads
        // its own Options key.
        string regPath = $@"Software\Microsoft\Office\{_pptThisAddin.Application.Version}\PowerPoint\Options\";
        bool reg_KeepAutoSave = true;

        using (RegistryKey hkey = Registry.CurrentUser.OpenSubKey(regPath, false))
        {
            if (hkey != null)
            {
                // A missing KeepUnsavedChanges value counts as 1; only 0 turns the check off, and
                // then the method returns false without searching.
                object objVal = hkey.GetValue("KeepUnsavedChanges", 1);
                if (objVal != null && (int)Convert.ChangeType(objVal, typeof(int)) == 0)
                {
                    reg_KeepAutoSave = false;
                }

                // Auto Recover Path
                if (reg_KeepAutoSave && hkey.GetValue("AutoRecoverPath") != null)
                {
                    // AutoRecoverPath replaces the cached folder only while auto-save is kept, and
                    // it stays cached for later calls.
                    _recoverPPTPath = hkey.GetValue("AutoRecoverPath") as string;
                }
            }
        }

        if (reg_KeepAutoSave)
        {
            retVal = BaseOfficeAppPatcher.FoundAutoRecoveryFile(Globals.ThisAddIn.Application, _recoverPPTPath, Pres.FullName);
        }
        Log.TraceExit("return : " + retVal);

        return retVal;
    }

    /// <summary>
    /// Asks the manager to watch the presentation for closing, only when its server is known and
    /// reachable.
    /// </summary>
    private void RequestCloseBasedOnDocStatus(Presentation Pres)
    {
        if (_wsCmdMgr == null)
        {
            return;
        }

        string fileFullName = BaseOfficeAppPatcher.GetDocumentFullName(_pptThisAddin.Application, null, Pres);
        IWDaldaTiaServer wMgrServer = _wsCmdMgr.GetDaldaTiaServerByFile(fileFullName);
        if (wMgrServer == null || !wMgrServer.IsReachable)
        {
            return;
        }

        IWAddinFile newWAddinFile = _wsCmdMgr.GetOrAddWAddinFile(Pres, Pres.FullName);
        _wsCmdMgr.MonitorFiles2Close(newWAddinFile);
    }

    /// <summary>
    /// Save step for Yes in the close prompt. Declared records are saved to the server with the
    /// default disposition. Otherwise the file is saved in place, saved as new when it cannot be,
    /// or on failure the close is cancelled after a warning.
    /// </summary>
    private void SaveFileOnClose(Presentation Pres, ref bool Cancel)
    {
        Log.TraceEnter();
        string fileFullName = BaseOfficeAppPatcher.GetDocumentFullName(_pptThisAddin.Application, null, Pres);

        PpSaveAsFileType presaveFormat = 0;
        
        // A true result returns without saving and without touching Cancel, so the caller sees
        // Saved still false and keeps the presentation open.
        if(BaseOfficeAppPatcher.CancelNoneNativeFileTypeSave(_pptThisAddin.Application, (int)presaveFormat, fileFullName))
        {
            Log.TraceExit($"CancelNoneNativeFileTypeSave is true for {fileFullName}");  
            return;
        }

        // Checkin the active document
        bool activeFileClosed = false;
        IWAddinFile wAddinFile = _wsCmdMgr.GetOrAddWAddinFile(Pres, fileFullName);
        // Declared, writable documents skip the local save and go straight to the server save.
        if (wAddinFile?.WDocument != null && wAddinFile.WDocument.Is_Declared && Pres.ReadOnly == MsoTriState.msoFalse)
        {
            _wsCmdMgr.SaveTodaldaTia(wAddinFile, null, IWEnumSaveDisposition.enumSaveDispDefault, IsAppVisible(), String.Empty, ref activeFileClosed, ref Cancel);
            Log.TraceExit($"File {fileFullName} has been declared as a record. Save as new version cancelled flag = {Cancel}");
            return;
        }

        MsoTriState val = Pres.Saved;

        Log.Debug("Before EnableSaveActiveFile in FileSaveClose.");

        // 0 means no in-place save was possible, so the file is saved as a new document; 1 means
        // saved; -1 restores the Saved flag, warns and cancels.
        int ret = EnableSaveActiveFile(Pres);
        if (ret == 0)
        {
            Log.Debug($"Save {wAddinFile?.FullName} as a new document to WorkSite");
            _wsCmdMgr.SaveTodaldaTia(wAddinFile, null, IWEnumSaveDisposition.enumSaveAsNew, IsAppVisible(), String.Empty, ref activeFileClosed, ref Cancel);
        }
        else if (ret == -1)
        {
            iwMessageBox.Show(LocalizableResources.IDS_FILE_CLOSE_WARNING, LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            Pres.Saved = val;
            Cancel = true;

            Log.Debug($"Failed to save {Pres.FullName}, set Cancel flag to true");
        }
        Log.TraceExit(fileFullName ?? "");
    }

    /// <summary>
    /// Maps the one COM error code that the catch block handles with its own message to 1, so
    /// SaveFileOnClose does not show the failure warning again or set Cancel.
    /// </summary>
    private int EnableSaveActiveFile(Presentation Pres)
    {
        int iErrorCode = 0;
        int retVal = EnableSaveActiveFile(Pres, ref iErrorCode);
        if (iErrorCode == -2146827284)
            return 1;
        return retVal;
    }
    /// <summary>
    /// Returns 1 when the save cleared the dirty flag or Pres is null, 0 when there is no Path or
    /// the file is read-only, and -1 when the save left it dirty or threw.
    /// </summary>
    private int EnableSaveActiveFile(Presentation Pres, ref int excptnCode)
    {
        Log.TraceEnter();
        int retVal = -1;
        try 
        {
            string sfileFullName = BaseOfficeAppPatcher.GetDocumentFullName(_pptThisAddin.Application, null, Pres);
            Log.Debug("Inside EnableSaveActiveFile Presentation name : '" + sfileFullName + "'.");

            if (Pres == null)
            {
                retVal = 1;
                Log.TraceExit("Return : 1, no active document");
                return retVal;
            }

            // When the document has not been saved in the past, saving it here would trigger the SaveAs handling,
            // this should be avoided and the document should be saved in the active event
            if (String.IsNullOrEmpty(Pres.Path) || Pres.ReadOnly == MsoTriState.msoTrue || FileUtil.IsReadOnly(sfileFullName))
            {
                retVal = 0;
                Log.TraceExit("return : false due to file " + Pres.FullName + " can't be saved. ");
                return retVal;
            }

            Log.Debug($"EnableSaveActiveFile : Before save file: {sfileFullName}, saved : {Pres.Saved}");

            // Save the work document
            Pres.Save();

            Log.Debug($"EnableSaveActiveFile : After save file: {sfileFullName}, saved : {Pres.Saved}");

            // Success is judged by the Saved flag after Save, not only by Save returning without
            // an exception.
            retVal = Pres.Saved == MsoTriState.msoTrue ? 1 : -1;
        }
        catch (COMException ex)
        {
            // The error code is passed back through excptnCode whatever it is, so the wrapper can
            // check it.
            excptnCode = ex.ErrorCode;
            if (ex.ErrorCode == -2146827284) // file not found
            {
                iwMessageBox.Show(LocalizableResources.IDS_SAVE_OPERATION_FAILURE, LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                WProdCloudLog.PublishException(ExceptionType.INTEROP, ex, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(String.Format(LocalizableResources.ERROR_DOCSAVE, (Pres == null) ? String.Empty : Pres.FullName), ex, null, null, true);
                }
            }
        }
        catch (Exception ex)
        {
            WProdCloudLog.PublishException(ExceptionType.INTEROP, ex, string.Empty);
            using (new EnableThemingInScope(true))
            {
                iwErrorBox.Show(String.Format(LocalizableResources.ERROR_DOCSAVE, (Pres == null) ? String.Empty : Pres.FullName), ex, null, null, true);
            }
        }
        Log.TraceExit("return : " + retVal);
        return retVal;
    }

    /// <summary>
    /// Queues a writable presentation for the post-save pass and records the before-save profile
    /// the first time the path is seen.
    /// </summary>
    private void AddDocumentToPostSave(Presentation Pres, IWDocument wDoc)
    {
        if (Pres == null || Pres.ReadOnly == MsoTriState.msoTrue)
        {
            return;
        }

        // The timer restarts even when the path is already queued, so a repeated save keeps the
        // pass scheduled.
        if (!_aPostSaveDocument.Contains(Pres.FullName))
        {
            _aPostSaveDocument.Add(Pres.FullName);
        }
        _postSaveTimer.Start();

        // A profile already captured for the path is kept; a later before-save does not replace
        // it.
        if (wDoc != null && !_aBeforeSaveDocument.Contains(Pres.FullName))
        {
            _aBeforeSaveDocument.Add(Pres.FullName, wDoc);
        }
    }

    /// <summary>
    /// Stops the timer, removes the path, and restarts the timer only if other paths remain, so a
    /// tick never runs over a list being edited.
    /// </summary>
    private void RemoveDocumentFromPostSave(Presentation Pres)
    {
        _postSaveTimer.Stop();
        if (_aPostSaveDocument.Contains(Pres.FullName))
        {
            _aPostSaveDocument.Remove(Pres.FullName);
        }

        if (_aPostSaveDocument.Count > 0)
        {
            _postSaveTimer.Start();
        }
    }
    /// <summary>
    /// A presentation counts as new when its Path is empty; null counts as not new.
    /// </summary>
    private bool IsNewPresentation(Presentation Pres)
    {
        // Note: wb.ProtectedViewWindow.Edit can cause null wb path and name
        if (Pres != null && String.IsNullOrEmpty(Pres.Path))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Refreshes the caption only for a presentation saved to disk (non-empty Path) while
    /// PowerPoint is visible; null is ignored.
    /// </summary>
    private void UpdateWindowCaption(Presentation pres)
    {
        if (pres != null && pres.Path.Length > 0 && IsAppVisible())
        {
            _wsCmdMgr.UpdateWindowCaption(pres, pres.FullName);
        }
    }
    /// <summary>
    /// With alwaysUpdate false, eNone and eExtension files keep their caption; with it true, as
    /// after a save, every file with an object is refreshed.
    /// </summary>
    private void UpdateWindowCaption(IWAddinFile wAddinFile, bool alwaysUpdate)
    {
        // bug fix WSM-HF867, do not update caption for extension and none
        if (wAddinFile?.Object != null && IsAppVisible())
        {
            if (alwaysUpdate || (wAddinFile.FileType != EnumFileType.eNone && wAddinFile.FileType != EnumFileType.eExtension))
            {
                _wsCmdMgr.UpdateWindowCaption(wAddinFile.Object, wAddinFile.FullName);
            }
        }
    }

    private bool IsAppVisible()
    {
        return _pptThisAddin.Application.Visible == MsoTriState.msoTrue;
    }

    /// <summary>
    /// One-shot tick: the timer is stopped before the UI update, so each start gives at most one
    /// update.
    /// </summary>
    private void UpdateUITimer_Tick(object sender, System.EventArgs e)
    {
        _updateUITimer.Stop();
        if (IsAppVisible())
        {
            OnUpdateUI?.Invoke(this, new OfficeUIEventArgs(EnumUIUpdateType.eEnableCommands));
        }
    }

    /// <summary>
    /// Any exception while reading FullName or setting the manager properties is ignored, so
    /// activate and deactivate handlers always go on.
    /// </summary>
    private void SetLastActiveFile(Presentation Pres)
    {
        try
        {
            _wsCmdMgr.LastActiveFile = Pres;
            _wsCmdMgr.LastActiveFileName = Pres?.FullName;
        }
        catch
        {
        }
    }
    /// <summary>
    /// Paths of online protected-view files closed by the add-in, waiting for
    /// PostProtectedTimer_Tick to handle their OLE links.
    /// </summary>
    private readonly ArrayList _aPostProtectedDocument;
    private System.Windows.Forms.Timer _postProtectedTimer;
    private const int POST_PROTECTED_TIMER = 300;

    /// <summary>
    /// Tracks presentations seen at open so save and close handlers can decide whether hidden or
    /// embedded files are still handled.
    /// </summary>
    private readonly OfficeFileVisibleCache _officeFileVisibleCache;

    /// <summary>
    /// Created on first use with a 100 ms interval; it closes queued presentations or protected
    /// windows outside the event that queued them.
    /// </summary>
    private System.Windows.Forms.Timer _sdTimer;
    /// <summary>
    /// Lower-cased names of smart files seen in protected view that should be skipped by
    /// OnSmartPresentationOpen; it is created on first use.
    /// </summary>
    private List<object> _sdIgnore;
    /// <summary>
    /// Presentations or protected-view windows waiting for _sdTimer_Tick to close them.
    /// </summary>
    private Queue<object> _sdClose;

    private bool disposedValue;

    /// <summary>
    /// Adds a lower-cased name to the smart ignore list, creating the list on first use and
    /// ignoring blank names and duplicates.
    /// </summary>
    private void IgnoreSmartDocument(string fileName)
    {
        Log.TraceEnter();
        if (String.IsNullOrWhiteSpace(fileName))
        {
            Log.TraceExit("empty file name");
            return;
        }
        if (_sdIgnore == null)
        {
            _sdIgnore = new List<object>();
        }
        string key = fileName.ToLowerInvariant();
        if (!_sdIgnore.Contains(key))
        {
            _sdIgnore.Add(key);
        }
        Log.TraceExit();
    }

    /// <summary>
    /// A blank name counts as ignored (true); otherwise the lower-cased name is looked up, with
    /// false when the list was never created.
    /// </summary>
    private bool ShouldIgnoreSmartDocument(string fileName)
    {
        Log.TraceEnter();
        if (String.IsNullOrWhiteSpace(fileName))
        {
            Log.TraceExit("empty file name");
            return true;
        }
        bool result = false;
        if (_sdIgnore != null && _sdIgnore.Contains(fileName.ToLowerInvariant()))
        {
            result = true;
        }
        Log.TraceExit($"return: {result}");
        return result;
    }

    /// <summary>
    /// Removes a name from the ignore list on close, so a later open of the same file is handled
    /// again.
    /// </summary>
    private void RemoveFromIgnoredSmartDocumentList(string fileName)
    {
        Log.TraceEnter();
        if (String.IsNullOrWhiteSpace(fileName))
        {
            Log.TraceExit("empty file name");
            return;
        }
        if (_sdIgnore != null)
        {
            _sdIgnore.Remove(fileName.ToLowerInvariant());
        }
        Log.TraceExit();
    }

    /// <summary>
    /// Queues a Presentation or ProtectedViewWindow for closing and starts the timer. The timer and
    /// its Tick handler are set up only once, and the same object is not queued twice.
    /// </summary>
    private void BackgroundCloseDocument(object o)
    {
        if (_sdTimer == null)
        {
            _sdTimer = new System.Windows.Forms.Timer
            {
                Interval = 100
            };
            _sdTimer.Tick += _sdTimer_Tick;
        }
        if (_sdClose == null)
        {
            _sdClose = new Queue<object>();
        }
        if (!_sdClose.Contains(o))
        {
            _sdClose.Enqueue(o);
        }
        _sdTimer.Start();
    }

    /// <summary>
    /// Drains the whole queue in one tick. An item that fails to close is logged and already
    /// dequeued, so it is not retried.
    /// </summary>
    private void _sdTimer_Tick(object sender, System.EventArgs e)
    {
        Log.TraceEnter();
        _sdTimer.Stop();
        while (_sdClose.Count > 0)
        {
            try
            {
                object o = _sdClose.Dequeue();
                if (o is ProtectedViewWindow)
                {
                    (o as ProtectedViewWindow).Close();
                }
                else if (o is Presentation)
                {
                    (o as Presentation).Close();
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.INTEROP, ex, nameof(_sdTimer_Tick));
            }

        }
        Log.TraceExit();
    }

    /// <summary>
    /// For each queued path, a file found open and no longer protected is removed, after OLE links
    /// are handled if it is online. Paths still protected, not open, or throwing stay for the next
    /// tick.
    /// </summary>
    private void PostProtectedTimer_Tick(object sender, System.EventArgs e)
    {
        _postProtectedTimer.Stop();
        ArrayList arrsToRemove = new ArrayList();
        foreach (object o in _aPostProtectedDocument)
        {
            string file = o as string;
            try
            {
                using (IWOfficeApplication wOfficeApp = WIntegratedAppFactory.CreateOfficeApplication(_pptThisAddin.Application))
                using (IWOfficeDocument wOfficeDoc = WOfficeDocumentFactory.CreateOfficeDocument(wOfficeApp, file, true))
                {
                    IWPowerPointDocument wPptDoc = wOfficeDoc as IWPowerPointDocument;
                    if (wPptDoc != null && !wPptDoc.IsProtected())
                    {
                        IWAddinFile wAddinFile = _wsCmdMgr.GetOrAddWAddinFile(wOfficeDoc.NativeObject, file);
                        if (wAddinFile != null && wAddinFile.FileType == EnumFileType.eOnLine)
                        {
                            Log.Warn($"handle post-protected document file - {file}");
                            _wsCmdMgr.HandleOleLinksOnOpen(wAddinFile);
                        }
                        else
                        {
                            Log.Warn($"cannot handle post-protected document file - {o}, ignored");
                        }
                        arrsToRemove.Add(o);
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.INTEROP, ex);
            }
        }

        foreach (object o in arrsToRemove)
        {
            _aPostProtectedDocument.Remove(o);
        }

        if (_aPostProtectedDocument.Count > 0)
        {
            _postProtectedTimer.Start();
        }
    }

    /// <summary>
    /// Adds the path once, ignoring a null presentation or empty name; it does not start the timer
    /// itself.
    /// </summary>
    private void AddDocumentToPostProtected(Presentation Pres)
    {
        if (string.IsNullOrEmpty(Pres?.FullName))
        {
            Log.Warn("abort, reason: null Pres object or empty Pres.FullName");
            return;
        }

        if (!_aPostProtectedDocument.Contains(Pres.FullName))
        {
            _aPostProtectedDocument.Add(Pres.FullName);
        }
    }

    /// <summary>
    /// Removes the path with the timer stopped and restarts the timer if other paths remain.
    /// </summary>
    private void RemoveDocumentFromPostProtected(Presentation Pres)
    {
        if (string.IsNullOrEmpty(Pres?.FullName))
        {
            Log.Warn("abort, reason: null Pres object or empty Pres.FullName");
            return;
        }
        _postProtectedTimer.Stop();
        if (_aPostProtectedDocument.Contains(Pres.FullName))
        {
            _aPostProtectedDocument.Remove(Pres.FullName);
        }

        if (_aPostProtectedDocument.Count > 0)
        {
            _postProtectedTimer.Start();
        }
    }

    /// <summary>
    /// True when the presentation runs inside another container or its document is not visible;
    /// null, or no document wrapper, counts as false.
    /// </summary>
    private bool IsEmbeddedOrHidden(Presentation Pres)
    {
        if (Pres == null)
        {
            return false;
        }
        // 13.2.1 V-PROT prevent opening editor if already opened inside V-PROT editor
        using (IWOfficeDocument wOfficeDoc = WOfficeDocumentFactory.CreateOfficeDocument(Pres, _pptThisAddin.Application))
        {
            if (wOfficeDoc != null && (wOfficeDoc.IsOperatingInsideOtherContainer() || !wOfficeDoc.IsVisible))
            {
                Log.Debug("Skip hidden file or embeded file " + Pres.FullName);
                return true;
            }
        }
        return false;
    }

    #endregion Internal Functions Specific To PPT

    /// <summary>
    /// Standard dispose pattern: runs Dispose(true) and then tells the garbage collector not to run
    /// a finalizer for this object.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
