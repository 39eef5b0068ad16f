/*
 * Holds search-key-to-entry-ID pairs grouped per store and rebuilds them from Json.NET tokens.
 * CSearchKey is an immutable pair that can only be built through Create. CSearchKeyStore keeps one
 * dictionary per store, keyed by search key, and answers entry-ID lookups. The JSON names it reads
 * (StoreId, SearchKeys, SearchKey, EntryId) are the same as the public property names, so
 * serializing these objects produces text that FromJToken can read back.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace seldeRel
{
    public class CSearchKey
    {
        public string SearchKey { get; }
        public string EntryId { get; }

        // Use the SearchKey as the key in the SearchKey table for each store 
        private CSearchKey(string sSearchKey, string sEntryId)
        {
            SearchKey = sSearchKey;
            EntryId = sEntryId;
        }

        /// <summary>
        /// Returns null instead of an instance when either value is null or empty, so every
        /// CSearchKey has both a non-empty SearchKey and a non-empty EntryId.
        /// </summary>
        public static CSearchKey Create(string sSearchKey, string sEntryId)
        {
            if (string.IsNullOrEmpty(sSearchKey) || string.IsNullOrEmpty(sEntryId))
                return null;
            else
                return new CSearchKey(sSearchKey, sEntryId);
        }

        public static CSearchKey FromJToken(JToken obj)
        {
            if (obj != null)
            {
                // A missing property gives null through ?., and Create then turns that into a null
                // result rather than an exception.
                var sSearchKey = obj["SearchKey"]?.ToString();
                var sEntryId = obj["EntryId"]?.ToString();

                return Create(sSearchKey, sEntryId);
            }

            return null;
        }
    }

    public class CSearchKeyStore
    {
        public string StoreId { get; }

        /// <summary>
        /// The first pair added for a key wins, and later pairs with the same key are ignored.
        /// </summary>
        readonly Dictionary<string, CSearchKey> m_oSearchKeys = new Dictionary<string, CSearchKey>();

        public CSearchKeyStore(string sStoreId)
        {
            StoreId = sStoreId;
        }

        public CSearchKey[] SearchKeys => m_oSearchKeys.Values.ToArray();

        public void Add(string sSearchKey, string sEntryId)
        {
            try
            {
                // A null sSearchKey makes ContainsKey throw. The catch below logs the exception
                // and nothing is added.
                if (!m_oSearchKeys.ContainsKey(sSearchKey))
                {
                    CSearchKey pair = CSearchKey.Create(sSearchKey, sEntryId);
                    if (pair != null)
                        m_oSearchKeys.Add(sSearchKey, pair);
                }
            }
            catch (Exception e)
            {
                daldaTia.iwObjects.WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.HANDLED, e, e.Message);
            }
            return;
        }

        public void Add(CSearchKey key)
        {
            if (key != null && !string.IsNullOrEmpty(key.SearchKey) && !m_oSearchKeys.ContainsKey(key.SearchKey))
                m_oSearchKeys.Add(key.SearchKey, key);
        }

        public static CSearchKeyStore FromJToken(JToken token)
        {
            CSearchKeyStore store = null;
            if (token != null)
            {
                var sStoreId = token["StoreId"]?.ToString();
                // Only a missing StoreId rejects the token. An empty one still builds a store,
                // which CSearchKeyStores.FromJson then drops.
                if (sStoreId != null)
                {
                    store = new CSearchKeyStore(sStoreId);
                    var oSearchKeyList = token["SearchKeys"];
                    if (oSearchKeyList != null)
                    {
                        foreach (var oSearchKeyPair in oSearchKeyList)
                        {
                            CSearchKey oPair = CSearchKey.FromJToken(oSearchKeyPair);
                            // Invalid entries are skipped one at a time, so one bad pair doesn't
                            // discard the rest of the store.
                            if (oPair != null) store.Add(oPair);
                        }
                    }
                }
            }

            return store;
        }

        public string GetEntryIdFromSearchKey(string sSearchKey)
        {
            // Returns null both for an empty key and for a key not in this store, so callers can't
            // tell those cases apart.
            if (string.IsNullOrEmpty(sSearchKey) || !m_oSearchKeys.ContainsKey(sSearchKey))
                return null;

            return m_oSearchKeys[sSearchKey]?.EntryId;
        }
    }
}
