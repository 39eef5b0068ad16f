/*
 * Imports the local files that an open Office document links to into the document server, then
 * rewrites the document's link map so each link points at the newly stored document. Execute
 * checks the feature setting, resets per-run state, validates the active file and host
 * application, and reads the document's links through the open document's link handler. It then
 * imports each selected link source in turn with an import command. Fields hold the handler, the
 * link map, the container document, the first imported document and the imported links, all reset
 * in Initialize. The link map is written back only when at least one link was added to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.Common.Properties;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.Work.Integration.Objects;

namespace Com.daldaTia.iwAddinExtension
{
    [ComVisible(true)]
    [GuidAttribute("D018A923-53D0-4779-BE40-E50459BC47D5")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinImportLocalLinks")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    public class WAddinImportLocalLinks : WAddinBaseCommand, IWAddinOleLinks
    {
        /// <summary>
        /// Taken from the open integrated document in GetContainerWDocument; used to read links and
        /// the link map and to write the map back, and disposed in Execute's finally block when it
        /// implements IDisposable.
        /// </summary>
        private IWOleLinkHandler _handler;
        /// <summary>
        /// Loaded lazily in UpdateLink the first time an import produces a new document.
        /// </summary>
        private IWOleLinkMap _linkMap;
        /// <summary>
        /// Links freshly read from the container document; GetLatestOleLink matches caller-supplied
        /// links against these.
        /// </summary>
        private IWOleLink[] _latestLinkSources;
        private IWDocument _containerWDoc;
        /// <summary>
        /// First document created in this run; passed as ReferenceDocument to every later import.
        /// </summary>
        private IWDocument _firstNewDoc;
        /// <summary>
        /// Imported links keyed by lowercased SourceFullName, so the same path differing only in
        /// case is imported once; its values become the final LinkSources.
        /// </summary>
        private readonly Dictionary<string, IWOleLink> _outOleLinks;

        public WAddinImportLocalLinks()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinImportLocalLinks";
            IsUIVisible = true;
            AttemptFileOperation = IWEnumAttemptFileOperation.FileOperation_SaveAs;
            // One dictionary per instance, cleared between runs rather than replaced.
            _outOleLinks = new Dictionary<string, IWOleLink>();
        }

        public IWAddinFile ActiveFile { get; set; }

        public IWObject TargetFolder { get; set; }

        public IWOleLink[] LinkSources { get; set; }

        /// <summary>
        /// Both accessors throw NotSupportedException; links reach this command through
        /// LinkSources.
        /// </summary>
        public string[] LinkIds 
        { 
            get
            { 
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool Refresh { get; set; }

        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        /// <summary>
        /// Becomes true only after the link map is written back in SaveToFolder; Initialize resets
        /// it.
        /// </summary>
        public bool RequestSyncOnDrive { get; private set; }

        /// <summary>
        /// Returns 1 only when the final status is Canceled and -1 in every other case, including a
        /// completed import.
        /// </summary>
        public override long Execute()
        {
            Log.TraceEnter();

            // This check sits outside the try block, so a disabled feature returns before
            // Initialize and the finally cleanup.
            if (!WOfficeSettings.OleLinking.FeatureEnabled)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.NotSupported;
                Log.TraceExit();
                return -1;
            }

            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            try
            {
                // Must run first: it drops the previous run's handler, link map and documents and
                // guarantees ContextItems is non-null for CheckTargetFolder.
                Initialize();

                if (!CanExecuteCommand())
                {
                    sw.Stop();
                    Log.TraceExit();
                    return -1;
                }

                SaveToFolder();
                sw.Stop();
                // The count covers only links actually added to the link map, not every link
                // attempted.
                Log.TraceExit($"Uploading {_outOleLinks.Count} linkSources to server took {sw.ElapsedMilliseconds} ms.");

                return CommandExecuteStatus == IWCommandExecuteStatus.Canceled ? 1 : -1;
            }
            catch (Exception ex)
            {
                sw.Stop();
                CommandExecuteStatus = IWCommandExecuteStatus.Error;
                WProdCloudLog.PublishException(ExceptionType.core, ex, string.Empty);
                MiscUtil.ShowError(ex, LocalizableResources.ERROR_SAVEASNEWDOCUMENT);
                return -1;
            }
            finally
            {
                // Runs on every path inside the try, including early returns; _handler is still
                // null when validation fails before GetContainerWDocument, hence the
                // null-conditional call.
                _outOleLinks.Clear();
                (_handler as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Fills ContextItems to steer where the import saves. With no target, the container's
        /// workspace is preselected, or "Recent Matters" when its workspace_id is empty; a portable
        /// workspace also maps to "Recent Matters", other workspaces to their ID. A portable folder
        /// becomes the dialog's start object, and any other folder becomes the fixed destination
        /// without touching IsUIVisible.
        /// </summary>
        private void CheckTargetFolder()
        {
            if (TargetFolder == null)
            {
                IsUIVisible = true;
                var wsId = string.IsNullOrEmpty(_containerWDoc?.workspace_id) ? "Recent Matters" : _containerWDoc.workspace_id;
                ContextItems.Add("daldaTia.SelectedParentID", wsId);
            }
            else if (TargetFolder is IWWorkspace ws)
            {
                IsUIVisible = true;
                if (WPortableManager.IsPortableWorkspace(ws))
                {
                    ContextItems.Add("daldaTia.SelectedParentID", "Recent Matters");
                }
                else
                {
                    ContextItems.Add("daldaTia.SelectedParentID", ws.ID);
                }
            }
            else if (TargetFolder is IWFolder folder)
            {
                if (folder.WSType == WSTypes.WS_PORTABLE)
                {
                    IsUIVisible = true;
                    ContextItems.Add("daldaTia.StartObject", folder);
                }
                else
                {
                    TargetFolder = folder;
                    ContextItems.Add("DestinationObject", folder.ID);
                }
            }
        }

        private bool SaveToFolder()
        {
            Log.TraceEnter();
            
            // A null entry ends the loop, so links after it are not processed.
            foreach (var ol in LinkSources)
            {
                if (ol == null) break;
                // Caller-supplied links are swapped for the matching freshly read link so the
                // import uses the document's current state; unmatched links are reported and
                // skipped.
                var latestOleLink = this.GetLatestOleLink(ol);
                if (latestOleLink == null)
                {
                    Log.Debug(string.Format(LocalizableResources.IDS_NO_OP_MISSING_LINK_SOURCE, ol.SourceFullName));
                    MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_NO_OP_MISSING_LINK_SOURCE, ol.SourceFullName));
                    continue;
                }
                // Only WorkLink and Unknown links are imported; other types are skipped without
                // changing the status.
                if (latestOleLink.LinkType != EnumOleLinkType.WorkLink && latestOleLink.LinkType != EnumOleLinkType.Unknown)
                {
                    Log.Debug($"skip importing '{ol.SourceFullName}', due to its linkType {ol.LinkType} is not native file.");
                    continue;
                }
                SaveLinkSource(latestOleLink);

                // Only cancel and lost connection stop the loop; Failed or Error from one link
                // lets the next link proceed, and links already imported are still written back
                // below.
                if (CommandExecuteStatus == IWCommandExecuteStatus.Canceled)
                {
                    Log.Debug($"Saving '{latestOleLink.SourceFullName}' was canceled.");
                    break;
                }
                if (CommandExecuteStatus == IWCommandExecuteStatus.NotConnected)
                {
                    Log.Debug("Currently server is not connected.");
                    break;
                }
            }

            // After write-back LinkSources holds only the links that were imported, so the caller
            // sees exactly what changed.
            if (_outOleLinks.Count > 0 && !_linkMap.Saved)
            {
                _handler.WriteLinkMapToDocument(_linkMap);
                Refresh = true;
                RequestSyncOnDrive = true;
                CommandExecuteStatus = IWCommandExecuteStatus.Completed;
                LinkSources = _outOleLinks.Values.ToArray();
            }

            Log.TraceExit();
            return _outOleLinks.Count > 0;
        }

        /// <summary>
        /// Imports one link source and updates the link map. A missing local file sets Failed and
        /// returns false, and an already imported path returns false without changing the status.
        /// </summary>
        private bool SaveLinkSource(IWOleLink ol)
        {
            if (ol == null || FileUtil.FileExists(ol.SourceFullName) != FileUtil.FileExistResult.fileExisted)
            {
                Log.Info("Unable to save " + ol?.SourceFullName + " to server due to file does not exist locally.");
                MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_MISSING_LOCAL_FILE, ol?.SourceFullName));
                CommandExecuteStatus = IWCommandExecuteStatus.Failed;

                return false;
            }

            if(_outOleLinks.ContainsKey(ol.SourceFullName.ToLowerInvariant()))
            {
                Log.Info($"The link source '{ol.SourceFullName}' has been saved successfully to the server.");
                return false; // has been imported already.
            }

            // Marks this link as in progress before the import overwrites the status.
            CommandExecuteStatus = IWCommandExecuteStatus.NotCompleted;

            CheckTargetFolder();

            IWAddinFile linkSource = new WAddinFile
            {
                FullName = ol.SourceFullName,
                DefaultDescription = WDocumentManager.GetDescriptionFromFileName(ol.SourceFullName, Options)
            };

            IWContextItems wci = new WContextItems();
            wci.Append(ContextItems);
            // The import dialog is hidden when the target folder is an NR library folder.
            var importCmd = new WImportCmd
            {
                FileFullName = linkSource.FullName,
                daldaTiaServer = _containerWDoc?.Server,
                ContextItems = wci,
                Options = Options,
                IsUIVisible = !(TargetFolder is IWFolder sel && (sel.WSType == WSTypes.WS_NRLIBRARY)),
                TargetFolder = TargetFolder as IWFolder,
                LockOption = IWEnumFileLockOption.UnCheckedOut,
                CommandList = new ArrayList { $"{LocalizableResources.IDS_ACTION_SAVE}@2" },
                SwitchServer = false,
                ReferenceDocument = _firstNewDoc,
            };
            importCmd.Execute();

            // Copies the import's outcome so Canceled or NotConnected reaches the loop in
            // SaveToFolder.
            CommandExecuteStatus = importCmd.CommandExecuteStatus;

            var newDoc = importCmd.ImportedDocument;
            if(_firstNewDoc == null)
            {
                _firstNewDoc = newDoc;
            }

            // Carries the import command's resulting target folder forward, so the next link's
            // CheckTargetFolder starts from it.
            TargetFolder = importCmd.TargetFolder;
            if (newDoc != null)
            {
                // Reset after a successful import; Completed is set only in SaveToFolder once the
                // map is written.
                CommandExecuteStatus = IWCommandExecuteStatus.NotCompleted;
                UpdateLink(ol, newDoc);
            }

            // Removes this link's context entries so the next link's CheckTargetFolder does not
            // accumulate them.
            ContextItems.RemoveByName("daldaTia.SelectedParentID");
            ContextItems.RemoveByName("daldaTia.FolderLocalPath");
            ContextItems.RemoveByName("DestinationObject");
            ContextItems.RemoveByName("daldaTia.StartObject");

            return newDoc != null;
        }

        /// <summary>
        /// Records the new document against the link; a failure while mapping sets Error and shows
        /// a message, but the loop in SaveToFolder carries on to the next link.
        /// </summary>
        private void UpdateLink(IWOleLink ol, IWDocument newDoc)
        {
            if (newDoc == null || ol == null) return;
            if (_linkMap == null)
                _linkMap = _handler.ExtractLinkMapFromDocument();

            try
            {
                Add2LinkMap(ol, newDoc);
            }
            catch (Exception ex)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.Error;
                WProdCloudLog.PublishException(ExceptionType.core, ex, "UpdateLink");
                MiscUtil.ShowError(ex, string.Format(LocalizableResources.ERROR_UPDATE_LINK, ol.SourceFullName));
            }
        }

        /// <summary>
        /// Only when AddOrUpdateLink reports success is the original link scheduled for deletion
        /// with a flush after sync and recorded in _outOleLinks; otherwise it counts as not
        /// imported.
        /// </summary>
        private void Add2LinkMap(IWOleLink ol, IWDocument newDoc)
        {
            if (_linkMap == null) return;

            if (_linkMap.AddOrUpdateLink(ol.SourceFullName, newDoc, true))
            {
                ol.LinkState.Value = EnumOleLinkState.LinkState_ScheduleForDelete;
                ol.LinkState.PostSyncAction = EnumOleLinkAction.Action_FlushLink;
                _outOleLinks.Add(ol.SourceFullName?.ToLowerInvariant(), ol);
            }
        }

        /// <summary>
        /// Clears all per-run state so a reused command instance starts from scratch.
        /// </summary>
        private void Initialize()
        {
            Refresh = false;
            RequestSyncOnDrive = false;
            _handler = null;
            _linkMap = null;
            _firstNewDoc = null;
            _containerWDoc = null;
            _outOleLinks.Clear();

            if (ContextItems == null) ContextItems = new WContextItems();

            CommandExecuteStatus = IWCommandExecuteStatus.Unknown;
        }

        /// <summary>
        /// Checks run in order: active file, host application, local file, then link extraction;
        /// each failure shows a message and returns false.
        /// </summary>
        private bool CanExecuteCommand()
        {
            if (ActiveFile == null)
            {
                Log.TraceExit("There is no available document for this operation.");
                MiscUtil.DisplayMessage(LocalizableResources.IDS_NO_AVAILABLE_DOCUMENT);
                CommandExecuteStatus = IWCommandExecuteStatus.Failed;
                return false;
            }

            // Rejects a missing host and an Office host running inside another container
            // application.
            if ((IntegratedApplication == null) ||
                (IntegratedApplication is IWOfficeApplication oa && oa.IsOperatingInsideOtherContainer()))
            {
                MiscUtil.DisplayMessage(string.Format(LocalizableResources.W_OP_NOT_SUPPORT_CONTAINER_APP, LocalizableResources.ERROR_SAVEASNEWDOCUMENT, ApplicationName));
                CommandExecuteStatus = IWCommandExecuteStatus.NotSupported;
                return false;
            }

            if (FileUtil.FileExists(ActiveFile.FullName) != FileUtil.FileExistResult.fileExisted)
            {
                MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_MISSING_LOCAL_FILE, ActiveFile.FullName));
                CommandExecuteStatus = IWCommandExecuteStatus.Failed;
                Log.Error(string.Format(LocalizableResources.IDS_MISSING_LOCAL_FILE, ActiveFile.FullName));
                Log.TraceExit();
                return false;
            }

            return EnsureLinkSourceAvailable();
        }

        /// <summary>
        /// When the caller supplied no LinkSources, every link in the document is processed. It
        /// still returns false if the document has no links, even when LinkSources were supplied.
        /// </summary>
        private bool EnsureLinkSourceAvailable()
        {
            if (!GetContainerWDocument())
                return false;

            _latestLinkSources = _handler.ExtractOleLinksFromDocument(_containerWDoc);
            if (LinkSources == null || LinkSources.Length == 0)
                LinkSources = _latestLinkSources;

            return _latestLinkSources != null && _latestLinkSources.Length > 0;
        }

        /// <summary>
        /// Locates the open document for the active file and takes its link handler. A missing
        /// handler throws MissingMemberException, which Execute reports as an error.
        /// </summary>
        private bool GetContainerWDocument()
        {
            if (!(IntegratedApplication as IWOfficeApplication).IsFileOpened(ActiveFile.FullName, false, out IWIntegratedDocument doc))
            {
                Log.Debug($"{ActiveFile.FullName} is not available, it might have been closed.");
                MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_IMPORT_LINK_FAILED_FILECLOSED, ActiveFile.FullName));
                return false;
            }

            _handler = doc as IWOleLinkHandler;
            if (_handler == null)
                throw new System.MissingMemberException(nameof(_handler));

            // Prefers the drive document's profile and falls back to a cached document on the
            // active file.
            _containerWDoc = ActiveFile?.DriveDocument?.DocumentProfile ?? (ActiveFile as IWAddinFileCache)?.CachedWDocument;
 
            return _containerWDoc != null;
        }

        /// <summary>
        /// Matches a link by reference first, then by case-insensitive SourceFullName for WorkLink,
        /// DMS and Unknown links, then by source object ID for Object and Package links. For
        /// example, a selected "C:\Docs\A.xlsx" matches a fresh WorkLink "c:\docs\a.xlsx".
        /// </summary>
        private IWOleLink GetLatestOleLink(IWOleLink selOleLink)
        {
            if (selOleLink == null) return null;
            if (_latestLinkSources == null || _latestLinkSources.Length == 0) return null;

            foreach (var link in _latestLinkSources)
            {
                // A null entry ends the search, so later links are never compared.
                if (link == null) break;
                if (link == selOleLink) return link;
                if ((link.LinkType == EnumOleLinkType.WorkLink || link.LinkType == EnumOleLinkType.DMS || link.LinkType == EnumOleLinkType.Unknown)
                    && (string.Compare(link.SourceFullName, selOleLink.SourceFullName, StringComparison.OrdinalIgnoreCase) == 0))
                    return link;

                if ((link.LinkType == EnumOleLinkType.Object || link.LinkType == EnumOleLinkType.Package) &&
                    link.LinkSourceObject != null && link.LinkSourceObject.HasSameID(selOleLink.LinkSourceObject))
                    return link;
            }

            return null;
        }
    }
}
