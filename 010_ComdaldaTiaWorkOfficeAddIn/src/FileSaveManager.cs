using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using Com.daldaTia.iwCommandUtilities;
using WOptionsManager = Com.daldaTia.iwCommandUtilities.WOptionsManager;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using daldaTia.Work.Integration.Objects;
using daldaTia.Work.Tools;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// Manages operations related to file save in the add-in. 
    /// </summary>
    public class FileSaveManager : IDisposable
    {
        #region Member Variables

        /// <summary>
        /// CommandsManager reference
        /// </summary>
        private readonly CommandsManager _cmdMgr;

        private PostFilesSaveManager _postFileSaveManager;

        /// <summary>
        /// The map is keyed by document ID and only ever holds iwSaveAsConflict. HandleFileClose
        /// reads it to choose between unlocking and a normal close.
        /// </summary>
        private readonly Dictionary<string, IWEnumSaveDisposition> _conflictIDMap;

        private readonly object _lock = new object();
        #endregion
        #region Events

        internal event DocumentAfterSaveAsEventHandler DocumentAfterLocalSaveAs;
        internal event DocumentBeforeCloseEventHandler DocumentBeforeClose;
        internal event DocumentDeletedEventHandler DocumentDeleted;

        #endregion
        #region Constructors

        /// <summary>
        /// Prevents a default instance of the <see cref="FileSaveManager"/> class from being created.
        /// </summary>
        protected FileSaveManager()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSaveManager"/> class.
        /// </summary>
        /// <param name="cmdMgr">The CommandsManager instance.</param>
        public FileSaveManager(CommandsManager cmdMgr)
        {
            // The post-save manager receives this instance, so it must be created after _cmdMgr is
            // set.
            _cmdMgr = cmdMgr;
            _postFileSaveManager = new PostFilesSaveManager(this);
            _conflictIDMap = new Dictionary<string, IWEnumSaveDisposition>();

            // These subscriptions are removed in Dispose.
            _cmdMgr.ManagedFileBeforeClose += CommandsManager_ManagedFileBeforeClose;
            _cmdMgr.ManagedDocumentDeleted += CommandsManager_ManagedDocumentDeleted;
        }

        #endregion

        #region Manager Events Processing Functions

        /// <summary>
        /// Deletions are relayed with this instance as sender; null arguments are dropped.
        /// </summary>
        private void CommandsManager_ManagedDocumentDeleted(object sender, FileDeletedEventArgs args)
        {
            if (args != null)
            {
                DocumentDeleted?.Invoke(this, args);
            }
        }

        /// <summary>
        /// Close notifications are relayed with this instance as sender; null arguments are
        /// dropped.
        /// </summary>
        private void CommandsManager_ManagedFileBeforeClose(object sender, FileBeforeCloseEventArgs args)
        {
            if (args != null)
            {
                DocumentBeforeClose?.Invoke(this, args);
            }
        }

        #endregion

        #region Public Functions - Raised From the AddIn

        /// <summary>
        /// Save the active document and DMS share document and to daldaTia.
        /// </summary>
        /// <param name="wSaveFile">IWAddinSavenSync Object.</param>
        /// <param name="Cancel">Out parameter.</param>
        /// <returns>Current File on which operations is performed orreturns null if error occurs.</returns>
        public IWAddinFile SavenSyncTodaldaTia(IWAddinSavenSync wSaveFile, ref bool Cancel)
        {
            Log.TraceEnter();

            IWAddinFile wCurrentFile = null;
            bool longTrace = false;
            try
            {
                // A file name left in the context by an earlier operation is cleared before this
                // one starts.
                _cmdMgr.ContextItems?.RemoveByName("daldaTia.Local.FileFullName");

                if (wSaveFile == null)
                {
                    // When no command is supplied, the SavenSync command is fetched and has its
                    // base interface set before use.
                    var cmd = _cmdMgr.GetCommandByID("daldaTia.WorkSiteSavenSync", true);
                    _cmdMgr.SetBaseInterface(ref cmd);
                    wSaveFile = cmd as IWAddinSavenSync;
                }

                if (wSaveFile == null || !wSaveFile.IsSyncToServerAllowed)
                {
                    Cancel = true;
                    Log.TraceExit();
                    return null;
                }

                wCurrentFile = wSaveFile.ActiveFile;
                if (wCurrentFile == null)
                {
                    _cmdMgr.GetActiveDocument4WAddinFile(_cmdMgr.WOptions, ref wCurrentFile, false);
                    longTrace = true; // prevent long travel being printed multiple times
                }

                if (wCurrentFile == null || wCurrentFile.WDocument == null)
                {
                    Log.TraceExit("missing current WDocument.");
                    return null;
                }

                // The base interface is applied again through IWAddinBaseInterface3 and the result
                // cast back. A command that does not survive both casts aborts the sync.
                var cmdAfterSetInterface = wSaveFile as IWAddinBaseInterface3;
                _cmdMgr.SetBaseInterface(ref cmdAfterSetInterface);
                wSaveFile = cmdAfterSetInterface as IWAddinSavenSync;

                if (wSaveFile == null)
                {
                    Log.TraceExit("IWAddinSavenSync cannot be loaded.");
                    return null;
                }

                // A context item named daldaTia.UnitTest skips the local save step. Otherwise a
                // false result from SavingDocument aborts, and Cancel may already have been set by
                // it.
                if (_cmdMgr.ContextItems?.ObjectByName("daldaTia.UnitTest") == null &&
                    !Patcher.BaseOfficeAppPatcher.SavingDocument(_cmdMgr.Application, wCurrentFile, ref Cancel))
                {
                    Log.Error(String.Format("Unable to save the file {0} locally", wCurrentFile.FullName));
                    Log.TraceExit();
                    return null;
                }

                wSaveFile.IntegratedApplication = this.WOfficeApplication;
                wSaveFile.ActiveFile = wCurrentFile;

                var saveDispType = wSaveFile.GetSaveDisposition();
                // An unknown disposition cancels the operation.
                if (saveDispType == IWEnumSaveDisposition.iwUnknown)
                {
                    Cancel = true;
                    Log.TraceExit();
                    return null;
                }

                // Every disposition other than iwNewVersion goes through SaveTodaldaTia with the
                // document ID in the conflict map. A close raised during that save then unlocks
                // instead of running the normal close, and this path always returns null.
                if (saveDispType != IWEnumSaveDisposition.iwNewVersion)
                {
                    // Passed as CancelDefault; its result is not used here.
                    bool unused = false;          
                    
                    Add2ConflictMap(wCurrentFile);
                    
                    SaveTodaldaTia(wCurrentFile, null, saveDispType,
                        true, null, null, ref unused, ref Cancel);
                    
                    // The map entry lives only for the duration of this save.
                    RemoveFromConflictMap(wCurrentFile);

                    Log.TraceExit();
                        return null;
                }

                UpdateLinkStreamInfo(wCurrentFile);

                _cmdMgr.UpdateLinkContentType(wCurrentFile?.WDocument, wCurrentFile?.Object, wCurrentFile?.FullName);

                if (wCurrentFile.WDocument.MissedRequiredFields)
                {
                    var iwServer = wCurrentFile.WDocument.Server;
                    StringBuilder sb = new StringBuilder();

                    foreach (WSProfileAttributeID attnameid in wCurrentFile.WDocument.RequiredFields)
                    {
                        object val = wCurrentFile.WDocument.GetAttributeValueByID(attnameid);
                        if (val == null || string.IsNullOrEmpty(val.ToString()))
                        {
                            if (sb.Length > 0)
                            {
                                sb.Append(", ");
                            }

                            // The lookup key and the fallback label are the attribute name with
                            // "imProfile" removed, for example imProfileLastEditDate becomes
                            // "LastEditDate". Missing fields are joined with ", ", as in "A, B".
                            sb.Append(iwServer.Captions.GetLabelByID(attnameid.ToString().Replace("imProfile", ""), attnameid.ToString().Replace("imProfile", "")));
                        }
                    }

                    if (sb.Length > 0)
                    {
                        iwMessageBox.Show(string.Format(global::daldaTia.Common.Properties.LocalizableResources.MISSING_REQUIRED_FIELDS, sb), global::daldaTia.Common.Properties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        _cmdMgr.RaiseCommandFiredEvent(wCurrentFile.WDocument, "daldaTia.EditProfile");
                    }

                    // The save is canceled whenever MissedRequiredFields is set, even if every
                    // listed field has a value and no message was shown. The file is returned so
                    // the caller can act on it.
                    Cancel = true;
                    Log.TraceExit();
                    return wCurrentFile;
                }


                wSaveFile.IsUIVisible = true;
                // SavenSync shows the save UI, while SyncTodaldaTia runs the same command with the
                // UI hidden.
                wSaveFile.ActiveFile = wCurrentFile;
                var ret = wSaveFile.Execute();

                _cmdMgr.UpdateGlobalCache(wSaveFile);
                Log.TraceExit(String.Format("wSaveFile return : {0}", ret));

                return wCurrentFile;
            }
            catch (Exception ex)
            {
                //Raise exception event
                WProdCloudLog.PublishException(ExceptionType.iwcmd, ex, string.Empty);

                string msg = String.Format(global::daldaTia.Common.Properties.LocalizableResources.ERROR_FILEHANDLER, wSaveFile.Name);

                using (var enableThemingInScope = new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(msg, ex);
                }
            }
            finally
            {
                // Only a file resolved here from the active document is disposed; a file the
                // caller supplied stays alive.
                if (longTrace)
                    // dispose IWAddinFileCache if we created it for this operation only
                    (wCurrentFile as IWAddinFileCache)?.Dispose();
            }

            Log.TraceExit();
            return null;
        }

        /// <summary>
        /// Syncs the active document to daldaTia.
        /// </summary>
        /// <param name="wCurrentFile">IWAddinFile that has particular operation to be performed. wCurrentFile can be an active file.</param>
        /// <returns>true or false.</returns>
        public virtual bool SyncTodaldaTia(IWAddinFile wCurrentFile)
        {
            Log.TraceEnter();
            bool longTrace = false;
            try
            {
                if (wCurrentFile == null)
                {
                    _cmdMgr.GetActiveDocument4WAddinFile(_cmdMgr.WOptions, ref wCurrentFile, false);
                    longTrace = true; // prevent long travel being printed multiple times
                }

                if (wCurrentFile == null || wCurrentFile.WDocument == null)
                {
                    Log.TraceExit();
                    return false;
                }

                var cmd = _cmdMgr.GetCommandByID("daldaTia.WorkSiteSavenSync", false);
                _cmdMgr.SetBaseInterface(ref cmd);
                var wSaveFile = cmd as IWAddinSavenSync;

                if (wCurrentFile.WDocument.MissedRequiredFields)
                {
                    var iwServer = wCurrentFile.WDocument.Server;
                    StringBuilder sb = new StringBuilder();

                    foreach (WSProfileAttributeID attnameid in wCurrentFile.WDocument.RequiredFields)
                    {
                        object val = wCurrentFile.WDocument.GetAttributeValueByID(attnameid);
                        if (val == null || string.IsNullOrEmpty(val.ToString()))
                        {
                            if (sb.Length > 0)
                            {
                                sb.Append(", ");
                            }

                            sb.Append(iwServer.Captions.GetLabelByID(attnameid.ToString().Replace("imProfile", ""), attnameid.ToString().Replace("imProfile", "")));
                        }
                    }

                    if (sb.Length > 0)
                    {
                        iwMessageBox.Show(string.Format(global::daldaTia.Common.Properties.LocalizableResources.MISSING_REQUIRED_FIELDS, sb), global::daldaTia.Common.Properties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        _cmdMgr.RaiseCommandFiredEvent(wCurrentFile.WDocument, "daldaTia.EditProfile");
                    }

                    Log.TraceExit();
                    return false;
                }

                // The sync runs without UI. Missing required fields return false without setting
                // any cancel flag.
                wSaveFile.IsUIVisible = false;
                wSaveFile.ActiveFile = wCurrentFile;
                var ret = wSaveFile.Execute();

                _cmdMgr.UpdateGlobalCache(wSaveFile);
                Log.TraceExit(String.Format("wSaveFile return : {0}", ret));

                // Only an Execute result of 0 counts as a successful sync.
                return ret == 0;
            }
            catch (Exception ex)
            {
                //Raise exception event
                WProdCloudLog.PublishException(ExceptionType.iwcmd, ex, string.Empty);

                string msg = String.Format(global::daldaTia.Common.Properties.LocalizableResources.ERROR_FILEHANDLER, wCurrentFile.Name);

                using (var enableThemingInScope = new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(msg, ex);
                }
            }
            finally
            {
                if (longTrace && wCurrentFile != null)
                    // dispose IWAddinFileCache if we created it for this operation only
                    (wCurrentFile as IWAddinFileCache).Dispose();
            }

            Log.TraceExit();
            return false;
        }

        /// <summary>
        /// Handles the OnFileSave event of the Application object. 
        /// </summary>
        /// <param name="wsFile">IWAddinFile that has the saved file.</param>
        /// <param name="uiVisible">Is MajorVer UI visible? (Needed for saving as for WorkShare documents.)</param>
        /// <param name="cancelDefault">cancel Default behaviour? Always set to True by the function.</param>
        /// <param name="returnedWDoc">Returned WDoc only for Save as Virtual Document.</param>
        /// <returns>Returns saveOption String.</returns>
        public string HandleOnFileSave(IWAddinFile wsFile, bool uiVisible, ref bool cancelDefault, out IWDocument returnedWDoc)
        {
            bool Cancel = false;
            returnedWDoc = null;
            if (wsFile == null)
                return String.Empty;

            // Every non-null file sets cancelDefault to true; a null file returns early and leaves
            // it untouched.
            cancelDefault = true;

            var doc = wsFile?.WDocument;

            // A declared document checked out by this user on this device is saved as a new
            // document from the file passed in.
            if (doc != null && doc.Is_Declared && doc.IsCheckedOut && doc.IsDocumentCheckedOutByMeAtThisDevice)
            {
                returnedWDoc = SaveTodaldaTia(wsFile, null, IWEnumSaveDisposition.iwSaveAsNewDocument, uiVisible, null, null, ref cancelDefault, ref Cancel);
            }
            else
            {
                // The format change is read before SavingDocument runs, so the check reflects the
                // state before the save.
                bool formatChanged = Patcher.BaseOfficeAppPatcher.HasFormatChanged(_cmdMgr.Application, wsFile);

                // Do not Save to daldaTia if this is not a SaveAs due to formatChanged.
                if (Patcher.BaseOfficeAppPatcher.SavingDocument(_cmdMgr.Application, wsFile, ref Cancel) && !formatChanged)
                {
                    // Get the Save Option. This is needed for normal Save operation for MS web/one drive documents.
                    string saveOption = WOptionsManager.GetOptionValue(_cmdMgr.WOptions, "common", "FileSave", "");

                    // An empty FileSave option means the file is only saved locally, and the
                    // caller receives the empty string.
                    if (String.IsNullOrEmpty(saveOption))
                    {
                        Log.TraceExit("the file will be saved locally");
                    }
                    return saveOption;
                }

                // When SavingDocument returned false or the format changed, the document is saved
                // as a version unless SavingDocument set Cancel.
                if (Cancel == false)
                {
                    // A null file makes SaveTodaldaTia resolve the active document itself and
                    // dispose it afterwards.
                    returnedWDoc = SaveTodaldaTia(null, null, IWEnumSaveDisposition.iwSaveAsVersion, uiVisible,
                        null, null, ref cancelDefault, ref Cancel);
                }
            }

            return String.Empty;
        }

        #endregion

        #region Internal Functions - Raised from Sub Functions

        /// <summary>
        /// Save to daldaTia
        /// </summary>
        /// <param name="wCurrentFile">IWAddinFile that has particular operation to be performed. wCurrentFile can be an active file.</param>
        /// <param name="wSave2Server">IWAddinSaveDocument object.</param>
        /// <param name="saveDispType">IWEnumSaveDisposition object.</param>
        /// <param name="isUIVisible">Whether Save UI Box is visible.</param>
        /// <param name="destinationFolderID">Destination folder to save in daldaTia.</param>
        /// <param name="exportAsFixedFormatParameters">IExportAsFixedFormatParams object.</param>
        /// <param name="CancelDefault">Resume Word default behaviour. CancelDefault = true to resume word default behaviour.
        /// Setting CancelDefault = false prevents word default behaviour.</param>
        /// <param name="Cancel">Out parameter.</param>
        /// <returns>IWDocument or null, if error occurrs.</returns>
        internal IWDocument SaveTodaldaTia(IWAddinFile wCurrentFile, IWAddinSaveDocument wSave2Server,
            IWEnumSaveDisposition saveDispType, bool isUIVisible, string destinationFolderID,
            IExportAsFixedFormatParams exportAsFixedFormatParameters,
            ref bool CancelDefault, ref bool Cancel)
        {
            Log.TraceEnter();

            IWDocument virtualDoc = null;
            var tempAddinFile = false;

            try
            {

                // IsSavedAllowed may replace wSave2Server with the command it looks up, so the
                // reference is updated for every later step.
                if (!IsSavedAllowed(ref wSave2Server, isUIVisible, destinationFolderID))
                {
                    Cancel = true;
                    _cmdMgr.ContextItems.RemoveByName("daldaTia.SelectedWObject");

                    Log.TraceExit("Save to daldaTia Canceled. ");
                    return virtualDoc;
                }

                // This AddinFile is create here and will be disposed if we create it.
                // If the add-in file is available in the cache, this will return that from cache.
                if (wCurrentFile == null)
                    tempAddinFile = true;

                // CloneTobeSavedFile may fill wCurrentFile when it was passed as null. preSaveFile
                // keeps the state from before the save, which is later used to relate exports,
                // clean up the MRU and decide about the local copy.
                var preSaveFile = this._postFileSaveManager.CloneTobeSavedFile(ref wCurrentFile);
                if (wCurrentFile == null || preSaveFile == null)
                {
                    _cmdMgr.ContextItems.RemoveByName("daldaTia.SelectedWObject");
                    Log.TraceExit("Unable to get active file.");
                    return virtualDoc;
                }

                // The cache entry is dropped before saving so that later lookups rebuild it from
                // the saved file.
                _cmdMgr.RemoveCachedFile(wCurrentFile);

                Cancel = false;
                IWEnumCallbackStatusType cmdOpCallback = default(IWEnumCallbackStatusType);

                // Plugins get the chance to change save options or cancel before the save command
                // runs. cmdOpCallback starts at the enum's default value, and only iwCancel stops
                // the save.
                _cmdMgr.GetAddinCommandExtensibility()?.Fire_DocumentBeforeSaveAsOptions(
                    wCurrentFile.Object, _cmdMgr.WOptions, _cmdMgr.ContextItems, ref cmdOpCallback);

                // 7993: Wait for the user to finish with changing save options before moving on
                if (cmdOpCallback == IWEnumCallbackStatusType.iwCancel)
                {
                    Cancel = true;
                    // A cancel from a plugin's before-save-as options clears CancelDefault. A
                    // cancel from the save command below sets it, so callers can tell the two
                    // outcomes apart.
                    CancelDefault = false;
                    Log.Debug("cmdOpCallback == IWEnumCallbackStatusType.iwCancel by DocumentBeforeSaveAsOptions event.");

                    // User has cancelled save operation
                    _cmdMgr.ContextItems.RemoveByName("daldaTia.SelectedWObject");
                    Log.TraceExit();
                    return virtualDoc;
                }

                // A result of 1 from the command, or a command status of canceled, ends the save
                // before any upload.
                if ((GetVirtualDocumentPreSave(wSave2Server, wCurrentFile, saveDispType))==1 ||
                    wSave2Server.CommandExecuteStatus == IWCommandExecuteStatus.iwCanceled)
                {
                    Cancel = true;
                    // This path also refreshes the global cache, because the command may already
                    // have checked the document in or out or changed its profile before it was
                    // canceled.
                    CancelDefault = true;
                    Log.Debug("SaveTodaldaTia: wSave2Server.CommandExecuteStatus == IWCommandExecuteStatus.iwCanceled, canceled by the user.");
                    // User has chosen to cancel save operation, but it was handled by the post save command.
                    _cmdMgr.ContextItems.RemoveByName("daldaTia.SelectedWObject");

                    // Just in case this caused a checkin/checkout or profile changes, daldaTia Work Integration
                    // for MS Office will take care of clean-up of the UI if needed.
                    _cmdMgr.UpdateGlobalCache(wSave2Server);
                    Log.TraceExit();
                    return virtualDoc;
                }

                virtualDoc = SavenUploadVirtualDocument(
                    wSave2Server,
                    preSaveFile,
                    wCurrentFile,
                    exportAsFixedFormatParameters,
                    ref Cancel);
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                // If we had a custom command error, ignore here as the command already handles it
                if (e.ErrorCode != unchecked((int)0x800A03EC))
                {
                    //Raise exception event
                    WProdCloudLog.PublishException(ExceptionType.iwcmd, e, string.Empty);

                    string msg = String.Format(global::daldaTia.Common.Properties.LocalizableResources.ERROR_SAVETOWORKSITE,
                        wCurrentFile != null ? wCurrentFile.FullName : "");

                    using (var enableThemingInScope = new EnableThemingInScope(true))
                    {
                        iwErrorBox.Show(msg, e);
                    }
                }
            }
            catch (Exception ex)
            {
                //Raise exception event
                WProdCloudLog.PublishException(ExceptionType.iwcmd, ex, string.Empty);

                string msg = String.Format(global::daldaTia.Common.Properties.LocalizableResources.ERROR_SAVETOWORKSITE,
                    wCurrentFile != null ? wCurrentFile.FullName : "");

                using (var enableThemingInScope = new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(msg, ex);
                }
            }
            finally
            {
                // The add-in file is disposed only when this method resolved it itself, that is
                // when the caller passed null. A caller-supplied file is left to its owner.
                if (tempAddinFile)
                    (wCurrentFile as IWAddinFileCache)?.Dispose();
            }

            // The selected-object context item is removed on every exit, including after an
            // exception, so the next save does not inherit a stale selection.
            _cmdMgr.ContextItems.RemoveByName("daldaTia.SelectedWObject");
            Log.TraceExit();
            return virtualDoc;
        }
        /// <summary>
        /// Notifies the file deleted. (Custom Save As Handling.)
        /// </summary>
        /// <param name="wFile">IWAddinFile for which the file was deleted.</param>
        protected void NotifyFileDeleted(IWAddinFile wFile)
        {
            // No event is raised without a file path.
            if (wFile == null || string.IsNullOrEmpty(wFile.FullName))
                return;

            var args = new FileDeletedEventArgs { FileName = wFile.FullName };

            DocumentDeleted?.Invoke(this, args);
        }

        #endregion

        #region Helper Methods to SaveTodaldaTia

        /// <summary>
        /// Determines whether the save to Worksite is allowed.
        /// </summary>
        /// <param name="wSave2Server">IWAddinSaveDocument object.</param>
        /// <param name="isUIVisible">Is Major version UI visible?</param>
        /// <param name="destinationFolderID">Destination folder to save in daldaTia.</param>
        /// <returns>True or False.</returns>
        private bool IsSavedAllowed(ref IWAddinSaveDocument wSave2Server, bool isUIVisible,
            string destinationFolderID)
        {
            // The supplied command is used when present; otherwise the WSSaveDocument command is
            // looked up. No command means saving is not allowed.
            IWAddinBaseInterface3 cmdAfterSetInterface3 = wSave2Server;
            if (cmdAfterSetInterface3 == null)
            {
                cmdAfterSetInterface3 = _cmdMgr.GetCommandByID("WSSaveDocument", true);
            }
            if (cmdAfterSetInterface3 == null)
            {
                return false;
            }
            _cmdMgr.SetBaseInterface(ref cmdAfterSetInterface3);
            cmdAfterSetInterface3.IsUIVisible = isUIVisible;
            wSave2Server = cmdAfterSetInterface3 as IWAddinSaveDocument;

            // With the UI shown, the destination and file name from an earlier save are cleared so
            // the dialog starts fresh.
            if (isUIVisible)
            {
                _cmdMgr.ContextItems?.RemoveByName(WOfficeConstants.FIC_DESTINATION_OBJECT);
                _cmdMgr.ContextItems?.RemoveByName(WOfficeConstants.FIC_FILENAME);
            }


            // A destination folder is added only when none is already set, so one already in the
            // context wins over destinationFolderID.
            if (_cmdMgr.ContextItems.ObjectByName(WOfficeConstants.FIC_DESTINATION_OBJECT) == null
                && !String.IsNullOrEmpty(destinationFolderID))
            {
                _cmdMgr.ContextItems.Add(WOfficeConstants.FIC_DESTINATION_OBJECT, destinationFolderID);
            }

            return wSave2Server.IsSaveAllowed;
        }

        /// <summary>
        /// Generic Method to be used by all Integrated Applications,
        /// Gets the virtual document used to get virtualDoc.Database and virtualDoc.UserID.
        /// </summary>
        /// <param name="saveDispType">IWEnumSaveDisposition object.</param>
        /// <param name="wSave2Server">IWAddinSaveDocument object.</param>
        /// <param name="wCurrentFile">IWAddinFile that has particular operation to be performed.</param>
        /// <returns>Value from Execute() method.
        /// 0 IWExecuteStatus.nSucceeded,
        /// -1 IWExecuteStatus.nCanceled,
        /// -2 IWExecuteStatus.nFailed,
        /// -4 IWExecuteStatus.nNotActivated
        /// </returns>
        private long GetVirtualDocumentPreSave(IWAddinSaveDocument wSave2Server, IWAddinFile wCurrentFile,
            IWEnumSaveDisposition saveDispType)
        {
            // The default description is derived from the file name before Execute runs.
            wCurrentFile.DefaultDescription = WDocumentManager.GetDescriptionFromFileName(wCurrentFile.FullName,
                _cmdMgr.WOptions);
            wSave2Server.ActiveFile = wCurrentFile;
            wSave2Server.FileSaveDisposition = saveDispType;
            // The virtual document is reset so that Execute produces a new one and does not reuse
            // one from an earlier save.
            wSave2Server.VirtualDocument = null;

            //if sourcedocument is compared document, then close the other sourcedocument in compare/merge
            Patcher.BaseOfficeAppPatcher.CloseCompareSourceDocuments(_cmdMgr.Application);

            //save to daldaTia
            IWAddinSaveAsFixedFormatDocument saveAsFixedFormatDocument = wSave2Server as IWAddinSaveAsFixedFormatDocument;

            // The file extension of a fixed-format command is passed only for new documents and
            // new versions.
            if (saveDispType == IWEnumSaveDisposition.iwSaveAsNewDocument
                || saveDispType == IWEnumSaveDisposition.iwSaveAsVersion)
            {
                if (saveAsFixedFormatDocument != null)
                {
                    _cmdMgr.ContextItems.Add("iMaange.Save.NewVersionFileExtension", saveAsFixedFormatDocument.FileExtension);
                }
            }

            var execGetVirtualDocnRaiseSaveAsEvent = wSave2Server.Execute();
            // The extension item is removed after Execute so it does not leak into later saves.
            _cmdMgr.ContextItems.RemoveByName("iMaange.Save.NewVersionFileExtension");

            return execGetVirtualDocnRaiseSaveAsEvent;
        }

        #endregion

        #region Save Processing

        /// <summary>
        /// Save the Document in daldaTia
        /// </summary>
        /// <param name="wCurrentFile">IWAddinFile that has particular operation to be performed. wCurrentFile can be an active file.</param>
        /// <param name="wSave2Server">IWAddinSaveDocument object.</param>
        /// <param name="preSaveFile">IWAddinFile that has particular operation to be performed. preSaveFile is original file created by cloning wCurrentFile object.</param>
        /// <param name="exportAsFixedFormatParameters">IExportAsFixedFormatParams object.</param>
        /// <param name="Cancel">Out parameter.</param>
        /// <returns>Always null.</returns>
        internal IWDocument SavenUploadVirtualDocument(IWAddinSaveDocument wSave2Server,
            IWAddinFile preSaveFile,
            IWAddinFile wCurrentFile,
            IExportAsFixedFormatParams exportAsFixedFormatParameters,
            ref bool Cancel)
        {
            Log.TraceEnter();

            // The virtual document is the one Execute placed in the command's context during
            // GetVirtualDocumentPreSave.
            IWDocument virtualDoc = GetVirtualDocnRaiseSaveAsEvent(wSave2Server, wCurrentFile, ref Cancel);
            if (virtualDoc == null || Cancel)
            {
                Log.TraceExit("Unable to get virtual document " + wCurrentFile.FullName);
                return null;
            }

            if (SaveVirtualFileLocally(virtualDoc, wCurrentFile, exportAsFixedFormatParameters, ref Cancel))
            {
                // The cache entry for the virtual path is dropped after the local save so it is
                // rebuilt from the file on disk.
                _cmdMgr.RemoveCachedFile(virtualDoc.FilePath);

                // Transfer the daldaTia links
                if (wCurrentFile.FileType == EnumFileType.Word &&
                    wCurrentFile.DriveDocument?.DocumentProfile?.content_type == "5" &&
                    wCurrentFile.DriveDocument.DocumentProfile.HasWorkSiteLink &&
                    WOfficeSettings.OleLinking.FeatureEnabled)
                {
                    // Links are carried over only for Word files whose profile has content_type
                    // "5" and a link, and only when the OLE linking feature is enabled.
                    virtualDoc.InheritiMangeLink(wCurrentFile.DriveDocument.DocumentProfile);
                }

                _cmdMgr.UpdateLinkContentType(virtualDoc, wCurrentFile.Object, wCurrentFile.FullName);

                var newWDoc = UploadVirtualFileToServer(wSave2Server, virtualDoc, preSaveFile,
                    wCurrentFile, exportAsFixedFormatParameters, ref Cancel);

                // The export is related to the original only when the original had a server
                // document and the export parameters ask for it.
                if (preSaveFile.WDocument != null && exportAsFixedFormatParameters != null &&
                    exportAsFixedFormatParameters.RelateToFixedFormatDocument)
                {
                    var wRelateCmd = _cmdMgr.GetNonStandardCommand("FixedFormatRelate") as IWAddinRelateDocuments;
                    wRelateCmd.RelateFixedFormatDocument(preSaveFile.WDocument, newWDoc);
                }
            }
            else
            {
                // A failed local save clears the virtual document's path, and nothing is uploaded.
                virtualDoc.FilePath = string.Empty;
            }

            _cmdMgr.UpdateGlobalCache(wSave2Server);
            Log.TraceExit();
            return null;
        }

        #endregion

        #region Handle Application Events

        /// <summary>
        /// Handles the FileClose event of the Application.
        /// </summary>
        ///<param name="wAddinFile">Active Addin file on which the command was fired.</param>
        /// <param name="Cancel">indicates whether the close event is to be cancelled.</param>
        /// <returns>true if pluin document close successful, false otherwise</returns>
        public bool HandleFileClose(IWAddinFile wAddinFile, ref bool Cancel)
        {
            IWCommandExecuteStatus cmdExecuteStatus = IWCommandExecuteStatus.iwNotActivated;
            
            // TT:7314 for conflict resolution save as new document scenario
            if(_conflictIDMap.TryGetValue(wAddinFile.WDocument.ID, out IWEnumSaveDisposition val) && val == IWEnumSaveDisposition.iwSaveAsConflict)
            {
                // Conflict detection is switched off only for the duration of the unlock; the
                // context item is removed right after, so other commands never see it.
                _cmdMgr.ContextItems.Add("daldaTia.IgnoreConflictDetection", true);
                var retVal = _cmdMgr.UnlockDocument(wAddinFile);
                _cmdMgr.ContextItems.RemoveByName("daldaTia.IgnoreConflictDetection");
                return retVal;
            }

            // Both paths dereference wAddinFile.WDocument, so callers must supply a file with a
            // document.
            return _cmdMgr.HandleFileClose(wAddinFile.Object, wAddinFile.WDocument.FilePath, ref Cancel, ref cmdExecuteStatus, false);
        }

        #endregion

        #region Addin BO Manager Methods

        /// <summary>
        /// Gets the active document of WAddin File.
        /// </summary>
        /// <param name="wFile">IWAddinFile to return</param>
        /// <param name="addCache">true if cache should be updated</param>
        public virtual void GetActiveDocument4WAddinFile(ref IWAddinFile wFile, bool addCache)
        {
            _cmdMgr.GetActiveDocument4WAddinFile(_cmdMgr.WOptions, ref wFile, addCache);
        }

        /// <summary>
        /// Updates the Link And Stream Information for the Document.
        /// </summary>
        /// <param name="wFile">IWAddinFile object.</param>
        public virtual void UpdateLinkStreamInfo(IWAddinFile wFile)
        {
            _cmdMgr.UpdateLinkStreamInfo(wFile);
        }

        #endregion

        #region More Helper Methods

        // If needed, save the document locally before uploading it to the daldaTia server. Returns false if the upload + save should be aborted.
        private bool SaveVirtualFileLocally(IWDocument virtualDoc, IWAddinFile wCurrentFile, IExportAsFixedFormatParams exportAsFixedFormatParameters, ref bool Cancel)
        {
            // If virtualDoc.FilePath doesn't exist saving in non-Office applications, AutoCAD and Filebot will throw an exception.
            bool savedVirtualFileLocally =  FileUtil.FileExists(virtualDoc.FilePath) == FileUtil.FileExistResult.fileExisted;


            // A local save is skipped only when a file already exists at the virtual path and that
            // path equals the current file's name, compared without regard to case. Any other
            // combination saves the document under the virtual path first.
            if (!savedVirtualFileLocally || String.Compare(virtualDoc.FilePath, wCurrentFile.FullName, StringComparison.OrdinalIgnoreCase) != 0)
            {
                savedVirtualFileLocally = SavingVirtualDocumentLocally(virtualDoc, wCurrentFile, exportAsFixedFormatParameters, ref Cancel);
            }

            // Creation and last-write times are taken from the file just written and stored in UTC
            // on the virtual document, so the upload carries the local timestamps.
            if (savedVirtualFileLocally && !Cancel)
            {
                _cmdMgr.RemoveCachedFile(virtualDoc.FilePath);

                // Save time stamps with virtual doc that we will upload
                FileInfo localFileInfo = new FileInfo(virtualDoc.FilePath);
                virtualDoc.SetAttributeByID(WSProfileAttributeID.imProfileLocalFileCreationDate, localFileInfo.CreationTimeUtc);
                virtualDoc.SetAttributeByID(WSProfileAttributeID.imProfileLocalFileLastUpdatedDate, localFileInfo.LastWriteTimeUtc);
            }

            // if false, then the file was not locally saved
            return savedVirtualFileLocally;
        }

        private IWDocument GetVirtualDocnRaiseSaveAsEvent(IWAddinSaveDocument wSave2Server,
            IWAddinFile wCurrentFile, ref bool Cancel)
        {
            Log.TraceEnter();

            // The virtual document is read from the context item set by the save command; without
            // it, or without a path, there is nothing to upload.
            var virtualDoc = wSave2Server.ContextItems?.ObjectByName("daldaTia.Save.VirtualDocument") as IWDocument;

            if (virtualDoc == null)
            {
                Log.TraceExit("GetVirtualDocnRaiseSaveAsEvent : Missing virtualDoc.");
                return null;
            }

            if (String.IsNullOrEmpty(virtualDoc.FilePath))
            {
                Log.Warn("GetVirtualDocnRaiseSaveAsEvent: can't upload file: " + virtualDoc.FilePath + " is empty.");
                Log.TraceExit();
                return null;
            }

            // AsNewVersion is true only when the current document exists and has the same DocNum
            // as the virtual one.
            var saveAsEventArgs = new WOfficeSaveAsEventArgs
            {
                DocumentProfile = wCurrentFile.WDocument != null
                    ? WDocumentProfile.Parse(wCurrentFile.WDocument)
                    : null,
                NewDocumentProfile = WDocumentProfile.Parse(virtualDoc),
                AsNewVersion = (wCurrentFile.WDocument != null && wCurrentFile.WDocument.DocNum == virtualDoc.DocNum),
                OfficeDocument = wCurrentFile.Object,
                ServerName = (virtualDoc.Server) == null ? null : virtualDoc.Server.Display_name
            };

            // The application is matched by a case-insensitive substring of its name, and the
            // first match wins. Any other application raises no plugin event, so the save cannot
            // be canceled there.
            if (this._cmdMgr.ApplicationName.ToLowerInvariant().Contains("word"))
            {
                WPlugInHost.ThisHost?.OnAction(WordPlugInHost.SupportedActions.SaveAs,
                    saveAsEventArgs);
            }
            else if (this._cmdMgr.ApplicationName.ToLowerInvariant().Contains("excel"))
            {
                WPlugInHost.ThisHost?.OnAction(ExcelPlugInHost.SupportedActions.SaveAs,
                    saveAsEventArgs);
            }
            else if (this._cmdMgr.ApplicationName.ToLowerInvariant().Contains("powerpoint"))
            {
                WPlugInHost.ThisHost?.OnAction(
                    PowerPointPlugInHost.SupportedActions.SaveAs, saveAsEventArgs);
            }
            else if (this._cmdMgr.ApplicationName.ToLowerInvariant().Contains("visio"))
            {
                WPlugInHost.ThisHost?.OnAction(
                    VisioPlugInHost.SupportedActions.SaveAs, saveAsEventArgs);
            }
            else if (this._cmdMgr.ApplicationName.ToLowerInvariant().Contains("project"))
            {
                WPlugInHost.ThisHost?.OnAction(
                    ProjectPlugInHost.SupportedActions.SaveAs,
                    saveAsEventArgs);
            }

            // A plugin can stop the upload by setting Cancel on the event arguments.
            if (saveAsEventArgs.Cancel)
            {
                Cancel = true;
                Log.TraceExit("Cancaled by PluginHost.");
                return null;
            }

            Log.TraceExit();
            return virtualDoc;
        }

        /// <summary>
        /// Upload the virtual file.
        /// </summary>
        /// <param name="wSave2Server">IWAddinSaveDocument object</param>
        /// <param name="virtualDoc">IWDocument Object</param>
        /// <param name="preSaveFile">IWAddinFile object to be uploaded.</param>
        /// <param name="wCurrentFile">IWAddinFile object from IWAddinSaveDocument.ActiveFile.</param>
        /// <param name="exportAsFixedFormatParameters">IExportAsFixedFormatParams object.</param>
        /// <param name="Cancel">Set to true if the upload was canceled.</param>
        /// <returns>IWDocument object.</returns>
        private IWDocument UploadVirtualFileToServer(
            IWAddinSaveDocument wSave2Server,
            IWDocument virtualDoc,
            IWAddinFile preSaveFile,
            IWAddinFile wCurrentFile,
            IExportAsFixedFormatParams exportAsFixedFormatParameters, ref bool Cancel)
        {
            // Uploads from this instance are serialized on _lock, which no other member takes.
            lock (_lock)
            {
                Log.TraceEnter();

                if (virtualDoc == null)
                    return null;

                // When the server is unreachable nothing is uploaded; an export that asks for it
                // is still opened for viewing from the local file.
                if (!IsServerAvailable(virtualDoc))
                {
                    if (exportAsFixedFormatParameters != null && exportAsFixedFormatParameters.OpenAfterExport)
                    {
                        // For Installed daldaTia server, automatically open the file, if it is supported format.
                        _cmdMgr.OpenDocumentForViewing(virtualDoc, _cmdMgr.WOptions, true);
                    }

                    Log.TraceExit("Server is not reachable for " + virtualDoc.FilePath);
                    return null;
                }

                // The save option and disposition are taken out of the command context while
                // DocumentAfterLocalSaveAs handlers run and the lock option is set. They are put
                // back before Execute, and a null value is not restored.
                GetSaveDispositionOptions(wSave2Server, out object saveOption, out object saveDisposition);

                //Signal that saving to POST has begun  
                NotifyPostLocalSave(WOfficeApplication, virtualDoc, preSaveFile, exportAsFixedFormatParameters);

                // The lock is released on update for fixed-format exports and for files that exist
                // but are no longer open; otherwise the acquired lock is kept.
                wSave2Server.FileLockOption = GetUpdateFileLockOption(virtualDoc.FilePath, exportAsFixedFormatParameters);

                SetSaveDispositionOptions(wSave2Server, saveOption, saveDisposition);

                //if here, the user first opened a daldaTia document and then saved in native format
                if (wSave2Server.VirtualDocument == null && virtualDoc.IsVirtual && !String.IsNullOrEmpty(virtualDoc.VirtualID))
                {
                    // The virtual document is handed to the command only when the command has none
                    // and the document is virtual with a virtual ID.
                    wSave2Server.VirtualDocument = virtualDoc;
                }

                var res = wSave2Server.Execute();
                // As in GetVirtualDocumentPreSave, a result of 1 or a canceled status counts as a
                // cancel.
                Cancel = (res == 1 || wSave2Server.CommandExecuteStatus == IWCommandExecuteStatus.iwCanceled);

                if (Cancel)
                {
                    Log.TraceExit();
                    return null;
                }
                
                var newWDoc = HandleReturnedDocPostSave(wSave2Server, virtualDoc, preSaveFile, wCurrentFile, exportAsFixedFormatParameters);

                if (newWDoc == null)
                {
                    Log.TraceExit();
                    return null;
                }

                HandlePreSavedDocument(newWDoc, preSaveFile, exportAsFixedFormatParameters != null);
                
                Log.TraceExit();
                return newWDoc;
            }
        }

        /// <summary>
        /// There are three outcomes. A returned document on a normal save repoints the window and
        /// the cache to the server file. A portable document only gets its caption updated.
        /// Otherwise the file is made available offline and may be copied to the path the options
        /// give for it.
        /// </summary>
        private IWDocument HandleReturnedDocPostSave(IWAddinSaveDocument wSave2Server, IWDocument virtualDoc, IWAddinFile preSaveFile, IWAddinFile wCurrentFile, IExportAsFixedFormatParams exportAsFixedFormatParameters)
        {
            // On success, the virtual document has been saved successfully as an daldaTia document.
            var newWDoc = wSave2Server.ReturnWDocument?.WDocument;


            // The add-in file is fetched again at the new path so that OLE links are handled on
            // the saved document, and its cached office document is released afterwards.
            if (newWDoc != null && exportAsFixedFormatParameters == null)
            {
                _cmdMgr.UpdateWindowCaption(wSave2Server.ReturnWDocument.Object, newWDoc.FilePath, newWDoc);
                // Turn the edited document to the original document
                IWAddinFile origAddinFile = _cmdMgr.GetOrAddWAddinFile(wCurrentFile.Object, newWDoc.FilePath, true);
                
                // Handle any embedded OLE objects with daldaTia links. Special functions available to Word.
                _cmdMgr.HandleOleLinksOnOpen(origAddinFile);

                (origAddinFile as IWAddinFileCache)?.DisposeCachedOfficeDocument();
            }
            else if (WPortableManager.IsPortableDocument(virtualDoc))
            {
                _cmdMgr.UpdateWindowCaption(null, virtualDoc.FilePath, virtualDoc);
            }
            else if (exportAsFixedFormatParameters == null)
            {
                bool docStillInUse = false;

                // While the file is still in use, it is only monitored for close and the offline
                // move below is skipped.
                if (_cmdMgr.ContextItems.ObjectByName("daldaTia.Local.FileInUse") != null)
                {
                    // Doc is still in use.
                    if (FileUtil.IsInUse(virtualDoc.FilePath) || IsFileOpened(virtualDoc.FilePath))
                    {
                        _cmdMgr.ContextItems.RemoveByName("daldaTia.Local.FileInUse");

                        wCurrentFile.FullName = virtualDoc.FilePath;
                        wCurrentFile.WDocument = virtualDoc;

                        _cmdMgr.MonitorFiles2Close(wCurrentFile);
                        
                        // Don't close the reference now, as we are only making the doc local available offline
                        // and it's still in use. By not closing the doc reference now, we will open it faster 
                        // when we go back online
                        docStillInUse = true;
                    }
                }

                if (!docStillInUse && virtualDoc.MakeOffline())
                {
                    string destPath = WDocumentManager.GetDocumentFullPath(virtualDoc, _cmdMgr.WOptions, false, false);

                    // The copy is made only when the destination differs from the current path and
                    // no file exists there, so an existing file is never overwritten.
                    if (!File.Exists(destPath) && String.Compare(destPath, virtualDoc.FilePath, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        _cmdMgr.RemoveCachedFile(preSaveFile.FullName);
                        var newWAddinFile = _cmdMgr.GetOrAddWAddinFile(null, destPath, true);
                        newWAddinFile.WDocument = virtualDoc;
                        WDocProfileManager.WriteBackupDocumentProfile(virtualDoc, destPath);

                        var fileFormat = Patcher.BaseOfficeAppPatcher.GetActiveDocumentFileFormat(_cmdMgr.Application);
                        Patcher.BaseOfficeAppPatcher.SaveDocumentWatchFormatInstalled(_cmdMgr.Application,
                            preSaveFile.Object, destPath, fileFormat, -1);
                        _cmdMgr.RemoveCachedFile(destPath);

                        if (WOfficeApplication != null)
                        {
                            WOfficeApplication.RemoveFromFileMRU(virtualDoc.FilePath, true);
                        }
                        else
                        {
                            Patcher.BaseOfficeAppPatcher.RemoveFromFileMRU(_cmdMgr.Application, virtualDoc.FilePath, true);
                        }

                        // The virtual document is repointed to the destination; checkout_path
                        // follows only when it was already set.
                        virtualDoc.FilePath = destPath;

                        if (!String.IsNullOrEmpty(virtualDoc.checkout_path))
                        {
                            virtualDoc.checkout_path = destPath;
                        }

                        // The profile is written for the destination after the path change, then
                        // restored.
                        WDocProfileManager.WriteDocumentProfile(virtualDoc, destPath);
                        WDocProfileManager.RestoreDocumentProfile(destPath, true);
                        _cmdMgr.RemoveCachedFile(destPath);
                        (newWAddinFile as IWAddinFileCache).DisposeCachedOfficeDocument();
                    }
                }
            }
            

            wSave2Server.ContextItems.RemoveByName("daldaTia.Save.SaveAsOption");
            wSave2Server.ContextItems.RemoveByName("daldaTia.Save.SaveDisposition");
            wSave2Server.ContextItems.RemoveByName("daldaTia.Save.VirtualDocument");
            // The save context items are cleared on every path above, so the next save starts
            // without stale values.
            _cmdMgr.UpdateGlobalCache(wSave2Server);

            // Opening after export applies only when the server returned a document.
            if (newWDoc == null)
                return newWDoc;

            if (exportAsFixedFormatParameters != null && exportAsFixedFormatParameters.OpenAfterExport)
            {
                // For Installed daldaTia server, automatically open the file, if it is supported format.
                _cmdMgr.OpenDocumentForViewing(newWDoc, _cmdMgr.WOptions, true);
            }

            return newWDoc;
        }

        /// <summary>
        /// This method returns whether the local copy should be removed; it returns false when
        /// there is no pre-save document or nothing changed.
        /// </summary>
        private bool HandlePreSavedDocument(IWDocument postSaveWDoc, IWAddinFile preSaveFile, bool isExportedasFixedFormat)
        {
            if (postSaveWDoc == null || preSaveFile == null || preSaveFile.WDocument == null)
                return false; //no changes to make

            // The pre-save document counts as new only when its ID is exactly "offline!0.0".
            bool isDocNew = !String.IsNullOrEmpty(preSaveFile.WDocument.ID) && preSaveFile.WDocument.ID == "offline!0.0";

            _cmdMgr.RemoveCachedFile(preSaveFile);

            // The add-in file is fetched fresh after dropping the cached one. It is disposed in
            // the finally block only if it came from the cache; the preSaveFile fallback belongs
            // to the caller.
            bool isAddinCacheCreated = true;
            var origAddinFile = _cmdMgr.GetOrAddWAddinFile(null, preSaveFile.FullName, true);
            try
            {

                if (origAddinFile == null)
                {
                    // the daldaTia document is not available in the cache.
                    // Dispose would not happen, so set the flag as false
                    origAddinFile = preSaveFile;
                    isAddinCacheCreated = false;
                }

                //virtual docnum is not same as file in cache and this isn't a new doc from save as
                if (!isDocNew)
                {
                    // For an existing document, nothing is done when the saved DocNum differs from
                    // the original or the version number is unchanged.
                    if (origAddinFile.WDocument == null)
                        origAddinFile.WDocument = preSaveFile.WDocument;

                    //virtual docnum is not same as file in cache and this isn't a new doc from save as
                    if (postSaveWDoc.DocNum != origAddinFile.WDocument.DocNum)
                        return false; //already was saved as a new version.

                    //if no difference between server doc version and new doc version, then return so we don't do anything else
                    if (postSaveWDoc.VersionNumber == origAddinFile.WDocument?.VersionNumber)
                        return false;
                }

                bool deleteLocalCopy = false;
                bool notifyFileDeleted = false;

                if (origAddinFile.WDocument != null)
                {
                    // The local copy is dropped for layout and supplemental documents, or when the
                    // option is on (default true) and the file is unmodified. In every case the
                    // file must exist, not be in use and not be open in the application.
                    bool keepLatestVersionatLocal = _cmdMgr.IsOptionEnabled("common", "iwOnlyKeepLatestVersionatLocal", true);

                    bool layoutDoc = WPortableManager.GetPortableDocumentType(origAddinFile.WDocument) ==
                                     WPortableManager.PortableDocumentType.Supplemental ||
                                     WPortableManager.GetPortableDocumentType(origAddinFile.WDocument) ==
                                     WPortableManager.PortableDocumentType.Layout;
                    bool isDocModified = !layoutDoc && 
                        WDocumentManager.IsWorkSiteFileModified(origAddinFile.FullName, _cmdMgr.WOptions, false);

                    //Delete only if option is enabled and doc is not modified.

                    // We also should delete if this is a layout document, since we don't track it in the manage_update
                    // checks above
                    if ((layoutDoc || (keepLatestVersionatLocal && !isDocModified)) && FileUtil.FileExists(origAddinFile.FullName) == FileUtil.FileExistResult.fileExisted)
                    {
                        //If doc is not opened in any application
                        if (!FileUtil.IsInUse(origAddinFile.FullName) && Patcher.BaseOfficeAppPatcher.GetOfficeObjectByFileName(_cmdMgr.Application, origAddinFile.FullName) == null)
                        {
                            deleteLocalCopy = true;
                            notifyFileDeleted = true;
                            // The decision is raised as DocumentDeleted and also passed to the MRU
                            // removal below.
                            NotifyFileDeleted(origAddinFile);
                        }
                    }

                    // When an export cannot be imported as a new version, the result of the unlock
                    // replaces the earlier decision and the local file is made read-only. Failures
                    // setting that attribute are ignored.
                    if (isExportedasFixedFormat && !origAddinFile.WDocument.IsOperationAllowed(IWEnumFileOperation.iwOperationImportAsNewVersion))
                    {
                        deleteLocalCopy = _cmdMgr.UnlockDocument(origAddinFile);
                        if (deleteLocalCopy)
                        {
                            _cmdMgr.RemoveCachedFile(origAddinFile);
                        }

                        try
                        {
                            // Cannot import the document. Set the attributes to Read-Only.
                            System.IO.File.SetAttributes(origAddinFile.FullName, System.IO.FileAttributes.ReadOnly);
                        }
                        catch { }
                    }
                }
                else
                {
                    // Without a profile, the iwDeleteLocalFilePostImport option decides, and it
                    // defaults to false.
                    notifyFileDeleted = _cmdMgr.IsOptionEnabled("common", "iwDeleteLocalFilePostImport", false);
                }

                if (WOfficeApplication != null)
                {
                    WOfficeApplication.RemoveFromFileMRU(preSaveFile.FullName, notifyFileDeleted);
                }
                else
                {
                    Patcher.BaseOfficeAppPatcher.RemoveFromFileMRU(_cmdMgr.Application, preSaveFile.FullName, notifyFileDeleted);
                }

                return deleteLocalCopy;
            }
            finally
            {
                //When isAddinCacheCreated = false, the preSaveFile is pointing to origAddinFile
                //So, don't dispose the preSaveFile, but only the origAddinFile. Otherwise, we will have issues with the dispose.
                if (isAddinCacheCreated)
                {
                    (origAddinFile as IWAddinFileCache).Dispose();
                }
            }
        }

        /// <summary>
        /// A null application falls back to the one from the commands manager.
        /// </summary>
        protected void NotifyPostLocalSave(IWOfficeApplication offApp, IWDocument virtualDoc, IWAddinFile preSaveFile, IExportAsFixedFormatParams exportAsFixedFormatParameters)
        {
            PostFileSaveEventArgs eventArgs = new PostFileSaveEventArgs
            {
                PreSaveFile = preSaveFile,
                VirtualDocument = virtualDoc,
                FixedFormatParams = exportAsFixedFormatParameters,
                OfficeApplication = offApp ?? WOfficeApplication
            };

            DocumentAfterLocalSaveAs?.Invoke(this, eventArgs);
        }

        private bool IsServerAvailable(IWDocument virtualDoc)
        {
            var server = virtualDoc.Server;
            // A document without a server is checked against the preferred server.
            if (server == null)
                server = WServerMgr.Instance.PreferredServer;

            if (server == null || !server.IsReachable)
            {
                //Even if server is unreachable - need to update caption on doc with virtualdoc number.
                if (WPortableManager.IsPortableDocument(virtualDoc))
                {
                    _cmdMgr.UpdateWindowCaption(null, virtualDoc.FilePath, virtualDoc);

                    // Update the creation time
                    if (WPortableManager.GetPortableDocumentType(virtualDoc) == WPortableManager.PortableDocumentType.Supplemental)
                    {
                        // A supplemental portable document takes its last edit date from the
                        // file's creation time in UTC, and its profile is rewritten even while
                        // offline.
                        virtualDoc.SetAttributeByID(WSProfileAttributeID.imProfileLastEditDate, File.GetCreationTimeUtc(virtualDoc.FilePath));
                        WDocProfileManager.WriteDocumentProfile(virtualDoc, virtualDoc.FilePath);
                        _cmdMgr.RemoveCachedFile(virtualDoc.FilePath);
                    }
                }
                return false;
            }
            return true;
        }

        private IWEnumFileLockOption GetUpdateFileLockOption(string filePath, IExportAsFixedFormatParams exportAsFixedFormatParameters)
        {
            IWEnumFileLockOption result = IWEnumFileLockOption.iwKeepAcquiredLockOnUpdate;

            if (exportAsFixedFormatParameters != null)
            {
                result = IWEnumFileLockOption.iwReleaseOnUpdate;
            }
            else
            {
                if (FileUtil.FileExists(filePath) == FileUtil.FileExistResult.fileExisted && !IsFileOpened(filePath))
                    result = IWEnumFileLockOption.iwReleaseOnUpdate;
            }
            return result;
        }

        public bool IsFileOpened(string filePath)
        {
            if (WOfficeApplication != null)
            {
                return WOfficeApplication.IsFileOpened(filePath);
            }
            return Patcher.BaseOfficeAppPatcher.GetOfficeObjectByFileName(_cmdMgr.Application, filePath) != null;
        }

        /// <summary>
        /// The two items are removed here and put back by SetSaveDispositionOptions; the two calls
        /// must stay paired around anything that must not see them.
        /// </summary>
        private static void GetSaveDispositionOptions(IWAddinSaveDocument wSave2Server, out object saveOption, out object saveDisposition)
        {
            saveOption = wSave2Server.ContextItems.ObjectByName("daldaTia.Save.SaveAsOption");
            saveDisposition = wSave2Server.ContextItems.ObjectByName("daldaTia.Save.SaveDisposition");

            wSave2Server.ContextItems.RemoveByName("daldaTia.Save.SaveAsOption");
            wSave2Server.ContextItems.RemoveByName("daldaTia.Save.SaveDisposition");
        }

        private static void SetSaveDispositionOptions(IWAddinSaveDocument wSave2Server, object saveOption, object saveDisposition)
        {
            //if here, the user first opened an daldaTia document and then chose to save in a
            //different format

            if (saveOption != null)
            {
                wSave2Server.ContextItems.Add("daldaTia.Save.SaveAsOption", saveOption);
            }

            if (saveDisposition != null)
            {
                wSave2Server.ContextItems.Add("daldaTia.Save.SaveDisposition", saveDisposition);
            }
        }

        internal bool SavingVirtualDocumentLocally(IWDocument virtualDoc, IWAddinFile wCurrentFile, IExportAsFixedFormatParams exportAsFixedFormatParameters, ref bool Cancel)
        {
            Log.TraceEnter();
            // Print events are suppressed while the document is saved under a new name. The flag
            // is cleared on the early return and again in the finally block, so it never stays set
            // after this method.
            _cmdMgr.SkipPrintEvent = true;
            bool savedVirtualDocLocally = false;
            try
            {
                string activeDocumentFullName = string.Empty;
                // The Saved state before the save is captured so it can be restored on failure and
                // at the end.
                bool fileSaved = Patcher.BaseOfficeAppPatcher.IsFileSaved(_cmdMgr.Application, wCurrentFile.Object);

                object saveFormat = null;
                int fileFormatType = Patcher.BaseOfficeAppPatcher.GetFileSaveAsType(_cmdMgr.Application,
                    virtualDoc.NativeTypeIndex, virtualDoc.NativeType, ref saveFormat);

                // The office document kept in the add-in file cache is preferred. A new one is
                // created from the application object only when no cached one exists.
                var officeDoc = (wCurrentFile as IWAddinFileCache)?.CachedOfficeDocument;
                
                if(officeDoc == null)
                {
                    officeDoc = WOfficeDocumentFactory.CreateOfficeDocument(wCurrentFile.Object, _cmdMgr.Application);
                }

                if (officeDoc != null)
                {
                    activeDocumentFullName = officeDoc.GetFullName(true);

                    // The document is marked as saved only when it is being written to a different
                    // path and the SetSaved registry value equals 1. Without both conditions the
                    // Saved state is left as the application reports it.
                    if (String.Compare(virtualDoc.FilePath, wCurrentFile.FullName,
                        StringComparison.OrdinalIgnoreCase) != 0 && SetSavedFlag())
                    {
                        officeDoc.Saved = true;
                    }
                }

                bool extractProfile = false;

                if (exportAsFixedFormatParameters == null)
                {
                    IWAddinFile origAddinFile = null;
                    // When the virtual path differs from the current file, the cache entry under
                    // the old name is dropped. The virtual path is then registered with the
                    // virtual document before saving, so the add-in file is already known under
                    // its new name.
                    if (String.Compare(wCurrentFile.FullName, virtualDoc.FilePath, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        // Deletes only virtual file from cached dictionary, not the original file object.
                        _cmdMgr.RemoveCachedFile(wCurrentFile.FullName);

                        // Turns to the original addin file object with the virtual file path.
                        origAddinFile = _cmdMgr.GetOrAddWAddinFile(null, virtualDoc.FilePath, true);
                        origAddinFile.WDocument = virtualDoc;
                    }
                    
                    // The backup profile is written before the document is saved to the path.
                    WDocProfileManager.WriteBackupDocumentProfile(virtualDoc, virtualDoc.FilePath);
                    // The assignment records whether the local save-as succeeded. Only on success
                    // is the cache entry looked up again at the virtual path, because the save-as
                    // has moved the office document to that name.
                    if (savedVirtualDocLocally = Patcher.BaseOfficeAppPatcher.SaveDocumentWatchFormatInstalled(_cmdMgr.Application,
                        wCurrentFile.Object, virtualDoc.FilePath, fileFormatType, (dynamic)saveFormat))
                    {
                        origAddinFile = _cmdMgr.GetOrAddWAddinFile(null, virtualDoc.FilePath, true);

                        // Anyway SaveAs document will result in the same File Name as WAddinFile data.
                        // Therefore, do not recreate the WAddinFile object.
                        if(String.Compare(origAddinFile.FullName, virtualDoc.FilePath, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            wCurrentFile = origAddinFile;
                        }
                    }

                    _cmdMgr.RemoveSmartDocumentTag(wCurrentFile);

                    //if saved locally
                    if (savedVirtualDocLocally && String.Compare(virtualDoc.FilePath, wCurrentFile.FullName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // SavingDocument runs only after a successful save to the same path that
                        // wCurrentFile now carries.
                        Patcher.BaseOfficeAppPatcher.SavingDocument(_cmdMgr.Application, wCurrentFile, ref Cancel);

                        // The profile is re-extracted when the virtual ID differs from the current
                        // document ID. It is also re-extracted for an online virtual document when
                        // footer AutoInsert is enabled.
                        if (!String.IsNullOrEmpty(virtualDoc.VirtualID))
                        {
                            //was virtual id modified, if so we do need to modify it even for regular office documents                
                            if (String.Compare(virtualDoc.VirtualID, wCurrentFile.WDocument?.ID, StringComparison.OrdinalIgnoreCase) != 0)
                            {
                                extractProfile = true;
                            }
                        }

                        //is it an online virtual document?
                        //if so, did later daldaTia extraction get enabled? if so, see if footer extraction has already occurred
                        if (virtualDoc.IsOnlineVirtual)
                        {
                            if (WOptionsManager.GetOptionValueAsBoolean(_cmdMgr.WOptions, "footer",
                                "AutoInsert", false))
                                extractProfile = true;
                        }
                    }

                }
                else
                {
                    // For a fixed-format export the output goes to the virtual document's path,
                    // and the native save-as branch above is skipped entirely.
                    exportAsFixedFormatParameters.OutputFileName = virtualDoc.FilePath;
                    savedVirtualDocLocally = Patcher.BaseOfficeAppPatcher.SaveAsFixedFormatDocument(_cmdMgr.Application, wCurrentFile.Object, exportAsFixedFormatParameters);
                }

                // A failed save of a document that had unsaved changes restores Saved = false and
                // stops here, so the user is still prompted about those changes. A failed save of
                // an already-saved document falls through, and a file already at the virtual path
                // still gets its profile.
                if (!savedVirtualDocLocally)
                {
                    // Activities done in this segment are for failed Save operation.
                    if (!fileSaved)
                    {
                        officeDoc = (wCurrentFile as IWAddinFileCache).CachedOfficeDocument;
                        if (officeDoc != null)
                        {
                            officeDoc.Saved = fileSaved;
                        }

                        _cmdMgr.SkipPrintEvent = false;
                        Log.TraceExit();
                        return savedVirtualDocLocally;
                    }
                }

                //if saved locally successfully
                if (savedVirtualDocLocally || FileUtil.FileExists(virtualDoc.FilePath) == FileUtil.FileExistResult.fileExisted)
                {
                    // This block runs when the save succeeded or when a file is already present at
                    // the virtual path. The profile is written and then restored for that path.
                    WDocProfileManager.WriteDocumentProfile(virtualDoc, virtualDoc.FilePath);
                    WDocProfileManager.RestoreDocumentProfile(virtualDoc.FilePath, true);

                    // SavingDocument is called a second time only when the profile had to be
                    // extracted and the metadata update succeeded, so that footer and watermark
                    // pick up the new profile. Otherwise only the existing footer fields are
                    // refreshed.
                    if (extractProfile && _cmdMgr.UpdateMetadata(virtualDoc))
                    {
                        //call savingdocument() again so that footer and watermark are updated.
                        Patcher.BaseOfficeAppPatcher.SavingDocument(_cmdMgr.Application, wCurrentFile, ref Cancel);
                    }
                    else
                    {
                        //even if iwFootnote or iwheader or iwfooter section doesn't exist, this will do nothing
                        _cmdMgr.UpdateExistingFieldsInFooter(virtualDoc.FilePath, wCurrentFile, true);
                    }

                    _cmdMgr.RemoveCachedFile(virtualDoc.FilePath);
                }

                if (!fileSaved && WOfficeApplication != null)
                {
                    // The document is looked up by the name captured before the save, and its
                    // Saved flag is restored to the value it had before.
                    officeDoc = WOfficeApplication.GetOfficeDocument(activeDocumentFullName, false);
                    if (officeDoc != null)
                    {
                        officeDoc.Saved = fileSaved;
                    }
                }
            }
            finally
            {
                _cmdMgr.SkipPrintEvent = false;
            }

            Log.TraceExit();
            return savedVirtualDocLocally;
        }

        private bool SetSavedFlag()
        {
            using (var metaSubKeyInstalled = IWorkRegistry.CurrentUser().OpenSubKey("Software\\daldaTia\\Work\\10.0\\Client\\Office\\", false))
            {
                if (metaSubKeyInstalled != null)
                {
                    // A missing key, a missing value or a non-numeric value all read as 0. Only
                    // exactly 1 turns the flag on, so "1" gives true and "2" gives false.
                    int.TryParse(metaSubKeyInstalled.GetValue("SetSaved", 0).ToString(), out int setSavedFlag);
                    if (setSavedFlag == 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the WOfficeApplication object from CommandsManager.OfficeApplication object.
        /// </summary>
        protected IWOfficeApplication WOfficeApplication => _cmdMgr?.OfficeApplication;

        /// <summary>
        /// Null files and files without a document are ignored. An existing entry for the same ID
        /// is replaced, so repeated saves do not throw on a duplicate key.
        /// </summary>
        private void Add2ConflictMap(IWAddinFile wCurrentFile)
        {
            if (wCurrentFile == null || wCurrentFile.WDocument == null)
                return;

            if (_conflictIDMap.ContainsKey(wCurrentFile.WDocument.ID))
            {
                _conflictIDMap.Remove(wCurrentFile.WDocument.ID);
            }

            _conflictIDMap.Add(wCurrentFile.WDocument.ID, IWEnumSaveDisposition.iwSaveAsConflict);
        }

        /// <summary>
        /// The call is a no-op when the ID is absent.
        /// </summary>
        private void RemoveFromConflictMap(IWAddinFile wCurrentFile)
        {
            if (_conflictIDMap.ContainsKey(wCurrentFile.WDocument.ID))
            {
                _conflictIDMap.Remove(wCurrentFile.WDocument.ID);
            }
        }

        #endregion
        #region IDisposable members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Errors during teardown are swallowed, so Dispose never throws.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Unsubscribing releases the commands manager's references to this instance.
                    _cmdMgr.ManagedFileBeforeClose -= CommandsManager_ManagedFileBeforeClose;
                    _cmdMgr.ManagedDocumentDeleted -= CommandsManager_ManagedDocumentDeleted;

                    _postFileSaveManager.Dispose();
                    _postFileSaveManager = null;

                    _conflictIDMap.Clear();
                }
                catch { }
            }
        }
        #endregion
    }
}
