using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using daldaTia.Utilities;
using dalveMexObjects;
using Interop.MIVONOR;
using TORDETOR;

namespace dalveMex
{
    /// <summary>
    /// The filing engine's access to its two local databases: the suggestion database (filing
    /// requests and tasks, tracker jobs, the locations suggested for later mail) and the WCS
    /// database (marking requests of the mapped folders, known folder paths).
    /// </summary>
    public class iwovEFSWrapper : IEFSWrapper, daldaTia.IWInterfaces.IWWcsRepository, IDisposable
    {
        /// <summary>The suggestion database's GUID, which queued messages carry to tell which database queued them.</summary>
        public static string DatabaseGUID { get; private set; } = string.Empty;

        private SuggestionDatabase m_oSuggestionDb;
        private WCSDatabase m_oWCSDb;
        private string m_sStoreOwner = string.Empty;

        private WQueryAgent Suggestions
        {
            get
            {
                if (m_oSuggestionDb == null)
                    m_oSuggestionDb = DatabaseFactory.GetSuggestionDatabase();
                return m_oSuggestionDb.Agent as WQueryAgent;
            }
        }

        private WCSQueryAgent WCS
        {
            get
            {
                if (m_oWCSDb == null)
                    m_oWCSDb = DatabaseFactory.GetWCSDatabase();
                return m_oWCSDb.Agent as WCSQueryAgent;
            }
        }

        #region Suggestion database (filing engine)

        /// <summary>Opens the suggestion database for the mailbox owner and reads its GUID.</summary>
        public bool Initialize(string sStoreOwner, IMAPIExSession oSession)
        {
            m_sStoreOwner = sStoreOwner ?? string.Empty;
            try
            {
                WQueryAgent agent = Suggestions;
                DatabaseGUID = agent?.DatabaseInfo?.GUID ?? string.Empty;
                return agent != null;
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.ERR_CATCH, ex, "iwovEFSWrapper.Initialize");
                return false;
            }
        }

        /// <summary>The request of an e-mail (entry id "EMail") filed to a location ("Location"); 0 when none.</summary>
        public int GetRequestID(Hashtable htFilingRequest)
        {
            return Suggestions?.FilingRequests.GetRequestID(htFilingRequest["EMail"] as string, htFilingRequest["Location"] as string) ?? 0;
        }

        /// <summary>0 when the statuses were written.</summary>
        public int UpdateFilingStatus(Hashtable htFilingRequest)
        {
            return Suggestions?.FilingRequests.UpdateFilingStatuses(htFilingRequest) ?? -1;
        }

        public FilingTasks GetAllFilingTasks(List<int> listRequestIDs)
        {
            return Suggestions?.FilingTasks.SelectAll(listRequestIDs, ConfigFileReader.FilingRetryCount, int.MaxValue);
        }

        public int UpdateEMFilingTaskStatus(IFilingTask oFilingTask, int nTaskStatus)
        {
            return Suggestions?.FilingTasks.UpdateStatus(oFilingTask, nTaskStatus) ?? -1;
        }

        public void IncrementEMTaskRetryCount(IFilingTask oFilingTask)
        {
            Suggestions?.FilingTasks.IncrementRetryCount(oFilingTask.RequestID);
        }

        public void IncrementEMTaskRetryCount(FilingTasks oFilingTasks)
        {
            var ids = oFilingTasks?.GetTasks().Select(t => t.RequestID).Distinct().ToList();
            if (ids?.Count > 0)
                Suggestions?.FilingTasks.IncrementRetryCount(ids);
        }

        public IFilingTasks SelectTasksByEntryIdOrSearchKey(string sEntryId, string sSearchKey, int nMaxRows)
        {
            return Suggestions?.FilingTasks.SelectByEntryIdOrSearchKey(sEntryId, sSearchKey, nMaxRows);
        }

        public TrackerJobs GetAllTrackerJobs(List<int> listRequestIDs)
        {
            return Suggestions?.TrackerJobs.GetAllTrackerJobs(listRequestIDs, ConfigFileReader.FilingRetryCount);
        }

        public bool SetDocumentIdOnTrackerJob(IFilingTask oFilingTask, string sDocumentId)
        {
            return Suggestions?.TrackerJobs.SetDocumentIdOnTrackerJob(oFilingTask.TaskID, sDocumentId) ?? false;
        }

        public bool IncrementTrackerJobRetryCount(int nJobId)
        {
            return Suggestions?.TrackerJobs.IncrementTrackerJobRetryCount(nJobId) ?? false;
        }

        public bool UpdateTrackerJobStatus(int nJobId, int nStatus)
        {
            return Suggestions?.TrackerJobs.UpdateTrackerJobStatus(nJobId, nStatus) ?? false;
        }

        /// <summary>
        /// Records each location the message was filed to as a suggestion, with the message's
        /// subject and conversation, and (bWithActors) its other parties, so later mail of the same
        /// thread or people is offered the same locations.
        /// </summary>
        public void AddToFilingSuggestionsUsingMAPI(List<LocationInfo> listLocations, MAPIExMessage oMessage, bool bFileAsPrivate, bool bWithActors)
        {
            if (listLocations == null || oMessage == null || Suggestions == null)
                return;
            string sActors = bWithActors
                ? oMessage.GetActors(ConfigFileReader.MaxRecipientsForSuggestion, m_sStoreOwner, string.Empty)
                : string.Empty;
            foreach (LocationInfo location in listLocations)
            {
                location.FileAsPrivate = bFileAsPrivate;
                Hashtable ht = location.ToHashTable();
                if (ht == null)
                    continue;
                ht["Subject"] = oMessage.Subject;
                ht["ConversationThread"] = oMessage.ConversationIndex;
                ht["Actors"] = sActors;
                Suggestions.Locations.Add(ht);
            }
        }

        #endregion

        #region WCS database (IEFSWrapper)

        /// <summary>The mailbox sync backlog and catch-up tables of the WCS database.</summary>
        public object GetBusinessObject(daldaTia.IWInterfaces.EFS_BUSINESSOBJECT businessObject) =>
            businessObject == daldaTia.IWInterfaces.EFS_BUSINESSOBJECT.MAILBOXSYNC_BACKLOG ? WCS?.WMailboxSyncBackLog
            : businessObject == daldaTia.IWInterfaces.EFS_BUSINESSOBJECT.MAILBOXSYNC_CATCHUP ? (object)WCS?.WMailboxSyncCatchup : null;

        public bool Initialize()
        {
            try
            {
                return WCS != null;
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.ERR_CATCH, ex, "iwovEFSWrapper.Initialize");
                return false;
            }
        }

        public bool AddMarkingRequests(List<Hashtable> MarkingRequests) => WCS?.MarkingRequests.Add(MarkingRequests) > 0;

        public int AddMarkingRequest(Hashtable MarkingRequest) => WCS?.MarkingRequests.Add(MarkingRequest) ?? -1;

        public void GetMarkingRequests(Hashtable SearchParams, out List<Hashtable> MarkingRequests)
        {
            MarkingRequests = WCS?.MarkingRequests.Select(SearchParams) ?? new List<Hashtable>();
        }

        public bool DeleteMarkingRequests(List<long> RequestIds) => WCS?.MarkingRequests.Delete(RequestIds) ?? false;

        public bool UpdateRetryCount(List<long> RequestIds) => WCS?.MarkingRequests.UpdateRetryCount(RequestIds) ?? false;

        public bool MarkItemsToDelete(List<long> RequestIds) => WCS?.MarkingRequests.MarkForDeletion(RequestIds) ?? false;

        /// <summary>Folder paths are known from the suggestion database's locations.</summary>
        public Hashtable[] GetFolderPathsByMoniker(string[] sMonikers) => Suggestions?.Locations.GetFolderPathsByMoniker(sMonikers) ?? new Hashtable[0];

        public Hashtable GetLocationByMoniker(string sMoniker) => Suggestions?.Locations.GetLocationByMoniker(sMoniker);

        #endregion

        public void Dispose()
        {
            m_oSuggestionDb?.Dispose();
            m_oWCSDb?.Dispose();
            m_oSuggestionDb = null;
            m_oWCSDb = null;
        }
    }
}
