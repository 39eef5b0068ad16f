/*
 * Groups CSearchKeyStore objects by store ID and loads them from a JSON object with a top-level
 * SearchKeyStores array. Add finds or creates the store for an ID before adding a pair to it, and
 * GetStoreById returns null for an unknown ID.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace seldeRel
{
    public class CSearchKeyStores
    {
        readonly Dictionary<string, CSearchKeyStore> m_oSearchKeyLists = new Dictionary<string, CSearchKeyStore>();

        public CSearchKeyStores()
        { }

        public CSearchKeyStore[] SearchKeyStores => m_oSearchKeyLists.Values.ToArray();

        /// <summary>
        /// The argument order here is store, entry ID, then search key, while CSearchKeyStore.Add
        /// takes the search key before the entry ID.
        /// </summary>
        public void Add(string sStoreId, string sEntryId, string sSearchKey)
        {
            var store = GetSearchKeyStore(sStoreId);
            store.Add(sSearchKey, sEntryId);
        }

        /// <summary>
        /// Creates and registers an empty store the first time an ID is used, so Add never needs a
        /// separate store-creation step.
        /// </summary>
        private CSearchKeyStore GetSearchKeyStore(string sStoreId)
        {
            if (m_oSearchKeyLists.ContainsKey(sStoreId))
                return m_oSearchKeyLists[sStoreId];

            var oStore = new CSearchKeyStore(sStoreId);
            m_oSearchKeyLists.Add(sStoreId, oStore);

            return oStore;
        }

        protected void Add(string sStoreId, CSearchKeyStore store)
        {
            if (!string.IsNullOrEmpty(sStoreId) && store != null)
                m_oSearchKeyLists.Add(store.StoreId, store);
        }

        public static CSearchKeyStores FromJson(string sJson)
        {
            // The result is null unless the text parses to a JSON object that holds a
            // SearchKeyStores array. SearchKeyMap.Deserialize turns that null into an empty map.
            JObject jo = JsonConvert.DeserializeObject(sJson) as JObject;
            CSearchKeyStores cMaps = null;
            if (jo != null)
            {
                if (jo["SearchKeyStores"] is JArray oStores)
                {
                    cMaps = new CSearchKeyStores();
                    foreach (var token in oStores)
                    {
                        CSearchKeyStore store = CSearchKeyStore.FromJToken(token);
                        if (store != null && !string.IsNullOrEmpty(store.StoreId))
                            cMaps.Add(store.StoreId, store);
                    }
                }
            }

            return cMaps;
        }

        public CSearchKeyStore GetStoreById(string sStoreId)
        {
            if (!m_oSearchKeyLists.ContainsKey(sStoreId))
                return null;

            return m_oSearchKeyLists[sStoreId];
        }
    }
}
