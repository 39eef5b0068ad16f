/*
 * Holds state shared by the whole process behind the static Instance: a FIFO queue of pending
 * filer types, a separate backlog, the filer currently running, per-message failure records,
 * connected-database names, and the MAPI session with its default store, cached stores and
 * folders. Timer callbacks enqueue work with AddItemToFilerQueue, and GetNextFilerToProcess
 * returns the recorded current filer instead of dequeuing until SetCurrentFilerInProcess(NO_FILER)
 * is called. The queue and the backlog each have their own lock; the failure records, database
 * lists, current filer and MAPI objects are used without locking. An OUTLOOK_SHUTDOWN request
 * empties the queue and closes it to further additions. MAPILogon opens a session only after
 * SetOutlookLogon(true), and CleanUp detaches the MAPI objects and logs the session off.
 */
using dalveMex;
using daldaTia.IWInterfaces;
using Interop.MIVONOR;
using daldaTia.Utilities;
using seldeRel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace iwWCS
{
    /// <summary>
    ///  Yes, this is singleton.
    /// </summary>
    public class Scheduler
    {
        /// <summary>
        /// Created when the type is initialized. Objects built with the public constructor do not
        /// become Instance.
        /// </summary>
        public static Scheduler Instance { get; private set; } = new Scheduler();

        bool m_bOutlookLogon;

        public Scheduler()
        {
        }

        /// <summary>
        /// Pending filers in request order, without duplicates, guarded by oFilerLock.
        /// </summary>
        private List<FILER_TYPE> m_filerInQueue = new List<FILER_TYPE>();
        /// <summary>
        /// Guarded by oBacklogLock. GetNextBackLogProcess only reads the head, so entries remain
        /// until RemoveFromBackLog or ClearBacklog.
        /// </summary>
        private List<FILER_TYPE> m_filerBacklogs = new List<FILER_TYPE>();
        /// <summary>
        /// While not NO_FILER, GetNextFilerToProcess returns this value and leaves the queue
        /// untouched.
        /// </summary>
        FILER_TYPE m_currentFilerInProcess = FILER_TYPE.NO_FILER;
        /// <summary>
        /// Failure records keyed by message entry ID, written by AddErrorInfo and read by
        /// CanIProcessEmail.
        /// </summary>
        private Dictionary<string, ErrorInfo> m_InboxFilerFailedToFile = new Dictionary<string, ErrorInfo>();
        /// <summary>
        /// Opened non-default stores keyed by store entry ID, filled by GetExStore and
        /// GetMapiFolder and emptied by CleanUp.
        /// </summary>
        private Dictionary<string, MAPIExStore> m_Stores = new Dictionary<string, MAPIExStore>();
        public MAPIExFolder m_MsgFolderRoot;
        public MAPIExFolder m_Root;

        public MAPIExFolder m_foldInbox;
        /// <summary>
        /// Set only by an OUTLOOK_SHUTDOWN request and never cleared in this class, so the queue
        /// stays closed for the life of the instance.
        /// </summary>
        public bool m_bOutlookShutdownEventRaised { get; private set; }

        object oBacklogLock = new object();
        object oFilerLock = new object();
        /// <summary>
        /// Names are stored lower-cased, so lookups ignore case.
        /// </summary>
        private List<string> m_connectedDatabases = new List<string>();
        private List<string> m_NotifiedtoIwAgentDbs = new List<string>();


        public IMAPIExSession m_MXSession { get; private set; }

        public IMAPIExStore m_MXDefaultStore { get; set; }

        public MAPIExFolder m_MXInboxFilerFolder { get; set; }

        // Search folder for emails that failed best guess and will be retried in the next cycle
        public MAPIExFolder m_MXRetryFilingSearchFolder { get; set; }

        public virtual int LastReturnCode { get; set; }

        /// <summary>
        /// Swaps in a fresh instance, dropping all queues, caches and session references without
        /// detaching them.
        /// </summary>
        public static void ResetForUnitTest()
        {
            Instance = null;
            Instance = new Scheduler();
        }

        #region - Filer Queue -
        /// <summary>
        /// Returns true only when the filer was queued and one entry was removed.
        /// </summary>
        public bool RemoveItemFromFilerQueue(FILER_TYPE item)
        {
            bool bRemoved = false;

            lock (oFilerLock)
            {
                if (m_filerInQueue.Contains(item))
                {
                    bRemoved = m_filerInQueue.Remove(item);
                }
            }
            return bRemoved;
        }
        /// <summary>
        /// After shutdown is raised, every request is ignored, including a repeated
        /// OUTLOOK_SHUTDOWN. A shutdown request clears pending work and is then queued as the only
        /// entry. Other types already queued are not added again, so each filer type appears at
        /// most once.
        /// </summary>
        public virtual void AddItemToFilerQueue(FILER_TYPE filerType)
        {
            lock (oFilerLock)
            {
                if (m_bOutlookShutdownEventRaised) //No need to add more entries, after Outlook shut down event raised
                {
                    return;
                }

                if (filerType == FILER_TYPE.OUTLOOK_SHUTDOWN)
                {
                    m_filerInQueue.Clear();
                    m_bOutlookShutdownEventRaised = true;
                    Log.Info("AddItemToFilerQueue: Cleared the queue");
                }
             
                if (!m_filerInQueue.Contains(filerType))
                {                  
                    m_filerInQueue.Add(filerType);                   
                }
            }
        }
     
        public bool IsOutlookShutdownEventRaised()
        {
           return m_bOutlookShutdownEventRaised;
        }
        /// <summary>
        /// With a current filer recorded, that filer is returned again. Otherwise the oldest entry
        /// is removed and returned, or NO_FILER when the queue is empty. Example: current NO_FILER
        /// and queue [A, B] returns A and leaves [B]. Exceptions are logged and rethrown.
        /// </summary>
        public FILER_TYPE GetNextFilerToProcess()
        {
            FILER_TYPE filerType = m_currentFilerInProcess;

            try
            {

                lock (oFilerLock)
                {
                    if ((FILER_TYPE.NO_FILER == filerType) && (0 < m_filerInQueue.Count ))
                    {
                        filerType = m_filerInQueue.ElementAt(0);
                        m_filerInQueue.RemoveAt(0);
                    }
                }
            }
            catch (Exception queueExcep)
            {
                Log.Error(queueExcep.ToString());
                throw; // Pass down to the timer callback
            }

            return filerType;
            
        }
        #endregion

        #region - Backlogs -
        /// <summary>
        /// Returns the same head on every call until it is removed; an exception is logged as fatal
        /// and gives NO_FILER.
        /// </summary>
        public FILER_TYPE GetNextBackLogProcess()
        {          
            FILER_TYPE filerType = FILER_TYPE.NO_FILER;
            try
            {
                lock (oBacklogLock)
                {
                    if (0 < m_filerBacklogs.Count)
                    {
                        filerType = m_filerBacklogs.ElementAt(0);
                    }
                }
            }
            catch (Exception backlogExcep)
            {
                Log.Fatal(backlogExcep.ToString());
            }
            return filerType;
        }

        /// <summary>
        /// A filer already in the backlog is not added twice.
        /// </summary>
        public void AddItemToFilerBacklog(FILER_TYPE filerType)
        {
            try
            {
                lock (oBacklogLock)
                {
                    if (!m_filerBacklogs.Contains(filerType))
                    {
                        m_filerBacklogs.Add(filerType);
                    }
                }
            }
            catch (Exception backlogExcep)
            {
                Log.Fatal(backlogExcep.ToString());
            }
        }

        public virtual void RemoveFromBackLog(FILER_TYPE filerToRemove)
        {
            try
            {
                lock (oBacklogLock)
                {
                    if (m_filerBacklogs.Contains(filerToRemove))
                    {
                        m_filerBacklogs.Remove(filerToRemove);
                    }
                }
            }
            catch (Exception backlogExcep)
            {
                Log.Fatal(backlogExcep.ToString());
            }
        }

        public void ClearBacklog()
        {
            try
            {
                lock (oBacklogLock)
                {
                    m_filerBacklogs.Clear();                    
                }
            }
            catch (Exception backlogExcep)
            {
                Log.Fatal(backlogExcep.ToString());
            }
        }
        #endregion
        /// <summary>
        /// Leaves m_bOutlookShutdownEventRaised as it is, so a queue closed by shutdown stays
        /// closed.
        /// </summary>
        public void ClearFilerQueue()
        {
            try
            {
                lock (oFilerLock) 
                {
                    m_filerInQueue.Clear();
                }
            }
            catch (Exception exQueueClear)
            {
                Log.Fatal(exQueueClear.ToString());               
            }
        }

        /// <summary>
        ///  This current filer has been removed from the globle Queue or Backlog.
        ///  Just remember the current filer.
        /// </summary>
        /// <param name="filerType"></param>
        public virtual void SetCurrentFilerInProcess(FILER_TYPE filerType)
        {
            // Passing NO_FILER is what lets GetNextFilerToProcess dequeue again.
            m_currentFilerInProcess = filerType;
        }

        /// <summary>
        /// Only the first failure for an entry ID is stored, with Retry incremented once. Later
        /// failures for the same ID change nothing here; the count then grows only through
        /// CanIProcessEmail.
        /// </summary>
        public void AddErrorInfo(string sEntryId, string sError)
        {
            if (!m_InboxFilerFailedToFile.ContainsKey(sEntryId))
            {
                var info = new ErrorInfo();
                info.Retry++;
                info.Error = sError;
                m_InboxFilerFailedToFile.Add(sEntryId, info);
            }
        }

        /// <summary>
        /// Unknown entry IDs are always allowed. A recorded failure with Retry of 3 or less is
        /// allowed and incremented. Above 3, it is refused while info.LastModified is within the
        /// past hour, and allowed with another increment once it is older. Example: Retry 4 with
        /// LastModified 20 minutes ago gives false; 90 minutes ago gives true and Retry 5.
        /// </summary>
        public bool CanIProcessEmail(string sEntryId)
        {
            bool bProcess = true;
            ErrorInfo info;

            if (m_InboxFilerFailedToFile.TryGetValue(sEntryId, out info))
            {
                if (info.Retry > 3)
                {
                    DateTime tTime = DateTime.Now;
                    tTime = tTime.AddHours(-1);
                    if (DateTime.Compare(tTime, info.LastModified) < 0)
                    {
                        bProcess = false;
                    }
                    else
                    {
                        info.Retry++;
                    }
                }
                else
                {
                    info.Retry++;
                }
            }
            return bProcess;
        }

        /// <summary>
        /// Detaches the folders, then the default store, then each cached store, and logs the
        /// session off last. Each reference is nulled, so a later MAPILogon creates a new session.
        /// An exception skips the remaining steps and is logged as fatal.
        /// </summary>
        public void CleanUp()
        {
            Log.TraceEnter(0);
            try
            {
                if (null != m_MXInboxFilerFolder)
                {
                    m_MXInboxFilerFolder.Detach();
                    m_MXInboxFilerFolder = null;
                    Log.Info("Detached Search folder");
                }

                if (null != m_MXRetryFilingSearchFolder)
                {
                    m_MXRetryFilingSearchFolder.Detach();
                    m_MXRetryFilingSearchFolder = null;
                    Log.Info("Detached RetryFiling - Search folder");
                }

                if (null != m_foldInbox)
                {
                    m_foldInbox.Detach();
                    m_foldInbox = null;
                    Log.Info("Detached Inbox folder");
                }

                if (null != m_MsgFolderRoot)
                {
                    m_MsgFolderRoot.Detach();
                    m_MsgFolderRoot = null;
                    Log.Info("Detached MsgFolderRoot folder");
                }

                if (null != m_Root)
                {
                    m_Root.Detach();
                    m_Root = null;
                    Log.Info("Detached Root folder");
                }

                if (null != m_MXDefaultStore)
                {
                    m_MXDefaultStore.Detach();
                    m_MXDefaultStore = null;
                    Log.Info("Detached Store Object");
                }

                if (m_Stores.Count > 0)
                {
                    for (int i = m_Stores.Count - 1; i >= 0; i--)
                    {
                        MAPIExStore currentStore = m_Stores.Last().Value;
                        m_Stores.Remove(currentStore.EntryId);
                        currentStore.Detach();
                        currentStore = null;
                    }
                    m_Stores.Clear();
                }

                if (null != m_MXSession)
                {
                    m_MXSession.Logoff();
                    m_MXSession = null;
                    Log.Info("Detached MAPI session is logged off");
                }
            }
            catch (Exception exCleanup)
            {
                Log.Fatal(exCleanup.ToString());
            }
            
            Log.TraceExit(0);
        }

        #region - Work Database -
        /// <summary>
        /// Null or empty names are ignored; others are stored lower-cased and only once.
        /// </summary>
        public void SetConnectedDatabases(string sDatabase)
        {
            if (string.IsNullOrEmpty(sDatabase))
            {
                return;
            }

            if(!m_connectedDatabases.Contains(sDatabase.ToLower()))
            {
                m_connectedDatabases.Add(sDatabase.ToLower());
            }
        }

        public void ClearConnectedDatabases()
        {
            m_connectedDatabases.Clear();
        }
        /// <summary>
        /// Null or empty names count as connected; other names are matched, ignoring case, against
        /// entries from SetConnectedDatabases.
        /// </summary>
        public bool IsConnectedDatabase(string sDatabase)
        {
            var bConnected = true;
            if (string.IsNullOrEmpty(sDatabase))
            {
                return bConnected;
            }

            if (!m_connectedDatabases.Contains(sDatabase.ToLower()))
            {
                bConnected = false;
            }

            return bConnected;
        }

        /// <summary>
        /// Null or empty names are ignored; each database is recorded once, lower-cased.
        /// </summary>
        public void PostErrorInWorkAgent(string sDb)
        {
            if(string.IsNullOrEmpty(sDb))
            {
                return;
            }

            if (!m_NotifiedtoIwAgentDbs.Contains(sDb.ToLower()))
            {
                m_NotifiedtoIwAgentDbs.Add(sDb.ToLower());
            }
        }
        #endregion

        #region - Outlook -
        /// <summary>
        /// Added for Unit test
        /// </summary>
        /// <param name="bLogonStatus"></param>
        public void SetOutlookLogonForUnitTest(bool bLogonStatus)
        {
            m_bOutlookLogon = bLogonStatus;
        }
    
        /// <summary>
        /// An existing session is torn down through CleanUp before the flag changes, so a change in
        /// either direction discards all MAPI objects and cached stores.
        /// </summary>
        public void SetOutlookLogon(bool bLogonStatus)
        {
            if (null != Instance.m_MXSession)
            {
                CleanUp();
                Log.Debug("Outlook session is logged off");
            }
            m_bOutlookLogon = bLogonStatus;
        }

        public bool GetOutlookLogonStatus()
        {
            return m_bOutlookLogon;
        }
        #endregion

        #region - MAPI -
        /// <summary>
        /// Returns false while Outlook logon is not flagged, or when ObjectsCreator cannot create a
        /// session. An existing session is reused without logging on again; a new one is logged on
        /// with ConfigFileReader.CacheMode.
        /// </summary>
        public bool MAPILogon()
        {
            var success = false;
            if (m_bOutlookLogon)
            {
                if (null == Instance.m_MXSession)
                {
                    Instance.m_MXSession = ObjectsCreator.CreateMAPISession();
                    if (null == Instance.m_MXSession)
                    {
                        Log.Warn("CreateMAPISession failed");
                        return success;
                    }

                    m_MXSession.Logon(null, null, ConfigFileReader.CacheMode);
                    success = true;
                }
                else
                {
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Gets the cached MAPIExStore object for the specified filing folder.
        /// </summary>
        /// <param name="filingFolder"></param>
        /// <returns></returns>
        public MAPIExStore GetExStore(IWFilingFolder filingFolder)
        {
            // Returns null for the default store's own ID, so callers use m_MXDefaultStore in that
            // case. Other stores are opened once and then served from m_Stores; a failed open
            // returns null, is not cached and is tried again on the next call.
            MAPIExStore store = null;
            if (m_MXDefaultStore.EntryId != filingFolder.store_entryid)
            {
                if (m_Stores.ContainsKey(filingFolder.store_entryid))
                {
                    store = m_Stores[filingFolder.store_entryid];
                }
                else
                {
                    store = m_MXSession.OpenStore(filingFolder.store_entryid);
                    if (null != store)
                    {
                        m_Stores.Add(filingFolder.store_entryid, store);
                    }
                }
            }
            return store;
        }

        /// <summary>
        /// Gets the cached MAPIExFolder for the specified filing folder.
        /// </summary>
        /// <param name="filingFolder"></param>
        /// <param name="bPrimaryMailbox">true if EntryId is in the primary mailbox, else false</param>
        /// <returns></returns>
        public MAPIExFolder GetMapiFolder(IWFilingFolder filingFolder, ref bool bPrimaryMailbox)
        {
            MAPIExFolder folder = null;
            bPrimaryMailbox = true;
            // Without a session, returns null with bPrimaryMailbox still true.
            if (null != Instance.m_MXSession)
            {
                try
                {
                    // The default store is tried first whatever the folder's store ID is;
                    // exceptions are swallowed and handled as not found.
                    folder = m_MXDefaultStore.OpenFolder(filingFolder.folder_entryid);
                }
                catch
                {
                }

                if (null == folder)
                {
                    MAPIExStore store = null;
                    // When the default store owns this store ID, a folder it could not open stays
                    // null and bPrimaryMailbox stays true.
                    if (m_MXDefaultStore.EntryId != filingFolder.store_entryid)
                    {
                        bPrimaryMailbox = false;
                        if (m_Stores.ContainsKey(filingFolder.store_entryid))
                        {
                            store = m_Stores[filingFolder.store_entryid];
                        }
                        else
                        {
                            store = m_MXSession.OpenStore(filingFolder.store_entryid);
                            if (null != store)
                            {
                                m_Stores.Add(filingFolder.store_entryid, store);
                            }
                        }


                        if (null != store)
                        {
                            folder = store.OpenFolder(filingFolder.folder_entryid);
                        }
                    }
                }
            }
            return folder;
        }
        #endregion
    }
}
