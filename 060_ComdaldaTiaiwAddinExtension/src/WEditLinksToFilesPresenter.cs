/*
 * Presents the links to files found in the active document in a task-pane view and carries out the
 * link actions the view or an automation client asks for. A ViewReset event hands in the
 * document's links, which go into a locked LinksCache and are listed by category (Work, Classic or
 * Native, chosen from the link type). A background pass then checks each link's source status on
 * clones and copies any changed state back into the cache and the view. Each pass holds a token
 * from LinksTaskCancellationManager, so the next reset can stop it. Links that need a sync on
 * drive are polled on worker tasks until they leave that state, and then a post-sync action runs.
 * Automation requests arrive as JSON, replay the same view-event handlers on a worker task, and
 * report progress through AutomationRunning and LastAutomationAction.
 */
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Com.daldaTia.iwAddinExtension
{
    using daldaTia = global::daldaTia;
    using iwObjects = global::daldaTia.iwObjects;

    /// <summary>
    /// One instance serves both the task pane and the automation inspector. Both paths share the
    /// same Cache, cancellation manager and View, so a teardown through ViewDestroyed affects
    /// automation calls as well.
    /// </summary>
    public class WEditLinksToFilesPresenter : IWTaskPaneInspector, IWAutomationInspector
    {
        /// <summary>
        /// Holds the link array behind one lock and finds links by SourceFullName, ignoring case.
        /// Once Release has run, the cache acts as empty for good: every reader returns empty or
        /// null and SetLinks is ignored.
        /// </summary>
        public class LinksCache
        {
            /// <summary>
            /// Clears the links and sets Released in a single locked step, so no reader can see
            /// Released false together with links that are already gone. Nothing resets Released,
            /// so a released cache cannot be refilled.
            /// </summary>
            public void Release()
            {
                lock(_lock)
                {
                    Released = true;
                    Links = null;
                }
            }

            /// <summary>
            /// Stores the caller's array reference as it is, with no copy. A null array is allowed
            /// and reads as "no links" everywhere else in the cache.
            /// </summary>
            public void SetLinks(IWOleLink [] links)
            {
                lock (_lock)
                {
                    if (Released == false)
                        Links = links;
                }
            }

            /// <summary>
            /// Copies the references into a new array under the lock, so callers can loop over it
            /// without holding the lock. The link objects are shared with the cache, though, so any
            /// change made to them shows up in the cache too. The result is empty, never null, when
            /// the cache is released or holds no links.
            /// </summary>
            public IWOleLink [] GetLinks()
            {
                var list = new List<IWOleLink>();
                lock (_lock)
                {
                    if (Released == false && Links != null)
                        list.AddRange(Links);
                }

                return list.ToArray();
            }

            /// <summary>
            /// Clones each link under the lock so the state check can change the copies without
            /// touching the cached objects. The result is empty, never null, in the same cases as
            /// GetLinks.
            /// </summary>
            public IWOleLink[] GetClonedLinks()
            {
                var list = new List<IWOleLink>();
                lock (_lock)
                {
                    if (Released == false && Links != null && Links.Any() == true)
                    {
                        foreach (var link in Links)
                        {
                            list.Add(link.Clone());
                        }
                    }
                }

                return list.ToArray();
            }

            /// <summary>
            /// Linear search that returns the first link whose SourceFullName matches with
            /// OrdinalIgnoreCase, so "C:\Docs\A.xlsx" finds a cached "c:\docs\a.XLSX". It returns
            /// null for a null or empty key, a released cache or no links.
            /// </summary>
            public IWOleLink this[string index]
            {
                get
                {
                    IWOleLink match = null;
                    lock (_lock)
                    {
                        if (Released == false && Links != null && Links.Any() == true && string.IsNullOrEmpty(index) == false)
                        {
                            foreach (var link in Links)
                            {
                                if (link.SourceFullName.Equals(index, StringComparison.OrdinalIgnoreCase))
                                {
                                    match = link;
                                    break;
                                }
                            }
                        }
                    }

                    return match;
                }
            }

            /// <summary>
            /// Copies state from refLink into the cached link that has the same SourceFullName and
            /// returns that cached link, or null when no such link is cached. The changed flag
            /// tells the caller whether the view needs an update.
            /// </summary>
            public IWOleLink SetLinkState(IWOleLink refLink, bool updateValueOnly, out bool changed)
            {
                // Both the source name and the state are needed for the lookup and the copy, so a
                // missing one is reported as ArgumentNullException on refLink.
                if (string.IsNullOrEmpty(refLink?.SourceFullName) || refLink.LinkState == null)
                    throw new ArgumentNullException(nameof(refLink));

                changed = false;

                // The lookup takes the lock on its own, so Release can run between it and the
                // block below. The Released check inside handles that case: the link is returned
                // but left unchanged, with changed false.
                var link = this[refLink.SourceFullName];
                if (link != null)
                {
                    lock (_lock)
                    {
                        if (Released == false)
                        {
                            // Value-only mode keeps the cached state object and sets changed only
                            // when Value really differs. The sync loop uses this mode. Full mode
                            // always replaces the state with a clone, so the cache never shares a
                            // state object with the caller's link, and it reports changed even
                            // when the values are equal.
                            if (updateValueOnly == true)
                            {
                                if (link.LinkState.Value != refLink.LinkState.Value)
                                {
                                    link.LinkState.Value = refLink.LinkState.Value;
                                    changed = true;
                                }
                            }
                            else
                            {
                                link.LinkState = refLink.LinkState.Clone();
                                changed = true;
                            }
                        }
                    }
                }

                return link;
            }

            /// <summary>
            /// Matches by source name, not by reference, so a clone of a cached link counts as
            /// contained. A null link throws before the lookup is reached.
            /// </summary>
            public bool Contains(IWOleLink link)
            {
                return this[link.SourceFullName] != null;
            }

            /// <summary>
            /// True only when the cache is not released and holds at least one link.
            /// </summary>
            public bool Any()
            {
                var any = false;
                lock (_lock)
                {
                    any = Released == false && Links != null && Links.Any() == true;
                }

                return any;
            }


            /// <summary>
            /// Released and Links are read and written only while _lock is held.
            /// </summary>
            private bool Released { get; set; }
            private IWOleLink [] Links { get; set; }
            private readonly object _lock = new object();
        }

        /// <summary>
        /// Tracks background state-check passes. Each pass is keyed by the DateTime token it was
        /// issued, with false meaning live and true meaning cancelled. A token stays in the
        /// dictionary until its pass calls Remove.
        /// </summary>
        public class LinksTaskCancellationManager
        {
            /// <summary>
            /// Uses the current time as the token and registers it as live before returning it, so
            /// IsInProgress reports the pass as soon as the token exists.
            /// </summary>
            public DateTime IssueToken()
            {
                var token = DateTime.Now;

                lock(_lock)
                {
                    Tokens.Add(token, false);
                }

                return token;
            }

            /// <summary>
            /// A token that is missing counts as cancelled, whether it was already removed or never
            /// issued, so a pass holding such a token stops at its next check.
            /// </summary>
            public bool IsCancelled(DateTime token)
            {
                var cancelled = true;

                lock(_lock)
                {
                    if (Tokens.ContainsKey(token) == true)
                        cancelled = Tokens[token];
                }

                return cancelled;
            }

            /// <summary>
            /// Loops over a copy of the keys, because assigning a value while enumerating a
            /// Dictionary's Keys throws InvalidOperationException. Cancelled tokens are marked, not
            /// removed. Each pass removes its own token when it finishes.
            /// </summary>
            public void CancelAll()
            {
                lock(_lock)
                {
                    foreach(var token in Tokens.Keys.ToArray())
                    {
                        Tokens[token] = true;
                    }
                }
            }

            /// <summary>
            /// Removing a token that is not present does nothing.
            /// </summary>
            public void Remove(DateTime token)
            {
                lock (_lock)
                {
                    if (Tokens.ContainsKey(token) == true)
                        Tokens.Remove(token);
                }
            }

            /// <summary>
            /// True when at least one token is still live. Tokens that were cancelled but not yet
            /// removed do not count, so after CancelAll this returns false even while old passes
            /// are still finishing.
            /// </summary>
            public bool IsInProgress()
            {
                var inProgress = false;
                lock(_lock)
                {
                    foreach(var token in Tokens.Keys)
                    {
                        if (Tokens[token] == false)
                        {
                            inProgress = true;
                            break;
                        }
                    }
                }

                return inProgress;
            }

            private Dictionary<DateTime, bool> Tokens { get; set; } = new Dictionary<DateTime, bool>();
            private readonly object _lock = new object();
        }

        /// <summary>
        /// Backing field for AutomationRunning. It is set on worker tasks and read by RunAction and
        /// IsActionRunning on the caller's thread.
        /// </summary>
        private bool _automationRunning;
        /// <summary>
        /// Backing field for LastAutomationAction, guarded by _lockAutomation. It keeps its value
        /// after a run ends, so IsActionRunning must also check AutomationRunning.
        /// </summary>
        private daldaTia.IWInterfaces.EnumAutomationTaskPaneAction _lastAutomationAction;
        private readonly object _lockAutomation = new object();

        /// <summary>
        /// A null view throws ArgumentNullException. The handlers are attached at once, so any view
        /// event raised after construction reaches this presenter.
        /// </summary>
        public WEditLinksToFilesPresenter(IEditLinksToFilesView v)
        {
            View = v ?? throw new ArgumentNullException(nameof(v));

            Hook();
        }

        /// <summary>
        /// Set to null by Unhook. From then on, every View?. call becomes a no-op, including calls
        /// from background tasks that are still running.
        /// </summary>
        private IEditLinksToFilesView View { get; set; }
        /// <summary>
        /// Set once by View_ViewDestroyed. The sync loops and the state-check pass read it between
        /// steps to stop early.
        /// </summary>
        private bool ViewDestroyed { get; set; }
        /// <summary>
        /// Links for the current document. ViewReset replaces them, and Unhook releases the cache
        /// for good.
        /// </summary>
        private LinksCache Cache { get; set; } = new LinksCache();
        /// <summary>
        /// Issues a token for each state-check pass started by RefreshView. ViewReset cancels them
        /// all, and SyncOnDriveUpdateLinkState and IsBusy ask whether any is still live.
        /// </summary>
        private LinksTaskCancellationManager StateUpdateCancellationMgr { get; set; } = new LinksTaskCancellationManager();

        private void Hook()
        {
            View.ViewLoad += View_ViewLoad;
            View.ViewDestroyed += View_ViewDestroyed;
            View.ViewRefresh += View_ViewRefresh;
            View.ViewReset += View_ViewReset;
            View.ViewLinkAction += View_ViewLinkAction;
            View.ViewLinkInstanceAction += View_ViewLinkInstanceAction;
            View.ViewLinksAction += View_ViewLinksAction;
        }

        /// <summary>
        /// Bulk actions run only for their matching category: UpdateSource with Work, ConvertLink
        /// with Classic, ImportSource with Native. Any other pair, such as UpdateSource with
        /// Classic, falls through and does nothing.
        /// </summary>
        private void View_ViewLinksAction(object sender, WLinksToFilesViewLinksActionEventArgs e)
        {
            daldaTia.Utilities.Log.Debug($"handle links action, action: {e.Action}");

            switch (e.Action)
            {
                case daldaTia.IWInterfaces.EnumOleLinkAction.UpdateSource:
                {
                    if (e.LinkCategory == EnumLinksToFilesLinkCategory.Work)
                        UpdateWorkLinks();

                    break;
                }

                case daldaTia.IWInterfaces.EnumOleLinkAction.ConvertLink:
                {
                    if (e.LinkCategory == EnumLinksToFilesLinkCategory.Classic)
                        ConvertClassicLinks();
                    
                    break;
                }

                case daldaTia.IWInterfaces.EnumOleLinkAction.ImportSource:
                {
                    if (e.LinkCategory == EnumLinksToFilesLinkCategory.Native)
                        ImportNativeLinks();

                    break;
                }
            }
        }

        /// <summary>
        /// Picks cached Native links whose state is normal. When none qualify, the view is not
        /// called.
        /// </summary>
        private void ImportNativeLinks()
        {
            var links = new List<daldaTia.IWInterfaces.IWOleLink>();
            foreach (var link in Cache.GetLinks())
            {
                if (GetLinkCategory(link) == EnumLinksToFilesLinkCategory.Native && link.LinkState.IsNormal == true)
                {
                    links.Add(link);
                }
            }

            if (links.Any() == true)
            {
                daldaTia.Utilities.Log.Debug($"request to import {links.Count} native links");
                View?.OnImportLinks(links.ToArray());
            }
        }

        /// <summary>
        /// The confirmation comes first, so a cancel skips the cache scan entirely. Only Classic
        /// links in a normal state are sent, and the view is not called when none qualify.
        /// </summary>
        private void ConvertClassicLinks()
        {
            if (ConfirmConvertClassicLinks() == false)
                return;

            var links = new List<daldaTia.IWInterfaces.IWOleLink>();
            foreach(var link in Cache.GetLinks())
            {
                if (GetLinkCategory(link) == EnumLinksToFilesLinkCategory.Classic && link.LinkState.IsNormal == true)
                {
                    links.Add(link);
                }
            }

            if (links.Any() == true)
            {
                daldaTia.Utilities.Log.Debug($"request to convert {links.Count} classic links");
                View?.OnConvertLinks(links.ToArray());
            }
        }

        /// <summary>
        /// Returns true with no prompt once the ask-before-convert setting is off. Cancel is the
        /// only dialog result treated as a refusal; any other result confirms. Ticking
        /// do-not-show-again turns the setting off, so later conversions skip the prompt.
        /// </summary>
        private bool ConfirmConvertClassicLinks()
        {
            if (iwObjects.WOptionsSettings.OleLinking.AskBeforeConvertClassLinks == false)
            {
                daldaTia.Utilities.Log.Debug("do-not-show-again option is checked, no need to prompt");
                return true;
            }

            daldaTia.Utilities.Log.Debug("prompt user to confirm before convert classic link(s)");

            IEditLinksToFilesMessageBox msgBox = WEditLinksToFilesMessageBox.CreateInstance();
            msgBox.DialogTitle = daldaTia.Common.Properties.LocalizableResources.IDS_CAPTION_UPGRADE_CLASSIC_LINKS;
            msgBox.DialogMessage = daldaTia.Common.Properties.LocalizableResources.IDS_UPGRADE_CLASS_LINKS;
            msgBox.OkButtonCaption = daldaTia.Common.Properties.LocalizableResources.IDS_UPGRADE_LABEL;

            if (msgBox.ShowMessageBox() == DialogResult.Cancel)
            {
                daldaTia.Utilities.Log.Debug("user cancelled");
                return false;
            }

            if (msgBox.DoNotShowAgainOption == true)
            {
                daldaTia.Utilities.Log.Debug("user checked do-not-show-again option");
                iwObjects.WOptionsSettings.OleLinking.AskBeforeConvertClassLinks = false;
            }

            return true;
        }

        /// <summary>
        /// A Work link is sent only when it is normal and also marked out of date. Up-to-date links
        /// are left out, and the view is not called when none qualify.
        /// </summary>
        private void UpdateWorkLinks()
        {
            var links = new List<daldaTia.IWInterfaces.IWOleLink>();
            foreach (var link in Cache.GetLinks())
            {
                if (GetLinkCategory(link) == EnumLinksToFilesLinkCategory.Work && link.LinkState.IsNormal == true && link.LinkState.OutOfDated == true)
                {
                    links.Add(link);
                }
            }

            if (links.Any() == true)
            {
                daldaTia.Utilities.Log.Debug($"request to update {links.Count} Work links");
                View?.OnUpdateLinks(links.ToArray());
            }
        }

        /// <summary>
        /// Finds the link by source name. The insert actions create new links and need no cached
        /// link, so a miss is allowed only for them; for any other action a miss logs a warning and
        /// returns. Actions not listed here, such as GotoInstance, go to the default branch.
        /// </summary>
        private void View_ViewLinkAction(object sender, WLinksToFilesViewLinkActionEventArgs e)
        {
            daldaTia.Utilities.Log.Debug($"handle link action, action: {e.Action}, source: {e.LinkSourceFullName}");

            var link = Cache[e.LinkSourceFullName];
            if (link == null && IsInsertLinkAction(e.Action) == false)
            {
                daldaTia.Utilities.Log.Warn($"failed to find matched link object, source: {e.LinkSourceFullName}");
                return;
            }

            switch (e.Action)
            {
                case daldaTia.IWInterfaces.EnumOleLinkAction.BreakLink:
                    View?.OnBreakLink(link);
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.ChangeSource:
                    View?.OnChangeSource(link);
                    break;

                // A single-link convert asks for confirmation in the same way as the bulk convert.
                case daldaTia.IWInterfaces.EnumOleLinkAction.ConvertLink:
                    if (ConfirmConvertClassicLinks() == true)
                        View?.OnConvertLink(link);

                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.ImportSource:
                    View?.OnImportLink(link);
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.InsertNewWorkLink:
                    View?.OnInsertLinkFromWork();
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.InsertNewWorkLinkAsIcon:
                    View?.OnInsertLinkAsIconFromWork();
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.InsertNewLocalLink:
                    View?.OnInsertLinkFromLocal();
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.InsertNewLocalLinkAsIcon:
                    View?.OnInsertLinkAsIconFromLocal();
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.NavigateSourceProperties:
                    View?.OnShowLinkSourceProperties(link);
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.NavigateSourceTimeline:
                    View?.OnShowLinkSourceTimeline(link);
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.OpenSourceForEdit:
                    View?.OnEditLinkSource(link);
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.OpenSourceForReadOnly:
                    View?.OnPreviewLinkSource(link);
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.UpdateSource:
                    View?.OnUpdateLink(link);
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.ViewSource:
                    View?.OnViewLinkSource(link);
                    break;

                default:
                    daldaTia.Utilities.Log.Warn("ignored, reason: not supported");
                    break;
            }
        }

        /// <summary>
        /// Same lookup rule as View_ViewLinkAction. Break, change source and go-to pass e.LinkId so
        /// the view can act on one instance of the link. The insert actions pass the lookup check
        /// but have no case here, so they go to the default branch and are ignored.
        /// </summary>
        private void View_ViewLinkInstanceAction(object sender, WLinksToFilesViewLinkInstanceActionEventArgs e)
        {
            daldaTia.Utilities.Log.Debug($"handle link instance action, action: {e.Action}, source: {e.LinkSourceFullName}, id: {e.LinkId}");

            var link = Cache[e.LinkSourceFullName];
            if (link == null && IsInsertLinkAction(e.Action) == false)
            {
                daldaTia.Utilities.Log.Warn($"failed to find matched link object, source: {e.LinkSourceFullName}");
                return;
            }

            switch (e.Action)
            {
                case daldaTia.IWInterfaces.EnumOleLinkAction.BreakLink:
                    View?.OnBreakLinkInstance(link, e.LinkId);
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.ChangeSource:
                    View?.OnLinkInstanceChangeSource(link, e.LinkId);
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.ConvertLink:
                    if (ConfirmConvertClassicLinks() == true)
                        View?.OnConvertLink(link);

                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.GotoInstance:
                    View?.OnGotoLinkInstance(link, e.LinkId);
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.ImportSource:
                    View?.OnImportLink(link);
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.NavigateSourceProperties:
                    View?.OnShowLinkSourceProperties(link);
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.NavigateSourceTimeline:
                    View?.OnShowLinkSourceTimeline(link);
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.OpenSourceForEdit:
                    View?.OnEditLinkSource(link);
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.OpenSourceForReadOnly:
                    View?.OnPreviewLinkSource(link);
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.UpdateSource:
                    View?.OnUpdateLink(link);
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkAction.ViewSource:
                    View?.OnViewLinkSource(link);
                    break;

                default:
                    daldaTia.Utilities.Log.Warn("ignored, reason: not supported");
                    break;
            }
        }

        /// <summary>
        /// The four actions that make a new link and so need no cached link beforehand.
        /// </summary>
        private bool IsInsertLinkAction(daldaTia.IWInterfaces.EnumOleLinkAction action)
        {
            return action == daldaTia.IWInterfaces.EnumOleLinkAction.InsertNewWorkLink ||
                    action == daldaTia.IWInterfaces.EnumOleLinkAction.InsertNewWorkLinkAsIcon ||
                    action == daldaTia.IWInterfaces.EnumOleLinkAction.InsertNewLocalLink ||
                    action == daldaTia.IWInterfaces.EnumOleLinkAction.InsertNewLocalLinkAsIcon;
        }

        /// <summary>
        /// Old passes are cancelled before the new links are stored, so a pass still checking the
        /// previous document's clones stops at its next IsCancelled check. RefreshView then issues
        /// a fresh token for the new links.
        /// </summary>
        private void View_ViewReset(object sender, WLinksToFilesViewResetEventArgs e)
        {
            daldaTia.Utilities.Log.Debug("received ViewReset event");

            StateUpdateCancellationMgr.CancelAll();

            ActiveFile = e.ActiveFile;
            Cache.SetLinks(e.Links);

            RefreshView();

            iwObjects.WGlobals.FeatureCheckpoint2.EmitOnTaskPaneComplete(daldaTia.IWInterfaces.EnumCheckpointenabledTaskPane.LinksToFilesPane, this, daldaTia.IWInterfaces.EnumCheckpointEnabledFeature.LinksToFilesView);
        }

        /// <summary>
        /// Clears the view first. When the cache has links, it lists them and then starts a
        /// state-check pass with a new token; otherwise it shows the blank-view message and starts
        /// no pass.
        /// </summary>
        private void RefreshView()
        {
            daldaTia.Utilities.Log.TraceEnter();

            View?.OnClearView();

            if (Cache.Any() == true)
            {
                ListLinksInView();
                // The token is issued here on the calling thread, before the worker task starts,
                // so IsBusy reports a pass in progress from this moment on.
                ValidateLinksState(StateUpdateCancellationMgr.IssueToken());
            }
            else
            {
                View?.OnShowBlankViewMessage();
            }

            daldaTia.Utilities.Log.TraceExit();
        }

        /// <summary>
        /// The links to sync are cloned before OnForceRefresh runs, so the sync works on copies
        /// taken when the event arrived and never changes the e.Links objects.
        /// </summary>
        private void View_ViewRefresh(object sender, WLinksToFilesViewRefreshEventArgs e)
        {
            daldaTia.Utilities.Log.Debug($"received ViewRefresh event, RequestRefresh: {e.RequestRefresh}, RequestSyncOnDrive: {e.RequestSyncOnDrive}");

            daldaTia.IWInterfaces.IWOleLink [] cloned_links = null;

            if (e.RequestSyncOnDrive == true)
            {
                var mylinks = new List<daldaTia.IWInterfaces.IWOleLink>();
                foreach(var link in e.Links)
                {
                    mylinks.Add(link.Clone());
                }

                cloned_links = mylinks.ToArray();
            }

            if (e.RequestRefresh == true)
                View?.OnForceRefresh();

            if (e.RequestSyncOnDrive == true)
                SyncLinksOnDrive(cloned_links, e.LinkId); 
        }

        /// <summary>
        /// Each link still in the sync-required state and still cached, matched by name, gets its
        /// own worker task that runs SyncLinkOnDrive. The loop stops starting tasks once the view
        /// is destroyed. Exceptions are published for each link, so one failure does not stop the
        /// rest.
        /// </summary>
        private void SyncLinksOnDrive(daldaTia.IWInterfaces.IWOleLink[] links, string linkId)
        {
            daldaTia.Utilities.Log.TraceEnter("link_id: " + linkId);

            foreach (var link in links)
            {
                if (ViewDestroyed == true)
                    break;

                try
                {
                    if (link.LinkState.IsSyncRequired == false)
                    {
                        daldaTia.Utilities.Log.Debug("ignored, link is not in SyncOnDrive state");
                        continue;
                    }

                    if (Cache.Contains(link) == false)
                    {
                        daldaTia.Utilities.Log.Debug("ignored, link is no longer in cache");
                        continue;
                    }

                    // The foreach variable is a fresh variable in each iteration, so each task
                    // captures its own link. The task's own catch publishes failures from
                    // SyncLinkOnDrive, including NotSupportedException for an unknown post-sync
                    // action.
                    daldaTia.Utilities.IWorkTask.Run_Async(() =>
                    {
                        try
                        {
                            SyncLinkOnDrive(link, linkId);
                        }
                        catch (Exception ex)
                        {
                            iwObjects.WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.UserCodeLibraryException, ex);
                        }
                    });
                }
                catch (Exception ex)
                {
                    iwObjects.WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.UserCodeLibraryException, ex);
                }
            }

            daldaTia.Utilities.Log.TraceExit();
        }

        /// <summary>
        /// Drives one link through its sync. While the link is sync-required,
        /// OnSyncLinkSourceOnDrive starts the sync and returns an id. While it is syncing on drive,
        /// OnSyncLinkSourceOnDriveQuery is polled with that id. The loop relies on those view calls
        /// to move link.LinkState forward, and each round copies the state value into the cache and
        /// the view.
        /// </summary>
        private void SyncLinkOnDrive(daldaTia.IWInterfaces.IWOleLink link, string linkId)
        {
            // Precondition: the link must start in the sync-required state. SyncLinksOnDrive
            // checks this before it queues the task.
            if (link.LinkState.IsSyncRequired == false)
                throw new ArgumentOutOfRangeException(nameof(link), "expect SyncRequired state");

            daldaTia.Utilities.Log.Debug($"handle request to sync on drive, SourceFullName: {link.SourceFullName}, PostSyncOnDriveAction: {link.LinkState.PostSyncAction}, linkId: {linkId}");

            var sync_id = string.Empty;
            var drive_file_path = string.Empty;

            bool linkNotExistInCache;

            // Wait times in milliseconds between polls. The index moves one step per sleep, and
            // once it reaches the end the last entry repeats. So the first nine waits are 3000,
            // 2000, 1000, 1000, 1000, 2000, 3000, 5000 and 15000 ms, 33000 ms in all, and every
            // later wait is 15000 ms.
            int[] sleepTimes = { 3000, 2000, 1000, 1000, 1000, 2000, 3000, 5000, 15000 };
            int sleepTimeIndex = 0;

            // Keeps going while the link is either waiting to start or still syncing, and stops
            // once the view is destroyed.
            while ((link.LinkState.IsSyncRequired == true || link.LinkState.IsSyncOnDrive == true) && ViewDestroyed == false)
            {
                // Pushes the current value into the cache before each step. If the link has left
                // the cache, for example after a reset or teardown, the sync ends here.
                SyncOnDriveUpdateLinkState(link, out linkNotExistInCache);
                if (linkNotExistInCache == true)
                {
                    daldaTia.Utilities.Log.Debug("abort, reason: link no longer exist in cache");
                    return;
                }

                daldaTia.Utilities.Log.Debug($"sync link source on drive, sync_id: {sync_id}, source: {link.SourceFullName}");

                // An empty sync id means the sync did not start, and the loop stops. A null status
                // or a false first item means the query failed, and the loop stops. The drive path
                // from the second item is kept even on failure, but the post-action check below
                // decides whether it is used.
                if (link.LinkState.IsSyncRequired == true)
                {
                    sync_id = View?.OnSyncLinkSourceOnDrive(link);
                    if (string.IsNullOrEmpty(sync_id) == true)
                        break;
                }
                else
                {
                    var status = View?.OnSyncLinkSourceOnDriveQuery(link, sync_id);
                    drive_file_path = status?.Item2;

                    if (status == null || status.Item1 == false)
                        break;
                }

                // Only the polling state sleeps. Right after a start request, the next round runs
                // at once to read the new state.
                if (link.LinkState.IsSyncOnDrive == true && ViewDestroyed == false)
                    daldaTia.Utilities.IWorkThread.Sleep((sleepTimeIndex >= sleepTimes.Length) ? sleepTimes[sleepTimeIndex - 1] : sleepTimes[sleepTimeIndex++]);
            }

            // A destroyed view skips the final update and the post-sync action.
            if (ViewDestroyed == true)
            {
                daldaTia.Utilities.Log.Debug("abort, reason: view destroyed");
                return;
            }

            // One last state push after the loop, so the cache and view show the final value. It
            // also catches a link that left the cache while the loop was waiting.
            SyncOnDriveUpdateLinkState(link, out linkNotExistInCache);
            if (linkNotExistInCache == true)
            {
                daldaTia.Utilities.Log.Debug("abort, reason: link no longer exist in cache");
                return;
            }

            // The post-sync action runs only when the link ended in a normal state. For example, a
            // loop that stopped on an empty sync id while still sync-required ends here with
            // nothing run.
            if (link.LinkState.IsNormal == false || link.LinkState.IsSyncRequired == true)
                return;

            // The action works on the cached object rather than the clone, so the view changes the
            // link the cache holds.
            var matchedLink = Cache[link.SourceFullName];
            if (matchedLink == null)
            {
                daldaTia.Utilities.Log.Warn($"abort, reason: link object is no longer in cache, source: {link.SourceFullName}");
                return;
            }

            daldaTia.Utilities.Log.Debug($"run action {link.LinkState.PostSyncAction}, synced drive file path: {drive_file_path}");

            // Only ChangeSource uses the synced drive path. An empty linkId means the whole link;
            // otherwise only that instance is changed. Any other PostSyncAction throws
            // NotSupportedException, which the calling task publishes.
            switch (link.LinkState.PostSyncAction)
            {
                case daldaTia.IWInterfaces.EnumOleLinkAction.ChangeSource:
                {
                    if (string.IsNullOrEmpty(linkId) == true)
                        View?.OnChangeSource(matchedLink, drive_file_path);
                    else
                        View?.OnLinkInstanceChangeSource(matchedLink, linkId, drive_file_path);

                    break;
                }

                case daldaTia.IWInterfaces.EnumOleLinkAction.UpdateSource:
                {
                    View?.OnUpdateLink(matchedLink);
                    break;
                }

                case daldaTia.IWInterfaces.EnumOleLinkAction.OpenSourceForEdit:
                {
                    View?.OnEditLinkSource(matchedLink);
                    break;
                }

                case daldaTia.IWInterfaces.EnumOleLinkAction.ViewSource:
                {
                    View?.OnViewLinkSource(matchedLink);
                    break;
                }

                default:
                    {
                        throw new NotSupportedException();
                    }
            }
        }

        /// <summary>
        /// Copies only the state value into the cache and tells the view when it changed. While any
        /// state-check pass is live, nothing is written at all. linkNotExistInCache then stays
        /// false, so the sync loop keeps going and tries again on its next round.
        /// </summary>
        private void SyncOnDriveUpdateLinkState(daldaTia.IWInterfaces.IWOleLink link, out bool linkNotExistInCache)
        {
            daldaTia.Utilities.Log.Debug($"update link state while syncing link source on drive, state: {link.LinkState.Value}");

            linkNotExistInCache = false;

            if (StateUpdateCancellationMgr.IsInProgress() == true)
            {
                daldaTia.Utilities.Log.Debug("abort, link state updating is in progress");
                return;
            }

            // Value-only mode keeps the cached state object. A null result means the link is no
            // longer cached, for example after a reset or after Release.
            var matchedLink = Cache.SetLinkState(link, true, out var changed);
            if (matchedLink == null)
            {
                daldaTia.Utilities.Log.Debug("abort, reason: link is no longer in cache");
                linkNotExistInCache = true;
                return;
            }

            if (changed == true)
            {
                daldaTia.Utilities.Log.Debug($"update link state in the view, value: {link.LinkState.Value}, source: {link.SourceFullName}");
                View?.OnUpdateLinkState(GetLinkCategory(matchedLink), matchedLink);
            }
        }

        /// <summary>
        /// After the handlers are removed, View is set to null, so later View?. calls from
        /// background work do nothing. The cache is released, so lookups return null and sync and
        /// state updates stop as soon as they next look up a link.
        /// </summary>
        private void Unhook()
        {
            View.ViewLoad -= View_ViewLoad;
            View.ViewDestroyed -= View_ViewDestroyed;
            View.ViewRefresh -= View_ViewRefresh;
            View.ViewReset -= View_ViewReset;
            View.ViewLinkAction -= View_ViewLinkAction;

            View.ViewLinksAction -= View_ViewLinksAction;

            View = null;

            Cache.Release();
        }

        /// <summary>
        /// The flag is set before Unhook so that background loops see it at their next check and
        /// stop.
        /// </summary>
        private void View_ViewDestroyed(object sender, EventArgs e)
        {
            daldaTia.Utilities.Log.Debug("received ViewDestroyed event");

            ViewDestroyed = true;
            WGlobals.FeatureCheckpoint2.EmitOnTaskPaneDestroyed(daldaTia.IWInterfaces.EnumCheckpointenabledTaskPane.LinksToFilesPane, this);
            Unhook();
        }

        /// <summary>
        /// Emits the load checkpoint for this pane; nothing else happens until the first ViewReset.
        /// </summary>
        private void View_ViewLoad(object sender, EventArgs e)
        {
            daldaTia.Utilities.Log.Debug("received ViewLoad event");

            WGlobals.FeatureCheckpoint2.EmitOnTaskPaneLoad(daldaTia.IWInterfaces.EnumCheckpointenabledTaskPane.LinksToFilesPane, this);
        }

        /// <summary>
        /// Set on every ViewReset from the event's ActiveFile. It is not cleared on teardown.
        /// </summary>
        public IWAddinFile ActiveFile { get; private set; }

        /// <summary>
        /// Sorts the cached links into the three categories and sends them in the order Native,
        /// Classic, Work. Each category is sent even when its list is empty. Links whose category
        /// is Unknown are not listed.
        /// </summary>
        private void ListLinksInView()
        {
            if (Cache.Any() == false)
                return;

            var workLinks = new List<daldaTia.IWInterfaces.IWOleLink>();
            var classicLinks = new List<daldaTia.IWInterfaces.IWOleLink>();
            var nativeLinks = new List<daldaTia.IWInterfaces.IWOleLink>();

            foreach (var link in Cache.GetLinks())
            {
                switch (GetLinkCategory(link))
                {
                    case EnumLinksToFilesLinkCategory.Work:
                        workLinks.Add(link);
                        break;

                    case EnumLinksToFilesLinkCategory.Classic:
                        classicLinks.Add(link);
                        break;

                    case EnumLinksToFilesLinkCategory.Native:
                        {
                            nativeLinks.Add(link);
                            break;
                        }
                }
            }

            View?.OnListCategorizedLinks(EnumLinksToFilesLinkCategory.Native, nativeLinks.ToArray());
            View?.OnListCategorizedLinks(EnumLinksToFilesLinkCategory.Classic, classicLinks.ToArray());
            View?.OnListCategorizedLinks(EnumLinksToFilesLinkCategory.Work, workLinks.ToArray());
        }

        /// <summary>
        /// Published and drive DMS paths count as Work, local paths as Classic, and native paths as
        /// Native. Any other link type gives Unknown, which no category action or list includes.
        /// </summary>
        private EnumLinksToFilesLinkCategory GetLinkCategory(daldaTia.IWInterfaces.IWOleLink link)
        {
            var category = EnumLinksToFilesLinkCategory.Unknown;

            switch (link.LinkType)
            {
                case daldaTia.IWInterfaces.EnumOleLinkType.PublishedDmsPath:
                case daldaTia.IWInterfaces.EnumOleLinkType.DriveDmsPath:
                    category = EnumLinksToFilesLinkCategory.Work;
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkType.LocalPath:
                    category = EnumLinksToFilesLinkCategory.Classic;
                    break;

                case daldaTia.IWInterfaces.EnumOleLinkType.NativePath:
                    category = EnumLinksToFilesLinkCategory.Native;
                    break;
            }

            return category;
        }

        /// <summary>
        /// Runs on a worker task over clones taken at the start, so later resets do not change the
        /// set being checked. Before each link, it stops if the view is gone or its token is
        /// cancelled or missing. A failure on one link is published, and the pass moves on to the
        /// next link.
        /// </summary>
        private void ValidateLinksState(DateTime taskToken)
        {
            daldaTia.Utilities.IWorkTask.Run_Async(() =>
            {
                var links = Cache.GetClonedLinks();
                foreach (var link in links)
                {
                    if (ViewDestroyed == true || StateUpdateCancellationMgr.IsCancelled(taskToken) == true)
                        break;

                    try
                    {
                        ValidateLinkState(link);
                    }
                    catch (Exception ex)
                    {
                        iwObjects.WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.UserCodeLibraryException, ex, "UpdateLinkState");
                    }
                }

                // The token is removed however the loop ended, so IsInProgress and IsBusy stop
                // counting this pass.
                StateUpdateCancellationMgr.Remove(taskToken);
            });
        }

        /// <summary>
        /// OnCheckLinkSourceStatus may change the clone's state. Only a different Value leads to a
        /// full state copy into the cache and an update to the view; an unchanged value causes no
        /// view call.
        /// </summary>
        private void ValidateLinkState(daldaTia.IWInterfaces.IWOleLink link)
        {
            var state = link.LinkState.Value;

            View?.OnCheckLinkSourceStatus(link);

            if (link.LinkState.Value != state)
            {
                daldaTia.Utilities.Log.Debug($"update link state, before: {state}, after: {link.LinkState.Value}, source: {link.SourceFullName}");

                // Full mode replaces the cached state with a clone of the checked state, not just
                // its value, so every field the status check changed reaches the cache.
                var matchedLink = Cache.SetLinkState(link, false, out _);
                if (matchedLink == null)
                {
                    daldaTia.Utilities.Log.Warn($"abort, reason: link object is no longer in the cache");
                    return;
                }

                View?.OnUpdateLinkState(GetLinkCategory(matchedLink), matchedLink);
            }
        }

        /// <summary>
        /// Fixed name under which automation clients find this inspector.
        /// </summary>
        public string InspectorName => "daldaTia.Work.LinksToFilesPane.Inspector";

        /// <summary>The data GetData gives.</summary>
        public daldaTia.IWInterfaces.EnumAutomationInspectorCapability[] InspectorCapabilities => new[]
        {
            daldaTia.IWInterfaces.EnumAutomationInspectorCapability.GetLinkSourcesList,
            daldaTia.IWInterfaces.EnumAutomationInspectorCapability.LastTaskPaneAction
        };

        /// <summary>The actions RunAction runs.</summary>
        public daldaTia.IWInterfaces.EnumAutomationTaskPaneAction[] InspectorActions => new[]
        {
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.InsertNewWorkLink,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.InsertNewWorkLinkAsIcon,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.InsertNewLocalLink,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.InsertNewLocalLinkAsIcon,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.NavigateSourceProperties,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.NavigateSourceTimeline,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.OpenSourceForReadOnly,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.UpdateSource,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.BreakLink,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.ChangeSource,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.OpenSourceForEdit,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.ViewSource,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.ConvertLink,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.ImportSource,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.UpdateWorkLinks,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.ConvertClassicLinks,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.ImportNativeLinks,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.ForceRefresh,
            daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.GotoInstance
        };
        /// <summary>
        /// Zero once Unhook has cleared View.
        /// </summary>
        public nint WindowHandle => View != null ? View.ViewHandle : IntPtr.Zero;

        /// <summary>
        /// Reads and writes go through _lockAutomation because the worker tasks set this flag while
        /// RunAction and IsActionRunning read it on other threads.
        /// </summary>
        private bool AutomationRunning
        {
            get
            {
                bool running;
                lock (_lockAutomation)
                {
                    running = _automationRunning;
                }
                return running;
            }
            set
            {
                lock (_lockAutomation)
                {
                    _automationRunning = value;
                }
            }
        }

        /// <summary>
        /// Stays set after a run ends. GetData reports it as an integer, and IsActionRunning
        /// compares requests against it.
        /// </summary>
        private daldaTia.IWInterfaces.EnumAutomationTaskPaneAction LastAutomationAction
        {
            get
            {
                daldaTia.IWInterfaces.EnumAutomationTaskPaneAction lastAction;
                lock (_lockAutomation)
                {
                    lastAction = _lastAutomationAction;
                }
                return lastAction;
            }
            set
            {
                lock (_lockAutomation)
                {
                    _lastAutomationAction = value;
                }
            }
        }

        /// <summary>
        /// Returns an empty string for a capability not handled here or when building the data
        /// throws. LastTaskPaneAction is written as the integer value of the enum.
        /// </summary>
        public string GetData(daldaTia.IWInterfaces.EnumAutomationInspectorCapability cap)
        {
            daldaTia.Utilities.Log.TraceEnter();

            var data = string.Empty;
            try
            {
                switch (cap)
                {
                    case daldaTia.IWInterfaces.EnumAutomationInspectorCapability.GetLinkSourcesList:
                        data = AutomationGetLinkSourcesData();
                        break;

                    case daldaTia.IWInterfaces.EnumAutomationInspectorCapability.LastTaskPaneAction:
                        data = $"{(int)LastAutomationAction}";
                        break;
                }
            }
            catch (Exception ex)
            {
                iwObjects.WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.UserCodeLibraryException, ex);
            }

            daldaTia.Utilities.Log.TraceExit();
            return data;
        }

        /// <summary>
        /// True only means the action was handed to a worker task, not that it has finished. False
        /// covers an unreadable request, a run still in progress, a missing link, an exception, or
        /// an action with no case here.
        /// </summary>
        public bool RunAction(string jsonActionRequest)
        {
            daldaTia.Utilities.Log.TraceEnter(jsonActionRequest);

            var rt = false;
            try
            {
                var request = WJsonConvert.FromJsonString<iwObjects.WAutomationOleLinkActionRequest>(jsonActionRequest);
                if (request == null)
                {
                    daldaTia.Utilities.Log.Warn("abort, reason: bad action request");
                    daldaTia.Utilities.Log.TraceExit();
                    return false;
                }

                // A busy check only: AutomationRunning is set inside the worker task, not here.
                if (AutomationRunning == true)
                {
                    daldaTia.Utilities.Log.Warn("abort, reason: previous action is still running");
                    daldaTia.Utilities.Log.TraceExit();
                    return false;
                }

                switch (request.TaskPaneAction)
                {
                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.InsertNewWorkLink:
                    {
                        rt = RunInsertLinkAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.InsertNewWorkLink);
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.InsertNewWorkLinkAsIcon:
                    {
                        rt = RunInsertLinkAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.InsertNewWorkLinkAsIcon);
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.InsertNewLocalLink:
                    {
                        rt = RunInsertLinkAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.InsertNewLocalLink);
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.InsertNewLocalLinkAsIcon:
                    {
                        rt = RunInsertLinkAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.InsertNewLocalLinkAsIcon);
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.NavigateSourceProperties:
                    {
                        rt = RunLinkAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.NavigateSourceProperties, request.LinkSourceFullName);
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.NavigateSourceTimeline:
                    {
                        rt = RunLinkAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.NavigateSourceTimeline, request.LinkSourceFullName);
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.OpenSourceForReadOnly:
                    {
                        rt = RunLinkAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.OpenSourceForReadOnly, request.LinkSourceFullName);
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.UpdateSource:
                    {
                        rt = RunLinkAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.UpdateSource, request.LinkSourceFullName);
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.BreakLink:
                    {
                        rt = RunLinkAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.BreakLink, request.LinkSourceFullName);
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.ChangeSource:
                    {
                        rt = RunLinkAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.ChangeSource, request.LinkSourceFullName);
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.OpenSourceForEdit:
                    {
                        rt = RunLinkAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.OpenSourceForEdit, request.LinkSourceFullName);
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.ViewSource:
                    {
                        rt = RunLinkAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.ViewSource, request.LinkSourceFullName);
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.ConvertLink:
                    {
                        rt = RunLinkAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.ConvertLink, request.LinkSourceFullName);
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.ImportSource:
                    {
                        rt = RunLinkAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.ImportSource, request.LinkSourceFullName);
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.UpdateWorkLinks:
                    {
                        rt = RunLinksAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.UpdateSource, EnumLinksToFilesLinkCategory.Work);
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.ConvertClassicLinks:
                    {
                        rt = RunLinksAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.ConvertLink, EnumLinksToFilesLinkCategory.Classic);
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.ImportNativeLinks:
                    {
                        rt = RunLinksAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.ImportSource, EnumLinksToFilesLinkCategory.Native);
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.ForceRefresh:
                    {
                        rt = RunRefreshAction();
                        break;
                    }

                    case daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.GotoInstance:
                    {
                        // GotoInstance is the only action that takes a link id. The four-argument
                        // overload throws ArgumentNullException on an empty id, and the catch
                        // below turns that into false.
                        rt = RunLinkAction(request.TaskPaneAction, daldaTia.IWInterfaces.EnumOleLinkAction.GotoInstance, request.LinkSourceFullName, request.LinkId);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                iwObjects.WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.UserCodeLibraryException, ex);
            }

            daldaTia.Utilities.Log.TraceExit($"{rt}");

            return rt;
        }

        /// <summary>
        /// Returns true only while a run is in progress and the request names the same action as
        /// the last one started. A request for None always gives false.
        /// </summary>
        public bool IsActionRunning(string jsonActionRequest)
        {
            daldaTia.Utilities.Log.TraceEnter(jsonActionRequest);

            if (AutomationRunning == false)
            {
                daldaTia.Utilities.Log.TraceExit("no automation is running");
                return false;
            }

            var rt = false;
            try
            {
                var request = WJsonConvert.FromJsonString<iwObjects.WAutomationOleLinkActionRequest>(jsonActionRequest);
                if (request == null)
                {
                    daldaTia.Utilities.Log.Warn("abort, reason: bad action request");
                    daldaTia.Utilities.Log.TraceExit();
                    return false;
                }

                rt = request.TaskPaneAction != daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.None && request.TaskPaneAction == LastAutomationAction;
            }
            catch (Exception ex)
            {
                iwObjects.WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.UserCodeLibraryException, ex);
            }

            daldaTia.Utilities.Log.TraceExit($"{rt}");

            return rt;
        }

        /// <summary>
        /// Returns null once the view has been unhooked.
        /// </summary>
        public string TakeSnapshot()
        {
            return View?.OnTakeSnapshot();
        }

        /// <summary>
        /// Only GetLinkSourcesListStatus is supported. It reports busy while any state-check pass
        /// still holds a live token. Any other query, a bad request or an exception gives false.
        /// </summary>
        public bool IsBusy(string jsonQueryRequest)
        {
            daldaTia.Utilities.Log.TraceEnter(jsonQueryRequest);

            var busy = false;
            try
            {
                var queryRequest = WJsonConvert.FromJsonString<WAutomationOleLinkQueryRequest>(jsonQueryRequest);
                if (queryRequest == null)
                {
                    daldaTia.Utilities.Log.Warn("abort, reason: bad query request");
                    daldaTia.Utilities.Log.TraceExit();
                    return false;
                }

                if (queryRequest.TaskPaneQuery == daldaTia.IWInterfaces.EnumAutomationTaskPaneQuery.GetLinkSourcesListStatus)
                {
                    busy = StateUpdateCancellationMgr.IsInProgress();
                }
                else
                {
                    daldaTia.Utilities.Log.Warn($"task_pane_query value '{queryRequest.TaskPaneQueryInt}' is not supported");
                }
            }
            catch (Exception ex)
            {
                iwObjects.WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.UserCodeLibraryException, ex);
            }

            daldaTia.Utilities.Log.TraceExit($"{busy}");

            return busy;
        }

        /// <summary>
        /// The insert actions need no link, so an empty source name passes RunLinkAction's lookup
        /// check.
        /// </summary>
        private bool RunInsertLinkAction(daldaTia.IWInterfaces.EnumAutomationTaskPaneAction automationAction, daldaTia.IWInterfaces.EnumOleLinkAction linkAction)
        {
            return RunLinkAction(automationAction, linkAction, string.Empty);
        }

        /// <summary>
        /// Replays a bulk view action on a worker task and returns true at once. The finally block
        /// clears AutomationRunning and emits the completion checkpoint even when the handler
        /// throws.
        /// </summary>
        private bool RunLinksAction(daldaTia.IWInterfaces.EnumAutomationTaskPaneAction automationAction, daldaTia.IWInterfaces.EnumOleLinkAction linkAction, EnumLinksToFilesLinkCategory cat)
        {
            daldaTia.Utilities.IWorkTask.Run_Async(() =>
            {
                try
                {
                    AutomationRunning = true;
                    LastAutomationAction = automationAction;

                    View_ViewLinksAction(this, new WLinksToFilesViewLinksActionEventArgs() { Action = linkAction, LinkCategory = cat });
                }
                catch (Exception ex)
                {
                    iwObjects.WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.UserCodeLibraryException, ex);
                }
                finally
                {
                    AutomationRunning = false;
                    iwObjects.WGlobals.FeatureCheckpoint2.EmitOnTaskPaneComplete(daldaTia.IWInterfaces.EnumCheckpointenabledTaskPane.LinksToFilesPane, this, daldaTia.IWInterfaces.EnumCheckpointEnabledFeature.AutomationLinksToFilesActionRequest);
                }
            });

            return true;
        }

        /// <summary>
        /// The link is looked up on the caller's thread so that a missing link gives false at once.
        /// The handler looks it up again on the worker task, and a link removed between the two
        /// lookups only logs a warning there.
        /// </summary>
        private bool RunLinkAction(daldaTia.IWInterfaces.EnumAutomationTaskPaneAction automationAction, daldaTia.IWInterfaces.EnumOleLinkAction linkAction, string linkSourceFullName)
        {
            if (IsInsertLinkAction(linkAction) == false && Cache[linkSourceFullName] == null)
            {
                daldaTia.Utilities.Log.Warn($"abort, reason: failed to find matched link via link source full name: {linkSourceFullName}");
                return false;
            }

            daldaTia.Utilities.IWorkTask.Run_Async(() =>
            {
                try
                {
                    AutomationRunning = true;
                    LastAutomationAction = automationAction;
                    View_ViewLinkAction(this, new WLinksToFilesViewLinkActionEventArgs() { Action = linkAction, LinkSourceFullName = linkSourceFullName });
                }
                catch (Exception ex)
                {
                    iwObjects.WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.UserCodeLibraryException, ex);
                }
                finally
                {
                    AutomationRunning = false;
                    iwObjects.WGlobals.FeatureCheckpoint2.EmitOnTaskPaneComplete(daldaTia.IWInterfaces.EnumCheckpointenabledTaskPane.LinksToFilesPane, this, daldaTia.IWInterfaces.EnumCheckpointEnabledFeature.AutomationLinksToFilesActionRequest);
                }
            });

            return true;
        }

        /// <summary>
        /// Same flow as the three-argument overload, but it replays the instance handler with the
        /// given link id. An empty id throws before anything is queued.
        /// </summary>
        private bool RunLinkAction(daldaTia.IWInterfaces.EnumAutomationTaskPaneAction automationAction, daldaTia.IWInterfaces.EnumOleLinkAction linkAction, string linkSourceFullName, string linkInstanceId)
        {
            if (string.IsNullOrEmpty(linkInstanceId) == true)
                throw new ArgumentNullException(nameof(linkInstanceId));

            if (IsInsertLinkAction(linkAction) == false && Cache[linkSourceFullName] == null)
            {
                daldaTia.Utilities.Log.Warn($"abort, reason: failed to find matched link via link source full name: {linkSourceFullName}");
                return false;
            }

            daldaTia.Utilities.IWorkTask.Run_Async(() =>
            {
                try
                {
                    AutomationRunning = true;
                    LastAutomationAction = automationAction;
                    View_ViewLinkInstanceAction(this, new WLinksToFilesViewLinkInstanceActionEventArgs() { Action = linkAction, LinkSourceFullName = linkSourceFullName, LinkId = linkInstanceId });
                }
                catch (Exception ex)
                {
                    iwObjects.WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.UserCodeLibraryException, ex);
                }
                finally
                {
                    AutomationRunning = false;
                    iwObjects.WGlobals.FeatureCheckpoint2.EmitOnTaskPaneComplete(daldaTia.IWInterfaces.EnumCheckpointenabledTaskPane.LinksToFilesPane, this, daldaTia.IWInterfaces.EnumCheckpointEnabledFeature.AutomationLinksToFilesActionRequest);
                }
            });

            return true;
        }

        /// <summary>
        /// Replays a forced refresh on a worker task with the same running-flag and checkpoint
        /// handling. It always returns true.
        /// </summary>
        private bool RunRefreshAction()
        {
            daldaTia.Utilities.IWorkTask.Run_Async(() =>
            {
                try
                {
                    AutomationRunning = true;
                    LastAutomationAction = daldaTia.IWInterfaces.EnumAutomationTaskPaneAction.ForceRefresh;
                    View?.OnForceRefresh();
                }
                catch (Exception ex)
                {
                    iwObjects.WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.UserCodeLibraryException, ex);
                }
                finally
                {
                    AutomationRunning = false;
                    iwObjects.WGlobals.FeatureCheckpoint2.EmitOnTaskPaneComplete(daldaTia.IWInterfaces.EnumCheckpointenabledTaskPane.LinksToFilesPane, this, daldaTia.IWInterfaces.EnumCheckpointEnabledFeature.AutomationLinksToFilesActionRequest);
                }
            });

            return true;
        }

        /// <summary>
        /// Builds JSON listing the type and full name of each cached link, in cache order. When the
        /// cache is empty or released, it returns an empty string rather than an empty list.
        /// </summary>
        private string AutomationGetLinkSourcesData()
        {
            var links = Cache.GetLinks();
            if (links == null || links.Any() == false)
                return string.Empty;

            var sources = new List<WAutomationOleLinkSource>();
            foreach (var link in links)
            {
                sources.Add(new WAutomationOleLinkSource()
                {
                    LinkType = link.LinkType,
                    FullName = link.SourceFullName
                });
            }

            return WJsonConvert.ToJsonString(new WAutomationOleLinkSources()
            {
                LinkSources = sources.ToArray()
            });
        }
    }
}
