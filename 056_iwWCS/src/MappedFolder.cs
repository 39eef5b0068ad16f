/*
 * Files mail from mailbox folders mapped to server work folders and keeps a database of pending
 * "mark as filed" requests (the WCS DB) in step with the mailbox. Invoke is the entry point. It
 * sets up a MAPI session, the EFS wrapper and the server manager. Then, for each online server and
 * database, it fetches the mapped folders and processes either all of them or only those in the
 * dirty folder list. Each folder passes through ProcessMappedFolder, which first replays stored
 * marking requests and then hands batches of unfiled and retry messages to FileEmails. FileEmails
 * files each message, records a marking request, marks the message as filed or in error, and may
 * delete it. The instance fields and Scheduler.Instance's store, session and LastReturnCode carry
 * state between these steps.
 */
using Interop.MIVONOR;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using dalveMex;
using dalveMexObjects;
using seldeRel;
using daldaTia.Work.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace iwWCS
{
    /// <summary>
    /// Holds per-run state for Invoke and the methods it calls. m_oWCSDB and m_sWorkSiteUserId are
    /// set inside Invoke before any folder is processed, so the private methods below assume Invoke
    /// has already run its setup steps.
    /// </summary>
    public class MappedFolder
    {
        /// <summary>
        /// Filled once from the default store's entry id in EstablishOutlookSession and kept for
        /// later runs. Once it is non-empty it is not read from the store again. If it is still
        /// empty after the lookup, session setup fails.
        /// </summary>
        private string m_sDefaultStoreId = string.Empty;
        // The WorkSite Server manager object.
        public IWServerMgr m_serverMgr;

        // WCS DB instance.
        private IEFSWrapper m_oWCSDB;

        // singleton instance.
        public static MappedFolder Instance { get ; private set; } = new MappedFolder();

        // Identifies whether we have to process all the folders or only the dirty folders.
        internal bool ProcessAllFolders { get; set; }

        /// <summary>
        /// Login user of the server currently being processed. Invoke overwrites it for each online
        /// server before GetMappedFoldersForDB reads it. Dirty folders whose mailbox owner differs
        /// from it, ignoring case, trigger extra lookups for that owner.
        /// </summary>
        private string m_sWorkSiteUserId = "";

        /// <summary>
        /// Counts 429 responses that FileEmails retried after sleeping. It is an instance field, so
        /// it carries over between FileEmails calls and folders until a successful filing resets it
        /// to 0. Once it is above 20, the next unfiled result ends the current batch.
        /// </summary>
        int m_nXRateLimitCount = 0;

        #region Public Methods

        /// <summary> 
        /// Method to Invoke the MF folders. 
        /// </summary> 
        public virtual bool Invoke()
        {
            Log.TraceEnter();
            bool bRetVal = false;
            try
            {
                // A shutdown raised before any work returns false. The later shutdown checks
                // inside the loops only break out, so the result gathered up to that point is
                // still returned.
                if (Scheduler.Instance.IsOutlookShutdownEventRaised())
                {
                    return false;
                }

                // Setup runs in a fixed order: the MAPI session first, then the EFS wrapper that
                // ProcessUnmarkedItems, FileEmails and StoreMarkingRequest use through m_oWCSDB,
                // then the server manager. Any failure here returns false before a folder is
                // touched.
                if (!EstablishOutlookSession())
                {
                    Log.Warn("Failed to create Outlook session");
                    return false;
                }

                // Create EFSWrapper
                m_oWCSDB = ObjectsCreator.CreateEFSWrapper();

                // Check for null.
                if (null == m_oWCSDB)
                {
                    Log.Warn("Failed to create filing cache");
                    return false;
                }

                // Initialize.
                if (!m_oWCSDB.Initialize())
                {
                    Log.Debug("Failed to initialize filing cache");
                    return false;
                }


                m_serverMgr = ObjectsCreator.GetServerManager();
                if (null == m_serverMgr)
                {
                    Log.Error("Could not get server manager instance");
                    return false;
                }

                // ANDed with each ProcessAllMappedFolders or ProcessDirtyFolders result. Databases
                // skipped for lack of mapped or dirty folders leave it unchanged, so a run with
                // nothing to process returns true.
                bool bIsAllMFProcessedSuccesfully = true;
                // iterate through all the servers.
                foreach (IWDaldaTiaServer oServer in m_serverMgr.AllServers)
                {
                    if (Scheduler.Instance.IsOutlookShutdownEventRaised())
                    {
                        break;
                    }

                    // Only servers in online connection mode are processed. A server whose login
                    // id is empty is skipped entirely, because GetMappedFoldersForDB needs that
                    // id.
                    if ((IWEnumConnectionMode.IW_CM_IWOnline ==
                         oServer.IsConnected))
                    {
                        m_sWorkSiteUserId = oServer.LoginUserID;

                        if (string.IsNullOrEmpty(m_sWorkSiteUserId))
                        {
                            Log.Debug(string.Format(("WorkSite user is empty for server {0}"), oServer.Display_name));
                            continue;
                        }

                        foreach (string sDatabaseName in oServer.Databases)
                        {
                            if (Scheduler.Instance.IsOutlookShutdownEventRaised())
                            {
                                break;
                            }

                            // Process mapped folders for each database.
                            Log.Info("Processing Mapped folders in: " + oServer.Display_name + "/" + sDatabaseName);

                            // Get dirty folders for each database.
                            List<DirtyFolder> dirtyFolders = DirtyFolders.Instance.Get(oServer.RestUrl, sDatabaseName);
                            if (null != dirtyFolders)
                            {
                                Log.Debug(string.Format("Dirty folders count: {0}", dirtyFolders.Count));
                            }

                            // All folders should be processed or there are dirty folders.
                            if (ProcessAllFolders || (null != dirtyFolders && 0 != dirtyFolders.Count))
                            {
                                // Reached when ProcessAllFolders is set or this database has at
                                // least one dirty folder; a null dirty list counts as none. In
                                // both modes the mapped folders for the current login user are
                                // fetched first.
                                IWObjects oMappedFolders = null;
                                if (!GetMappedFoldersForDB(oServer, sDatabaseName, out oMappedFolders) || null == oMappedFolders)
                                {
                                    Log.Info("Failed to find mapped folders in database: " + sDatabaseName);
                                    continue;
                                }

                                if (0 >= oMappedFolders.Count)
                                {
                                    Log.Info("No mapped folders found in database: " + sDatabaseName);
                                    continue;
                                }

                                if (ProcessAllFolders)
                                {
                                    // No need of dirty folders in this case.
                                    DirtyFolders.Instance.Clear();
                                    // The last-processed record and the bAllowExchangeLogon
                                    // decision are handled per server inside
                                    // ProcessAllMappedFolders, so nothing more is needed here in
                                    // full mode.
                                    bIsAllMFProcessedSuccesfully &= ProcessAllMappedFolders(oServer, ref oMappedFolders);
                                }
                                else if (null != dirtyFolders && 0 < dirtyFolders.Count)
                                {
                                    // Mailbox owners other than the current login user are
                                    // collected in upper case without duplicates. Two dirty
                                    // folders owned by userA and USERA therefore lead to a single
                                    // extra lookup. Dirty folders with an empty owner are treated
                                    // as the current user's.
                                    List<string> otherUsers = new List<string>();
                                    foreach (DirtyFolder dirtyFolder in dirtyFolders)
                                    {
                                        if (!string.IsNullOrEmpty(dirtyFolder.MailboxOwner) &&
                                            !m_sWorkSiteUserId.Equals(dirtyFolder.MailboxOwner, StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            var owner = dirtyFolder.MailboxOwner.ToUpperInvariant();
                                            if (!otherUsers.Contains(owner))
                                            {
                                                otherUsers.Add(owner);
                                            }
                                        }

                                    }

                                    foreach (string otherUser in otherUsers)
                                    {
                                        // Each owner's mapped folders are appended to
                                        // oMappedFolders so that dirty folders from other
                                        // mailboxes can be matched. A failed lookup is ignored
                                        // here; its dirty folders then find no mapping and
                                        // ProcessDirtyFolders removes them.
                                        GetMappedFoldersForMailboxOwner(oServer, otherUser, ref oMappedFolders);
                                    }

                                    bIsAllMFProcessedSuccesfully &= ProcessDirtyFolders(oServer, ref oMappedFolders, dirtyFolders);
                                }
                            }
                        }
                    }
                }

                // update the return value.
                bRetVal = bIsAllMFProcessedSuccesfully;
            }
            catch (Exception e)
            {
                // An exception anywhere in the run returns false, even if earlier servers were
                // processed. bRetVal is only assigned after every loop has finished.
                Log.Error(e.ToString());
            }
            finally
            {
                Log.TraceExit();
            }

            return bRetVal;
        }

        #region Private Methods

        /// <summary>
        /// Processes the dirty folders.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="mappedFolders"></param>
        /// <param name="dirtyFolders"></param>
        /// <returns></returns>
        private bool ProcessDirtyFolders(IWDaldaTiaServer server, ref IWObjects mappedFolders, List<DirtyFolder> dirtyFolders)
        {
            // Each dirty folder is matched to a mapping and processed with bAllowExchangeLogon set
            // to true. It is then removed from DirtyFolders whether or not processing succeeded,
            // so it is not picked up from this list again.
            Log.TraceEnter();
            bool retVal = true;
            try
            {

                DirtyFolder[] dirtyFoldersCopy = new DirtyFolder[dirtyFolders.Count];
                dirtyFolders.CopyTo(dirtyFoldersCopy);// Copy the content to an array so that we can iterate through and manipulate the list as we go.
                foreach (DirtyFolder dirtyFolder in dirtyFoldersCopy)
                {
                    if (Scheduler.Instance.IsOutlookShutdownEventRaised())
                    {
                        break;
                    }

                    Log.Info(string.Format("Processing dirty folder {0}", dirtyFolder.FolderName));


                    // A dirty folder with no matching mapping is removed at once and logged. This
                    // includes owner lookups that failed in Invoke.
                    IWFilingFolder filingFolder = GetFilingFolderForDirtyFolder(ref mappedFolders, dirtyFolder);
                    if (null == filingFolder)
                    {
                        // Remove the folder from dirty folder list because we cannot get the filing folder mapping for it.
                        DirtyFolders.Instance.Remove(dirtyFolder);
                        Log.Warn(string.Format("Failed to get filing folder for: {0}", dirtyFolder.FolderName));
                        continue;
                    }

                    bool bAllowExchangeLogon = true;

                    if (!ProcessMappedFolder(ref server, filingFolder, bAllowExchangeLogon))
                    {
                        Log.Warn(string.Format("Failed to process dirty folder: {0}", dirtyFolder.FolderName));
                    }

                    // Remove the dirty folder after we have processed it.
                    DirtyFolders.Instance.Remove(dirtyFolder);
                }
            }
            catch (Exception ex)
            {
                // An exception stops the remaining dirty folders. Those not yet removed stay in
                // DirtyFolders for a later run.
                Log.Fatal(ex.ToString());
            }

            Log.TraceExit();
            return retVal;
        }

        /// <summary>
        /// Gets the filing folder mapping for the specified dirty folder.
        /// </summary>
        /// <param name="mappedFolders">List of mapped folders.</param>
        /// <param name="dirtyFolder">The dirty folder to look for in the <paramref name="mappedFolders"/>.</param>
        /// <returns></returns>
        private IWFilingFolder GetFilingFolderForDirtyFolder(ref IWObjects mappedFolders, DirtyFolder dirtyFolder)
        {
            // The mailbox folder entry id and the work folder id must both match, ignoring case,
            // and the first match wins. The same mailbox folder mapped to a different work folder
            // therefore does not match. Objects that are not filing folders are skipped, and when
            // nothing matches the result is null.
            Log.TraceEnter();
            IWFilingFolder filingFolder = null;
            foreach (IWObject mappedFolder in mappedFolders)
            {
                IWFilingFolder wff = mappedFolder as IWFilingFolder;
                if (null != wff &&
                    (string.Compare(wff.folder_entryid, dirtyFolder.FolderEntryId, StringComparison.InvariantCultureIgnoreCase) == 0) &&
                    (string.Compare(wff.folder_id, dirtyFolder.WorkFolderId, StringComparison.InvariantCultureIgnoreCase) == 0))
                {
                    filingFolder = wff;
                    break;
                }
            }
            Log.TraceExit();
            return filingFolder;
        }

        /// <summary>
        /// Creates an Outlook session. Tries to logon if a session does not already exist.
        /// </summary>
        /// <returns></returns>
        private bool EstablishOutlookSession()
        {
            // On first success the default store is cached in Scheduler.Instance.m_MXDefaultStore
            // and its entry id in m_sDefaultStoreId; later calls reuse both. Exceptions while
            // reading them are swallowed and end up in the null or empty checks below. When
            // MAPILogon returns false, the method returns false without logging anything.
            Log.TraceEnter();
            bool bOutlookSessionCreated = false;
            try
            {
                // lets use the mapi logon since we want the user to always set the 
                // outlook profile correctly
                if (Scheduler.Instance.MAPILogon())
                {
                    try
                    {
                        if (null == Scheduler.Instance.m_MXDefaultStore)
                        {
                            Scheduler.Instance.m_MXDefaultStore = Scheduler.Instance.m_MXSession.DefaultStore;
                        }
                    }
                    catch { }

                    if (null == Scheduler.Instance.m_MXDefaultStore)
                    {
                        Log.Warn("Could not get default store");
                        return false;
                    }

                    try
                    {
                        if (string.IsNullOrEmpty(m_sDefaultStoreId))
                        {
                            m_sDefaultStoreId = Scheduler.Instance.m_MXDefaultStore.EntryId;
                        }
                    }
                    catch { }

                    if (string.IsNullOrEmpty(m_sDefaultStoreId))
                    {
                        Log.Warn("StoreId is empty");
                        return false;
                    }

                    bOutlookSessionCreated = true;

                }

            }
            catch (Exception e)
            {
                bOutlookSessionCreated = false;
                Log.Error(e.ToString());
            }
            finally
            {
                Log.TraceExit();
            }
            return bOutlookSessionCreated;
        }


        private bool GetMappedFoldersForDB(IWDaldaTiaServer oServer, string sDatabaseName, out IWObjects _mappedFolders)
        {
            // Returns true once GetFilingFolders completes, even if it produced no folders. The
            // error text that call fills is not examined, so Invoke checks the output for null and
            // a zero count itself. The method requires m_sWorkSiteUserId, which Invoke sets for
            // the current server.
            Log.TraceEnter();

            bool bRetVal = false;
            _mappedFolders = null;
            try
            {
                if (null == oServer)
                {
                    Log.Debug("Invalid parameter: server");
                    return false;
                }

                IiClientV2 iiClient = oServer.RestService;
                if (null == iiClient)
                {
                    Log.Debug("ReST service is null");
                    return false;
                }

                if (string.IsNullOrEmpty(sDatabaseName))
                {
                    Log.Debug("Invalid parameter: sDatabaseName");
                    return false;
                }

                if (string.IsNullOrEmpty(m_sWorkSiteUserId))
                {
                    Log.Debug("m_sWorkSiteUserId is null or empty");
                    return false;
                }

                // Invoke api using current user.
                string errors = string.Empty;
                iiClient.GetFilingFolders(sDatabaseName, m_sWorkSiteUserId, out _mappedFolders, ref errors);
                bRetVal = true;
            }
            catch (Exception e)
            {
                Log.Fatal(e.Message);
                bRetVal = false;
            }
            finally
            {
                Log.TraceExit();
            }

            return bRetVal;
        }

        private bool GetMappedFoldersForMailboxOwner(IWDaldaTiaServer server, string mailboxOwner, ref IWObjects mappedFolders)
        {
            // Unlike GetMappedFoldersForDB, this passes a null database name together with the
            // owner id. Whatever comes back is appended to the caller's collection rather than
            // replacing it. The collection must be non-null, which Invoke ensures before calling.
            // A null result leaves it unchanged.
            Log.TraceEnter();

            bool bRetVal = false;
            try
            {
                if (null == server)
                {
                    Log.Debug("Invalid parameter: server");
                    return false;
                }

                IiClientV2 iiClient = server.RestService;
                if (null == iiClient)
                {
                    Log.Debug("ReST service is null");
                    return false;
                }

                if (string.IsNullOrEmpty(mailboxOwner))
                {
                    Log.Debug("Invalid parameter: mailboxOwner");
                    return false;
                }

                string errors = string.Empty;
                IWObjects mappedFolders2;
                iiClient.GetFilingFolders(null, mailboxOwner, out mappedFolders2, ref errors);
                if (null != mappedFolders2)
                {
                    mappedFolders.AppendWObjects(mappedFolders2);
                }
                bRetVal = true;
            }
            catch (Exception e)
            {
                Log.Fatal(e.Message);
                bRetVal = false;
            }
            finally
            {
                Log.TraceExit();
            }

            return bRetVal;
        }

        private bool ProcessAllMappedFolders(IWDaldaTiaServer oServer, ref IWObjects mappedFolders)
        {
            // Processes every enabled filing folder in the list for one server and ANDs their
            // results. It then records this server and the current time through
            // SetProcessedServer. That record is written even when a shutdown cut the loop short.
            Log.TraceEnter();

            bool blret = false;
            try
            {
                if (null == oServer)
                {
                    Log.Debug("Invalid parameter: server");
                    return false;
                }

                IiClientV2 iiClient = oServer.RestService;
                if (null == iiClient)
                {
                    Log.Debug("ReST service is null");
                    return false;
                }


                if (null == mappedFolders || 0 >= mappedFolders.Count)
                {
                    Log.Debug("_mappedFolders is empty");
                    return false;
                }

                bool bAllMFProcessedsuccesfully = true;

                bool bAllowExchangeLogon = false;
                // The flag is decided once per server. It is true when no record exists or when
                // IsServerLastProcessedInlast24Hours returns false. Example: the record names
                // server A, last synced 30 hours ago, so processing A makes the check return false
                // and the flag true. With the sync only 2 hours ago, the check returns true and
                // the flag stays false. Processing server B returns false, so the flag is true.
                if (!IsServerLastProcessedInlast24Hours(oServer) || string.IsNullOrEmpty(RegistryOptions.LastProcessedServer))
                {
                    bAllowExchangeLogon = true;
                }

                // Loop through each and start filing
                foreach (IWObject mappedFolder in mappedFolders)
                {
                    if (Scheduler.Instance.IsOutlookShutdownEventRaised())
                    {
                        break;
                    }

                    IWFilingFolder filingFolder = mappedFolder as IWFilingFolder;

                    // Objects that are not filing folders are skipped silently and do not affect
                    // the result. Disabled folders are skipped with a debug line.
                    if (null != filingFolder)
                    {
                        if (!filingFolder.enabled)
                        {
                            Log.Debug("Folder is not enabled for processing. Outlook Folder: " +
                                      filingFolder.folder_name);
                            continue;
                        }

                        bAllMFProcessedsuccesfully &= ProcessMappedFolder(ref oServer, filingFolder, bAllowExchangeLogon);
                    }
                }
                Log.Debug(string.Format("End ProcessAllMappedFolders '{0}'; time: {1:G}", oServer.Display_name, System.DateTime.Now));

                SetProcessedServer(oServer.Display_name);

                blret = bAllMFProcessedsuccesfully;
            }
            catch (Exception e)
            {
                Log.Fatal(e.ToString());
                blret = false;
            }
            finally
            {
                Log.TraceExit();
            }

            return blret;
        }

        protected string GetFullFolderPath(IWFilingFolder filingFolder,
                                           MAPIExFolder mxOutlookFolder)
        {
            // Used only for log text. It returns the folder's full path, or an empty string when
            // the folder is null or reading the path throws. filingFolder is read only for the log
            // line, so it must be non-null whenever the folder is.
            Log.TraceEnter();
            try
            {
                if (null != mxOutlookFolder)
                {
                    Log.Debug("Outlook folder with entry id: " + filingFolder.folder_entryid);
                    Log.Debug("getting FullFolderPath: " + mxOutlookFolder.FullFolderPath);
                    Log.TraceExit();
                    return mxOutlookFolder.FullFolderPath;
                }
            }
            catch (Exception e)
            {
                Log.Fatal(e.ToString());
            }
            Log.TraceExit();
            return "";
        }

        /// <summary>
        /// This method processes the folder
        /// </summary>
        /// <param name="oServer"></param>
        /// <param name="filingFolder"></param>
        /// <returns></returns>
        private bool ProcessMappedFolder(ref IWDaldaTiaServer oServer, IWFilingFolder filingFolder, bool bAllowExchangeLogon)
        {
            // Files one mapped folder in this order: replay pending marking requests, check that
            // the work folder exists and is writable, open the mailbox folder, then loop over
            // batches of unfiled and retry-filing messages, handing each batch to FileEmails. The
            // result is the AND of the FileEmails results, or false on any earlier failure. The
            // cursor and folder are detached in the finally block.
            Log.TraceEnter();
            bool blret = false;

            MAPIExFolder mxOutlookFolder = null;
            MAPIExCursor cursor = null;
            Log.Debug(string.Format("Begin ProcessMappedFolder filingFolder is {0}; time: {1:G}", filingFolder.folder_name, System.DateTime.Now));

            try
            {
                if (null == filingFolder)
                {
                    Log.Debug("filingFolder is null");
                    return false;
                }

                if (null == Scheduler.Instance.m_MXDefaultStore)
                {
                    Log.Debug("Default store is null");
                    return false;
                }

                //Process Unmarked items
                List<string> lstDoNotProcessList = new List<string>();
                // ProcessUnmarkedItems runs first so that it fills lstDoNotProcessList with the
                // entry ids of messages whose pending marking or deletion failed. The unfiled-item
                // passes below then skip those messages instead of filing them again.
                Log.Debug("Begin Calling ProcessUnmarkedItems for: " + filingFolder.folder_name);
                ProcessUnmarkedItems(ref oServer, filingFolder, ref lstDoNotProcessList);
                Log.Debug("End Calling ProcessUnmarkedItems for: " + filingFolder.folder_name);

                //Process Unfiled items
                bool bFileAsPrivate = false;
                // Look for profile-shareaccess=private.
                IWStrings otherProperties = filingFolder.other_properties;
                // If any of the folder's other properties contains the text
                // profile-shareaccess=private, private filing is turned on for every message in
                // this folder.
                if (null != otherProperties)
                {
                    for (int i = 0; i < otherProperties.Count; i++)
                    {
                        if (otherProperties.ItemByIndex(i).Contains("profile-shareaccess=private"))
                        {
                            bFileAsPrivate = true;
                        }
                    }
                }

                // Get work folder
                IiClientV2 iiClient = oServer.RestService;

                // Built as Database!folder_id; for example, database ACTIVE and folder 42 give
                // ACTIVE!42. It identifies the folder to the REST calls, and FileEmails later
                // receives it as sDestinationFolder.
                string srestworkfolderIdentifier =
                    filingFolder.Database + "!" +
                    filingFolder.folder_id;

                var destinationFolder = WCSCommonUtils.GetClassicFolderMoniker(filingFolder.Database, filingFolder.folder_id);

                string errors = string.Empty;
                IWFolder oWSFolder = null;
                iiClient.GetFolder(new WObject(filingFolder.Database, srestworkfolderIdentifier), out oWSFolder, ref errors);
                // When the work folder is missing and the error text parses to a code, every
                // unfiled message in the mailbox folder is marked as an error: FolderNotFound for
                // NRC_NO_RECORD, Unknown for any other code. Without a code nothing is marked, and
                // the folder is only logged and skipped.
                if (null == oWSFolder)
                {
                    var errorCode = string.Empty;
                    var errorDescription = string.Empty;
                    if (!string.IsNullOrEmpty(errors))
                    {
                        ResponseParser.Parse(errors, ref errorCode, ref errorDescription);
                    }

                    if (!string.IsNullOrEmpty(errorCode))
                    {
                        Log.Warn(errorDescription);

                        var filingFolderLocationNotAvailable = ErrorReasons.Unknown;
                        if (string.Compare("NRC_NO_RECORD", errorCode, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            filingFolderLocationNotAvailable = ErrorReasons.FolderNotFound;
                        }

                        MarkAllEmailsAsError(ref oServer, filingFolder, filingFolderLocationNotAvailable, errorDescription);
                    }

                    Log.Error(string.Format("Work Folder not found ({0})", srestworkfolderIdentifier));
                    return false;
                }

                // Only grant or read-write effective rights allow filing to go ahead. Any other
                // value marks all unfiled messages with InsufficientRights and returns false.
                var wsAccessRights = oWSFolder.EffectiveRights;
                if (WSAccessRights.IW_ACCESS_GRANT != wsAccessRights &&
                    WSAccessRights.IW_ACCESS_READ_WRITE != wsAccessRights)
                {
                    Log.Error(string.Format("Insufficient access rights on folder ({0}).", srestworkfolderIdentifier));
                    MarkAllEmailsAsError(ref oServer, filingFolder, ErrorReasons.InsufficientRights, string.Empty);
                    return false;
                }

                string sDestinationFolderPath = string.Empty;
                // The errors string from GetFolder is passed in again without being reset. Only an
                // empty path counts as failure here.
                iiClient.GetFolderPath(new WObject(filingFolder.Database, srestworkfolderIdentifier), out sDestinationFolderPath, ref errors);
                if (string.IsNullOrEmpty(sDestinationFolderPath))
                {
                    Log.Warn("Could not get Work folder path");
                    return false;
                }

                bool isMainMailbox = true;
                try
                {
                    // GetMapiFolder can change isMainMailbox, which is then passed to
                    // ParentMailboxType before any items are read. An exception here is logged and
                    // handled like a missing folder.
                    mxOutlookFolder = Scheduler.Instance.GetMapiFolder(filingFolder, ref isMainMailbox);
                }
                catch (Exception ex)
                {
                    Log.Debug("GetMAPIFolder didn't find folder obkect" + ex.ToString());
                }

                if (null == mxOutlookFolder)
                {
                    Log.Warn("Could not open Outlook folder with entry id: " +
                             filingFolder.folder_entryid);
                    return false;
                }
                else
                {
                    Log.Info("Processing folder: " + GetFullFolderPath(filingFolder, mxOutlookFolder));

                    // The work folder path gets a leading backslash, so Docs\Mail becomes
                    // \Docs\Mail. GetUnfiledItems receives this prefixed form, and so does
                    // FileEmails as sFilingLocation.
                    sDestinationFolderPath = @"\" + sDestinationFolderPath;

                    object oPackageItems = null;
                    System.Array oItems = null;
                    bool blResult = true;

                    mxOutlookFolder.ParentMailboxType(isMainMailbox);

                    bool isRetryMF = true;

                    // Each pass asks GetUnfiledItems for a batch of ConfigFileReader.BatchSize
                    // items, reusing the same cursor object, which is detached in finally. The
                    // loop repeats only when a pass returned exactly BatchSize items. With a size
                    // of 50, passes returning 50, 50 and 12 items run three times. A null package
                    // sets oItems to null, the length comparison fails, and that pass is the last.
                    do
                    {
                        if (Scheduler.Instance.IsOutlookShutdownEventRaised())
                        {
                            Log.Debug(string.Format("IsOutlookShutdownEventRaised; time: {0:G}", System.DateTime.Now));
                            break;
                        }

                        try
                        {
                            oPackageItems = null;
                            Log.Debug(string.Format("Begin Calling ProcessUnmarkedItems for '{0}'; time: {1:G}", filingFolder.folder_name, System.DateTime.Now));
                            oPackageItems = mxOutlookFolder.GetUnfiledItems(sDestinationFolderPath,
                                                                                            destinationFolder,
                                                                                            srestworkfolderIdentifier,
                                                                                            ConfigFileReader.ExcludedMessageClasses,
                                                                                            ConfigFileReader.BatchSize, ref cursor, isRetryMF);
                            Log.Debug(string.Format("End Calling ProcessUnmarkedItems for '{0}'; time: {1:G}", filingFolder.folder_name, System.DateTime.Now));
                        }
                        catch (Exception ex)
                        {
                            Log.Debug("Exception mxOutlookFolder.GetUnfiledItems " + ex.ToString());
                        }

                        // A null package does not end the loop. Retry-filing items can still be
                        // collected below, and oItems is cleared so that the previous pass's array
                        // is not processed again.
                        if (null == oPackageItems)
                        {
                            oItems = null;
                            Log.Info("No unfiled items in the folder " + GetFullFolderPath(filingFolder, mxOutlookFolder));
                        }
                        else
                        {
                            oItems = oPackageItems as System.Array;
                            // A non-null package that is empty, or is not an array, ends the loop
                            // at once. Unlike the null-package path above, retry-filing items are
                            // not collected in that case.
                            if ((null == oItems) || (0 >= oItems.Length))
                            {
                                Log.Info("No unfiled items in the folder " + GetFullFolderPath(filingFolder, mxOutlookFolder));
                                break;
                            }
                        }

                        // A new candidate list is built for each pass. Unfiled items are added
                        // first, then retry-filing items, and both are filtered against
                        // lstDoNotProcessList and against the candidates already collected.
                        List<WCSFilingRequest> lsFilingCandidates = new List<WCSFilingRequest>();
                        ProcessUnFiledItems(oItems, lstDoNotProcessList, lsFilingCandidates);

                        ProcessRetryFilingItems(mxOutlookFolder, lstDoNotProcessList, lsFilingCandidates);
                        if (lsFilingCandidates.Count == 0)
                        {
                            Log.Debug("No filing candidate items in the folder " + GetFullFolderPath(filingFolder, mxOutlookFolder));
                            break;
                        }

                        if (lsFilingCandidates.Count > 0)
                        {
                            Log.Debug("No of filing candidate items in the folder " + GetFullFolderPath(filingFolder, mxOutlookFolder));
                            blResult &= FileEmails(ref filingFolder, ref lsFilingCandidates, srestworkfolderIdentifier, bFileAsPrivate, sDestinationFolderPath);
                        }

                        // FileEmails leaves LastReturnCode at 429 when throttling was not cleared
                        // by a later success, and at 502 or 504 when a gateway error broke its
                        // loop. Any of these stops further batches for this folder. A successful
                        // filing inside FileEmails resets the code to 0.
                        if (Scheduler.Instance.LastReturnCode == 429 || Scheduler.Instance.LastReturnCode == 502 || Scheduler.Instance.LastReturnCode == 504) //XWCstoplimit or  bad gateway or gateway timeout time
                        {
                            Log.Debug("unfiled items message scheduler LastReurn code " + Scheduler.Instance.LastReturnCode.ToString());
                            break;
                        }

                    } while (ConfigFileReader.BatchSize == oItems?.Length);

                    blret = blResult;
                }
            }
            catch (Exception e)
            {
                Log.Fatal(e.ToString());
                blret = false;
            }
            finally
            {
                try
                {
                    // Runs on every exit, including the early returns above, so the cursor and
                    // folder are released whenever they were obtained. Errors while detaching are
                    // ignored.
                    if (null != cursor)
                        cursor.Detach();

                    if (null != mxOutlookFolder)
                        mxOutlookFolder.Detach();
                }
                catch { };

                Log.Debug(string.Format("End ProcessMappedFolder filingFolder is '{0}'; time: {1:G}", filingFolder.folder_name, System.DateTime.Now));

                Log.TraceExit();
            }
            return blret;
        }

        protected void ProcessUnFiledItems(System.Array unfiledItems,
            List<string> DoNotProcessList, List<WCSFilingRequest> filingCandidates)
        {
            // Adds each array entry as a new WCSFilingRequest unless it is not a MAPIExMessage,
            // has an empty entry id, or is listed in DoNotProcessList. The duplicate check uses
            // List.Contains, so it relies on how WCSFilingRequest defines equality. A null or
            // empty array adds nothing.
            if (null == unfiledItems || unfiledItems.Length == 0)
                return;
            for (int i = 0; i < unfiledItems.Length; i++)
            {
                MAPIExMessage mxOutlookMessage = unfiledItems.GetValue(i) as MAPIExMessage;

                if (null == mxOutlookMessage)
                {
                    Log.Debug("unfiled items message is null continue");
                    continue;
                }
                if (string.IsNullOrEmpty(mxOutlookMessage.EntryId))
                {
                    Log.Debug("unfiled items message EntryId is null or empty");
                    continue;
                }
                if (DoNotProcessList.Contains(mxOutlookMessage.EntryId))
                {
                    Log.Debug("unfiled items message is in DoNotProcessesList");
                    continue;
                }
                Log.Debug("unfiled items message add message to filing candidate " + mxOutlookMessage.EntryId);
                WCSFilingRequest wcsFilingRequest = new WCSFilingRequest(mxOutlookMessage);
                if (!filingCandidates.Contains(wcsFilingRequest))
                {
                    filingCandidates.Add(wcsFilingRequest);
                }
            }
        }

        protected void ProcessRetryFilingItems(MAPIExFolder mxOutlookFolder,
            List<string> DoNotProcessList, List<WCSFilingRequest> filingCandidates)
        {
            // Asks the folder for retry-filing items with a count of 50, separate from BatchSize,
            // and runs them through the same filter as unfiled items, including the duplicate
            // check. Exceptions are published to the cloud log and swallowed, leaving the
            // candidate list as it was.
            try
            {
                object oPackageItems = null;
                int itemcount = 50;
                oPackageItems = mxOutlookFolder.SafeGetItemsForRetryFiling(itemcount);
                if (null != oPackageItems)
                {
                    System.Array oItems = oPackageItems as System.Array;
                    ProcessUnFiledItems(oItems, DoNotProcessList, filingCandidates);
                }

            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.EXPT_METHOD, e, "ProcessRetryFilingItems");
            }
        }

        public void SetProcessedServer(string OServer)
        {
            // Writes a record of the form Server:name#LstSync:time, which
            // IsServerLastProcessedInlast24Hours parses back. The time is formatted with the
            // current culture and read back with DateTime.Parse. The reader compares the name
            // exactly, so case matters.
            try
            {
                RegistryOptions.LastProcessedServer = "Server:" + OServer + "#LstSync:" + System.DateTime.Now;
            }
            catch (Exception ex)
            {
                Log.Warn("Exception while setting Processed Server: " + ex.Message);
            }
        }

        protected bool IsServerLastProcessedInlast24Hours(IWDaldaTiaServer oServer)
        {
            // Returns false when another server is recorded, or when this server's record is at
            // least 24 hours old. Returns true when this server was recorded less than 24 hours
            // ago, when the record has no LstSync part, when there is no record at all, or when
            // reading the record throws.
            bool retval = true;

            try
            {
                int i = 0;
                string lstSync = string.Empty;
                string strLstSrvrStr = RegistryOptions.LastProcessedServer;
                if (!string.IsNullOrEmpty(strLstSrvrStr))
                {
                    i = strLstSrvrStr.IndexOf("Server:", StringComparison.OrdinalIgnoreCase);
                    int j = strLstSrvrStr.IndexOf("#", StringComparison.OrdinalIgnoreCase);
                    // The record starts with Server:, so i is 0 and the name runs from index 7 up
                    // to the first #. For Server:Alpha#LstSync:..., j is 12 and Substring(7, 5)
                    // gives Alpha.
                    string strLastSrvr = strLstSrvrStr.Substring(i + 7, j - 7);

                    if (strLastSrvr.Equals(oServer.Display_name))
                    {
                        retval = false;
                    }
                    if (!retval)
                    {
                        i = strLstSrvrStr.IndexOf("LstSync:", StringComparison.OrdinalIgnoreCase);
                        if (i > 0)
                        {
                            // Everything after LstSync: is taken as the timestamp. A record for
                            // this server without that part sets the result back to true.
                            lstSync = strLstSrvrStr.Substring((i + 8), (strLstSrvrStr.Length - (i + 8)));
                        }
                        else
                        {
                            retval = true;
                        }

                    }
                    if (!retval)
                    {
                        // A timestamp that DateTime.Parse cannot read throws into the catch below,
                        // which also returns true.
                        DateTime st = DateTime.Parse(lstSync);
                        if ((DateTime.Now - st).TotalHours >= 24)
                        {
                            retval = false;
                        }
                        else
                        {
                            retval = true;
                        }
                    }
                    // Applies to any non-empty record. A different recorded server gives false
                    // regardless of the steps above, which are skipped in that case.
                    if (!strLastSrvr.Equals(oServer.Display_name))
                    {
                        retval = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warn("Exception while reading InboxFilerSearchCriteria: " + ex.Message);
                retval = true;
            }

            return retval;
        }

        public bool IsCacheMode(IWFilingFolder filingFolder)
        {
            // Returns false only when the mapped mailbox folder opens and its
            // ContentCountFromOnline is above zero. A folder that cannot be opened, a zero count,
            // or an exception all return true.
            bool bIsServerLastProcesed = true;
            bool isMainMailbox = true;
            try
            {
                MAPIExFolder mxOutlookFolder = null;
                try
                {
                    mxOutlookFolder = Scheduler.Instance.GetMapiFolder(filingFolder, ref isMainMailbox);
                }
                catch (Exception ex)
                {
                    Log.Debug("GetMAPIFolder didn't find folder obkect" + ex.ToString());
                }

                if ((null != mxOutlookFolder) && (mxOutlookFolder.ContentCountFromOnline > 0))
                {
                    bIsServerLastProcesed = false;
                }

            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.EXPT_METHOD, e, "IsCacheMode");
            }

            return bIsServerLastProcesed;
        }

        /// <summary>
        /// Processes the items marked unfiled
        /// </summary>
        private void ProcessUnmarkedItems(ref IWDaldaTiaServer oServer, IWFilingFolder filingFolder, ref List<string> DoNotProcessList)
        {
            // Replays the WCS DB marking requests for this mailbox folder, server and database.
            // For each request the message is opened, marked as filed when the request status is
            // 0, and deleted when the status is 1 or DeleteAfterFiling is 1. The row is removed
            // once every required step has succeeded. A failing step adds the message's entry id
            // to DoNotProcessList, and the row's retry count or deletion state is updated as
            // described below.
            Log.TraceEnter();
            MAPIExFolder mxOutlookFolder = null;
            try
            {
                // Create a parameter map that will be used to fetch relevant mark as filed items.
                Hashtable markingRequestParameterMap = new Hashtable();
                // These four keys select the requests. They are the same StoreEntryId,
                // FolderEntryId, WorkServerName and WorkDatabaseName names that
                // StoreMarkingRequest writes.
                markingRequestParameterMap["StoreEntryId"] = filingFolder.store_entryid;
                markingRequestParameterMap["FolderEntryId"] = filingFolder.folder_entryid;
                markingRequestParameterMap["WorkServerName"] = oServer.Display_name;
                markingRequestParameterMap["WorkDatabaseName"] = filingFolder.Database;

                List<Hashtable> markingRequests = null;
                try
                {
                    m_oWCSDB.GetMarkingRequests(markingRequestParameterMap, out markingRequests);
                }
                catch (Exception ex)
                {
                    // A failing query is treated like an empty one. The folder is still filed
                    // afterwards, just with an empty DoNotProcessList.
                    Log.Debug("GetMarkingRequests. " + ex.ToString());
                    markingRequests = new List<Hashtable>();
                }

                // Check for null.
                if (null == markingRequests || 0 >= markingRequests.Count)
                {
                    Log.Debug("ProcessUnmarkedItems: MarkingRequests is null or Count is zero");
                    return;
                }

                foreach (Hashtable markingRequest in markingRequests)
                {
                    if (Scheduler.Instance.IsOutlookShutdownEventRaised())
                    {
                        Log.Debug("ProcessUnmarkedItems: Outlook shutdown raised");
                        break;
                    }

                    // The casts unbox row values as long and int. A value of another type, or a
                    // null FilingDate reaching DateTime.Parse for a status-0 row, throws, and the
                    // outer catch then ends processing of every remaining request for this folder.
                    long requestId = (long)markingRequest["REQUEST_ID"];
                    string sFilingMessageEntryId = markingRequest["MessageEntryId"] as string;
                    Log.Debug("ProcessUnmarkedItems: " + sFilingMessageEntryId);

                    #region Create WCSFilingResult from marking request Hash table

                    // Create a Filing result from the marking request.
                    string sFilingDate = markingRequest["FilingDate"] as string;
                    string sFilingFolder = markingRequest["FilingFolder"] as string;
                    int iFilingStatusCode = (int)markingRequest["FilingStatusCode"];
                    string sDocId = markingRequest["DocumentId"] as string;
                    int bDeleteAfterFiling = (int)markingRequest["DeleteAfterFiling"];
                    int nRetryCount = (int)markingRequest["RetryCount"];
                    int requestStatus = (int)markingRequest["RequestStatus"];

                    #endregion

                    MAPIExMessage oMessage = null;
                    try
                    {
                        oMessage = Scheduler.Instance.m_MXDefaultStore.OpenMessage(sFilingMessageEntryId);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Could not open message. " + ex.ToString());
                    }

                    // The default store is tried first. The mapped folder's own store is opened
                    // and tried only when that fails and the mapping's store entry id differs from
                    // the default store's.
                    if (null == oMessage)
                    {
                        MAPIExStore mxOutlookStore = null;

                        if (Scheduler.Instance.m_MXDefaultStore.EntryId != filingFolder.store_entryid)
                        {
                            mxOutlookStore = Scheduler.Instance.GetExStore(filingFolder);
                            if (null != mxOutlookStore)
                            {
                                try
                                {
                                    oMessage = mxOutlookStore.OpenMessage(sFilingMessageEntryId);
                                }
                                catch (Exception ex)
                                {
                                    Log.Error("Could not open message. " + ex.ToString());
                                }
                            }
                        }
                    }

                    // Check for null.
                    if (null == oMessage)
                    {
                        // A message that cannot be opened is blocked from filing for this run, and
                        // its row id is passed to UpdateRetryCount so repeated failures count
                        // toward ConfigFileReader.RetryCount.
                        DoNotProcessList.Add(sFilingMessageEntryId);
                        List<long> lookupIdsIncrementCount = new List<long>();
                        lookupIdsIncrementCount.Add(requestId);
                        m_oWCSDB.UpdateRetryCount(lookupIdsIncrementCount);
                        Log.Debug("Failed to open message for marking. It might have been permanently deleted.");
                        continue;
                    }

                    // Check for expiration of request.
                    if (ConfigFileReader.RetryCount <= nRetryCount)
                    {
                        DoNotProcessList.Add(sFilingMessageEntryId);
                        Log.Debug("ProcessUnmarkedItems: Added to DoNotProcessList retry exceeded " + sFilingMessageEntryId);
                        Log.Debug(string.Format("Failed to mark as Filed Subject: {0}", oMessage.Subject));
                        continue;
                    }

                    // For status 0, the filing result is rebuilt from the stored row (date,
                    // folder, status code, document id). The message class is set through
                    // SetMessageClass2, and the message is then marked as filed against
                    // Database!folder_id.
                    if (0 == requestStatus)
                    {
                        // Create a result holder.
                        WCSFilingResult oResult = new WCSFilingResult();

                        // Populate it.
                        oResult.FiledInfo.m_filingDate = DateTime.Parse(sFilingDate);
                        oResult.FiledInfo.m_filingfolder = sFilingFolder;
                        oResult.FiledInfo.m_filingStatusCode = iFilingStatusCode;
                        oResult.FiledInfo.m_docid = sDocId;
                        seldeRel.BackgroundFilingThread.SetMessageClass2(oMessage, null, oResult.FiledInfo);

                        string sFolderMoniker = filingFolder.Database + "!" + filingFolder.folder_id;

                        //Mark Message as filed and save the changes.
                        if (!MarkEmailAsFiled(ref oMessage, sFolderMoniker, oResult, filingFolder))
                        {
                            Log.Debug(string.Format("Failed to mark as Filed: {0}", oMessage.Subject));
                            oMessage.Detach();
                            DoNotProcessList.Add(sFilingMessageEntryId);
                            List<long> rowIds = new List<long>();
                            rowIds.Add(requestId);
                            m_oWCSDB.UpdateRetryCount(rowIds);
                            continue;
                        }
                    }

                    // Check if we need to delete the message.
                    if (1 == requestStatus ||
                        1 == bDeleteAfterFiling)
                    {
                        // Deletion runs after any marking above, so a status-0 row whose marking
                        // succeeded and whose DeleteAfterFiling is 1 is marked and deleted in the
                        // same pass.
                        Log.Debug("Deleting: " + oMessage.Subject);
                        if (!DeleteMessage(ref oMessage))
                        {
                            oMessage.Detach();
                            DoNotProcessList.Add(sFilingMessageEntryId);
                            // When the delete fails, a row not yet at status 1 is passed to
                            // MarkItemsToDelete, while a row already at status 1 gets its retry
                            // count raised instead. In both cases the row stays in the WCS DB for
                            // a later run.
                            if (1 != requestStatus)
                            {
                                List<long> mkdelRowIds = new List<long>();
                                mkdelRowIds.Add(requestId);
                                m_oWCSDB.MarkItemsToDelete(mkdelRowIds);
                            }
                            else
                            {
                                List<long> updretrCountRowIds = new List<long>();
                                updretrCountRowIds.Add(requestId);
                                m_oWCSDB.UpdateRetryCount(updretrCountRowIds);
                            }
                            continue;
                        }
                    }

                    //Delete the marking request.
                    List<long> delRowIds = new List<long>();
                    delRowIds.Add(requestId);
                    // The row is removed only here, after every step its status required has
                    // succeeded.
                    m_oWCSDB.DeleteMarkingRequests(delRowIds);
                    if (null != oMessage)
                    {
                        oMessage.Detach();
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Fatal(ex.ToString());
            }
            finally
            {
                // Save changes and detach.
                if (null != mxOutlookFolder)
                {
                    mxOutlookFolder.Detach();
                }

                Log.TraceExit();
            }
        }

        private bool DeleteMessage(ref MAPIExMessage mxMessage)
        {
            // Delete the email item.
            bool bret = false;
            try
            {
                // Deletes permanently when ConfigFileReader.DeletePermanently is 1; otherwise
                // false is passed to Delete. Any exception is reported as false, so callers keep
                // the marking request row.
                mxMessage.Delete(ConfigFileReader.DeletePermanently == 1);
                bret = true;
            }
            catch (Exception)
            {
                bret = false;
            }
            return bret;
        }

        /// <summary>
        /// This procedure file each message
        /// </summary>
        private bool FileEmails(ref IWFilingFolder filingFolder, ref List<WCSFilingRequest> filingRequests, string sDestinationFolder,
            bool bFileAsPrivate, string sFilingLocation)
        {
            // Files one batch of candidates. Rights on sDestinationFolder, the Database!folder_id
            // identifier, are checked through AddLocation. Then DoWork_WCS runs for each request
            // on a single BackgroundFilingThread, and the code acts on each FilingResult. Returns
            // false for an empty batch, a failed AddLocation, insufficient rights or an exception.
            // Otherwise it returns true, even when individual messages ended up in error state.
            Log.TraceEnter();
            bool bRetVal = false;
            try
            {
                if (null == filingRequests || 0 >= filingRequests.Count)
                {
                    Log.Warn("ImportEmails: oItemsToImport is null/collection is empty");
                    return false;
                }

                int nFiledItemsToImport = filingRequests.Count;
                Log.Debug("ImportEmails: Items to file: " + nFiledItemsToImport.ToString());

                // File the emails
                BackgroundFilingThread oBackgroundFilingThread = new BackgroundFilingThread();
                WSAccessRights wsAccessRights = WSAccessRights.IW_ACCESS_NONE;
                // AddLocation reports the effective rights through its ref argument, and only
                // grant or read-write continue. Otherwise every message in the batch is marked
                // InsufficientRights and detached, and false is returned.
                if (oBackgroundFilingThread.AddLocation(sDestinationFolder, ref wsAccessRights))
                {
                    if (WSAccessRights.IW_ACCESS_GRANT != wsAccessRights &&
                        WSAccessRights.IW_ACCESS_READ_WRITE != wsAccessRights)
                    {
                        Log.Warn("Insufficient access rights: " + wsAccessRights.ToString());
                        for (int i = 0; i < filingRequests.Count; i++)
                        {
                            MAPIExMessage oMessage = filingRequests[i].MXMessage;
                            if (null != oMessage)
                            {
                                MarkEmailAsError(ref oMessage, ErrorReasons.InsufficientRights, string.Empty);
                                oMessage.Detach();
                            }
                        }
                        return false;
                    }
                }
                else
                {
                    // When AddLocation fails and its error text parses to a code, all messages are
                    // marked as errors: FolderNotFound for NRC_NO_RECORD, otherwise Unknown
                    // carrying the parsed description. With no code, or no error text at all, the
                    // messages are left untouched and only a warning is logged.
                    if (!string.IsNullOrEmpty(oBackgroundFilingThread.ErrorMessage))
                    {
                        var errorCode = string.Empty;
                        var errorDescription = string.Empty;
                        ResponseParser.Parse(oBackgroundFilingThread.ErrorMessage, ref errorCode, ref errorDescription);

                        if (!string.IsNullOrEmpty(errorCode))
                        {
                            Log.Error(errorDescription);

                            var filingFolderLocationNotAvailable = ErrorReasons.Unknown;
                            if (string.Compare("NRC_NO_RECORD", errorCode, StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                filingFolderLocationNotAvailable = ErrorReasons.FolderNotFound;
                            }

                            // Filing folder not accessible.
                            for (int i = 0; i < filingRequests.Count; i++)
                            {
                                MAPIExMessage oMessage = filingRequests[i].MXMessage;
                                if (null != oMessage)
                                {
                                    MarkEmailAsError(ref oMessage, filingFolderLocationNotAvailable, errorDescription);
                                    oMessage.Detach();
                                }
                            }
                        }

                    }
                    Log.Warn("Failed to add location: " + sDestinationFolder);
                    return false;
                }

                // These settings are made once and shared by every request in the loop. m_storeid
                // is always the default store's entry id, including for folders opened from
                // another store.
                oBackgroundFilingThread.m_bWCS = true;
                oBackgroundFilingThread.m_storeid = Scheduler.Instance.m_MXDefaultStore.EntryId;
                oBackgroundFilingThread.FileAsPrivate = bFileAsPrivate;
                int currentIndex = 0;
                // currentIndex holds the index of the last request that got a 429 with a retry
                // delay. While m_nXRateLimitCount is above zero, the next pass jumps back to that
                // index once, so the same message is filed again after the sleep. A successful filing
                // resets the count to 0, and then the loop moves forward normally.
                for (int i = 0; i < filingRequests.Count; i++)
                {
                    if (Scheduler.Instance.IsOutlookShutdownEventRaised())
                    {
                        break;
                    }

                    // Check XrateLimit
                    if (m_nXRateLimitCount > 0 && currentIndex >= 0)
                    {
                        // Setting i here overrides the loop's own increment. After a 429 on
                        // request 3, the next pass files request 3 again rather than 4, once
                        // for each such 429.
                        i = currentIndex;
                        currentIndex = -1;
                    }

                    // The same BackgroundFilingThread is reused for every request. Each request is
                    // assigned, filed by DoWork_WCS, and its FilingResult is read back from the
                    // same request object.
                    oBackgroundFilingThread.WCSFilingRequest = filingRequests[i];

                    Log.Debug("Filing: " + filingRequests[i].MXMessage.Subject);

                    oBackgroundFilingThread.DoWork_WCS();

                    MAPIExMessage oMessage = filingRequests[i].MXMessage;
                    if (null != oMessage)
                    {
                        // A filing_option of 2 turns on deletion after filing. The value is stored
                        // in the marking request as DeleteAfterFiling, so ProcessUnmarkedItems can
                        // complete the delete on a later run.
                        bool bDeleteAttachment = (2 == filingFolder.filing_option) ? true : false;
                        bool bDeleteItem = false;
                        int markingRequestRowId = -1;

                        // Successful filing?                        
                        WCSFilingResult wcsFilingResult = filingRequests[i].FilingResult;
                        // A filed result clears the rate-limit count and LastReturnCode, which
                        // also lets ProcessMappedFolder go on fetching batches.
                        if (wcsFilingResult.IsFiled)
                        {
                            m_nXRateLimitCount = 0;
                            Scheduler.Instance.LastReturnCode = 0;


                            Log.Info(string.Format("Successfully Filed: {0}, {1}, DocNum: {2}, Private: {3}",
                                oMessage.Subject, sDestinationFolder, wcsFilingResult.FiledInfo.m_docid, bFileAsPrivate));

                            // Unconditionally store a mark as filed request.
                            markingRequestRowId = StoreMarkingRequest(oMessage.EntryId,
                                filingFolder,
                                wcsFilingResult,
                                bDeleteAttachment,
                                RequestStatus.ToBeMarkedAsFiled,
                                sFilingLocation);

                            // The marking request is written before the message is marked. If
                            // MarkEmailAsFiled fails below, bDeleteItem stays false and the row
                            // stays in the WCS DB for ProcessUnmarkedItems to retry. A -1 row id
                            // is only logged; marking still goes ahead.
                            if (-1 == markingRequestRowId)
                            {
                                Log.Error("Failed to create marking request in WCS Db");
                            }

                            // Applies the same normalization StoreMarkingRequest applies to its
                            // own copy: a folder value not starting with a backslash gets two in
                            // front, so Docs becomes \\Docs, and the message and the stored row
                            // carry the same form.
                            if (!wcsFilingResult.FiledInfo.m_filingfolder.StartsWith(@"\"))
                            {
                                wcsFilingResult.FiledInfo.m_filingfolder = @"\\" + wcsFilingResult.FiledInfo.m_filingfolder;
                            }

                            // Mark as Filed (Set Filing Folder and File Status)
                            if (MarkEmailAsFiled(ref oMessage, sDestinationFolder, wcsFilingResult, filingFolder))
                            {
                                bDeleteItem = true;
                            }
                        }
                        else if (!string.IsNullOrEmpty(wcsFilingResult.ErrorCode))
                        {
                            // A non-empty error code means the service rejected this message.
                            // NRC_ACCESS_DENIED maps to InsufficientRights, NRC_NO_RECORD to
                            // FolderNotFound, and any other code to Unknown, which writes the
                            // service's message text onto the mail.
                            Log.Warn(wcsFilingResult.ErrorMessage);

                            var filingError = ErrorReasons.Unknown;
                            if (string.Compare("NRC_ACCESS_DENIED", wcsFilingResult.ErrorCode, StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                filingError = ErrorReasons.InsufficientRights;
                            }
                            else if (string.Compare("NRC_NO_RECORD", wcsFilingResult.ErrorCode, StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                filingError = ErrorReasons.FolderNotFound;
                            }

                            MarkEmailAsError(ref oMessage, filingError, wcsFilingResult.ErrorMessage);
                        }
                        else if (wcsFilingResult.XRateLimit > 0 && m_nXRateLimitCount <= 20 && wcsFilingResult.LastReturnCode == 429)
                        {
                            // A 429 is retried while the count is 20 or less. The thread sleeps
                            // XRateLimit seconds (30 gives 30000 ms), records i so the next pass
                            // files this request again, and leaves the message attached for that
                            // retry. The 21st consecutive 429 still sleeps; a 22nd reaches the
                            // else branch and ends the batch.
                            Log.Info(string.Format("LastReturnCode:{0}, Sleeping mapped folder for:{1} seconds", wcsFilingResult.LastReturnCode, wcsFilingResult.XRateLimit));
                            Thread.Sleep(wcsFilingResult.XRateLimit * 1000);
                            // If the throttled request is the last one in the list, the loop ends
                            // before the jump back. It is not retried in this call, and
                            // LastReturnCode stays at 429, which stops ProcessMappedFolder's batch
                            // loop.
                            currentIndex = i;
                            m_nXRateLimitCount++;
                            Scheduler.Instance.LastReturnCode = wcsFilingResult.LastReturnCode;
                            Log.Info(string.Format("XRateLimit Retry count: {0}", m_nXRateLimitCount));
                        }
                        else
                        {
                            // Reached when the message was neither filed, nor rejected with an
                            // error code, nor retried after a 429. The batch ends when the retry
                            // count is above 20, or on a gateway 502 or 504, which is copied to
                            // LastReturnCode so ProcessMappedFolder stops too. Any other outcome
                            // leaves the message unfiled and moves on to the next request.
                            if (m_nXRateLimitCount > 20)
                            {
                                Log.Info(string.Format("Max XRateLimit Retry count: {0}", m_nXRateLimitCount));
                                // The message is detached here because break skips the detach at
                                // the end of the loop body.
                                oMessage.Detach();
                                break;
                            }

                            if (wcsFilingResult.LastReturnCode == 502 || wcsFilingResult.LastReturnCode == 504)
                            {
                                Scheduler.Instance.LastReturnCode = wcsFilingResult.LastReturnCode;
                                oMessage.Detach();
                                break;
                            }
                        }

                        // Check if we need to do post filing actions.
                        if (bDeleteItem)
                        {
                            // Post-filing steps run only after a successful mark. With deletion
                            // on, the row is first passed to MarkItemsToDelete, then the message
                            // is deleted, and the row is removed only if the delete worked;
                            // otherwise it stays for ProcessUnmarkedItems. Without deletion, the
                            // row is simply removed.
                            List<long> rowIds = new List<long>();
                            rowIds.Add(markingRequestRowId);
                            if (bDeleteAttachment)
                            {
                                if (-1 != markingRequestRowId)
                                {
                                    m_oWCSDB.MarkItemsToDelete(rowIds);
                                }
                                if (DeleteMessage(ref oMessage))
                                {
                                    m_oWCSDB.DeleteMarkingRequests(rowIds);
                                }
                            }
                            else if (-1 != markingRequestRowId)
                            {
                                m_oWCSDB.DeleteMarkingRequests(rowIds);
                            }
                        }

                        // Save changes and detach.
                        if (wcsFilingResult.LastReturnCode != 429)
                        {
                            // A throttled message stays attached because the next pass files the
                            // same request object again.
                            oMessage.Detach();
                        }
                    }
                }
                bRetVal = true;
            }
            catch (Exception ex)
            {
                bRetVal = false;
                Log.Fatal(ex.ToString());
            }
            finally
            {
                Log.TraceExit();
            }
            return bRetVal;
        }

        #region Marking 

        protected bool MarkEmailAsFiled(ref MAPIExMessage mxMessage,
                                        string sLocationMoniker,
                                        WCSFilingResult oFilingResult,
                                        IWFilingFolder filingFolder)
        {
            // Sets FilingFolderID on the message to the mapping's classic folder moniker and
            // clears the retry-filing marker. MarkAsFiledHandler then writes the filed state using
            // sLocationMoniker, which both callers pass as Database!folder_id, and its return
            // value is the result. A null argument returns false without touching the message.
            Log.TraceEnter();

            bool bRetVal = false;
            try
            {
                if ((null != mxMessage) && (null != oFilingResult) && (null != filingFolder))
                {
                    var sFolderMoniker = WCSCommonUtils.GetClassicFolderMoniker(filingFolder.Database, filingFolder.folder_id);
                    mxMessage.SetCustomProp("FilingFolderID", PropertySetId.PS_UserProperties, sFolderMoniker);
                    mxMessage.ClearRetryFilingMappedFolderProperty();

                    // If all previous tasks were sucessful, we need to Mark the Email as Filed
                    bRetVal = seldeRel.MarkAsFiledHandler.MarkMessageAsFiled(mxMessage, oFilingResult.FiledInfo, sLocationMoniker);
                    Log.Info(string.Format("Marked as Filed: {0}", mxMessage.Subject));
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

        private void MarkEmailAsError(ref MAPIExMessage mxMessage, ErrorReasons ErrorReason, string ErrorMessage)
        {
            // Saves the message's current class and icon into the filing-original properties
            // before switching it to the error message class. InsufficientRights and
            // FolderNotFound get fixed text; any other reason uses ErrorMessage, which may be
            // empty. Status code -1, icon -1 and the cleared retry marker are written in a single
            // SaveChanges. Exceptions are logged and not rethrown.
            Log.TraceEnter();
            try
            {
                string sErrorString;
                switch (ErrorReason)
                {
                    case (ErrorReasons.InsufficientRights):
                        sErrorString = "Insufficient Permission";
                        break;
                    case (ErrorReasons.FolderNotFound):
                        sErrorString = "Folder Not Found";
                        break;
                    case (ErrorReasons.Unknown):
                        sErrorString = ErrorMessage;
                        break;
                    default:
                        sErrorString = ErrorMessage;
                        break;
                }

                mxMessage.FilingOriginalClass = mxMessage.MessageClass;
                mxMessage.FilingOriginalIcon = mxMessage.IconIndex;
                mxMessage.FilingStatus = sErrorString;
                mxMessage.FilingStatusCode = -1;
                mxMessage.SetMessageClass("IPM.Note.WorkSite.Ems.Error");
                mxMessage.IconIndex = -1;

                mxMessage.ClearRetryFilingMappedFolderProperty();

                // Save changes.
                mxMessage.SaveChanges();

                Log.Info(string.Format("Marked as Error {0}: ", mxMessage.Subject));

            }
            catch (Exception ex)
            {
                Log.Fatal(ex.ToString());
            }
            Log.TraceExit();
        }

        private void MarkAllEmailsAsError(ref IWDaldaTiaServer oServer, IWFilingFolder filingFolder,
            ErrorReasons ErrorReason, string sErrorMessage)
        {
            // Marks every unfiled message in the mapped mailbox folder as an error with a single
            // reason. It walks GetUnfiledItems in BatchSize batches as ProcessMappedFolder does,
            // but without filing. It needs the work folder and its path to build the same
            // GetUnfiledItems arguments, so if either cannot be read it returns without marking
            // anything.
            Log.TraceEnter();
            MAPIExFolder mxOutlookFolder = null;
            MAPIExCursor cursor = null;
            try
            {
                if (null == filingFolder)
                {
                    Log.Debug("Invalid param-filingFolder");
                    return;
                }

                // Get work folder
                IiClientV2 iiClient = oServer.RestService;

                string srestworkfolderIdentifier =
                    filingFolder.Database + "!" +
                    filingFolder.folder_id;

                var destinationFolder = WCSCommonUtils.GetClassicFolderMoniker(filingFolder.Database, filingFolder.folder_id);

                string errors = string.Empty;
                IWFolder oWSFolder = null;
                iiClient.GetFolder(
                    new WObject(filingFolder.Database, srestworkfolderIdentifier),
                    out oWSFolder, ref errors);

                if (null == oWSFolder)
                {
                    Log.Error(string.Format("Could not open folder object ({0})", srestworkfolderIdentifier));
                    return;
                }

                string sDestinationFolderPath = string.Empty;
                iiClient.GetFolderPath(new WObject(filingFolder.Database, srestworkfolderIdentifier), out sDestinationFolderPath, ref errors);

                if (string.IsNullOrEmpty(sDestinationFolderPath))
                {
                    Log.Debug("Could not get destination folder path");
                    return;
                }

                bool isMainMailbox = true;
                try
                {
                    mxOutlookFolder = Scheduler.Instance.GetMapiFolder(filingFolder, ref isMainMailbox);
                }
                catch (Exception ex)
                {
                    Log.Debug("GetMAPIFolder didn't find folder obkect" + ex.ToString());
                }

                if (null == mxOutlookFolder)
                {
                    Log.Debug("Could not open Outlook folder with entry id: " +
                              filingFolder.folder_entryid);

                    return;
                }

                mxOutlookFolder.ParentMailboxType(isMainMailbox);

                // Loop through and mark all items as error
                Log.Debug("Mark all emails as error in folder: " + GetFullFolderPath(filingFolder, mxOutlookFolder));
                
                sDestinationFolderPath = @"\" + sDestinationFolderPath;

                object oPackageItems = null;
                System.Array oItems = null;
                // Exceptions from GetUnfiledItems are swallowed. A null package or an empty array
                // ends the loop, and a pass returning exactly BatchSize items asks for another
                // batch.
                do
                {
                    try
                    {
                        bool bMarkError = true;
                        oPackageItems = mxOutlookFolder.GetUnfiledItems(sDestinationFolderPath,
                                                                            destinationFolder,
                                                                            srestworkfolderIdentifier,
                                                                            ConfigFileReader.ExcludedMessageClasses,
                                                                            ConfigFileReader.BatchSize, ref cursor, bMarkError);
                    }
                    catch { };

                    if (null == oPackageItems)
                    {
                        Log.Info("No unfiled items in the folder");
                        break;
                    }

                    oItems = oPackageItems as System.Array;
                    if ((null == oItems) || (0 >= oItems.Length))
                    {
                        Log.Info("No unfiled items in the folder: " + GetFullFolderPath(filingFolder, mxOutlookFolder));
                        break;
                    }

                    for (int i = 0; i < oItems.Length; i++)
                    {
                        MAPIExMessage mxOutlookMessage = oItems.GetValue(i) as MAPIExMessage;

                        if (null == mxOutlookMessage)
                        {
                            Log.Debug("Could not read MAPIExMessage object");
                            continue;
                        }

                        // Each message is saved as an error and detached immediately; the cursor
                        // and folder are released in finally.
                        MarkEmailAsError(ref mxOutlookMessage, ErrorReason, sErrorMessage);
                        mxOutlookMessage.Detach();
                    }
                } while (ConfigFileReader.BatchSize == oItems?.Length);
            }
            catch (Exception ex)
            {
                Log.Fatal(ex.ToString());
            }
            finally
            {
                // Save changes and detach.
                try
                {
                    if (null != cursor)
                        cursor.Detach();

                    if (null != mxOutlookFolder)
                        mxOutlookFolder.Detach();
                }
                catch { }

                Log.TraceExit();
            }
        }
        #endregion
        #region WCSDB  update methods

        /// <summary>
        /// Stores the mark as filed request
        /// </summary>
        /// <param name="MessageEntryId"></param>
        /// <param name="filingFolder"></param>
        /// <param name="oFilingResult"></param>
        /// <param name="bDeleteAfterFiling"></param>
        /// <param name="requestStatus"></param>
        /// <param name="sFilingLocation"></param>
        /// <returns></returns>
        private int StoreMarkingRequest(string MessageEntryId, IWFilingFolder filingFolder, WCSFilingResult oFilingResult, bool bDeleteAfterFiling, RequestStatus requestStatus, string sFilingLocation)
        {
            // Writes one marking request to the WCS DB and returns the row id from
            // AddMarkingRequest, or -1 when building or writing the row throws.
            // ProcessUnmarkedItems reads back DocumentId, FilingDate, FilingFolder,
            // FilingStatusCode, DeleteAfterFiling and RequestStatus. DeleteAfterFiling is stored
            // as 1 or 0, and RequestStatus holds the enum value passed in.
            Log.TraceEnter();
            int nRetVal = -1;
            try
            {
                var sFilingFolder = oFilingResult.FiledInfo.m_filingfolder;
                // Leading backslashes are normalized before storing, so a filing folder Docs is
                // stored as \\Docs, while a value that already starts with a backslash is kept as
                // it is.
                if (!sFilingFolder.StartsWith(@"\"))
                {
                    sFilingFolder = @"\\" + sFilingFolder;
                }

                // Create a parameter map that we will use to update the WSCDb
                Hashtable parameterMap = new Hashtable();
                parameterMap["StoreEntryId"] = filingFolder.store_entryid;
                parameterMap["FolderEntryId"] = filingFolder.folder_entryid;
                parameterMap["MessageEntryId"] = MessageEntryId;
                parameterMap["WorkServerName"] = filingFolder.Server.Display_name;
                parameterMap["WorkDatabaseName"] = filingFolder.Database;
                parameterMap["WorkFolderId"] = filingFolder.folder_id;
                parameterMap["DocumentId"] = oFilingResult.FiledInfo.m_docid;
                parameterMap["FilingDate"] = oFilingResult.FiledInfo.m_filingDate;
                parameterMap["FilingLocation"] = sFilingLocation;
                parameterMap["FilingFolder"] = sFilingFolder;
                parameterMap["FilingStatus"] = FilingStatus.Filed();
                parameterMap["FilingStatusCode"] = oFilingResult.FiledInfo.m_filingStatusCode;
                parameterMap["DeleteAfterFiling"] = bDeleteAfterFiling ? 1 : 0;
                parameterMap["RequestStatus"] = requestStatus;

                // Use the EFSWrapper to update the WCSDb.
                nRetVal = m_oWCSDB.AddMarkingRequest(parameterMap);

            }
            catch (Exception ex)
            {
                nRetVal = -1;
                Log.Fatal(ex.ToString());
            }

            Log.TraceExit();
            return nRetVal;
        }
        #endregion
        #endregion
        #endregion
    }
}
