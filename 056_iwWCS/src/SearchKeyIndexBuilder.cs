using System;
using daldaTia.Utilities;
using seldeRel;
using dalveMex;
using daldaTia.iwObjects;
using Interop.MIVONOR;

namespace iwWCS
{
    /// <summary>
    /// This class maintains a Search Key Index to facilitate the quick lookup of
    /// queued up Exchange messages during the inbox filer process.
    /// </summary>
    public class SearchKeyIndexBuilder
    {
        private const int DEFAULT_BATCH_SIZE = 200;

        /// <summary>
        /// Protected constructor - All functionality is in static methods
        /// </summary>
        protected SearchKeyIndexBuilder()
        {
        }

        /// <summary>
        /// Updates the Search Key Index for all Exchange stores.
        /// </summary>
        public static bool Invoke()
        {
            // Returns true only if at least one Exchange store was processed. The map is only
            // written to disk in that case.
            var anyNewMessagesAdded = false;

            try
            {
                if (Scheduler.Instance.MAPILogon())
                {
                    if (null != Scheduler.Instance.m_MXSession)
                    {
                        var stores = MAPICollection<MAPIExStore>.Create(Scheduler.Instance.m_MXSession.Stores);
                        var searchKeyMap = SearchKeyMap.CreateInstance();
                        foreach (MAPIExStore store in stores) 
                        {
                            if (Scheduler.Instance.IsOutlookShutdownEventRaised())
                            {
                                // A shutdown abandons the run without writing, and the result is
                                // false even if stores were already processed.
                                anyNewMessagesAdded = false;
                                break;
                            }
                            if (store.IsExchangeStore() && BuildSearchKeyMapOfQueuedMessages(store, searchKeyMap))
                            {
                                anyNewMessagesAdded = true;
                            }
                        }

                        if (anyNewMessagesAdded)
                        {
                            searchKeyMap.WriteToDisk();
                        }
                    }
                }    
            }
            catch (Exception genEx)
            {
                WProdCloudLog.PublishException(ExceptionType.daldaTiaLogonError, genEx, genEx.Message);
            }

            return anyNewMessagesAdded;
        }

        /// <summary>
		/// Adds the contents of an InboxFilerSearchFolder's restriction to the SearchKeyMap
		/// </summary>
		/// <param name="store">The store to get the InboxFilerSearchFolder from</param>
		/// <param name="searchKeyMap">The SearchKeyMap to store the search keys and entryids in</param>
		protected static bool BuildSearchKeyMapOfQueuedMessages(MAPIExStore store, SearchKeyMap searchKeyMap)
        {
            try
            {
                Log.Debug("SearchKeyIndexBuilder - Building search key map");
                IMAPIExFolder queuedFolder = SearchFolderHandler.GetQueuedSearchFolder(store);
                if (queuedFolder != null)
                {
                    Log.Debug("SearchKeyIndexBuilder - got queued search folder");
                    var items = MAPICollection<MAPIExMessage>.Create(queuedFolder.GetItemsFromInboxFilerSearchFolder(SearchKeyIndexBatchSize));
                    Log.Debug("SearchKeyIndexBuilder - messages found = " + items.Count);

                    foreach (MAPIExMessage message in items)
                    {
                        if (Scheduler.Instance.IsOutlookShutdownEventRaised())
                        {
                            // Returning false on shutdown means this store counts as not
                            // processed.
                            return false;
                        }
                        searchKeyMap.Add(store.EntryId, message.EntryId, message.SearchKey);
                        message.Detach();
                    }
                    queuedFolder.Detach();
                }
            }
            catch (Exception genEx)
            {
                WProdCloudLog.PublishException(ExceptionType.daldaTiaLogonError, genEx, genEx.Message);
            }

            // Returns true even when the store has no queued folder or an exception was published.
            return true;
        }

        /// <summary>
        /// Gets the number of messages to get for each batch of restricted items
        /// from a search folder based on ConfigFileReader.SearchKeyIndexBatchSize
        /// </summary>
        protected static int SearchKeyIndexBatchSize
        {
            get
            {
                // Zero or negative configured values fall back to 200.
                if (ConfigFileReader.SearchKeyIndexBatchSize <= 0)
                {
                    return DEFAULT_BATCH_SIZE;
                }

                return ConfigFileReader.SearchKeyIndexBatchSize;
            }
        }

        /// <summary>
        /// Checks whether the feature is enabled or not
        /// </summary>
        /// <returns></returns>
        public static bool IsServiceEnabled()
        {
            return (ConfigFileReader.BuildSearchKeyIndex && ConfigFileReader.UseClientSideFiling);
        }
    }
}
