/*
 * Closes an add-in file, deciding whether the active document must be saved back to the document
 * server before it closes and running the matching save, new-version, import or post-exit check-in
 * command. Execute first resolves the active file and fills FileSaveDisposition through
 * GetRequiredInformation, and GetAttemptFileOperation maps that disposition to an attempted
 * operation. ShouldHandleAddinFile then drops files that need no action and sends portable
 * documents down their own path. Conflict detection finally chooses between running a WFileSaveCmd
 * and showing a message. Child commands get a copy of this command's ContextItems plus extra keys,
 * and their ContextItems replace this command's afterward. CommandExecuteStatus, ReturnWDocument
 * and ActiveFile are shared across these steps, set by the event handlers while child commands
 * run, and End_Execute turns the final status into the return code.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using daldaTia.Common.Properties;
using daldaTia.Ulilities.Extension;
using daldaTia.IWInterfaces;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    ///     Implementation of the IWAddinCloseFile
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("73A41371-9163-42F3-9F56-49D6F1A9E2E1")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinCloseFileMgr")]
    [ComVisible(true)]
    [DefaultMember("Name")]
    public class WAddinCloseFileMgr : WAddinBaseCommand, IWAddinCloseFile
    {
        #region Private Method

        /// <summary>
        /// Helper used to find the accepted add-in file, to raise failure events, and to copy
        /// common properties back from each child command after it runs.
        /// </summary>
        private readonly MiscUtil _miscUtil = new MiscUtil();

        /// <summary>
        /// Names of the context items this command accepts, filled by InitContextItemsHelper in the
        /// constructor and exposed through AcceptedContextItems.
        /// </summary>
        private ArrayList _acceptedContextItems = new ArrayList();

        public WAddinCloseFileMgr()
        {
            // The command starts without UI, and the child commands that copy IsUIVisible inherit
            // that unless a caller changes it.
            IsUIVisible = false;
            // With FILE_CLOSE as the starting value, the main save path in Execute adds the
            // Prevent lock option and IgnoreInUseFile whatever the disposition, as long as no
            // caller replaces this value.
            AttemptFileOperation = IWEnumAttemptFileOperation.IWEnum_FILE_CLOSE;
            InitContextItemsHelper();
        }

        #endregion

        #region Protected Method

        /// <summary>
        /// Marks this command failed while WNewVersionCmd runs, so SaveAsNewVersion sees a
        /// non-success status and returns -1.
        /// </summary>
        protected void NewVerCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_Failure;
        }

        /// <summary>
        /// A cancelled new-version command also leaves the status short of Success, so
        /// SaveAsNewVersion returns -1 in this case too.
        /// </summary>
        protected void NewVerCmd_OnCancel(object sender, EventArgs e)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_CancelPressed;
        }

        protected void NewVerCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            // The new version is read back from the sender's context items. Status becomes Success
            // only when that item is present, so an empty result leaves the NotStarted value that
            // SaveAsNewVersion set.
            var returnDoc = (sender as WNewVersionCmd).ContextItems.ObjectByName("daldaTia.NewVersion.Document");
            if (returnDoc != null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_Success;
                var wNewVersionDoc = returnDoc as WDocument;
                // A new version with no extension takes the active file's extension.
                if (wNewVersionDoc != null && string.IsNullOrEmpty(wNewVersionDoc.DocExtension))
                    wNewVersionDoc.DocExtension = ActiveFile.Extension;
                // All leading dots are stripped, so ".docx" and "..docx" both become "docx".
                if (!string.IsNullOrEmpty(wNewVersionDoc?.DocExtension))
                    wNewVersionDoc.DocExtension = wNewVersionDoc.DocExtension.TrimStart('.');

                // The portable path has already set ReturnWDocument before calling
                // SaveAsNewVersion. Creating one here covers any caller that has not.
                if (ReturnWDocument == null) ReturnWDocument = new WAddinFile();
                // The returned file points at the new version's local path, or at null when the
                // returned item is not a WDocument.
                ReturnWDocument.FullName = wNewVersionDoc?.FilePath;
                ReturnWDocument.WDocument = wNewVersionDoc;
            }
        }

        /// <summary>
        /// Marks the import failed, so CommandExecuteStatus is Failure when ImportDocument copies
        /// the child's status.
        /// </summary>
        protected virtual void DocImportCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_Failure;
        }

        protected virtual void DocImportCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            // The imported document is read from the sender's context items under
            // "daldaTia.NewDocument". Status becomes Success only when it is present.
            var returnDoc = (sender as WDocImportCmd).ContextItems.ObjectByName("daldaTia.NewDocument");
            if (returnDoc != null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_Success;
                var wNewDoc = returnDoc as WDocument;
                // A missing extension falls back to the virtual document held in ReturnWDocument,
                // so ReturnWDocument must be set before ImportDocument runs.
                if (wNewDoc != null && string.IsNullOrEmpty(wNewDoc.DocExtension))
                    wNewDoc.DocExtension = ReturnWDocument.WDocument.DocExtension;
                if (!string.IsNullOrEmpty(wNewDoc?.DocExtension))
                    wNewDoc.DocExtension = wNewDoc.DocExtension.TrimStart('.');

                // The new document takes over the virtual document's local file path. This makes
                // the profile written below target the same file that was saved.
                if (wNewDoc != null) wNewDoc.FilePath = ReturnWDocument.WDocument.FilePath;
                // After this line ReturnWDocument.WDocument is the new document, so the FilePath
                // read on the next line is the path just copied into it.
                ReturnWDocument.WDocument = wNewDoc;

                WDocProfileManager.WriteDocumentProfile(wNewDoc, ReturnWDocument.WDocument.FilePath);

                // Raises this command's own ExecuteSucceeded event with a Continue status, passed
                // by reference so listeners can change it.
                IWEnumCallbackStatusType iStatus = IWEnumCallbackStatusType.IWEnum_Continue;
                Fire_ExecuteSucceeded(ref iStatus);
            }
        }

        protected virtual void DocImportCmd_OnCancel(object sender, EventArgs e)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_CancelPressed;
        }

        private void FileSaveCmd_OnCancel(object sender, EventArgs e)
        {
            // Only a WFileSaveCmd sender changes the status, to CancelPressed. Execute and
            // GetVirtualNewVersion then copy the child's status anyway.
            if (sender is WFileSaveCmd) CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_CancelPressed;
        }

        /// <summary>
        /// Shared by all three save paths. It sets ReturnWDocument whenever the save succeeds, so a
        /// ReturnWDocument still null after GetVirtualNewVersion or GetVirtualNewDocument means
        /// this never fired.
        /// </summary>
        private void FileSaveCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            if (sender is WFileSaveCmd fileSaveCommand)
            {
                // Prefers the saved virtual document and falls back to the updated document when
                // the first is missing or is not a WDocument.
                var savedDoc = fileSaveCommand.ContextItems.ObjectByName("daldaTia.Save.VirtualDocument") as WDocument ??
                               fileSaveCommand.ContextItems.ObjectByName("daldaTia.UpdatedDocument") as WDocument;
                if (savedDoc != null)
                {
                    // The returned file keeps the active file's path and cached Office document
                    // but carries the document produced by the save.
                    var returnWAddinFile = new WAddinFile()
                    {
                        Path = ActiveFile.FullName,
                        WDocument = savedDoc,
                        CachedOfficeDocument = (ActiveFile as IWAddinFileCache).CachedOfficeDocument,
                    };
                    ReturnWDocument = returnWAddinFile;
                }
                else
                    ReturnWDocument = ActiveFile;
            }
        }

        /// <summary>
        /// Maps the final status to the return code: Failure gives -1 and CancelPressed gives 1.
        /// Every other status gives 0, for example NotStarted, PreConditionFailed or ServerOffline.
        /// Only Success also restores the document profile for the given file's name.
        /// </summary>
        private int End_Execute(IWAddinFile wAddinFile)
        {
            if (CommandExecuteStatus == IWCommandExecuteStatus.IWCommandStatus_Failure)
                return -1;
            if (CommandExecuteStatus == IWCommandExecuteStatus.IWCommandStatus_CancelPressed)
                return 1;
            if (CommandExecuteStatus == IWCommandExecuteStatus.IWCommandStatus_Success)
                WDocProfileManager.RestoreDocumentProfile(wAddinFile?.FullName, true);

            return 0;
        }

        /// <summary>
        /// Runs the post-exit check-in command on a copy of this command's context items, adding
        /// the application name and the active document as the selected object. This command's
        /// status is not changed here, so End_Execute reports whatever status was current before.
        /// </summary>
        private void HandlePostAppExitCheckin()
        {
            IWCommand postAppExitCheckinCmd = new WPostAppExitCheckinCmd();
            var funReturnCIs = new WContextItems();

            postAppExitCheckinCmd.Options = Options;

            funReturnCIs.Append(ContextItems);
            funReturnCIs.Add("ApplicationName", ApplicationName);
            funReturnCIs.Add("daldaTia.SelectedWObject", ActiveFile.WDocument);

            postAppExitCheckinCmd.Initialize(funReturnCIs);
            postAppExitCheckinCmd.IsUIVisible = IsUIVisible;
            postAppExitCheckinCmd.Execute();
            // Only the child's ContextItems lose the application name; nothing is copied back into
            // this command's items.
            postAppExitCheckinCmd.ContextItems.RemoveByName("ApplicationName");
        }

        #endregion

        #region IWAddinCloseFile Members

        /// <summary>
        /// Reports the connection state of the server that owns the cached document, falling back
        /// to the preferred server. The base connection mode is used only when that server is not
        /// an IWDaldaTiaServer.
        /// </summary>
        public override IWEnumConnectionMode ConnectionMode =>
            ((ActiveFile as IWAddinFileCache)?.CachedWDocument?.Server ?? WServerMgr.Instance.PreferredServer) is IWDaldaTiaServer server
                ? server.IsConnected
                : base.ConnectionMode;

        /// <summary>
        ///     This method needs active document to work
        /// </summary>
        /// <returns></returns>
        public override long Execute()
        {
            Log.TraceEnter();
            base.Execute();
            // The base connection mode is captured before any child runs and later passed to
            // UpdateCommandCommonPropertiesPostExecute. The overridden ConnectionMode is not used
            // here.
            var connMode = base.ConnectionMode;
            // Clears the result and status so nothing from an earlier Execute on this instance
            // carries over.
            ResetMembersPreExecute();
            // A false result means no active file was found; GetAddinFile has already set
            // PreConditionFailed.
            if (!GetRequiredInformation(out var isFileSaved, out var isPortableFile))
            {
                Log.TraceExit($"Missing information. CommandExecuteStatus : {CommandExecuteStatus}");
                return End_Execute(ActiveFile);
            }

            // The attempt comes from FileSaveDisposition after GetRequiredInformation may have
            // replaced it from context items or the document's state.
            var attempt = GetAttemptFileOperation();
            // A SaveAs disposition maps to post-exit check-in, which skips conflict detection and
            // the save below.
            if (attempt == IWEnumAttemptFileOperation.IWEnum_POSTAPP_Exit_CheckIn)
            {
                HandlePostAppExitCheckin();
                return End_Execute(ActiveFile);
            }

            // ShouldHandleAddinFile may already have set ReturnWDocument and Success, or run the
            // whole portable close path, before returning false.
            if (!ShouldHandleAddinFile(isFileSaved, isPortableFile))
            {
                Log.TraceExit($"Should not handle addin file: {ActiveFile.FullName}.");
                return End_Execute(ActiveFile);
            }

            var oDoc = ActiveFile.WDocument;
            // The active document is passed as both the current and the original document, and the
            // conflict command may prompt the user.
            var conflictResult = DetectConflict(oDoc, oDoc, out IWDocument serverDoc, attempt, out string reason, promptUser: true);

            // These three resolutions go on to save the file. Any other result, Cancel included,
            // goes to the message branch instead.
            switch (conflictResult)
            {
                case IEnumConflictResolution.IWEnumNoConflict:
                case IEnumConflictResolution.IWEnumEditingVersion:
                case IEnumConflictResolution.IWEnumLatestCheckedOutVersion:
                {
                    var fileSaveCommand = new WFileSaveCmd();
                    var saveCommandContextItems = new WContextItems();
                    fileSaveCommand.Options = Options;
                    saveCommandContextItems.Append(ContextItems);

                    // Virtual documents get the save-as type filter and default type index from
                    // the Office application, keyed on the active file's name.
                    if (oDoc != null && oDoc.IsVirtual)
                    {
                        // Starting values for the ref arguments, which GetDocumentSaveAsTypes may
                        // overwrite.
                        int defaultTypesIndex = 0;
                        bool resetDefaults = true;
                        string[] OfficeDocTypes = null;

                        var documentSaveAsTypesFilter = BaseOfficeAppPatcher.GetDocumentSaveAsTypes(ApplicationObject, ActiveFile.FullName, false, ref OfficeDocTypes, ref defaultTypesIndex, ref resetDefaults);
                        saveCommandContextItems.Add("daldaTia.Browse.SaveFilterTypes", documentSaveAsTypesFilter);
                        saveCommandContextItems.Add("daldaTia.Browse.TypesIndex", defaultTypesIndex);
                    }

                    saveCommandContextItems.Add("daldaTia.OriginalDocument", oDoc);
                    saveCommandContextItems.Add("daldaTia.Save.SaveDisposition", FileSaveDisposition);
                    saveCommandContextItems.Add("ApplicationName", ApplicationName);

                    // For a plain close or a backup close the save prevents file locking and, when
                    // an Office application object exists, ignores the file being in use.
                    // Otherwise locking is optional.
                    if (AttemptFileOperation == IWEnumAttemptFileOperation.IWEnum_FILE_CLOSE ||
                        attempt == IWEnumAttemptFileOperation.IWEnum_FILE_CLOSE_BACKUP)
                    {
                        saveCommandContextItems.Add("daldaTia.Save.SaveAsOption", IWEnumFileLockOption.IWEnum_Prevent);
                        saveCommandContextItems.Add("daldaTia.IgnoreInUseFile", ApplicationObject != null);
                    }
                    else
                        saveCommandContextItems.Add("daldaTia.Save.SaveAsOption", IWEnumFileLockOption.IWEnum_Optional);

                    // The handlers stay attached only while the save runs.
                    // FileSaveCmd_ExecuteSucceeded sets ReturnWDocument during that time.
                    fileSaveCommand.ExecuteSucceeded += FileSaveCmd_ExecuteSucceeded;
                    fileSaveCommand.OnCancel += FileSaveCmd_OnCancel;

                    fileSaveCommand.Initialize(saveCommandContextItems);
                    fileSaveCommand.IsUIVisible = IsUIVisible;
                    // The server copy found by conflict detection is handed to the save command.
                    // It is null when detection was skipped or did not finish with OK.
                    fileSaveCommand.ServerDocument = serverDoc;
                    fileSaveCommand.Execute();
                    fileSaveCommand.ExecuteSucceeded -= FileSaveCmd_ExecuteSucceeded;
                    fileSaveCommand.OnCancel -= FileSaveCmd_OnCancel;

                    // Removes the keys this method added before copying the child's items back, so
                    // they do not stay in this command's ContextItems.
                    fileSaveCommand.ContextItems.RemoveByName("daldaTia.Save.SaveDisposition");
                    fileSaveCommand.ContextItems.RemoveByName("daldaTia.Save.SaveAsOption");
                    fileSaveCommand.ContextItems.RemoveByName("daldaTia.OriginalDocument");
                    fileSaveCommand.ContextItems.RemoveByName("ApplicationName");

                    // The child's status overrides whatever the cancel handler set. End_Execute
                    // then maps it to the return code.
                    CommandExecuteStatus = fileSaveCommand.CommandExecuteStatus;
                    ContextItems.Replace(fileSaveCommand.ContextItems);
                    _miscUtil.UpdateCommandCommonPropertiesPostExecute(this, fileSaveCommand, connMode);
                    break;
                }
                default:
                    // When a "daldaTia.UnitTest" item exists, no message is shown and the status
                    // stays NotStarted, so End_Execute returns 0.
                    if (ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                    {
                        if (!string.IsNullOrEmpty(reason))
                        {
                            // The resource text holds literal backslash-r and backslash-n
                            // sequences, which are turned into real line breaks before the file
                            // name and reason are formatted in.
                            iwMessageBox.Show(string.Format(LocalizableResources.IDS_RESOLVE_CONFLICT.Replace(@"\r", "\r").Replace(@"\n", "\n"), ActiveFile.WDocument.GetFormattedFileName(Options), reason),
                                                LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            iwMessageBox.Show(string.Format(LocalizableResources.IDS_RESOLVE_CONFLICT_1, ActiveFile.WDocument.GetFormattedFileName(Options)),
                                LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        // A conflict that did not resolve to saving makes Execute return -1.
                        CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_Failure;
                    }
                    break;
            }

            Log.TraceExit();
            return End_Execute(ActiveFile);
        }

        /// <summary>
        /// Replaced by GetAddinFile at the start of Execute, and by the portable paths after a
        /// successful new version or import.
        /// </summary>
        public IWAddinFile ActiveFile { get; set; }

        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        public override ArrayList AcceptedContextItems { get => _acceptedContextItems; set => _acceptedContextItems = value; }

        public string FileName { get; set; }

        /// <summary>
        /// The result for the caller. It is the active file when no work was needed, or a file
        /// carrying the saved, versioned or imported document.
        /// </summary>
        public IWAddinFile ReturnWDocument { get; set; }

        /// <summary>
        /// May be overwritten in Execute, first from the "daldaTia.Save.SaveDisposition" context
        /// item and then by EvaluateSaveDisposition.
        /// </summary>
        public IWEnumSaveDisposition FileSaveDisposition { get; set; }

        /// <summary>
        /// Save as new version when document was saved to a portable workspace
        /// </summary>
        protected void HandlePortableNewVersionClose()
        {
            // Saves the portable document to a new local path, which sets ReturnWDocument through
            // FileSaveCmd_ExecuteSucceeded on success.
            GetVirtualNewVersion();
            // A cancel stops here with CancelPressed, so Execute returns 1.
            if (CommandExecuteStatus == IWCommandExecuteStatus.IWCommandStatus_CancelPressed)
                return;
            // When the server is offline or the save produced nothing, the active file is returned
            // as is and the close still reports Success.
            if (CommandExecuteStatus == IWCommandExecuteStatus.IWCommandStatus_ServerOffline || ReturnWDocument == null)
            {
                ReturnWDocument = ActiveFile;
                CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_Success;
            }
            else
            {
                // A backup profile is written first. Then the open Office document is saved to the
                // new path in its current format, and the profile is written and restored for that
                // path.
                WDocProfileManager.WriteBackupDocumentProfile(ReturnWDocument.WDocument, ReturnWDocument.WDocument.FilePath);

                var saveFormat = BaseOfficeAppPatcher.GetFileSavedFormat(ApplicationObject, ActiveFile.Object);
                BaseOfficeAppPatcher.SaveDocumentWatchFormatInstalled(ApplicationObject, ActiveFile.Object, ReturnWDocument.WDocument.FilePath, saveFormat);
                WDocProfileManager.WriteDocumentProfile(ReturnWDocument.WDocument, ReturnWDocument.WDocument.FilePath);
                WDocProfileManager.RestoreDocumentProfile(ReturnWDocument.WDocument.FilePath, true);

                // A -1 from the new-version step falls back to the active file but still reports
                // Success, so the close goes ahead either way.
                var result = SaveAsNewVersion(ReturnWDocument.WDocument);
                if (result == -1)
                {
                    ReturnWDocument = ActiveFile;
                    CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_Success;
                }
                else
                {
                    // Removes the old local path from the recent-files list, through the
                    // integrated application when there is one and through the patcher otherwise.
                    if (IntegratedApplication is IWOfficeApplication integratedApplication)
                    {
                        integratedApplication.RemoveFromFileMRU(ActiveFile.WDocument.FilePath, false);
                    }
                    else
                        BaseOfficeAppPatcher.RemoveFromFileMRU(ApplicationObject, ActiveFile.WDocument.FilePath);
                    // From here on ActiveFile is the new version's file, which End_Execute uses to
                    // restore the profile.
                    ActiveFile = ReturnWDocument;
                    CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_Success;
                }
            }
        }

        /// <summary>
        /// open the new version command
        /// </summary>
        protected void GetVirtualNewVersion()
        {
            // Cleared so a null afterward shows that the save did not report success.
            ReturnWDocument = null;
            var connMode = base.ConnectionMode;

            var filesaveCmd = new WFileSaveCmd();
            var filesaveCmdCItems = new WContextItems();

            filesaveCmd.Options = Options;

            filesaveCmdCItems.Append(ContextItems);
            filesaveCmdCItems.Add("daldaTia.OriginalDocument", ActiveFile.WDocument);
            filesaveCmdCItems.Add("daldaTia.Save.SaveDisposition", IWEnumSaveDisposition.IWEnum_SaveAsNewVersion);
            filesaveCmdCItems.Add("ApplicationName", ApplicationName);
            // Asks the save command for a new local document path, saving as a new version with
            // optional locking.
            filesaveCmdCItems.Add("daldaTia.GetNewDocumentPath", true);
            filesaveCmdCItems.Add("daldaTia.Save.SaveAsOption", IWEnumFileLockOption.IWEnum_Optional);
            // Any version comment on the active document is carried into the new version.
            var comment = ActiveFile.WDocument.GetAttributeValueByID(WSProfileAttributeID.WS_ATTR_VERSION_COMMENT);
            if (comment != null)
            {
                filesaveCmdCItems.Add("daldaTia.NewVersion.Comment", comment.ToString());
            }
            filesaveCmd.ExecuteSucceeded += FileSaveCmd_ExecuteSucceeded;
            filesaveCmd.OnCancel += FileSaveCmd_OnCancel;

            filesaveCmd.Initialize(filesaveCmdCItems);
            filesaveCmd.Execute();
            // The child's status is copied so HandlePortableNewVersionClose can tell cancel and
            // offline apart.
            CommandExecuteStatus = filesaveCmd.CommandExecuteStatus;

            filesaveCmd.ExecuteSucceeded -= FileSaveCmd_ExecuteSucceeded;
            filesaveCmd.OnCancel -= FileSaveCmd_OnCancel;

            // Removes the keys added above from the collection given to Initialize before the
            // child's ContextItems replace this command's.
            filesaveCmdCItems.RemoveByName("daldaTia.Save.SaveDisposition");
            filesaveCmdCItems.RemoveByName("daldaTia.Save.SaveAsOption");
            filesaveCmdCItems.RemoveByName("daldaTia.OriginalDocument");
            filesaveCmdCItems.RemoveByName("ApplicationName");
            filesaveCmdCItems.RemoveByName("daldaTia.GetNewDocumentPath");

            ContextItems.Replace(filesaveCmd.ContextItems);
            _miscUtil.UpdateCommandCommonPropertiesPostExecute(this, filesaveCmd, connMode);
        }

        /// <summary>
        /// save the virtual document as new version
        /// </summary>
        protected long SaveAsNewVersion(IWDocument virtualDoc)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_NotStarted;
            var connMode = base.ConnectionMode;
            var newVersionCmd = new WNewVersionCmd();
            var newVerCmdItems = new WContextItems();

            // Drops any earlier selection and new-version result from this command's items before
            // they are copied, so the child does not see stale values.
            ContextItems.RemoveByName("daldaTia.SelectedWObject");
            ContextItems.RemoveByName("daldaTia.SelectedWObjects");
            ContextItems.RemoveByName("daldaTia.NewVersion.Document");

            newVerCmdItems.Append(ContextItems);

            newVersionCmd.ExecuteSucceeded += NewVerCmd_ExecuteSucceeded;
            newVersionCmd.ExecuteFailed += NewVerCmd_ExecuteFailed;
            newVersionCmd.OnCancel += NewVerCmd_OnCancel;
            newVerCmdItems.Add("daldaTia.Save.VirtualDocument", virtualDoc);

            // The virtual document's own path is the file to upload unless the check below finds
            // it busy.
            newVerCmdItems.Add("daldaTia.Local.FileFullName", virtualDoc.FilePath);

            bool bTobeDeleted = false;
            var strFileFullName = string.Empty;

            // When the file is in use or open in Office, an importable copy is used instead.
            // bTobeDeleted is true only when that path differs, compared without case, so only a
            // real copy is deleted afterward.
            if (FileUtil.IsInUse(virtualDoc.FilePath) || BaseOfficeAppPatcher.GetOfficeObjectByFileName(ApplicationObject, virtualDoc.FilePath) != null)
            {
                strFileFullName = FileUtil.GetValidImportableFile(virtualDoc.FilePath, true);
                bTobeDeleted = string.Compare(strFileFullName, virtualDoc.FilePath, true) != 0;
                newVerCmdItems.Add("daldaTia.Local.FileFullName", strFileFullName);
            }

            newVerCmdItems.Add("daldaTia.Import.DocExtion", virtualDoc.DocExtension);
            newVerCmdItems.Add("ApplicationName", ApplicationName);

            newVerCmdItems.Add("daldaTia.Save.SaveDisposition", IWEnumSaveDisposition.IWEnum_SaveAsNewVersion);
            newVerCmdItems.Add("daldaTia.Save.SaveAsOption", IWEnumFileLockOption.IWEnum_Optional);

            // The new-version command runs only when the active document is a WDocument. Otherwise
            // the status stays NotStarted and the method returns -1.
            if (ActiveFile.WDocument is WDocument oDoc)
            {
                newVerCmdItems.Add("daldaTia.OriginalDocument", oDoc);
                newVersionCmd.IsUIVisible = IsUIVisible;
                newVersionCmd.Options = Options;
                newVersionCmd.Initialize(newVerCmdItems);
                newVersionCmd.Execute();
                _miscUtil.UpdateCommandCommonPropertiesPostExecute(this, newVersionCmd, connMode);

                // Deletes the temporary importable copy after the command has used it.
                if (bTobeDeleted) FileUtil.DeleteFile(strFileFullName);
            }

            newVersionCmd.ExecuteSucceeded -= NewVerCmd_ExecuteSucceeded;
            newVersionCmd.ExecuteFailed -= NewVerCmd_ExecuteFailed;
            newVersionCmd.OnCancel -= NewVerCmd_OnCancel;

            // The status is Success here only if NewVerCmd_ExecuteSucceeded found a returned
            // document, since it was reset above. The result is 0 on success and -1 otherwise.
            return CommandExecuteStatus == IWCommandExecuteStatus.IWCommandStatus_Success ? 0 : -1;
        }

        /// <summary>
        /// Save as new document when document was saved to a portable workspace
        /// </summary>
        protected void HandlePortableNewDocumentClose()
        {
            // Saves the portable document as a new document at a new local path, which sets
            // ReturnWDocument on success.
            GetVirtualNewDocument();
            // A cancel stops here and leaves CancelPressed for End_Execute, which returns 1.
            if (CommandExecuteStatus == IWCommandExecuteStatus.IWCommandStatus_CancelPressed)
                return;
            // Offline or no saved document: the active file is returned unchanged and the close
            // still succeeds.
            if (CommandExecuteStatus == IWCommandExecuteStatus.IWCommandStatus_ServerOffline || ReturnWDocument == null)
            {
                ReturnWDocument = ActiveFile;
                CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_Success;
            }
            else
            {
                // Writes a backup profile, then saves the open Office document to the new path in
                // its current format.
                WDocProfileManager.WriteBackupDocumentProfile(ReturnWDocument.WDocument, ReturnWDocument.WDocument.FilePath);

                var saveFormat = BaseOfficeAppPatcher.GetFileSavedFormat(ApplicationObject, ActiveFile.Object);
                BaseOfficeAppPatcher.SaveDocumentWatchFormatInstalled(ApplicationObject, ActiveFile.Object, ReturnWDocument.WDocument.FilePath, saveFormat);

                // An "OriginalDocumentID" on the active document is copied to the returned
                // document as "id" before its profile is written.
                var originalDocumentId = ActiveFile.WDocument.AdditionalProperties.ItemByName("OriginalDocumentID");
                if (originalDocumentId != null)
                {
                    ReturnWDocument.WDocument.AdditionalProperties.AddItem("id", originalDocumentId.Value);
                }

                WDocProfileManager.WriteDocumentProfile(ReturnWDocument.WDocument, ReturnWDocument.WDocument.FilePath);
                WDocProfileManager.RestoreDocumentProfile(ReturnWDocument.WDocument.FilePath, true);

                // Imports the saved file. A -1 result falls back to the active file but still
                // reports Success.
                var result = ImportDocument(ReturnWDocument.WDocument);
                if (result == -1)
                {
                    ReturnWDocument = ActiveFile;
                    CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_Success;
                }
                else
                {
                    // On a successful import the old path leaves the recent-files list and the
                    // imported file becomes ActiveFile.
                    if (IntegratedApplication is IWOfficeApplication integratedApplication)
                    {
                        integratedApplication.RemoveFromFileMRU(ActiveFile.WDocument.FilePath, false);
                    }
                    else
                        BaseOfficeAppPatcher.RemoveFromFileMRU(ApplicationObject, ActiveFile.WDocument.FilePath);
                    ActiveFile = ReturnWDocument;
                    CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_Success;
                }
            }
        }

        /// <summary>
        /// open the save command for a new document
        /// </summary>
        protected void GetVirtualNewDocument()
        {
            // Cleared so a null afterward means the save did not report success.
            ReturnWDocument = null;
            var connMode = base.ConnectionMode;

            var filesaveCmd = new WFileSaveCmd();
            var filesaveCmdCItems = new WContextItems();

            filesaveCmd.Options = Options;

            filesaveCmdCItems.Append(ContextItems);
            filesaveCmdCItems.Add("daldaTia.OriginalDocument", ActiveFile.WDocument);
            // Asks for a new local path and saves as a new document, with the dialog caption taken
            // from resources.
            filesaveCmdCItems.Add("daldaTia.Save.SaveDisposition", IWEnumSaveDisposition.IWEnum_SaveAsNewDocument);
            filesaveCmdCItems.Add("ApplicationName", ApplicationName);
            filesaveCmdCItems.Add("daldaTia.GetNewDocumentPath", true);
            filesaveCmdCItems.Add("daldaTia.Browse.Caption", LocalizableResources.IDS_SAVE_DIALOG_TITLE);
            // For a document whose workspace is portable, the save dialog starts under the "Recent
            // Matters" parent.
            if (WPortableManager.IsPortableWorkspace(ActiveFile.WDocument.workspace_id))
            {
                filesaveCmdCItems.Add("daldaTia.SelectedParentID", "Recent Matters");
            }

            int defaultTypesIndex = 0;
            bool resetDefaults = true;
            string[] officeDocTypes = null;

            // Offers the Office application's save-as types, with its default type preselected.
            var documentSaveAsTypesFilter = BaseOfficeAppPatcher.GetDocumentSaveAsTypes(ApplicationObject, ActiveFile.FullName, false, ref officeDocTypes, ref defaultTypesIndex, ref resetDefaults);
            filesaveCmdCItems.Add("daldaTia.Browse.SaveFilterTypes", documentSaveAsTypesFilter);
            filesaveCmdCItems.Add("daldaTia.Browse.TypesIndex", defaultTypesIndex);
            filesaveCmdCItems.Add("daldaTia.Save.SaveAsOption", IWEnumFileLockOption.IWEnum_Optional);

            filesaveCmd.ExecuteSucceeded += FileSaveCmd_ExecuteSucceeded;
            filesaveCmd.OnCancel += FileSaveCmd_OnCancel;

            filesaveCmd.Initialize(filesaveCmdCItems);
            // The save command's status is not copied here. HandlePortableNewDocumentClose sees
            // CancelPressed through FileSaveCmd_OnCancel and otherwise checks ReturnWDocument.
            filesaveCmd.Execute();

            filesaveCmd.ExecuteSucceeded -= FileSaveCmd_ExecuteSucceeded;
            filesaveCmd.OnCancel -= FileSaveCmd_OnCancel;

            // Removes the keys added above from the collection given to Initialize before the
            // child's ContextItems replace this command's.
            filesaveCmdCItems.RemoveByName("daldaTia.Save.SaveDisposition");
            filesaveCmdCItems.RemoveByName("daldaTia.Save.SaveAsOption");
            filesaveCmdCItems.RemoveByName("daldaTia.OriginalDocument");
            filesaveCmdCItems.RemoveByName("ApplicationName");
            filesaveCmdCItems.RemoveByName("daldaTia.GetNewDocumentPath");
            filesaveCmdCItems.RemoveByName("daldaTia.Browse.Caption");
            filesaveCmdCItems.RemoveByName("daldaTia.Browse.SaveFilterTypes");
            filesaveCmdCItems.RemoveByName("daldaTia.Browse.TypesIndex");

            ContextItems.Replace(filesaveCmd.ContextItems);
            _miscUtil.UpdateCommandCommonPropertiesPostExecute(this, filesaveCmd, connMode);
        }

        /// <summary>
        /// Handle portable document close
        /// </summary>
        private void HandlePortableFileClose()
        {
            try
            {
                // The portable document type chooses the close path: New goes to a new document,
                // NewVersion to a new version.
                WPortableManager.PortableDocumentType pType = WPortableManager.GetPortableDocumentType(ActiveFile.WDocument);

                if (pType == WPortableManager.PortableDocumentType.New)
                {
                    this.HandlePortableNewDocumentClose();
                    return;
                }
                else if (pType == WPortableManager.PortableDocumentType.NewVersion)
                {
                    this.HandlePortableNewVersionClose();
                    return;
                }
                else
                    throw new NotSupportedException();
            }
            catch (Exception ex)
            {
                // Exceptions from either path are also logged as informational and swallowed, so
                // Execute carries on to End_Execute.
                WProdCloudLog.PublishException(ExceptionType.Exception_Informational, ex, "WAddinCloseFileMgr::HandlePortableFileClose");
            }
        }

        /// <summary>
        /// Check attempted file operation
        /// </summary>
        /// <returns></returns>
        private IWEnumAttemptFileOperation GetAttemptFileOperation()
        {
            // Any disposition not listed below maps to ADDIN_FILE_CLOSE. For example, BackupFile
            // gives FILE_CLOSE_BACKUP and SaveAs gives POSTAPP_Exit_CheckIn.
            var attempt = IWEnumAttemptFileOperation.IWEnum_ADDIN_FILE_CLOSE;

            if (FileSaveDisposition == IWEnumSaveDisposition.IWEnum_SaveAsNewDocument)
            {
                attempt = IWEnumAttemptFileOperation.IWEnum_FILE_CLOSE_NEW_DOCUMENT;
            }
            else if (FileSaveDisposition == IWEnumSaveDisposition.IWEnum_SaveAsNewVersion)
            {
                attempt = IWEnumAttemptFileOperation.IWEnum_FILE_CLOSE_NEW_VERSION;
            }
            else if (FileSaveDisposition == IWEnumSaveDisposition.IWEnum_BackupFile)
            {
                attempt = IWEnumAttemptFileOperation.IWEnum_FILE_CLOSE_BACKUP;
            }
            else if (FileSaveDisposition == IWEnumSaveDisposition.IWEnum_SaveAs)
            {
                attempt = IWEnumAttemptFileOperation.IWEnum_POSTAPP_Exit_CheckIn;
            }

            return attempt;
        }

        /// <summary>
        /// import the virtual document as new document
        /// </summary>
        /// <param name="virtualDoc"></param>
        /// <returns></returns>
        protected virtual long ImportDocument(IWDocument virtualDoc)
        {
            Log.TraceEnter();
            WDocument wImportedDocument = null;
            // The status is reset and earlier new-document results are removed, so the success
            // handler and the lookup below see only this import's result.
            CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_NotStarted;
            ContextItems.RemoveByName("daldaTia.NewDocument");
            ContextItems.RemoveByName("daldaTia.NewDocuments");

            var DocImportCmd = new WDocImportCmd();
            DocImportCmd.ExecuteSucceeded += DocImportCmd_ExecuteSucceeded;
            DocImportCmd.ExecuteFailed += DocImportCmd_ExecuteFailed;
            DocImportCmd.OnCancel += DocImportCmd_OnCancel;
            WContextItems cItems = new WContextItems();
            cItems.Append(ContextItems);
            cItems.Add("daldaTia.Save.SaveDisposition", IWEnumSaveDisposition.IWEnum_SaveAsNewDocument);
            cItems.Add("daldaTia.Save.VirtualDocument", virtualDoc);

            cItems.Add("daldaTia.Local.FileFullName", virtualDoc.FilePath);

            bool bTobeDeleted = false;
            var strFileFullName = string.Empty;

            // An importable file is always requested here. A copy is deleted after the import only
            // when its path differs from the original, compared without case.
            strFileFullName = FileUtil.GetValidImportableFile(virtualDoc.FilePath);
            bTobeDeleted = string.Compare(strFileFullName, virtualDoc.FilePath, true) != 0;
            cItems.Add("daldaTia.Local.FileFullName", strFileFullName);

            cItems.Add("daldaTia.Import.DocExtion", virtualDoc.DocExtension);
            // A description derived from the file name is sent only when it is non-empty.
            string description = virtualDoc.FilePath.GetDescriptionFromFileName(Options);
            if (!string.IsNullOrEmpty(description))
                cItems.Add("daldaTia.Import.DocDescription", description);

            // The import prevents file locking, unlike the optional locking used for a new
            // version.
            cItems.Add("daldaTia.Save.SaveAsOption", IWEnumFileLockOption.IWEnum_Prevent);
            DocImportCmd.IsUIVisible = IsUIVisible;
            DocImportCmd.Options = Options;
            DocImportCmd.Initialize(cItems);
            DocImportCmd.Execute();

            DocImportCmd.ExecuteSucceeded -= DocImportCmd_ExecuteSucceeded;
            DocImportCmd.ExecuteFailed -= DocImportCmd_ExecuteFailed;
            DocImportCmd.OnCancel -= DocImportCmd_OnCancel;

            // The result depends on whether the child's items hold a WDocument under
            // "daldaTia.NewDocument", not on the child's status.
            wImportedDocument = DocImportCmd.ContextItems.ObjectByName("daldaTia.NewDocument") as WDocument;

            // The child's status and items are copied back, overriding what the handlers set on
            // this command.
            CommandExecuteStatus = DocImportCmd.CommandExecuteStatus;
            ContextItems.Replace(DocImportCmd.ContextItems);

            if (bTobeDeleted) FileUtil.DeleteFile(strFileFullName);
            Log.TraceExit($"return : {wImportedDocument != null} : id : {wImportedDocument?.ID}");
            return wImportedDocument != null ? 0 : -1;
        }

        /// <summary>
        ///     Helper function used to set the member variables of the class back to their default state.
        /// </summary>
        private void ResetMembersPreExecute()
        {
            ReturnWDocument = null;
            CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_NotStarted;
        }

        /// <summary>
        /// Get required information like isFileSaved, SaveDisposition, isPortableFile
        /// </summary>
        /// <param name="isFileSaved">is ActiveFile saved</param>
        /// <param name="isPortableFile">is portable file</param>
        /// <returns></returns>
        private bool GetRequiredInformation(out bool isFileSaved, out bool isPortableFile)
        {
            // Both outputs default to false, which is what the caller gets when no file is found.
            isFileSaved = false;
            isPortableFile = false;

            if (!GetAddinFile())
                return false;

            // Order matters: the context item sets the disposition first, then the saved state is
            // read, and EvaluateSaveDisposition may override the disposition using both.
            CheckSaveDispositionStatus();
            isFileSaved = IsAddinFileSaved();
            EvaluateSaveDisposition(isFileSaved, out isPortableFile);

            return true;
        }

        /// <summary>
        /// Return via context items our active file. 
        /// </summary>
        /// <returns>true if active file is found, false otherwise</returns>
        private bool GetAddinFile()
        {
            IWAddinFile wAddinFile = ActiveFile;
            // The helper may replace wAddinFile by reference, using FileName and the Office
            // application object to find the file.
            bool bExists = _miscUtil.GetAcceptAddinFile(this, ref wAddinFile, ApplicationObject, FileName);

            if (bExists == false)
            {
                // PreConditionFailed is not one of the statuses End_Execute maps, so a missing
                // file makes Execute return 0 after raising the failure event.
                CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_PreConditionFailed;
                _miscUtil.Fire_ExecuteFailed(this, LocalizableResources.E_MISSING_FILE);
                Log.Debug("Can't get GetAcceptAddinFile");
                return false;
            }

            ActiveFile = wAddinFile;
            return true;
        }

        /// <summary>
        /// Return whether the Context Items contain the Save Disposition.
        /// Update FileSaveDisposition
        /// </summary>
        private void CheckSaveDispositionStatus()
        {
            var objSaveDisposition = ContextItems?.ObjectByName("daldaTia.Save.SaveDisposition");
            // Without the context item the current FileSaveDisposition is kept, including any
            // value a caller set on the property.
            FileSaveDisposition = objSaveDisposition != null ? (IWEnumSaveDisposition)Convert.ChangeType(objSaveDisposition, typeof(IWEnumSaveDisposition)) : FileSaveDisposition;
            Log.Debug($"The file {ActiveFile?.FullName}'s SaveDisposition is {FileSaveDisposition}.");
        }

        /// <summary>
        /// Check if ActiveFile is saved
        /// </summary>
        /// <returns></returns>
        private bool IsAddinFileSaved() => BaseOfficeAppPatcher.IsFileSaved(ApplicationObject, ActiveFile?.Object);

        /// <summary>
        /// Return true if current addin file is readonly, else return false;
        /// </summary>
        /// <param name="checkPhysicalFile">whether to check physical file's readonly property, if false, return the addin file's ReadOnly property directly; if true, also check the physical file's readonly property.</param>
        /// <returns></returns>
        private bool IsAddinFileReadonly(bool checkPhysicalFile)
        {
            // No active file counts as writable.
            if (ActiveFile == null)
            {
                return false;
            }

            if (checkPhysicalFile == false)
            {
                return ActiveFile.ReadOnly;
            }

            // With the physical check, both the add-in file's ReadOnly flag and the file on disk
            // must be read-only.
            return ActiveFile.ReadOnly && FileUtil.IsReadOnly(ActiveFile.FullName);
        }

        /// <summary>
        /// Update FileSaveDisposition if it is not specified
        /// </summary>
        /// <param name="isFileSaved"></param>
        /// <param name="isPortableFile"></param>
        private void EvaluateSaveDisposition(bool isFileSaved, out bool isPortableFile)
        {
            // Stays false when there is no active file.
            isPortableFile = false;

            if (ActiveFile == null)
            {
                return;
            }


            var activeDocument = ActiveFile?.WDocument;

            if (!isFileSaved)
            {
                // An unsaved file with no document, no document ID, or a read-only add-in flag is
                // saved as a new document.
                if (activeDocument == null || string.IsNullOrEmpty(activeDocument.ID) || IsAddinFileReadonly(false))
                {
                    // The file is not saved or we have a readonly copy of a document activated
                    // right after it was checked in, either case, let's import it as new document.
                    FileSaveDisposition = IWEnumSaveDisposition.IWEnum_SaveAsNewDocument;
                }
            }

            // Portable documents keep the disposition found so far; only non-portable virtual
            // documents are reassigned below.
            isPortableFile = WPortableManager.IsPortableDocument(activeDocument);

            if (!isPortableFile && activeDocument != null && activeDocument.IsVirtual)
            {
                // A virtual document whose ID equals its VirtualID, ignoring case, becomes a new
                // document. Any other virtual document becomes a new version, overriding the
                // earlier choices.
                if (string.Compare(activeDocument.ID, activeDocument.VirtualID, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    FileSaveDisposition = IWEnumSaveDisposition.IWEnum_SaveAsNewDocument;
                }
                else
                {
                    FileSaveDisposition = IWEnumSaveDisposition.IWEnum_SaveAsNewVersion;
                }
            }
        }

        /// <summary>
        /// should we handle addin file.
        /// 1) if the file is saved and it's a normal file(not virtual), we don't handle it.
        /// 2) if it's a protable file, we go the portable admin command route.
        /// 3) if it's a saved virtual file and there are no changes, not open to edit, we don't handle it.
        /// </summary>
        /// <param name="isFileSaved"></param>
        /// <param name="isPortableFile"></param>
        /// <returns></returns>
        private bool ShouldHandleAddinFile(bool isFileSaved, bool isPortableFile)
        {
            var activeDocument = ActiveFile?.WDocument;

            if (isFileSaved)
            {
                // For a saved file with no document or ID, a file that is read-only both as a flag
                // and on disk, or a read-only file not checked out to this user on this device,
                // the active file is returned with Success.
                if (activeDocument == null || string.IsNullOrEmpty(activeDocument.ID) || IsAddinFileReadonly(true)
                    // this addin file is a link to another virtual document, 
                    // this file is checked out to me but not to this device. In this case we don't need to handle it
                    || (ActiveFile.ReadOnly && (activeDocument.IsDocumentCheckedOutByMe == false || activeDocument.IsDocumentCheckedOutByMeAtThisDevice == false)))
                {
                    Log.Debug("return document is the activefile.  No further action will be needed.");
                    ReturnWDocument = ActiveFile;
                    CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_Success;
                    return false;
                }
            }

            // Portable documents are closed through their own path, and Execute stops after it.
            if (isPortableFile)
            {
                HandlePortableFileClose();
                return false;
            }

            // A saved file whose server document is unmodified needs no save, unless it is checked
            // out to this user; a checked-out file goes on to conflict detection.
            if (isFileSaved && !WDocumentManager.IsWorkSiteFileModified(activeDocument, Options, false))
            {
                if (activeDocument.IsCheckedOut == false || activeDocument.IsDocumentCheckedOutByMe == false)
                {
                    ReturnWDocument = ActiveFile;
                    CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_Success;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Return false if the context items ask to skip conflict detection
        /// </summary>
        /// <returns></returns>
        private bool Need2DetectConflict()
        {
            // Detection is skipped only when the item exists, converts to a boolean, and that
            // boolean is true.
            var ignoreConflictDetection = ContextItems?.ObjectByName("daldaTia.IgnoreConflictDetection");
            bool ignore = false;
            if (ignoreConflictDetection != null && global::daldaTia.Utilities.ExtensionMethods.ToBoolean(ignoreConflictDetection, out ignore) && ignore)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Run the conflict resolution command for the document
        /// </summary>
        private IEnumConflictResolution DetectConflict(IWDocument wDoc, IWDocument wDocOriginal, out IWDocument serverDoc, IWEnumAttemptFileOperation attempt, out string conflictReason, bool promptUser = false)
        {
            Log.TraceEnter();
            conflictReason = string.Empty;
            serverDoc = null;

            if (!Need2DetectConflict())
            {
                return IEnumConflictResolution.IWEnumNoConflict;
            }

            IWCommand conflictCmd = new WConflictResolutionCmd();
            var conflictCmdItems = new WContextItems();
            conflictCmd.Options = Options;
            // The command has IsUIVisible set to promptUser while Initialize runs and to false
            // when Execute runs.
            conflictCmd.IsUIVisible = promptUser;
            conflictCmd.Initialize(conflictCmdItems);
            conflictCmd.IsUIVisible = false;

            conflictCmdItems.Add("daldaTia.SelectedWObject", wDoc);
            conflictCmdItems.Add("daldaTia.SelectedCommand", attempt);
            // The unit-test marker is passed through, even when it is null.
            conflictCmdItems.Add("daldaTia.UnitTest", ContextItems.ObjectByName("daldaTia.UnitTest"));
            if (wDocOriginal != null)
            {
                conflictCmdItems.Add("daldaTia.OriginalDocument", wDocOriginal);
            }

            // Cancel is the default, kept when Execute does not return OK or when no resolution
            // item comes back.
            var resolution = IEnumConflictResolution.IWEnumCancel;
            if (conflictCmd.Execute() == IWConstants.IWCMDRC_OK)
            {
                var objResolution = conflictCmdItems.ObjectByName("daldaTia.ConflictResolution");
                if (objResolution != null)
                {
                    resolution = (IEnumConflictResolution)Convert.ChangeType(objResolution, typeof(IEnumConflictResolution));
                }

                if (resolution != IEnumConflictResolution.IWEnumNoConflict)
                {
                    // A reason is read only for results other than NoConflict, which is what
                    // Execute shows in its message.
                    conflictReason = (string)conflictCmdItems.ObjectByName("daldaTia.ConflictReason");
                }

                // The server document is kept for the save command only when the conflict command
                // returned OK.
                serverDoc = (conflictCmd as WConflictResolutionCmd).ServerDocument;
            }

            // A cancel caused by the server being offline counts as no conflict, so Execute goes
            // on to the save with an empty reason.
            if (resolution == IEnumConflictResolution.IWEnumCancel && conflictCmd.CommandExecuteStatus == IWCommandExecuteStatus.IWCommandStatus_ServerOffline)
            {
                Log.Debug("server offline, ignore conflict detection");
                conflictReason = string.Empty;
                resolution = IEnumConflictResolution.IWEnumNoConflict;
            }

            Log.TraceExit($"document {wDoc?.ID} conflict detection result: {resolution}, {conflictReason}");
            return resolution;
        }

        /// <summary>
        /// Registers the three context-item names listed as accepted through AcceptedContextItems.
        /// </summary>
        private void InitContextItemsHelper()
        {
            _acceptedContextItems.Add("daldaTia.Local.FileFullName");
            _acceptedContextItems.Add("daldaTia.Save.SaveDisposition");
            _acceptedContextItems.Add("daldaTia.Save.SaveAsOption");
        }

        #endregion
    }
}
