/*
 * Inserts OLE links into the active Office document, pointing to files the user picks through a
 * shared file-open command. Execute resets per-run state, checks the active file and host, gets
 * the open document's link handler and resolves the containing document's profile. It then shows
 * the picker when the UI is visible. The picker's results come back through the ExecuteSucceeded
 * handler, which replaces this command's context items, so ProcessReturnedFiles reads the
 * downloaded paths from ContextItems afterwards. Each path becomes a link and a link-map entry,
 * the map is written back once, and the handler is disposed, when it is disposable, as Execute
 * ends.
 */
namespace Com.daldaTia.iwAddinExtension
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Com.daldaTia.iwAddinObjects;
    using Com.daldaTia.IWAddinInterfaces;
    using global::daldaTia.Common.Properties;
    using global::daldaTia.iwCommands;
    using global::daldaTia.iwObjects;
    using global::daldaTia.Utilities;
    using global::daldaTia.Work.Integration.Objects;
    using global::daldaTia.IWInterfaces;

    /// <summary>
    /// The fixed Guid and ProgId keep the COM registration stable, and DefaultMember makes Name the
    /// default member for late-bound COM callers.
    /// </summary>
    [ComVisible(true), Guid("D9363320-E0E5-4e43-92A6-2B3ECC5CAAD4"), ProgId("Com.daldaTia.iwAddinExtension.WAddinInsertOleLink"), ClassInterface(ClassInterfaceType.None), DefaultMember("Name")]
    public class WAddinInsertOleLink : WAddinBaseCommand, IWAddinOleLink
    {
        /// <summary>
        /// One file-open command is reused by every execution; its success and failure events are
        /// wired once in the constructor, so results of each run arrive through those two handlers.
        /// </summary>
        protected WFileOpenCmd _fileOpenCmd;
        private readonly MiscUtil _miscUtil;
        /// <summary>
        /// Both fields describe the containing document: InitializeCmd clears them,
        /// GetActiveIManDoc fills them, and _mainLocalWDoc is later compared by ID to reject links
        /// to the document itself.
        /// </summary>
        protected IWDriveDocument _mainDriveDoc;
        protected IWDocument _mainLocalWDoc;
        /// <summary>
        /// Obtained fresh by each Execute from the open host document and disposed in Execute's
        /// finally block.
        /// </summary>
        protected IWOleLinkHandler _handler;

        public WAddinInsertOleLink()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinInsertOleLink";
            CommandType = IWCommandType.IWCommandTypeExtension;
            Screentip = "";
            Label = LocalizableResources.LABEL_INSERTLINK;
            // Set default value for Supertip
            Description = Supertip = LocalizableResources.SUPERTIP_WSINSERTLINK;

            // Pick is the default operation; InitializeCmd restores it whenever the property has
            // been set to None.
            AttemptFileOperation = IWEnumAttemptFileOperation.IWEnumAttemptFileOperationPick;
            IsUIVisible = true;
            SelectionType = IWEnumSelectionType.IWEnumSelectionTypeMultipleItem;

            // The operation given here is only a starting value, since ExecuteFileOpenCmd copies
            // AttemptFileOperation again before every run.
            _fileOpenCmd = new WFileOpenCmd {FileOperation = AttemptFileOperation};
            _fileOpenCmd.ExecuteSucceeded += FileOpenCmd_ExecuteSucceeded;
            _fileOpenCmd.ExecuteFailed += FileOpenCmd_ExecuteFailed;

            // Names of the context entries this command works with; the helper below fills the
            // list once per instance.
            AcceptedContextItems = new ArrayList();
            InitContextItemsHelper();

            _miscUtil = new MiscUtil();
        }

        private void InitContextItemsHelper()
        {
            AcceptedContextItems.Add("ActiveWindowHWnd");
            AcceptedContextItems.Add("daldaTia.Browse.Caption");
            AcceptedContextItems.Add("daldaTia.Browse.FilterTypes");
            AcceptedContextItems.Add("daldaTia.Browse.TypesIndex");
            AcceptedContextItems.Add("daldaTia.CommandList");
            AcceptedContextItems.Add("daldaTia.Open.DownloadedFileFullNames");
        }

        public override IWEnumSelectionType SelectionType { get; set; }

        /// <summary>
        /// Passed to the link map for every link added, so it applies to all entries written in one
        /// run.
        /// </summary>
        public bool AlwaysLatest { get; set; }

        /// <summary>
        /// When true, the default command list gets a second entry that inserts the link as an
        /// icon.
        /// </summary>
        public bool CombineLinkAndIcon { get; set; }


        /// <summary>
        /// Returns false as soon as any host or feature check fails; base.Enabled decides only when
        /// every check passes.
        /// </summary>
        public override bool Enabled {
            get {
                if (ActiveFile == null)
                    return false;

                if (String.IsNullOrEmpty(ApplicationName))
                    return false;

                if (!WOfficeSettings.OleLinking.FeatureEnabled)
                {
                    return false;
                }

                //Check if Add-In is Word or Excel.
                if (!_miscUtil.IsSupportedOfficeAddin(ApplicationObject))
                {
                    return false;
                }

                // A host that is not an Office application skips the container and visibility
                // checks and goes straight to base.Enabled.
                IWOfficeApplication iWOfficeApplication = IntegratedApplication as IWOfficeApplication;
                if (iWOfficeApplication != null)
                {
                    if (iWOfficeApplication.IsOperatingInsideOtherContainer())
                    {
                        return false;
                    }

                    // Disable the addin command if the currently active document window is hidden
                    var activeDocument = iWOfficeApplication.ActiveDocument;
                    if (activeDocument != null && !activeDocument.IsVisible)
                    {
                        return false;
                    }
                }

                return base.Enabled;
            }
        }

        public IWAddinFile ActiveFile { get; set; }

        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        public IWOleLink OleLink { get; set; }

        /// <summary>
        /// True only after a run that added at least one link; InitializeCmd resets it.
        /// </summary>
        public bool Refresh { get; protected set; }

        /// <summary>
        /// Latched true when any resolved file in the run asked for a sync; InitializeCmd resets
        /// it.
        /// </summary>
        public bool RequestSyncOnDrive { get; private set; }
    //The following class members need to be property in order to implement IWAddinOleLink, but we
    //should never be visible to COM clients as we are only called from .NET container addins.
        public string NewOleLinkPath
        {
            get
            {
                throw new NotImplementedException();
            }
           set
            {
                throw new NotImplementedException();
            }
       }

        public string LinkId
        {
            get
            {
                throw new NotImplementedException();
            }
           set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Each failed precondition returns -1, otherwise the file-open result is returned; the
        /// command status carries the outcome of the link insertion separately.
        /// </summary>
        public override long Execute()
        {
            Log.TraceEnter();

            try
            {
                // The base return value is ignored; only this class's checks decide the result.
                base.Execute();

                // Must run before any check so that documents, status and flags from an earlier
                // run do not leak into this one.
                InitializeCmd();

                if (!CanExecuteCommand())
                {
                    Log.TraceExit();
                    return -1;
                }

                // A null handler means the active file is not open in the host or cannot manage
                // links; the command ends without touching the document.
                _handler = GetContainerOleLinkHandler();
                if( _handler == null)
                {
                    Log.TraceExit();
                    return -1;
                }

                if (GetActiveIManDoc() == null)
                {
                    Log.TraceExit();
                    return -1;
                }
                // With the UI hidden the result stays -1 even when links from caller-supplied
                // paths are added below; check CommandExecuteStatus for that case.
                long executeFileOpenCmdResult = -1; //default is failed
                if (IsUIVisible)
                {
                    executeFileOpenCmdResult = ShowInsertLinkForm();
                }
                // Runs whether or not the form was shown, so paths a caller placed in the
                // downloaded-files context item before a hidden run are processed too.
                if(ProcessReturnedFiles())
                {
                    CommandExecuteStatus = IWCommandExecuteStatus.IWCommandExecuteStatusCompletedWithUIRefresh;
                }

                Log.TraceExit();
                return executeFileOpenCmdResult;
            }
            catch (Exception e)
            {
                //Set the command as FAILED
                CommandExecuteStatus = IWCommandExecuteStatus.IWCommandExecuteStatusFailed;
                // Any exception marks the command Failed, reports it to telemetry, shows an error
                // and returns -1.
                WProdCloudLog.PublishException(ExceptionType.ClauseF_TelemetryOptIn, e);
                MiscUtil.ShowError(e, LocalizableResources.ERROR_INSERTLINK);
                return -1;
            }
            finally
            {
                (_handler as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Adds a list only when none exists and reports that through its return value, so cleanup
        /// removes only what it added and leaves a caller's list alone. Each entry is a label, "@",
        /// and the integer value of the operation it triggers.
        /// </summary>
        protected virtual bool SetDefaultCommandList()
        {
            if (ContextItems.ObjectByName("daldaTia.CommandList") == null)
            {
                var commandList = new ArrayList
                    {
                        string.Format(string.Format("{0}@{1}", LocalizableResources.IDS_INSERT_CMD11, (int)IWEnumAttemptFileOperation.IWEnumAttemptFileOperationPick))
                    };
                if (CombineLinkAndIcon)
                {
                    commandList.Add(string.Format(string.Format("{0}@{1}", LocalizableResources.IDS_INSERT_AS_ICON, (int)IWEnumAttemptFileOperation.IWEnumAttemptFileOperationInsertWriteIcon)));
                }

                ContextItems.Add("daldaTia.CommandList", commandList);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the filter and command list, no flag is returned, so cleanup removes the caption
        /// even when a caller supplied it.
        /// </summary>
        protected virtual void SetFormCaption()
        {
            if (ContextItems.ObjectByName("daldaTia.Browse.Caption") == null)
            {
                ContextItems.Add("daldaTia.Browse.Caption", LocalizableResources.IDS_INSERT_CMD);
            }
        }

        /// <summary>
        /// Adds a single all-files filter with TypesIndex 0 selecting it; both entries are added
        /// and later removed together under the returned flag.
        /// </summary>
        protected virtual bool SetFilterTypes()
        {
           if (ContextItems.ObjectByName("daldaTia.Browse.FilterTypes") == null)
            {
                var filterTypes = new ArrayList { string.Format("{0}@0|", LocalizableResources.ALL_FILTER) };
                ContextItems.Add("daldaTia.Browse.FilterTypes", filterTypes);
                ContextItems.Add("daldaTia.Browse.TypesIndex", 0);
                return true;
            }

            return false;
        }

        private void InitializeCmd()
        {
            _mainDriveDoc = null;
            _mainLocalWDoc = null;
            OleLink = null;

            if (ContextItems == null)
            {
                ContextItems = new WContextItems();
            }
            // Selection results from an earlier run are dropped so they cannot be mistaken for new
            // picks.
            ContextItems.RemoveByName("daldaTia.SelectedWObjects");
            ContextItems.RemoveByName("daldaTia.SelectedWObject");
            Refresh = false;
            RequestSyncOnDrive = false;

            // With the UI hidden the downloaded-files entry is kept, because it is then the only
            // source of paths for ProcessReturnedFiles.
            if (IsUIVisible)
            {
                // Remove all existing files specified in the context
                ContextItems.RemoveByName("daldaTia.Open.DownloadedFileFullNames");
            }

            if (AttemptFileOperation == IWEnumAttemptFileOperation.IWEnumAttemptFileOperationNone)
            {
                AttemptFileOperation = IWEnumAttemptFileOperation.IWEnumAttemptFileOperationPick;
            }

            // Starting status; the failure handler, the checks or a successful link insertion may
            // replace it later in the run.
            CommandExecuteStatus = IWCommandExecuteStatus.IWCommandExecuteStatusCompletedWithoutUIRefresh;
        }

        /// <summary>
        /// Determines whether the command can be executed or not.
        /// </summary>
        /// <returns>true if the command can be executed, false otherwise</returns>
        /// <remarks>
        /// If the command cannot be executed, the command execute status is also set accordingly.
        /// </remarks>
        protected virtual bool CanExecuteCommand()
        {
            Log.TraceEnter();

            // Each failure shows a message and sets its own status: NotSupported for no file or a
            // missing local file, Cancelled for an embedded or absent host.
            if (ActiveFile == null)
            {
                MiscUtil.DisplayMessage(LocalizableResources.IDS_NO_AVAILABLE_DOCUMENT);
                Log.TraceExit("There is no available document for this operation.");
                CommandExecuteStatus = IWCommandExecuteStatus.IWCommandExecuteStatusNotSupported;
                return false;
            }

            // do not support inserting into container application
            var iWOfficeApplication = IntegratedApplication as IWOfficeApplication;
            if (IntegratedApplication == null || (iWOfficeApplication != null && iWOfficeApplication.IsOperatingInsideOtherContainer()))
            {
                MiscUtil.DisplayMessage(string.Format(LocalizableResources.W_OP_NOT_SUPPORT_CONTAINER_APP, LocalizableResources.I_OP_INSERT_FILE, ApplicationName));
                CommandExecuteStatus = IWCommandExecuteStatus.IWCommandExecuteStatusCancelled;
                Log.TraceExit($"Inserting daldaTia files will not be supported when the host application {ApplicationName} is embedded.");
                return false;
            }

            // Any result other than fileExisted fails the check, because links are only inserted
            // into a file present on disk.
            if (FileUtil.FileExists(ActiveFile.FullName) != FileUtil.FileExistResult.fileExisted)
            {
                MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_MISSING_LOCAL_FILE, ActiveFile.FullName));
                CommandExecuteStatus = IWCommandExecuteStatus.IWCommandExecuteStatusNotSupported;
                Log.Error(string.Format(LocalizableResources.IDS_MISSING_LOCAL_FILE, ActiveFile.FullName));
                Log.TraceExit();
                return false;
            }

            Log.TraceExit();
            return true;
        }

        protected virtual IWOleLinkHandler GetContainerOleLinkHandler()
        {
            IWIntegratedDocument activeSelectedFile;
            // The match is made on the active file's full path; when the document is open but is
            // not a link handler, the cast yields null without a message.
            if(!(IntegratedApplication as IWOfficeApplication).IsFileOpened(ActiveFile.FullName, false, out activeSelectedFile))
            {
                MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_INSERT_LINK_FAILED_FILECLOSED, ActiveFile.FullName));
                return null;
            }
            return activeSelectedFile as IWOleLinkHandler;
        }
        /// <summary>
        /// Prefers the drive document's profile, then creates a drive document from the file path,
        /// then creates one from the local document's ID. Example: a WDocument with no
        /// DriveDocument keeps that WDocument and gets a drive document created by its ID.
        /// </summary>
        protected IWDocument GetActiveIManDoc()
        {
            Log.TraceEnter();

            _mainLocalWDoc = ActiveFile.WDocument;
            // Might return a S_OK with a null argument
            _mainDriveDoc = ActiveFile.DriveDocument;
            if (_mainDriveDoc != null)
            {
                // The drive profile replaces any WDocument already taken from the active file.
                _mainLocalWDoc = _mainDriveDoc.DocumentProfile;
            }
            if (_mainLocalWDoc == null && _mainDriveDoc == null)
            {
                _mainDriveDoc = WDriveDocumentFactory.Instance.CreateDocumentByFilePath(ActiveFile.FullName);
                _mainLocalWDoc = _mainDriveDoc?.DocumentProfile;
            }
            if (_mainDriveDoc == null && _mainLocalWDoc != null)
            {
                _mainDriveDoc = WDriveDocumentFactory.Instance.CreateDocumentById(_mainLocalWDoc.ID);
            }
            // Returns null only when no profile could be found at all; Execute then stops with -1.
            if (_mainLocalWDoc == null)
            {
                MiscUtil.DisplayMessage(LocalizableResources.IDS_OLELINKSONLYINDALDATIADOCUMENTS);
                Log.TraceExit(ActiveFile.FullName + " is not an daldaTia file. " + LocalizableResources.IDS_OLELINKSONLYINDALDATIADOCUMENTS);
                return null;
            }

            Log.TraceExit();
            return _mainLocalWDoc;
        }

        private void SetWindowHandle()
        {
            // Added only when absent, yet cleanup removes the handle unconditionally after the
            // form closes.
            if (ContextItems.ObjectByName("ActiveWindowHWnd") == null)
            {
                ContextItems.Add("ActiveWindowHWnd", (IntegratedApplication as IWOfficeApplication).GetActiveWindowHandle());
            }
        }

        //Show Insert Link Form
        private long ShowInsertLinkForm()
        {
            long result = -1; //default is failed
            try
            {
                if (!IsUIVisible)
                {
                    return result;
                }
                // The returned flags record which defaults this method added, so cleanup removes
                // just those.
                var filterAdded = SetFilterTypes();
                var listAdded = SetDefaultCommandList();
                SetFormCaption();
                SetWindowHandle();

                result = ExecuteFileOpenCmd();
                CleanupContextItemsPostExecuteCmd(filterAdded, listAdded);
            }
            catch (Exception e)
            {
                // Set the command as FAILED
                CommandExecuteStatus = IWCommandExecuteStatus.IWCommandExecuteStatusFailed;
                WProdCloudLog.PublishException(ExceptionType.ClauseF_TelemetryOptIn, e);
                MiscUtil.ShowError(e, LocalizableResources.ERROR_INSERTLINK);
            }
            return result;
        }

        private long ExecuteFileOpenCmd()
        {
            // Extra entries go onto the file-open command's own context after Initialize; they can
            // come back through the Replace in the success handler, which is why cleanup also
            // removes them by name.
            _fileOpenCmd.Initialize(ContextItems);
            if (IntegratedApplication != null)
            {
                _fileOpenCmd.ContextItems.Add("IntegratedApplication", IntegratedApplication);
            }

            // With OLE linking on, the picker gets the no-version-prompt and always-latest-version
            // entries.
            if (WOfficeSettings.OleLinking.FeatureEnabled)
            {
                _fileOpenCmd.ContextItems.Add("daldaTia.NoVersionPrompts", true);
                _fileOpenCmd.ContextItems.Add("daldaTia.AlwaysLatestVersion", true);
            }

            // Settings are copied on every run, so property changes between executions take effect
            // on the next pick.
            _fileOpenCmd.IsUIVisible = IsUIVisible;
            _fileOpenCmd.SelectionType = SelectionType;
            _fileOpenCmd.Options = Options;
            _fileOpenCmd.FileOperation = AttemptFileOperation;
            return _fileOpenCmd.Execute();
        }

        /// <summary>
        /// Returns null when the path cannot be resolved to a document; the out flag reports
        /// whether a sync on the drive was asked for.
        /// </summary>
        private IWDocument GetWDocFromFilePath(string strFileName, out bool requestSyncOnDrive)
        {
            return _miscUtil.GetDriveWDocByFilePathFallbackRecent(this, strFileName, out requestSyncOnDrive);
        }

        private void CleanupContextItemsPostExecuteCmd(bool addedFilter, bool setCmdList)
        {
            ContextItems.RemoveByName("ActiveWindowHWnd");
            ContextItems.RemoveByName("daldaTia.Browse.Caption");
            ContextItems.RemoveByName("IntegratedApplication");
            ContextItems.RemoveByName("daldaTia.SelectedWObject");
            ContextItems.RemoveByName("daldaTia.SelectedWObjects");
            ContextItems.RemoveByName("ActiveWindowHWnd");
            ContextItems.RemoveByName("daldaTia.NoVersionPrompts");
            ContextItems.RemoveByName("daldaTia.AlwaysLatestVersion");

            // Filter and type index are removed only when SetFilterTypes added them, keeping
            // caller-supplied filters.
            if (addedFilter)
            {
                ContextItems.RemoveByName("daldaTia.Browse.FilterTypes");
                ContextItems.RemoveByName("daldaTia.Browse.TypesIndex");
            }
            if (setCmdList)
            {
                ContextItems.RemoveByName("daldaTia.CommandList");
            }
        }

        private void FileOpenCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            // Execute can still replace this Failed status with CompletedWithUIRefresh when links
            // from returned paths are added.
            CommandExecuteStatus = IWCommandExecuteStatus.IWCommandExecuteStatusFailed;
        }

        private void FileOpenCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            var fileOpenCommand = sender as WFileOpenCmd;
            if (fileOpenCommand != null)
            {
                // Copying the command's context back is what delivers the downloaded paths and the
                // chosen command entry to ProcessReturnedFiles.
                ContextItems.Replace(fileOpenCommand.ContextItems);
            }
        }

        private bool ProcessReturnedFiles()
        {
            // No path list means nothing was picked or supplied, so no link is added and false is
            // returned.
            var filePaths = ContextItems.ObjectByName("daldaTia.Open.DownloadedFileFullNames") as ArrayList;
            if (filePaths != null)
            {
                // The entry chosen in the form overrides the operation; for example, choosing the
                // icon entry switches to InsertWriteIcon, and AddOleLink then inserts icons. None
                // keeps the current operation.
                var newCommand = _miscUtil.GetSelectedCommandID(ContextItems, out var _);
                if (newCommand != IWEnumAttemptFileOperation.IWEnumAttemptFileOperationNone)
                {
                    AttemptFileOperation = newCommand;
                }

                AddAndUpdateLinks(filePaths, out var addedLink);
                return addedLink;
            }
            return false;
        }

        /// <summary>
        ///     Adds and updates the containing document's OLE links based on the specified collection of document file paths.
        /// </summary>
        /// <param name="filePaths"></param>
        /// <param name="addedLink"></param>
        private void AddAndUpdateLinks(ArrayList filePaths, out bool addedLink)
        {
            AddAndUpdateLinksUsingHandler(_handler, filePaths, out addedLink);
        }
        private void AddAndUpdateLinksUsingHandler(IWOleLinkHandler handler, ArrayList filePaths, out bool addedLink)
        {
            // Paths are processed in order, and a recursive link stops the loop: for paths [A,
            // active file, B], A is linked, a message is shown and B is never processed, while A's
            // link and map entry are kept.
            addedLink = false;

            if (handler == null)
            {
                return;
            }

            // Attempt to get existing map from the document
            var linkMap = handler.ExtractLinkMapFromDocument();

            bool shouldUpdateLinkMap = false;

            foreach (string filePath in filePaths)
            {
                // The path check is ordinal and case-insensitive; the ID check below also catches
                // the same document reached through a different path.
                if (string.Compare(ActiveFile.FullName, filePath, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    MiscUtil.DisplayMessage(LocalizableResources.IDS_CANTINSERTRECURSIVELINK);
                    break;
                }

                // Get IWDocument object associated with the filepath.
                // If the filepath doesn't correspond to an iman document, null is returned.
                var wDoc = GetWDocFromFilePath(filePath, out var requestSyncOnDrive);

                // Unresolved paths are only logged, and the loop continues with the next path.
                if (wDoc == null)
                {
                    Log.Info($"{filePath} is not an daldaTia document or daldaTia Drive is not currently available, try again later.");
                }
                else
                {
                    // Prevent users to insert a link to containing document (recursive link)
                    if (_mainLocalWDoc.HasSameID(wDoc))
                    {
                        MiscUtil.DisplayMessage(LocalizableResources.IDS_CANTINSERTRECURSIVELINK);
                        Log.Error(LocalizableResources.IDS_CANTINSERTRECURSIVELINK);
                        break;
                    }

                    // Once any file asks for a sync the flag stays true for the rest of the run.
                    if (!RequestSyncOnDrive)
                    {
                        RequestSyncOnDrive = requestSyncOnDrive;
                    }

                    // The second argument is true only for InsertWriteIcon, so the chosen
                    // operation applies to every path in this run.
                    var isLinkAdded = handler.AddOleLink(wDoc, AttemptFileOperation == IWEnumAttemptFileOperation.IWEnumAttemptFileOperationInsertWriteIcon);
                    // if any one of the added links got added. Otherwise report login failure dialog box is shown to user
                    // each time insert link is called even if he has already seen an error dialog.
                    if (!addedLink & isLinkAdded)
                    {
                        addedLink = isLinkAdded;
                    }

                    // Per-file flag; it is copied into shouldUpdateLinkMap only when true, so that
                    // flag never goes back to false inside the loop.
                    bool addedOrUpdated = false;

                    // Update link map with info about linked doc
                    if (isLinkAdded)
                    {
                        UpdateLinkMap(linkMap, ref addedOrUpdated, wDoc);
                    }

                    if (addedOrUpdated)
                    {
                        shouldUpdateLinkMap = addedOrUpdated;
                    }
                    if (isLinkAdded)
                    {
                        // Close the link if it wasn't open and isn't visible.
                        CloseHiddenLink(wDoc);
                    }
                }
            }

            // The link map is written once after the loop, and only when at least one entry was
            // added or changed.
            if (shouldUpdateLinkMap)
            {
                handler.WriteLinkMapToDocument(linkMap);
            }

            // Status and Refresh change only when at least one link was actually added.
            if (addedLink)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWCommandExecuteStatusCompletedWithUIRefresh;
                Refresh = true;
            }
        }

        /// <summary>
        /// Entries are keyed by the linked document's FilePath; the ref flag is only ever set to
        /// true, never cleared.
        /// </summary>
        private void UpdateLinkMap(IWOleLinkMap linkMap, ref bool shouldUpdateLinkMap, IWDocument wDoc)
        {
            if (wDoc == null)
            {
                return;
            }

            // Update link map with info about linked doc
            if (linkMap.AddOrUpdateLink(wDoc.FilePath, wDoc, AlwaysLatest))
            {
                shouldUpdateLinkMap = true;
            }
        }

        /// <summary>
        /// Closes the hidden IWDocument using the IWOfficeApplication interface
        /// </summary>
        /// <param name="wDoc">IWDocument that needs to be closed</param>
        private void CloseHiddenLink(IWDocument wDoc)
        {
            // A linked document opened as a side effect is closed only when hidden; a visible one
            // stays open. The office document wrapper is disposed in both cases.
            if ((IntegratedApplication as IWOfficeApplication).IsFileOpened(wDoc?.FilePath, false, out IWIntegratedDocument activeIntergratedDoc))
            {
                if (activeIntergratedDoc is IWOfficeDocument officeDoc) //No need to close it if it is visible
                {
                    if (!officeDoc.IsVisible)
                    {
                        officeDoc.Close(true);
                    }
                    officeDoc?.Dispose();
                }
            }
        }
    }
}
