/*
 * Finds a queued message in a MAPI store for filing. TryGetMessage first opens it by entry ID and
 * falls back to the search key only if that fails. The fallback tries a search-key map lookup per
 * store, checked by comparing the opened message's SearchKey, and then a scan of the queued search
 * folder. Each path reports success as a non-null out message, which the caller must detach. When
 * the search-folder scan also fails, a search-key index is requested.
 */
using System;
using Interop.MIVONOR;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using dalveMex;

namespace seldeRel
{
  public class MessageRetriever
  {
    const int DEFAULT_BATCH_SIZE = 50;

    protected MessageRetriever() { }

    public static bool TryGetMessage(IMAPIExStore oStore, ItemFilingInfo info, ISearchKeyMap searchKeyMap, bool isExchangeOnlineMode, out MAPIExMessage oMessage)
    {
      return TryGetMessageByEntryID(oStore, info.m_strEntryid, out oMessage)
          || TryGetMessageBySearchKey(oStore, searchKeyMap, isExchangeOnlineMode, info.m_strSearchKey, out oMessage);
    }

    protected static bool TryGetMessageByEntryID(IMAPIExStore oStore, string sEntryID, out MAPIExMessage mxMessage)
    {
      mxMessage = null;
      try
      {
        if (!string.IsNullOrEmpty(sEntryID))
        {
          mxMessage = oStore?.OpenMessage(sEntryID);
        }

        // A message that opens but has an empty EntryId is released and treated as not found.
        if (mxMessage != null && string.IsNullOrEmpty(mxMessage.EntryId))
        {
          try { mxMessage.Detach(); }
          catch { }

          mxMessage = null;
        }
      }
      catch { }

      return mxMessage != null;
    }

    protected static bool TryGetMessageBySearchKey(IMAPIExStore oStore, ISearchKeyMap map, bool isExchangeOnlineMode, string sSearchKey, out MAPIExMessage mxMessage)
    {
      // The whole search-key path is skipped when the key is empty, the store is null or
      // EnableFileBySearchKey is off.
      if (!string.IsNullOrEmpty(sSearchKey) && ConfigFileReader.EnableFileBySearchKey && oStore != null)
      {
        // An entry ID from the map is accepted only if the opened message still carries the same
        // search key. Otherwise the search folder is scanned.
        if (TryGetEntryIdFromSearchKeyMap(oStore?.EntryId, map, sSearchKey, out string sEntryId)
         && TryGetMessageByEntryID(oStore, sEntryId, out mxMessage)
         && mxMessage.SearchKey == sSearchKey)
        {
          return true;
        }
        else
        {
          bool bResult = TryGetMessageFromSearchFolder(oStore, isExchangeOnlineMode, sSearchKey, out mxMessage);

          if (!bResult)
            WcsNotify.RequestSearchKeyIndex();

          return bResult;
        }
      }
      else
      {
        mxMessage = null;
        return false;
      }
    }

    protected static bool TryGetEntryIdFromSearchKeyMap(string sStoreId, ISearchKeyMap map, string sSearchKey, out string sEntryId)
    {
      sEntryId = null;

      if (!string.IsNullOrEmpty(sStoreId)
        && !string.IsNullOrEmpty(sSearchKey)
        && map != null)
      {
        try
        {
          sEntryId = map.GetEntryIdFromSearchKey(sStoreId, sSearchKey);
        }
        catch (Exception e)
        {
          WProdCloudLog.PublishException(ExceptionType.ERR_CATCH, e, e.Message);
        }
      }

      return !string.IsNullOrEmpty(sEntryId);
    }

    protected static bool TryGetMessageFromSearchFolder(IMAPIExStore oStore, bool isExchangeOnlineMode, string sSearchKey, out MAPIExMessage mxMessage)
    {
      mxMessage = null;

      try
      {
        // The search-folder scan is not used in Exchange Online mode.
        if (!isExchangeOnlineMode && oStore != null && !string.IsNullOrEmpty(sSearchKey))
        {
          IMAPIExFolder oSearchFolder = SearchFolderHandler.GetQueuedSearchFolder(oStore);
          if (oSearchFolder != null)
          {
            var items = MAPICollection<MAPIExMessage>
              .Create(oSearchFolder.GetItemsFromInboxFilerSearchFolder(FileBySearchKeyBatchSize));

            foreach (var oMessage in items)
            {
              // The first matching message is kept. Every other item, including later items with
              // the same key, is detached.
              if (oMessage.SearchKey == sSearchKey && mxMessage == null)
              {
                mxMessage = oMessage;
              }
              else
              {
                oMessage.SafeDetach();
              }
            }
            oSearchFolder.Detach();
          }
        }
      }
      catch (Exception e)
      {
        WProdCloudLog.PublishException(ExceptionType.ERR_CATCH, e, e.Message);
      }

      return mxMessage != null;
    }

    protected static int FileBySearchKeyBatchSize
    {
      get
      {
        // A zero or negative configured size falls back to 50: 0 gives 50, and 20 gives 20.
        if (ConfigFileReader.FileBySearchKeyBatchSize <= 0)
        {
          return DEFAULT_BATCH_SIZE;
        }

        return ConfigFileReader.FileBySearchKeyBatchSize;
      }
    }
  }
}
