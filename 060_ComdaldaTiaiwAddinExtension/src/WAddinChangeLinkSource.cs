/*
 * Changes the source of an OLE link in the active Office document to another document, taken from
 * NewOleLinkPath or picked in a file-open dialog. Execute checks the application, the active file
 * and OleLink, gets the link handler from the open container document, and then resolves the new
 * source. ChangeLink asks the handler to retarget the link and writes the updated link map back
 * into the document. The dialog runs as a nested WFileOpenCmd whose context items replace this
 * command's own on success, and ProcessReturnedFiles reads the chosen files from them. Initialize
 * resets the per-run state, and the handler is disposed when Execute ends.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using daldaTia.Common.Properties;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.iwCommands;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.Integration.Objects;
using Log = daldaTia.Utilities.Log;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// The fixed Guid and ProgId are how COM clients create this command, so changing them changes
    /// its identity for those clients.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("8CCFC108-3398-40C5-84E9-4A78C33CC769")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinChangeLinkSource")]
    [ComVisible(true)]
    public class WAddinChangeLinkSource : WAddinBaseCommand, IWAddinOleLink
    {
        /// <summary>
        /// Link handler for the container document. EnsureLinkSourceAvailable sets it, ChangeLink
        /// uses it, and Execute's finally block disposes it.
        /// </summary>
        private IWOleLinkHandler _handler;
        /// <summary>
        /// Profile of the container document. A picked file with the same ID is rejected as a
        /// recursive link.
        /// </summary>
        private IWDocument _containerWDoc;
        private readonly MiscUtil _miscUtil;

        public WAddinChangeLinkSource()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinChangeLinkSource";
            // Default operation for the dialog. ProcessReturnedFiles replaces it with the command
            // the user selected, unless that command is FOT_NODELETEOPEN.
            AttemptFileOperation = IWEnumAttemptFileOperation.FOT_DOCOPENSAVEAS;
            SelectionType = IWEnumSelectionType.SINGLE;

            _miscUtil = new MiscUtil();
        }

        public IWAddinFile ActiveFile { get; set; }

        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        /// <summary>
        /// Link being changed. The caller must set it, because CanExecuteCommand refuses to run
        /// when it is null. After a successful map update it is replaced by a link built from the
        /// new source.
        /// </summary>
        public IWOleLink OleLink { get; set; }
        /// <summary>
        /// If empty on entry it stays empty after the change; otherwise it takes the identifier
        /// returned by the handler.
        /// </summary>
        public string LinkId { get; set; }

        /// <summary>
        /// When this is set and resolves to a document, the file-open dialog is skipped.
        /// </summary>
        public string NewOleLinkPath { get; set; }

        /// <summary>
        /// Set true only when ChangeLink has written the link map.
        /// </summary>
        public bool Refresh { get; set; }

        /// <summary>
        /// Comes from the Drive lookup for the accepted file. When true, UpdateLinkMap marks the
        /// new link as server-only.
        /// </summary>
        public bool RequestSyncOnDrive { get; private set; }

        private IWDocument NewLinkSource { get; set; }

        /// <summary>
        /// Returns 1 if the status is still EXEC_DEFAULT, 0 for EXEC_COMPLETE, and -1 otherwise.
        /// Example: the user cancels the dialog, so NewLinkSource stays null, ChangeLink returns
        /// false, and the status is still EXEC_PRE_OPEN, which gives -1.
        /// </summary>
        public override long Execute()
        {
            Log.TraceEnter();
            // This is checked before Initialize, so here only the status is changed and no state
            // is reset.
            if (!WOfficeSettings.OleLinking.FeatureEnabled)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.EXEC_NOT_SUPPORTED;
                Log.TraceExit();
                return -1;
            }
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                // Must run first. It clears state left by a previous run, ensures ContextItems
                // exists, and calls base.Execute.
                Initialize();
                if (!CanExecuteCommand())
                {
                    stopwatch.Stop();
                    Log.TraceExit();
                    return -1;
                }

                if (!EnsureLinkSourceAvailable())
                {
                    stopwatch.Stop();
                    Log.TraceExit();
                    return -1;
                }

                CommandExecuteStatus = IWCommandExecuteStatus.EXEC_PRE_OPEN;

                // A preset path that fails to resolve also falls through to the dialog. The
                // dialog's result only comes back through ContextItems.
                if (!GetNewLinkSource())
                {
                    ShowFileOpenForm();
                }

                // Runs on both paths. With a preset source and no downloaded-file list in the
                // context, it goes straight to ChangeLink.
                if (ProcessReturnedFiles())
                {
                    CommandExecuteStatus = IWCommandExecuteStatus.EXEC_COMPLETE;
                }

                stopwatch.Stop();
                Log.TraceExit($"Changing the link source in file '{ActiveFile.FullName}' was completed in {stopwatch.ElapsedMilliseconds} ms.");

                return CommandExecuteStatus == IWCommandExecuteStatus.EXEC_DEFAULT ? 1:
                       CommandExecuteStatus == IWCommandExecuteStatus.EXEC_COMPLETE ? 0 : -1;
            }
            catch (Exception ex)
            {
                stopwatch.Stop();
                WProdCloudLog.PublishException(ExceptionType.InteroperabilityError, ex);
                CommandExecuteStatus = IWCommandExecuteStatus.EXEC_ERROR;
                // OleLink may be null here if the failure happened before it was set or after it
                // was cleared, hence the null-conditional.
                MiscUtil.ShowError(ex, string.Format(LocalizableResources.ERROR_CHANGE_LINKSOURCE, OleLink?.SourceFullName));
                return -1;
            }
            finally
            {
                (_handler as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// The downloaded-file list is put into the context by the nested file-open command. It is
        /// removed after use so a later run does not pick up stale files. Note that a list whose
        /// files all fail to resolve sets NewLinkSource to null.
        /// </summary>
        private bool ProcessReturnedFiles()
        {
            if (ContextItems.ObjectByName("daldaTia.Open.DownloadedFileFullNames") is ArrayList downloadedFiles)
            {
                var currentOpenCommandId = _miscUtil.GetSelectedCommandID(ContextItems, out _);
                if (currentOpenCommandId != IWEnumAttemptFileOperation.FOT_NODELETEOPEN)
                    AttemptFileOperation = currentOpenCommandId;
                NewLinkSource = GetNewLinkSource(downloadedFiles);
                ContextItems.RemoveByName("daldaTia.Open.DownloadedFileFullNames");
            }
            return ChangeLink();
        }

        /// <summary>
        /// The map is read before the handler changes anything. It is written back, and true
        /// returned, only when the handler succeeded and the map reported an add or update.
        /// Otherwise the status is left unchanged.
        /// </summary>
        private bool ChangeLink()
        {
            if (NewLinkSource == null)
                return false;

            var oleLinkMap = _handler.ExtractLinkMapFromDocument();

            var shouldUpdateLinkMap = false;

            if (_handler.UpdateOrChangeLinkSource(OleLink, LinkId, NewLinkSource, NewLinkSource.FilePath, out var updatedLinkId))
            {
                LinkId = !string.IsNullOrEmpty(LinkId) ? updatedLinkId : string.Empty;
                UpdateLinkMap(oleLinkMap, ref shouldUpdateLinkMap, NewLinkSource);
                // The new source may have been opened invisibly to read it, so a hidden copy is
                // closed once the link points to it.
                CloseHiddenLink(NewLinkSource);
            }

            if (!shouldUpdateLinkMap)
                return false;

            _handler.WriteLinkMapToDocument(oleLinkMap);
            CommandExecuteStatus = IWCommandExecuteStatus.EXEC_COMPLETE;
            Refresh = true;
            return true;
        }

        /// <summary>
        /// Tries the Drive document factory first and stamps the profile with the given path. If
        /// that yields nothing, it falls back to WDocumentManager. An empty path returns false
        /// without a lookup.
        /// </summary>
        private bool GetNewLinkSource()
        {
            if (!string.IsNullOrEmpty(NewOleLinkPath))
            {
                var newWDoc = WGlobals.DriveDocumentFactory.CreateDocumentByFilePath(NewOleLinkPath);
                if (newWDoc != null)
                {
                    NewLinkSource = newWDoc.DocumentProfile;
                    if (NewLinkSource != null)
                        NewLinkSource.FilePath = NewOleLinkPath;

                }

                if (NewLinkSource == null)
                {
                    NewLinkSource = WDocumentManager.GetWObjectFromPath(NewOleLinkPath);
                }
            }

            return NewLinkSource != null;
        }
        
        /// <summary>
        /// Walks the paths in order and returns the first one that resolves and is not the
        /// container. Unresolvable paths are logged and skipped. A path equal to the active file
        /// (compared case-insensitively), or a document with the container's ID, shows a message
        /// and stops the search with null.
        /// </summary>
        private IWDocument GetNewLinkSource(ArrayList filePaths)
        {
            foreach (string downloadedFile in filePaths)
            {
                if (string.Compare(ActiveFile.FullName, downloadedFile, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    MiscUtil.DisplayMessage(LocalizableResources.IDS_CANTINSERTRECURSIVELINK);
                    break;
                }

                var doc = GetWDocFromFilePath(downloadedFile, out var requestSyncOnDrive);
                if (doc == null)
                {
                    Log.Info(downloadedFile + " is not an daldaTia document or daldaTia Drive is not currently available, try again later.");
                    continue;
                }

                if (_containerWDoc != null && _containerWDoc.HasSameID(doc))
                {
                    MiscUtil.DisplayMessage(LocalizableResources.IDS_CANTINSERTRECURSIVELINK);
                    Log.Error($"{LocalizableResources.IDS_CANTINSERTRECURSIVELINK} : {doc.ID}");
                    break;
                }
                // Only the accepted document's sync flag is kept.
                RequestSyncOnDrive = requestSyncOnDrive;
                return doc;
            }
            return null;
        }


        /// <summary>
        /// The flag is raised only when the map reports a change. The replacement link is then
        /// filled from the map; if that fill fails, OleLink keeps its old value. A pending Drive
        /// sync makes the link server-only and sets it to monitor the server after syncing.
        /// </summary>
        private void UpdateLinkMap(IWOleLinkMap linkMap, ref bool shouldUpdateLinkMap, IWDocument wDoc)
        {
            if (linkMap.AddOrUpdateLink(wDoc.FilePath, wDoc, true))
            {
                shouldUpdateLinkMap = true;

                var link = WOleLink.CreateInstance(wDoc.FilePath);
                if (linkMap.FillupLink(ref link))
                {
                    if (RequestSyncOnDrive)
                    {
                        link.LinkState.Value = EnumOleLinkState.Server_Only;
                        link.LinkState.PostSyncAction = EnumOleLinkAction.MONITOR_SERVER;
                    }
                    OleLink = link;
                }
            }
        }

        /// <summary>
        /// The document is closed only when it is open but not visible, so a copy the user has open
        /// stays open. The wrapper is disposed in both cases.
        /// </summary>
        private void CloseHiddenLink(IWDocument wDoc)
        {
            var officeApplication = IntegratedApplication as IWOfficeApplication;
            if (officeApplication.IsFileOpened(wDoc.FilePath, false, out var integratedDoc))
            {
                if(integratedDoc is IWOfficeDocument officeDoc)
                {
                    if (!officeDoc.IsVisible)
                    {
                        officeDoc.Close(true);
                    }
                    (officeDoc as IDisposable)?.Dispose();
                }
            }
        }
        
        /// <summary>
        /// Checks in order: an application that is present and not hosted inside another container,
        /// an active file, a link to change, and an active file that exists on disk. Each failure
        /// shows a message and sets EXEC_DISABLED.
        /// </summary>
        private bool CanExecuteCommand()
        {
            if ((IntegratedApplication is IWOfficeApplication officeApplication && officeApplication.IsOperatingInsideOtherContainer()) || IntegratedApplication == null)
            {
                MiscUtil.DisplayMessage(string.Format(LocalizableResources.W_OP_NOT_SUPPORT_CONTAINER_APP, LocalizableResources.IDS_CHANGE_LINKSOURCE, ApplicationName));
                CommandExecuteStatus = IWCommandExecuteStatus.EXEC_DISABLED;
                Log.Debug("Missing IntegratedApplication");
                return false;
            }

            if (ActiveFile == null)
            {
                Log.Debug("There is no available document for this operation.");
                MiscUtil.DisplayMessage(LocalizableResources.IDS_NO_AVAILABLE_DOCUMENT);
                CommandExecuteStatus = IWCommandExecuteStatus.EXEC_DISABLED;
                return false;
            }

            if (OleLink == null)
            {
                MiscUtil.DisplayMessage(LocalizableResources.E_MISSING_FILE);
                CommandExecuteStatus = IWCommandExecuteStatus.EXEC_DISABLED;
                Log.Debug("There is no available document for this operation.");
                return false;
            }

            if (FileUtil.FileExists(ActiveFile.FullName) != FileUtil.FileExistResult.fileExisted)
            {
                MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_MISSING_LOCAL_FILE, ActiveFile.FullName));
                CommandExecuteStatus = IWCommandExecuteStatus.EXEC_DISABLED;
                Log.Error(string.Format(LocalizableResources.IDS_MISSING_LOCAL_FILE, ActiveFile.FullName));
                return false;
            }

            return true;
        }

        /// <summary>
        /// The container profile comes from the Drive document, or else from the add-in file cache.
        /// The command needs at least one link in the document; when there are none, OleLink is
        /// cleared.
        /// </summary>
        private bool EnsureLinkSourceAvailable()
        {
            _handler = GetContainerOleLinkHandler();
            if (_handler == null)
                return false;
            _containerWDoc = ActiveFile?.DriveDocument?.DocumentProfile ?? (ActiveFile as IWAddinFileCache)?.CachedWDocument;

            var links = _handler.ExtractOleLinksFromDocument(_containerWDoc);
            var hasLink = links != null && links.Length > 0;
            if (!hasLink)
            {
                OleLink = null;
                Log.Debug($"{ActiveFile.FullName} does not contain any links. ");
                MiscUtil.DisplayMessage(LocalizableResources.IDS_NODALDATIALINKS);
                CommandExecuteStatus = IWCommandExecuteStatus.EXEC_DISABLED;
            }
            return hasLink;
        }

        /// <summary>
        /// The active file must be open in the Office application, and the open document object
        /// itself acts as the handler. The result is null when that object does not implement
        /// IWOleLinkHandler.
        /// </summary>
        private IWOleLinkHandler GetContainerOleLinkHandler()
        {
            var officeApplication = IntegratedApplication as IWOfficeApplication;
             if(!officeApplication.IsFileOpened(ActiveFile.FullName, false, out var doc))
            {
                MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_CHANGE_LINK_FAILED_FILECLOSED, ActiveFile.FullName));
                return null;
            }

            return doc as IWOleLinkHandler;
        }

        private IWDocument GetWDocFromFilePath(string strFileName, out bool requestSyncOnDrive)
        {
            return _miscUtil.GetDriveWDocByFilePathFallbackRecent(this, strFileName, out requestSyncOnDrive);
        }

        /// <summary>
        /// ContextItems is created when missing because later steps read and write it without null
        /// checks.
        /// </summary>
        private void Initialize()
        {
            Refresh = false;
            RequestSyncOnDrive = false;
            NewLinkSource = null;
            ContextItems ??= new WContextItems();

            _handler = null;
            _containerWDoc = null;

            CommandExecuteStatus = IWCommandExecuteStatus.EXEC_NOT_COMPLETE;
            base.Execute();
        }

        /// <summary>
        /// Without UI it returns -1 and shows nothing. Defaults are added only when absent, and the
        /// returned flags let cleanup remove only what was added here. Execute ignores the return
        /// value and relies on the context and status instead.
        /// </summary>
        private long ShowFileOpenForm()
        {
            long retValue = -1;

            try
            {
                if (!IsUIVisible)
                    return retValue;
                bool addedFilter = SetFilterTypes();
                bool setCmdList = SetDefaultCommandList();
                SetFormCaption();
                SetWindowHandle();

                retValue = ExecuteFileOpenCmd();

                CleanupContextItemsPostExecuteCmd(addedFilter, setCmdList);
            }
            catch (Exception ex)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.EXEC_ERROR;
                WProdCloudLog.PublishException(ExceptionType.InteroperabilityError, ex);
                MiscUtil.ShowError(ex, LocalizableResources.ERROR_INSERTLINK);
            }
            return retValue;
        }

        /// <summary>
        /// The nested command gets its own context: a copy of ContextItems plus the application,
        /// its name and latest-version flags. The success handler swaps its context back into ours,
        /// which is how the downloaded-file list reaches ProcessReturnedFiles.
        /// </summary>
        private long ExecuteFileOpenCmd()
        {
            // Create the WContextItems to be passed to the ui command
            IWContextItems cmdContextItems = new WContextItems();
            cmdContextItems.Append(ContextItems);

            if (IntegratedApplication != null)
            {
                cmdContextItems.Add("IntegratedApplication", IntegratedApplication);
            }

            if (!string.IsNullOrEmpty(ApplicationName))
            {
                cmdContextItems.Add("ApplicationName", ApplicationName);
            }

            if (WOfficeSettings.OleLinking.FeatureEnabled)
            {
                cmdContextItems.Add("daldaTia.NoVersionPrompts", true);
                cmdContextItems.Add("daldaTia.AlwaysLatestVersion", true);
            }

            var fileOpenCmd = new WFileOpenCmd
            {
                FileOperation = AttemptFileOperation,
                ContextItems = cmdContextItems,
                IsUIVisible = IsUIVisible,
                Options = Options,
                SelectionType = SelectionType,
            };
            fileOpenCmd.ExecuteSucceeded += FileOpenCmd_ExecuteSucceeded;
            fileOpenCmd.ExecuteFailed += FileOpenCmd_ExecuteFailed;

            return fileOpenCmd.Execute();
        }

        private bool SetFilterTypes()
        {
            if (ContextItems.ObjectByName("daldaTia.Browse.FilterTypes") == null)
            {
                // A single filter entry with index 0, in the form label@index|.
                var listFilter = new ArrayList
                {
                    $"{LocalizableResources.ALL_FILTER}@0|"
                };
                ContextItems.Add("daldaTia.Browse.FilterTypes", listFilter);
                ContextItems.Add("daldaTia.Browse.TypesIndex", 0);
                return true;
            }
            return false;
        }

        private bool SetDefaultCommandList()
        {
            // Restrict the command list to only show the Change Link Source command.
            if (ContextItems.ObjectByName("daldaTia.CommandList") == null)
            {
                // The entry pairs the label with the numeric value of FOT_DOCOPENSAVEAS, separated
                // by @.
                var list = new ArrayList
                {
                    string.Format($"{LocalizableResources.IDS_CHANGE_LINKSOURCE}@{(int)IWEnumAttemptFileOperation.FOT_DOCOPENSAVEAS}")
                };
                ContextItems.Add("daldaTia.CommandList", list);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only sets a caption if a caller has not supplied one.
        /// </summary>
        protected virtual void SetFormCaption()
        {
            if (ContextItems.ObjectByName("daldaTia.Browse.Caption") == null)
                ContextItems.Add("daldaTia.Browse.Caption", LocalizableResources.IDS_CHANGE_LINKSOURCE);
        }

        private void SetWindowHandle()
        {
            // add active window handle if necessary.
            if (ContextItems.ObjectByName("ActiveWindowHWnd") == null)
            {
                ContextItems.Add("ActiveWindowHWnd", (IntegratedApplication as IWOfficeApplication).GetActiveWindowHandle());
            }
        }

        /// <summary>
        /// Removes the keys added for the dialog and the selection keys it may return. Filter and
        /// command-list keys are removed only when this command added them, so values supplied by
        /// the caller survive.
        /// </summary>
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


            if (addedFilter)
            {
                ContextItems.RemoveByName("daldaTia.Browse.FilterTypes");
                ContextItems.RemoveByName("daldaTia.Browse.TypesIndex");
            }

            if (setCmdList)
                ContextItems.RemoveByName("daldaTia.CommandList");
        }

        /// <summary>
        /// Marks the run as an error, though a later successful ChangeLink can still set
        /// EXEC_COMPLETE.
        /// </summary>
        private void FileOpenCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.EXEC_ERROR;
        }

        /// <summary>
        /// Replaces the whole context with the nested command's, bringing back both its results and
        /// the keys added for it.
        /// </summary>
        private void FileOpenCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            if (sender is WFileOpenCmd fileOpen)
                ContextItems.Replace(fileOpen.ContextItems);
        }
    }
}
