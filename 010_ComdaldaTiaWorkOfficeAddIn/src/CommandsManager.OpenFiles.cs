using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Windows.Forms;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using daldaTia.Common.Properties;
using daldaTia.Work.Integration.Objects;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwCommandUtilities;
using WOptionsManager = Com.daldaTia.iwCommandUtilities.WOptionsManager;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// Shared logic for handling deep operations for Word/Excel 
    /// </summary>
    public partial class CommandsManager : StandardOleMarshalObject, IDisposable, IWAddinCommon, IWTaskPanelActionHandler
    {
        /// <summary>
        /// Called when user invokes the work site open command.
        /// </summary>
        /// <param name="contextItems">List of context items passed by macro. Can be passed as null.</param>
        /// <param name="fileID">The file full name. It could be the target folder if workfolder is
        /// true.</param>
        /// <param name="uiVisible">true to show file dialog box; false not to show the file dialog box.</param>
        /// <param name="enumOpenType">The open type.</param>
        /// <param name="Cancel">true to cancel the execution; otherwise, false to allow execution.</param>
        /// <returns>The files to open.</returns>
        public IWAddinFiles OpenFromWorkSite(IWContextItems contextItems, string fileID, bool uiVisible,
            ref IWEnumAttemptFileOperation enumOpenType, ref bool Cancel)
        {
            var retVal = default(IWAddinFiles);
            var tag4Op = default(object);
            var cancelDefault = default(bool);
            if (contextItems != null)
                ContextItems.Append(contextItems);
            if (!string.IsNullOrEmpty(fileID))
            {
                // A value of 1 marks an existing file; anything else, such as a folder path, is
                // passed on as a raw string selection.
                if (FileUtil.FileExists(fileID) == FileUtil.FileExistResult.fileExisted) //a file
                {
                    var wdoc = GetWDocumentFromObject(null, fileID);
                    if (wdoc != null)
                        ContextItems.Add("daldaTia.SelectedWObject", wdoc);
                }
                else ContextItems.Add("daldaTia.SelectedWObject", fileID);
            }

            //update the interop commands of the documents
            if (enumOpenType != IWEnumAttemptFileOperation.AttemptFileOperationCheckOut2WriteRW)
            {
                var commandList = new ArrayList
                {
                    string.Format("{0}@{1}", enumOpenType.ToString(),
                        (int)enumOpenType)
                };
                ContextItems.Add("daldaTia.CommandList", commandList);
            }

            // The overload may change enumOpenType through ref, and the caller sees the final
            // value.
            OpenFromWorkSite(null, uiVisible, ref retVal, ref enumOpenType, ref tag4Op, ref Cancel, ref cancelDefault);
            // The selection is removed so it does not leak into the next command, while the other
            // context items are copied back to the caller's collection.
            ContextItems.RemoveByName("daldaTia.SelectedWObject");
            if (contextItems != null)
                contextItems.Append(ContextItems);
            return retVal;
        }

        /// <summary>
        /// Called when user invokes the work site open command.
        /// </summary>
        /// <param name="wsOpenFiles">The concerned command object.</param>
        /// <param name="uiVisible">If true forms are shown</param>
        /// <param name="wFilesToOpen">The list of files to open</param>
        /// <param name="enumOpenType">The open type (view, edit etc)</param>
        /// <param name="tag4Op">Extra information about the operation</param>
        /// <param name="Cancel">Indicates at the exit level whether the operation was cancelled (usually set to True
        /// when Cancel was clicked by user)</param>
        /// <param name="CancelDefault">Overrides default processing</param>
        protected virtual void OpenFromWorkSite(IWAddinOpenFiles wsOpenFiles, bool uiVisible,
            ref IWAddinFiles wFilesToOpen, ref IWEnumAttemptFileOperation enumOpenType,
            ref object tag4Op, ref bool Cancel, ref bool CancelDefault)
        {
            Log.TraceEnter(Debugger.WAddinOpen);
            wFilesToOpen = null;
            tag4Op = null;

            // When no command is passed in, the shared open command is fetched and its base
            // interface is set.
            if (wsOpenFiles is null)
            {
                IWAddinBaseInterface3 openCommand = GetCommandByID("daldaTia.WorkSiteOpen",
                    uiVisible) as IWAddinOpenFiles;
                SetBaseInterface(ref openCommand, true);
                wsOpenFiles = openCommand as IWAddinOpenFiles;
            }

            // Nothing is opened when Office runs embedded in another container. CancelDefault is
            // still false at this point, so default processing goes on.
            if (OfficeApplication.IsOperatingInsideOtherContainer())
            {
                Log.TraceExit(Debugger.WAddinOpen);
                return;
            }

            // Default processing is suppressed from here on. It is set back to false only when the
            // command is disabled.
            CancelDefault = true;
            var retStatus = IWEnumCallbackStatusType.CallbackStatus_Success;

            // Zero is treated as "not specified" and becomes the default check-out type. A given
            // type is passed to a hidden UI through the context instead.
            if (enumOpenType == IWEnumAttemptFileOperation.iwAttemptOpsUnknown)
                enumOpenType = IWEnumAttemptFileOperation.
                    AttemptFileOperationCheckOut2WriteRW;
            else
            {
                if (wsOpenFiles.IsUIVisible == false)
                    wsOpenFiles.ContextItems.Add("daldaTia.SelectedCommand", enumOpenType);
            }
            var iwEventArgs = null as object;
            try
            {
                if (!wsOpenFiles.Enabled)
                {
                    CancelDefault = false;
                    Log.TraceExit("File open canceled.", Debugger.WAddinOpen);
                    return;
                }
                g_objWSExtensibility?.Fire_CommandPreExecute(wsOpenFiles, ref iwEventArgs,
                    ref retStatus);
                if (retStatus == IWEnumCallbackStatusType.CallbackStatus_Cancel)
                {
                    Cancel = true;
                    Log.TraceExit(Debugger.WAddinOpen);
                    return;
                }

                wsOpenFiles.FileOpenType = enumOpenType;
                // This only removes a handler. The handler is never added in the code shown.
                wsOpenFiles.ExecuteFailed -= WsOpenFiles_ExecuteFailed;
                var lRet = wsOpenFiles.Execute();
                // The cache is refreshed after Execute whatever the result, including
                // cancellation.
                UpdateGlobalCache(wsOpenFiles);
                if (lRet == 1 || wsOpenFiles.CommandExecuteStatus ==
                IWCommandExecuteStatus.CommandExecute_EXECUTE_CANCELED)
                {
                    {
                        Cancel = true;
                        g_objWSExtensibility?.Fire_CommandPostOnCancel(wsOpenFiles);
                    }
                    Log.TraceExit(Debugger.WAddinOpen);
                    return;
                }
                enumOpenType = wsOpenFiles.FileOpenType;
                wFilesToOpen = wsOpenFiles.FilesToOpen as WAddinFiles;
                if (wFilesToOpen != null && wFilesToOpen.Count > 0)
                {
                    g_objWSExtensibility?.Fire_CommandPostExecuteSucceeded(wsOpenFiles,
                        ref retStatus);
                    if (retStatus == IWEnumCallbackStatusType.CallbackStatus_Cancel)
                        wFilesToOpen = null;
                }
                else
                {
                    // invoke build in open
                    var bOldInvokeBuildInOp = _bEnableInvokeBuildInOp;
                    _bEnableInvokeBuildInOp = true;
                    BaseOfficeAppPatcher.NativeFileOpen(Application, SysWorkFolder.DocumentRoot);
                    _bEnableInvokeBuildInOp = bOldInvokeBuildInOp;
                    Log.TraceExit(Debugger.WAddinOpen);
                    return;
                }
            }
            catch (Exception exc)
            {
                // This fires without a null check on g_objWSExtensibility, unlike the calls above.
                // On exceptions with no UI, nothing is shown and execution falls through to the
                // empty-file check.
                g_objWSExtensibility.Fire_CommandPostExecuteFailed(wsOpenFiles, exc, ref iwEventArgs,
                    ref retStatus);
                WProdCloudLog.PublishException(ExceptionType.CrashFailureRecoveryError, exc, string.Empty);
                if (uiVisible)
                {
                    var strErrorMessage = string.Format(LocalizableResources.ERROR_FILEHANDLER,
                        wsOpenFiles == null ? "wsOpenFiles" : wsOpenFiles.Name);
                    using (new EnableThemingInScope(true))
                    {
                        iwErrorBox.Show(strErrorMessage, exc, null, null, true);
                    }
                }
            }

            // An import produces no documents to open, so it stops here like a cancellation.
            if (Cancel || wFilesToOpen is null || wFilesToOpen.Count == 0
                || enumOpenType == IWEnumAttemptFileOperation.AttemptFileOperationImportFile)
            {
                Log.TraceExit("File open canceled.", Debugger.WAddinOpen);
                return;
            }

            // Link updates stay disabled for the whole batch and are restored after the loop. An
            // exception thrown from the loop would skip the restore.
            OfficeApplication.DisableUpdateLinksAtOpen();

            tag4Op = enumOpenType;
            var iOperationType = (IWEnumAttemptFileOperation)(tag4Op ??
                IWEnumAttemptFileOperation.AttemptFileOperationCheckOut2WriteRW);

            _openedFiles.Clear();
            // Print copies are not tracked as opened files.
            if (iOperationType != IWEnumAttemptFileOperation.AttemptFileOperationPrintCopy)
            {
                for (var i = 0; i < wFilesToOpen.Count; i++)
                {
                    Add2OpenedFiles(wFilesToOpen.ItemByIndex(i));
                }
            }
            for (var i = 0; i < wFilesToOpen.Count; i++)
            {
                var addinFile = wFilesToOpen.ItemByIndex(i);
                // A null entry ends the whole loop, not just that item, so any files after it are
                // not opened.
                if (addinFile is null)
                    break;

                // Native-app files and co-authored files are handed to their own commands and
                // never go through OpenFile, so they fire no EditProfile event here.
                if (OpenInNativeApp(addinFile, iOperationType)
                    || OpenCoauthored(addinFile))
                {
                    continue;
                }
                var bCancelOpen = false;
                OpenFile(addinFile, iOperationType, ref bCancelOpen);
                if (!bCancelOpen)
                    RaiseCommandFiredEvent(addinFile.WDocument, "daldaTia.EditProfile");
            }
            OfficeApplication.RestoreUpdateLinksAtOpen();
            Log.TraceExit(Debugger.WAddinOpen);
        }

        /// <summary>
        /// Called by infrastructure for opening new document, which is saved outside the work folder.
        /// </summary>
        /// <param name="wDoc">The document</param>
        /// <param name="op">The open type</param>
        /// <returns>Returns true if the document is handled by work extension</returns>
        public bool DownloadAndReopen(IWDocument wDoc, IWEnumAttemptFileOperation op)
        {
            Log.TraceEnter(Debugger.WAddinOpen);
            if (wDoc is null)
            {
                Log.TraceExit("Missing wDoc", Debugger.WAddinOpen);
                return false;
            }

            if (op == 0)
                op = IWEnumAttemptFileOperation.AttemptFileOperationCheckOut2WriteRW;

            var cmd = GetCommandByID("daldaTia.WorkSiteOpen");
            SetBaseInterface(ref cmd, true);
            if (!(cmd is IWAddinOpenFiles wsOpen))
            {
                Log.Error("Can't find IWAddinOpenFiles command.");

                Log.TraceExit(Debugger.WAddinOpen);
                return false;
            }
            wsOpen.IsUIVisible = false;

            // don't open download a new document, it should be moved to non-daldaTia folder.
            wDoc.FilePath = string.Empty;
            var wObjs = new WObjects();
            wObjs.AddItem(wDoc);

            wsOpen.ContextItems.Add("daldaTia.Open.SelectedDocuments", wObjs);

            // Call open command
            IWAddinFiles wFiles = null;
            var Cancel = false;
            var CancelDefault = false;
            object tag4Op = null;
            OpenFromWorkSite(wsOpen, true, ref wFiles, ref op, ref tag4Op, ref Cancel,
                ref CancelDefault);

            if (wFiles != null && wFiles.Count > 0)
            {
                var wFile = wFiles.ItemByIndex(0);
                // Only the first returned file gets its caption updated, using the original
                // document's profile.
                UpdateWindowCaption(wFile.Object, wFile.FullName, wDoc);
                Log.TraceExit(Debugger.WAddinOpen);
                return true;
            }
            Log.TraceExit(Debugger.WAddinOpen);
            return false;
        }

        /// <summary>
        /// Called when ExecuteFailed event is triggered, as the internal call used for DM fetching
        /// file can failed. However, this is not an error, since the api client may take over the
        /// task.
        /// Therefore, this method will prevent WSOpen from raising ExecuteFailed event.
        /// </summary>
        private void WsOpenFiles_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            var uiEventArgs = e.UI;
            var commandStatus = e.CommandCallbackStatus;

            // Failures are forwarded to the extension listeners under the sender's identity, and
            // the UI and status values are passed by ref.
            g_objWSExtensibility.Fire_CommandPostExecuteFailed(sender as IWCommand, e.Error,
                ref uiEventArgs, ref commandStatus);
        }

        /// <summary>
        /// Open a work file.
        /// They typically are in daldaTia Work Folders.
        /// </summary>
        /// <param name="wFilesToOpen">The file to open.</param>
        /// <param name="openType">The open type.</param>
        /// <param name="cancelOpen">Indicates whether it's cancelled.</param>
        private bool OpenFile(IWAddinFile wFilesToOpen, IWEnumAttemptFileOperation openType, ref bool cancelOpen)
        {
            if (wFilesToOpen is null)
                return false;
            var fileName = wFilesToOpen.FullName;

            cancelOpen = false;
            g_objWSExtensibility.Fire_DocumentBeforeOpen(fileName,
                g_objWSExtensibility.Options as WOptions, ContextItems,
                ref cancelOpen);
            if (cancelOpen)
            {
                return false;
            }

            // An open document with the same name is closed first without prompting, unless it is
            // visible, in which case the open is cancelled so that window stays as it is.
            var fileOpen = BaseOfficeAppPatcher.GetOfficeObjectByFileName(Application,
                fileName);
            if (fileOpen != null)
            {
                //close previous opened file with the same name
                var offDoc = WOfficeDocumentFactory.CreateOfficeDocument(fileOpen, Application);
                if (offDoc != null)
                {
                    if (offDoc.IsVisible)
                    {
                        cancelOpen = true;
                        return false;
                    }
                    offDoc.Close(true);
                }
            }
            var nRet = BaseOfficeAppPatcher.OpenDocument(Application, fileName, openType, ref cancelOpen);
            // On a cancelled or failed open, the fetched file is released so it does not stay
            // checked out or locked.
            if (cancelOpen || nRet == -1)
            {
                var commandStat = IWCommandExecuteStatus.CommandExecute_SUCCESS;
                _fileReleaseManager.ReleaseExistingFile(wFilesToOpen, wFilesToOpen.FullName, ref cancelOpen, ref commandStat, false);
                return false;
            }
            if (nRet != -1)
            {
                UpdateWindowCaption(wFilesToOpen.Object, fileName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the coauthored.
        /// </summary>
        /// <param name="addinFile">The addin file.</param>
        /// <returns>Returns true if the file is co-authored document one.</returns>
        private bool OpenCoauthored(IWAddinFile addinFile)
        {
            // A file that is not co-authored returns false before the command is fetched, so the
            // cast below only runs for co-authored files.
            if (!WCoauthoredDocument.IsCoauthoredDocument(addinFile.FullName))
            {
                return false;
            }

            var command = GetCommandByID("daldaTia.CoauthorOpen");
            SetBaseInterface(ref command, true);
            var coauthorOpenCommand = command as IWAddinFileHandler;
            coauthorOpenCommand.ActiveFile = addinFile;
            coauthorOpenCommand.Execute();
            UpdateGlobalCache(coauthorOpenCommand);

            return true;
        }

        /// <summary>
        /// Opens the non Office files. That typically is open in native app without WExtension support.
        /// </summary>
        /// <param name="addinFile">The file to open.</param>
        /// <param name="openType">Open type.</param>
        /// <returns>Returns true if the file is a native app document that cannot be opened by Word.</returns>
        private bool OpenInNativeApp(IWAddinFile addinFile, IWEnumAttemptFileOperation openType)
        {
            var isFileTypeSupported = false;

            // Files with no profile, and types the host application supports, stay with the normal
            // open path. Only unsupported types go to the native application.
            if (addinFile.WDocument is null
                || FileUtil.IsFileTypeSupported(_APPLICATION_NAME,
                    Path.GetExtension(addinFile.FullName), ref isFileTypeSupported))
            {
                return false;
            }

            return _miscUtils.IWLNRLOpenFile(addinFile, openType);
        }

        /// <summary>
        /// Gets the office object from added Word file.
        /// </summary>
        /// <param name="oFile">The added Word file.</param>
        /// <returns>Returns IWOfficeDocument or null.</returns>
        protected IWOfficeDocument GetOfficeDocFromAddInFile(IWAddinFile oFile)
        {
            // Null when the file does not carry the cache interface.
            return (oFile as IWAddinFileCache)?.CachedOfficeDocument;
        }

        /// <summary>
        /// Update Footer on Open
        /// </summary>
        /// <param name="objDocumentBeingOpened">The opened document</param>
        protected void UpdateFooterOnOpen(IWAddinFile objDocumentBeingOpened)
        {
            // Footer updates on open default to on when the option is missing.
            if (WOptionsManager.GetOptionValueAsBoolean(WServerMgr.Instance.Options,
                "footer", "UpdateOnOpen", true)
                && objDocumentBeingOpened != null)
            {
                var Document = objDocumentBeingOpened.WDocument;
                if (Document != null)
                    UpdateExistingFieldsInFooter(Document.FilePath, objDocumentBeingOpened, true);
            }
        }

        /// <summary>
        /// Handles the opened file.
        /// </summary>
        /// <param name="objDocumentBeingOpened">The object document being opened.</param>
        /// <param name="execStatus">The command execute status.</param>
        /// <param name="openType">The open type.</param>
        /// <param name="outFile">The converted working copy of objDocumentBeingOpened</param>
        /// <param name="wAddinDetectConflict">The detected drive conflict.</param>
        /// <param name="activeFileClosed">Indicates whether the active file was closed.</param>
        /// <returns>true if the opened file was handled by the open command; otherwise, false.</returns>
        [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope",
           Justification = "Dispose is performed")]
        public virtual bool HandleOpenedFile(IWAddinFile objDocumentBeingOpened,
            ref IWCommandExecuteStatus execStatus,
            IWEnumAttemptFileOperation openType,
            out IWAddinFile outFile, out IWAddinDetectConflictWithDrive wAddinDetectConflict,
            out bool activeFileClosed)
        {
            Log.TraceEnter(Debugger.WAddinOpen);
            outFile = null;
            wAddinDetectConflict = null;
            activeFileClosed = false;
            if (objDocumentBeingOpened is null || objDocumentBeingOpened.Object is null)
            {
                Log.TraceExit(Debugger.WAddinOpen);
                return false;
            }

            var strFilePath = objDocumentBeingOpened.FullName;

            // Despite its name, this flag starts as "should handle". On the early exit below it is
            // always false, so that path always returns false.
            var cancelRequested = ShouldHandleOpenedFile(objDocumentBeingOpened);
            if (!cancelRequested)
            {
                //The doc is not saved in work folder, or there is no extension added (dummy doc)
                if (objDocumentBeingOpened.WDocument != null)
                {
                    UpdateFooterOnOpen(objDocumentBeingOpened);
                    if (objDocumentBeingOpened.FileType == EnumFileType.EnumFileType_File)
                        outFile = objDocumentBeingOpened;
                }
                Log.TraceExit(Debugger.WAddinOpen);
                return cancelRequested;
            }

            // A drive conflict ends handling here. The out parameters carry the conflict and
            // whether the active file was closed back to the caller.
            if (DetectConflictWithDrive(objDocumentBeingOpened, openType,
                out wAddinDetectConflict, out activeFileClosed))
            {
                Log.TraceExit(Debugger.WAddinOpen);
                return false;
            }

            // Call open command
            var wDoc = objDocumentBeingOpened.WDocument;

            var cmd = GetCommandByID("daldaTia.WorkSiteOpen");
            SetBaseInterface(ref cmd, true);
            if (!(cmd is IWAddinOpenFiles wsOpen))
            {
                Log.Error("Can't find IWAddinOpenFiles command.");
                Log.TraceExit(Debugger.WAddinOpen);
                return false;
            }

            wsOpen.ContextItems.RemoveByName("daldaTia.SelectedWObjects");
            wsOpen.ContextItems.Add("daldaTia.SelectedWObject", wDoc);
            wsOpen.IsUIVisible = false;

            // A zero open type is resolved from the file's read-only state before the read-only
            // downgrade below, so a read-only file never opens for check-out.
            if (openType == IWEnumAttemptFileOperation.iwAttemptOpsUnknown && BaseOfficeAppPatcher.IsFileReadOnly(Application, strFilePath))
                openType = IWEnumAttemptFileOperation.AttemptFileOperationViewOrEditOnly;

            // if the document update DOCN or the doc is read-only, it will be opened in view mode.
            if (openType == IWEnumAttemptFileOperation.AttemptFileOperationCheckOut2WriteRW
                && objDocumentBeingOpened.ReadOnly)
                openType = IWEnumAttemptFileOperation.AttemptFileOperationViewOrEditOnly;

            wsOpen.ContextItems.Add("daldaTia.SelectedCommand", openType);
            wsOpen.ContextItems.Add("daldaTia.IsOpenedFile", true);

            if (openType == IWEnumAttemptFileOperation.AttemptFileOperationCheckOut2WriteRW
                || openType == IWEnumAttemptFileOperation.AttemptFileOperationViewOrEditOnly)
            {
                var ctx = WDocProfileManager.GetDocumentInteropContext(wDoc, true);
                if (ctx != null && ctx.OpenThisVersion)
                {
                    Log.Debug("open selected version only");
                    // This key may be added again by the visibility check below when Word is
                    // hidden.
                    wsOpen.ContextItems.Add("daldaTia.NoVersionPrompts", true);
                }
            }

            // Do not prompt for versions, if Word is not visible.
            if (!BaseOfficeAppPatcher.IsApplicationVisible(Application))
                wsOpen.ContextItems.Add("daldaTia.NoVersionPrompts", true);

            // Zero from Execute is treated as success. Only then can FilesToOpen replace the
            // document being opened.
            if (wsOpen.Execute() == 0)
            {
                cancelRequested = true;
                var filesToOpen = wsOpen.FilesToOpen as WAddinFiles;
                // Only a single result is handled. With zero or several files, outFile keeps the
                // null it was given at entry.
                if (filesToOpen != null && filesToOpen.Count == 1)
                {
                    var iwEventArgs = IWEnumCallbackStatusType.CallbackStatus_Success;
                    this.g_objWSExtensibility?.Fire_CommandPostExecuteSucceeded(wsOpen, ref iwEventArgs);

                    outFile = filesToOpen.ItemByIndex(0);
                    // A different path means the server returned another file, such as a converted
                    // or read-only copy, which must be opened in its place.
                    if (outFile != null
                        && String.Compare(strFilePath, outFile.FullName,
                        StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        // file has been converted to native format, or doc is read-only
                        Log.Debug(string.Format("There is one FilesToOpen: {0} : FileOp: {1}.", outFile.FullName, openType));
                        // When the copy belongs to a native app, this method returns false after
                        // cleaning up only three context keys. The full cleanup at the end is
                        // skipped.
                        if (this.OpenInNativeApp(outFile, openType))
                        {
                            // close current workfile extension instance, since we opened native document
                            execStatus = wsOpen.CommandExecuteStatus;
                            wsOpen.ContextItems.RemoveByName("daldaTia.SelectedWObject");
                            wsOpen.ContextItems.RemoveByName("daldaTia.SelectedWObjects");
                            wsOpen.ContextItems.RemoveByName("daldaTia.SelectedCommand");
                            RaiseCommandFiredEvent(wDoc, "daldaTia.EditProfile");
                            // Abort the current open session
                            UpdateGlobalCache(wsOpen);
                            Log.TraceExit(Debugger.WAddinOpen);
                            return false;
                        }

                        // open a read-only or converted document
                        var cancelOpen = false;
                        if (OpenFile(outFile, openType, ref cancelOpen))
                            outFile.FileType = objDocumentBeingOpened.FileType;
                    }
                    // The server copy may come back with an unknown type, so it takes the type of
                    // the document it replaces.
                    if (null != outFile && outFile.FileType == EnumFileType.EnumFileType_Unknown)
                        outFile.FileType = objDocumentBeingOpened.FileType;

                    // we don't need to color since we already opened the correct document
                    if (null != outFile)
                        UpdateWindowCaption(outFile.Object, outFile.FullName, outFile.WDocument);
                }
            }
            else
                UpdateWindowCaption(null, wDoc.FilePath, wDoc);

            // Each entry is closed and opened again through a nested OpenFromWorkSite that reuses
            // this same wsOpen and its context items.
            var reopenFiles = wsOpen.FilesToReopen;
            if (reopenFiles != null)
            {
                Log.Debug(string.Format("There is one FilesToOpen: {0} : FileOp: {1}.", reopenFiles.Count, openType));

                foreach (IWDocument docToBeReopened in reopenFiles)
                {
                    execStatus = IWCommandExecuteStatus.CommandExecute_SUCCESS;
                    var reopenFile = objDocumentBeingOpened;
                    // Only the document being opened is matched by path. Any other entry gets its
                    // own add-in file, whose cached Office document is disposed at the end of the
                    // loop.
                    if (string.Compare(docToBeReopened.FilePath, strFilePath,StringComparison.OrdinalIgnoreCase) != 0)
                        reopenFile = GetOrAddWAddinFile(null, docToBeReopened.FilePath); //UI object may be null.

                    // strFilePath follows the last reopened document, so later comparisons in the
                    // loop run against that path instead of the original one.
                    strFilePath = docToBeReopened.FilePath;
                    var bIsActive = false;
                    // if strFilePath is opened in Word, after close, Word will reopen again.
                    if (HandleFileClose(reopenFile.Object, docToBeReopened.FilePath,
                        ref bIsActive, ref execStatus) && !bIsActive)
                    {
                        RemoveCachedFile(reopenFile);
                        OfficeApplication.CloseFile(reopenFile.FullName);
                        // will reopen doc
                        docToBeReopened.FilePath = string.Empty; // DM API will set file path.
                        var wObjs = new WObjects();
                        wObjs.AddItem(docToBeReopened);
                        wsOpen.ContextItems.Add("daldaTia.Open.SelectedDocuments", wObjs);

                        IWAddinFiles wFiles = null;
                        var Cancel = false;
                        var CancelDefault = false;
                        object tag4Op = null;
                        // will reopen doc
                        OpenFromWorkSite(wsOpen, true, ref wFiles, ref openType, ref tag4Op,
                            ref Cancel, ref CancelDefault);
                    }

                    if (reopenFile != objDocumentBeingOpened)
                        (reopenFile as IWAddinFileCache)?.DisposeCachedOfficeDocument();
                }
            }
            // Since "WSOpen" is created newly in this method, we supposed to remove the three temporary
            // context items or it will cause more than one against-location message.
            execStatus = wsOpen.CommandExecuteStatus;
            // wsOpen is shared through GetCommandByID, so every key added above or by nested opens
            // is removed before returning to keep later opens from seeing stale selections.
            wsOpen.ContextItems.RemoveByName("daldaTia.SelectedWObject");
            wsOpen.ContextItems.RemoveByName("daldaTia.SelectedWObjects");
            wsOpen.ContextItems.RemoveByName("daldaTia.SelectedCommand");
            wsOpen.ContextItems.RemoveByName("daldaTia.IsOpenedFile");
            wsOpen.ContextItems.RemoveByName("daldaTia.NoVersionPrompts");
            wsOpen.ContextItems.RemoveByName("daldaTia.Open.DriveFiles");
            wsOpen.ContextItems.RemoveByName("daldaTia.Open.Files2CloseAndReopen");
            wsOpen.ContextItems.RemoveByName("daldaTia.LastOpenedIntegratedFile");
            wsOpen.ContextItems.RemoveByName("daldaTia.Open.SelectedDocuments");

            UpdateFooterOnOpen(outFile);
            RaiseCommandFiredEvent(wDoc, "daldaTia.EditProfile");
            UpdateGlobalCache(wsOpen);
            Log.TraceExit(Debugger.WAddinOpen);
            return cancelRequested;
        }
        private bool ShouldHandleOpenedFile(IWAddinFile objDocumentBeingOpened)
        {
            if (objDocumentBeingOpened is null
                || OpenedFileExisted(objDocumentBeingOpened))
            {
                return false;
            }

            Log.TraceEnter(Debugger.WAddinOpen);
            var wdoc = objDocumentBeingOpened.WDocument;
            if (wdoc is null)
            {
                Log.TraceExit(objDocumentBeingOpened.FullName + " is not wdocument. ",
                    Debugger.WAddinOpen);
                return false;
            }
            if (objDocumentBeingOpened.FileType != EnumFileType.EnumFileType_File)
            {
                Log.TraceExit(string.Format("{0} is in {1} mode. ", objDocumentBeingOpened.FullName, objDocumentBeingOpened.FileType),
                    Debugger.WAddinOpen);
                return false;
            }

            var cancelRequested = IsFileHandledRecently(objDocumentBeingOpened);
            // A recently handled document still gets its caption updated here even though the open
            // is skipped.
            if (cancelRequested) //Dummy wdoc; need to return cancelRequested.
                UpdateWindowCaption(null, wdoc.FilePath, wdoc);
            Log.TraceExit(string.Format("ShouldHandle {0} returns {1}", objDocumentBeingOpened.FullName, !cancelRequested), Debugger.WAddinOpen);
            // Inverted on return: true means the caller should run the open command, false means
            // the file was already handled or is not a plain work file.
            return !cancelRequested;
        }

        /// <summary>
        /// Check whether the doc has been handled (Checked out/Check in) recently.
        /// It happens when someone try to open a WF doc in FW and FWR(in non daldaTia),
        /// both extension will be invoked at the same time, without knowing another extension
        /// also opening the same doc.
        /// </summary>
        /// <param name="objDocumentBeingOpened">The document being opened.</param>
        /// <returns>Returns true if the document has been handled recently.</returns>
        private bool IsFileHandledRecently(IWAddinFile objDocumentBeingOpened)
        {
            if (objDocumentBeingOpened is null)
                return false;

            var doc = objDocumentBeingOpened.WDocument;
            if (doc is null)
                return false;

            //Note: Assume objDocumentBeingOpened is WSdoc, otherwise it won't call this method.
            var ctx = WDocProfileManager.GetDocumentInteropContext(doc, false);
            if (ctx is null)
                return false;

            // The context is removed before the expiry check, so one context can mark at most one
            // open as recently handled; the next call for the same document finds no context and
            // returns false.
            WDocProfileManager.RemoveRequestProfileCtx(doc, ctx);

            // Negative while the context has not yet expired, e.g. 3 seconds before expiry this is
            // -3. Any positive value means the context is stale and the open proceeds normally.
            var secondsUnderExpiry = (DateTime.Now - ctx.ContextExpiry).TotalSeconds;

            Log.Debug(string.Format("Expiry time is {0}, and differnce before the expiry time is {1}.", ctx.ContextExpiry, secondsUnderExpiry));

            if (secondsUnderExpiry > 0)
                return false;

            //At this point, the process is handling another doc.
            //The pending open actions should be discarded.
            if (objDocumentBeingOpened.Object != null)
            {
                // This cast assumes the file carries the cache interface. A file without it would
                // throw here.
                var offDoc = (objDocumentBeingOpened as IWAddinFileCache).CachedOfficeDocument;
                if (offDoc != null)
                {
                    var hwnd = offDoc.ActiveWindowHwnd;
                    // Only a positive handle is brought forward, so the user sees the document
                    // that is already being handled.
                    if (hwnd > 0)
                        IWorkNativeMethods.SetForegroundWindow(new IntPtr(hwnd));
                }
            }
            Log.Info("Skip retrieving " + doc.FilePath + "'s profile again. ");
            return true;
        }
        public void RaiseCommandFiredEvent(IWDocument wDocOpened, string cmdID = "daldaTia.EditProfile")
        {
            // The event fires only for documents that still lack required profile fields.
            if (wDocOpened != null && wDocOpened.MissedRequiredFields)
                OnCommandFired?.Invoke(this, new CommandIDArgs(cmdID));
        }
    }
}
