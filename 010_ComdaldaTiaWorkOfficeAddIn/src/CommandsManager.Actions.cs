/*
 * Routes command ids from Office's built-in ribbon commands and from the add-in's own commands to
 * add-in command objects, or leaves them to Office. OnMSOfficeAction screens Office ids first: it
 * refuses re-entrant open and save, leaves file commands to Office when hosted in another
 * container or in passive mode, and sends a few ids to dedicated handlers. Remaining ids, like the
 * add-in ids that OnCommandAction and OnWorkSiteAction pass into OnAction, are looked up with
 * GetCommandByID. They then go through a chain of Is* checks in which the first one that claims
 * the command stops the rest, and HandleBaseInterface is the fallback. Both paths lock _thisLock
 * and pair EnterOfficeEventHandling with LeaveOfficeEventHandling in a finally block.
 * GetFileCaption and FilePrintOut look up their handler commands on first use and keep them in
 * fields for later calls.
 */
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using daldaTia;
using daldaTia.Common.Properties;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Com.daldaTia.WorkOfficeAddIn
{
    public partial class CommandsManager : StandardOleMarshalObject, IDisposable, IWAddinInterfaces.IWAddinCommon, IWTaskPanelActionHandler
    {
        #region Interface by MSWord

        /// <summary>
        /// Cancel starts false, so Office's native command still runs unless a branch below sets
        /// it. It becomes true for a re-entrant FileOpen or FileSave, and just before the handler
        /// chain once a matching add-in command is found. wFiles4Op and tag4Op stay null unless
        /// IsWSOpenFiles fills them.
        /// </summary>
        public virtual void OnMSOfficeAction(
            string id,
            bool uiVisible,
            ref IWEnumAttemptFileOperation op,
            out IWAddinInterfaces.IWAddinFiles wFiles4Op,
            out object tag4Op,
            ref bool Cancel)
        {
            Log.TraceEnter();
            // OnAction takes the same lock, so Office ids and add-in command ids are processed one
            // at a time. A nested call on the same thread still enters, because C# locks are
            // reentrant.
            lock (_thisLock)
            {
                Cancel = false;
                wFiles4Op = null;
                tag4Op = null;

                // While another Office event is already being handled, FileOpen and FileSave are
                // cancelled outright, so a nested open or save cannot start. Every other id
                // carries on.
                if (IsInOfficeEventHandling())
                {
                    if (string.Compare(id, "FileOpen", StringComparison.OrdinalIgnoreCase) == 0
                        || string.Compare(id, "FileSave", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Cancel = true;
                        Log.TraceExit();
                        return;
                    }
                }

                IWAddinFile wsFile4Op = null;
                bool fCalledFromOfficeEventHandler = false;
                try
                {
                    // Only a positive count from EnterOfficeEventHandling makes the finally block
                    // call LeaveOfficeEventHandling, which keeps every enter and leave paired.
                    fCalledFromOfficeEventHandler = EnterOfficeEventHandling() > 0;

                    // When running inside another container, these file ids return with Cancel
                    // still false: Office runs its native command and this add-in takes no part in
                    // it.
                    if (OfficeApplication.IsOperatingInsideOtherContainer())
                    {
                        // all file ops should be handled by the other mediator add-in
                        if (string.Compare(id, "FileOpen", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "FilePrint", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "FileSave", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "FileSaveAs", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "FileSendAsAttachment", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "FileEmailAsPdfEmailAttachment", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "FileEmailAsXpsEmailAttachment", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "FileSaveAsWordDocx", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "FileSaveAsWordDotx", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "FileSaveAsWord97_2003", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "FileSaveAsOtherFormats", StringComparison.OrdinalIgnoreCase) == 0

                            || string.Compare(id, "FileSaveAsPowerPointPptx", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "FileSaveAsPowerPointPpsx", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "FileSaveAsPowerPoint97_2003", StringComparison.OrdinalIgnoreCase) == 0

                            || string.Compare(id, "FileSaveAsExcelXlsx", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "FileSaveAsExcelXlsxMacro", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "FileSaveAsExcelXlsb", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "FileSaveAsExcel97_2003", StringComparison.OrdinalIgnoreCase) == 0

                            || string.Compare(id, "UpgradeDocument", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "UpgradeWorkbook", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "UpgradePresentation", StringComparison.OrdinalIgnoreCase) == 0

                            || string.Compare(id, "SaveAsVSDX", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "SaveAsVSD", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "SaveAsVSTX", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "SaveAsVSDM", StringComparison.OrdinalIgnoreCase) == 0
                            || string.Compare(id, "FileSaveAsOtherFormats", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            Log.TraceExit($"ribbonID : {id} will not be handled within other application(s).");
                            return;
                        }
                    }

                    // Plain FileSaveAs and FileOpen are left to Office when
                    // _bEnableInvokeBuildInOp is set or passive mode is on, again with Cancel left
                    // false.
                    if (string.Compare(id, "FileSaveAs", StringComparison.OrdinalIgnoreCase) == 0
                        || string.Compare(id, "FileOpen", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        if (_bEnableInvokeBuildInOp || IsPassiveMode())
                        {
                            Log.TraceExit($"ribbonID : {id} will invoke the native command.");
                            return;
                        }
                    }

                    // OnFileSave may settle the save by itself, which it signals with a null or
                    // empty result, and it sets Cancel as it needs. Otherwise its result replaces
                    // id, and the new id runs through every check below, such as the save-as
                    // branches.
                    if (string.Compare(id, "FileSave", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        string newID = OnFileSave(uiVisible, ref Cancel);
                        if (string.IsNullOrEmpty(newID))
                        {
                            Log.TraceExit();
                            return;
                        }
                        id = newID;
                    }

                    // Each branch from here to the ReviewEndReviewPowerPoint check hands its ids
                    // to one dedicated method and returns without reaching the command lookup or
                    // the handler chain.
                    if (string.Compare(id, "FileSendAsAttachment", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        OnFileSendAsAttachment(id, uiVisible, ref Cancel);
                        Log.TraceExit();
                        return;
                    }

                    // These Visio and other-format ids return with Cancel false, so Office shows
                    // its own dialog.
                    if (string.Compare(id, "SaveAsVSDX", StringComparison.OrdinalIgnoreCase) == 0 ||
                        string.Compare(id, "SaveAsVSTX", StringComparison.OrdinalIgnoreCase) == 0 ||
                        string.Compare(id, "FileSaveAsOtherFormats", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Log.TraceExit();
                        return;
                    }

                    if (string.Compare(id, "UpgradeDocument", StringComparison.OrdinalIgnoreCase) == 0
                        || string.Compare(id, "UpgradeWorkbook", StringComparison.OrdinalIgnoreCase) == 0
                        || string.Compare(id, "UpgradePresentation", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        OnActionConvert(uiVisible, ref Cancel);
                        Log.TraceExit();
                        return;
                    }

                    if (string.Compare(id, "FileEmailAsPdfEmailAttachment", StringComparison.OrdinalIgnoreCase) == 0
                        || string.Compare(id, "FileEmailAsXpsEmailAttachment", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        OnFileEmailAsPdfEmailAttachment(id, uiVisible);
                        Log.TraceExit();
                        return;
                    }

                    if (string.Compare(id, "ReviewEndReviewPowerPoint", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        OnEndReview(ref Cancel);
                        Log.TraceExit();
                        return;
                    }

                    // The value -1 means none of the three Word save-as ids matched. Only the test
                    // saveFormat >= 0 reads it, and any match saves through SaveTodaldaTia as a
                    // new document with IW_SD_CREATE_NEW.
                    int saveFormat = -1;
                    if (string.Compare(id, "FileSaveAsWordDocx", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        saveFormat = 0;
                    }
                    else if (string.Compare(id, "FileSaveAsWordDotx", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        saveFormat = 3;
                    }
                    else if (string.Compare(id, "FileSaveAsWord97_2003", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        saveFormat = 2;
                    }

                    if (saveFormat >= 0)
                    {
                        bool bCanceled = false;
                        // bCanceled is local and is dropped afterwards. The caller learns the
                        // outcome only through Cancel.
                        SaveTodaldaTia(null, null, IWEnumSaveDisposition.IW_SD_CREATE_NEW,
                            uiVisible,
                            String.Empty,
                            ref Cancel, ref bCanceled);
                        Log.TraceExit();
                        return;
                    }

                    // For ids other than FileOpen and FileSaveAs, ShouldHandleFileOp decides
                    // whether the current file is one this add-in should handle and outputs it in
                    // wsFile4Op. When it returns false, Office keeps the command. For FileOpen and
                    // FileSaveAs the call is skipped by short-circuit evaluation, so wsFile4Op
                    // stays null.
                    if (string.Compare(id, "FileOpen", StringComparison.OrdinalIgnoreCase) != 0 &&
                        string.Compare(id, "FileSaveAs", StringComparison.OrdinalIgnoreCase) != 0 &&
                        !ShouldHandleFileOp(out wsFile4Op))
                    {
                        Log.TraceExit();
                        return;
                    }
                    bool bMyWSHandler = false;

                    // Passing false here, where OnAction passes true, selects a different lookup
                    // mode. An id with no command returns with Cancel still false, so Office
                    // handles it.
                    IWAddinBaseInterface3 commandToCheckBase = GetCommandByID(id, false);

                    if (commandToCheckBase == null)
                    {
                        Log.TraceExit();
                        return;
                    }

                    // SetBaseInterface takes the command by ref and may swap the object, so
                    // SetActiveFile must receive the reference it leaves behind.
                    commandToCheckBase.IsUIVisible = uiVisible;
                    SetBaseInterface(ref commandToCheckBase, true, false);
                    SetActiveFile(commandToCheckBase, wsFile4Op);

                    // From this point on the native command is suppressed. The only path that
                    // clears Cancel again is a Save As with no managed file further down.
                    Cancel = true;
                    if (string.Compare(id, "daldaTia.ConnectWRServer", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        commandToCheckBase.IsUIVisible = uiVisible;
                    }
                    if (string.Compare(id, "OnWSConnection", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        commandToCheckBase.IsUIVisible = false;
                    }

                    // The handler chain. Each Is* method returns true once the command implements
                    // its interface and has been processed, and the first true skips the rest. The
                    // order therefore decides which handler wins for a command that implements
                    // several interfaces. bMyWSHandler is set by any handler that takes ownership
                    // of the command.
                    bool bHandled = false;
                    if (!bHandled)
                    {
                        bHandled = IsWSOpenFiles(commandToCheckBase, null, ref op, ref wFiles4Op, ref tag4Op, ref bMyWSHandler, ref Cancel);
                    }
                    if (!bHandled)
                    {
                        bHandled = IsSavenSyncFile(commandToCheckBase, ref Cancel);
                    }
                    if (!bHandled)
                    {
                        bHandled = IsAddinSaveDocument(commandToCheckBase, null, ref bMyWSHandler, ref Cancel);
                    }
                    if (!bHandled)
                    {
                        bHandled = IsWSFilesHandler(commandToCheckBase, ref bMyWSHandler, ref Cancel);
                    }
                    if (!bHandled)
                    {
                        bHandled = IsWSFileHandler(commandToCheckBase, string.Empty, out _, ref bMyWSHandler);
                    }
                    if (!bHandled)
                    {
                        bHandled = IsWSInsertFooter(commandToCheckBase, ref bMyWSHandler, ref Cancel);
                    }

                    // For ids containing FileSaveAs, the patcher first checks whether saving is
                    // allowed and shows a message if it is not. A refusal returns with Cancel
                    // true, so nothing is saved. A null wsFile4Op clears Cancel instead, so
                    // Office's native Save As runs. That always happens for a plain FileSaveAs,
                    // because ShouldHandleFileOp was skipped for it.
                    if (!bHandled && !bMyWSHandler)
                    {
                        if (id.Contains("FileSaveAs"))
                        {
                            if (!BaseOfficeAppPatcher.IsSaveAllowed(Application, showMessage: true))
                            {
                                Log.TraceExit();
                                return;
                            }

                            if (wsFile4Op == null)
                            {
                                Cancel = false;
                                Log.TraceExit();
                                return;
                            }
                        }

                        HandleBaseInterface(commandToCheckBase, ref bMyWSHandler, ref Cancel);
                    }

                    // UpdateGlobalCache runs whether a chain handler or HandleBaseInterface
                    // processed the command.
                    UpdateGlobalCache(commandToCheckBase);

                    // The command UI is refreshed only when no add-in handler claimed ownership.
                    if (false == bMyWSHandler)
                    {
                        OnUpdateCommandUI?.Invoke(this, new EventArgs());
                    }
                }
                catch (COMException comException)
                {
                    // COM errors with this one error code are swallowed without logging or a
                    // message. Every other exception is published as critical and shown in an
                    // error box inside a theming scope.
                    if (comException.ErrorCode != -2146827284)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Critical, comException);
                        string strMessage = string.Format(LocalizableResources.ERROR_OFFICEACTION, id);
                        using (var scope = new EnableThemingInScope(true))
                        {
                            iwErrorBox.Show(strMessage, comException);
                        }
                    }
                }
                catch (Exception ex2)
                {
                    WProdCloudLog.PublishException(ExceptionType.Critical, ex2);
                    string strMessage = string.Format(LocalizableResources.ERROR_OFFICEACTION, id);
                    using (var scope = new EnableThemingInScope(true))
                    {
                        iwErrorBox.Show(strMessage, ex2);
                    }
                }
                finally
                {
                    // The file from ShouldHandleFileOp is disposed here on every path, including
                    // early returns and caught exceptions, when it is a WAddinFile.
                    if (fCalledFromOfficeEventHandler)
                        LeaveOfficeEventHandling();
                    (wsFile4Op as WAddinFile)?.Dispose();
                }
            }

            // The early returns inside the try log their own exit, so this line runs only after
            // the try completes normally or an exception has been caught.
            Log.TraceExit();
        }

        /// <summary>
        /// Convenience overload that forwards with an empty file id.
        /// </summary>
        public virtual void OnCommandAction(
            string rId,
            bool uiVisible,
            ref IWEnumAttemptFileOperation op,
            out IWAddinInterfaces.IWAddinFiles wFiles,
            out object tag4Op)
        {
            OnCommandAction(rId, string.Empty, uiVisible, ref op, out wFiles, out tag4Op);
        }

        /// <summary>
        /// OnAction takes a cancel flag by ref, but this entry point keeps it in a local, so
        /// callers never see a cancel result.
        /// </summary>
        public virtual void OnCommandAction(
            string rId, string fileID,
            bool uiVisible,
            ref IWEnumAttemptFileOperation op,
            out IWAddinInterfaces.IWAddinFiles wFiles,
            out object tag4Op)
        {
            bool fDummy = false;
            OnAction(rId, fileID, uiVisible, ref op, out wFiles, out tag4Op, ref fDummy);
        }

        /// <summary>
        /// Same forwarding as OnCommandAction with no file id. The cancel flag is discarded.
        /// </summary>
        public virtual void OnWorkSiteAction(
            string rId,
            bool isUIVisible,
            ref IWEnumAttemptFileOperation ops,
            out IWAddinInterfaces.IWAddinFiles wFiles,
            out object tag4Op)
        {
            bool fDummy = false;
            OnAction(rId, string.Empty, isUIVisible, ref ops, out wFiles, out tag4Op, ref fDummy);
        }

        /// <summary>
        /// Internal shortcut: runs a command id with an unknown operation and the UI visible, and
        /// discards every output.
        /// </summary>
        private void OnAction(string ID)
        {
            IWEnumAttemptFileOperation op = IWEnumAttemptFileOperation.iwAttemptOpsUnknown;
            bool bDummy = true;
            OnAction(ID, string.Empty, true, ref op, out _, out _, ref bDummy);
        }
        /// <summary>
        /// Main dispatcher for add-in command ids. Unlike OnMSOfficeAction, it applies no
        /// container, passive-mode or re-entrancy filtering. It clears handler state on the command
        /// first, handles server selection, and adds a fixed-format export step before the save. A
        /// file produced by IsWSFileHandler is returned to the caller through wFiles4Op.
        /// </summary>
        private void OnAction(
            string ID,
            string strExtraInfo,
            bool uiVisible,
            ref IWEnumAttemptFileOperation op,
            out IWAddinInterfaces.IWAddinFiles wFiles4Op,
            out object tag4Op, ref bool CancelDefault)
        {
            Log.TraceEnter();
            lock (_thisLock)
            {
                bool bMyWSHandler = false;
                wFiles4Op = null;
                tag4Op = null;

                bool calledFromOfficeEventHandler = false;
                try
                {
                    calledFromOfficeEventHandler = EnterOfficeEventHandling() > 0;
                    IWAddinBaseInterface3 commandToCheckBase = GetCommandByID(ID, true);
                    if (commandToCheckBase == null)
                    {
                        Log.TraceExit();
                        return;
                    }

                    commandToCheckBase.IsUIVisible = uiVisible;
                    SetBaseInterface(ref commandToCheckBase, true, false);

                    // These resets run before any handler reads the command, clearing the close,
                    // save, compare, file, files, footer and save-and-sync settings on the object
                    // just returned by the lookup.
                    ResetCloseFileProperties(ref commandToCheckBase);
                    ResetSaveFileProperties(ref commandToCheckBase);
                    ResetCompareFileProperties(ref commandToCheckBase);
                    ResetAddinFileHandler(ref commandToCheckBase);
                    ResetAddinFilesHandler(ref commandToCheckBase);
                    ResetFooterHandler(ref commandToCheckBase);
                    ResetAddinSavenSync(ref commandToCheckBase);

                    // The preferred server is recorded before a server-list command can pick a
                    // different server below.
                    _lastPreferredServer = ServerMgr.PreferredServer;
                    // Server-list ids end in a 1-based index. For example,
                    // "daldaTia.ConnectServerList2" gives index 2 and selects AllServers.Item(1).
                    // An index of 0, or one larger than the server count, leaves no server set. A
                    // suffix that cannot be converted to int throws, and the general catch below
                    // reports it.
                    if (ID.StartsWith("daldaTia.ConnectServerList"))
                    {
                        int index = (int)System.Convert.ChangeType(ID.Replace("daldaTia.ConnectServerList", ""), typeof(int));
                        if (index > 0)
                        {
                            commandToCheckBase.IsUIVisible = false;
                            IWRequestServer wsObj = commandToCheckBase as IWRequestServer;
                            if (wsObj != null && ServerMgr.AllServers != null && ServerMgr.AllServers.Count >= index)
                            {
                                // An unreachable server is rechecked before use. The chosen server
                                // is also placed in ContextItems under the
                                // selected-preferred-server key, so the command can read it there.
                                wsObj.daldaTiaServer = ServerMgr.AllServers.Item(index - 1);
                                if (!wsObj.daldaTiaServer.IsReachable)
                                { wsObj.daldaTiaServer.RecheckConnection(); }
                                commandToCheckBase.ContextItems.Add("daldaTia.Selected.PreferredServer", wsObj.daldaTiaServer);
                            }
                        }
                    }
                    else if (ID == "daldaTia.ConnectWRServer" )
                    {
                        IWRequestServer wsObj = commandToCheckBase as IWRequestServer;
                        if (wsObj != null)
                        {
                            wsObj.daldaTiaServer = null;
                        }
                    }

                    // Insert-field ids are handled before the chain. When HandleInsertField
                    // returns true, nothing else runs, not even UpdateGlobalCache or the UI
                    // refresh.
                    if (HandleInsertField(ID))
                    {
                        Log.TraceExit();
                        return;
                    }

                    bool bHandled = IsWSOpenFiles(commandToCheckBase, strExtraInfo, ref op, ref wFiles4Op, ref tag4Op, ref bMyWSHandler, ref CancelDefault);

                    IExportAsFixedFormatParams exportAsFixedFormatParameters = null;

                    if (!bHandled)
                    {
                        // bMyWSHandler is passed as this method's cancelled argument. A cancel
                        // during validation therefore also marks the command as owned, which skips
                        // HandleBaseInterface and the UI refresh. An affirmative dialog returns
                        // false together with export parameters, which flow into
                        // IsAddinSaveDocument just below.
                        bHandled = IsSaveAsFixedFormatDocument(commandToCheckBase, ref bMyWSHandler, out exportAsFixedFormatParameters);
                    }

                    if (!bHandled)
                    {
                        bHandled = IsSavenSyncFile(commandToCheckBase, ref CancelDefault);
                    }

                    if (!bHandled)
                    {
                        bHandled = IsAddinSaveDocument(commandToCheckBase, strExtraInfo, ref bMyWSHandler, ref CancelDefault, exportAsFixedFormatParameters);
                    }
                    if (!bHandled)
                    {
                        bHandled = IsWSFilesHandler(commandToCheckBase, ref bMyWSHandler, ref CancelDefault);
                    }
                    if (!bHandled)
                    {
                        // A file returned by the file handler is appended to wFiles4Op, which is
                        // created on demand. Every id except GetWDocumentFromPath also raises
                        // OnFileUpdated with the Office object found by the document's path.
                        bHandled = IsWSFileHandler(commandToCheckBase, strExtraInfo, out IWAddinFile wsFile4Op, ref bMyWSHandler);

                        if (bHandled && wsFile4Op != null)
                        {
                            if (wFiles4Op == null)
                            {
                                wFiles4Op = new WAddinFiles();
                            }
                            wFiles4Op.Add(wsFile4Op);

                            if (0 != string.Compare(ID, "GetWDocumentFromPath", StringComparison.OrdinalIgnoreCase))
                            {
                                var doc = wsFile4Op?.WDocument;
                                OnFileUpdated?.Invoke(this, new OfficeDocumentCallbackEventArgs(
                                    BaseOfficeAppPatcher.GetOfficeObjectByFileName(Application, doc?.FilePath),
                                    doc?.FilePath));
                            }

                            (wsFile4Op as IWAddinFileCache)?.Dispose();
                        }
                    }
                    if (!bHandled)
                    {
                        bHandled = IsWSInsertFooter(commandToCheckBase, ref bMyWSHandler, ref CancelDefault);
                    }

                    if (!bHandled && !bMyWSHandler)
                    {
                        HandleBaseInterface(commandToCheckBase, ref bMyWSHandler, ref CancelDefault);
                    }

                    UpdateGlobalCache(commandToCheckBase);

                    // GetWDocumentFromPath never triggers a UI refresh, even when no handler
                    // claimed it.
                    if (false == bMyWSHandler && 0 != string.Compare(ID, "GetWDocumentFromPath", StringComparison.OrdinalIgnoreCase))
                    {
                        OnUpdateCommandUI?.Invoke(this, new EventArgs());
                    }
                }
                catch (COMException comException)
                {
                    // Same reporting as in OnMSOfficeAction, but with the add-in action error
                    // text.
                    if (comException.ErrorCode != -2146827284)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Critical, comException);
                        string strMessage = string.Format(LocalizableResources.ERROR_WORKSITEACTION, ID);
                        using (var scope = new EnableThemingInScope(true))
                        {
                            iwErrorBox.Show(strMessage, comException);
                        }
                    }
                }
                catch (Exception ex2)
                {
                    WProdCloudLog.PublishException(ExceptionType.Critical, ex2);
                    string strMessage = string.Format(LocalizableResources.ERROR_WORKSITEACTION, ID);
                    using (var scope = new EnableThemingInScope(true))
                    {
                        iwErrorBox.Show(strMessage, ex2);
                    }
                }
                finally
                {
                    if (calledFromOfficeEventHandler)
                        LeaveOfficeEventHandling();
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Runs the GetWDocumentCaption command and returns its Description as the caption. The
        /// handler is looked up on the first call. If the lookup yields nothing usable as a file
        /// handler, the field stays null, an empty string is returned, and the lookup is retried on
        /// the next call. With checkActiveFile set and no open file, it returns empty before
        /// executing anything. On an exception it shows an error and returns the caption as it
        /// stood, normally empty. The finally block releases the cached Office document of the
        /// wrapper file.
        /// </summary>
        public virtual string GetFileCaption(string fileName, object oFile, bool checkActiveFile)
        {
            Log.TraceEnter();
            string caption = String.Empty;
            IWAddinFile wsFile = null;
            try
            {
                if (_wsFileCaptionHandler == null)
                {
                    IWAddinBaseInterface3 baseObj = GetCommandByID("GetWDocumentCaption", false);
                    SetBaseInterface(ref baseObj, true, false);
                    _wsFileCaptionHandler = baseObj as IWAddinFileHandler;
                }

                if (_wsFileCaptionHandler != null)
                {
                    if (checkActiveFile && OfficeApplication.GetFileCount(true) == 0)
                    {
                        Log.Debug("there is no opened document");
                        Log.TraceExit();
                        return String.Empty;
                    }

                    // The cached handler is passed through SetBaseInterface again on every call
                    // before ActiveFile is assigned.
                    IWAddinBaseInterface3 baseObj = _wsFileCaptionHandler;
                    SetBaseInterface(ref baseObj, true, false);
                    _wsFileCaptionHandler = baseObj as IWAddinFileHandler;

                    wsFile = GetOrAddWAddinFile(oFile, fileName);
                    _wsFileCaptionHandler.ActiveFile = wsFile;

                    object tag4Op = null;
                    IWEnumCallbackStatusType status = IWEnumCallbackStatusType.IW_CB_OK;

                    // The pre- and post-execute extensibility events fire around Execute only when
                    // g_objWSExtensibility exists. tag4Op and status are local and are not read
                    // afterwards.
                    if (g_objWSExtensibility != null)
                    {
                        g_objWSExtensibility.Fire_CommandPreExecute(_wsFileCaptionHandler, ref tag4Op, ref status);
                    }
                    _wsFileCaptionHandler.Execute();
                    if (g_objWSExtensibility != null)
                    {
                        g_objWSExtensibility.Fire_CommandPostExecuteSucceeded(_wsFileCaptionHandler, ref status);
                    }

                    caption = (_wsFileCaptionHandler.Description);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Critical, ex);
                string strMessage = string.Format(LocalizableResources.ERROR_DOCOPEN, fileName);
                using (var scope = new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(strMessage, ex);
                }
            }
            finally
            {
                (wsFile as IWAddinFileCache)?.DisposeCachedOfficeDocument();
            }

            Log.TraceExit(string.Format("return : {0}", caption));
            return caption;
        }
        /// <summary>
        /// Records a print through the WRecordFilePrint command and returns Execute's result. It
        /// returns 0 for a null file, when no handler is found, or when the patcher counts no
        /// documents, and -1 after an exception. Opened-only is false here, so documents that are
        /// not open also count towards the check.
        /// </summary>
        public virtual long FilePrintOut(IWAddinInterfaces.IWAddinFile wsFile, int printedPages)
        {
            Log.TraceEnter();
            if (wsFile == null)
            { return 0; }

            long result = 0;

            try
            {
                if (_filePrintHandler == null)
                {
                    IWAddinBaseInterface3 baseObj = GetCommandByID("WRecordFilePrint", false);
                    SetBaseInterface(ref baseObj, true, false);
                    _filePrintHandler = baseObj as IWAddinFileHandler;
                    if (_filePrintHandler == null)
                    {
                        Log.TraceExit(result.ToString());
                        return result;
                    }
                }

                if (BaseOfficeAppPatcher.GetDocumentCount(Application, openedOnly: false, showMessage: true) > 0)
                {
                    IWAddinBaseInterface3 baseObj = _filePrintHandler;
                    SetBaseInterface(ref baseObj, true, false);
                    _filePrintHandler = baseObj as IWAddinFileHandler;

                    // Each call adds the audit type (file print) and the printed page count to the
                    // handler's ContextItems before Execute.
                    _filePrintHandler.ActiveFile = wsFile;
                    _filePrintHandler.ContextItems.Add("daldaTia.AuditTrailType", IWDocumentHistoryType.IW_DH_FILE_PRINT);
                    _filePrintHandler.ContextItems.Add("daldaTia.AuditPrintedPages", printedPages);

                    result = _filePrintHandler.Execute();
                }
                Log.TraceExit(string.Format("filePrintHandler return : {0}", result));
                return result;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Critical, ex);
                string strMessage = string.Format(LocalizableResources.ERROR_FILEHANDLER, _filePrintHandler.Name);
                using (var scope = new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(strMessage, ex);
                }

                result = -1;
            }

            Log.TraceExit(result.ToString());
            return result;
        }
        /// <summary>
        /// Claims any command that implements IWAddinSavenSync and returns true even when the save
        /// produced no file. The save goes through _fileSaveManager. A returned file raises
        /// OnFileUpdated with its Office object and full name and is then disposed if it is a cache
        /// object.
        /// </summary>
        private bool IsSavenSyncFile(IWAddinInterfaces.IWAddinBaseInterface baseObject, ref bool cancelDefault)
        {
            bool bMyWSHandler = false;

            var commandToCheckDerived = baseObject as IWAddinInterfaces.IWAddinSavenSync;

            if (commandToCheckDerived == null)
            {
                return bMyWSHandler;
            }

            bMyWSHandler = true;

            IWAddinFile savedFile = _fileSaveManager.SavenSyncTodaldaTia(commandToCheckDerived, ref cancelDefault);
            if (savedFile != null)
            {
                OnFileUpdated?.Invoke(this, new OfficeDocumentCallbackEventArgs(savedFile.Object, savedFile.FullName));
            }
            (savedFile as IWAddinFileCache)?.Dispose();
            return bMyWSHandler;
        }

        /// <summary>
        /// Returns true only to stop the handler chain: after validation reports a cancel, or when
        /// the dialog result is a cancel. An affirmative result returns false and outputs its
        /// export parameters, so the chain carries on into the save. Any other command type returns
        /// false, and cancelled is still reset to false.
        /// </summary>
        private bool IsSaveAsFixedFormatDocument(
            IWAddinInterfaces.IWAddinBaseInterface commandToCheck,
            ref bool cancelled,
            out IExportAsFixedFormatParams exportAsFixedFormatParameters)
        {
            bool bResult = false;
            cancelled = false;
            FixedFormatDialogResult showFixedFormatDialogResult = null;
            exportAsFixedFormatParameters = null;

            if (commandToCheck is IWAddinInterfaces.IWAddinSaveAsFixedFormatDocument commandToCheckDerived)
            {
                IWAddinFile file = null;
                // Validation fills file and cancelled. When not cancelled, the file's own
                // DefaultDescription is used, falling back to the patcher's description of the
                // active document. The file is disposed afterwards on both branches.
                this.ValidateFilePreSave2OtherType(commandToCheck, ref file, ref cancelled);
                if (cancelled)
                {
                    bResult = true;
                }
                else
                {
                    string defaultDescription = file.DefaultDescription ?? BaseOfficeAppPatcher.GetActiveDocumentDefaultDescription(Application);
                    showFixedFormatDialogResult = commandToCheckDerived.ShowFixedFormatDialog(file, defaultDescription, file.Object);

                    if (showFixedFormatDialogResult is FixedFormatDialogCancelResult)
                    {
                        bResult = true;
                    }
                    else if (showFixedFormatDialogResult is FixedFormatDialogAffirmativeResult showFixedFormatDialogResultDerived)
                    {
                        exportAsFixedFormatParameters = showFixedFormatDialogResultDerived.ExportAsFixedFormatParameters;
                    }
                }

                { var disposable = file as IWAddinFileCache; disposable?.Dispose(); }
            }
            return bResult;
        }

        /// <summary>
        /// Claims any command that implements IWAddinSaveDocument and returns true for it.
        /// Backstage-view commands also receive _actionParams. Disposition: the export parameters'
        /// disposition wins when present. Otherwise the command's own is used, with
        /// IW_SD_UNSPECIFIED turned into IW_SD_CREATE_NEW. For example, no export parameters and
        /// UNSPECIFIED gives CREATE_NEW, while export parameters whose disposition is UNSPECIFIED
        /// keep UNSPECIFIED.
        /// </summary>
        private bool IsAddinSaveDocument(
            IWAddinInterfaces.IWAddinBaseInterface baseObject,
            string strExtraInfo,
            ref bool bCanceled,
            ref bool cancelDefault,
            IExportAsFixedFormatParams exportAsFixedFormatParameters = null)
        {
            bool bMyWSHandler = false;

            var commandToCheckDerived = baseObject as IWAddinInterfaces.IWAddinSaveDocument;

            if (commandToCheckDerived != null)
            {
                bMyWSHandler = true;
                var automationDerived = commandToCheckDerived as IWAddinInterfaces.IWAddinBackstageViewAction;
                if (automationDerived != null)
                { automationDerived.ActionParams = _actionParams; }

                IWEnumSaveDisposition fileSaveDisposition =
                    exportAsFixedFormatParameters?.SaveDisposition ??
                    commandToCheckDerived.FileSaveDisposition;

                if (exportAsFixedFormatParameters == null && fileSaveDisposition == IWEnumSaveDisposition.IW_SD_UNSPECIFIED)
                {
                    fileSaveDisposition = IWEnumSaveDisposition.IW_SD_CREATE_NEW;
                }

                SaveTodaldaTia(null, commandToCheckDerived, fileSaveDisposition,
                    commandToCheckDerived.IsUIVisible, strExtraInfo,
                    exportAsFixedFormatParameters,
                    ref cancelDefault, ref bCanceled);
            }
            return bMyWSHandler;
        }
        #endregion
    }   
}
