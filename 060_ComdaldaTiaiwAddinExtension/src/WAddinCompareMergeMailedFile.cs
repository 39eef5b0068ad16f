/*
 * Compares the open document with the copy recorded as mailed and saves the local file as a new
 * version of the mailed document. Execute reads the mailed-file properties and stops if there are
 * none or if the document has not been saved since the mailed copy was last modified. Otherwise it
 * runs a mailed-file command, whose success callback stores the virtual document it produced in
 * NewVirtualDocument. The local file is then copied over that virtual document's path, has its
 * smart document tag removed, gets a profile and footer, and goes to a new-version command whose
 * success callback fills ReturnWDocument. Both child commands read keys from this object's
 * ContextItems, so keys are added just before a command runs and removed after it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using System.Reflection;

using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.iwCommands;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using Com.daldaTia.IWAddinInterfaces;
using IWORuntime = Com.daldaTia.iwCommandUtilities;
using System.Runtime.InteropServices;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Exposed to COM under a fixed GUID and ProgId with no generated class interface, so COM
    /// clients reach it only through the interfaces it implements; the default member is Name.
    /// </summary>
    [ComVisible(true)]
    [Guid("0BDF7DC3-BB64-4F9D-8167-2F5286027A64")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinCompareMergeMailedFile")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    public class WAddinCompareMergeMailedFile : WAddinCompareMergeFiles
    {
        /// <summary>
        /// Created once in the constructor with its handlers attached, then reinitialized with
        /// fresh context items on every Execute.
        /// </summary>
        protected global::daldaTia.IWInterfaces.IWCommand _mailedFileCmd;

        public WAddinCompareMergeMailedFile() : base()
        {
            // Execute clears this list at the start of each run and adds the saved version to it
            // only on success.
            _aFiles = new Com.daldaTia.iwAddinObjects.WAddinFiles();//policy need the files
            _IWOCallbackHandler = null;

            // this means this class will stand by itself, not relying on another class (such as the docs pane command extension)
            IsUIVisible = false;
            // Zero means no file operation is requested until Execute sets the flags.
            _enumAttFileOps = 0;

            //The name member of this class
            Name = "Com.daldaTia.iwAddinExtension.WAddinCompareMergeMailedFile";

            // Each handler attached here copies the child's context items back into this object,
            // then raises this object's matching event, so listeners see the mailed-file command's
            // stages as this command's own.
            _mailedFileCmd = new global::daldaTia.iwCommands.WMailedFileCmd();
            _mailedFileCmd.OnInitializeUI += MailedFileCmd_OnInitializeUI;
            _mailedFileCmd.PreExecute += MailedFileCmd_PreExecute;
            _mailedFileCmd.ExecuteSucceeded += MailedFileCmd_ExecuteSucceeded;
            _mailedFileCmd.ExecuteFailed += MailedFileCmd_ExecuteFailed;
            _mailedFileCmd.OnCancel += MailedFileCmd_OnCancel;
            _mailedFileCmd.OnRefresh += MailedFileCmd_OnRefresh;
        }

        public override long Execute()
        {
            Log.TraceEnter();
            // Drops files left over from a previous run.
            _aFiles.Clear();
            IWOfficeApplication oOfficeApplication = IntegratedApplication as IWOfficeApplication;
            // When the add-in runs embedded in another container, it stops before any file is
            // touched.
            if (oOfficeApplication != null && oOfficeApplication.IsOperatingInsideOtherContainer())
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IW_COMMAND_EXECUTE_NOOP_SUCCESS;
                Log.TraceExit(string.Format("This operation is not supported when calling from the embedded application : {0}", ApplicationName),
                    (int)IWRetVal.IW_NO_ERROR);
                // The status says no-op success while the return code is IW_ERROR, so a caller
                // must read CommandExecuteStatus to tell this case from a real failure.
                return (int)IWRetVal.IW_ERROR;
            }

            // These flags are set before the mailed-file lookup, so they stay in effect even on
            // the early error returns below.
            _enumAttFileOps = (IW_ATTEMPT_FILE_OPERATION_SAVE | IW_ATTEMPT_FILE_OPERATION_WSAVEAS |
                IW_ATTEMPT_FILE_EXCLUDE_OPEN_FILES | IW_ATTEMPT_FILE_CLOSE_OPEN_FILE);

            // The null-conditional passes a null email when no logged-in user is returned.
            string sMailedProp = BaseOfficeAppPatcher.GetWMailFileProperties(ApplicationObject, _wsFile.Object, _miscUtil.GetLoginUser(true)?.email);
            // An empty or whitespace result means the document carries no mailed-file record,
            // which is treated as an error.
            if (string.IsNullOrWhiteSpace(sMailedProp))
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IW_COMMAND_EXECUTE_ERROR;
                Log.TraceExit();
                return (int)IWRetVal.IW_ERROR;
            }

            // A null result means the stored text could not be turned into mailed-file properties.
            IWMailFileProperties oMailedFile = WMailFileProperties.FromXml(sMailedProp);
            if (oMailedFile == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IW_COMMAND_EXECUTE_ERROR;
                Log.TraceExit();
                return (int)IWRetVal.IW_ERROR;
            }

            DateTime lastSaveTime = BaseOfficeAppPatcher.GetLastSaveTime(ApplicationObject, _wsFile.Object);//get the last save time of selected document
            // DateTime.MinValue means no save time could be read; the comparison is then skipped
            // and the command goes ahead.
            if (lastSaveTime != DateTime.MinValue)
            {
                // With the document last saved at 10:00 and the mailed copy modified at 10:05,
                // there are no local changes to merge, so the command is canceled; equal times
                // cancel as well.
                if (lastSaveTime <= oMailedFile.LastModified)
                {
                    this.CommandExecuteStatus = IWCommandExecuteStatus.IW_COMMAND_EXECUTE_CANCEL;
                    Log.TraceExit();
                    return (int)IWRetVal.IW_ERROR;
                }
            }

            // Passed to the post-execute helper below together with the child command.
            IWEnumConnectionMode iwPrevConnectionMode = ConnectionMode;

            // The mailed-file command reads these keys. The first two are removed again once it
            // has run, so the next Execute can add them again.
            this.ContextItems.Add("daldaTia.MailedDcoumentProperties", oMailedFile);
            this.ContextItems.Add("daldaTia.Local.FileFullName", _wsFile.FullName);
            this.ContextItems.Add("ApplicationName", ApplicationName);
            _mailedFileCmd.Initialize(ContextItems);
            _mailedFileCmd.IsUIVisible  = IsUIVisible;
            _mailedFileCmd.SelectionType = SelectionType;
            _mailedFileCmd.Options = Options;

            // Only MailedFileCmd_ExecuteSucceeded sets this, so clearing it here keeps a document
            // from an earlier run from passing the check below.
            NewVirtualDocument = null;
            long lRetVal = _mailedFileCmd.Execute();

            _miscUtil.UpdateCommandCommonPropertiesPostExecute(this, this._mailedFileCmd, iwPrevConnectionMode);

            this.ContextItems.RemoveByName("daldaTia.MailedDcoumentProperties");
            this.ContextItems.RemoveByName("daldaTia.Local.FileFullName");
            // A nonzero code from the child, or a success that reported no virtual document, ends
            // the run with the child's own code.
            if (lRetVal != 0 || NewVirtualDocument == null)
            {
                Log.TraceExit();
                return lRetVal;
            }
            // Deleting and then copying with overwrite leaves the virtual document's path holding
            // the local file's content; normal attributes clear flags such as read-only so the
            // next steps can write to it.
            FileUtil.DeleteFile(NewVirtualDocument.FullName);
            FileUtil.FileCopy(_wsFile.FullName, NewVirtualDocument.FullName, overwrite: true);
            File.SetAttributes(NewVirtualDocument.FullName, FileAttributes.Normal);
            // The tag is removed, the profile written and the footer updated all before the file
            // is saved as a version.
            RemoveSmartDocumentTag(NewVirtualDocument.FullName);
            IWORuntime.WDocProfileManager.WriteDocumentProfile(NewVirtualDocument.WDocument, NewVirtualDocument.FullName);
            // The bool returned by UpdateFooter is not checked, so a failed footer update does not
            // stop the save.
            UpdateFooter(NewVirtualDocument);

            // The assignment inside the condition makes the version save's result the value this
            // method returns.
            if ((lRetVal = SaveAsNewVersion(NewVirtualDocument.WDocument)) == (int)IWRetVal.IW_NO_ERROR)
            {
                // SAVEAS takes the place of the SAVE flag set earlier, marking that a new version
                // now exists.
                AttemptFileOperation = (IW_ATTEMPT_FILE_OPERATION_SAVEAS | IW_ATTEMPT_FILE_OPERATION_WSAVEAS |
                    IW_ATTEMPT_FILE_EXCLUDE_OPEN_FILES | IW_ATTEMPT_FILE_CLOSE_OPEN_FILE);
                // ReturnWDocument was filled by NewVerCmd_ExecuteSucceeded during
                // SaveAsNewVersion.
                _aFiles.Add(ReturnWDocument);
            }
            Log.TraceExit();
            return lRetVal;
        }

        /// <summary>
        /// Runs the footer command on the given file's document and returns true only when both the
        /// return code and the command's status report success; any exception is logged and yields
        /// false.
        /// </summary>
        private bool UpdateFooter(WAddinFile wsFile)
        {
            bool bRet = false;
            try
            {
                var cmd = new global::daldaTia.iwCommands.WUpdateFooterCmd();
                var contextItems = new global::daldaTia.iwObjects.WContextItems();
                // The context is copied into a new collection, so the selected-object key added
                // next never enters the shared ContextItems.
                contextItems.Append(this.ContextItems);//get the application context item
                contextItems.Add("daldaTia.SelectedWObject", wsFile.WDocument);
                cmd.Options = this.Options;
                cmd.Initialize(contextItems);
                if (cmd.Execute() == (int)IWRetVal.IW_NO_ERROR && cmd.CommandExecuteStatus == IWCommandExecuteStatus.IW_COMMAND_EXECUTE_SUCCESS)
                {
                    bRet =  true;
                }
            }
            catch (Exception exp)
            {
                global::daldaTia.iwObjects.WProdCloudLog.PublishException(ExceptionType.Unexpected, exp, "UpdateFooter");
            }
            return bRet;
        }

        /// <summary>
        /// convert from smart document to cloud document, before save the document to a version
        /// </summary>
        /// <param name="fullName">the output file</param>
        private void RemoveSmartDocumentTag(string fullName)
        {
            // Execute has already removed this key before calling here, and it is removed again
            // afterwards so the shared collection ends as it started; the command's result is not
            // checked.
            this.ContextItems.Add("daldaTia.Local.FileFullName", fullName);
            global::daldaTia.iwCommands.WEditActionCmd cmd = new global::daldaTia.iwCommands.WRemoveSmartDocumentTagCmd();
            cmd.Initialize(this.ContextItems);
            cmd.Options = this.Options;
            cmd.Execute();
            this.ContextItems.RemoveByName("daldaTia.Local.FileFullName");
        }

        // file manager's call backs
        protected void MailedFileCmd_OnRefresh(object sender, EventArgs e)
        {
            // Events from a sender of any other type are ignored.
            WMailedFileCmd cmd = (sender as WMailedFileCmd);
            if (cmd != null)
            {
                //update the context items incase something changes after version was saved
                this.ContextItems.Replace(cmd.ContextItems);
                Fire_OnRefresh();
            }
        }

        protected void MailedFileCmd_PreExecute(object sender, WCommandCallbackEventArgs e)
        {
            WMailedFileCmd cmd = (sender as WMailedFileCmd);
            if (cmd != null)
            {
                //update the context items incase something changes after version was saved
                this.ContextItems.Replace(cmd.ContextItems);

                // The status is set before the event fires, so listeners can read which stage the
                // command is in.
                this.CommandExecuteStatus = IWCommandExecuteStatus.IW_COMMAND_EXECUTE_PREEXECUTE;
                Object oUI = e.UI;
                IWEnumCallbackStatusType eCB = IWEnumCallbackStatusType.IW_CALLBACK_STATUS_CONTINUE_EXECUTE;
                // The UI object and callback status are passed by ref so listeners can swap the UI
                // or stop execution; both are written back into e so the mailed-file command acts
                // on the listeners' choice.
                this.Fire_PreExecute(ref oUI, ref eCB);
                e.CommandCallbackStatus = eCB;
                e.UI = oUI;
            }
        }

        protected void MailedFileCmd_OnInitializeUI(object sender, WCommandCallbackEventArgs e)
        {
            WMailedFileCmd cmd = (sender as WMailedFileCmd);
            if (cmd != null)
            {
                //update the context items incase something changes after version was saved
                this.ContextItems.Replace(cmd.ContextItems);

                // Same pattern as PreExecute, but for the stage before the child shows its UI.
                this.CommandExecuteStatus = IWCommandExecuteStatus.IW_COMMAND_EXECUTE_PREUI;
                Object oUI = e.UI;
                IWEnumCallbackStatusType eCB = IWEnumCallbackStatusType.IW_CALLBACK_STATUS_CONTINUE_EXECUTE;
                this.Fire_OnInitilizeUI(ref oUI, ref eCB);
                e.CommandCallbackStatus = eCB;
                e.UI = oUI;
            }
        }

        protected void MailedFileCmd_OnCancel(object sender, EventArgs e)
        {
            WMailedFileCmd cmd = (sender as WMailedFileCmd);
            if (cmd != null)
            {
                //update the context items incase something changes after version was saved
                this.ContextItems.Replace(cmd.ContextItems);

                this.CommandExecuteStatus = IWCommandExecuteStatus.IW_COMMAND_EXECUTE_CANCEL;
                // Only the status and the event are forwarded; Execute then finds
                // NewVirtualDocument still null and returns the child's code.
                this.Fire_OnCancel();
            }
        }

        protected void MailedFileCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            WMailedFileCmd cmd = (sender as WMailedFileCmd);
            if (cmd != null)
            {
                //update the context items incase something changes after version was saved
                this.ContextItems.Replace(cmd.ContextItems);
                this.CommandExecuteStatus = IWCommandExecuteStatus.IW_COMMAND_EXECUTE_FAILED;
                Object oUI = e.UI;
                // Unlike the other callbacks, this one starts from the child's own status instead
                // of continue.
                IWEnumCallbackStatusType eCB = e.CommandCallbackStatus;
                this.Fire_ExecuteFailed(e.Error, ref oUI, ref eCB);
                e.UI = oUI;
                e.CommandCallbackStatus = eCB;
            }
        }

        protected void MailedFileCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            WMailedFileCmd cmd = (sender as WMailedFileCmd);
            if (cmd == null) return;
            //update the context items incase something changes after version was saved
            this.ContextItems.Replace(cmd.ContextItems);
            // The mailed-file command leaves its virtual document under this key; anything that is
            // not a WDocument is ignored.
            WDocument wDiffDoc = this.ContextItems.ObjectByName("daldaTia.Save.VirtualDocument")as WDocument;
            if (wDiffDoc != null)
            {
                // An existing instance is reused and has its path and document overwritten.
                if (NewVirtualDocument == null)
                {
                    NewVirtualDocument = new WAddinFile();
                }
                NewVirtualDocument.FullName = wDiffDoc.FilePath;
                NewVirtualDocument.WDocument = wDiffDoc;
                Log.TraceExit(string.Format("virtual document's id is {0} and path is {1}",wDiffDoc.VirtualID, wDiffDoc.FilePath));
            }
        }

        WAddinFile NewVirtualDocument { get; set; }

        /// <summary>
        /// Runs the new-version command on the prepared virtual document and returns IW_NO_ERROR
        /// only when its success callback has filled ReturnWDocument.
        /// </summary>
        protected long SaveAsNewVersion(IWDocument virtualDoc)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.IW_COMMAND_EXECUTE_PREUI;
            IWEnumConnectionMode iwPrevConnectionMode = ConnectionMode;

            var cmd = new global::daldaTia.iwCommands.WNewVersionCmd();
            var contextItems = new global::daldaTia.iwObjects.WContextItems();
            // Selection and result keys are removed from the shared context before it is copied,
            // so stale values from earlier commands do not reach the new-version command.
            this.ContextItems.RemoveByName("daldaTia.SelectedWObject");
            this.ContextItems.RemoveByName("daldaTia.SelectedWObjects");
            this.ContextItems.RemoveByName("daldaTia.NewVersion.Document");
            contextItems.Append(this.ContextItems);//get the application context item
            cmd.ExecuteSucceeded += NewVerCmd_ExecuteSucceeded;
            cmd.ExecuteFailed += NewVerCmd_ExecuteFailed;
            cmd.OnCancel += NewVerCmd_OnCancel;

            //let the mail app take care of the new version dialog
            contextItems.Add("daldaTia.Save.VirtualDocument", virtualDoc);
            contextItems.Add("daldaTia.Local.FileFullName", virtualDoc.FilePath);
            bool bRename = false;
            string tobeRemove =string.Empty;
            // If the file is locked or already open in the application, the command is pointed at
            // another importable path; bRename is true only when that path differs from the
            // original, compared without case, so the copy can be deleted afterwards.
            if (FileUtil.IsInUse(virtualDoc.FilePath) || BaseOfficeAppPatcher.GetOfficeObjectByFileName(this.ApplicationObject, virtualDoc.FilePath) != null)
            {
                tobeRemove = FileUtil.GetValidImportableFile(virtualDoc.FilePath, useTempFolder: true);
                bRename = (string.Compare(tobeRemove, virtualDoc.FilePath, true) != 0);
                contextItems.Add("daldaTia.Local.FileFullName", tobeRemove);
            }
            contextItems.Add("daldaTia.Import.DocExtion", virtualDoc.DocExtension);
            contextItems.Add("ApplicationName", ApplicationName);
            // The version is saved with close disposition and a write lock.
            contextItems.Add("daldaTia.Save.SaveDisposition", IWEnumSaveDisposition.IW_SAVEDISPOSITION_CLOSE);
            contextItems.Add("daldaTia.Save.SaveAsOption", IWEnumFileLockOption.IW_FILELOCK_WRITE);

            cmd.IsUIVisible = this.IsUIVisible;
            cmd.Options = this.Options;
            cmd.Initialize(contextItems);
            // Cleared so only this run's success callback can signal success.
            ReturnWDocument = null;
            cmd.Execute();

            _miscUtil.UpdateCommandCommonPropertiesPostExecute(this, cmd, iwPrevConnectionMode);
            if (bRename)
            {
                FileUtil.DeleteFile(tobeRemove);
            }

            // Only the local copy is cleared; the shared ContextItems is left unchanged.
            contextItems.Clear(null);

            // Success is judged only by ReturnWDocument, not by the command's return code, and
            // ReturnWDocument is cleared before each run.
            return (ReturnWDocument == null) ? (long)IWRetVal.IW_ERROR : (long)IWRetVal.IW_NO_ERROR;
        }

        protected void NewVerCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            // Only the status changes; ReturnWDocument stays null, so SaveAsNewVersion reports an
            // error.
            this.CommandExecuteStatus = IWCommandExecuteStatus.IW_COMMAND_EXECUTE_FAILED;
        }

        protected void NewVerCmd_OnCancel(object sender, EventArgs e)
        {
            this.CommandExecuteStatus = IWCommandExecuteStatus.IW_COMMAND_EXECUTE_CANCEL;
        }

        protected void NewVerCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            WNewVersionCmd cmd = sender as WNewVersionCmd;
            // The new version is read from the child command's own context, not from this object's
            // context.
            Object oVal = cmd.ContextItems.ObjectByName("daldaTia.NewVersion.Document");
            if (oVal != null)
            {
                this.CommandExecuteStatus = IWCommandExecuteStatus.IW_COMMAND_EXECUTE_SUCCESS;
                global::daldaTia.iwObjects.WDocument wDoc = oVal as global::daldaTia.iwObjects.WDocument;
                if (wDoc != null && string.IsNullOrEmpty(wDoc.DocExtension))
                {
                    // A missing extension is taken from the local file.
                    wDoc.DocExtension = _wsFile.Extension;
                }

                if (!string.IsNullOrEmpty(wDoc.DocExtension))
                {
                    // A leading dot is dropped, so ".docx" becomes "docx".
                    wDoc.DocExtension = wDoc.DocExtension.TrimStart('.');
                }

                if (ReturnWDocument == null)
                {
                    ReturnWDocument = new WAddinFile();
                }

                // Repeated success callbacks reuse one instance, and the last call's values win.
                ReturnWDocument.FullName = wDoc.FilePath;
                ReturnWDocument.WDocument = wDoc;
            }
        }

        WAddinFile ReturnWDocument { get; set; }
    }
}
