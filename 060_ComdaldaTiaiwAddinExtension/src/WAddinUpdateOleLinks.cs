/*
 * Updates the OLE link sources embedded in the Office document the host has open. Execute resets
 * per-run state, checks the host and the local file, and gets the open document as an
 * IWOleLinkHandler. It then extracts the document's current links and, for each requested link
 * source, picks a replacement by link type: a local file path for classic or auto links, or a
 * drive document for work10 or moniker links. Applied changes go through the handler and into the
 * document's link map. Links whose state was changed or that need follow-up are collected in
 * _outOleLinks and handed back through LinkSources, with the Refresh and RequestSyncOnDrive flags
 * telling the caller what to do next.
 */
using System.Reflection;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.Integration.Objects;
using Com.daldaTia.IWAddinInterfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Com.daldaTia.iwAddinObjects;
using System.Runtime.InteropServices;
using daldaTia.iwCommands;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// ClassInterfaceType.None means COM clients see only the interfaces this class implements. The
    /// ProgId and Guid fix its COM identity.
    /// </summary>
    [ComVisible(true)]
    [Guid("C13B8F30-FF99-4111-9159-37BC8F9D6DED")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinUpdateOleLinks")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    public class WAddinUpdateOleLinks : WAddinBaseCommand, IWAddinOleLinks
    {
        /// <summary>
        /// Handler for the open container document, fetched anew by EnsureLinkSourceAvailable on
        /// each run. Execute's finally disposes it, so it is valid only within one Execute call.
        /// </summary>
        private IWOleLinkHandler _handler;
        /// <summary>
        /// Links freshly extracted from the document. They are used to check that caller-supplied
        /// LinkSources still exist in the document.
        /// </summary>
        private IWOleLink[] _latestLinkSources;
        /// <summary>
        /// Links handed back to the caller, keyed by the lowercased SourceFullName. Two paths that
        /// differ only in case share one entry, and the last link recorded wins.
        /// </summary>
        private readonly Dictionary<string, IWOleLink> _outOleLinks;
        /// <summary>
        /// True when the caller supplied LinkSources. It is set to false when LinkSources was
        /// filled from the document itself, since those links need no re-matching.
        /// </summary>
        private bool _matchLatestLinkSources;

        /// <summary>
        /// Sets the command identity and its UI text from resources. It also sets
        /// AttemptFileOperation to the union of three check-out modes.
        /// </summary>
        public WAddinUpdateOleLinks()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinUpdateOleLinks";
            IsUIVisible = true;

            Label = LocalizableResources.IDS_LABEL_UPDATE_LINKSOURCE;
            Description = LocalizableResources.SUPERTIP_UPDATE_LINKSOURCE;
            MenuText = LocalizableResources.IDS_LABEL_UPDATE_LINKSOURCE;

            AttemptFileOperation = IWEnumAttemptFileOperation.wEnumAttemptCheckOutBackground
                                 | IWEnumAttemptFileOperation.wEnumAttemptCheckOutNoSave
                                 | IWEnumAttemptFileOperation.wEnumAttemptCheckOut;

            SelectionType = IWEnumSelectionType.wEnumSelectionTypeMultiRepository;

            // Created once and cleared by Initialize on every run, which is why the field can be
            // readonly.
            _outOleLinks = new Dictionary<string, IWOleLink>();
        }

        #region "IWAddinBaseInterface3"

        /// <summary>
        /// Hides the base ActiveFile with a settable IWAddinFile property. Every read in this class
        /// goes through this property.
        /// </summary>
        public new IWAddinFile ActiveFile { get; set; }

        #endregion

        #region "IWAddinOleLinks"

        /// <summary>
        /// Serves as both input and output. The caller sets the links to update, and Execute
        /// replaces them with the contents of _outOleLinks.
        /// </summary>
        public IWOleLink[] LinkSources { get; set; }

        public string[] LinkIds { get; set; }

        public IWEnumUpdateFromEx UpdateLinkFrom { get; set; }

        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }
        /// <summary>
        /// Set when the drive copy of a link source is missing or older than expected. It can also
        /// be copied from the change-link command that VarifyOleLinkPath runs.
        /// </summary>
        public bool RequestSyncOnDrive { get; private set; }
        /// <summary>
        /// Set after the link map is written back to the document, or copied from the change-link
        /// command.
        /// </summary>
        public bool Refresh { get; private set; }

        #endregion

        /// <summary>
        /// False without an active file, with an empty LinkSources, or when no link is of type
        /// work10 or moniker. Otherwise a throwaway handler built through the factory decides via
        /// CanUpdateOleLinks. Exceptions are logged at Info level and leave the result false.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                var fileOk = false;

                try
                {
                    if (ActiveFile == null)
                    {
                        return false;
                    }

                    if (LinkSources == null || LinkSources.Length == 0)
                    {
                        return false;
                    }

                    // HasWork10Link relies on the null and empty check just above, because it
                    // enumerates LinkSources without checking it.
                    if (!HasWork10Link())
                    {
                        return false;
                    }

                    var handler = WOfficeDocumentFactory.CreateOleLinkHandler(IntegratedApplication, ActiveFile.FullName);
                    if (handler != null)
                    {
                        fileOk = handler.CanUpdateOleLinks();
                        (handler as IDisposable)?.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Info, ex);
                }

                // Because of short-circuit evaluation, base.Enabled is read only when the handler
                // reported that links can be updated.
                return fileOk && base.Enabled;
            }
        }

        /// <summary>
        /// Returns 0 on success and -1 on every failure or abort. CommandExecuteStatus tells the
        /// cases apart, for example UserAborted after a message box or Aborted after an exception.
        /// </summary>
        public override long Execute()
        {
            Log.TraceEnter(Log.Entm.AddIn);

            // The feature flag is checked before base.Execute, so a disabled feature touches no
            // other state.
            if (!WOfficeSettings.OleLinking.FeatureEnabled)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.wEnumCommandExecutionFailed;
                Log.TraceExit(Log.Entm.AddIn);
                return -1;
            }

            base.Execute();

            var watch = new Stopwatch();
            watch.Start();

            try
            {
                // Must run first because it clears the flags, the handler and _outOleLinks left
                // over from a previous Execute on the same instance.
                Initialize();

                if (!CanExecuteCommand())
                {
                    watch.Stop();
                    Log.TraceExit(Log.Entm.AddIn);
                    return -1;
                }

                if (!EnsureLinkSourceAvailable())
                {
                    watch.Stop();
                    Log.TraceExit(Log.Entm.AddIn);
                    return -1;
                }

                IWOleLinkMap linkMap;
                // The link map is written back only when at least one link was applied and the map
                // reports unsaved changes. Otherwise the status stays as UpdateOleLinks left it.
                if (UpdateOleLinks(out linkMap) && !linkMap.Saved)
                {
                    _handler.WriteLinkMapToDocument(linkMap);

                    Refresh = true;
                    // Reports the document as already saved, because the handler wrote the link
                    // map into it directly.
                    CommandExecuteStatus = IWCommandExecuteStatus.wEnumCommandExecutionAlreadySaved;
                }

                // update back
                LinkSources = _outOleLinks.Values.ToArray();

                watch.Stop();
                Log.TraceExit($"Updating the link sources in file '{ActiveFile.FullName}' was updated in {watch.ElapsedMilliseconds} ms.", Log.Entm.AddIn);
                return 0;
            }
            catch (Exception ex)
            {
                watch.Stop();
                CommandExecuteStatus = IWCommandExecuteStatus.wEnumCommandExecutionAborted;
                WProdCloudLog.PublishException(ExceptionType.Info, ex);
                // ActiveFile is read null-conditionally here because the exception may have come
                // from code that ran before ActiveFile was checked.
                MiscUtil.ShowError(ex, string.Format(LocalizableResources.ERROR_UPDATE_LINKS, ActiveFile?.FullName));
                return -1;
            }
            finally
            {
                (_handler as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Resets per-run state. Refresh and RequestSyncOnDrive are private-set and start false,
        /// and are set again only by later steps of this run.
        /// </summary>
        private void Initialize()
        {
            Refresh = false;
            RequestSyncOnDrive = false;
            _matchLatestLinkSources = true;
            _handler = null;
            _outOleLinks.Clear();

            // ContextItems is created when missing because the change-link command reads it, and
            // DownloadLinkSource adds to and removes from it.
            if (ContextItems == null)
            {
                ContextItems = new WContextItems();
            }

            CommandExecuteStatus = IWCommandExecuteStatus.wEnumCommandExecutionNotStarted;
        }

        /// <summary>
        /// Applies three gates in turn: a usable host that is not embedded in another container, an
        /// active file, and that file present on local disk. Each failed gate shows a message, sets
        /// UserAborted and returns false.
        /// </summary>
        private bool CanExecuteCommand()
        {
            // Check if IntegratedApplication object is NULL
            if (IntegratedApplication == null ||
                (IntegratedApplication is IWOfficeApplication wOfficeApplication && wOfficeApplication.IsOperatingInsideOtherContainer()))
            {
                MiscUtil.DisplayMessage(string.Format(LocalizableResources.W_OP_NOT_SUPPORT_CONTAINER_APP, LocalizableResources.IDS_LABEL_UPDATE_LINKSOURCE, ApplicationName));
                CommandExecuteStatus = IWCommandExecuteStatus.wEnumCommandExecutionUserAborted;
                Log.Debug("Missing IntegratedApplication");
                return false;
            }

            // Validate the active document
            if (ActiveFile == null)
            {
                MiscUtil.DisplayMessage(LocalizableResources.IDS_NO_AVAILABLE_DOCUMENT);
                CommandExecuteStatus = IWCommandExecuteStatus.wEnumCommandExecutionUserAborted;
                Log.Debug("There is no available document for this operation.");
                return false;
            }

            if (FileUtil.FileExists(ActiveFile.FullName) != FileUtil.FileExistResult.fileExisted)
            {
                MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_MISSING_LOCAL_FILE, ActiveFile.FullName));
                CommandExecuteStatus = IWCommandExecuteStatus.wEnumCommandExecutionUserAborted;
                Log.Error(string.Format(LocalizableResources.IDS_MISSING_LOCAL_FILE, ActiveFile.FullName));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the handler, then extracts the document's current links. When the caller supplied
        /// no links, all document links become the work list and matching is turned off. It
        /// succeeds only if the document itself contains links, even when the caller supplied some.
        /// </summary>
        private bool EnsureLinkSourceAvailable()
        {
            _handler = GetContainerOleLinkHandler();
            if (_handler == null)
            {
                return false;
            }

            // Uses the drive document's profile when there is one. Otherwise it falls back to the
            // cached document if ActiveFile implements IWAddinFileCache. The value may be null and
            // is passed on as is.
            var doc = ActiveFile?.DriveDocument?.DocumentProfile ?? (ActiveFile as IWAddinFileCache)?.CachedWDocument;

            _latestLinkSources = _handler.ExtractOleLinksFromDocument(doc);
            if (LinkSources == null || LinkSources.Length == 0)
            {
                LinkSources = _latestLinkSources;
                _matchLatestLinkSources = false;
            }

            var exists = _latestLinkSources != null && _latestLinkSources.Length > 0;
            if (!exists)
            {
                Log.Debug(ActiveFile.FullName + " does not contain any links. ");

                MiscUtil.DisplayMessage(LocalizableResources.IDS_NODALDATIALINKS);
                CommandExecuteStatus = IWCommandExecuteStatus.wEnumCommandExecutionUserAborted;
            }

            return exists;
        }

        /// <summary>
        /// Asks the Office application whether the file is open and casts the open document to
        /// IWOleLinkHandler. The result is null with a message when the file is closed, and null
        /// without a message when the document does not implement the handler interface.
        /// </summary>
        private IWOleLinkHandler GetContainerOleLinkHandler()
        {
            if (!(IntegratedApplication as IWOfficeApplication).IsFileOpened(ActiveFile.FullName, false,
                            out var integratedDoc))
            {
                MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_UPDATE_LINK_FAILED_FILECLOSED, ActiveFile.FullName));
                return null;
            }

            return integratedDoc as IWOleLinkHandler;
        }

        /// <summary>
        /// Extracts the link map once, then for each link source validates it, resolves a
        /// replacement and applies it, mutating the map in place. Returns true if any single link
        /// was applied. A link that is skipped or fails does not stop the loop.
        /// </summary>
        private bool UpdateOleLinks(out IWOleLinkMap linkMap)
        {
            Log.TraceEnter(Log.Entm.AddIn);

            CommandExecuteStatus = IWCommandExecuteStatus.wEnumCommandExecutionInProgress;

            var updated = false;
            linkMap = _handler.ExtractLinkMapFromDocument();
            foreach (var ol in LinkSources)
            {
                // Example: the caller asks for C:\Data\a.xlsx. If the document's current links
                // contain that path (case-insensitive), the caller's link is used. Otherwise selOl
                // is null and the link is reported as missing and skipped.
                var selOl = _matchLatestLinkSources ? GetValidatedOleLink(_latestLinkSources, ol) : ol;
                if (selOl == null)
                {
                    Log.Debug(string.Format(LocalizableResources.IDS_NO_OP_MISSING_LINK_SOURCE, ol.SourceFullName));
                    MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_NO_OP_MISSING_LINK_SOURCE, ol.SourceFullName));
                    continue;
                }

                if (LinkSourceUpdated(selOl, out var newLinkSrc, out var linkSourcePath))
                {
                    if (UpdateLinkSourceAndLinkMap(linkMap, selOl, newLinkSrc, linkSourcePath))
                    {
                        updated = true;
                    }
                }
            }

            Log.TraceExit($"updated: {updated}");
            return updated;
        }

        /// <summary>
        /// Applies the change through the handler first, then records it in the link map under a
        /// path. The path falls back to the new document's FilePath, which covers drive links,
        /// where linkSourcePath stays empty. With no path at all it logs an error and returns
        /// false, even though the handler call already succeeded.
        /// </summary>
        private bool UpdateLinkSourceAndLinkMap(IWOleLinkMap linkMap, IWOleLink updatedOL, IWDocument wNewLinkSource, string linkSourcePath)
        {
            var updated = false;

            if (UpdateLinkSource(_handler, updatedOL, wNewLinkSource, linkSourcePath))
            {
                updated = true;

                if (string.IsNullOrEmpty(linkSourcePath))
                {
                    linkSourcePath = wNewLinkSource.FilePath;
                }

                if (!string.IsNullOrEmpty(linkSourcePath))
                {
                    // For classic and auto links, wNewLinkSource is null here, because
                    // GetNativeFile fills only the path.
                    linkMap.AddOrUpdateLink(linkSourcePath, wNewLinkSource, updatedOL.LinkToLatestVersion);
                }
                else
                {
                    Log.Error("Missing link source path.");
                    return false;
                }
            }

            return updated;
        }

        /// <returns>
        /// return true if current version link source is a valid link and in sync with drive, -- the link source can be used directly to update the link.
        /// return false if current version link source is out of dated and requires syncing with drive; or
        /// the link source needs to be downloaded again.
        /// </returns>
        private bool LinkSourceUpdated(IWOleLink ol, out IWDocument wNewLinkSource, out string linkSourcePath)
        {
            // Classic and auto links fill only linkSourcePath, and work10 and moniker links fill
            // only wNewLinkSource. External links are recorded for return and are never updated
            // here.
            linkSourcePath = string.Empty;
            wNewLinkSource = null;

            if (ol == null)
            {
                return false;
            }

            switch (ol.LinkType)
            {
                case EnumOleLinkType.auto:
                case EnumOleLinkType.classic:
                    return GetNativeFile(ol, out linkSourcePath);
                case EnumOleLinkType.work10:
                case EnumOleLinkType.moniker:
                    return UpdateDriveFile(ol, out wNewLinkSource);
                case EnumOleLinkType.external:
                    Log.Info("Can't update the classic OLE link '" + ol.SourceFullName
                        + "' without converting it to Work 10 link first. ");

                    AddOrUpdateReturnLinkSource(ol);
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Auto links are logged as unknown but handled like classic links. An existing file
        /// returns its own path unchanged. A missing file marks the link broken, records it for
        /// return and shows a message.
        /// </summary>
        private bool GetNativeFile(IWOleLink ol, out string linkSourcePath)
        {
            linkSourcePath = string.Empty;
            if (ol == null || string.IsNullOrEmpty(ol.SourceFullName))
            {
                return false;
            }

            if (ol.LinkType == EnumOleLinkType.auto)
            {
                Log.Info("Unknown link source type: " + ol.SourceFullName + " was found. ");
            }

            if (FileUtil.FileExists(ol.SourceFullName) == FileUtil.FileExistResult.fileExisted)
            {
                linkSourcePath = ol.SourceFullName;
                return true;
            }

            ol.LinkState.Value = EnumOleLinkState.wEnumOleLinkStateLinkBroken;
            AddOrUpdateReturnLinkSource(ol);
            MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_MISSING_LOCAL_FILE, ol.SourceFullName));
            return false;
        }

        /// <summary>
        /// Resolves a work10 or moniker link to a drive document in this order: sync and version
        /// checks, path verification, a latest-version prompt, choosing a local file path, a
        /// no-change shortcut, and finally fetching the file. Each early false leaves the link
        /// unapplied.
        /// </summary>
        private bool UpdateDriveFile(IWOleLink ol, out IWDocument wNewLinkSource)
        {
            wNewLinkSource = null;
            if (ol == null || ol.LinkSourceObject == null)
            {
                return false;
            }

            var selDoc = ol.LinkSourceObject;
            if (selDoc == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.wEnumCommandExecutionAborted;
                ol.LinkState.Value = EnumOleLinkState.wEnumOleLinkStateNotValid;

                MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_LINK_NOT_VALID_IMAN_PROFILE, ol.SourceFullName));
                Log.Info(ol.SourceFullName + " is not an daldaTia file.");
                return false;
            }

            // The OnDrive state means a sync is still in progress. The link is skipped without
            // being recorded for return.
            if (ol.LinkState.Value == EnumOleLinkState.wEnumOleLinkStateOnDrive)
            {
                Log.Info(ol.SourceFullName + " is still syning to Drive.");
                return false;
            }

            // LinkSourceObject was checked as non-null above, so the lookup by ID is the branch
            // that runs.
            var driveDoc = ol.LinkSourceObject != null
                                ? WGlobals.DriveDocumentFactory.CreateDocumentById(ol.LinkSourceObject.ID)
                                : WGlobals.DriveDocumentFactory.CreateDocumentByFilePath(ol.SourceFullName);
            if (driveDoc == null)
            {
                AddOrUpdateReturnLinkSource(ol);
                ol.LinkState.Value = EnumOleLinkState.wEnumOleLinkStateOutOfDate;
                ol.LinkState.PostSyncAction = EnumOleLinkAction.wOpenLink;
                RequestSyncOnDrive = true;
                Log.Debug("Can't find drive file of " + ol.LinkSourceObject?.ID);
                return false;
            }
            var newProf = driveDoc.DocumentProfile;
            var oldProf = ol.LinkState.UpdatedDocumentProfile;
            Log.Debug(string.Format("drive file vs expected, drive: v{0}, {1}, expected: v{2}, {3}",
                newProf?.VersionNumber, newProf?.FileModifyDate, oldProf?.VersionNumber, oldProf?.FileModifyDate));

            // A lower version number or an earlier modify time marks the drive copy as stale.
            // Example: the expected profile is v3 and the drive has v2, so the link becomes
            // OutOfDate, is reopened after sync, and a drive sync is requested. The check runs
            // only when both profiles exist.
            if (newProf != null && oldProf != null)
            {
                if (newProf.VersionNumber < oldProf.VersionNumber ||
                    new DateTimeOffset(newProf.FileModifyDate) < new DateTimeOffset(oldProf.FileModifyDate))
                {
                    AddOrUpdateReturnLinkSource(ol);
                    ol.LinkState.Value = EnumOleLinkState.wEnumOleLinkStateOutOfDate;
                    ol.LinkState.PostSyncAction = EnumOleLinkAction.wOpenLink;
                    RequestSyncOnDrive = true;
                    Log.Debug("drive file is out of dated - '" + ol.SourceFullName + "'");
                    return false;
                }
            }

            // May replace ol through ref with the link returned by the change-link command, so the
            // code below works with the updated link.
            if (!VarifyOleLinkPath(ref ol, driveDoc))
            {
                return false;
            }

            wNewLinkSource = driveDoc.DocumentProfile;
            // Applies only to links pinned to a version (LinkToLatestVersion false) whose pinned
            // document ID differs from the drive's current one. Answering No leaves the link
            // unchanged, and Yes switches it to follow the latest version. A null
            // LinkToLatestVersion skips the prompt.
            if (ol.LinkToLatestVersion != null)
            {
                if (!ol.LinkToLatestVersion.Value && !wNewLinkSource.HasSameID(selDoc))
                {
                    // Built from the pinned document's ID, database and server only so the prompt
                    // can show the base number and version.
                    var wObject = new WPartialDocument(selDoc.ID, selDoc.Database, selDoc.ServerName);
                    if (MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_CHANGE_2_LINK_LATEST,
                        new object[] { ol.SourceFullName, wObject.BaseNumber,
                            wObject.BaseVersion, wNewLinkSource.VersionNumber }),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return false;
                    }

                    ol.LinkToLatestVersion = true;
                }
            }

            // For an in-use or locally checked-out document, a path is taken only when it is
            // unambiguous. With several paths FilePath is cleared so the selection below chooses
            // one.
            if (driveDoc.InUse || driveDoc.CheckedOutLocally)
            {
                wNewLinkSource.FilePath = driveDoc.Paths.Length == 1 ? driveDoc.Paths[0] : string.Empty;
            }

            // An existing local copy is used directly, and the link is recorded for return.
            if (!string.IsNullOrEmpty(wNewLinkSource.FilePath) && FileUtil.FileExists(wNewLinkSource.FilePath) == FileUtil.FileExistResult.fileExisted)
            {
                AddOrUpdateReturnLinkSource(ol);
                return true;
            }

            // see if we can just use it
            if (driveDoc.Paths.Length == 1)
            {
                wNewLinkSource.FilePath = driveDoc.Paths[0];
            }
            else
            {
                foreach (var path in driveDoc.Paths)
                {
                    if (string.Compare(path, ol.SourceFullName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        wNewLinkSource.FilePath = path;
                        break;
                    }
                }

                if (string.IsNullOrEmpty(wNewLinkSource.FilePath) && driveDoc.Paths.Length != 0)
                {
                    wNewLinkSource.FilePath = driveDoc.Paths[0];
                }
            }

            // Shortcut for an unchanged link: downloaded, in a normal state, pointing to the same
            // path, following the latest version, with the same ID, and present on disk. It
            // returns true without recording the link for return.
            if (driveDoc.Downloaded && ol.LinkState.IsNormal
                && string.Compare(wNewLinkSource.FilePath, ol.SourceFullName, StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (ol.LinkToLatestVersion != null)
                {
                    if (ol.LinkToLatestVersion.Value && driveDoc.DocumentProfile.HasSameID(selDoc) &&
                        FileUtil.FileExists(wNewLinkSource.FilePath) == FileUtil.FileExistResult.fileExisted)
                    {
                        Log.Info(ol.SourceFullName + " has no change.");
                        return true;
                    }
                }
            }

            // Take doc Offline
            if (!driveDoc.Downloaded && !driveDoc.TakeOffline())
            {
                Log.Info("Take '" + ol.SourceFullName + "' offline did not work.");
                return false;
            }

            // if TakeOffline succeeded, validate again.
            if (FileUtil.FileExists(wNewLinkSource.FilePath) != FileUtil.FileExistResult.fileExisted)
            {
                Log.Info(wNewLinkSource.ID + " (" + wNewLinkSource.FilePath + ") cannot be found locally.");
                MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_MISSING_LOCAL_FILE, wNewLinkSource.FilePath));
                return false;
            }

            // The file now exists at the chosen path. This path, like the no-change shortcut, does
            // not record the link in _outOleLinks.
            return true;
        }

        /// <summary>
        /// Returns true when any drive path equals the link's source path, ignoring case. Otherwise
        /// it runs WAddinChangeLinkSource toward the first drive path. Example: the link points to
        /// D:\old\a.docx and the drive has only C:\work\a.docx, so the link is changed to
        /// C:\work\a.docx. A null or empty path list returns false.
        /// </summary>
        private bool VarifyOleLinkPath(ref IWOleLink ol, IWDriveDocument wDriveDocument)
        {
            var paths = wDriveDocument.Paths;
            if (paths?.Any() == true)
            {
                foreach (var item in paths)
                {
                    if (string.Compare(item, ol.SourceFullName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }

                var cmd = new WAddinChangeLinkSource()
                {
                    ActiveFile = ActiveFile,
                    IntegratedApplication = IntegratedApplication,
                    ApplicationName = ApplicationName,
                    OleLink = ol,
                    ContextItems = ContextItems,
                    Options = Options,
                    NewOleLinkPath = paths[0]
                };

                if (cmd.Execute() == IWConstants.IWCMDRC_OK)
                {
                    // These flags are overwritten with the command's values, not combined with
                    // what this run set earlier.
                    Refresh = cmd.Refresh;
                    RequestSyncOnDrive = cmd.RequestSyncOnDrive;
                    Log.Debug("Link source " + ol.SourceFullName + " has been updated!");

                    ol = cmd.OleLink;
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Records the link for return up front. It returns false for a link with no source object,
        /// for a normal link not queued for a latest-version query, and for a broken link. It then
        /// resolves the source to a document, downloads it with a hidden check-out open, and takes
        /// the first downloaded file that exists and is not open in the host as FilePath.
        /// </summary>
        private bool DownloadLinkSource(IWOleLink ol, out IWDocument wNewLinkSource)
        {
            wNewLinkSource = null;
            AddOrUpdateReturnLinkSource(ol);

            var lnkSrc = ol.LinkSourceObject;
            if (lnkSrc == null)
            {
                ol.LinkState.Value = EnumOleLinkState.wEnumOleLinkStateNotValid;
                AddOrUpdateReturnLinkSource(ol);

                MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_LINK_NOT_VALID_IMAN_PROFILE, ol.SourceFullName));
                Log.Info(ol.SourceFullName + " is not daldaTia file.");
                return false;
            }

            if (ol.LinkState.IsNormal && ol.LinkState.PostSyncAction != EnumOleLinkAction.wQueryLinkLatest)
            {
                Log.Info(ol.SourceFullName + " has no change.");
                return false;
            }

            if (ol.LinkState.IsBroken)
            {
                Log.Info("User currently has no access to '" + ol.SourceFullName + "'.");
                return false;
            }

            if (!(lnkSrc is IWDocument newLinkSource))
            {
                if (ol.LinkToLatestVersion != null)
                {
                    if (ol.LinkToLatestVersion.Value)
                    {
                        // These keys are added only for links that follow the latest version. They
                        // are removed again after the request so they do not affect later commands
                        // that share ContextItems.
                        ContextItems.Add("daldaTia.AlwaysLatestVersion", true);
                        ContextItems.Add("daldaTia.NoVersionPrompts", true);
                    }
                }

                var getDocCmd = new WRequestOnlineObjectsCmd()
                {
                    BrowseObjectType = IWEnumBrowseObjectType.wEnumBrowseObjectTypeDocument,
                    SelectedDoc = lnkSrc
                };

                getDocCmd.ContextItems = ContextItems;
                getDocCmd.Execute();

                // Only the first returned object is used. Anything that is not an IWDocument
                // becomes null and ends the method below.
                newLinkSource = (getDocCmd.ReturnedObjects?.Count > 0 ?
                    getDocCmd.ReturnedObjects.Item(0) : null) as IWDocument;

                ContextItems.RemoveByName("daldaTia.AlwaysLatestVersion");
                ContextItems.RemoveByName("daldaTia.NoVersionPrompts");
            }

            if (newLinkSource == null)
            {
                Log.Info("Unable to get profile info of " + lnkSrc.ID +
                         ".  Server might not be available or you might not have access to it. ");
                return false;
            }

            wNewLinkSource = newLinkSource;

            // now take doc offline
            var wSelObjects = new WObjects();
            wSelObjects.AddItem(newLinkSource);

            // A fresh context is built for the open command, so the keys added to it do not reach
            // the shared ContextItems.
            var context = new WContextItems();
            context.Add("daldaTia.SelectedWObject", newLinkSource);
            context.Add("daldaTia.Open.SelectedDocuments", wSelObjects);
            context.Add("ApplicationObject", ApplicationObject);
            context.Add("daldaTia.IgnoreInUseFile", true);
            context.Add("IntegratedApplication", IntegratedApplication);
            context.Add("daldaTia.NoVersionPrompts", true);
            context.Add("daldaTia.AlwaysLatestVersion", (ol.LinkToLatestVersion != null) && ol.LinkToLatestVersion.Value);

            var openCmd = new WFileOpenCmd()
            {
                IsUIVisible = false,
                SelectionType = IWEnumSelectionType.wEnumSelectionTypeSingleRepository,
                Options = Options,
                FileOperation = IWEnumAttemptFileOperation.wEnumAttemptCheckOut
            };

            openCmd.Initialize(context);
            openCmd.Execute();

            // The open command reports the files it downloaded in its own context after Execute.
            // No list means nothing was downloaded, so the method returns false.
            var items = openCmd.ContextItems.ObjectByName("daldaTia.Open.DownloadedFileFullNames") as ArrayList;
            if (items != null)
            {
                foreach (var val in items)
                {
                    // Missing files are reported and skipped. The first existing file decides the
                    // outcome.
                    if (FileUtil.FileExists((string)val) != FileUtil.FileExistResult.fileExisted)
                    {
                        MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_MISSING_LOCAL_FILE, val));
                    }
                    else
                    {
                        // check if it opened
                        if (IntegratedApplication != null && (IntegratedApplication as IWOfficeApplication).IsFileOpened((string)val, false, out var integratedDocument))
                        {
                            Log.Debug(val + " is opened.");
                            try
                            {
                                (integratedDocument as IDisposable)?.Dispose();
                            }
                            catch (Exception ex)
                            {
                                WProdCloudLog.PublishException(ExceptionType.Error, ex);
                            }

                            // A downloaded file already open in the host ends the method with
                            // false, after the document reference is released. Dispose errors are
                            // only logged.
                            return false;
                        }

                        newLinkSource.FilePath = (string)val;
                        break;
                    }
                }

                // Returns true whenever the download list exists, even if every entry was missing
                // and FilePath was never set.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes an empty string as the second argument and discards the out value. A null handler
        /// or link returns false without calling the handler.
        /// </summary>
        private static bool UpdateLinkSource(IWOleLinkHandler handler, IWOleLink oldLink, IWDocument wNewLinkSource, string linkSourcePath)
        {
            if (handler == null || oldLink == null)
            {
                return false;
            }

            Log.Debug("Update " + oldLink.SourceFullName + "'s links as '" + linkSourcePath + "'. ");

            return handler.UpdateOrChangeLinkSource(oldLink, string.Empty, wNewLinkSource,
                                                            linkSourcePath, out _);
        }

        /// <summary>
        /// Returns the caller's link, not the document's, when a match is found. Classic, external
        /// and auto links match on path alone. Work10 and moniker links also need a source object
        /// with the same ID. The scan stops at the first null entry, and no match or an empty list
        /// returns null.
        /// </summary>
        private static IWOleLink GetValidatedOleLink(IWOleLink[] latestLinkSources, IWOleLink selOleLink)
        {
            if (selOleLink == null)
            {
                return null;
            }

            if (latestLinkSources == null || latestLinkSources.Length == 0)
            {
                return null;
            }

            foreach (var latestOleLink in latestLinkSources)
            {
                if (latestOleLink == null)
                {
                    break;
                }

                if ((latestOleLink.LinkType == EnumOleLinkType.classic || latestOleLink.LinkType == EnumOleLinkType.external || latestOleLink.LinkType == EnumOleLinkType.auto))
                {
                    if (string.Compare(latestOleLink.SourceFullName, selOleLink.SourceFullName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return selOleLink;
                    }
                }

                if ((latestOleLink.LinkType == EnumOleLinkType.work10 || latestOleLink.LinkType == EnumOleLinkType.moniker))
                {
                    if (latestOleLink.LinkSourceObject != null
                        && string.Compare(latestOleLink.SourceFullName, selOleLink.SourceFullName, StringComparison.OrdinalIgnoreCase) == 0
                        && latestOleLink.LinkSourceObject.HasSameID(selOleLink.LinkSourceObject))
                    {
                        return selOleLink;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Links without a path are ignored. Removing before adding makes the newest object win.
        /// For example, C:\A.xlsx and c:\a.xlsx share the key c:\a.xlsx.
        /// </summary>
        private void AddOrUpdateReturnLinkSource(IWOleLink ol)
        {
            if (ol == null || string.IsNullOrEmpty(ol.SourceFullName))
            {
                return;
            }

            var key = ol.SourceFullName.ToLowerInvariant();
            if (_outOleLinks.ContainsKey(key))
            {
                _outOleLinks.Remove(key);
            }

            _outOleLinks.Add(key, ol);
        }

        /// <summary>
        /// Enumerates LinkSources without a null check. Its only caller, Enabled, checks for null
        /// and empty first.
        /// </summary>
        private bool HasWork10Link()
        {
            foreach (var linkSource in LinkSources)
            {
                if (linkSource.LinkType == EnumOleLinkType.work10 || linkSource.LinkType == EnumOleLinkType.moniker)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
