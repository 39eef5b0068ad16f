/*
 * Builds and drives a pane that lists portable offline documents and locally modified documents,
 * grouped by the age of their last write, and carries out the pane's sync, open, delete and
 * refresh requests. Execute checks its inputs, finds or creates the pane inside the
 * "ParentControl" host, fills its lists through InitializeList and stores the total in the
 * context. Each list entry pairs a local document with its matched original, or with null. Sync
 * actions chain sub-commands: conflict resolution, file save, new version, import and footer
 * update. Their results flow back through the shared CommandExecuteStatus and ReturnWDocument,
 * which the sub-commands' event handlers set. Each helper must therefore read these right after
 * the sub-command it started.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.iwCommands;
using daldaTia.Utilities;
using daldaTia.Common.Properties;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Exposes the command to COM under a fixed ProgId and Guid, with no generated class interface;
    /// Name is the default member.
    /// </summary>
    [
        ComVisible(true),
        ClassInterface(ClassInterfaceType.None),
        ProgId("Com.daldaTia.iwAddinExtension.WAddinSyncOffline"),
        Guid("E81400B4-F654-4D43-B3FC-29B1174CA35C"),
        DefaultMember("Name"),
    ]
    public class WAddinSyncOffline : WAddinBaseCommand
    {
        /// <summary>
        /// Names of the context items this command accepts. It is filled once in the constructor
        /// with "ParentControl", the key Execute later reads the host control from.
        /// </summary>
        private readonly ArrayList _acceptedContextItems;
        private readonly MiscUtil _miscUtil;

        /// <summary>
        /// Sets Name to the same string as the ProgId and turns the UI off. These values are set
        /// before the accepted-item list is filled.
        /// </summary>
        public WAddinSyncOffline()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinSyncOffline";
            _acceptedContextItems = new ArrayList();
            // This value is later copied onto the new-version and import sub-commands through
            // IsUIVisible in SaveAsNewVersion and ImportDocument.
            IsUIVisible = false;

            _miscUtil = new MiscUtil();
            InitContextItemsHelper();
        }

        /// <summary>
        /// Result slot shared with the sub-command success handlers. It is set to null before each
        /// save, new-version or import run, so a value left over from an earlier run cannot be
        /// mistaken for a new result.
        /// </summary>
        private IWDocument ReturnWDocument { get; set; }

        #region IWCommand Member
        public override ArrayList AcceptedContextItems
        {
            get { return _acceptedContextItems; }
        }

        /// <summary>
        /// Disabled whenever ConnectionMode reports Offline; otherwise the base rule decides.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if (ConnectionMode == IWEnumConnectionMode.Offline)
                {
                    return false;
                }

                return base.Enabled;
            }
        }

        /// <summary>
        /// The checks run in a fixed order: Connected, then LoginCanceled, then NotReachable. For
        /// example, a server that is connected but whose last reachable status is NotReachable
        /// still reports Online. With no preferred server, or when none of these checks match, the
        /// base value is returned.
        /// </summary>
        public override IWEnumConnectionMode ConnectionMode
        {
            get
            {
                if (WServerMgr.Instance.PreferredServer != null)
                {
                    if (WServerMgr.Instance.PreferredServer.Connected)
                    {
                        return IWEnumConnectionMode.Online;
                    }

                    if (WServerMgr.Instance.PreferredServer.LoginCanceled)
                    {
                        return IWEnumConnectionMode.Cancelled;
                    }

                    if (WServerMgr.Instance.PreferredServer.LastReachableStatus == IWServerReachableStatus.NotReachable)
                    {
                        return IWEnumConnectionMode.Offline;
                    }
                }

                return base.ConnectionMode;
            }
        }

        /// <summary>
        /// Returns 0 when the pane has been filled, and -1 when the context, the application object
        /// or the host control is missing, or when anything throws. On every failure path a failure
        /// checkpoint is emitted before returning.
        /// </summary>
        public override long Execute()
        {
            Log.TraceEnter();

            try
            {
                // Reset first so a status from an earlier run is never reported for this one.
                CommandExecuteStatus = IWCommandExecuteStatus.ToBeExecuted;

                // Both are required: ContextItems carries the host control, and ApplicationObject
                // is used by the in-use checks and by the save-as filter query.
                if (null == ContextItems || null == ApplicationObject)
                {
                    global::daldaTia.iwObjects.WGlobals.FeatureCheckpoint.EmitOnFailure(EnumCheckpointEnabledFeature.SyncOffline);

                    CommandExecuteStatus = IWCommandExecuteStatus.InitializeFailed;

                    Log.Debug(string.Format("missing content : {0}", ContextItems == null ? "context item is null" : "application object has not been set"));
                    Log.TraceExit();
                    return -1;
                }

                // fire pre-execute event
                object opaqueData = null;
                IWEnumCallbackStatusType enumStatusType = IWEnumCallbackStatusType.None;
                // The pre-execute event fires only after the inputs have been checked. The same
                // opaque data and status values are passed to Fire_ExecuteSucceeded at the end.
                Fire_PreExecute(ref opaqueData, ref enumStatusType);

                UserControl parent = null;
                // An object stored under "ParentControl" that is not a UserControl is treated the
                // same as a missing one.
                var control = ContextItems.ObjectByName("ParentControl");
                if (null != control)
                {
                    parent = control as UserControl;
                }

                if (null == parent)
                {
                    global::daldaTia.iwObjects.WGlobals.FeatureCheckpoint.EmitOnFailure(EnumCheckpointEnabledFeature.SyncOffline);

                    CommandExecuteStatus = IWCommandExecuteStatus.InitializeFailed;

                    Log.Debug(string.Format("missing content : {0}", ContextItems == null ? "context item is null" : "host control object has not been set"));
                    Log.TraceExit();
                    return -1;
                }

                // An existing pane in the host is reused, so repeated runs do not stack panes.
                // Reset must come before InitializeList because that method only adds entries.
                var syncOfflineCtrl = GetOrCreateSyncPane(parent);
                syncOfflineCtrl.Reset();
                InitializeList(syncOfflineCtrl);
                syncOfflineCtrl.UpdateView();

                // The count is the sum of the four age buckets only. DocsInUse and DocsHasConflict
                // are left out because every entry in them was taken from documents already placed
                // in a bucket.
                ContextItems.Add("daldaTia.OfflineDocumentCount", syncOfflineCtrl.DocsToday.Count + syncOfflineCtrl.DocsLastWeek.Count + syncOfflineCtrl.DocsThisWeek.Count + syncOfflineCtrl.DocsOlder.Count);

                global::daldaTia.iwObjects.WGlobals.FeatureCheckpoint.EmitOnComplete(EnumCheckpointEnabledFeature.SyncOffline, null);

                CommandExecuteStatus = IWCommandExecuteStatus.ExecuteSucceeded;

                Fire_ExecuteSucceeded(ref opaqueData, ref enumStatusType);

                Log.TraceExit();
                return 0;    // success
            }
            catch (Exception ex)
            {
                // Failures are recorded as a checkpoint and published. The error box is skipped
                // when the "daldaTia.UnitTest" item is present, and control then falls through to
                // the -1 return below.
                global::daldaTia.iwObjects.WGlobals.FeatureCheckpoint.EmitOnException(EnumCheckpointEnabledFeature.SyncOffline, ex);

                WProdCloudLog.PublishException(ExceptionType.WAddinException, ex);
                using (new EnableThemingInScope(true))
                {
                    string strMessage = LocalizableResources.ERROR_ABOUTDIALOG;
                    if (null == ContextItems.ObjectByName("daldaTia.UnitTest"))
                    {
                        iwErrorBox.Show(strMessage, ex);
                    }
                }
            }

            Log.TraceExit("return: -1");
            return -1;    // default failure
        }

        /// <summary>
        /// Fills the pane in three passes that must run in this order. Pass one buckets portable
        /// documents with their matched originals. Pass two adds local documents that were changed
        /// or checked out here, skipping any already paired as an original in pass one. Pass three
        /// copies bucket entries whose files are in use into DocsInUse. Pass two looks at what pass
        /// one added, and pass three reads every bucket.
        /// </summary>
        private void InitializeList(ISyncOfflineControl syncCtrl)
        {
            Log.TraceEnter();

            Dictionary<string, IWDocument> recentDocs = GetPortableRecentDocuments();

            // no more actions needed if recent document list is empty
            if ((null == recentDocs) || (0 == recentDocs.Count))
            {
                Log.TraceExit("recent document list is empty");
                return;
            }

            // categorize offline portable documents
            foreach (var doc in recentDocs.Values)
            {
                 // Only portable documents are taken in this pass; other recent documents wait for
                 // the second pass.
                 if (true == WPortableManager.IsPortableDocument(doc))
                 {
                     if (false == File.Exists(doc.FilePath))
                     {
                         // A portable document whose local file is missing is skipped, and the
                         // rest of the list is still built.
                         Log.Error(string.Format("offline file ({0}) does not exist", doc.FilePath));
                         continue;
                     }
                
                     // The local last-write time decides the bucket, not any server date.
                     DateTime modifiedTime = File.GetLastWriteTime(doc.FilePath);

                     // The original is looked up before bucketing because every bucket entry
                     // stores it; it may be null.
                     IWDocument matchedOriginalDoc = GetMatchedOriginalDocument(recentDocs, doc);
                     // Only the date part is compared, so the time of day does not matter. The
                     // branches are tried in order: a file written today goes to DocsToday and
                     // never reaches the this-week test. Otherwise a date on or after
                     // StartOfWeek(today) goes to DocsThisWeek. A date on or after the start of
                     // the week holding the day seven days back goes to DocsLastWeek. Anything
                     // earlier goes to DocsOlder.
                     if (modifiedTime.Date == DateTime.Today)
                     {
                         syncCtrl.DocsToday.Add(doc, matchedOriginalDoc);
                     }
                     else if (modifiedTime.Date >= DateTimeExtensions.StartOfWeek(DateTime.Today))
                     {
                         syncCtrl.DocsThisWeek.Add(doc, matchedOriginalDoc);
                     }
                     else if (modifiedTime.Date >= DateTimeExtensions.StartOfWeek(DateTime.Today.AddDays(-7)))
                     {
                         syncCtrl.DocsLastWeek.Add(doc, matchedOriginalDoc);
                     }
                     else
                     {
                         syncCtrl.DocsOlder.Add(doc, matchedOriginalDoc);
                     }

                     // detect document potential conflict
                     string conflictReason;
                     // Virtual new versions are tested as a Close attempt and all other portable
                     // documents as SaveAsNew. Any result other than None is kept with its reason.
                     // promptUser stays false, so no dialog appears while the list is built.
                     if (DetectConflict(doc, matchedOriginalDoc, out conflictReason, doc.VirtualDocumentType == IWEnumVirtualDocumentType.NewVersion ? IWEnumAttemptFileOperation.Close :  IWEnumAttemptFileOperation.SaveAsNew) != IEnumConflictResolution.None)
                     {
                         syncCtrl.DocsHasConflict.Add(doc, conflictReason);
                     }
                 }
            }

            // categorize offline local modified documents (including undeleted document categories)
            foreach (var doc in recentDocs.Values)
            {
                // only check local modified documents
                if (doc.IsVirtual)
                {
                    continue;
                }

                // exclude missing or read-only files
                if (!File.Exists(doc.FilePath) || FileUtil.IsReadOnly(doc.FilePath))
                {
                    continue;
                }

                // no more treatment for non-local modified documents
                if (false == doc.IsDocumentCheckedOutByMeAtThisDevice &&
                    false == WDocumentManager.IsWorkSiteFileModified(doc, Options, false))
                {
                    continue;
                }

                // no more treatment for document already in offline document list
                if ((null != GetMatchedOfflineDocument(syncCtrl.DocsToday, doc)) ||
                    (null != GetMatchedOfflineDocument(syncCtrl.DocsThisWeek, doc)) ||
                    (null != GetMatchedOfflineDocument(syncCtrl.DocsLastWeek, doc)) ||
                    (null != GetMatchedOfflineDocument(syncCtrl.DocsOlder, doc)))
                {
                    continue;
                }

                // undeleted document list entry
                DateTime modifiedTime = File.GetLastWriteTime(doc.FilePath);
                // Same bucketing as the first pass, but with a null original because these
                // documents have no offline counterpart.
                if (modifiedTime.Date == DateTime.Today)
                {
                    syncCtrl.DocsToday.Add(doc, null);
                }
                else if (modifiedTime.Date >= DateTimeExtensions.StartOfWeek(DateTime.Today))
                {
                    syncCtrl.DocsThisWeek.Add(doc, null);
                }
                else if (modifiedTime.Date >= DateTimeExtensions.StartOfWeek(DateTime.Today.AddDays(-7)))
                {
                    syncCtrl.DocsLastWeek.Add(doc, null);
                }
                else
                {
                    syncCtrl.DocsOlder.Add(doc, null);
                }

                // detect document potential conflict
                string conflictReason;
                // Local changes are tested as a plain Save attempt.
                if (DetectConflict(doc, null, out conflictReason, IWEnumAttemptFileOperation.Save) != IEnumConflictResolution.None)
                {
                    syncCtrl.DocsHasConflict.Add(doc, conflictReason);
                }
            }

            // categorize offline in use documents
            foreach (var pair in syncCtrl.DocsToday)
            {
                if (IsFileInUse(pair.Key.FilePath))
                {
                    syncCtrl.DocsInUse.Add(pair.Key, pair.Value);
                }
            }

            foreach (var pair in syncCtrl.DocsThisWeek)
            {
                if (IsFileInUse(pair.Key.FilePath))
                {
                    syncCtrl.DocsInUse.Add(pair.Key, pair.Value);
                }
            }

            foreach (var pair in syncCtrl.DocsLastWeek)
            {
                if (IsFileInUse(pair.Key.FilePath))
                {
                    syncCtrl.DocsInUse.Add(pair.Key, pair.Value);
                }
            }

            foreach (var pair in syncCtrl.DocsOlder)
            {
                if (IsFileInUse(pair.Key.FilePath))
                {
                    syncCtrl.DocsInUse.Add(pair.Key, pair.Value);
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Returns true when FileUtil reports the file as locked. Otherwise it returns true only
        /// when the host application has an open object for that path. Hosts whose
        /// ApplicationObject text contains the literal tested below count an open file as not in
        /// use.
        /// </summary>
        private bool IsFileInUse(string filePath)
        {
            if (FileUtil.IsInUse(filePath))
            {
                return true;
            }

            if (null == BaseOfficeAppPatcher.GetOfficeObjectByFileName(ApplicationObject, filePath))
            {
                return false;
            }

            if (ApplicationObject.ToString().IndexOf("acrobat", StringComparison.OrdinalIgnoreCase) != -1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs WConflictResolutionCmd on a fresh context holding the document, the attempted
        /// operation and, if given, the original. Returns Unknown when the command returns non-zero
        /// or gives no result. The reason is filled only for results other than None, and
        /// promptUser controls whether the command may show its UI.
        /// </summary>
        private IEnumConflictResolution DetectConflict(IWDocument wDoc, IWDocument wDocOriginal, out string conflictReason, IWEnumAttemptFileOperation attempt, bool promptUser = false)
        {
            Log.TraceEnter();
            conflictReason = string.Empty;
            IEnumConflictResolution conflictResolution = IEnumConflictResolution.Unknown;

            IWCommand cmd = new WConflictResolutionCmd();
            IWContextItems contextItems = new WContextItems();

            cmd.Options = Options;
            cmd.IsUIVisible = promptUser; // when not in list refresh from right panel, need prompt user for conflict resolution
            cmd.Initialize(contextItems);
            contextItems.Add("daldaTia.SelectedWObject", wDoc);
            contextItems.Add("daldaTia.SelectedCommand", attempt);
            if (null != wDocOriginal)
            {
                contextItems.Add("daldaTia.OriginalDocument", wDocOriginal);
            }

            if (0 == cmd.Execute())
            {
                var result = contextItems.ObjectByName("daldaTia.ConflictResolution");
                if (null != result)
                {
                    conflictResolution = (IEnumConflictResolution)Convert.ChangeType(result, typeof(IEnumConflictResolution));
                }

                // if potential conflict detected, save off the conflict detection result
                if (conflictResolution != IEnumConflictResolution.None)
                {
                    // The reason is read only when a conflict was found, so a None result always
                    // leaves conflictReason empty.
                    conflictReason = (String)contextItems.ObjectByName("daldaTia.ConflictReason");
                }
            }

            // Unknown results are logged the same way as real ones, which helps tell a failed
            // detection from a clean None.
            Log.Debug(string.Format("document {0} conflict detection result: {1}", wDoc.ID, conflictResolution));

            Log.TraceExit();
            return conflictResolution;
        }

        /// <summary>
        /// helper func to get matched offline document for specified wOriginalDoc, return null if offline counterpart is not found
        /// </summary>
        private IWDocument GetMatchedOfflineDocument(Dictionary<IWDocument, IWDocument> dictDocs, IWDocument wOriginalDoc)
        {
            IWDocument offlineCounterpart = null;

            // Entries with a null original, such as those added by the second pass of
            // InitializeList, never match. IDs are compared ignoring case, and the first match
            // wins.
            foreach (var pair in dictDocs)
            {
                if ((null != pair.Value) &&
                    (0 == string.Compare(pair.Value.ID, wOriginalDoc.ID, true)))
                {
                    offlineCounterpart = pair.Key;
                    break;
                }
            }

            return offlineCounterpart;
        }

        /// <summary>
        /// Reads the "OriginalDocumentID" additional property and returns null when it is absent.
        /// The value is lowercased to match the keys built by GetPortableRecentDocuments; for
        /// example "Doc42" is looked up as "doc42". If the recent list lacks that key, the original
        /// is fetched by its unchanged ID through WDocumentManager.
        /// </summary>
        private IWDocument GetMatchedOriginalDocument(Dictionary<string, IWDocument> wRecentDocs, IWDocument wDoc)
        {
            IWAdditionalProperty originalDocumentIDProperty = wDoc.AdditionalProperties.ItemByName("OriginalDocumentID");
            if (null == originalDocumentIDProperty)
            {
                return null;
            }

            string matchedDocKey = originalDocumentIDProperty.Value.ToLowerInvariant();
            if (false == wRecentDocs.ContainsKey(matchedDocKey))
            {
                return WDocumentManager.GetWDocumentFromID(originalDocumentIDProperty.Value, Options);
            }

            return wRecentDocs[matchedDocKey];
        }

        /// <summary>
        /// Runs WPortableBrowseCmd without UI over a copy of this command's context, limited to 30
        /// days and 40 items and filtered by the host's save-as type IDs. Results are keyed by
        /// lowercase ID, and virtual documents get negative index keys. When the browse returns
        /// IWCMDRC_ERROR, the dictionary comes back empty.
        /// </summary>
        private Dictionary<string, IWDocument> GetPortableRecentDocuments()
        {
            Dictionary<string, IWDocument> dictDocs = new Dictionary<string, IWDocument>();

            IWCommand cmd = new WPortableBrowseCmd();
            IWContextItems contextItems = new WContextItems();
            // The sub-command gets this command's context items so it sees the same host state
            // without changing this command's own context.
            contextItems.Append(ContextItems);

            // init command
            ArrayList openFilters = GetPortableOpenFilters();
            cmd.Options = Options;
            cmd.IsUIVisible = false;
            cmd.Initialize(contextItems);
            contextItems.Add("daldaTia.Browse.ObjectType", IWEnumBrowseObjectType.wDaldatia);
            contextItems.Add("daldaTia.Browse.NumberofDays", 30);
            contextItems.Add("daldaTia.Browse.NumberofItems", 40);
            contextItems.Add("daldaTia.Browse.FilterTypes", openFilters);

            // execute command
            long rc = cmd.Execute();
            // The browse status becomes this command's status, so a later step in Execute may
            // overwrite it.
            CommandExecuteStatus = cmd.CommandExecuteStatus;
            if (rc != IWConstants.IWCMDRC_ERROR)
            {
                IWObjects objs = cmd.ContextItems.ObjectByName("daldaTia.SelectedWObjects") as IWObjects;
                if (objs != null)
                {
                    // use negative virtual ids for virtual docs, assuming under a same profile, 2 can't have same workspace ID/Doc.ID
                    int virtualDocIndex = -1;
                    foreach (var obj in objs)
                    {
                        IWDocument wDoc = obj as IWDocument;
                        if (null != wDoc)
                        {
                            string docKey = wDoc.IsVirtual ? virtualDocIndex.ToString().ToLowerInvariant() : wDoc.ID.ToLowerInvariant();
                            // When two documents share a key, the first one is kept and later ones
                            // are dropped.
                            if (false == dictDocs.ContainsKey(docKey))
                            {
                                dictDocs.Add(docKey, wDoc);
                            }

                            virtualDocIndex--;
                        }
                    }
                }
            }

            return dictDocs;
        }

        /// <summary>
        /// Throws InvalidOperationException without an application object; inside Execute this is
        /// caught by its handler. Takes the save-as type IDs from the patcher and keeps "pdf" only
        /// when ApplicationName contains the literal tested below.
        /// </summary>
        private ArrayList GetPortableOpenFilters()
        {
            if (null == ApplicationObject)
            {
                throw new InvalidOperationException("null ApplicationObject");
            }

            int index = 0;
            bool bExcludeDMSTypes = true;
            string[] sUniqueID = null;
            BaseOfficeAppPatcher.GetDocumentSaveAsTypes(ApplicationObject, null, false, ref sUniqueID, ref index, ref bExcludeDMSTypes);

            ArrayList arrFilters = new ArrayList();
            arrFilters.AddRange(sUniqueID);

            // allow PDF if acrobat
            if (!ApplicationName.ToLowerInvariant().Contains("acrobat"))
            {
                // ArrayList.Remove drops the first entry equal to "pdf" by ordinal, case-sensitive
                // comparison; all other entries stay.
                arrFilters.Remove("pdf");
            }

            return arrFilters;
        }

        /// <summary>
        /// Returns the first child of the host that implements ISyncOfflineControl. Otherwise it
        /// creates one, fills it to the host, adds it with layout suspended, then runs layout once.
        /// The four pane events are wired only when the pane is created, so a reused pane never
        /// gets duplicate handlers.
        /// </summary>
        private ISyncOfflineControl GetOrCreateSyncPane(UserControl host)
        {
            ISyncOfflineControl syncOfflineCtrl = null;

            foreach (Control ctrl in host.Controls)
            {
                if (ctrl is ISyncOfflineControl)
                {
                    syncOfflineCtrl = ctrl as ISyncOfflineControl;
                    break;
                }
            }

            if (null == syncOfflineCtrl)
            {
                host.SuspendLayout();
                syncOfflineCtrl = WSyncOfflineControl.CreateInstance();
                syncOfflineCtrl.ApplicationName = ApplicationName;
                syncOfflineCtrl.WOptions = Options;
                (syncOfflineCtrl as UserControl).Dock = DockStyle.Fill;
                (syncOfflineCtrl as UserControl).Name = "wSyncOfflineControl1";
                host.Controls.Add(syncOfflineCtrl as UserControl);
                host.ResumeLayout();
                host.PerformLayout();

                syncOfflineCtrl.SyncOfflineDocument += OnSyncOfflineDocument;
                syncOfflineCtrl.DeleteOfflineDocument += OnDeleteOfflineDocument;
                syncOfflineCtrl.OpenOfflineDocument += OnOpenOfflineDocument;
                syncOfflineCtrl.RefreshView += OnRefreshView;
            }

            return syncOfflineCtrl;
        }

        /// <summary>
        /// Rebuilds the lists the same way Execute does, but neither updates the stored document
        /// count nor fires command events. Senders that are not a WSyncOfflineControl are ignored.
        /// </summary>
        private void OnRefreshView(object sender, EventArgs e)
        {
            WSyncOfflineControl syncOfflineCtrl = sender as WSyncOfflineControl;
            if (null == syncOfflineCtrl)
            {
                return;
            }

            syncOfflineCtrl.Reset();
            InitializeList(syncOfflineCtrl);
            syncOfflineCtrl.UpdateView();
        }

        /// <summary>
        /// The three portable types are opened. Any other type throws NotSupportedException, which
        /// the catch turns into Handled = false. e.Handled reports the outcome back to the pane.
        /// </summary>
        private void OnOpenOfflineDocument(object sender, SyncOfflineEventArgs e)
        {
            bool handled = false;
            try
            {
                var docType = WPortableManager.GetPortableDocumentType(e.OfflineDocument);
                switch (docType)
                {
                     case WPortableManager.PortableDocumentType.UnmodifiedDocument:
                     case WPortableManager.PortableDocumentType.NewDocument:
                     case WPortableManager.PortableDocumentType.NewDocumentVersion:
                        handled = HandlePortableDocumentOpen(sender as ISyncOfflineControl, e.OfflineDocument);
                        break;

                    default:
                        throw new NotSupportedException();
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.WAddinException, ex, "WAddinSyncOffline::OnDeleteOfflineDocument");
                handled = false;
            }
            e.Handled = handled;
        }

        /// <summary>
        /// Throws on a null control, which the calling handler catches. Returns false when the
        /// local file is gone. After opening with the Synchronize attempt, the document is added to
        /// DocsInUse with a null original. The ContainsKey test keeps Dictionary.Add from throwing
        /// on an entry that is already there. Returns true even when the opened file is not
        /// detected as in use.
        /// </summary>
        private bool HandlePortableDocumentOpen(ISyncOfflineControl syncCtrl, IWDocument offlineDocument)
        {
            if (null == syncCtrl)
            {
                throw new ArgumentNullException("syncCtrl", "control object is null");
            }

            if (!File.Exists(offlineDocument.FilePath))
            {
                Log.Error(string.Format("Failed to delete offline document {0}, file does not exist", offlineDocument.VirtualID));
                return false;
            }

            bool docIsAlreadyOpen = false;

            // Open it
            BaseOfficeAppPatcher.OpenDocument(ApplicationObject, offlineDocument.FilePath, IWEnumAttemptFileOperation.Synchronize, ref docIsAlreadyOpen);

            // make sure the offline document has been added to in use document list
            if (IsFileInUse(offlineDocument.FilePath) && !syncCtrl.DocsInUse.ContainsKey(offlineDocument))
            {
                syncCtrl.DocsInUse.Add(offlineDocument, null);
            }

            return true;
        }

        /// <summary>
        /// Same type dispatch and error handling as the open handler, ending in
        /// HandlePortableDocumentDelete.
        /// </summary>
        private void OnDeleteOfflineDocument(object sender, SyncOfflineEventArgs e)
        {
            bool handled = false;
            try
            {
                var docType = WPortableManager.GetPortableDocumentType(e.OfflineDocument);
                switch (docType)
                {
                    case WPortableManager.PortableDocumentType.UnmodifiedDocument:
                    case WPortableManager.PortableDocumentType.NewDocument:
                    case WPortableManager.PortableDocumentType.NewDocumentVersion:
                        handled = HandlePortableDocumentDelete(e.OfflineDocument);
                        break;

                    default:
                        throw new NotSupportedException();
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.WAddinException, ex, "WAddinSyncOffline::OnDeleteOfflineDocument");
                handled = false;
            }
            e.Handled = handled;
        }

        /// <summary>
        /// Release is tried first when CanReleaseDocument allows it, and its result is ignored. The
        /// file must still exist afterwards. The profile is removed before the file is sent to the
        /// recycle bin, where it can still be recovered; errors from the delete call reach the
        /// caller's catch.
        /// </summary>
        private bool HandlePortableDocumentDelete(IWDocument offlineDocument)
        {
            // offline document is in use by other instance of application (includes one where this addin executes) restriction
            // e.g. virtual new document -> local modified document/unmodified document
            // e.g. virtual new version -> local unmodified document
            if (CanReleaseDocument(offlineDocument))
            {
                ReleaseDocument(offlineDocument);
            }

            if (false == File.Exists(offlineDocument.FilePath))
            {
                Log.Error(string.Format("Failed to delete offline document {0}, file does not exist", offlineDocument.VirtualID));
                return false;
            }

            // remove the document profile
            WDocProfileManager.RemoveDocumentProfile(offlineDocument.FilePath);

            // Delete the file and send it to the user recycle bin folder
            Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(offlineDocument.FilePath, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);

            return true;
        }

        /// <summary>
        /// Runs WFileSaveCmd without UI to save the local file with the read-only lock option.
        /// Returns true only when Execute returns 0. IgnoreInUseFile is set whenever an application
        /// object exists. Unlike the other helpers, every item is added before Initialize.
        /// </summary>
        private bool ReleaseDocument(IWDocument wDocument)
        {
            WFileSaveCmd cmd = new WFileSaveCmd();
            cmd.IsUIVisible = false;
            cmd.Options = Options;

            IWContextItems contextItems = new WContextItems();
            contextItems.Add("ApplicationName", ApplicationName);
            contextItems.Add("daldaTia.IgnoreInUseFile", null != ApplicationObject);
            contextItems.Add("daldaTia.Save.SaveAsOption", IWEnumFileLockOption.FileIsReadOnly);
            contextItems.Add("daldaTia.Local.FileFullName", wDocument.FilePath);
            contextItems.Add("daldaTia.SelectedWObject", wDocument);
            cmd.Initialize(contextItems);

            return (0 == cmd.Execute());
        }

        /// <summary>
        /// Virtual or not-checked-out documents are never released. Otherwise release needs a
        /// Releasing conflict check that returns exactly None, so an Unknown result from a failed
        /// detection also blocks it.
        /// </summary>
        private bool CanReleaseDocument(IWDocument wDocument)
        {
            if ((true == wDocument.IsVirtual) || (!wDocument.IsCheckedOut))
            {
                return false;
            }

            string conflictReason;
            return (DetectConflict(wDocument, null, out conflictReason, IWEnumAttemptFileOperation.Releasing) == IEnumConflictResolution.None);
        }

        /// <summary>
        /// NewDocument uploads as a new document, and NewDocumentVersion uploads as a new version.
        /// UnmodifiedDocument is closed through CloseOriginalDocument when it is checked out, and
        /// uploaded as a modified document otherwise. Other types throw, and the catch reports
        /// Handled = false.
        /// </summary>
        private void OnSyncOfflineDocument(object sender, SyncOfflineEventArgs e)
        {
            bool handled = false;
            try
            {
                var docType = WPortableManager.GetPortableDocumentType(e.OfflineDocument);
                switch (docType)
                {
                    case WPortableManager.PortableDocumentType.NewDocument:
                        handled = HandlePortableNewDocumentUpload(e.OfflineDocument, e.OriginalDocument);
                        break;

                    case WPortableManager.PortableDocumentType.NewDocumentVersion:
                        handled = HandlePortableNewVersionUpload(e.OfflineDocument, e.OriginalDocument);
                        break;

                    case WPortableManager.PortableDocumentType.UnmodifiedDocument:
                         if (e.OfflineDocument.IsCheckedOut)
                         {
                             handled = CloseOriginalDocument(e.OfflineDocument);
                         }
                         else
                         {
                             handled = HandleModifiedDocumentUpload(e.OfflineDocument);
                         }
                         break;

                    default:
                         throw new NotSupportedException();
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.WAddinException, ex, "WAddinSyncOffline::OnSyncOfflineDocument");
                handled = false;
            }
            e.Handled = handled;
        }

        /// <summary>
        /// Returns false for a null document or a file in use. After a conflict check that may
        /// prompt the user: the save-as-new choice uploads the file as a new document, then deletes
        /// it locally. The new-version choice uploads it as a new version, then deletes it locally.
        /// DoNothing returns false. Only None reaches the plain LocalToWorkSite save below, and
        /// every other result, Unknown included, fails with a log entry.
        /// </summary>
        private bool HandleModifiedDocumentUpload(IWDocument wDocument)
        {
            if (null == wDocument)
            {
                return false;
            }

            if (IsFileInUse(wDocument.FilePath))
            {
                Log.Info(string.Format("Unable to handle file {0}, due to it's currently in use by {1}.", wDocument.FilePath, ApplicationName));
                return false;
            }

            string conflictReason;
            IEnumConflictResolution conflictResolution = DetectConflict(wDocument, null, out conflictReason, IWEnumAttemptFileOperation.Save, true);
            switch(conflictResolution)
            {
                case IEnumConflictResolution.CheckInOriginalDocVirtualToSaveLocalAsNew :
                    return SaveAsNewDocumentOnConflict(wDocument);

                case IEnumConflictResolution.DoNothing:
                    return false;

                case IEnumConflictResolution.SaveLocalAsNewVersionAndCheckInOriginalDocVirtual:
                    return SaveAsNewVersionOnConflict(wDocument);

                default:
                    if (conflictResolution != IEnumConflictResolution.None)
                    {
                        Log.Error(string.Format("failed to upload modified document {0} due to unhandled conflict resolution {1}", wDocument.ID, conflictResolution));
                        return false;
                    }

                    break;
            }

            IWCommand fileSaveCmd = new WFileSaveCmd();
            IWContextItems contextItems = new WContextItems();
            contextItems.Append(ContextItems);

            // The handlers are attached only for this one Execute and removed right after. This
            // stops later runs of the same command type from writing into the shared
            // ReturnWDocument or status.
            fileSaveCmd.ExecuteSucceeded += FileSaveCmd_ExecuteSucceeded;
            fileSaveCmd.OnCancel += FileSaveCmd_OnCancel;
            fileSaveCmd.Options = Options;
            fileSaveCmd.Initialize(contextItems);
            contextItems.Add("daldaTia.OriginalDocument", wDocument);
            contextItems.Add("daldaTia.Save.SaveDisposition", IWEnumSaveDisposition.LocalToWorkSite);
            contextItems.Add("ApplicationName", ApplicationName);
            contextItems.Add("daldaTia.IgnoreInUseFile", null != ApplicationObject);
            contextItems.Add("daldaTia.Save.SaveAsOption", IWEnumFileLockOption.FileIsReadOnly);

            fileSaveCmd.Execute();
            // The sub-command's own status is copied last, so it replaces any Cancelled value that
            // FileSaveCmd_OnCancel may have written.
            CommandExecuteStatus = fileSaveCmd.CommandExecuteStatus;

            fileSaveCmd.ExecuteSucceeded -= FileSaveCmd_ExecuteSucceeded;
            fileSaveCmd.OnCancel -= FileSaveCmd_OnCancel;
            return true; // Even if execute failed, we allow to move to next file, so return true.

        }

        /// <summary>
        /// Registers "ParentControl" as the only accepted context item.
        /// </summary>
        private void InitContextItemsHelper()
        {
            _acceptedContextItems.Add("ParentControl");
        }

        /// <summary>
        /// With shouldCloseOriginalDocument false, used by SaveAsNewVersionOnConflict, conflict
        /// detection is skipped and the resolution stays None. DoNothing fails. The save-as-new
        /// choice switches to a new-document upload that does not close the original. None and the
        /// new-version choice create a virtual new version and copy the offline file over it. They
        /// then write its profile, update its footer, close the original only when resolution is
        /// None and closing was asked for, and submit the new version.
        /// </summary>
        private bool HandlePortableNewVersionUpload(IWDocument offlineDocument, IWDocument originalDocument, bool shouldCloseOriginalDocument = true)
        {
            string conflictReason;
            IEnumConflictResolution conflictResolution = IEnumConflictResolution.None;
            if (shouldCloseOriginalDocument)
            {
                conflictResolution = DetectConflict(offlineDocument, originalDocument, out conflictReason, IWEnumAttemptFileOperation.Close, true);
            }
            
            switch (conflictResolution)
            {
                case IEnumConflictResolution.DoNothing:
                    return false;

                case IEnumConflictResolution.CheckInOriginalDocVirtualToSaveLocalAsNew:
                    return HandlePortableNewDocumentUpload(offlineDocument, originalDocument, false);

                default:
                    if ((conflictResolution == IEnumConflictResolution.None) || (conflictResolution == IEnumConflictResolution.SaveLocalAsNewVersionAndCheckInOriginalDocVirtual))
                    {
                        GetVirtualNewVersion(offlineDocument);
                        // An ExecuteError status gets a warning box. A cancelled save is caught by
                        // the null ReturnWDocument test below instead.
                        if (CommandExecuteStatus == IWCommandExecuteStatus.ExecuteError)
                        {
                            iwMessageBox.Show(LocalizableResources.ERROR_OFFLINEUPLOAD, LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }

                        if (null == ReturnWDocument)
                        {
                            return false;
                        }

                        IWDocument virtualNewVersion = ReturnWDocument;
                        // The offline file overwrites whatever file the save command created at
                        // the new version's path.
                        FileUtil.FileCopy(offlineDocument.FilePath, virtualNewVersion.FilePath, true);

                        WDocProfileManager.WriteDocumentProfile(virtualNewVersion, virtualNewVersion.FilePath);
                        UpdateFooter(virtualNewVersion);

                        // When the user chose the new-version resolution, the original is not
                        // closed here.
                        if (conflictResolution != IEnumConflictResolution.SaveLocalAsNewVersionAndCheckInOriginalDocVirtual && shouldCloseOriginalDocument)
                        {
                            if (CloseOriginalDocument(originalDocument) == false)
                            {
                                // If close wdoc file, then we don't have permission to cancel checkout,
                                // remove the downloaded file and latest change will not be save to work site.
                                try
                                {
                                    // A failed delete is ignored so that the method still returns
                                    // false.
                                    File.Delete(virtualNewVersion.FilePath);
                                }
                                catch
                                {
                                }
                                return false;
                            }
                        }

                        // -1 means no new-version document came back; the copied file is then
                        // deleted.
                        if (SaveAsNewVersion(virtualNewVersion, offlineDocument) == -1)
                        {
                            FileUtil.DeleteFile(virtualNewVersion.FilePath);
                            return false;
                        }

                        // add to MRU list
                        if (offlineDocument.IsVirtual)
                        {
                            // For virtual offline documents, the offline path is taken out of the
                            // host's recent-file list. The integrated application is used when it
                            // implements IWOfficeApplication, and the patcher otherwise.
                            IWOfficeApplication wApp = IntegratedApplication as IWOfficeApplication;
                            if (null != wApp)
                            {
                                wApp.RemoveFromFileMRU(offlineDocument.FilePath, true);
                            }
                            else
                            {
                                BaseOfficeAppPatcher.RemoveFromFileMRU(ApplicationObject, offlineDocument.FilePath);
                            }
                        }

                        return true;
                    }
                    else
                    {
                        Log.Error(string.Format("failed to upload offline new version document {0} due to unhandled conflict resolution {1}", offlineDocument.ID, conflictResolution));
                        return false;
                    }
            }
        }

        /// <summary>
        /// A null or read-only document counts as closed already, and a file in use fails. After a
        /// conflict check that may prompt the user, DoNothing fails and the two save choices upload
        /// and then delete the local file. For None, a release is preferred and its result
        /// returned. Otherwise a LocalToWorkSite save runs and true is returned whatever its
        /// outcome.
        /// </summary>
        private bool CloseOriginalDocument(IWDocument wDocument)
        {
            if (null == wDocument)
            {
                return true;
            }

            // exclude read only files
            if (FileUtil.IsReadOnly(wDocument.FilePath))
            {
                return true;
            }

            // fail if document in use
            if (IsFileInUse(wDocument.FilePath))
            {
                return false;
            }

            string conflictReason;
            IEnumConflictResolution conflictResolution = DetectConflict(wDocument, null, out conflictReason, IWEnumAttemptFileOperation.Save, true);

            switch (conflictResolution)
            {
                case IEnumConflictResolution.DoNothing:
                    return false;

                case IEnumConflictResolution.SaveLocalAsNewVersionAndCheckInOriginalDocVirtual:
                    return SaveAsNewVersionOnConflict(wDocument);

                case IEnumConflictResolution.CheckInOriginalDocVirtualToSaveLocalAsNew:
                    return SaveAsNewDocumentOnConflict(wDocument);

                default:
                    if ((conflictResolution != IEnumConflictResolution.None) && (conflictResolution != IEnumConflictResolution.None))
                    {
                        Log.Error(string.Format("failed to close original document {0} due to unhandled conflict resolution {1}", wDocument.ID, conflictResolution));
                        return false;
                    }

                    // Release is tried first because it needs no save dialog; only when release is
                    // not allowed does the save below run.
                    if (CanReleaseDocument(wDocument))
                    {
                        return ReleaseDocument(wDocument);
                    }

                    // release not success, fall back to use file save command to handle
                    IWCommand fileSaveCmd = new WFileSaveCmd();
                    IWContextItems contextItems = new WContextItems();
                    contextItems.Append(ContextItems);

                    fileSaveCmd.ExecuteSucceeded += FileSaveCmd_ExecuteSucceeded;
                    fileSaveCmd.OnCancel += FileSaveCmd_OnCancel;
                    fileSaveCmd.Options = Options;
                    fileSaveCmd.Initialize(contextItems);
                    contextItems.Add("daldaTia.OriginalDocument", wDocument);
                    contextItems.Add("daldaTia.Save.SaveDisposition", IWEnumSaveDisposition.LocalToWorkSite);
                    contextItems.Add("ApplicationName", ApplicationName);
                    contextItems.Add("daldaTia.IgnoreInUseFile", null != ApplicationObject);
                    contextItems.Add("daldaTia.Save.SaveAsOption", IWEnumFileLockOption.FileIsReadOnly);

                    fileSaveCmd.Execute();
                    CommandExecuteStatus = fileSaveCmd.CommandExecuteStatus;

                    fileSaveCmd.ExecuteSucceeded -= FileSaveCmd_ExecuteSucceeded;
                    fileSaveCmd.OnCancel -= FileSaveCmd_OnCancel;
                    return true; // Even if execute failed, we allow to move to next file, so return true.
            }

        }

        /// <summary>
        /// Uploads the local file as a new document without closing any original, then deletes it
        /// locally only if the upload succeeded. Passing false keeps this path from calling
        /// CloseOriginalDocument again.
        /// </summary>
        private bool SaveAsNewDocumentOnConflict(IWDocument wDocument)
        {
            if (false == HandlePortableNewDocumentUpload(wDocument, null, false))
            {
                return false;
            }

            return HandlePortableDocumentDelete(wDocument);
        }

        /// <summary>
        /// Same as the new-document variant, but uploads a new version. Passing false skips both
        /// the conflict check and the close step, so CloseOriginalDocument is not re-entered.
        /// </summary>
        private bool SaveAsNewVersionOnConflict(IWDocument wDocument)
        {
            if (false == HandlePortableNewVersionUpload(wDocument, null, false))
            {
                return false;
            }

            return HandlePortableDocumentDelete(wDocument);
        }

        /// <summary>
        /// Asks WFileSaveCmd for a virtual new-version document with a new local path, a read-write
        /// lock and conflicts ignored. The offline document's comment is carried over when one is
        /// set. The result arrives through ReturnWDocument; callers must check both
        /// CommandExecuteStatus and ReturnWDocument afterwards.
        /// </summary>
        private void GetVirtualNewVersion(IWDocument offlineDocument)
        {
            ReturnWDocument = null;
            IWCommand fileSaveCmd = new WFileSaveCmd();
            IWContextItems contextItems = new WContextItems();
            contextItems.Append(ContextItems);

            fileSaveCmd.ExecuteSucceeded += FileSaveCmd_ExecuteSucceeded;
            fileSaveCmd.OnCancel += FileSaveCmd_OnCancel;
            fileSaveCmd.Options = Options;
            fileSaveCmd.Initialize(contextItems);
            contextItems.Add("daldaTia.OriginalDocument", offlineDocument);
            contextItems.Add("daldaTia.Save.SaveDisposition", IWEnumSaveDisposition.LocalToNewDocVersionVirtual);
            contextItems.Add("ApplicationName", ApplicationName);
            contextItems.Add("daldaTia.GetNewDocumentPath", true);
            contextItems.Add("daldaTia.Save.SaveAsOption", IWEnumFileLockOption.FileMadeReadwrite);
            contextItems.Add("daldaTia.IgnoreDocumentConflict", true);
            object comment = offlineDocument.GetAttributeValueByID(WSProfileAttributeID.CommentID);
            if (comment != null)
            {
                contextItems.Add("daldaTia.NewVersion.Comment", comment.ToString());
            }

            fileSaveCmd.Execute();

            CommandExecuteStatus = fileSaveCmd.CommandExecuteStatus;

            fileSaveCmd.ExecuteSucceeded -= FileSaveCmd_ExecuteSucceeded;
            fileSaveCmd.OnCancel -= FileSaveCmd_OnCancel;

        }

        /// <summary>
        /// Only senders of the file-save type change the status; anything else is ignored.
        /// </summary>
        private void FileSaveCmd_OnCancel(object sender, EventArgs e)
        {
            if (sender is WFileSaveCmd)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.Cancelled;
            }
        }

        /// <summary>
        /// The "daldaTia.Save.VirtualDocument" item is preferred, with "daldaTia.UpdatedDocument"
        /// as the fallback. Items that are not WDocument instances become null, which the callers
        /// treat as failure.
        /// </summary>
        private void FileSaveCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            WFileSaveCmd wSaveCmd = sender as WFileSaveCmd;

            if (wSaveCmd != null)
            {
                ReturnWDocument = wSaveCmd.ContextItems.ObjectByName("daldaTia.Save.VirtualDocument") as WDocument;
                if (null == ReturnWDocument)
                {
                    ReturnWDocument = wSaveCmd.ContextItems.ObjectByName("daldaTia.UpdatedDocument") as WDocument;
                }
            }
        }


        /// <summary>
        /// Runs WNewVersionCmd for the virtual document. The inherited selection keys are removed
        /// first so the command works on the virtual document only. Any temporary importable copy
        /// is deleted afterwards. A missing extension is taken from the offline document. Returns 0
        /// only when the success handler stored a new-version document, and -1 otherwise.
        /// </summary>
        private long SaveAsNewVersion(IWDocument virtualDoc, IWDocument offlineDocument)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.ToBeExecuted;
            ReturnWDocument = null;

            IWCommand newVerCmd = new WNewVersionCmd();

            IWContextItems contextItems = new WContextItems();
            contextItems.Append(ContextItems);

            newVerCmd.ExecuteSucceeded += NewVerCmd_ExecuteSucceeded;
            newVerCmd.ExecuteFailed += NewVerCmd_ExecuteFailed;
            newVerCmd.OnCancel += NewVerCmd_OnCancel;

            newVerCmd.IsUIVisible = IsUIVisible;
            newVerCmd.Options = Options;
            newVerCmd.Initialize(contextItems);

            contextItems.RemoveByName("daldaTia.SelectedWObject");
            contextItems.RemoveByName("daldaTia.SelectedWObjects");
            contextItems.RemoveByName("daldaTia.NewVersion.Document");
            contextItems.Add("daldaTia.Save.VirtualDocument", virtualDoc);
            contextItems.Add("daldaTia.Local.FileFullName", virtualDoc.FilePath);

            // some export formats may be locked while in use, e.g. outlook .email doc type. need workaround
            bool bValidFileNameIdentified = false;
            string sValidFileNameCopiedFrom = string.Empty;
            if (IsFileInUse(virtualDoc.FilePath))
            {
                sValidFileNameCopiedFrom = FileUtil.GetValidImportableFile(virtualDoc.FilePath, true);
                // True only when GetValidImportableFile returned a different path (ignoring case),
                // meaning a separate copy was made and must be removed afterwards.
                bValidFileNameIdentified = (0 != string.Compare(sValidFileNameCopiedFrom, virtualDoc.FilePath, true));
                contextItems.Add("daldaTia.Local.FileFullName", sValidFileNameCopiedFrom);
            }

            contextItems.Add("daldaTia.Import.DocExtion", virtualDoc.DocExtension);
            contextItems.Add("ApplicationName", ApplicationName);
            contextItems.Add("daldaTia.Save.SaveDisposition", IWEnumSaveDisposition.LocalToNewDocVersionVirtual);
            contextItems.Add("daldaTia.Save.SaveAsOption", IWEnumFileLockOption.FileIsReadOnly);
            contextItems.Add("daldaTia.OriginalDocument", offlineDocument);

            newVerCmd.Execute();
            // Copied after Execute, so it replaces the status written by the three handlers; only
            // their ReturnWDocument effect remains.
            CommandExecuteStatus = newVerCmd.CommandExecuteStatus;

            newVerCmd.ExecuteSucceeded -= NewVerCmd_ExecuteSucceeded;
            newVerCmd.ExecuteFailed -= NewVerCmd_ExecuteFailed;
            newVerCmd.OnCancel -= NewVerCmd_OnCancel;
            // Deleting only a different path keeps the virtual document's own file in place.
            if(bValidFileNameIdentified)
            {
                FileUtil.DeleteFile(sValidFileNameCopiedFrom);
            }


            if ((null != ReturnWDocument) && string.IsNullOrEmpty(ReturnWDocument.DocExtension))
            {
                ReturnWDocument.DocExtension = offlineDocument.DocExtension;
            }

            return (null != ReturnWDocument) ? 0 : -1;
        }

        private void NewVerCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.ExecuteFailed;
        }

        private void NewVerCmd_OnCancel(object sender, EventArgs e)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.Cancelled;
        }

        /// <summary>
        /// Acts only when the command produced "daldaTia.NewVersion.Document". TrimStart removes
        /// every leading dot, so ".docx" becomes "docx".
        /// </summary>
        private void NewVerCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            object newVersion = (sender as WNewVersionCmd).ContextItems.ObjectByName("daldaTia.NewVersion.Document");
            if (null != newVersion)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.ExecuteSucceeded;

                WDocument newVerDoc = newVersion as WDocument;

                if (!string.IsNullOrEmpty(newVerDoc.DocExtension))
                {
                    newVerDoc.DocExtension = newVerDoc.DocExtension.TrimStart('.');
                }

                ReturnWDocument = newVerDoc;
            }
        }

        #region Common Import
        /// <summary>
        /// Gets a virtual new-document slot through the save dialog and copies the offline file
        /// into it. It tags the copy with an "id" property taken from the original, then writes the
        /// profile, updates the footer and stamps the UTC creation and modify times. It then closes
        /// the original if asked and imports the copy. If closing fails, the copy is deleted and
        /// false is returned.
        /// </summary>
        private bool HandlePortableNewDocumentUpload(IWDocument offlineDocument, IWDocument originalDocument, bool shouldCloseOriginalDocument = true)
        {
            GetVirtualNewDocument(offlineDocument);
            if (CommandExecuteStatus == IWCommandExecuteStatus.ExecuteError)
            {
                iwMessageBox.Show(LocalizableResources.ERROR_OFFLINEUPLOAD, LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (null == ReturnWDocument)
            {
                return false;
            }

            IWDocument virtualNewDocument = ReturnWDocument;
            FileUtil.FileCopy(offlineDocument.FilePath, virtualNewDocument.FilePath, true);

            if (offlineDocument.IsVirtual)
            {
                // A virtual offline document carries its original's ID in "OriginalDocumentID"; if
                // that property is missing, no "id" is added.
                IWAdditionalProperty originalDocumentIDProperty = offlineDocument.AdditionalProperties.ItemByName("OriginalDocumentID");
                if (null != originalDocumentIDProperty)
                {
                    virtualNewDocument.AdditionalProperties.AddItem("id", originalDocumentIDProperty.Value);
                }
            }
            else
            {
                virtualNewDocument.AdditionalProperties.AddItem("id", offlineDocument.ID);
            }

            WDocProfileManager.WriteDocumentProfile(virtualNewDocument, virtualNewDocument.FilePath);
            UpdateFooter(virtualNewDocument);

            FileInfo fileInfo = new FileInfo(virtualNewDocument.FilePath);
            // Both times are read from the copied file after the profile and footer writes, so
            // they reflect the final local file.
            virtualNewDocument.SetAttributeByID(WSProfileAttributeID.DocumentLocalCreationDateID, fileInfo.CreationTimeUtc);
            virtualNewDocument.FileModifyDate = fileInfo.LastWriteTimeUtc;

            if (shouldCloseOriginalDocument && CloseOriginalDocument(originalDocument) == false)
            {
                // If close wdoc file, then we don't have permission to cancel checkout,
                // remove the downloaded file and latest change will not be save to work site.
                try
                {
                    File.Delete(virtualNewDocument.FilePath);
                }
                catch
                {
                }
                return false;
            }

            // Set again because CloseOriginalDocument may run a file save whose handler overwrites
            // ReturnWDocument. DocImportCmd_ExecuteSucceeded reads the extension and path from
            // this slot.
            ReturnWDocument = virtualNewDocument;

            // -1 means the import produced no "daldaTia.NewDocument" item.
            if (-1 == ImportDocument(virtualNewDocument))
            {
                return false;
            }

            // add to MRU list
            if (offlineDocument.IsVirtual)
            {
                IWOfficeApplication wApp = IntegratedApplication as IWOfficeApplication;
                if (null != wApp)
                {
                    wApp.RemoveFromFileMRU(offlineDocument.FilePath, true);
                }
                else
                {
                    BaseOfficeAppPatcher.RemoveFromFileMRU(ApplicationObject, offlineDocument.FilePath);
                }
            }

            return true;
        }

        /// <summary>
        /// Runs WUpdateFooterCmd on the document. Exceptions are published and swallowed so the
        /// upload can go on; the status is copied only when Execute returns.
        /// </summary>
        private void UpdateFooter(IWDocument wDoc)
        {
            try
            {
                IWCommand cmd = new WUpdateFooterCmd();
                IWContextItems contextItems = new WContextItems();
                contextItems.Append(ContextItems);
                contextItems.Add("daldaTia.SelectedWObject", wDoc);

                cmd.Initialize(contextItems);
                cmd.Options = Options;
                cmd.Execute();
                CommandExecuteStatus = cmd.CommandExecuteStatus;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.WAddinException, ex, "UpdateFooter");
            }
        }

        /// <summary>
        /// Asks WFileSaveCmd for a virtual new document, showing a save dialog with its own caption
        /// and the host's save-as types, with the type index for the offline file preselected. The
        /// inherited local file name is removed so the command uses the new path instead of the
        /// host's file. For portable workspaces, "Recent Matters" is the suggested parent. The
        /// result arrives through ReturnWDocument.
        /// </summary>
        protected void GetVirtualNewDocument(IWDocument offlineDocument)
        {
            ReturnWDocument = null;
            IWCommand fileSaveCmd = new WFileSaveCmd();
            IWContextItems contextItems = new WContextItems();
            contextItems.Append(ContextItems);

            fileSaveCmd.ExecuteSucceeded += FileSaveCmd_ExecuteSucceeded;
            fileSaveCmd.OnCancel += FileSaveCmd_OnCancel;
            fileSaveCmd.Options = Options;
            fileSaveCmd.Initialize(contextItems);
            contextItems.Add("daldaTia.OriginalDocument", offlineDocument);
            contextItems.Add("daldaTia.Save.SaveDisposition", IWEnumSaveDisposition.LocalToNewDocVirtual);
            contextItems.Add("ApplicationName", ApplicationName);
            contextItems.Add("daldaTia.GetNewDocumentPath", true);
            contextItems.Add("daldaTia.Browse.Caption", LocalizableResources.IDS_SAVE_DIALOG_TITLE);
            contextItems.RemoveByName("daldaTia.Local.FileFullName");

            if (WPortableManager.IsPortableWorkspace(offlineDocument.workspace_id))
            {
                contextItems.Add("daldaTia.SelectedParentID", "Recent Matters");
            }

            int index = 0;
            bool bExcludeDMSTypes = true;
            string[] sUniqueID = null;
            ArrayList arrFilters = BaseOfficeAppPatcher.GetDocumentSaveAsTypes(ApplicationObject, offlineDocument.FilePath, false, ref sUniqueID, ref index, ref bExcludeDMSTypes);
            contextItems.Add("daldaTia.Browse.SaveFilterTypes", arrFilters);
            contextItems.Add("daldaTia.Browse.TypesIndex", index);
            contextItems.Add("daldaTia.Save.SaveAsOption", IWEnumFileLockOption.FileMadeReadwrite);

            fileSaveCmd.Execute();

            CommandExecuteStatus = fileSaveCmd.CommandExecuteStatus;

            fileSaveCmd.ExecuteSucceeded -= FileSaveCmd_ExecuteSucceeded;
            fileSaveCmd.OnCancel -= FileSaveCmd_OnCancel;
        }


        /// <summary>
        /// Runs WDocImportCmd for the virtual document, importing from an importable copy when one
        /// is made. It supplies the extension and a description derived from the file name; the
        /// description key is removed first so an inherited value is not used when none can be
        /// derived. The result is read from the command's own context, and the temporary copy is
        /// deleted afterwards.
        /// </summary>
        protected virtual long ImportDocument(IWDocument virtualDoc)
        {
            Log.TraceEnter();
            WDocument newDoc = null;
            CommandExecuteStatus = IWCommandExecuteStatus.ToBeExecuted;

            IWCommand docImportCmd = new WDocImportCmd();
            IWContextItems contextItems = new WContextItems();
            contextItems.Append(ContextItems);
            docImportCmd.ExecuteSucceeded += DocImportCmd_ExecuteSucceeded;
            docImportCmd.ExecuteFailed += DocImportCmd_ExecuteFailed;
            docImportCmd.OnCancel += DocImportCmd_OnCancel;
            docImportCmd.IsUIVisible = IsUIVisible;
            docImportCmd.Options = Options;
            docImportCmd.Initialize(contextItems);

            contextItems.Add("daldaTia.Save.SaveDisposition", IWEnumSaveDisposition.LocalToNewDocVirtual);
            contextItems.Add("daldaTia.Save.VirtualDocument", virtualDoc);
            contextItems.Add("daldaTia.Local.FileFullName", virtualDoc.FilePath);

            // some export formats may be locked while in use, e.g. outlook .email doc type. need workaround
            bool bValidFileNameIdentified = false;
            string sValidFileNameCopiedFrom = string.Empty;
            // Unlike SaveAsNewVersion, the importable-file lookup always runs here, not only when
            // the file is in use.
            sValidFileNameCopiedFrom = FileUtil.GetValidImportableFile(virtualDoc.FilePath, false);
            bValidFileNameIdentified = (0 != string.Compare(sValidFileNameCopiedFrom, virtualDoc.FilePath, true));
            contextItems.Add("daldaTia.Local.FileFullName", sValidFileNameCopiedFrom);

            contextItems.Add("daldaTia.Import.DocExtion", virtualDoc.DocExtension);
            contextItems.RemoveByName("daldaTia.Import.DocDescription");
            string nDescription = WDocumentManager.GetDescriptionFromFileName(virtualDoc.FilePath, Options);
            if (false == string.IsNullOrEmpty(nDescription))
            {
                contextItems.Add("daldaTia.Import.DocDescription", nDescription);
            }

            contextItems.Add("daldaTia.Save.SaveAsOption", IWEnumFileLockOption.FileIsReadOnly);

            docImportCmd.Execute();
            // This copy runs after the handlers, so it replaces any status they wrote.
            CommandExecuteStatus = docImportCmd.CommandExecuteStatus;

            // The outcome is read from "daldaTia.NewDocument", not from the status, so a missing
            // document returns -1.
            newDoc = docImportCmd.ContextItems.ObjectByName("daldaTia.NewDocument") as WDocument;
            if (bValidFileNameIdentified)
            {
                FileUtil.DeleteFile(sValidFileNameCopiedFrom);
            }
         
            docImportCmd.ExecuteSucceeded -= DocImportCmd_ExecuteSucceeded;
            docImportCmd.ExecuteFailed -= DocImportCmd_ExecuteFailed;
            docImportCmd.OnCancel -= DocImportCmd_OnCancel;
            Log.TraceExit(string.Format("return : {0} : id : {1}", newDoc != null, newDoc != null ? newDoc.ID : ""));
            return (newDoc != null) ? 0 : -1;
        }

        #region ImportDocument handler
        /// <summary>
        /// The status written here is later replaced by the value copied right after
        /// docImportCmd.Execute.
        /// </summary>
        protected virtual void DocImportCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.ExecuteFailed;
        }

        /// <summary>
        /// Relies on ReturnWDocument still holding the virtual document. It lends its extension
        /// when the import left one empty, and its local path. Leading dots are stripped, so
        /// ".docx" becomes "docx". The imported document then replaces ReturnWDocument and gets its
        /// profile written at that path.
        /// </summary>
        protected virtual void DocImportCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            object opDocument = (sender as WDocImportCmd).ContextItems.ObjectByName("daldaTia.NewDocument");
            if (null != opDocument)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.ExecuteSucceeded;

                WDocument doc = opDocument as WDocument;
                if (doc != null && string.IsNullOrEmpty(doc.DocExtension))
                {
                    doc.DocExtension = ReturnWDocument.DocExtension;
                }
                // Got to remove the first "." always
                if (doc != null && false == string.IsNullOrEmpty(doc.DocExtension))
                {
                    doc.DocExtension = doc.DocExtension.TrimStart('.');
                }
                if (doc != null)
                {
                    doc.FilePath = ReturnWDocument.FilePath;
                }

                ReturnWDocument = doc;

                WDocProfileManager.WriteDocumentProfile(doc, ReturnWDocument.FilePath);

                // Fire the Support API Execute event here since it is not raised from elsewhere
                IWEnumCallbackStatusType enumStatusType = IWEnumCallbackStatusType.None;
                Fire_ExecuteSucceeded(ref enumStatusType);
            }
        }

        /// <summary>
        /// Like the failure handler, this status is replaced once ImportDocument copies the
        /// command's own status.
        /// </summary>
        protected virtual void DocImportCmd_OnCancel(object sender, EventArgs e)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.Cancelled;
        }
        #endregion
        #endregion
        #endregion
    }
}
