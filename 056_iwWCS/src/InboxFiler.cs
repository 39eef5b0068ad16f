using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Interop.MIVONOR;
using dalveMex;
using seldeRel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace iwWCS
{
    /// <summary>
    /// Class InboxFiler.  This class keeps some members which persist in between invokes
    /// </summary>
    public class InboxFiler
    {
        /// <summary>
        /// Folder type passed to CreateFolder for both search folders.
        /// </summary>
        private const int SEARCH_FOLDER = 2;
        private const int BATCH_SIZE = 200;
        /// <summary>
        /// These names identify the search folders created under the root.
        /// </summary>
        private const string SEARCH_FOLDER_NAME = "imWCSInboxFiler";
        private const string RETRY_FILING_SEARCH_FOLDER_NAME = "imWCSRetryFiler";

        /// <summary>
        /// -1 means no unit-test override of the filer type.
        /// </summary>
        private int m_iFilerTypeForUnitTest = -1;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static InboxFiler Instance { get; private set; } = new InboxFiler();

        public void EnableInboxFilerForUnitTesting()
        {
            Scheduler.Instance.SetOutlookLogonForUnitTest(true);
        }

        public void SetFilerTypeForUnitTest(int iFilerType)
        {
            // Negative values are ignored, so the override can't be reset to -1 through this
            // method.
            if (iFilerType >= 0)
            {
                m_iFilerTypeForUnitTest = iFilerType;
            }
        }

        /// <summary>
        /// List<string> of sub domains
        /// </summary>
        protected List<string> m_listSubdomain = new List<string>();

        /// <summary>
        /// Check if the current search criteria on the search folder is empty
        /// </summary>
        protected bool IsSearchCriteriaEmpty()
        {
            bool bIsSearchCriteriaEmpty = false;
            try
            {
                // A missing folder reports false, not empty.
                if (Scheduler.Instance.m_MXInboxFilerFolder != null)
                {
                    bIsSearchCriteriaEmpty = Scheduler.Instance.m_MXInboxFilerFolder.IsSearchCriteriaEmpty;
                }
                Log.Info("IsSearchCriteriaEmpty: " + bIsSearchCriteriaEmpty.ToString());
            }
            catch (Exception e)
            {
                // On an exception, the method reports false.
                Log.Error("IsSearchCriteriaEmpty: Exception at : " + e.Message);
            }
            return bIsSearchCriteriaEmpty;
        }

        /// <summary>
        /// Check if current search criteria changed
        /// </summary>
        protected bool IsSearchCriteriaChanged(string sSrchCriteria)
        {
            return IsUpdateSearchCriteria() || IsSearchCriteriaDateChanged(sSrchCriteria);
        }

        /// <summary>
        /// Will it be upgrade scenario
        /// </summary>
        protected bool IsUpdateSearchCriteria()
        {
            // Version 1 forces the criteria to be rebuilt, whatever the saved string holds.
            return RegistryOptions.SearchCriteriaVersion == 1;
        }

        /// <summary>
        /// Check if last sync time expired
        /// </summary>
        protected bool IsSearchCriteriaDateChanged(string sSrchCriteria)
        {
            bool bIsSearchCriteriaDateChanged = true;
            try
            {
                int nIndex = 0;
                // "LstSync:" must stay the last field of the criteria string. Everything before it
                // is compared, and the timestamp after it is parsed. If the marker is missing,
                // IndexOf gives -1 and Substring throws, so the catch below treats the criteria as
                // changed.
                nIndex = sSrchCriteria.IndexOf("LstSync:");
                string sNewSrchCriteria = sSrchCriteria.Substring(0, nIndex);
                string sDateTime = string.Empty;
                string sOldSearchCriteria = RegistryOptions.InboxFilerSearchCriteria;
                if (!string.IsNullOrEmpty(sOldSearchCriteria))
                {
                    // The saved string ends with its own timestamp, so a Contains on the new
                    // prefix matches only when every field except LstSync is unchanged.
                    bIsSearchCriteriaDateChanged = !(sOldSearchCriteria.Contains(sNewSrchCriteria));
                }
                if (bIsSearchCriteriaDateChanged == false)
                {
                    nIndex = sOldSearchCriteria.IndexOf("LstSync:");
                    // A marker at position 0 or a missing marker leaves no usable prefix, so the
                    // criteria are treated as changed.
                    if (nIndex > 0)
                    {
                        // 8 is the length of "LstSync:", so this takes the saved timestamp text up
                        // to the end of the string.
                        sDateTime = sOldSearchCriteria.Substring((nIndex + 8), (sOldSearchCriteria.Length - (nIndex + 8)));
                    }
                    else
                    {
                        bIsSearchCriteriaDateChanged = true;
                    }
                }
                if (bIsSearchCriteriaDateChanged == false)
                {
                    // The timestamp was written with DateTime.Now.ToString() and is parsed in the
                    // current culture. If it can't be parsed, the catch below forces a refresh.
                    DateTime lastSync = DateTime.Parse(sDateTime);
                    TimeSpan ts = DateTime.Now - lastSync;
                    // && binds tighter than ||. The folder is refreshed after 7 days only on a
                    // Saturday or Sunday, and after 14 days on any day. For example, a sync 8 days
                    // ago is kept on a Wednesday but refreshed on a Saturday.
                    if (ts.TotalDays >= 7 && (DateTime.Now.DayOfWeek == DayOfWeek.Sunday || DateTime.Now.DayOfWeek == DayOfWeek.Saturday) ||
                        ts.TotalDays >= 14)
                    {
                        bIsSearchCriteriaDateChanged = true;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Warn("Exception while reading InboxFilerSearchCriteria: " + e.Message);
                bIsSearchCriteriaDateChanged = true;
            }
            return bIsSearchCriteriaDateChanged;
        }

        /// <summary>
        /// save the search criteria in config
        /// </summary>
        protected void SaveSearchCriteriaInConfig(string sSrchCriteria)
        {
            RegistryOptions.InboxFilerSearchCriteria = sSrchCriteria;
            // Moving the version off 1 makes IsUpdateSearchCriteria false, so the upgrade refresh
            // happens only once.
            RegistryOptions.SearchCriteriaVersion = 2;
        }

        /// <summary>
        /// Get the root folder an cache it in Scheduler.
        /// </summary>
        /// <returns><c>true</c> if we have root folder, <c>false</c> otherwise.</returns>
        protected bool GetRootFolder()
        {
            /*
            This is the error condition as per new design.
            1) Only logon to outlook without user id.
            2) Folders and Store APIs fails
            */
            bool bRet = false;
            // Each handle is cached on Scheduler and fetched only while null. The method returns
            // true only when the root is found, which is the parent of the parent of the Inbox.
            if (Scheduler.Instance.MAPILogon())
            {
                if (Scheduler.Instance.m_MXDefaultStore == null)
                {
                    Scheduler.Instance.m_MXDefaultStore = Scheduler.Instance.m_MXSession.DefaultStore;
                }
                if (Scheduler.Instance.m_MXDefaultStore == null)
                {
                    Log.Error("Could not open default mailbox");
                }
                else
                {
                    string sStoreid = Scheduler.Instance.m_MXDefaultStore.EntryId;
                    if (string.IsNullOrEmpty(sStoreid))
                    {
                        Log.Error("StoreId is empty");
                    }
                    else
                    {
                        Log.Info("Default StoreId is " + sStoreid);
                        if (Scheduler.Instance.m_foldInbox == null)
                        {
                            Scheduler.Instance.m_foldInbox = Scheduler.Instance.m_MXDefaultStore.GetDefaultFolder(MAPIExDefaultFolders.olFolderInbox);
                        }
                        if (Scheduler.Instance.m_foldInbox == null)
                        {
                            Log.Warn("GetDefaultFolder couldn't find Inbox - " + sStoreid.ToString());
                        }

                        // Without an Inbox there is no parent to walk to, so the method returns
                        // false.
                        if (Scheduler.Instance.m_MsgFolderRoot == null && Scheduler.Instance.m_foldInbox != null)
                        {
                            Scheduler.Instance.m_MsgFolderRoot = Scheduler.Instance.m_foldInbox.GetParentFolder();
                        }
                        if (Scheduler.Instance.m_MsgFolderRoot != null)
                        {
                            if (Scheduler.Instance.m_Root == null)
                            {
                                Scheduler.Instance.m_Root = Scheduler.Instance.m_MsgFolderRoot.GetParentFolder();
                            }
                            if (Scheduler.Instance.m_Root != null)
                            {
                                bRet = true;
                            }
                        }
                    }
                }
            }
            return bRet;
        } // End GetRootFolder

        /// <summary>
        /// Gets the search folder.
        /// </summary>
        protected void GetSearchFolder()
        {
            if (Scheduler.Instance.m_MXInboxFilerFolder == null)
            {
                // This relies on m_Root being set by a successful GetRootFolder. Invoke calls that
                // first.
                Scheduler.Instance.m_MXInboxFilerFolder = Scheduler.Instance.m_Root.CreateFolder(SEARCH_FOLDER_NAME, SEARCH_FOLDER);
            }
        }

        /// <summary>
        /// Gets the search folder for retry filing.     
        /// </summary>
        protected void GetSearchFolderForRetryFiling()
        {
            /*
             Set the folder search criteria for retry filing in below condition (If retry filing is enabled):
             1. Client update testing
             2. Previously uploaded files are overwritten
             3. Value changes from 0 to 1 in config
             */

            if (Scheduler.Instance.m_MXRetryFilingSearchFolder == null)
            {
                Scheduler.Instance.m_MXRetryFilingSearchFolder = Scheduler.Instance.m_Root.CreateFolder(RETRY_FILING_SEARCH_FOLDER_NAME, SEARCH_FOLDER);
            }

            if (Scheduler.Instance.m_MXRetryFilingSearchFolder != null)
            {
                bool boolIsSearchCriteriaEmpty = Scheduler.Instance.m_MXRetryFilingSearchFolder.IsSearchCriteriaEmpty;
                // The retry criteria are reset when the config flag is 1 or the folder has no
                // criteria. The flag is cleared only after the set succeeds, so a failure retries
                // next time.
                if ((RegistryOptions.RetryFilingSearchCriteria == 1 || boolIsSearchCriteriaEmpty)
                    && Scheduler.Instance.m_MXRetryFilingSearchFolder.SetRetryFilingSearchCriteria(Scheduler.Instance.m_MsgFolderRoot.EntryId))
                {
                    RegistryOptions.RetryFilingSearchCriteria = 0;
                }
            }
        }

        /// <summary>
        /// Creates the and set search criteria.
        /// </summary>
        /// <returns><c>true</c> if successfully created/established search criteria, <c>false</c> otherwise.</returns>
        private bool CreateAndSetSearchCriteria()
        {
            Log.TraceEnter();
            bool bRet = false;
            // Criteria are only evaluated when no filer folder handle is cached. After that, every
            // invoke reuses the handle until Invoke detaches it on failure.
            if (Scheduler.Instance.m_MXInboxFilerFolder == null)
            {
                GetSearchFolder();

                // keep all over the time.
                GetSearchFolderForRetryFiling();

                if (Scheduler.Instance.m_MXInboxFilerFolder != null)
                {
                    string sSubDomain = string.Empty;
                    int nInboxFilerType = 0;
                    // The result looks like "a.com;b.com;", always with a trailing semicolon, and
                    // empty when the list is empty.
                    foreach (string subdomain in m_listSubdomain)
                    {
                        sSubDomain += subdomain;
                        sSubDomain += ";";
                    }
                    string sSrchCriteria = string.Empty;
                    // Bit flags: 1 for client-side send-and-file, 2 for the inbox filer, 3 for
                    // both, 0 for neither. A unit-test override of 0 or 1 sets the matching bit.
                    if (ConfigFileReader.ClientSideSendAndFile || m_iFilerTypeForUnitTest == 0)
                    {
                        nInboxFilerType = 1;
                    }
                    if (ConfigFileReader.EnableInboxFiler || m_iFilerTypeForUnitTest == 1)
                    {
                        nInboxFilerType += 2;
                    }

                    // Order matters, because the comparison is on this exact text. Field order,
                    // the subdomain order and the trailing "LstSync:" position must stay stable,
                    // or every invoke counts as a change.
                    sSrchCriteria = "FID:" + ConfigFileReader.FirmID + "#SubDm:" + sSubDomain + "#DaysToRgrss:" + ConfigFileReader.RegressNumOfDaysInboxFiler.ToString()
                        + "#InSts:" + ConfigFileReader.EnableInboxFilerReprocessMode.ToString() + "#ExcludeDrft:YES" + "#TrnspHeader:" + nInboxFilerType.ToString()
                        + "#Ver:10.3.0.0" + "#LstSync:" + DateTime.Now.ToString();

                    if (IsSearchCriteriaChanged(sSrchCriteria) || IsSearchCriteriaEmpty())
                    {
                        bool boolSkipFilingFlag = false;
                        /*
                         * First time/upgrade Inbox Filer will false(will consider all email items and not skip any)
                         */
                        if (ConfigFileReader.EnableInboxFilerReprocessMode.ToUpper() != "TRUE")
                        {
                            // Only a reprocess value of "TRUE" (any case) leaves the skip flag
                            // false.
                            boolSkipFilingFlag = true;
                        }
                        string sFilingUniqueKey = "[";
                        sFilingUniqueKey += ConfigFileReader.FirmID;
                        sFilingUniqueKey += "-";
                        if (Scheduler.Instance.m_MXInboxFilerFolder.SetInboxFilerSearchCriteria(sFilingUniqueKey, sSubDomain, ConfigFileReader.RegressNumOfDaysInboxFiler,
                            Scheduler.Instance.m_MsgFolderRoot.EntryId, boolSkipFilingFlag, nInboxFilerType))
                        {
                            // The criteria and version are saved only after the folder accepts
                            // them. A failed set leaves the old values, so the next invoke tries
                            // again.
                            SaveSearchCriteriaInConfig(sSrchCriteria);
                            bRet = true;
                        }
                    }
                    else
                    {
                        bRet = true; // Search criteria same
                    }
                }
            }
            else
            {
                bRet = true; // Search criteria already created and set search criteria already
            }
            Log.TraceExit();
            return bRet;
        } // End CreateAndSetSearhCriteria

        /// <summary>
        /// Import emails from search folder.
        /// </summary>
        /// <param name="objLatestItems">The object of latest items.</param>
        /// <param name="sStoreid">Store Id.</param>
        /// <returns><c>true</c>.</returns>
        protected bool ImportEmails(ref object objLatestItems, string sStoreid)
        {
            Log.TraceEnter();
            if (objLatestItems == null)
            {
                Log.Warn("ImportEmails: objLatestItems is null");
                Log.TraceExit();
                return true;
            }

            // A non-array result is treated like an empty one. This method always returns true.
            Array messages = objLatestItems as Array;
            if (messages == null)
            {
                Log.Debug("ImportEmails: Didn't find any emails for Inbox Filer", 0);
                Log.TraceExit();
                return true;
            }

            int nMessages = messages.GetLength(0);
            if (nMessages > 0)
            {
                Log.Info("ImportEmails: Found " + nMessages.ToString() + " items for Inbox Filer");
            }

            for (int i = 0; i < nMessages; i++)
            {
                // Check for Shutdown event in while loop, this will make sure that loop will exit as soon as shutdown event is raised.
                if (Scheduler.Instance.IsOutlookShutdownEventRaised())
                {
                    break;
                }

                // Entries that are not MAPIExMessage are skipped.
                if (messages.GetValue(i) is MAPIExMessage messageItem)
                {
                    using (IMapiMessageWrapper oMapiMessageWrapper = MapiMessageWrapper.GetInstance(messageItem, sStoreid))
                    {
                        bool bDoNotUpload = false;
                        oMapiMessageWrapper.Upload(m_listSubdomain, out bDoNotUpload);

                        // The retry mark is cleared only when the upload was not skipped.
                        // Otherwise the message stays in the retry search folder for a later pass.
                        if (bDoNotUpload == false)
                        {
                            //removed retry filing prop
                            messageItem.ClearRetryFilingProperty();
                            // The cleared property is kept only after SaveChanges.
                            messageItem.SaveChanges();
                        }
                    }
                }
            } // End for

            Log.TraceExit();
            return true;
        } // End ImportEmails

        /// <summary>
        /// Process each message in search folder
        /// </summary>
        /// <param name="sStoreid">Store ID</param>
        /// <param name="oMapiFolder">IMAPIExFolder object</param>
        protected void ProcessAllEMails(string sStoreid, MAPIExFolder oMapiFolder)
        {
            // Loop till all emails have been processed, in batches of at most BATCH_SIZE
            // (initial BATCH_SIZE while initializing, then up to BATCH_SIZE while getting next Items)
            // until the configured total batch size is reached.
            int iTotalNumEmails = ConfigFileReader.InboxFilerTotalBatchSize;
            // Running count of items requested. With a configured total of 500, the requests are
            // 200, 200 and then 100, and the loop stops at 500. Totals below 200 are raised to
            // 200.
            int iCheckTotalNumEmails = InboxFiler.BATCH_SIZE;
            int nextCheck = 0;
            /* Verify batch size configured value*/
            if (iTotalNumEmails < InboxFiler.BATCH_SIZE)
            {
                iTotalNumEmails = InboxFiler.BATCH_SIZE;
            }
            // A null folder gives a null result, and the loop is skipped.
            object result = oMapiFolder?.GetItemsFromInboxFilerSearchFolder(InboxFiler.BATCH_SIZE);
            while (result != null)
            {
                if (!(result is Array results) || results.Length == 0)
                {
                    break;
                }
                ImportEmails(ref result, sStoreid);
                // A batch shorter than BATCH_SIZE means the folder is exhausted.
                if (results.Length < InboxFiler.BATCH_SIZE)
                {
                    break;
                }

                nextCheck = iTotalNumEmails - iCheckTotalNumEmails;
                if (nextCheck <= 0)
                {
                    break;
                }

                // Each follow-up request is capped at BATCH_SIZE even when more of the total
                // remains.
                if (nextCheck > InboxFiler.BATCH_SIZE)
                {
                    nextCheck = InboxFiler.BATCH_SIZE;
                }
                iCheckTotalNumEmails = iCheckTotalNumEmails + nextCheck;

                Log.Debug("Call GetNextItemsFromInboxFilerSearchFolder", 0);
                result = oMapiFolder?.GetNextItemsFromInboxFilerSearchFolder(nextCheck);
            }// End While Loop
        }

        /// <summary>
        /// Invokes this instance.
        /// </summary>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        public virtual bool Invoke()
        {
            Log.TraceEnter();
            bool bRet = false;

            try
            {
                if (Scheduler.Instance.IsOutlookShutdownEventRaised() == false)
                {
                    // Get the domain/subdomains. These domains are appended to filing number to make the filing number unique
                    foreach (IWDaldaTiaServer svr in ObjectsCreator.GetServerManager.Invoke().AllServers)
                    {
                        IWOptionKeys optionkeys = svr.SysConfigurations;
                        string subdomain = optionkeys?.ValueByName("im.email.domain")?.ToString();
                        if (String.IsNullOrEmpty(subdomain))
                        {
                            //Fetch in lagacy way
                            subdomain = optionkeys?.ValueByName("Email Domain")?.ToString();
                        }

                        if (!String.IsNullOrEmpty(subdomain))
                        {
                            if (!m_listSubdomain.Contains(subdomain))
                            {
                                m_listSubdomain.Add(subdomain);
                            }
                        }
                        else
                        {
                            Log.Debug("Email Domain is empty ", 0);
                        }
                    }
                    // With no subdomain, nothing is filed and Invoke returns false.
                    if (m_listSubdomain.Count() == 0)
                    {
                        Log.Warn("Couldn't find subdomain");
                    }
                    else
                    {
                        // All later folder work depends on m_Root and m_MsgFolderRoot, which are
                        // resolved here.
                        if (!GetRootFolder()) /*Mandatory as it retun _Root folder all upcoming operation depends on _Root */
                        {
                            Log.Warn("Failed to find Root folder or MsgFolderRoot EntryID is null, ");
                        }
                        else
                        {
                            string storeid = Scheduler.Instance.m_MXDefaultStore.EntryId;

                            // An empty message-root entry ID returns true without filing.
                            if (Scheduler.Instance.m_Root != null && Scheduler.Instance.m_MsgFolderRoot.EntryId != null &&
                                Scheduler.Instance.m_MsgFolderRoot.EntryId.Length > 0)
                            {
                                if (CreateAndSetSearchCriteria() == false)
                                {
                                    Log.Error("Failed to create or set search folder for Inbox Filer, " + storeid.ToString());
                                    // The handle is dropped so the next invoke recreates the
                                    // folder and re-evaluates its criteria.
                                    Scheduler.Instance.m_MXInboxFilerFolder?.Detach();
                                    Scheduler.Instance.m_MXInboxFilerFolder = null;
                                }
                                else
                                {
                                    ProcessAllEMails(storeid, Scheduler.Instance.m_MXInboxFilerFolder);


                                    Log.Info("Process RetryFiler folder, ");
                                    // The retry folder is processed after the filer folder. A null
                                    // retry folder is handled inside ProcessAllEMails.
                                    ProcessAllEMails(storeid, Scheduler.Instance.m_MXRetryFilingSearchFolder);

                                    bRet = true;
                                }
                            }
                            else
                            {
                                bRet = true;
                            }
                        }
                    }
                } // End if not outlook shutdown raised
            } // Allows us to finish up because we are shutting down
            catch (Exception e)
            {
                // Any exception makes this invoke report false.
                Log.Fatal(e.ToString());
                bRet = false;
            }
            Log.TraceExit();
            return bRet;
        }
    } // End Class InboxFiler
    /// <summary>
    /// Wraps a thread created from the given start delegate. The thread does not run until Start is
    /// called.
    /// </summary>
    public class WThreadWrapper : IWThreadWrapper
    {
        /// <summary>
        /// Instance of System.Threading.Thread class
        /// </summary>
        private readonly System.Threading.Thread m_oThread;

        /// <summary>
        /// Gets the Instance of WThreadWrapper class
        /// </summary>
        /// <param name="start">System.Threading.ThreadStart</param>
        public static IWThreadWrapper GetInstance(System.Threading.ThreadStart start)
        {
            return new WThreadWrapper(start);
        }

        /// <summary>
        /// Constructor of WThreadWrapper class
        /// </summary>
        /// <param name="start">System.Threading.ThreadStart</param>
        private WThreadWrapper(System.Threading.ThreadStart start)
        {
            m_oThread = new System.Threading.Thread(start);
        }

        /// <summary>
        /// Start the Thread object
        /// </summary>
        public void Start()
        {
            m_oThread.Start();
        }
    }
} // End Namespace iwWCS
