/*
 * Implements a Save & Sync command that saves the active Office document back to the server by
 * overwriting its existing document. Enabled runs a chain of checks before deferring to the base
 * class: cached document, supported host, connection, virtual, read-only and declared state,
 * portable document, options, and visibility. ConnectionMode is derived from the server of the
 * cached document. Execute resolves the active file, requires a connected mode and hands off to
 * RunFileSaveCmd. That method runs a WFileSaveCmd on a copy of the context items and listens to
 * its success and cancel events. The success handler fills ReturnWDocument, which Execute clears
 * at the start of each run.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using daldaTia.Common.Properties;
using daldaTia.iwCommands;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

using WOptionsManager = daldaTia.iwObjects.WOptionsManager;

namespace Com.daldaTia.iwAddinExtension
{

    [ComVisible(true), Guid("ED8DD90D-3412-401F-8BE3-B1C3F5BF3BE4"),
        ProgId("Com.daldaTia.iwAddinExtension.WAddinSavenSync"),
        ClassInterface(ClassInterfaceType.None),
        DefaultMember("Name")]
    public class WAddinSavenSync : WAddinBaseCommand, IWAddinSavenSync
    {
        // Exposed variables
        private ArrayList _acceptedContextItems;
        /// <summary>
        /// Names of the context items this command reports back. It is filled by
        /// InitContextItemsHelper.
        /// </summary>
        private ArrayList _returnedContextItems;

        // internal use.
        private readonly MiscUtil _miscUtil;
        private readonly object _lock; // control access to internal functions

        /// <summary>
        /// Both lists must exist before InitContextItemsHelper runs, because that helper adds names
        /// to each of them. The command is a document command and is shown in the UI by default.
        /// </summary>
        public WAddinSavenSync()
        {
            _lock = new object();
            Name = "Com.daldaTia.iwAddinExtension.WAddinSavenSync";
            CommandType = IWCommandType.ecmDocumentCommand;

            Label = LocalizableResources.LABEL_SAVE_N_SYNC;
            Supertip = Screentip = Description = LocalizableResources.SUPERTIP_SAVE_N_SYNC;

            _acceptedContextItems = new ArrayList();
            _miscUtil = new MiscUtil();

            _acceptedContextItems = new ArrayList();
            _returnedContextItems = new ArrayList();

            IsUIVisible = true;

            InitContextItemsHelper();
        }

        #region Accessor Functions

        /// <summary>
        /// Context items accepted by this command.
        /// </summary>
        public override ArrayList AcceptedContextItems
        {
            get
            {
                return _acceptedContextItems;
            }
            set
            {
                _acceptedContextItems = value;
            }
        }


        public override ArrayList ReturnedContextItems
        {
            get
            {
                return _returnedContextItems;
            }
            set
            {
                _returnedContextItems = value;
            }
        }
        #endregion

        #region private methods\properties
        
        /// <summary>
        /// Deduce if DaldaTia addin can perform Save&Sync action on the action
        /// </summary>
        public bool IsSaveAllowed => BaseOfficeAppPatcher.IsSaveAllowed(this.ApplicationObject, true);

        #endregion

        #region Public Properties

        /// <summary>
        /// Each check returns false at its first failure, so base.Enabled is consulted only when
        /// every check passes. The lock makes concurrent callers evaluate one at a time.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Lock incoming requests
                lock (_lock)
                {                    
                    var activeFileCache = ActiveFile as IWAddinFileCache;
                    // Without a cached file or a cached server document there is nothing to sync.
                    if (activeFileCache == null) return false;

                    IWDocument wDoc = activeFileCache.CachedWDocument;
                    if (wDoc == null) return false;

                    // not interested in document that are not opened in word
                    if (!_miscUtil.IsSupportedOfficeAddin(this.ApplicationObject))
                        return false;

                    // check if server is unreachable.
                    if (ConnectionMode == IWEnumConnectionMode.ecmConnectMode2)
                        return false;

                    // The command is disabled for a virtual document whose ID equals its virtual
                    // ID (compared case-insensitively), a read-only file, or a declared document.
                    // A virtual document with a distinct ID passes this check.
                    if ((wDoc.IsVirtual && String.Compare(wDoc.ID, wDoc.VirtualID, StringComparison.OrdinalIgnoreCase) == 0) ||
                        ActiveFile.ReadOnly || wDoc.Is_Declared)
                    {
                        return false;
                    }

                    // Refer to WDocumentManager
                    if (WPortableManager.IsPortableDocument(wDoc))
                        return false;

                    // Supportability settings requirement
                    if (WOptionsManager.GetPreserveOldVersionInfo(this.Options) == 1)
                        return false;

                    if (ConnectionMode == IWEnumConnectionMode.ecmConnectMode2) // offline
                        return false;

                    // IDocument::IsVisible will hang when word closes.
                    IWOfficeApplication objOfficeApplication = IntegratedApplication as IWOfficeApplication;
                    // Only a document that exists and is not visible disables the command. A host
                    // without an active document does not.
                    if (objOfficeApplication != null)
                    {
                        IWOfficeDocument objOfficeDocument = objOfficeApplication.ActiveDocument;
                        if (objOfficeDocument != null && !objOfficeDocument.IsVisible)
                            return false;
                    }

                    return base.Enabled;
                }
            }
        }

        /// <summary>
        /// The command hides itself when the common/FileSave option names the Save &amp; Sync
        /// command, compared case-insensitively. An empty or different value defers to
        /// base.Visible.
        /// </summary>
        public override bool Visible
        {
            get
            {
                // If this command is configured to replace the FileSave command, hide this cmd
                string optVal = WOptionsManager.GetOptionValue(this.Options, "common", 
                    "FileSave", "");

                if (!String.IsNullOrEmpty(optVal) && String.Compare(optVal, "daldaTia.WorkSiteSavenSync", true) == 0)
                    return false;

                return base.Visible;         
            } 
        }        


        /// <summary>
        /// Active file object
        /// </summary>
        public IWAddinFile ActiveFile { get; set; }    

        /// <summary>
        /// One of the following values:<br />
        /// 0 = ecmUnknown <br />
        /// 1 = ecmConnectMode1<br />
        /// 2 = ecmConnectMode2<br />
        /// 3 = ecmLoginCanceled<br />
        /// </summary>
        public override IWEnumConnectionMode ConnectionMode
        {
            // The checks are ordered: connected wins over login-cancelled, which wins over
            // unreachable. If the file, document or server is missing, every null-conditional test
            // is false and the result is ecmUnknown.
            get
            {
                IWDaldaTiaServer server = (this.ActiveFile as IWAddinFileCache)?.CachedWDocument?.Server;
                if (server?.Connected == true)
                {
                    return IWEnumConnectionMode.ecmConnectMode1;
                }
                else if (server?.LoginCanceled == true)
                {
                    return IWEnumConnectionMode.ecmLoginCanceled;
                }
                else if (server?.LastReachableStatus == IWReachableStates.ecmUnreachable)
                {
                    return IWEnumConnectionMode.ecmConnectMode2;
                }
                else return IWEnumConnectionMode.ecmUnknown;
           }
        }

        public string FileName { get; set; }

        /// <summary>
        /// WDocument object that is created on Execute command which hold DMS DocSecurity.
        /// </summary>
        public IWAddinFile ReturnWDocument { get; set; }

        /// <summary>
        /// Same test as IsSaveAllowed, exposed under a second name.
        /// </summary>
        public bool IsSyncToServerAllowed => BaseOfficeAppPatcher.IsSaveAllowed(this.ApplicationObject, true);

        #endregion

        #region Overwriten IWAddinBase Members

        /// <summary>
        /// Saves active word document to DMS<br />
        /// This version of DocSave does not allow user to change the name, Save As. <br />
        /// Calls <see cref="WFileSaveCmd.Execute"/>.<br />
        /// </summary>
        public override long Execute()
        {
            Log.TraceEnter();

            // base.Execute runs first and its result is ignored. The value returned comes only
            // from the steps below.
            base.Execute();

            // Reset the Save&Sync WDocument object 
            ReturnWDocument = null;

            // -1 is returned by every early exit.
            long retVal = -1;

            // cache file by name into activefile; 
            IWAddinFile cachedActiveFile = ActiveFile;
            // GetAcceptAddinFile receives FileName and may replace the file through the ref
            // argument. ActiveFile is updated only when the call succeeds.
            if (!_miscUtil.GetAcceptAddinFile(this, ref cachedActiveFile, ApplicationObject, FileName))
            {
                CommandExecuteStatus = IWCommandExecuteStatus.ecmFailed;
                _miscUtil.Fire_ExecuteFailed(this, LocalizableResources.E_MISSING_FILE);
                Log.TraceExit();

                return retVal;
            }
            ActiveFile = cachedActiveFile;

            IWDocument activeWDoc = ActiveFile?.WDocument;
            if (activeWDoc == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.ecmFailed;
                _miscUtil.Fire_ExecuteFailed(this, LocalizableResources.E_MISSING_FILE);
                Log.TraceExit();

                return retVal;
            }

            // Any mode other than connected, including unknown and login-cancelled, stops here
            // without firing ExecuteFailed.
            if (ConnectionMode != IWEnumConnectionMode.ecmConnectMode1)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.ecmAbortAutoCheckin; // set to abortAutoCheckin to prevent next execution failed and show error to user.
                Log.TraceExit();

                return retVal;
            }

            // An unsaved file, with UI visible and no unit-test marker, is only logged. The save
            // still proceeds.
            if (!BaseOfficeAppPatcher.IsFileSaved(ApplicationObject, ActiveFile.Object) && IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
            {
                Log.Debug(string.Format("{0} has not been saved. ", ActiveFile.FullName));                
            }
            
            // The result of the save command becomes this command's return value.
            retVal = RunFileSaveCmd(activeWDoc);
            
            Log.TraceExit();

            return retVal;
        }

        #endregion

        #region Custom SaveAs File Member

        /// <summary>
        /// This will prompt user for the desired save mode, new version, new document and cancel operation.<br />
        /// Without a conflict, don't prompt user and overwrite
        /// </summary>
        public IWEnumSaveDisposition GetSaveDisposition()
        {
            string msg;
            // A failed or inconclusive detection returns enumUnknownConflict. That value is
            // treated as a conflict below.
            IEnumConflictResolution conflictResult = DetectConflict(this.ActiveFile?.WDocument, out msg);
            if (conflictResult != IEnumConflictResolution.enumNoConflict)
            {
                // Yes is the default, so without UI, or when the unit-test marker is set, a
                // conflict always produces a new version.
                DialogResult result = DialogResult.Yes;
                if (IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                {
                    using (new EnableThemingInScope(true))
                    {
                        result = iwMessageBox.Show(msg, true,
                            LocalizableResources.IDS_NEWVERSION, true, LocalizableResources.IDS_NEWDOCUMENT);
                    }
                }

                Log.Debug(msg);

                // Yes maps to a new version, No to a new document, and Cancel to no disposition.
                switch (result)
                {
                    case DialogResult.No:
                        return IWEnumSaveDisposition.ecmNewDocument;
                    case DialogResult.Cancel:
                        return IWEnumSaveDisposition.ecmSaveDispositionNA;
                    default:
                        return IWEnumSaveDisposition.ecmNewVersion;
                }
            }
            else
            {
                return IWEnumSaveDisposition.ecmOverWrite;
            }
        }


        #endregion

        #region Private files

        /// <summary>
        /// Builds a new context collection from this command's items and adds the original
        /// document, an overwrite disposition, a read-write lock and the application name. The keys
        /// added here therefore do not go into this command's own ContextItems.
        /// </summary>
        private long RunFileSaveCmd(IWDocument wDoc)
        {
            Log.TraceEnter();
            if (wDoc == null)
            {
                Log.TraceExit();
                return -1;
            }
            var saveAsOption = IWEnumFileLockOption.ecmReadWriteLock;

            var saveCmd =  new WFileSaveCmd();
            WContextItems args = new WContextItems();
            args.Append(this.ContextItems);

            args.Add("daldaTia.OriginalDocument", wDoc);
            args.Add("daldaTia.Save.SaveDisposition", IWEnumSaveDisposition.ecmOverWrite);            
            args.Add("daldaTia.Save.SaveAsOption", IWEnumFileLockOption.ecmReadWriteLock);
            args.Add("ApplicationName", ApplicationName);
            args.Add("daldaTia.Save.SaveAsOption", saveAsOption);

            // Handlers are attached before Execute, so success and cancel raised during the run
            // update this command.
            saveCmd.ExecuteSucceeded += FileSaveCmd_ExecuteSucceeded;
            saveCmd.OnCancel += FileSaveCmd_OnCancel;            
            saveCmd.Initialize(args);            
            long retVal = saveCmd.Execute();

            // An OK return paired with an error status is reported as -1.
            if (retVal == IWConstants.IWCMDRC_OK && saveCmd.CommandExecuteStatus == IWCommandExecuteStatus.ecmError)
            {
                retVal = -1; // -1 for user abort command.
            }

            // Report failure to user when check-in failed - The saveCmd's exception is already taken of the owner command
            else if (retVal == IWConstants.IWCMDRC_ERROR && saveCmd.CommandExecuteStatus == IWCommandExecuteStatus.ecmAbortAutoCheckin
                    && IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
            {
                // The offline-save warning is shown only for an error return whose status is
                // abortAutoCheckin, with UI visible and no unit-test marker.
                iwMessageBox.Show(string.Format(LocalizableResources.IDB_SAVE_OFFLINE,
                    WDocumentManager.GetFormattedFileName(wDoc, Options, IWEnumCaptionFormatType.ecmLabel),
                    LocalizableResources.IDS_SERVER_UNREACHABLE),
                    LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Able to list to command execution status change immediately i.e property change event handler
            CommandExecuteStatus = saveCmd.CommandExecuteStatus;            
            
            Log.TraceExit();
            return retVal;
        }
 

        /// <summary>
        /// Only a WFileSaveCmd sender marks this command aborted. If the event fires during
        /// saveCmd.Execute, RunFileSaveCmd later replaces this status with the save command's own
        /// status.
        /// </summary>
        private void FileSaveCmd_OnCancel(object sender, EventArgs e)
        {
            if (sender is WFileSaveCmd)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.ecmAbortCommand;
            }
        }

        private void FileSaveCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            WFileSaveCmd saveCmd = sender as WFileSaveCmd;
            if (saveCmd != null)
            {
                // The save command reports its resulting document under the UpdatedDocument key,
                // which is the one name listed in ReturnedContextItems.
                WDocument updatedDocument = saveCmd.ContextItems.ObjectByName("daldaTia.UpdatedDocument") as WDocument;
                if (updatedDocument != null)
                {                    
                    // The new file wrapper keeps the active file's path and cached Office document
                    // but carries the updated server document. ActiveFile is cast to
                    // IWAddinFileCache to reach that cached document.
                    ReturnWDocument = new WAddinFile() { Path = ActiveFile.FullName, WDocument = updatedDocument,                     
                        CachedOfficeDocument = (ActiveFile as IWAddinFileCache).CachedOfficeDocument};

                    // Officially update the cached wdocument
                    WDocProfileManager.WriteDocumentProfile(updatedDocument, updatedDocument.FilePath);
                }
                else // Save without DMS explorer the WDocument is null at the beginning
                {
                     ReturnWDocument = ActiveFile;
                }
            }
        }

        /// <summary>
        /// Detect conflict resolution on the given server document
        /// </summary>
        /// <param name="serverDoc"></param>
        /// <param name="conflictReason">Reason of the detected conflict.</param>
        /// <returns>Returns flags which indicate confliting documents exists</returns>
        private IEnumConflictResolution DetectConflict(IWDocument serverDoc, out string conflictReason)
        {
            Log.TraceEnter();
            
            conflictReason = string.Empty;

            // Runs a conflict resolution command with its UI turned off. After Execute, the
            // verdict and reason are read back from args.
            IWCommand conflictCmd = new WConflictResolutionCmd();
            WContextItems args = new WContextItems();
        
            conflictCmd.Options = Options;
            conflictCmd.IsUIVisible = false;
            conflictCmd.Initialize(args);

            (conflictCmd as WConflictResolutionCmd).ServerDocument = serverDoc;
            args.Add("daldaTia.SelectedWObject", serverDoc);
            args.Add("daldaTia.SelectedCommand", IWEnumAttemptFileOperation.ecmSaveAddin);

            // Stays enumUnknownConflict when the command fails, throws or sets no result.
            // GetSaveDisposition treats that as a conflict.
            IEnumConflictResolution retVal = IEnumConflictResolution.enumUnknownConflict;
            try
            {
                long lRet = conflictCmd.Execute();
                if (lRet == IWConstants.IWCMDRC_OK)
                {
                    object resultObj = args.ObjectByName("daldaTia.ConflictResolution");
                    if (resultObj != null)
                    {
                        retVal = (IEnumConflictResolution)Convert.ChangeType(resultObj, typeof(IEnumConflictResolution));
                    }
                    if (retVal != IEnumConflictResolution.enumNoConflict)
                    {
                        // The reason is read only for a non-empty conflict verdict. With no
                        // conflict it stays an empty string.
                        conflictReason = (string)args.ObjectByName("daldaTia.ConflictReason");
                    }
                }
            }
            catch (Exception exp)
            {
                // Exceptions are only logged, so the caller always receives a verdict.
                WProdCloudLog.PublishException(ExceptionType.DebugException, exp, "WFileCheckinCmd::DetectConflict");
            }

            Log.Debug(string.Format("document {0} conflict detection result: {1}", serverDoc?.ID, retVal));
            Log.TraceExit();

            return retVal;
        }

        /// <summary>
        /// Helper: Init Context Items
        /// </summary>
        private void InitContextItemsHelper()
        {
            //Accepted Context Item
            _acceptedContextItems.Add("daldaTia.Local.FileFullName");
            _acceptedContextItems.Add("daldaTia.Save.SaveDisposition");
            _acceptedContextItems.Add("daldaTia.Save.SaveAsOption");

            //Returned Context Iem
            _returnedContextItems.Add("daldaTia.UpdatedDocument");
        }

        #endregion
    }
}
