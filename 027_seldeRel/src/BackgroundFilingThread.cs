/*
 * Files selected mail messages into document folders held in a shared location list. It does this
 * either by sending batched server-side filing requests or by saving each message to a temporary
 * .msg file and importing it into every destination. DoWork (once its wait handle is set) and the
 * task entry points open a MAPI session and store through Initialize, then pick one filing path: a
 * single inspector message, server-side, WCS or client-side multiple items. They can then create
 * tracker tasks; DoWork and ProcessTasks finish by handing the session to UnInitialize. Outcomes
 * go to the suggestion database wrapper (task status, retry counts, request IDs) and onto the
 * messages (class, filing-folder text, status code). Entry IDs left in s_arrRevertIconEntryIDs are
 * those whose icons remain to be reverted. Callers must fill the locations and m_entryids before
 * processing, and the first location drives the store-owner lookup, the server-side decision and
 * the reported folder.
 */
namespace seldeRel
{
    using Interop.MIVONOR;
    using dalveMex;
    using dalveMexObjects;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using daldaTia.Common.Properties;
    using daldaTia.IWInterfaces;
    using daldaTia.iwCommands;
    using daldaTia.iwObjects;
    using daldaTia.Utilities;
    using daldaTia.Work.Tools;
    using evlaZa;
    using Task = System.Threading.Tasks.Task;
    using NativeMethods = daldaTia.Utilities.NativeMethods;
    using RECT = daldaTia.Utilities.NativeMethods.RECT;

    /// <summary>
    /// One instance carries every setting for a run as public properties, which callers set before
    /// DoWork, DoWork_WCS or the task methods. The private and protected fields hold the session,
    /// store, location list and caches those runs share. m_bIsThreadRunning, m_bDeleteDir and
    /// OnFilingCompleted are static, so every instance in the process shares them.
    /// </summary>
    public class BackgroundFilingThread
    {
        /// <summary>
        /// Set by CreateMAPISession and kept while non-null, because Initialize returns early once
        /// both this and m_MXDefaultStore exist. UnInitialize clears it and logs the old session
        /// off on a thread-pool task.
        /// </summary>
        private IMAPIExSession m_MXSession = null;
        /// <summary>
        /// Opened from m_storeid in Initialize. Every OpenMessage call in this class goes through
        /// it, so message-level steps need Initialize to have opened it; UnInitialize detaches it
        /// and sets it back to null.
        /// </summary>
        protected IMAPIExStore m_MXDefaultStore = null;
        /// <summary>
        /// Created lazily by ShowProgressDialog and reused for the rest of the run.
        /// ProcessMessageEx polls its IsClosed flag during a server-busy wait, and
        /// CloseProgressDialog disposes it and resets it to null so the next run builds a fresh
        /// one.
        /// </summary>
        private iwFilingProgress m_oProgressDialog = null;
        /// <summary>
        /// Loaded from disk the first time GetSearchKeyMap is called and then kept for the life of
        /// the instance, so a long run reads the file once.
        /// </summary>
        private SearchKeyMap m_oSearchKeyMap = null;

        // Constants
        public const int SERVER_BUSY_ERROR = 429;
        protected IFilingTask m_oFilingTask = null;
        /// <summary>
        /// Decided by GetStoreOwnerAndServerSideFiling from the first location only; DoWork and
        /// DoWork_WCS read it afterwards to choose the server-side branch.
        /// </summary>
        private bool m_bServerSideFiling = false;
        /// <summary>
        /// Incremented before each save in TryExtractMessage, giving names 1.msg, 2.msg and so on.
        /// It is never reset, so names do not repeat within the life of one instance.
        /// </summary>
        private int m_nUniqueMessageCounter = 0;

        // Events
        public EventHandler UpdateIconsEvent { get; set; }

        // Properties
        public bool ArchivedMailBox { get; set; }
        /// <summary>
        /// Only store types 0 and 1 allow the server-side branch in DoWork and DoWork_WCS; any
        /// other value sends a server-side-enabled location down the WCS or client-side path
        /// instead.
        /// </summary>
        public int m_storeType { get; set; } = 1;
        public IntPtr m_hwndParent { get; set; } = IntPtr.Zero;
        /// <summary>
        /// Static, so it reflects whether any instance is inside DoWork. It is set after the start
        /// wait is released and cleared after the finally block, just before s_waitStopEvent is
        /// set.
        /// </summary>
        public static bool m_bIsThreadRunning { get; private set; } = false;
        /// <summary>
        /// DoWork calls WaitOne on this handle before doing anything, so the run proceeds only once
        /// some caller sets it; the constructor creates it with false.
        /// </summary>
        public virtual IfIWorkAutoResetEvent s_waitFilingBackground { get; set; }
        /// <summary>
        /// Set by DoWork as its last step, after cleanup has been queued and m_bIsThreadRunning is
        /// false, so a caller waiting on it sees a finished run.
        /// </summary>
        public virtual IfIWorkAutoResetEvent s_waitStopEvent { get; set; }
        public string m_sStoreOwnerUserID { get; set; } = string.Empty;
        /// <summary>
        /// Holds ItemFilingInfo objects rather than strings: SubmitFilingRequest,
        /// FileMultipleItems, CopyAllEntryIds and GetEMailDescription all cast each element to
        /// ItemFilingInfo.
        /// </summary>
        public ArrayList m_entryids { get; set; }
        public string m_storeid { get; set; }
        public string m_parentFolderid { get; set; }
        protected iwovEFSWrapper m_oSuggestionDB = new iwovEFSWrapper();
        public string m_sOfflineLocations { get; set; } = "";
        /// <summary>
        /// Read from ConfigFileReader.NoOfRecordsInBatch in the constructor. SubmitFilingRequest
        /// uses it to size message batches and as the request count that forces an immediate
        /// submission.
        /// </summary>
        public int EMAIL_BATCH_FILING_NUMBER { get; set; }
        public IiClientV2 m_oClient { get; set; } = null;
        /// <summary>
        /// When true, every database step uses the single m_nRequestID. When false they use
        /// m_listRequestIDs, and several methods stop early if that list is null.
        /// </summary>
        public bool m_OfflineProcessing { get; set; } = false;
        /// <summary>
        /// Overwritten by each SubmitFilingRequests call, so after a batched run it reports only
        /// the last submission.
        /// </summary>
        public bool m_bFilingSuccess { get; set; } = false;
        public List<int> m_listRequestIDs { get; set; } = null;
        public int m_nRequestID { get; set; }
        public int m_nLastRequestID { get; set; }
        /// <summary>
        /// ErrorMessage and ErrorCode are written by logon failures, AddLocation, the import
        /// command's ExecuteFailed handler and a WCS plug-in cancel. ProcessWCSItems resets both
        /// and copies ErrorMessage into the filing result when no document comes back.
        /// </summary>
        public string ErrorMessage { get; set; } = "";
        public int ErrorCode { get; set; }
        public bool m_bWCS { get; set; } = false;
        public string CurrentUser { get; set; } = "";
        public bool SentItem { get; set; } = false;
        /// <summary>
        /// Besides hiding the dialog, a true value makes ProcessMessageEx accept a server-busy
        /// (429) answer at once instead of counting down and retrying.
        /// </summary>
        public bool m_bHideProgressDialog { get; set; } = false;
        public virtual WCSFilingRequest WCSFilingRequest { get; set; } = null;
        /// <summary>
        /// Static and set once, so the sweep of empty temporary directories in DeleteTempDir runs
        /// at most once per process, on the first call whose own Directory.Delete succeeds.
        /// </summary>
        private static bool m_bDeleteDir { get; set; } = false;
        public virtual bool FileAsPrivate { get; set; } = false;
        public bool DeleteAfterFile { get; set; } = false;
        public virtual bool PrintBeforeFile { get; set; } = false;
        public bool Approve { get; set; } = false;
        public bool Docket { get; set; } = false;
        public bool CreateTask { get; set; } = false;
        public bool Rename { get; set; } = false;
        public bool MultiDatabaseFiling { get; set; } = false;
        public bool SingleMessageFromInspector { get; set; } = false;
        public string SingleMessageEntryID { get; set; } = string.Empty;
        /// <summary>
        /// When ProcessPendingTrackerJobs is true and PendingTrackerJobs is not null, DoWork
        /// processes only these jobs. It then skips Initialize and mail filing and raises no
        /// completion notifications.
        /// </summary>
        public bool ProcessPendingTrackerJobs { get; set; } = false;
        public TrackerJobs PendingTrackerJobs { get; set; } = null;
        public bool IsExchangeOnlineMode { get; set; } = false;

        /// <summary>
        /// Entry IDs whose icons remain to be reverted. FileMultipleItems copies every entry in
        /// first and SubmitFilingRequests adds a rejected batch. Entries are removed once a message
        /// is filed, marked as error, cancelled by a plug-in or out of server-busy retries.
        /// </summary>
        public ArrayList s_arrRevertIconEntryIDs { get; set; } = new ArrayList();
        /// <summary>
        /// Receives the filed-item record of each message whose delete-after-file call returned
        /// false.
        /// </summary>
        public ArrayList s_arrMailItemsDelete { get; set; } = new ArrayList();
        /// <summary>
        /// The filed and error lists are cleared in this class only by ProcessWCSItems and
        /// CopyFilingTaskInfo.
        /// </summary>
        public ArrayList s_arrMailItemFiledList { get; private set; } = new ArrayList();
        public ArrayList s_arrMailItemErrorList { get; private set; } = new ArrayList();
        /// <summary>
        /// Marks messages as queued before filing and keeps MarkedItemsList, so RollbackHandler can
        /// revert exactly the icons that were marked when marking fails.
        /// </summary>
        private MarkAsQueuedHandler oQueuedHandler = new MarkAsQueuedHandler();
        /// <summary>
        /// Filled by AddToProcessedTrackerIDs after each tracker task is created, in lower case and
        /// without duplicates.
        /// </summary>
        public List<string> TrackerIdsToRefresh { get; set; } = new List<string>();
        /// <summary>
        /// Custom profile values. SubmitFilingRequest copies the allowed attributes into each
        /// request; the import paths pass the whole object through the context items.
        /// </summary>
        public IWEnumerableProfile Profile { get; set; }

        /// <summary>
        /// The path shown as the main destination in the filing-folder text. It is set by
        /// CopyLocations or, when still empty, taken from the first location by SetFilingLocation.
        /// </summary>
        private string m_sPrimaryLocationPath = "";
        /// <summary>
        /// Filled by CopyFilingTaskInfo with the one task being retried; FileMultipleItems uses it
        /// instead of querying the database whenever it holds any task.
        /// </summary>
        protected FilingTasks m_oCurrentFilingTasks = new FilingTasks();

        /// <summary>
        /// Static, so a handler added through any instance fires for every instance. DoWork raises
        /// it after UpdateIcons with the first location's folder, which can be null.
        /// </summary>
        public static event FilingCompletedEvent OnFilingCompleted;

        // Constructor
        public BackgroundFilingThread()
        {
            // The batch size is fixed at construction, so a changed configuration value only
            // reaches instances created afterwards.
            EMAIL_BATCH_FILING_NUMBER = ConfigFileReader.NoOfRecordsInBatch;
            s_waitFilingBackground = IWorkAutoResetEvent.CreateInstance.Invoke(false);
            s_waitStopEvent = IWorkAutoResetEvent.CreateInstance.Invoke(false);
        }

        public static BackgroundFilingThread CreateInstance()
        {
            return new BackgroundFilingThread();
        }

        public bool InitializeDB(string sDB)
        {
            return false;
        }

        // Methods
        public virtual void AddLocations(List<IWFolder> oFolders)
        {
            // Each non-null folder is wrapped and appended without the rights check AddLocation
            // applies. The existing list is kept, so call ClearLocations first to replace it.
            if (oFolders != null && 0 < oFolders.Count)
            {
                foreach (var folder in oFolders)
                {
                    if (folder != null)
                    {
                        LocationInfo oLocationInfo = new LocationInfo(folder);
                        m_listLocationInfo.Add(oLocationInfo);
                    }
                }
            }
        }

        /// <summary>
        /// The destinations shared by every filing path. Order matters: the first entry decides the
        /// store owner's database, whether server-side filing is used and which folder
        /// OnFilingCompleted receives.
        /// </summary>
        protected readonly List<LocationInfo> m_listLocationInfo = new List<LocationInfo>(10);

        /// <summary>
        /// Connects to the moniker's server, fetches the folder and reports its effective rights
        /// through accessRights. The result is true whenever the folder is found, but the folder
        /// joins the location list only with write or modify rights; a true result with read rights
        /// leaves the list unchanged.
        /// </summary>
        public virtual bool AddLocation(string sMoniker, ref WSAccessRights accessRights)
        {
            bool bRetVal = false;
            try
            {
                // When the connection cannot be made, the method returns false without touching
                // accessRights, ErrorMessage or m_oClient.
                if (FilingGlobals.SnapConnect(sMoniker, m_bWCS))
                {
                    string sErrorMsg = "";
                    IiClientV2 oClient = null;
                    oClient = FilingGlobals.GetRestClientFromObjectID(sMoniker);
                    if (oClient != null)
                    {
                        // The found client replaces m_oClient, which all later requests and
                        // tracker calls use; when no client comes back the previous value stays.
                        m_oClient = oClient;

                        // Get location path
                        IWFolder oFolder = null;
                        oClient.GetFolder(new daldaTia.iwObjects.WObject(null, sMoniker), out oFolder, ref sErrorMsg);
                        // ErrorMessage is overwritten with whatever GetFolder reported, even when
                        // the folder was found.
                        ErrorMessage = sErrorMsg;
                        if (oFolder == null)
                        {
                            Log.Debug("AddLocation: " + sErrorMsg, 0);
                        }
                        else
                        {
                            accessRights = oFolder.EffectiveRights;
                            if (oFolder.EffectiveRights == WSAccessRights.wsWriteRight || oFolder.EffectiveRights == WSAccessRights.wsModifyRight)
                            {
                                LocationInfo oLocationInfo = new LocationInfo(oFolder);
                                m_listLocationInfo.Add(oLocationInfo);
                            }
                            bRetVal = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                bRetVal = false;
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "AddLocation - 3");
            }
            return bRetVal;
        }

        public void ClearLocations()
        {
            m_listLocationInfo.Clear();
        }

        /// <summary>
        /// A null location counts as not enabled; otherwise the server settings stored for the
        /// moniker decide.
        /// </summary>
        protected static bool IsServerSideFilingEnabled(LocationInfo info)
        {
            return info != null && ServerSettings.GetServerSideFilingFlagFromObjectID(info.Moniker);
        }

        protected bool ShouldUseServerSideFiling(LocationInfo info)
        {
            // Every condition must hold: enabled for the location, not a sent item, not WCS,
            // client-side filing not forced by configuration, and no tracker task requested. An
            // archived mailbox also needs archive support enabled. Any one failing condition sends
            // the run to a client-side path.
            return IsServerSideFilingEnabled(info)
                   && !this.SentItem
                   && !this.m_bWCS
                   && !ConfigFileReader.UseClientSideFiling
                   && !this.CreateTask
                   && (!ArchivedMailBox || ServerSettings.IsServerSideFilingArchiveSupportEnabled());
        }

        [Obsolete("This method is being set to deprecated. In the future version, StartFiling method shall trigger the respective filing request instead of Start().")]
        public bool StartFiling()
        {
            return false;
        }

        /// <summary>
        /// All messages are first marked as queued, and requests are sent only if that marking
        /// succeeds. Otherwise only the icons of the messages that were marked are reverted and
        /// nothing is submitted.
        /// </summary>
        protected void DoServerSideFiling()
        {
            if (oQueuedHandler.MarkMessagesAsQueued(m_hwndParent, m_MXSession, m_entryids, m_listLocationInfo))
            {
                this.SubmitFilingRequest();
            }
            else
            {
                RollbackHandler.RevertMessageIcons(m_MXSession, oQueuedHandler.MarkedItemsList);
            }
        }

        /// <summary>
        /// Logs on to MAPI, resolves the store owner for the suggestion database and opens the
        /// store for m_storeid. When session and store already exist it returns true at once, so
        /// repeated task calls reuse the first session until UnInitialize.
        /// </summary>
        protected bool Initialize()
        {
            bool bRetVal = false;
            try
            {
                // The early return skips the store-owner lookup and the store open, so a changed
                // m_storeid has no effect until UnInitialize has cleared both fields.
                if (m_MXSession != null && m_MXDefaultStore != null)
                {
                    bRetVal = true;
                    Log.Debug("BackgroundFilingThread Session already initialized");
                    return bRetVal;
                }
                // lets create session here
                if (CreateMAPISession())
                {
                    // The owner comes from the cache for this store; when that is empty,
                    // CurrentUser is used instead for the suggestion database.
                    string sStoreOwner = StoreOwnerCache.GetUser(this.m_storeid, this.m_MXSession);
                    if (string.IsNullOrEmpty(sStoreOwner))
                    {
                        Log.Debug("BackgroundFilingThread StoreOwnerCache.GetUser is null assign from Global " + CurrentUser);
                        sStoreOwner = CurrentUser;
                    }
                    Log.Debug("BackgroundFilingThread StoreID = " + this.m_storeid);
                    Log.Debug("BackgroundFilingThread Current User " + sStoreOwner);
                    if (m_oSuggestionDB == null)
                    {
                        m_oSuggestionDB = new iwovEFSWrapper();
                    }
                    m_oSuggestionDB.Initialize(sStoreOwner, m_MXSession);

                    // Open MAPI Store
                    if (m_storeid != null)
                    {
                        // A null m_storeid skips the open and still returns true with
                        // m_MXDefaultStore null. A store that fails to open sets ErrorCode 0 and
                        // ErrorMessage MAPILogonError and returns false, with the session left for
                        // UnInitialize.
                        m_MXDefaultStore = m_MXSession.SafeOpenStore(m_storeid);
                        if (m_MXDefaultStore == null)
                        {
                            ErrorCode = 0;
                            ErrorMessage = "MAPILogonError";
                            return bRetVal;
                        }
                    }
                    bRetVal = true;
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(daldaTia.Utilities.ExceptionType.cCouldNotExecuteCmd, ex, "Initialize");
            }
            return bRetVal;
        }

        /// <summary>
        /// Main entry point of a run. It waits for s_waitFilingBackground, then either processes
        /// pending tracker jobs alone or initializes and files mail by one path, creates tracker
        /// tasks if asked and closes the dialog. UnInitialize, the running flag and s_waitStopEvent
        /// follow on every path, including exceptions.
        /// </summary>
        public void DoWork()
        {
            try
            {
                IWFolder mailLocation = null;
                bool bNotify = true;
                // WaitOne blocks this thread until a caller sets the handle; a false result skips
                // all work but still reaches the notifications, because bNotify stays true.
                if (this.s_waitFilingBackground.WaitOne())
                {
                    m_bIsThreadRunning = true;
                    // Pending tracker jobs take priority and need no MAPI session; clearing
                    // bNotify means no icon update and no completion event follow.
                    if (this.ProcessPendingTrackerJobs && this.PendingTrackerJobs != null)
                    {
                        this.ProcessTrackerJobs(PendingTrackerJobs);
                        bNotify = false;
                    }
                    else if (m_oClient != null && this.Initialize())
                    {
                        // Reaching here needs a client from AddLocation or CopyFilingTaskInfo and
                        // a successful Initialize; without them the else branch clears bNotify and
                        // only cleanup runs.
                        Log.Debug("background filing thread: working...");
                        // A configuration value of 1 forces private filing for every message in
                        // this run, whatever the caller set.
                        if (ConfigFileReader.AlwaysPrivateForEmails == 1)
                        {
                            this.FileAsPrivate = true;
                        }

                        // The first location's folder, or null when the list is empty; it is
                        // passed to OnFilingCompleted at the end.
                        mailLocation = this.GetFilingFolder();

                        // Must follow Initialize, because the store-owner lookup takes m_MXSession
                        // and the branch below reads the server-side flag set here.
                        this.GetStoreOwnerAndServerSideFiling();

                        // The branches are exclusive and checked in order: a single inspector
                        // message, server-side filing for store types 0 and 1, WCS without tracker
                        // tasks, and otherwise client-side filing of all entries.
                        if (this.SingleMessageFromInspector)
                        {
                            this.ProcessSingleItem(this.SingleMessageEntryID);
                        }
                        else if (m_bServerSideFiling && (this.m_storeType == 0 || this.m_storeType == 1))
                        {
                            this.DoServerSideFiling();
                        }
                        else if (m_bWCS && !CreateTask)
                        {
                            ProcessWCSItems();
                        }
                        else
                        {
                            ProcessMultipleItems();
                        }

                        // Tracker tasks are created after filing on every branch, including the
                        // single-message and server-side ones.
                        if (this.CreateTask)
                        {
                            ProcessTrackerJobs();
                        }

                        // Shuts whichever dialog filing or tracker processing showed, once, at the
                        // end of the run.
                        CloseProgressDialog();
                    }
                    else
                    {
                        bNotify = false;
                    }
                }
                // True unless tracker-only processing ran or the client or Initialize check
                // failed.
                if (bNotify)
                {
                    UpdateIcons();
                    OnFilingCompleted?.Invoke(this, mailLocation);
                }
            }

            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, ex.ToString());
            }
            finally
            {
                // Runs even after an exception, detaching the store and handing the session to a
                // background logoff, so the next run starts a fresh session.
                UnInitialize();
            }

            // These follow the try block, so they run on every path; a waiter on s_waitStopEvent
            // is released only after cleanup has been queued.
            m_bIsThreadRunning = false;
            this.s_waitStopEvent.Set();
            Log.Debug("Background filing thread: terminating gracefully.");
        }

        /// <summary>
        /// Returns the first location's folder, or null when the list is empty or its first entry
        /// is null.
        /// </summary>
        protected IWFolder GetFilingFolder()
        {
            IWFolder folder = null;
            if (this.m_listLocationInfo != null && 0 < this.m_listLocationInfo.Count && this.m_listLocationInfo[0] != null)
            {
                folder = this.m_listLocationInfo[0].Folder;
            }
            return folder;
        }

        /// <summary>
        /// Uses only the first location: its database feeds the store-owner lookup and its settings
        /// decide m_bServerSideFiling. With an empty list the flag keeps its previous value and the
        /// lookup gets an empty database name.
        /// </summary>
        protected void GetStoreOwnerAndServerSideFiling()
        {
            LocationInfo locInfo = null;
            if (this.m_listLocationInfo != null && 0 < this.m_listLocationInfo.Count)
            {
                locInfo = this.m_listLocationInfo[0];
            }
            string database = "";
            if (locInfo != null)
            {
                database = locInfo.Database;
                this.m_bServerSideFiling = this.ShouldUseServerSideFiling(locInfo);
            }
            this.m_sStoreOwnerUserID = StoreOwnerCache.GetStoreOwner(this.m_storeid, this.m_oClient, this.m_MXSession, database);
        }

        /// <summary>
        /// Runs the WCS variant synchronously, with no wait handle, Initialize or UnInitialize, so
        /// it works with whatever session and store fields are already set. Exceptions are logged
        /// and swallowed.
        /// </summary>
        public void DoWork_WCS()
        {
            try
            {
                if (ConfigFileReader.AlwaysPrivateForEmails == 1)
                {
                    this.FileAsPrivate = true;
                }

                GetStoreOwnerAndServerSideFiling();
                if (this.m_bServerSideFiling && (this.m_storeType == 0 || this.m_storeType == 1))
                {
                    this.DoServerSideFiling();
                }
                else
                {
                    ProcessWCSItems();
                }

            }

            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "DoWork_WCS");
            }
        }

        /// <summary>
        /// The store is detached and cleared on this thread, while logoff runs on the thread pool,
        /// so this method returns without waiting for it.
        /// </summary>
        protected void UnInitialize()
        {
            try
            {
                Log.Debug("Background filing thread: cleanup started.");
                if (m_MXDefaultStore != null)
                {
                    Log.Debug("Background filing thread: detaching default store...");
                    m_MXDefaultStore.Detach();
                    m_MXDefaultStore = null;
                    Log.Debug("Background filing thread: default store detached.");
                }

                // The session is captured before the task is queued, so a later Initialize
                // cannot change which session the task logs off.
                IMAPIExSession oSession = m_MXSession;
                m_MXSession = null;
                Task.Run(() =>
                {
                    CleanupMAPISession(oSession);
                });
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.cCouldNotExecuteCmd, e, "UnInitialize");
            }
        }

        /// <summary>
        /// A factory result of null or a failing Logon lands in the catch, which sets ErrorCode 0
        /// and ErrorMessage MAPILogonError and returns false.
        /// </summary>
        protected bool CreateMAPISession()
        {
            bool bRetVal = false;
            try
            {
                Log.Debug("BackgroundFilingThread begins mapi login");
                m_MXSession = ObjectsCreator.CreateMAPISession.Invoke();
                m_MXSession.Logon(null, null, true);
                Log.Debug("BackgroundFilingThread ends mapi login");
                bRetVal = true;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, ex.ToString());
                ErrorCode = 0;
                ErrorMessage = "MAPILogonError";
            }
            return bRetVal;
        }

        /// <summary>
        /// Static and given the session as a parameter, so the queued task never reads m_MXSession.
        /// Logoff failures are logged, not thrown, since nothing awaits the task.
        /// </summary>
        private static void CleanupMAPISession(IMAPIExSession mapiSession)
        {
            try
            {
                if (mapiSession != null)
                {
                    Log.Debug("Background filing thread: logging off MAPI session...");
                    mapiSession.Logoff();
                    mapiSession = null;
                    Log.Debug("Background filing thread: MAPI session logged off.");
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.cCouldNotExecuteCmd, e, e.ToString());
            }
        }

        //  Events
        protected void UpdateIcons()
        {
            Log.TraceEnter();

            try
            {
                EventArgs eventArgs = null;
                // Handlers get a null EventArgs. An exception from a handler is logged and does
                // not stop DoWork from raising OnFilingCompleted next.
                this.UpdateIconsEvent?.Invoke(this, eventArgs);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "UpdateIcons");
            }
            Log.TraceExit();
        }
        /// <summary>
        /// Sets the task's status to 1 in the suggestion database; a wrapper return of 0 counts as
        /// success.
        /// </summary>
        protected virtual bool MarkEMFilingTaskAsDone(IFilingTask filingTask)
        {
            return m_oSuggestionDB.UpdateEMFilingTaskStatus(filingTask, 1) == 0;
        }

        /// <summary>
        /// Writes the new document ID onto the tracker job only in tracker-task runs; with
        /// CreateTask false it returns false without calling the database.
        /// </summary>
        protected virtual bool SetDocumentIdOnTrackerJob(IFilingTask filingTask, string documentId)
        {
            return CreateTask && m_oSuggestionDB.SetDocumentIdOnTrackerJob(filingTask, documentId);
        }

        /// <summary>
        /// Marks one filing request with status 1. An ID of zero or less is first looked up from
        /// the e-mail and location values, and the ref hands the found ID back. If it is still zero
        /// or less, nothing is written and false is returned; success means the wrapper returned 0.
        /// </summary>
        protected bool UpdateFilingRequest(ref int nRequestID, string sEMail = "", string sLocation = "", bool bServerSide = false)
        {
            bool bRetVal = false;
            Hashtable htFilingRequest = new Hashtable();
            try
            {
                // EMail and Location are added here for the lookup, which is why the client-side
                // branch below checks ContainsKey: Hashtable.Add throws on a duplicate key.
                if (nRequestID <= 0)
                {
                    htFilingRequest.Add("EMail", sEMail);
                    htFilingRequest.Add("Location", sLocation);
                    nRequestID = m_oSuggestionDB.GetRequestID(htFilingRequest);
                }
                if (nRequestID <= 0)
                {
                    Log.Error("UpdateFilingRequest RequestID is invalid - " + nRequestID);
                    return bRetVal;
                }
                htFilingRequest.Add("TaskStatus", 1);
                htFilingRequest.Add("RequestID", nRequestID);
                htFilingRequest.Add("SentItem", SentItem ? 1 : 0);

                // Server-side updates carry only the ID and flags; client-side updates also carry
                // the e-mail and location, whether or not the lookup used them.
                if (bServerSide)
                {
                    htFilingRequest.Add("ServerSide", 1);
                }
                else
                {
                    htFilingRequest.Add("ServerSide", 0);
                    if (!htFilingRequest.ContainsKey("EMail"))
                    {
                        htFilingRequest.Add("EMail", sEMail);
                    }
                    if (!htFilingRequest.ContainsKey("Location"))
                    {
                        htFilingRequest.Add("Location", sLocation);
                    }
                }

                bRetVal = m_oSuggestionDB.UpdateFilingStatus(htFilingRequest) == 0;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "EMailFiling.UpdateFilingRequest");
            }
            return bRetVal;
        }

        /// <summary>
        /// The single-argument overload treats the IDs as server-side.
        /// </summary>
        protected virtual bool UpdateFilingRequest(ref List<int> listProcessedIDs)
        {
            return UpdateFilingRequest(ref listProcessedIDs, true);
        }

        /// <summary>
        /// Marks every ID in the list with status 1 in one update, tagged server-side or
        /// client-side and with the SentItem flag. A null list returns false silently; an empty
        /// list logs an error first.
        /// </summary>
        protected virtual bool UpdateFilingRequest(ref List<int> listProcessedIDs, bool bServerSide)
        {
            bool bRetVal = false;
            Hashtable htFilingRequest = new Hashtable();
            try
            {
                if (listProcessedIDs == null)
                {
                    return bRetVal;
                }
                if (listProcessedIDs.Count <= 0)
                {
                    Log.Error("UpdateFilingRequest listRequestIDs is null");
                    return bRetVal;
                }

                htFilingRequest.Add("TaskStatus", 1);
                htFilingRequest.Add("ProcessedIDs", listProcessedIDs);
                htFilingRequest.Add("ServerSide", bServerSide ? 1 : 0);
                htFilingRequest.Add("SentItem", SentItem ? 1 : 0);

                bRetVal = m_oSuggestionDB.UpdateFilingStatus(htFilingRequest) == 0;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "EMailFiling.UpdateFilingRequest");
            }
            return bRetVal;
        }

        /// <summary>
        /// Sends the IDs to the same status update under a RetryCountIDs key instead of a status. A
        /// null list throws inside the try and is logged, returning false.
        /// </summary>
        protected bool UpdateRetryCount(ref List<int> listRetryCountIDs, bool bServerSide = true)
        {
            bool bRetVal = false;
            Hashtable htRetryCount = new Hashtable();
            try
            {
                if (listRetryCountIDs.Count <= 0)
                {
                    Log.Error("UpdateRetryCount listRetryCountIDs is empty");
                    return bRetVal;
                }

                htRetryCount.Add("RetryCountIDs", listRetryCountIDs);
                htRetryCount.Add("ServerSide", bServerSide ? 1 : 0);
                htRetryCount.Add("SentItem", SentItem ? 1 : 0);

                bRetVal = m_oSuggestionDB.UpdateFilingStatus(htRetryCount) == 0;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "EMailFiling.UpdateRetryCount");
            }
            return bRetVal;
        }

        /// <summary>
        /// Allow-list of profile attribute IDs that CopyCustomProfile may copy onto a request's
        /// document profile; any ID not listed returns false and is skipped.
        /// </summary>
        private static bool IsCopyableAttribute(WSProfileAttributeID field_ID)
        {
            switch (field_ID)
            {
                case WSProfileAttributeID.wsDescriptionId:  // Won't allow nulls
                case WSProfileAttributeID.wsDocTypeId:  // Won't allow nulls

                case WSProfileAttributeID.wsDocNumId:
                case WSProfileAttributeID.wsVersionNumId:

                case WSProfileAttributeID.wsCreateDateId:
                case WSProfileAttributeID.wsEditDateId:

                case WSProfileAttributeID.wsOriginId:   // Won't allow nulls

                case WSProfileAttributeID.wsComponentClassId:
                case WSProfileAttributeID.wsComponentGroupId:
                case WSProfileAttributeID.wsGroupOrderId:

                case WSProfileAttributeID.wsAuthorId:
                case WSProfileAttributeID.wsAuthorNameId:
                case WSProfileAttributeID.wsTypistId:
                case WSProfileAttributeID.wsTypistNameId:

                case WSProfileAttributeID.wsClient:
                case WSProfileAttributeID.wsClientName:
                case WSProfileAttributeID.wsMatter:
                case WSProfileAttributeID.wsMatterName:

                case WSProfileAttributeID.wsContainer:
                case WSProfileAttributeID.wsPrimaryObjectDbNumber:
                case WSProfileAttributeID.wsPrimaryObjectId:
                case WSProfileAttributeID.wsVisible:
                case WSProfileAttributeID.wsDraftObjectId:
                case WSProfileAttributeID.wsOriginalObjectId:
                case WSProfileAttributeID.wsOwnerId:
                    return true;

                // Filing date and security sit in their own group but are accepted in the same
                // way.
                case WSProfileAttributeID.wsFilingDateId:
                case WSProfileAttributeID.wsSecurityId:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Copies allowed attributes from the custom profile onto the target document. Entries
        /// whose key is not a WSProfileAttributeID, whose value is null or whose ID is not
        /// allow-listed are skipped; a null profile or target copies nothing.
        /// </summary>
        protected void CopyCustomProfile(IWDocument target, IWEnumerableProfile profile)
        {
            if (profile != null && target != null)
            {
                foreach (DictionaryEntry item in profile)
                {
                    WSProfileAttributeID attributeID;
                    object key = item.Key;
                    if (key is WSProfileAttributeID)
                    {
                        attributeID = (WSProfileAttributeID)key;

                        // Only copy attributes that are "either all or most" the known filing client attributes.
                        // This is to avoid copying things that may have screwy values/attribute IDs that
                        // the DM does not recognize.
                        if (item.Value != null && IsCopyableAttribute(attributeID))
                        {
                            target.SetAttributeByID(attributeID, item.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds server-side filing requests, one per message and location, and sends them in
        /// batches of about EMAIL_BATCH_FILING_NUMBER requests. A successful submission marks its
        /// request ID as filed; a failed one collects the ID for a retry-count increase, and all
        /// collected IDs go to UpdateRetryCount at the end.
        /// </summary>
        protected void SubmitFilingRequest()
        {
            Log.TraceEnter();

            List<int> listProcessedIDs = new List<int>(10);
            try
            {
                if (m_oClient != null)
                {
                    // filingLocations is the shared list itself. successfulLocations is the
                    // separate list handed to SubmitFilingRequests, which clears it after each
                    // call.
                    List<LocationInfo> filingLocations = m_listLocationInfo;
                    IWObjects requestObjects = new WObjects();
                    var currentBatchEntries = new List<string>();
                    var successfulLocations = new List<LocationInfo>();

                    // A request counts as multi-location when there is more than one destination
                    // or MultiDatabaseFiling is already set.
                    bool isMultiSelect = (1 < filingLocations.Count || MultiDatabaseFiling);
                    var filingLocationCount = filingLocations.Count;
                    var filingBatchSize = 0;

                    // filingBatchSize is messages per batch. With a batch number of 10 and 3
                    // locations it is 10 / 3 = 3, so a batch yields 9 requests; with 10 or more
                    // locations each batch holds one message.
                    if (filingLocationCount >= this.EMAIL_BATCH_FILING_NUMBER)
                    {
                        filingBatchSize = 1;
                    }
                    else
                    {
                        filingBatchSize = EMAIL_BATCH_FILING_NUMBER / filingLocationCount;
                    }

                    int index = 0;
                    int counter = 0;
                    // remainingEntriesCount lets the last, shorter batch close. With 7 messages
                    // and a batch size of 3 the batches are 3, 3 and 1, because after two batches
                    // 1 remains and counter reaches 1.
                    int remainingEntriesCount = m_entryids.Count;
                    ArrayList batchEntryIds = new ArrayList();


                    foreach (ItemFilingInfo itemFilingInfo in m_entryids)
                    {
                        batchEntryIds.Add(itemFilingInfo);

                        counter++;
                        // A batch closes when it reaches filingBatchSize or holds every message
                        // still left.
                        if (counter == filingBatchSize || counter == remainingEntriesCount)
                        {
                            foreach (ItemFilingInfo itemFiling in batchEntryIds)
                            {
                                // In offline runs a missing search key is read from the message in
                                // the store before the request is built.
                                if (m_OfflineProcessing && String.IsNullOrEmpty(itemFiling.m_strSearchKey))
                                {
                                    itemFiling.m_strSearchKey = GetSearchKey(itemFiling.m_strEntryid);
                                }

                                // Only single-location runs check each message for the queued
                                // message class.
                                if (!isMultiSelect)
                                {
                                    SetMultiFilingFlag(itemFiling.m_strEntryid);
                                    isMultiSelect = false;
                                }

                                foreach (LocationInfo locInfo in filingLocations)
                                {
                                    // A fresh request object per message and location, so one
                                    // message filed to three locations produces three requests.
                                    IWEMFilingRequest requestObject = new WEMFilingRequest();

                                    //  Filing Profile
                                    IWEmailFilingProfile filingProfile = requestObject.EmailFilingProfile;
                                    filingProfile.MailboxID = this.m_storeid;
                                    filingProfile.FolderID = this.m_parentFolderid;
                                    requestObject.DocProfile.Database = locInfo.Folder.Database;
                                    filingProfile.ProjectID = ObjectIDFromMoniker(locInfo.Moniker);
                                    // Options and SharedAccess are the only codes here that depend
                                    // on the run, following DeleteAfterFile and FileAsPrivate.
                                    filingProfile.Options = DeleteAfterFile ? 2 : 1;
                                    filingProfile.Type = 1;
                                    filingProfile.SharedAccess = FileAsPrivate ? 1 : 0;
                                    filingProfile.Status = -1;
                                    filingProfile.SubmitDate = System.DateTime.Now;

                                    // Custom Profile
                                    if (this.Profile != null)
                                    {
                                        CopyCustomProfile(requestObject.DocProfile, this.Profile);
                                    }

                                    //  Other properties
                                    string sOperator = System.Text.RegularExpressions.Regex.Replace(this.m_oClient.UserID, @".*\\(.*)", "$1");
                                    if (string.IsNullOrEmpty(m_sStoreOwnerUserID))
                                    {
                                        filingProfile.User = sOperator;
                                    }
                                    else
                                    {
                                        filingProfile.User = m_sStoreOwnerUserID;
                                    }

                                    requestObject.OtherProperties.AddItem("PR_OPERATOR=" + sOperator);
                                    Log.Debug("BackgroundFilingThread.SubmitFilingRequest--Author: " + filingProfile.User + " Operator: " + sOperator +
                                        "Store: " + m_sStoreOwnerUserID);

                                    string entryID = itemFiling.m_strEntryid;
                                    string searchKey = string.Empty;

                                    if (itemFiling.m_strSearchKey != null)
                                    {
                                        searchKey = itemFiling.m_strSearchKey;
                                    }

                                    // A key that is null, empty or only whitespace is left out of
                                    // the request.
                                    if (!String.IsNullOrEmpty(searchKey.Trim()))
                                    {
                                        requestObject.OtherProperties.AddItem("email-searchkey=" + searchKey);
                                    }

                                    if (isMultiSelect)
                                    {
                                        requestObject.OtherProperties.AddItem("multi-location-request=true");
                                    }

                                    if (Docket)
                                    {
                                        requestObject.OtherProperties.AddItem("PR_CUSTOM25=true");
                                    }

                                    filingProfile.MessageID = entryID;
                                    requestObjects.AddItem(requestObject);
                                    // Entries and locations are kept without duplicates because
                                    // the loops visit each message once per location.
                                    if (!currentBatchEntries.Contains(entryID))
                                    {
                                        currentBatchEntries.Add(entryID);
                                    }
                                    if (!successfulLocations.Contains(locInfo))
                                    {
                                        successfulLocations.Add(locInfo);
                                    }
                                    //  This is internally batched
                                    if (EMAIL_BATCH_FILING_NUMBER == requestObjects.Count)
                                    {
                                        // The request count can reach the batch number before the
                                        // batch closes. With 12 locations and a batch number of
                                        // 10, the first 10 requests are sent here and the other 2
                                        // by the flush after the batch.
                                        int nRequestID = 0;
                                        if (!m_OfflineProcessing)
                                        {
                                            // Each submission takes the next request ID via index.
                                            // When the list is shorter, nRequestID stays 0 and
                                            // UpdateFilingRequest looks the ID up from the e-mail
                                            // and location; offline runs always use m_nRequestID.
                                            if (m_listRequestIDs != null && index < m_listRequestIDs.Count)
                                            {
                                                nRequestID = m_listRequestIDs[index];
                                            }
                                        }
                                        else
                                        {
                                            nRequestID = m_nRequestID;
                                        }

                                        // SubmitFilingRequests clears all three lists in its
                                        // finally block whatever the outcome, so the next requests
                                        // start a new submission.
                                        m_bFilingSuccess = SubmitFilingRequests(ref requestObjects
                                            , ref successfulLocations
                                            , ref currentBatchEntries);

                                        // Success marks the request as filed server-side, using
                                        // the last message and location seen. Failure records the
                                        // ID once in listProcessedIDs, which in this method
                                        // collects IDs whose retry count should rise.
                                        if (m_bFilingSuccess)
                                        {
                                            UpdateFilingRequest(ref nRequestID, entryID, locInfo.Moniker, true);
                                        }
                                        else if (!listProcessedIDs.Contains(nRequestID))
                                        {
                                            listProcessedIDs.Add(nRequestID);
                                        }
                                        index++;

                                    }

                                }// location for-each loop ends


                            }// entryid for-each loop ends

                            // Flushes what is left of the batch; right after an inner flush with
                            // nothing added since, the cleared lists skip this submission.
                            if (successfulLocations.Count > 0 && currentBatchEntries.Count > 0)
                            {
                                int nRequestID = 0;
                                if (!m_OfflineProcessing)
                                {
                                    if (m_listRequestIDs != null && index < m_listRequestIDs.Count)
                                    {
                                        nRequestID = m_listRequestIDs[index];
                                    }
                                }
                                else
                                {
                                    nRequestID = m_nRequestID;
                                }
                                m_bFilingSuccess = SubmitFilingRequests(ref requestObjects, ref successfulLocations, ref currentBatchEntries);

                                if (m_bFilingSuccess)
                                {
                                    // The outer entry and its folder ID are passed as the e-mail
                                    // and location; they only matter when nRequestID is 0 and a
                                    // lookup is needed.
                                    UpdateFilingRequest(ref nRequestID, itemFilingInfo.m_strEntryid, itemFilingInfo.m_sFolderID, true);
                                }
                                else if (!listProcessedIDs.Contains(nRequestID))
                                {
                                    listProcessedIDs.Add(nRequestID);
                                }
                                index++;
                            }

                            // Resetting the buffer and counter and reducing remainingEntriesCount
                            // prepares the next batch: after a batch of 3 out of 7, 4 remain.
                            batchEntryIds.Clear();
                            remainingEntriesCount = remainingEntriesCount - counter;
                            counter = 0;
                        }
                    }// for loop ends
                }

                // Runs once after all batches. With no failed submissions the list is empty, so
                // UpdateRetryCount only logs an error and changes nothing.
                UpdateRetryCount(ref listProcessedIDs);
            }

            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, ex.ToString());
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Returns the text after the first '!' of the moniker: a!b!c gives b!c. A moniker without
        /// '!', one starting with '!', or a null moniker, which throws inside the try, gives an
        /// empty string.
        /// </summary>
        internal static string ObjectIDFromMoniker(string sMoniker)
        {
            var sObjectID = string.Empty;
            try
            {
                var index = sMoniker.IndexOf('!');
                if (0 < index)
                {
                    sObjectID = sMoniker.Substring(index + 1);
                }
            }
            catch (Exception)
            {
                // Protect against input that does not have the correct format.
            }

            return sObjectID;
        }
        /// <summary>
        /// Opens the message by entry ID in the default store, returns its search key and detaches
        /// it. An empty string comes back when there is no store, no ID, no message or an
        /// exception.
        /// </summary>
        protected string GetSearchKey(string sEntryID)
        {
            string sSearchKey = "";
            MAPIExMessage oMessage = null;

            Log.TraceEnter();

            try
            {
                if (m_MXDefaultStore != null && !String.IsNullOrEmpty(sEntryID))
                {
                    oMessage = m_MXDefaultStore.OpenMessage(sEntryID);
                }
                if (oMessage != null)
                {
                    sSearchKey = oMessage.SearchKey;
                    oMessage.Detach();
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "GetSearchKey");
            }

            Log.TraceExit();
            return sSearchKey;
        }

        /// <summary>
        /// Sends the collected requests in one call and reacts to the HTTP status; nothing is sent
        /// unless there is a client and all three lists are non-empty. On 200 each message gets
        /// filing suggestions recorded; on any other status the batch's entry IDs join the revert
        /// list. The finally block clears all three lists in every case, which the batching in
        /// SubmitFilingRequest relies on.
        /// </summary>
        protected bool SubmitFilingRequests(ref IWObjects requestObjects, ref List<LocationInfo> filingLocations, ref List<String> entryIdsInCurrentBatch)
        {
            bool bRetVal = false;

            try
            {
                if (m_oClient != null)
                {
                    if (requestObjects != null && requestObjects.Count > 0 
                        && filingLocations != null && filingLocations.Count > 0
                        && entryIdsInCurrentBatch != null && entryIdsInCurrentBatch.Count > 0)
                    {
                        string sBatchRequestID = string.Empty;
                        // The whole batch goes to the database of the first location in the list,
                        // even when the batch spans several locations.
                        var locInfo = filingLocations[0];
                        string database = "";
                        if (locInfo != null)
                        {
                            database = locInfo.Database;
                        }

                        m_oClient.EmailFilingRequest(requestObjects, database, ref sBatchRequestID);
                        if (200 != m_oClient.LastHttpStatusCode)
                        {
                             if (WOptionsSettings.Accessibility.Enhanced)
                             {
                                 MiscUtility.SendToastNofication(LocalizableResources.IDS_ERROR_FILING_TITLE, string.Format(LocalizableResources.IDS_ERROR_FILING_MESSAGE, requestObjects.Count), true);
                             }

                            // Every entry of the rejected batch is added to
                            // s_arrRevertIconEntryIDs.
                            foreach (var entryId in entryIdsInCurrentBatch)
                            {
                                s_arrRevertIconEntryIDs.Add(entryId);
                            }
                        }
                        else
                        {
                            bRetVal = true;
                                if (WOptionsSettings.Accessibility.Enhanced)
                                {

                                    MiscUtility.SendToastNofication(LocalizableResources.IDS_FilingStartToastTitle, string.Format(LocalizableResources.IDS_SERVER_FILING_REQUEST_MESSAGE, requestObjects.Count), true);
                                }
                            foreach (string strEntryId in entryIdsInCurrentBatch)
                            {
                                MAPIExMessage mxMessage = null;
                                // For an inspector message, SingleMessageEntryID is opened for
                                // each entry and that object is not detached here; other messages
                                // are detached after their suggestions are recorded.
                                if (SingleMessageFromInspector)
                                {
                                    mxMessage = m_MXDefaultStore.OpenMessage(SingleMessageEntryID);
                                }
                                else
                                {
                                    mxMessage = m_MXDefaultStore.OpenMessage(strEntryId);
                                }

                                if (mxMessage != null)
                                {
                                    AddToFilingSuggestionsUsingMapi(filingLocations, mxMessage, FileAsPrivate);
                                    if (!SingleMessageFromInspector)
                                    {
                                        mxMessage.Detach();
                                    }
                                }
                            }
                        }

                    }
                } // client is null end
            }

            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cUndeterminedError, ex, "BackgroundFilingThread.SubmitFilingRequests");
            }

            finally
            {
                // The caller's lists are emptied in place after success, failure and exception
                // alike.
                if (requestObjects != null)
                {
                    requestObjects.Clear();
                }

                if (filingLocations != null)
                {
                    filingLocations.Clear();
                }

                if (entryIdsInCurrentBatch != null)
                {
                    entryIdsInCurrentBatch.Clear();
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Without a filed-item record, SetFilingLocation writes the new text straight to the
        /// message's FilingFolder.
        /// </summary>
        protected virtual void SetFilingLocation(MAPIExMessage mxMessage, List<LocationInfo> filingLocations)
        {
            SetFilingLocation(mxMessage, filingLocations, null);
        }

        [Obsolete("BackgroundFilingThread:GetFilingLocationPrefix is being set to deprecated. Please use GetFilingLocationPrefix(string sPath) in the future versions.")]
        protected string GetFilingLocationPrefix()
        {
            return GetFilingLocationPrefix("");
        }

        /// <summary>
        /// Returns two backslashes to put before a filing-folder path, or nothing when the prefix
        /// setting is off or the path already starts with two backslashes. An empty path, as from
        /// the parameterless overload, gets the prefix whenever the setting is on.
        /// </summary>
        protected string GetFilingLocationPrefix(string sPath)
        {
            if (!ConfigFileReader.UseFilingLocationPrefix || (!string.IsNullOrEmpty(sPath) && sPath.StartsWith("\\\\")))
            {
                return "";
            }
            else
            {
               return "\\\\";
            }
        }

        /// <summary>
        /// Builds the filing-folder text: the primary path or the existing text, followed by '
        /// (+N)' counting the other locations. An existing count suffix is parsed and added to. The
        /// text goes into itemFiled when one is given, otherwise onto the message.
        /// </summary>
        protected virtual void SetFilingLocation(MAPIExMessage mxMessage, List<LocationInfo> filingLocations, ItemFiledInfo itemFiled)
        {
            int nOtherCount = -1;
            string sFilingFolder = mxMessage.FilingFolder;
            if (!string.IsNullOrEmpty(sFilingFolder))
            {
                int open = sFilingFolder.LastIndexOf('(');
                int close = sFilingFolder.LastIndexOf(')');
                if (-1 != open && -1 != close && close > open)
                {
                    try
                    {
                        // Skips the '(' and '+' to parse the count: for 'Docs (+2)' the slice is
                        // '2', the count becomes 2 and the folder text becomes 'Docs'. Text in
                        // parentheses that is not a number leaves the count at -1 and the text
                        // unchanged.
                        if (int.TryParse(sFilingFolder.Substring(open + 2, close - open - 2), out nOtherCount))
                        {
                            sFilingFolder = sFilingFolder.Substring(0, open).TrimEnd();
                        }
                        else
                        {
                            nOtherCount = -1;
                        }
                    }
                    catch (Exception)
                    {
                        // probably not parsable
                    }
                }
            }

            string sNewFilingFolder = string.Empty;
            // With no existing text the primary path is used, taken from the first location if
            // none was set. With 3 locations and path P the result is 'P (+2)', the primary
            // counting as the first.
            if (string.IsNullOrEmpty(sFilingFolder))
            {
                if (string.IsNullOrEmpty(m_sPrimaryLocationPath) && filingLocations.Count > 0)
                {
                    m_sPrimaryLocationPath = filingLocations[0].FolderPath;
                }
                var sPrimaryPath = m_sPrimaryLocationPath ?? "";
                if (1 < filingLocations.Count)
                {
                    sNewFilingFolder = string.Format(GetFilingLocationPrefix() + "{0} (+{1})", sPrimaryPath, filingLocations.Count - 1);
                }
                else
                {
                    sNewFilingFolder = GetFilingLocationPrefix() + $"{sPrimaryPath}";
                }
            }
            else if (-1 == nOtherCount)
            {
                // Existing text without a count gains every new location: 'Docs' filed to 2
                // locations becomes 'Docs (+2)'.
                sNewFilingFolder = string.Format(GetFilingLocationPrefix(sFilingFolder) + "{0} (+{1})", sFilingFolder, filingLocations.Count);
            }
            else if (0 < nOtherCount)
            {
                // An existing count is added to: 'Docs (+2)' filed to 3 more locations becomes
                // 'Docs (+5)'.
                var newCount = nOtherCount + filingLocations.Count;
                sNewFilingFolder = string.Format(GetFilingLocationPrefix(sFilingFolder) + "{0} (+{1})", sFilingFolder, newCount);
            }

            if (itemFiled != null)
            {
                itemFiled.m_filingfolder = sNewFilingFolder;
            }
            else
            {
                mxMessage.FilingFolder = sNewFilingFolder;
            }
        }

        /// <summary>
        /// Files one message, opened by entry ID, through the import command to every location,
        /// then marks it filed when all imports succeeded and as error otherwise. Task status,
        /// tracker document IDs and processed request IDs are updated per location. The finally
        /// block runs after the early returns too: it marks the processed IDs client-side unless
        /// CreateTask is set, and removes the temporary .msg file and directory.
        /// </summary>
        protected void ProcessSingleItem(string strEntrID)
        {
            Log.TraceEnter();

            string strMsgFile = "";
            string strLocalDir = "";
            MAPIExMessage oMessage = null;
            int nUserFileName = 0;
            List<int> listProcessedIDs = null;
            try
            {
                IWCommand oImportCmd = ObjectsCreator.CreateImportCmd.Invoke();
                IWContextItems oContextItems = ObjectsCreator.CreateWContextItems.Invoke();
                oImportCmd.Initialize(oContextItems);
                // Online runs need m_listRequestIDs. Without it the method returns before any
                // work, and in the finally block the null list makes UpdateFilingRequest return
                // false.
                if (!m_OfflineProcessing && m_listRequestIDs != null)
                {
                    listProcessedIDs = new List<int>(m_listRequestIDs.Count);
                }
                else if (m_OfflineProcessing)
                {
                    listProcessedIDs = new List<int>(1);
                }
                else
                {
                    return;
                }

                List<LocationInfo> filingLocations = m_listLocationInfo;
                List<LocationInfo> successfulFilingLocations = new List<LocationInfo>();

                ItemFiledInfo itemFiledInfo = null;
                FilingTasks allFilingTasks = null;
                // All tasks for the run are loaded once, so each location can find its own task by
                // entry ID and moniker.
                if (!m_OfflineProcessing)
                {
                    allFilingTasks = m_oSuggestionDB.GetAllFilingTasks(m_listRequestIDs);
                }
                else
                {
                    allFilingTasks = m_oSuggestionDB.GetAllFilingTasks(new List<int> { m_nRequestID });
                }

                oImportCmd.ExecuteFailed += Importcmd_ExecuteFailed;

                if (!string.IsNullOrEmpty(strEntrID))
                {
                    oMessage = m_MXDefaultStore.OpenMessage(strEntrID);
                }
                // A message that cannot be opened raises the retry count of every task for that
                // entry and is not filed.
                if (oMessage == null)
                {
                    FilingTasks failedMessage = allFilingTasks.FindAll(strEntrID);
                    IncrementEMTaskRetryCount(failedMessage);
                    Log.Error("Unable to find a message using id : " + strEntrID);
                }
                else
                {
                    // Whether the message is marked queued first depends on IsExchangeOnlineMode.
                    if (MarkAsQueuedHandler.ShouldMarkAsQueuedBeforeFiling(IsExchangeOnlineMode))
                    {
                        oQueuedHandler.MarkMessageAsQueued(oMessage, m_listLocationInfo);
                    }
                    try
                    {
                        // Each call gets its own GUID-named directory under the local application
                        // data temp folder, so files of separate runs do not collide.
                        strLocalDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + CONSTANTS.LOCAL_EMMTEMP + Guid.NewGuid().ToString();
                        Directory.CreateDirectory(strLocalDir);
                        string strMethod;
                        // The post-increment makes the file name 0.msg.
                        strMethod = Convert.ToString(nUserFileName++);
                        strMsgFile = strLocalDir + @"\" + strMethod + ".msg";
                        Log.Debug("saving file begins................");
                        oMessage.SaveAs(strMsgFile);
                        Log.Debug("file saved: " + strMsgFile);
                        // The saved file, not the store message, is rewritten with its original
                        // class and icon, and without Bcc when configured, before import.
                        UpdateMessageClassAndRemoveBcc(strMsgFile, oMessage);
                        oContextItems.Clear();
                        oContextItems.Add("daldaTia.Import.FileName", strMsgFile);
                        bool fileAsPrivate = FileAsPrivate;
                        // When sensitivity is enforced, any non-zero sensitivity on the message
                        // forces private filing even if FileAsPrivate is false.
                        if (ConfigFileReader.EnforceOutlookSensitivity && oMessage.Sensitivity != 0)
                        {
                            fileAsPrivate = true;
                        }
                        PrepareDocumentProfile(oMessage, oContextItems, fileAsPrivate, GetEMailDescription());
                        if (Profile != null)
                        {
                            oContextItems.Add("daldaTia.Import.CustomProfile", Profile);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed save or preparation raises the task retry counts, marks the
                        // message as error and drops its entry from the revert list. It then
                        // returns, and the finally block still updates requests, detaches the
                        // message and deletes temporary files.
                        WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "ProcessItem-MessageSaveAs");
                        FilingTasks failedMessage = allFilingTasks.FindAll(strEntrID);
                        IncrementEMTaskRetryCount(failedMessage);
                        MarkAsErrorHandler.MarkMessageAsError(oMessage, m_listLocationInfo);
                        s_arrRevertIconEntryIDs.Remove(oMessage.EntryId);
                        return;
                    }

                    // One record gathers the filing details across all locations; when several
                    // imports succeed it holds the last document ID.
                    itemFiledInfo = new ItemFiledInfo();
                    foreach (LocationInfo locInfo in filingLocations)
                    {
                        // Each location reuses the same command and context items; only the
                        // destination entry is added before Execute.
                        oContextItems.Add("DestinationObject", locInfo.Folder);
                        IFilingTask filingTask = allFilingTasks.Find(strEntrID, locInfo.Moniker);
                        Log.Debug("begin import command");
                        oImportCmd.Execute();
                        Log.Debug("end import command");
                        // Success is judged by the ImportedDocument entry left in the context
                        // items, not by Execute itself. Failures reported through ExecuteFailed
                        // land in ErrorCode and ErrorMessage.
                        object oImportedDocument = oContextItems.ObjectByName("ImportedDocument");
                        if (oImportedDocument != null)
                        {
                            IWDocument oDocument = (IWDocument)oImportedDocument;
                            if (oDocument != null)
                            {
                                if (WOptionsSettings.Accessibility.Enhanced)
                                {
                                    MiscUtility.SendToastNofication(LocalizableResources.IDS_FileCompleteToastTitle, string.Format(LocalizableResources.IDS_FileCompleteToastMessage, 1), true);
                                }
                                itemFiledInfo.m_docid = oDocument.ID;
                                if (!successfulFilingLocations.Contains(locInfo))
                                {
                                    successfulFilingLocations.Add(locInfo);
                                }

                                // A location without a matching task still counts as successful
                                // for the message but updates nothing in the database.
                                if (filingTask != null)
                                {
                                    MarkEMFilingTaskAsDone(filingTask);
                                    SetDocumentIdOnTrackerJob(filingTask, oDocument.ID);
                                    AddToProcessedRequestIDs(filingTask.RequestID, ref listProcessedIDs);
                                }

                                if (PrintBeforeFile)
                                {
                                    ReportPrintHistory(oDocument);
                                }
                            }
                        }
                        else if (filingTask != null)
                        {
                            // A failed import raises the retry count of this location's task; with
                            // no task, only the optional toast is shown.
                            IncrementEMTaskRetryCount(filingTask);
                            if (WOptionsSettings.Accessibility.Enhanced)
                            {
                                MiscUtility.SendToastNofication(LocalizableResources.IDS_ERROR_FILING_TITLE, LocalizableResources.IDS_ERROR_FILING_MESSAGE1, true);
                            }
                        }
                        else
                        {
                            if (WOptionsSettings.Accessibility.Enhanced)
                            {
                                MiscUtility.SendToastNofication(LocalizableResources.IDS_ERROR_FILING_TITLE, LocalizableResources.IDS_ERROR_FILING_MESSAGE1, true);
                            }
                        }
                    }// foreach (LocationInfo locInfo in filingLocations) ends

                    // Suggestions are recorded for the locations that worked even when others
                    // failed, except in WCS runs.
                    if (!m_bWCS && successfulFilingLocations.Count > 0)
                    {
                        AddToFilingSuggestionsUsingMapi(successfulFilingLocations, oMessage, FileAsPrivate);
                    }
                    // The message counts as filed only when every location succeeded: with 3
                    // locations and 2 successes it is marked as error instead.
                    if (successfulFilingLocations.Count == filingLocations.Count)
                    {
                        // Folder text and class go into itemFiledInfo rather than onto the
                        // message, and that record is then passed to MarkMessageAsFiled.
                        SetFilingLocation(oMessage, filingLocations, itemFiledInfo);
                        SetMessageClass(oMessage, null, itemFiledInfo);
                        itemFiledInfo.m_strEntryid = strEntrID;
                        itemFiledInfo.m_storeid = m_storeid;
                        itemFiledInfo.m_bDelete = DeleteAfterFile;
                        MarkAsFiledHandler.MarkMessageAsFiled(oMessage, itemFiledInfo, filingLocations);
                        // A delete returning false queues the record in s_arrMailItemsDelete; the
                        // delete call gets true when DeletePermanently is 1.
                        if (itemFiledInfo.m_bDelete && !oMessage.Delete(ConfigFileReader.DeletePermanently == 1))
                        {
                            s_arrMailItemsDelete.Add(itemFiledInfo);
                        }
                        // Posts a window message to the notification window, if one exists, after
                        // the message is filed.
                        ResetEntryID();
                        WGlobals.FeatureCheckpoint.EmitOnComplete(EnumCheckpointEnabledFeature.EmailFiling, new EmailFilingCheckpointResult() { FiledEmailCount = 1, FilingRequestCount = 1});
                    }
                    else
                    {
                        MarkAsErrorHandler.MarkMessageAsError(oMessage, filingLocations);
                        Log.Error(@"Failed to file the email to all selected locations.  Marking as error.");
                    }
                    oImportCmd.ExecuteFailed -= Importcmd_ExecuteFailed;
                }
            }

            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, ex.ToString());
            }
            finally
            {
                try
                {
                    // Tracker-task runs leave the status update to ProcessTrackerJobs, which marks
                    // request IDs after creating tasks.
                    if (!CreateTask)
                    {
                        UpdateFilingRequest(ref listProcessedIDs, false);
                    }
                    if (oMessage != null)
                    {
                        oMessage.Detach();
                        oMessage = null;
                    }
                    // DeleteTempFile stops at once when the path is empty; DeleteTempDir with an
                    // empty path throws inside its own try and only logs.
                    DeleteTempFile(strMsgFile);
                    DeleteTempDir(strLocalDir);

                }
                catch
                {
                }

                Log.TraceExit();
            }
        }

        /// <summary>
        /// Returns the first entry's description, which ProcessSingleItem applies to its message.
        /// An empty list gives an empty string, a null first entry gives null, and a null list is
        /// caught and gives an empty string.
        /// </summary>
        protected string GetEMailDescription()
        {
            string strDescription = "";
            try
            {            
                if (m_entryids.Count > 0)
                {
                    strDescription = ((ItemFilingInfo)m_entryids[0])?.m_strDescription;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "GetEMailDescription");
            }
            return strDescription;
        }

        /// <summary>
        /// Imports an existing .msg file into every location without using the store. The file is
        /// loaded only to build the profile and detached before the imports, and results are not
        /// checked. The file is deleted in the finally block.
        /// </summary>
        public void ProcessLocalMessage(string strMsgFile, string sSubjectDescription)
        {
            Log.TraceEnter();

            MAPIExMessage oMessage = null;
            try
            {
                IWCommand oImportCmd = ObjectsCreator.CreateImportCmd.Invoke();
                IWContextItems oContextItems = ObjectsCreator.CreateWContextItems.Invoke();
                oImportCmd.Initialize(oContextItems);
                oContextItems.Clear();
                oContextItems.Add("daldaTia.Import.FileName", strMsgFile);
                oMessage = ObjectsCreator.CreateMAPIExMessage.Invoke();
                if (oMessage != null)
                {
                    // Unlike ProcessSingleItem, no custom Profile is added to the context items
                    // here.
                    oMessage.LoadFromFile(strMsgFile, true);
                    bool fileAsPrivate = FileAsPrivate;
                    if (ConfigFileReader.EnforceOutlookSensitivity && oMessage.Sensitivity != 0)
                    {
                        fileAsPrivate = true;
                    }
                    PrepareDocumentProfile(oMessage, oContextItems, fileAsPrivate, sSubjectDescription);
                    oMessage.Detach();
                    oMessage = null;

                    List<LocationInfo> filingLocations = m_listLocationInfo;
                    oImportCmd.ExecuteFailed += Importcmd_ExecuteFailed;
                    foreach (LocationInfo locInfo in filingLocations)
                    {
                        oContextItems.Add("DestinationObject", locInfo.Folder);
                        Log.Debug("begin import command");
                        oImportCmd.Execute();
                        Log.Debug("end import command");
                    }
                    oImportCmd.ExecuteFailed -= Importcmd_ExecuteFailed;
                }

            }

            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, ex.ToString());
            }
            finally
            {
                try
                {
                    if (oMessage != null)
                    {
                        oMessage.Detach();
                        oMessage = null;
                    }
                    // The caller's file is removed here even when an import failed; a failing
                    // delete is swallowed.
                    if (File.Exists(strMsgFile))
                    {
                        File.Delete(strMsgFile);
                    }

                }
                catch
                {
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Stores the failure's HResult and message on the instance, so ErrorCode and ErrorMessage
        /// show the last failing import of a run.
        /// </summary>
        private void Importcmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            Log.TraceEnter();

            try
            {
                this.ErrorCode = e.Error.HResult;
                this.ErrorMessage = e.Error.Message;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "Importcmd_ExecuteFailed");
            }

            Log.TraceExit();
            return;
        }

        /// <summary>
        /// Lets a caller replace the handler used for queue marking; assigning null is ignored, so
        /// oQueuedHandler is never null.
        /// </summary>
        public MarkAsQueuedHandler MarkAsQueuedHandler
        {
            get
            {
                return oQueuedHandler;
            }
            set
            {
                if (value != null)
                {
                    oQueuedHandler = value;
                }
            }
        }

        /// <summary>
        /// Opens the message and sets MultiDatabaseFiling when its class is the queued class; a
        /// missing store, ID or message leaves the flag as it was.
        /// </summary>
        protected void SetMultiFilingFlag(string sEntryID)
        {
            MAPIExMessage oMessage = null;
            Log.TraceEnter();

            try
            {
                if (m_MXDefaultStore != null && !string.IsNullOrEmpty(sEntryID))
                {
                    oMessage = m_MXDefaultStore.OpenMessage(sEntryID);
                }
                if (oMessage != null)
                {
                    if (oMessage.MessageClass == "IPM.Note.WorkSite.Ems.Queued")
                    {
                        MultiDatabaseFiling = true;
                        oMessage.Detach();
                    }

                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "SetMultiFilingFlag");
            }

            Log.TraceExit();
            return;
        }

        /// <summary>
        /// Files the single message carried by WCSFilingRequest to every location through Import
        /// and writes the outcome into its FilingResult. The caller reads success, error text,
        /// rate-limit data and filed details from that result; the bool returned is false on every
        /// path.
        /// </summary>
        protected bool ProcessWCSItems()
        {
            Log.TraceEnter();
            bool bRetVal = false;
            try
            {
                if (WCSFilingRequest != null)
                {
                    IWCommand oImportCmd = null;
                    daldaTia.iwObjects.WContextItems oContextItems = null;
                    MAPIExMessage oMessage = null;
                    // The filed and error lists are cleared at the start of each WCS run.
                    s_arrMailItemErrorList.Clear();
                    s_arrMailItemFiledList.Clear();

                    oMessage = WCSFilingRequest.MXMessage;
                    if (oMessage != null)
                    {
                        // Errors are reset so that ErrorMessage afterwards reflects only this
                        // message's import.
                        ErrorCode = 0;
                        ErrorMessage = string.Empty;
                        if (m_listLocationInfo.Count == 0)
                        {
                            Log.Debug("No location to file");
                        }
                        else
                        {
                            // Import returns the document from the last location only, so a
                            // failure there reports the message as not filed even if earlier
                            // locations worked.
                            IWDocument oDocument = Import(ref oMessage, ref oImportCmd, ref oContextItems);
                            if (oDocument == null)
                            {
                                WCSFilingRequest.FilingResult.IsFiled = false;
                                WCSFilingRequest.FilingResult.Error = ErrorMessage;
                                // Rate-limit data is copied only when both the last return code
                                // and the rate limit are present in the context items.
                                object LastReturnCode = oContextItems.ObjectByName("LastReturnCode");
                                object XRateLimit = oContextItems.ObjectByName("XRateLimit");
                                if ((LastReturnCode != null) && (XRateLimit != null))
                                {
                                    WCSFilingRequest.FilingResult.LastReturnCode = (int)LastReturnCode;
                                    WCSFilingRequest.FilingResult.XRateLimit = (int)XRateLimit;
                                }
                            }
                            else
                            {
                                    WCSFilingRequest.FilingResult.IsFiled = true;
                                    // The filing date is stored as UTC. The filed class is
                                    // computed before MarkMessageAsFiled, and the folder text is
                                    // read back from the message after it.
                                    WCSFilingRequest.FilingResult.FiledInfo.m_filingDate = System.DateTime.SpecifyKind(System.DateTime.UtcNow, System.DateTimeKind.Utc);
                                    WCSFilingRequest.FilingResult.FiledInfo.m_docid = oDocument.ID;
                                    WCSFilingRequest.FilingResult.FiledInfo.m_messageclass = GetFiledMessageClass(oMessage);
                                    WCSFilingRequest.FilingResult.FiledInfo.m_filingStatusCode = (int)EMMConstants.MessageIcons.FILED;
                                    oMessage.ClearMessagePrintedFlag();
                                    MarkAsFiledHandler.MarkMessageAsFiled(oMessage, WCSFilingRequest.FilingResult.FiledInfo, m_listLocationInfo);
                                    WCSFilingRequest.FilingResult.FiledInfo.m_filingfolder = oMessage.FilingFolder;
                                    if (PrintBeforeFile)
                                    {
                                        ReportPrintHistory(oDocument);
                                    }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Log.Fatal(ex.ToString());
                bRetVal = false;
            }
            Log.TraceExit();
            return bRetVal;
        }

        /// <summary>
        /// Saves the message to a temporary .msg file, cleans it, builds the profile and, unless a
        /// plug-in cancels, imports it into every location. Command and context items are created
        /// when the caller passes null, and the ref parameters hand them back for reading return
        /// codes. Temporary files are removed asynchronously in the finally block; an exception
        /// gives a null result.
        /// </summary>
        protected IWDocument Import(ref MAPIExMessage mxMessage,
            ref IWCommand oImportCmd, ref daldaTia.iwObjects.WContextItems oContextItems)
        {
            Log.TraceEnter();
            IWDocument oDocument = null;
            string sTempFilePath = string.Empty;
            string sTempDirectory = string.Empty;
            try
            {
                if (mxMessage != null)
                {
                    // ExecuteFailed is subscribed only when the command is created here, then
                    // unsubscribed after the imports; a command passed in keeps whatever
                    // subscriptions it had.
                    if (oImportCmd == null)
                    {
                        oImportCmd = ObjectsCreator.CreateImportCmd.Invoke();
                        if (oImportCmd == null) { return oDocument; }
                        oImportCmd.ExecuteFailed += Importcmd_ExecuteFailed;
                    }
                    if (oContextItems == null)
                    {
                        oContextItems = ObjectsCreator.CreateWContextItems.Invoke() as daldaTia.iwObjects.WContextItems;
                        if (oContextItems == null) { return oDocument; }
                    }

                    sTempDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + CONSTANTS.LOCAL_EMMTEMP + Guid.NewGuid().ToString();
                    Directory.CreateDirectory(sTempDirectory);
                    // The file is named from the local time, day first, down to seven fractional
                    // digits of a second, inside a new GUID directory.
                    sTempFilePath = Path.Combine(sTempDirectory, DateTime.Now.ToString("ddMMyyyyHHmmssfffffff")) + ".msg";
                    Log.Debug("Saving message file");
                    mxMessage.SaveAs(sTempFilePath);
                    Log.Debug("Removing Bcc information");
                    UpdateMessageClassAndRemoveBcc(sTempFilePath, mxMessage);

                    // The command is initialized with the context items before they are cleared
                    // and refilled, so the same object carries the file name and profile into
                    // Execute.
                    oImportCmd.Initialize(oContextItems);
                    oContextItems.Clear(null);
                    oContextItems.Add("daldaTia.Import.FileName", sTempFilePath);
                    bool fileAsPrivate = FileAsPrivate;
                    if (ConfigFileReader.EnforceOutlookSensitivity && mxMessage.Sensitivity != 0)
                    {
                        fileAsPrivate = true;
                    }

                    // This overload passes an empty description to the description helper.
                    PrepareDocumentProfile(mxMessage, oContextItems, fileAsPrivate);
                    // A plug-in that sets Cancel skips all imports and leaves the result null.
                    if (!NotifyEMailUploadEvent(sTempFilePath))
                    {
                        object oImportedDocument = null;

                        foreach (LocationInfo locInfo in m_listLocationInfo)
                        {
                            oContextItems.Add("DestinationObject", locInfo.Folder);
                            Log.Debug("Calling ImportCmd.Execute - " + locInfo.FolderPath);
                            oImportCmd.Execute();
                            Log.Debug("End ImportCmd.Execute");
                            oImportedDocument = oContextItems.ObjectByName("ImportedDocument");
                            if (oImportedDocument == null)
                            {
                                Log.Debug("Failed to import document");
                            }
                        }

                        // oImportedDocument is overwritten per location, so a null from the last
                        // import gives a null result.
                        if (oImportedDocument != null)
                        {
                            oDocument = oImportedDocument as IWDocument;
                        }

                        oImportCmd.ExecuteFailed -= Importcmd_ExecuteFailed;
                    }// NotifyEMailUploadEvent(sTempFilePath) fail end
                }// mxMessage != null end
            }

            catch (Exception ex)
            {
                oDocument = null;
                Log.Error(ex.ToString());
            }

            finally
            {
                Log.Debug("Import: Delete temp file");
                // Deletion runs on a separate task that is not awaited, so the file may still
                // exist when Import returns.
                DeleteTempFileAndDirAsync(sTempFilePath, sTempDirectory);
                Log.TraceExit();
            }
            return oDocument;
        }

        /// <summary>
        /// Starts the cleanup on a new task and returns it at once; callers in this class do not
        /// wait on it.
        /// </summary>
        protected Task DeleteTempFileAndDirAsync(string sFilePath, string sTempDirectory)
        {
            Task t = new Task(() =>
            {
                DeleteTempFileAndDir(sFilePath, sTempDirectory);
            });
            t.Start();
            return t;
        }

        /// <summary>
        /// Deletes the file, then the emptied directory; every exception is swallowed.
        /// </summary>
        protected void DeleteTempFileAndDir(string sFilePath, string sTempDirectory)
        {
            try
            {
                DeleteTempFile(sFilePath);
                DeleteTempDir(sTempDirectory);
            }
            catch { }
        }

        /// <summary>
        /// When messages are to be marked queued before filing and the queuing method is 2, all
        /// must be marked first. Any marking failure reverts the icons of those marked and files
        /// nothing; otherwise filing proceeds directly.
        /// </summary>
        protected void ProcessMultipleItems()
        {
            if (MarkAsQueuedHandler.ShouldMarkAsQueuedBeforeFiling(IsExchangeOnlineMode)
                && ConfigFileReader.QueuingMethod == 2
                && !this.oQueuedHandler.MarkMessagesAsQueued(this.m_hwndParent, this.m_MXSession, this.m_entryids, this.m_listLocationInfo))
            {
                RollbackHandler.RevertMessageIcons(m_MXSession, oQueuedHandler.MarkedItemsList);
                return;
            }
            FileMultipleItems();
        }

        /// <summary>
        /// Saves the message into the given directory under a counter-based name and rewrites that
        /// copy. filename is set before the save, so ProcessMessage deletes it in its finally block
        /// even when the save fails.
        /// </summary>
        protected bool TryExtractMessage(MAPIExMessage mxMessage, string sTempPath, out string filename)
        {
            bool hasExtracted = false;
            m_nUniqueMessageCounter++;
            filename = sTempPath + @"\" + Convert.ToString(m_nUniqueMessageCounter) + ".msg";
            try
            {
                mxMessage.SaveAs(filename);
                Log.Debug("file saved: " + filename);
                UpdateMessageClassAndRemoveBcc(filename, mxMessage);
                hasExtracted = true;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "TryExtractMessage");
            }
            return hasExtracted;
        }

        /// <summary>
        /// Builds fresh context items with the file name, profile values and the custom Profile.
        /// When sensitivity is enforced, a message with non-zero sensitivity is filed as private.
        /// Any exception is swallowed and returns false, which makes ProcessMessage treat the
        /// message as failed.
        /// </summary>
        protected bool TryPrepareContextItems(MAPIExMessage mxMessage, string sPath, bool bFileAsPrivate, string sDescription, out IWContextItems oContextItems)
        {
            bool success = false;
            oContextItems = null;
            try
            {
                oContextItems = ObjectsCreator.CreateWContextItems.Invoke();
                oContextItems.Add("daldaTia.Import.FileName", sPath);
                bFileAsPrivate = bFileAsPrivate || (ConfigFileReader.EnforceOutlookSensitivity && mxMessage.Sensitivity != 0);
                PrepareDocumentProfile(mxMessage, oContextItems, bFileAsPrivate, sDescription);
                if (Profile != null)
                {
                    oContextItems.Add("daldaTia.Import.CustomProfile", Profile);
                }
                success = true;
            }
            catch { }
            return success;
        }

        /// <summary>
        /// Delegates the lookup to MessageRetriever, passing the store, the filing info, the lazily
        /// read search-key map and IsExchangeOnlineMode.
        /// </summary>
        protected bool TryGetMessage(IMAPIExStore oStore, ItemFilingInfo info, out MAPIExMessage oMessage)
        {
            return MessageRetriever.TryGetMessage(oStore, info, GetSearchKeyMap(), IsExchangeOnlineMode, out oMessage);
        }

        private SearchKeyMap GetSearchKeyMap()
        {
            if (this.m_oSearchKeyMap == null)
            {
                this.m_oSearchKeyMap = SearchKeyMap.ReadFromDisk();
            }
            return this.m_oSearchKeyMap;
        }

        /// <summary>
        /// Creates a new GUID-named directory under the local application data temp folder and
        /// returns its path; the caller deletes it.
        /// </summary>
        protected string GetUniqueDirectory()
        {
            string sLocalDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + CONSTANTS.LOCAL_EMMTEMP + Guid.NewGuid().ToString();
            System.IO.Directory.CreateDirectory(sLocalDir);
            return sLocalDir;
        }

        /// <summary>
        /// Offline runs get a list sized for one ID, online runs one sized for the request IDs.
        /// Online with no request IDs yields null and false, which makes FileMultipleItems stop
        /// before filing.
        /// </summary>
        protected bool TryGetListProcessedIDs(bool bOfflineProcessing, List<int> listRequestIds, out List<int> listProcessedIDs)
        {
            if (bOfflineProcessing || listRequestIds != null)
            {
                listProcessedIDs = bOfflineProcessing ? new List<int>(1) : new List<int>(listRequestIds.Count);
            }
            else
            {
                listProcessedIDs = null;
            }
            return listProcessedIDs != null;
        }

        /// <summary>
        /// Copies each entry's ID string into the destination list; every element must be an
        /// ItemFilingInfo.
        /// </summary>
        protected void CopyAllEntryIds(ArrayList sourceItemFilingInfoArrayList, ArrayList destinationStringArrayList)
        {
            foreach (var filingInfo in sourceItemFilingInfoArrayList)
            {
                destinationStringArrayList.Add(((ItemFilingInfo)filingInfo).m_strEntryid);
            }
        }

        /// <summary>
        /// Imports one prepared message into each location not yet in successfulFilingLocations, so
        /// a retry after a server-busy answer repeats only the locations that failed. Each success
        /// updates its task, tracker job and processed IDs; each failure records rate-limit data
        /// and may raise the task's retry count. The returned record carries the last document
        /// uploaded.
        /// </summary>
        protected ItemFiledInfo UploadToLocations(string sEntryID, MAPIExMessage mxMessage, FilingTasks allFilingTasks, List<LocationInfo> filingLocations, List<LocationInfo> successfulFilingLocations, IWContextItems oContextItems, ref List<int> listProcessedIDs)
        {
            ItemFiledInfo retVal = new ItemFiledInfo();
            foreach (LocationInfo locInfo in filingLocations)
            {
                if (successfulFilingLocations.Contains(locInfo))
                {
                    continue;
                }
                IFilingTask filingTask = allFilingTasks.Find(sEntryID, locInfo.Moniker);
                // The author is set per destination folder, replacing the one from
                // PrepareDocumentProfile when a non-empty value comes back.
                SetEmailAuthor(oContextItems, mxMessage, locInfo.Folder);

                if (TryMessageUpload(oContextItems, locInfo, out var newDoc))
                {
                    if (!successfulFilingLocations.Contains(locInfo))
                    {
                        successfulFilingLocations.Add(locInfo);
                    }

                    retVal.m_docid = newDoc.ID;
                    retVal.UploadedEmail = newDoc;

                    if (filingTask != null)
                    {
                        MarkEMFilingTaskAsDone(filingTask);
                        SetDocumentIdOnTrackerJob(filingTask, newDoc.ID);
                        AddToProcessedRequestIDs(filingTask.RequestID, ref listProcessedIDs);
                    }
                }
                else
                {
                    if (filingTask != null)
                    {
                        var lastReturnCode = oContextItems.ObjectByName("LastReturnCode");
                        var xRateLimit = oContextItems.ObjectByName("XRateLimit");
                        if ((lastReturnCode != null) && (xRateLimit != null))
                        {
                            retVal.LastReturnCode = (int)lastReturnCode;
                            retVal.XRateLimit = (int)xRateLimit;
                        }
                        // A 429 or a network error leaves the retry count alone; any other
                        // failure, or no code at all, raises it.
                        if (ShouldIncrementRetryCount(lastReturnCode))
                        {
                            IncrementEMTaskRetryCount(filingTask);
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns false only for an int code equal to 429 or classed as a network error; a null or
        /// non-int code returns true.
        /// </summary>
        protected bool ShouldIncrementRetryCount(object LastReturnCode)
        {
            if (LastReturnCode != null && LastReturnCode is int)
            {
                var statusCode = (int)LastReturnCode;
                return statusCode != SERVER_BUSY_ERROR && !HttpStatusCodes.IsNetworkError(statusCode);
            }
            return true;
        }

        /// <summary>
        /// Uses a new import command per call, initialized with the shared context items. An
        /// exception from Execute is logged and treated as a failure; success means an
        /// ImportedDocument entry that is an IWDocument is present afterwards.
        /// </summary>
        protected bool TryMessageUpload(IWContextItems oContextItems, LocationInfo filingLocation, out IWDocument newDoc)
        {
            IWCommand oImportCmd = ObjectsCreator.CreateImportCmd.Invoke();
            oImportCmd.Initialize(oContextItems);
            oImportCmd.ExecuteFailed += Importcmd_ExecuteFailed;
            oContextItems.Add("DestinationObject", filingLocation.Folder);
            Log.Debug("begin import command");
            try
            {
                oImportCmd.Execute();
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "ProcessItem-ImportCmd");
            }
            Log.Debug("end import command");
            newDoc = oContextItems.ObjectByName("ImportedDocument") as IWDocument;
            oImportCmd.ExecuteFailed -= Importcmd_ExecuteFailed;
            return newDoc != null;
        }

        /// <returns>
        /// 'True' if the event was canceled, 'false' otherwise
        /// </returns>
        protected bool NotifyEMailUploadEvent(string sFilePath)
        {
            bool bRetVal = false;
            try
            {
                // The plug-in host decides who is asked: a WCS host, or else the other host type
                // checked below. With neither, nothing is asked and false is returned; only a WCS
                // cancel sets ErrorMessage, which ProcessWCSItems then reports.
                WEMailUploadNotificationArgs oEventArgs = CreateEMailUploadEventArgs(sFilePath);
                {
                    // Handle WCS
                    WCSPlugInHost WCSPlugInHost = WPlugInHost.ThisHost as WCSPlugInHost;
                    if (WCSPlugInHost != null)
                    {
                        Log.Debug("Notify WCS OnBeforeEMailUpload");
                        WCSPlugInHost?.OnNotify(WCSPlugInHost.SupportedNotifications.OnBeforeEMailUpload, oEventArgs);
                        bRetVal = oEventArgs.Cancel;
                        if (bRetVal == true)
                        {
                            ErrorMessage = "WCSPlugin-CancelledByUser";
                        }
                    }
                    else
                    {
                        // Handle Outlook
                        OutlookPlugInHost OutlookPlugInHost = WPlugInHost.ThisHost as OutlookPlugInHost;
                        if (OutlookPlugInHost != null)
                        {
                            Log.Debug("Notify Outlook OnBeforeEMailUpload");
                            OutlookPlugInHost?.OnNotify(OutlookPlugInHost.SupportedNotifications.OnBeforeEMailUpload, oEventArgs);
                            bRetVal = oEventArgs.Cancel;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "NotifyEMailUploadEvent");
            }

            return bRetVal;
        }

        private WEMailUploadNotificationArgs CreateEMailUploadEventArgs(string sFilePath)
        {
            return new WEMailUploadNotificationArgs(sFilePath) { Cancel = false };
        }

        /// <summary>
        /// Records a print entry in the document's audit history; a null document does nothing and
        /// failures are logged.
        /// </summary>
        protected void ReportPrintHistory(IWDocument doc)
        {
            if (doc != null)
            {
                try
                {
                    var oContextItems = new daldaTia.iwObjects.WContextItems();
                    oContextItems.Add("daldaTia.AuditTrailType", IWDocumentHistoryType.wdhPrint);
                    oContextItems.Add("daldaTia.SelectedWObject", doc);
                    WDocAuditCmd oDocAUditCmd = new WDocAuditCmd();
                    oDocAUditCmd.ContextItems = oContextItems;
                    oDocAUditCmd.Execute();
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, ex.Message);
                }
            }
        }

        /// <summary>
        /// Completes one message after its uploads. Any success records suggestions (not for WCS)
        /// and, with PrintBeforeFile, a print entry for the last uploaded document. Only when every
        /// location succeeded is the message marked filed and possibly deleted; otherwise it is
        /// marked as error. Either way the entry leaves the revert list and
        /// successfulFilingLocations is cleared for the next message.
        /// </summary>
        private void FinalizeWork(MAPIExMessage mxMessage, ItemFilingInfo entryid, List<LocationInfo> filingLocations, List<LocationInfo> successfulFilingLocations, ItemFiledInfo itemfiled)
        {
            if (successfulFilingLocations.Count > 0)
            {
                if (!m_bWCS)
                {
                    AddToFilingSuggestionsUsingMapi(successfulFilingLocations, mxMessage, FileAsPrivate);
                }

                if (PrintBeforeFile)
                {
                    ReportPrintHistory(itemfiled.UploadedEmail);
                }
            }
            if (successfulFilingLocations.Count == filingLocations.Count)
            {
                // itemfiled.m_strEntryid is set only on this branch, which is how
                // FileMultipleItems counts fully filed messages.
                SetFilingLocation(mxMessage, filingLocations, itemfiled);
                SetMessageClass(mxMessage, null, itemfiled);
                itemfiled.m_strEntryid = entryid.m_strEntryid;
                itemfiled.m_storeid = m_storeid;
                itemfiled.m_bDelete = DeleteAfterFile;
                MarkAsFiledHandler.MarkMessageAsFiled(mxMessage, itemfiled, filingLocations);
                try
                {
                    // A delete that throws is logged and does not stop the entry from leaving the
                    // revert list.
                    if (itemfiled.m_bDelete && !mxMessage.Delete(ConfigFileReader.DeletePermanently == 1))
                    {
                        s_arrMailItemsDelete.Add(itemfiled);
                    }
                }
                catch (Exception ex)
                {
                    Log.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, ex.ToString());
                }
                s_arrRevertIconEntryIDs.Remove(entryid.m_strEntryid);
                ResetEntryID();
            }
            else
            {
                s_arrRevertIconEntryIDs.Remove(entryid.m_strEntryid);
                MarkAsErrorHandler.MarkMessageAsError(mxMessage, filingLocations);
                Log.Error(@"Failed to file the email to all selected locations. Setting message to Error.");
            }

            successfulFilingLocations.Clear();
            Log.Debug("saving file ends................");
        }

        /// <summary>
        /// Tries one message up to three times. A 429 answer with the dialog allowed waits
        /// XRateLimit seconds under a countdown and tries again; closing the dialog during the wait
        /// stops at once. Returns true when an attempt ends without 429 or the dialog is hidden,
        /// and false after a cancelled wait or three 429 answers, which makes FileMultipleItems
        /// stop.
        /// </summary>
        public virtual bool ProcessMessageEx(
            ItemFilingInfo entryid,
            FilingTasks allFilingTasks,
            string sTempPath,
            List<LocationInfo> filingLocations,
            List<LocationInfo> successfulFilingLocations,
            ref List<int> listProcessedIDs,
            out ItemFiledInfo itemFiled)
        {
            itemFiled = null;
            bool processed = false;
            bool closeDialog = false;

            int attempts = 0;
            successfulFilingLocations.Clear();
            // attempts is incremented on every check, so it is 1, 2 and 3 during the attempts and
            // 4 once all three attempts answered 429.
            while (attempts++ < 3)
            {
                itemFiled = ProcessMessage(entryid, allFilingTasks, sTempPath, filingLocations, successfulFilingLocations, ref listProcessedIDs);
                if (!m_bHideProgressDialog && itemFiled.LastReturnCode == SERVER_BUSY_ERROR)
                {
                    // With an XRateLimit of 5 the dialog shows 5, 4, 3, 2, 1, with a one-second
                    // sleep after each; zero or a negative value retries immediately.
                    for (int countDown = itemFiled.XRateLimit; countDown > 0; countDown--)
                    {
                        var sMsg = string.Format(LocalizableResources.txtFilingProgress_ServerBusy, countDown);
                        m_oProgressDialog?.UpdateProgress(sMsg);
                        IWorkThread.Sleep.Invoke(1000);
                        if (m_oProgressDialog?.IsClosed == true)
                        {
                            closeDialog = true;
                            break;
                        }
                    }
                    if (closeDialog) { break; }
                    continue;
                }

                processed = true;
                break;
            }

            // Only after all three attempts hit 429 is the entry removed from the revert list; a
            // cancelled wait leaves it there.
            if (itemFiled?.LastReturnCode == SERVER_BUSY_ERROR && attempts >= 3)
            {
                s_arrRevertIconEntryIDs.Remove(entryid.m_strEntryid);
            }

            return processed;
        }

        /// <summary>
        /// Opens, saves and prepares one message, then uploads it unless a plug-in cancels. It
        /// finalizes the message unless the server answered 429, leaving the remaining locations
        /// for the retrying caller. Failure to open, save or prepare raises the retry counts of all
        /// the entry's tasks and, when the message was opened, marks it as error. The message is
        /// detached and its temporary file deleted in every case.
        /// </summary>
        protected ItemFiledInfo ProcessMessage(
            ItemFilingInfo entryid,
            FilingTasks allFilingTasks,
            string sTempPath,
            List<LocationInfo> filingLocations,
            List<LocationInfo> successfulFilingLocations, ref List<int> listProcessedIDs)
        {
            ItemFiledInfo itemfiled = new ItemFiledInfo();
            Log.Debug("saving file begins................");

            MAPIExMessage oMessage = null;
            string fileName = "";
            try
            {
                // The three steps short-circuit in order: no save without a message, and no
                // context items without a saved file.
                if (TryGetMessage(m_MXDefaultStore, entryid, out oMessage) &&
                    TryExtractMessage(oMessage, sTempPath, out fileName) &&
                    TryPrepareContextItems(oMessage, fileName, FileAsPrivate, entryid.m_strDescription, out var oContextItems))
                {
                    if (!NotifyEMailUploadEvent(fileName))
                    {
                        itemfiled = UploadToLocations(entryid.m_strEntryid, oMessage, allFilingTasks, filingLocations, successfulFilingLocations, oContextItems, ref listProcessedIDs);

                        if (itemfiled.LastReturnCode != SERVER_BUSY_ERROR)
                        {
                            FinalizeWork(oMessage, entryid, filingLocations, successfulFilingLocations, itemfiled);
                        }
                    }
                    else
                    {
                        // A plug-in cancel drops the entry from the revert list without marking
                        // the message.
                        s_arrRevertIconEntryIDs.Remove(entryid.m_strEntryid);
                    }
                }
                else
                {
                    var failMessages = allFilingTasks.FindAll(entryid?.m_strEntryid);
                    IncrementEMTaskRetryCount(failMessages);
                    if (oMessage != null)
                    {
                        MarkAsErrorHandler.MarkMessageAsError(oMessage, m_listLocationInfo);
                        if (entryid != null)
                        {
                            s_arrRevertIconEntryIDs.Remove(entryid.m_strEntryid);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, ex.ToString());
            }
            finally
            {
                if (oMessage != null)
                {
                    oMessage.Detach();
                }
                DeleteTempFile(fileName);
            }
            return itemfiled;
        }

        /// <summary>
        /// Files every entry in m_entryids client-side, one message at a time, with a progress
        /// dialog unless hidden or in single-message or WCS mode. The loop stops at the first
        /// message ProcessMessageEx reports unprocessed. Afterwards come a toast, a checkpoint with
        /// filed and requested counts, and, unless SentItem or CreateTask is set, a status update
        /// for the processed request IDs.
        /// </summary>
        protected void FileMultipleItems()
        {
            Log.TraceEnter();
            List<int> listProcessedIDs = null;
            try
            {
                string sTempPath = GetUniqueDirectory();
                int nIndex = 1;
                int nCount = m_entryids.Count;
                // Online without request IDs, the method returns before showing the dialog, and
                // the finally block's update gets a null list and returns false.
                if (!TryGetListProcessedIDs(m_OfflineProcessing, m_listRequestIDs, out listProcessedIDs))
                {
                    return;
                }

                if (!SingleMessageFromInspector && !m_bWCS && !m_bHideProgressDialog)
                {
                    ShowProgressDialog(LocalizableResources.FilingProgressTitle, FilingProgress_Images.FILING, LocalizableResources.txtFilingProgressInfo, nCount);
                }

                List<LocationInfo> filingLocations = m_listLocationInfo;
                List<LocationInfo> successfulFilingLocations = new List<LocationInfo>();
                // Every entry enters the revert list before filing and leaves it as its message is
                // finalized, cancelled, marked as error or out of retries; entries not reached
                // after an early stop remain.
                CopyAllEntryIds(m_entryids, s_arrRevertIconEntryIDs);

                FilingTasks allFilingTasks;
                // A task handed over by CopyFilingTaskInfo is used directly; otherwise all tasks
                // for the run's request IDs are loaded once.
                if (m_oCurrentFilingTasks.Count > 0)
                {
                    allFilingTasks = m_oCurrentFilingTasks;
                }
                else
                {
                    allFilingTasks = !m_OfflineProcessing ? m_oSuggestionDB.GetAllFilingTasks(m_listRequestIDs) : m_oSuggestionDB.GetAllFilingTasks(new List<int> { m_nRequestID });
                }
                
                int nUploadedCount = 0;
                foreach (ItemFilingInfo entryID in m_entryids)
                {
                    if (entryID != null)
                    {
                        if (!SingleMessageFromInspector && !m_bWCS && !m_bHideProgressDialog)
                        {
                            UpdateProgressDialog(nIndex++, nCount);
                        }
                        if (!ProcessMessageEx(entryID, allFilingTasks, sTempPath, filingLocations,
                                    successfulFilingLocations, ref listProcessedIDs, out var itemFiled))
                        {
                            break;
                        }

                        // Only messages filed to every location have m_strEntryid set, so
                        // nUploadedCount counts fully filed messages.
                        if (!string.IsNullOrEmpty(itemFiled?.m_strEntryid))
                        {
                            nUploadedCount++;
                        }
                    }
                }

                if (WOptionsSettings.Accessibility.Enhanced)
                {
                    MiscUtility.SendToastNofication(LocalizableResources.IDS_FileCompleteToastTitle, string.Format(LocalizableResources.IDS_FileCompleteToastMessage, nUploadedCount), true);
                }

                WGlobals.FeatureCheckpoint.EmitOnComplete(EnumCheckpointEnabledFeature.EmailFiling, new EmailFilingCheckpointResult() { FiledEmailCount = nUploadedCount, FilingRequestCount = nCount });
                // The temporary directory is removed only after a normal finish; the files inside
                // were already deleted per message.
                DeleteTempDir(sTempPath);
            }

            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, ex.ToString());
            }

            finally
            {
                // Sent items and tracker-task runs skip this update; tracker runs update in
                // ProcessTrackerJobs instead.
                if (!SentItem && !CreateTask)
                {
                    UpdateFilingRequest(ref listProcessedIDs, false);
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Loads the tracker jobs for the run's request IDs, or for m_nRequestID offline, and hands
        /// them on; finding none only logs.
        /// </summary>
        protected virtual void ProcessTrackerJobs()
        {
            Log.TraceEnter();
            try
            {
                TrackerJobs trackerJobs = null;
                if (!m_OfflineProcessing)
                {
                    trackerJobs = m_oSuggestionDB.GetAllTrackerJobs(m_listRequestIDs);
                }
                else
                {
                    trackerJobs = m_oSuggestionDB.GetAllTrackerJobs(new List<int> { m_nRequestID });
                }

                if (trackerJobs == null || trackerJobs.Count <= 0)
                {
                    Log.Debug("No tracker jobs to process");
                }
                else
                {
                    ProcessTrackerJobs(trackerJobs);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, ex.ToString());
            }

            Log.TraceExit();
        }


        /// <summary>
        /// Creates a tracker task for each job through a service built from the client's server URL
        /// and token. A created task marks its job done and records its request and tracker IDs; a
        /// failure raises the job's retry count and moves on. The finally block marks the processed
        /// request IDs client-side, also after early returns, where a null list makes the update
        /// return false.
        /// </summary>
        protected void ProcessTrackerJobs(TrackerJobs trackerJobs)
        {
            Log.TraceEnter();
            List<int> listProcessedIDs = null;
            try
            {
                if (trackerJobs == null)
                {
                    Log.Debug("trackerJobs is null");
                    return;
                }

                Log.Debug($"No of jobs to process: {trackerJobs.Count}");

                if (0 >= trackerJobs.Count)
                {
                    return;
                }

                // Online runs need request IDs, as in ProcessSingleItem; without them nothing is
                // processed.
                if (!m_OfflineProcessing && m_listRequestIDs != null)
                {
                    Log.Debug($"Offline: {m_OfflineProcessing}, RequestIds: {String.Join(",", m_listRequestIDs)}");
                    listProcessedIDs = new List<int>(m_listRequestIDs.Count);
                }
                else if (m_OfflineProcessing)
                {
                    Log.Debug($"Offline: {m_OfflineProcessing}, RequestIds: {m_nRequestID}");
                    listProcessedIDs = new List<int>(1);
                }
                else
                {
                    return;
                }

                if (!this.SingleMessageFromInspector && !m_bHideProgressDialog)
                {
                    ShowProgressDialog(LocalizableResources.FilingProgressTitle, FilingProgress_Images.TASK, LocalizableResources.txtTrackerJobsProgressInfo, trackerJobs.Count);
                }

                // A missing API URL or token ends processing before any job is tried.
                string apiUrl = TrackerUrls.GetApiUrl(m_oClient.ServerUrl);
                Log.Debug($"API Url: {apiUrl}");
                if (string.IsNullOrEmpty(apiUrl))
                {
                    return;
                }

                string authToken = m_oClient.Token?.ToString();
                if (string.IsNullOrEmpty(authToken))
                {
                    return;
                }

                int nIndex = 1;
                int nCount = trackerJobs.Count;

                ITrackerService trackerService = evlaZa.Create.NewTrackerService(apiUrl, authToken);

                foreach (ITrackerJob trackerJob in trackerJobs.GetJobs())
                {
                    // The progress update does nothing when no dialog was shown.
                    UpdateTrackerJobsProgressDialog(nIndex++, nCount);

                    if (!TryCreateTask(trackerService, trackerJob))
                    {
                        IncrementTrackerJobRetryCount(trackerJob.JobId);
                        continue;
                    }
                    MarkTrackerJobAsDone(trackerJob.JobId);
                    AddToProcessedRequestIDs(trackerJob.RequestId, ref listProcessedIDs);
                    AddToProcessedTrackerIDs(trackerJob.TrackerId);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, ex.ToString());
            }
            finally
            {
                UpdateFilingRequest(ref listProcessedIDs, false);
                Log.TraceExit();
            }
        }

        /// <summary>
        /// Asks the service to create the task for the client's user. On a 401 answer the client
        /// token is refreshed once and, when a new token exists, the request is sent again; an
        /// exception counts as not created.
        /// </summary>
        protected virtual bool TryCreateTask(ITrackerService trackerService, ITrackerJob trackerJob)
        {
            Log.TraceEnter();
            bool created = false;
            try
            {
                if (trackerService != null && trackerJob != null)
                {
                    created = trackerService.CreateTask(trackerJob, m_oClient.UserID);
                    if (!created)
                    {
                        var returnCode = trackerService.GetLastErrorCode();
                        Log.Debug($"Got {returnCode} for trackerJobId: {trackerJob.JobId}");
                        if (HttpStatusCodes.Unauthorized == returnCode)
                        {
                            m_oClient.RefreshToken();
                            string authToken = m_oClient.Token?.ToString();
                            if (!string.IsNullOrEmpty(authToken))
                            {
                                trackerService.AuthToken = authToken;
                                created = trackerService.CreateTask(trackerJob, m_oClient.UserID);
                                Log.Debug($"Got {returnCode} for trackerJobId: {trackerJob.JobId} on retry");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, ex.ToString());
            }
            Log.TraceExit();
            return created;
        }

        protected virtual void AddToFilingSuggestionsUsingMapi(List<LocationInfo> successfulFilingLocations, MAPIExMessage mxMessage, bool fileAsPrivate)
        {
            m_oSuggestionDB.AddToFilingSuggestionsUsingMAPI(successfulFilingLocations, mxMessage, fileAsPrivate, true);
        }

        protected virtual void IncrementEMTaskRetryCount(IFilingTask task)
        {
            m_oSuggestionDB.IncrementEMTaskRetryCount(task);
        }

        protected virtual void IncrementEMTaskRetryCount(FilingTasks filingTasks)
        {
            m_oSuggestionDB.IncrementEMTaskRetryCount(filingTasks);
        }

        protected virtual bool IncrementTrackerJobRetryCount(int jobId)
        {
            return m_oSuggestionDB.IncrementTrackerJobRetryCount(jobId);
        }

        protected virtual bool MarkTrackerJobAsDone(int jobId)
        {
            return m_oSuggestionDB.UpdateTrackerJobStatus(jobId, 1);
        }

        /// <summary>
        /// Creates the dialog on first use at the parent window's bottom-right corner, then sets
        /// icon, caption and a first progress line. After Show it is moved so its edges sit 20
        /// pixels inside the parent's right and bottom, using its actual size.
        /// </summary>
        protected virtual void ShowProgressDialog(string sCaption, FilingProgress_Images nIconIndex, string sProgressInfo, int nCount)
        {
            RECT winRect = new RECT();
            UnManagedMethods.GetWindowRect(m_hwndParent, ref winRect);
            if (m_oProgressDialog == null)
            {
                m_oProgressDialog = (iwFilingProgress)iwFilingProgress.CreateInstance();
                m_oProgressDialog.Initialize(new Point(winRect.Right, winRect.Bottom));
            }
            m_oProgressDialog.SetImage(nIconIndex);
            m_oProgressDialog.Caption = sCaption;
            // sProgressInfo takes the current index as {0} and the total as {1}, here 1 and
            // nCount.
            var sMessage = String.Format(sProgressInfo, 1, nCount);
            m_oProgressDialog.ProgressInfo = sMessage;
            m_oProgressDialog.Show();
            m_oProgressDialog.Location = new Point
            {
                X = winRect.Right - (m_oProgressDialog.Width + 20),
                Y = winRect.Bottom - (m_oProgressDialog.Height + 20)
            };
        }
        /// <summary>
        /// Formats the index and count into the dialog; with no dialog nothing is updated.
        /// </summary>
        protected virtual void UpdateProgressDialog(int nIndex, int nCount)
        {
            String sMessage = string.Format(LocalizableResources.txtFilingProgressInfo, nIndex, nCount);
            if (m_oProgressDialog != null)
            {
                m_oProgressDialog.UpdateProgress(sMessage);
            }
        }

        protected virtual void UpdateTrackerJobsProgressDialog(int nIndex, int nCount)
        {
            string sMessage = string.Format(LocalizableResources.txtTrackerJobsProgressInfo, nIndex, nCount);
            if (m_oProgressDialog != null)
            {
                m_oProgressDialog.UpdateProgress(sMessage);
            }
        }

        /// <summary>
        /// Shows the completed caption and icon, then closes and disposes the dialog and drops the
        /// reference, so the next ShowProgressDialog creates a new one.
        /// </summary>
        protected virtual void CloseProgressDialog()
        {
            if (m_oProgressDialog != null)
            {
                m_oProgressDialog.Caption = LocalizableResources.txtFilingCompleted;
                m_oProgressDialog.SetImage(FilingProgress_Images.FILED);
                m_oProgressDialog.CloseForm();
                m_oProgressDialog.DisposeForm();
                m_oProgressDialog = null;
            }
        }

        /// <summary>
        /// Adds the ID once; a null list throws, so callers create it first.
        /// </summary>
        protected virtual void AddToProcessedRequestIDs(int nProcessedRequestId, ref List<int> processedRequestIDs)
        {
            if (!processedRequestIDs.Contains(nProcessedRequestId))
                processedRequestIDs.Add(nProcessedRequestId);
        }

        /// <summary>
        /// IDs are compared and stored in lower case, so ABC and abc count once; a null ID throws.
        /// </summary>
        protected virtual void AddToProcessedTrackerIDs(string processedTrackerId)
        {
            if (!TrackerIdsToRefresh.Contains(processedTrackerId.ToLowerInvariant()))
                TrackerIdsToRefresh.Add(processedTrackerId.ToLowerInvariant());
        }

        /// <summary>
        /// Tries up to five times, stopping as soon as the file no longer exists; a failed delete
        /// yields the thread with Sleep(0) before the next try. A null or empty name ends at the
        /// first File.Exists check.
        /// </summary>
        protected virtual void DeleteTempFile(string sFileName)
        {
            try
            {
                Log.Debug("DeleteTempFile File: " + sFileName);
                // Retry deleting the temp file up to 5 times
                int i = 0;
                while (i++ < 5)
                {
                    try
                    {
                        if (!File.Exists(sFileName))
                        {
                            break;
                        }
                        File.Delete(sFileName);
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(0);
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "DeleteTempFile");
            }
        }

        /// <summary>
        /// Deletes the given directory, which must be empty because Directory.Delete is called
        /// without recursion. The first successful call in the process also deletes every
        /// subdirectory of the temp root that holds no files, leaving the rest alone.
        /// </summary>
        protected virtual void DeleteTempDir(string sPathName)
        {
            try
            {
                Log.Debug("DeleteTempDir Path: " + sPathName);
                Directory.Delete(sPathName);
                // The flag is set before the sweep, so a sweep that fails partway is not repeated;
                // a throwing first Delete skips the sweep until a later call.
                if (!m_bDeleteDir)
                {
                    m_bDeleteDir = true;
                    string[] sDirs = Directory.GetDirectories(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + CONSTANTS.LOCAL_EMMTEMP);
                    foreach (var sDir in sDirs)
                    {
                        try
                        {
                            if (Directory.GetFiles(sDir).Length == 0)
                                Directory.Delete(sDir);
                        }
                        catch (Exception)
                        {
                            //Directory not empty, might be used by other process, leave it be
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "DeleteTempDir");
            }
        }

        /// <summary>
        /// Puts back the class and icon the message had before filing. A message that was or is
        /// S/MIME gets the signed or plain S/MIME class whatever its saved original; otherwise a
        /// non-empty saved class is restored. The icon is written only when it differs.
        /// </summary>
        protected static void RestoreOriginalMessageClassAndIcon(MAPIExMessage oMessage)
        {
            if (oMessage != null)
            {
                string sOriginalClass = oMessage?.FilingOriginalClass;
                if (oMessage.IsOriginallySMIME() || oMessage.IsContentTypeSMIME())
                {
                    oMessage.MessageClass = oMessage.IsSigned() ? "IPM.Note.SMIME.MultipartSigned" : "IPM.Note.SMIME";
                }
                else if (!string.IsNullOrEmpty(sOriginalClass))
                {
                    oMessage.MessageClass = sOriginalClass;
                }

                if (oMessage.IconIndex != oMessage.FilingOriginalIcon)
                {
                    oMessage.IconIndex = oMessage.FilingOriginalIcon;
                }
            }
        }

        /// <summary>
        /// Works on the saved .msg file: loads it, restores its original class and icon, removes
        /// Bcc when configured, and gives a sent copy lacking a sender SMTP address the one from
        /// the store message. It then saves the file. Failures are logged, and callers go on with
        /// the file as first saved.
        /// </summary>
        protected virtual void UpdateMessageClassAndRemoveBcc(string sFileName, MAPIExMessage sourceMessage)
        {
            Log.TraceEnter();
            MAPIExMessage oMessage = null;
            try
            {
                oMessage = ObjectsCreator.SafeCreateMAPIExMessage();
                if (oMessage != null)
                {
                    Log.Info($"UpdateMessageClassAndRemoveBCC - {sFileName}");
                    oMessage.LoadFromFile(sFileName, true);
                    RestoreOriginalMessageClassAndIcon(oMessage);

                    // Always checking for RemoveBCC option as Display BCC doesn't required for Outlook Online
                    if (ConfigFileReader.RemoveBCC)
                    {
                        oMessage.RemoveBCC();
                    }

                    if (oMessage.Sent && sourceMessage != null && string.IsNullOrEmpty(oMessage.SenderSMTPAddress))
                    {
                        string sendersSmtpEmailAdress = sourceMessage.SenderSMTPAddress;
                        if (!string.IsNullOrEmpty(sendersSmtpEmailAdress))
                        {
                            oMessage.SenderSMTPAddress = sendersSmtpEmailAdress;
                        }
                    }

                    oMessage.SaveChanges();
                    oMessage.Detach();
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "BackgroundFilingThread.RemoveBCC");
            }

            Log.TraceExit();
        }

        protected virtual void PrepareDocumentProfile(MAPIExMessage mxMessage, IWContextItems oContextItems, bool fileAsPrivate)
        {
            PrepareDocumentProfile(mxMessage, oContextItems, fileAsPrivate, "");
        }

        /// <summary>
        /// Adds profile values from the message to the context items: description, message ID,
        /// recipients, sender, Cc, Bcc, submit and delivery times, attachment flag, private and
        /// docket flags, and finally the author.
        /// </summary>
        protected virtual void PrepareDocumentProfile(MAPIExMessage mxMessage, IWContextItems oContextItems, bool fileAsPrivate, string sDescription)
        {
            // Null values are left out, so only fields the message has reach the import.
            string sEmailDescription = EmailProfileUtils.EmailDescription.GetEmailDescription(mxMessage, sDescription);
            if(sEmailDescription != null)
                oContextItems.Add("daldaTia.Import.DocDescription", sEmailDescription);
            if (mxMessage.MessageId != null)
                oContextItems.Add("daldaTia.Import.MessageID", mxMessage.MessageId);
            if (mxMessage.DisplayTo != null)
                oContextItems.Add("daldaTia.Import.Custom14", mxMessage.DisplayTo);
            if (mxMessage.SenderName != null)
                oContextItems.Add("daldaTia.Import.Custom13", mxMessage.SenderName);
            if (mxMessage.DisplayCc != null)
                oContextItems.Add("daldaTia.Import.Custom15", mxMessage.DisplayCc);
            // Bcc is left out when RemoveBCC is configured, the same setting that strips it from
            // the saved file.
            if (mxMessage.DisplayBcc != null && !ConfigFileReader.RemoveBCC)
                oContextItems.Add("daldaTia.Import.Custom16", mxMessage.DisplayBcc);

            var dateObj = mxMessage.ClientSubmitTime;
            // SpecifyKind relabels the submit time as UTC without converting it, so the clock
            // value is kept as read.
            oContextItems.Add("daldaTia.Import.Custom21", DateTime.SpecifyKind(mxMessage.ClientSubmitTime, DateTimeKind.Utc));

            dateObj = mxMessage.MessageDeliveryTime;
            // A delivery time before 1971, such as DateTime.MinValue, is not sent.
            if (mxMessage.MessageDeliveryTime.Year >= 1971) {
                oContextItems.Add("daldaTia.Import.Custom22", DateTime.SpecifyKind(mxMessage.MessageDeliveryTime, DateTimeKind.Utc));
            }

            oContextItems.Add("daldaTia.Import.HasAttachment", mxMessage.HasAttachments2);

            // The private flag is added only when true, while the docket flag is added either way.
            if (fileAsPrivate)
                oContextItems.Add("daldaTia.FileAsPrivate", fileAsPrivate);
            oContextItems.Add("daldaTia.Import.Custom25", Docket);

            // UploadToLocations may later replace this author per destination folder.
            SetEmailAuthor(oContextItems, m_oClient, m_sStoreOwnerUserID);
        }

        private static void SetEmailAuthor(IWContextItems oContextItems, IiClientV2 oClient, string sStoreOwnerUserID)
        {
            var iwUser = string.Empty;
            if (oClient != null)
            {
                iwUser = System.Text.RegularExpressions.Regex.Replace(oClient.UserID, @".*\\(.*)", "$1");
            }
            if (string.IsNullOrEmpty(sStoreOwnerUserID))
            {
                if (!string.IsNullOrEmpty(iwUser))
                {
                    oContextItems.Add("daldaTia.Import.DocAuthor", iwUser);
                    Log.Debug("BackgroundFilingThread.PrepareDocumentProfile--domain Author: " + iwUser);
                }
            }
            else
            {
                oContextItems.Add("daldaTia.Import.DocAuthor", sStoreOwnerUserID);
                Log.Debug("BackgroundFilingThread.PrepareDocumentProfile--store Author: " + sStoreOwnerUserID);
            }
        }

        /// <summary>
        /// Nothing is added when the helper returns null or empty, so the earlier author stays.
        /// </summary>
        private static void SetEmailAuthor(IWContextItems oContextItems, MAPIExMessage mxMessage, IWFolder destinationFolder)
        {
            var sEmailAuthor = EmailProfileUtils.EmailAuthor.GetEmailAuthor(mxMessage, destinationFolder);
            if (!string.IsNullOrEmpty(sEmailAuthor))
            {
                oContextItems.Add("daldaTia.Import.DocAuthor", sEmailAuthor);
            }
        }

        /// <summary>
        /// Opens the message by entry ID and sets the class directly on it; failures, including a
        /// missing store, are logged.
        /// </summary>
        protected void SetMessageClass(string entryid, string strMsgClass)
        {
            Log.TraceEnter();
            try
            {
                MAPIExMessage oMessage = m_MXDefaultStore.OpenMessage(entryid);
                if (oMessage != null)
                {
                    SetMessageClass(oMessage, strMsgClass);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, ex.ToString());
            }
            Log.TraceExit();
        }

        protected virtual void SetMessageClass(MAPIExMessage msg)
        {
            SetMessageClass(msg, null, null);
        }

        protected virtual void SetMessageClass(MAPIExMessage msg, string strMsgClass)
        {
            SetMessageClass(msg, strMsgClass, null);
        }

        protected virtual void SetMessageClass(MAPIExMessage msg,
            string strMsgClass, ItemFiledInfo itemFiled)
        {
            SetMessageClass2(msg, strMsgClass, itemFiled);
        }

        /// <summary>
        /// Returns the verb-derived filed class when the current class is supported and the content
        /// is not S/MIME; otherwise the current class, or null for a null message.
        /// </summary>
        protected string GetFiledMessageClass(MAPIExMessage msg)
        {
            return msg == null || !EMMUtilities.IsMessageClassSupported(msg.MessageClass) || msg.IsContentTypeSMIME()
                ? msg?.MessageClass : msg.GetFiledMessageClassFromVerb();
        }
      
        /// <summary>
        /// With itemFiled, class and status go into that record and the message is not saved;
        /// without it, they are set on the message and saved. A given class is applied as is;
        /// otherwise it is derived from the message's verb. On the message, S/MIME content and
        /// unsupported classes keep their class.
        /// </summary>
        public static void SetMessageClass2(MAPIExMessage msg, string strMsgClass = null, ItemFiledInfo itemFiled = null)
        {
            Log.TraceEnter();
            try
            {
                if (msg == null)
                {
                    Log.Debug("SetMessageClass:: Message is null");
                    return;
                }
                if (strMsgClass != null)
                {
                    if (itemFiled != null)
                        itemFiled.m_messageclass = strMsgClass;
                    else if (EMMUtilities.IsMessageClassSupported(msg.MessageClass) && !msg.IsContentTypeSMIME())
                        msg.MessageClass = strMsgClass;
                }
                else
                {
                    // For a record, the supported check uses the class from before filing, falling
                    // back to the current one, and an originally S/MIME message gets the signed or
                    // plain S/MIME class.
                    if (itemFiled != null)
                    {
                        var originalClass = msg?.FilingOriginalClass;
                        if (string.IsNullOrEmpty(originalClass))
                        {
                            originalClass = msg?.MessageClass;
                        }
                        if (msg.IsOriginallySMIME())
                        {
                            itemFiled.m_messageclass = msg.IsSigned() ? "IPM.Note.SMIME.MultipartSigned" : "IPM.Note.SMIME";
                        }
                        else if (EMMUtilities.IsMessageClassSupported(originalClass) && !msg.IsContentTypeSMIME())
                        {
                            itemFiled.m_messageclass = msg.GetFiledMessageClassFromVerb();
                        }
                    }
                    else if (EMMUtilities.IsMessageClassSupported(msg.MessageClass) && !msg.IsContentTypeSMIME())
                        msg.MessageClass = msg.GetFiledMessageClassFromVerb();
                }

                if (itemFiled != null)
                {
                    itemFiled.m_filingStatusCode = (int)EMMConstants.MessageIcons.FILED;
                }
                else
                {
                    msg.FilingStatusCode = (int)EMMConstants.MessageIcons.FILED;
                    msg.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, "SetMessageClass2");
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Replaces the location list with the selection's location objects and takes the primary
        /// path from the selection when it has one; an exception partway leaves the list partly
        /// filled.
        /// </summary>
        public void CopyLocations(FilingLocations oSelectedLocations)
        {
            try
            {
                int nIndex = 0;

                m_listLocationInfo.Clear();
                if (oSelectedLocations.PrimaryLocation != null)
                {
                    m_sPrimaryLocationPath = oSelectedLocations.PrimaryLocation.FolderPath;
                }

                List<LocationInfo> oLocations = oSelectedLocations.LocationObjects;
                for (nIndex = 0; nIndex < oLocations.Count; nIndex++)
                {
                    m_listLocationInfo.Add(oLocations[nIndex]);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, ex.ToString());
            }
        }

        /// <summary>
        /// Replaces the location list; an empty primary path falls back to the first location's
        /// folder path.
        /// </summary>
        public void CopyLocations(string sPrimaryLocationPath, List<LocationInfo> oLocations)
        {
            try
            {
                int nIndex = 0;

                m_listLocationInfo.Clear();
                m_sPrimaryLocationPath = sPrimaryLocationPath;
                if (string.IsNullOrEmpty(m_sPrimaryLocationPath) && oLocations.Count > 0)
                {
                    m_sPrimaryLocationPath = oLocations[0].FolderPath;
                }

                for (nIndex = 0; nIndex < oLocations.Count; nIndex++)
                {
                    m_listLocationInfo.Add(oLocations[nIndex]);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, ex.ToString());
            }
        }

        protected List<LocationInfo> GetLocations()
        {
            return m_listLocationInfo;
        }

        protected string GetEMail()
        {
            return "";
        }

        /// <summary>
        /// Posts a window message to a notification window found by class and title; when the
        /// window is absent nothing happens, and PostMessage does not wait for handling.
        /// </summary>
        protected void ResetEntryID()
        {
            IntPtr ptrWnd = NativeMethods.FindWindow("NP_EMM_Notify_Class", "NP_EMM_Notification_Window");
            if (ptrWnd != IntPtr.Zero)
            {
                const int WM_EMAIL_OPERATION = 0x0400 + 9;
                NativeMethods.PostMessage(ptrWnd, WM_EMAIL_OPERATION, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Resets the instance for one retried filing task: clears the result lists, makes the task
        /// the only current task and entry, and copies its store, folder, options and handle. The
        /// run is fixed to online mode with one request ID and a hidden dialog. The task's single
        /// location is then added, which also sets m_oClient when the connection succeeds.
        /// </summary>
        public void CopyFilingTaskInfo(IFilingTask oFilingTask, IFilingTaskAdditionalInfo oFilingInfo)
        {
            try
            {
                s_arrRevertIconEntryIDs.Clear();
                s_arrMailItemsDelete.Clear();
                s_arrMailItemErrorList.Clear();
                s_arrMailItemFiledList.Clear();

                m_oFilingTask = oFilingTask;
                m_oCurrentFilingTasks.ClearAll();
                m_oCurrentFilingTasks.Add(oFilingTask);
                m_storeid = oFilingTask.StoreID;
                m_entryids = new ArrayList(1);
                ItemFilingInfo oItemInfo = new ItemFilingInfo
                {
                    m_strEntryid = oFilingTask.EMailEntryId,
                    m_strSearchKey = oFilingTask.SearchKey,
                    m_strDescription = oFilingTask.Description,
                    m_sFolderID = oFilingTask.FolderID
                };
                m_entryids.Add(oItemInfo);
                m_parentFolderid = oFilingTask.FolderID;
                m_storeType = oFilingInfo.StoreType;
                ArchivedMailBox = oFilingInfo.IsArchivedMailbox;
                // Each option is a bit in FilingOptions: a value with the DELETE and PRIVATE bits
                // set turns on DeleteAfterFile and FileAsPrivate and leaves the others false.
                DeleteAfterFile = (oFilingTask.FilingOptions & (int)eFilingTaskOption.DELETE) > 0;
                FileAsPrivate = (oFilingTask.FilingOptions & (int)eFilingTaskOption.PRIVATE) > 0;
                PrintBeforeFile = (oFilingTask.FilingOptions & (int)eFilingTaskOption.PRINT) > 0;
                Approve = (oFilingTask.FilingOptions & (int)eFilingTaskOption.APPROVE) > 0;
                Docket = (oFilingTask.FilingOptions & (int)eFilingTaskOption.DOCKET) > 0;
                CreateTask = (oFilingTask.FilingOptions & (int)eFilingTaskOption.CREATE_TASK) > 0;
                Rename = (oFilingTask.FilingOptions & (int)eFilingTaskOption.RENAME) > 0;
                m_hwndParent = oFilingInfo.Handle;

                m_nRequestID = oFilingTask.RequestID;
                m_listRequestIDs = new List<int>(1);
                m_listRequestIDs.Add(m_nRequestID);
                m_OfflineProcessing = false;
                // A hidden dialog also means server-busy answers are accepted without waiting in
                // ProcessMessageEx.
                m_bHideProgressDialog = true;

                IsExchangeOnlineMode = oFilingInfo.IsExchangeOnline;
                ErrorCode = 0;
                ErrorMessage = string.Empty;
                WSAccessRights oAccessRights = WSAccessRights.wsNoAccess;
                ClearLocations();
                AddLocation(oFilingTask.LocationMoniker, ref oAccessRights);

            }
            catch (Exception ex)
            {
                Log.PublishException(
                    ExceptionType.cCouldNotExecuteCmd,
                    ex,
                    nameof(CopyFilingTaskInfo));
            }
        }

        /// <summary>
        /// Files only when a client exists, a location was added and Initialize succeeds, through
        /// ProcessMultipleItems. It does not call UnInitialize, so the session stays open for the
        /// next task.
        /// </summary>
        public void TryFilingThisTask(IFilingTask oFilingTask, IFilingTaskAdditionalInfo oFilingInfo)
        {
            try
            {
                CopyFilingTaskInfo(oFilingTask, oFilingInfo);

                if (m_oClient != null)
                {
                    if (m_listLocationInfo?.Count > 0
                        && this.Initialize())
                    {
                        this.ProcessMultipleItems();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(
                    ExceptionType.cCouldNotExecuteCmd,
                    ex,
                    nameof(TryFilingThisTask));
            }
        }

        /// <summary>
        /// Runs the task on a started thread-pool task that is neither awaited nor kept; errors are
        /// logged inside TryFilingThisTask.
        /// </summary>
        public void ProcessTaskAsync(IFilingTask oFilingTask, IFilingTaskAdditionalInfo oFilingInfo)
        {
            Task t = new Task(() =>
            {
                TryFilingThisTask(oFilingTask, oFilingInfo);
            });
            t.Start();
        }

        public void ProcessTask(IFilingTask oFilingTask, IFilingTaskAdditionalInfo oFilingInfo)
        {
            try
            {
                TryFilingThisTask(oFilingTask, oFilingInfo);
            }
            catch (Exception ex)
            {
                Log.PublishException(
                    ExceptionType.cCouldNotExecuteCmd,
                    ex,
                    nameof(ProcessTask));
            }
        }

        /// <summary>
        /// Processes every task of every group in order on the calling thread, skipping a group
        /// whose GetTasks returns null. UnInitialize runs once at the end, also after an exception,
        /// so all tasks share the session opened by the first.
        /// </summary>
        public void ProcessTasks(List<IFilingTasks> listTasks, IFilingTaskAdditionalInfo oFilingInfo)
        {
            try
            {
                for (int i = 0; i < listTasks.Count; i++)
                {
                    List<IFilingTask> tasks = listTasks[i].GetTasks();
                    for (int j = 0; j < tasks?.Count; ++j)
                    {
                        IFilingTask oFilingTask = tasks[j];
                        ProcessTask(oFilingTask, oFilingInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(
                    ExceptionType.cCouldNotExecuteCmd,
                    ex,
                    nameof(ProcessTasks));
            }
            UnInitialize();
        }
        /// <summary>
        /// The folder is the first location's folder from DoWork, or null when there was none.
        /// </summary>
        public delegate void FilingCompletedEvent(object source, IWFolder e);
    }

}
