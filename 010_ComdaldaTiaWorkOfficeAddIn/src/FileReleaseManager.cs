/*
 * Closes, unlocks or finishes server-managed documents for an Office host by driving the
 * "OnCloseDocument" command that the command manager supplies. Each public method gets the
 * command, removes the save-disposition and save-as context entries, sets the file and options,
 * runs it, then takes the file off the timer-monitored list and passes the command to
 * UpdateGlobalCache. ReleaseExistingFile can instead defer the work by adding a file that is still
 * open to the monitor-close list, and after a close it may move the closed copy to the document's
 * computed local path. UnlockFile asks for check-in and release, and HandleFilePostAppExit asks
 * for a save that tries to discard the checkout.
 */
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// This class is to handle logic when release an existing file
    /// </summary>
    internal class FileReleaseManager
    {
        /// <summary>
        /// common manager
        /// </summary>
        readonly CommandsManager _cmdMgr;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cmdMgr"></param>
        public FileReleaseManager(CommandsManager cmdMgr)
        {
            // ReleaseExistingFile and UnlockFile return early when this is null;
            // HandleFilePostAppExit uses it directly.
            _cmdMgr = cmdMgr;
        }

        /// <summary>
        /// This routine encapsulates logic about releasing an existing file. Be notice: It would release the same file.
        /// </summary>
        /// <param name="wCurrentFile">the file to be released</param>
        /// <param name="strDocumentBeingClosed">the file saved as name</param>
        /// <param name="Cancel">not changed by this routine</param>
        /// <param name="ExecStatus">command execute status</param>
        /// <param name="ignoreInUsedFile">don't set monitoring as true if the file is in-used</param>
        /// <returns></returns>
        public bool ReleaseExistingFile(IWAddinFile wCurrentFile, string strDocumentBeingClosed, ref bool Cancel, ref IWCommandExecuteStatus ExecStatus, bool ignoreInUsedFile = false)
        {
            Log.TraceEnter();

            // These early exits return true without running the close command, so the file counts
            // as needing no release.
            if (_cmdMgr == null || wCurrentFile == null || string.IsNullOrWhiteSpace(strDocumentBeingClosed))
            {
                Log.TraceExit("Missing file object.");
                return true;
            }

            if (string.IsNullOrEmpty(wCurrentFile.FullName))
            {
                Log.TraceExit("File name is missing.");
                return true;
            }

            // A file without a server document goes on only when its full name equals its plain
            // name; one whose full name differs is treated as a local file.
            if (wCurrentFile.WDocument == null && wCurrentFile.FullName != wCurrentFile.Name)
            {
                Log.TraceExit("Not need to release local file " + wCurrentFile.FullName + ".");
                return true;
            }

            // Here an unreachable server still returns true, while UnlockFile returns false in the
            // same case.
            if (!_cmdMgr.IsServerReachableByFile(wCurrentFile))
            {
                Log.TraceExit("Server is not reachable!");
                return true;
            }

            Log.Debug("document: " + wCurrentFile.FullName + " is being closed: " + strDocumentBeingClosed);

            // A non-virtual, writable server document that is in use or still open in the host
            // application is not closed now. It is added to the monitor-close list and the method
            // returns true, and ignoreInUsedFile turns this deferral off.
            if (wCurrentFile.WDocument != null && !wCurrentFile.WDocument.IsVirtual &&
                !wCurrentFile.ReadOnly &&
                !ignoreInUsedFile &&
                (FileUtil.IsInUse(wCurrentFile.FullName) || BaseOfficeAppPatcher.GetOfficeObjectByFileName(_cmdMgr.Application, wCurrentFile.FullName) != null))
            {
                _cmdMgr.MonitorFiles2Close(wCurrentFile);
                Log.TraceExit("Added " + wCurrentFile.FullName + " to monitor close list.");
                return true;
            }

            // The stopwatch times only the command path, for the completion log messages.
            Stopwatch sw = new Stopwatch();
            sw.Start();

            bool bOK = true;

            // Closedocument command
            IWAddinBaseInterface3 baseInterface = _cmdMgr.GetCommandByID("OnCloseDocument");
            _cmdMgr.SetBaseInterface(ref baseInterface);
            // The base interface is prepared and the close-file properties are reset before the
            // cast below, so fields set by an earlier close are cleared first.
            _cmdMgr.ResetCloseFileProperties(ref baseInterface);
            IWAddinCloseFile closeFileCommand = baseInterface as IWAddinCloseFile;
            if (closeFileCommand == null)
            {
                // A command without the close-file interface is a hard error, not a soft false.
                throw new MissingMethodException("IWAddinCloseFile");
            }
            // These context entries are removed so that a save disposition or save-as option left
            // on the command is not applied to this close.
            closeFileCommand.ContextItems.RemoveByName("daldaTia.Save.SaveDisposition");
            closeFileCommand.ContextItems.RemoveByName("daldaTia.Save.SaveAsOption");
            closeFileCommand.ActiveFile = wCurrentFile;
            closeFileCommand.FileName = strDocumentBeingClosed;
            long errNum = closeFileCommand.Execute();
            // ExecStatus is copied out before the error check, so the caller gets the command
            // status even when the method returns false.
            ExecStatus = closeFileCommand.CommandExecuteStatus;
            if (errNum != 0)
            {
                sw.Stop();

                // On failure the command is still cached, but the file stays in timer monitoring
                // and ActiveFile is not cleared.
                _cmdMgr.UpdateGlobalCache(closeFileCommand);
                Log.Warn("Unable to releaase file " + wCurrentFile.FullName + ".");
                Log.TraceExit(string.Format(@"Unable to release '{0}', completed in {1} ms.",
                    wCurrentFile.FullName,
                    sw.ElapsedMilliseconds));

                return false;
            }

            // With a server document returned, a checkout by the current user leads to close
            // monitoring. Any other case where the document is not checked out, has no checkout
            // path, has a read-only active file, or has no in_use_by or one that differs from the
            // login ID (ignoring case) leads to the relocation check.
            if (closeFileCommand.ReturnWDocument != null && closeFileCommand.ReturnWDocument.WDocument != null)
            {
                if (closeFileCommand.ReturnWDocument.WDocument.IsCheckedOut && closeFileCommand.ReturnWDocument.WDocument.IsDocumentCheckedOutByMe)
                {
                    _cmdMgr.MonitorFiles2Close(closeFileCommand.ReturnWDocument);
                }
                else if (!closeFileCommand.ReturnWDocument.WDocument.IsCheckedOut || String.IsNullOrEmpty(closeFileCommand.ReturnWDocument.WDocument.checkout_path) ||
                    closeFileCommand.ActiveFile.ReadOnly || String.IsNullOrEmpty(closeFileCommand.ReturnWDocument.WDocument.in_use_by) ||
                    String.Compare(closeFileCommand.ReturnWDocument.WDocument.in_use_by, closeFileCommand.ReturnWDocument.WDocument.Server?.LoginUserID, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    // This is the path where the document should live locally; the closed copy is
                    // moved there only under the conditions that follow.
                    string localPath = WDocumentManager.GetDocumentFullPath(closeFileCommand.ReturnWDocument.WDocument, _cmdMgr.WOptions, false, false);
                    // The move needs all of these: nothing exists at localPath, the two paths
                    // differ ignoring case, and the closed file is neither in use nor open in the
                    // host. For example, a closed C:\Temp\a.docx with no C:\Docs\a.docx present is
                    // moved to C:\Docs\a.docx.
                    if (FileUtil.FileExists(localPath) != FileUtil.FileExistResult.fileExisted && String.Compare(localPath, strDocumentBeingClosed, StringComparison.OrdinalIgnoreCase) != 0 &&
                        !FileUtil.IsInUse(strDocumentBeingClosed) &&
                        BaseOfficeAppPatcher.GetOfficeObjectByFileName(_cmdMgr.Application, strDocumentBeingClosed) == null)
                    {
                        //For WPS, the file attribute is set to ReadOnly but we (DaldaTia) are not checked out file, need to save file back to server.
                        FileAttributes fa = File.GetAttributes(strDocumentBeingClosed);
                        File.SetAttributes(strDocumentBeingClosed, FileAttributes.Normal);// Ensure the source file is writable.
                        // The original attributes were saved into fa before they were cleared, so
                        // they can be put back on the moved file at localPath.
                        File.Move(strDocumentBeingClosed, localPath);

                        // The document's FilePath and profile are updated to the new location
                        // before its attributes are restored.
                        closeFileCommand.ReturnWDocument.WDocument.FilePath = localPath;
                        WDocProfileManager.WriteDocumentProfile(closeFileCommand.ReturnWDocument.WDocument, localPath);

                        File.SetAttributes(localPath, fa);// restore file attribute

                        // Clean up MRU
                        if (_cmdMgr.OfficeApplication != null)
                        {
                            // The old path is removed from the recently-used list, through the
                            // Office application wrapper when there is one and otherwise through
                            // the patcher with the raw application.
                            _cmdMgr.OfficeApplication.RemoveFromFileMRU(strDocumentBeingClosed, false);
                        }
                        else
                        {
                            BaseOfficeAppPatcher.RemoveFromFileMRU(_cmdMgr.Application, strDocumentBeingClosed);
                        }
                    }
                }
            }
            else if (wCurrentFile.WDocument == null) // File was not from daldaTia Server
                bOK = true;
            else if (!wCurrentFile.WDocument.IsCheckedOut ||
                string.IsNullOrEmpty(wCurrentFile.WDocument.checkout_location) ||
                string.IsNullOrEmpty(wCurrentFile.WDocument.checkout_path) ||
                string.IsNullOrEmpty(wCurrentFile.WDocument.FilePath) ||
                FileUtil.FileExists(wCurrentFile.WDocument.FilePath) != FileUtil.FileExistResult.fileExisted ||
                FileUtil.IsReadOnly(wCurrentFile.WDocument.FilePath)) // document can NOT be checkin
            {
                // The document cannot be checked in: it is not checked out, a checkout location,
                // checkout path or file path is missing, or the file is absent or read-only. An
                // error status is lowered to none so that this is not reported as a failure.
                bOK = true;
                if (ExecStatus == IWCommandExecuteStatus.iwCommandError)
                    ExecStatus = IWCommandExecuteStatus.iwCommandNone;
            }
            else
            {
                // A document marked in use by another login ends with true and shows no message.
                var server = wCurrentFile.WDocument.Server;
                if (server != null && !string.Equals(wCurrentFile.WDocument.in_use_by, server.LoginUserID, StringComparison.OrdinalIgnoreCase))
                    bOK = true;
                else if (server != null)
                {
                    // A checkout to a different location also ends quietly.
                    if (!wCurrentFile.WDocument.IsCheckedout2CurrentLocation)
                        bOK = true;
                    else
                    {
                        // bOK is set true on every branch, so once the command succeeds this
                        // method returns true. In this last case the user is warned with a message
                        // box unless the "daldaTia.UnitTest" context item is present.
                        bOK = true;
                        //no UI in UnitTest
                        if (closeFileCommand.ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                        {
                            // The message text depends on whether the server is reachable at this
                            // moment.
                            if (server.IsReachable)
                                iwMessageBox.Show(
                                    string.Format(LocalizableResources.FILECLOSE_CANNOT_CHECKIN, wCurrentFile.WDocument.FilePath),
                                   LocalizableResources._DALDATIA_NORMAL,
                                   MessageBoxButtons.OK,
                                   MessageBoxIcon.Warning);
                            else
                                iwMessageBox.Show(
                                    string.Format(LocalizableResources.FILECLOSE_NO_CONNECTION, wCurrentFile.WDocument.FilePath),
                                   LocalizableResources._DALDATIA_NORMAL,
                                   MessageBoxButtons.OK,
                                   MessageBoxIcon.Warning);
                        }
                    }
                }
            }
            // This runs only on the success path, after any relocation, so the released file is no
            // longer timer-monitored.
            _cmdMgr.RemoveTimerMonitoredFile(wCurrentFile);
            sw.Stop();
            Log.Debug(string.Format("Attempt to release existing file '{0}' completed in {1} ms.",
                                    wCurrentFile != null ? wCurrentFile.FullName : null,
                                    sw.ElapsedMilliseconds));

            //Set ActiveFile to NULL, notify application to close file
            closeFileCommand.ActiveFile = null;
            // The command is cached after ActiveFile is cleared, so the cached state no longer
            // refers to this file.
            _cmdMgr.UpdateGlobalCache(closeFileCommand);

            // The WBS view check is made with true after every successful release.
            _cmdMgr.Check4UpdateWBSView(true);
            Log.TraceExit($@"return: {bOK}");
            return bOK;
        }

        /// <summary>
        /// This routine encapsulates logic about unlocking a file. Be notice: It would release the same file.
        /// </summary>
        /// <param name="wCurrentFile">the file to be unlocked</param>
        /// <returns></returns>
        /// <remarks>if this routine is called in VSTO, we should call it before calling Application.ActiveWindow.Close routine</remarks>
        public bool UnlockFile(IWAddinFile wCurrentFile)
        {
            Log.TraceEnter();

            // The guards match ReleaseExistingFile, but there is no in-use deferral here.
            if (_cmdMgr == null || wCurrentFile == null)
            {
                Log.TraceExit("Missing file object.");
                return true;
            }

            if (string.IsNullOrEmpty(wCurrentFile.FullName))
            {
                Log.TraceExit("File name is missing.");
                return true;
            }

            if (wCurrentFile.WDocument == null && wCurrentFile.FullName != wCurrentFile.Name)
            {
                Log.TraceExit("Not need to release local file " + wCurrentFile.FullName + ".");
                return true;
            }

            if (!_cmdMgr.IsServerReachableByFile(wCurrentFile))
            {
                Log.TraceExit("Server is not reachable!");
                // Unlike ReleaseExistingFile, an unreachable server counts as a failure here.
                return false;
            }

            bool bOK = false;
            // Closedocument command
            IWAddinBaseInterface3 baseInterface = _cmdMgr.GetCommandByID("OnCloseDocument");
            _cmdMgr.SetBaseInterface(ref baseInterface);

            IWAddinCloseFile closeFileCommand = baseInterface as IWAddinCloseFile;
            if (closeFileCommand == null)
            {
                throw new MissingMethodException("IWAddinCloseFile");
            }

            closeFileCommand.ContextItems.RemoveByName("daldaTia.Save.SaveDisposition");
            closeFileCommand.ContextItems.RemoveByName("daldaTia.Save.SaveAsOption");
            // lock means another user has opened it for editing, release the file, not close/kill the document.
            // in order to just checkin & release the file and leave the document.
            closeFileCommand.ContextItems.Add("daldaTia.IgnoreInUseFile", true);
            // The application object and name, plus a check-in-and-release disposition, are set so
            // that the command checks the file in instead of just closing it.
            closeFileCommand.ApplicationObject = _cmdMgr.Application;
            closeFileCommand.ApplicationName = _cmdMgr.ApplicationName;
            closeFileCommand.FileSaveDisposition = IWEnumSaveDisposition.iwSaveAndCheckinAndRelease;
            closeFileCommand.ActiveFile = wCurrentFile;
            closeFileCommand.FileName = wCurrentFile.FullName;
            // Failure means either a nonzero return or an error status, a stricter test than
            // ReleaseExistingFile, which looks only at the return value.
            if (closeFileCommand.Execute() != 0 || closeFileCommand.CommandExecuteStatus == IWCommandExecuteStatus.iwCommandError)
            {
                _cmdMgr.UpdateGlobalCache(closeFileCommand);
                Log.Warn("Unable to releaase file " + wCurrentFile.FullName + ".");
                Log.TraceExit();
                return false;
            }

            bOK = true;
            // Once the file is checked in, the local copy is made read-only so it cannot be edited
            // without a new checkout. The check skips a result with no server document.
            if (closeFileCommand.ReturnWDocument != null &&
                closeFileCommand.ReturnWDocument.WDocument != null &&
                !closeFileCommand.ReturnWDocument.WDocument.IsCheckedOut &&
                FileUtil.FileExists(closeFileCommand.ReturnWDocument.WDocument.FilePath) == FileUtil.FileExistResult.fileExisted)
            {
                FileUtil.ChangeFileAttribute(closeFileCommand.ReturnWDocument.WDocument.FilePath, FileAttributes.ReadOnly);
            }

            // Unlike ReleaseExistingFile, ActiveFile is left set on the command when it is cached.
            _cmdMgr.RemoveTimerMonitoredFile(wCurrentFile);
            _cmdMgr.UpdateGlobalCache(closeFileCommand);
            Log.TraceExit($@"return: {bOK}");
            return bOK;
        }

        /// <summary>
        /// No guards run here, so the command manager and wFile must both be non-null, because
        /// wFile.FullName is read.
        /// </summary>
        public void HandleFilePostAppExit(IWAddinFile wFile)
        {
            Log.TraceEnter();

            // Close document command
            IWAddinBaseInterface3 baseInterface = _cmdMgr.GetCommandByID("OnCloseDocument");
            _cmdMgr.SetBaseInterface(ref baseInterface);

            IWAddinCloseFile closeFileCommand = baseInterface as IWAddinCloseFile;
            if (closeFileCommand == null)
            {
                throw new MissingMethodException("IWAddinCloseFile");
            }

            closeFileCommand.ContextItems.RemoveByName("daldaTia.Save.SaveDisposition");
            closeFileCommand.ContextItems.RemoveByName("daldaTia.Save.SaveAsOption");
            closeFileCommand.ContextItems.Add("daldaTia.IgnoreInUseFile", true);
            closeFileCommand.ApplicationObject = _cmdMgr.Application;
            closeFileCommand.ApplicationName = _cmdMgr.ApplicationName;
            // The try-to-discard-checkout disposition is used after the application has exited,
            // together with the in-use override set just above.
            closeFileCommand.FileSaveDisposition = IWEnumSaveDisposition.iwSaveAndTryToDiscardCheckout;

            closeFileCommand.ActiveFile = wFile;
            closeFileCommand.FileName = wFile.FullName;

            // The result of Execute is ignored, so the cleanup below runs even when the command
            // fails.
            closeFileCommand.Execute();

            // If we dont release this file and user hits CANCEL on Save dialog, next time we dont get OnBeforeDocumentClose 
            // event as File is still in monitired file list 
            _cmdMgr.RemoveTimerMonitoredFile(wFile);

            // The command is cached with ActiveFile still set to wFile.
            _cmdMgr.UpdateGlobalCache(closeFileCommand);

            Log.TraceExit();
        }
    }
}
