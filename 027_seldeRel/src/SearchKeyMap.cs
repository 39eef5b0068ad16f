/*
 * Keeps search-key-to-entry-ID pairs per store in a CSearchKeyStores and saves them as JSON in
 * WCS/SearchKeyMap/SearchKeyMap.json under SysWorkFolder.Root. Json.NET writes the public
 * SearchKeyStores, StoreId, SearchKeys, SearchKey and EntryId properties, which are the names
 * CSearchKeyStores.FromJson reads back. ReadFromDisk and WriteToDisk log errors rather than throw,
 * and a failed read yields an empty map.
 */
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Newtonsoft.Json;
using System;
using System.IO;

namespace seldeRel
{
    public interface ISearchKeyMap
    {
        void Add(string sStoreId, string sEntryId, string sSearchKey);

        void WriteToDisk();

        string GetEntryIdFromSearchKey(string sStoreId, string sSearchKey);
    }

    public class SearchKeyMap : ISearchKeyMap
    {
        private const string SEARCHKEYMAP_PATH = @"WCS/SearchKeyMap";
        private const string SEARCHKEYMAP_FILENAME = "SearchKeyMap.json";

        private readonly CSearchKeyStores m_oStores = new CSearchKeyStores();

        protected SearchKeyMap() { }

        public SearchKeyMap(CSearchKeyStores stores)
        {
            // A null argument keeps the empty collection from the field initializer, so m_oStores
            // is never null.
            if (stores != null)
                m_oStores = stores;
        }

        public static SearchKeyMap CreateInstance()
        {
            return new SearchKeyMap();
        }

        public virtual void Add(string sStoreId, string sEntryId, string sSearchKey)
        {
            m_oStores.Add(sStoreId, sEntryId, sSearchKey);
        }

        protected string Serialize()
        {
            return JsonConvert.SerializeObject(m_oStores);
        }

        private static string GetSearchKeyMapFilePath()
        {
            return Path.Combine(SysWorkFolder.Root, SEARCHKEYMAP_PATH);
        }

        public static SearchKeyMap ReadFromDisk()
        {
            var sFile = Path.Combine(GetSearchKeyMapFilePath(), SEARCHKEYMAP_FILENAME);
            if (File.Exists(sFile))
            {
                try
                {
                    string sText = File.ReadAllText(sFile);
                    // Any read or parse exception is logged below, and the method then falls
                    // through to an empty map.
                    if (sText != null) return Deserialize(sText);
                }
                catch (Exception e)
                {
                    WProdCloudLog.PublishException(ExceptionType.HANDLED, e, e.Message);
                }
            }

            return new SearchKeyMap();
        }

        protected static SearchKeyMap Deserialize(string sText)
        {
            var oStores = CSearchKeyStores.FromJson(sText);
            // FromJson returns null for text that isn't a JSON object or lacks a SearchKeyStores
            // array, and both cases give an empty map.
            return (oStores == null ? new SearchKeyMap() : new SearchKeyMap(oStores));
        }

        public virtual void WriteToDisk()
        {
            try
            {
                var sFilePath = GetSearchKeyMapFilePath();
                EnsureDirectoryExists(sFilePath);
                var sFullPath = Path.Combine(sFilePath, SEARCHKEYMAP_FILENAME);
                // An existing file is deleted first. If it can't be removed, nothing is written
                // and the old content stays on disk.
                if (!File.Exists(sFullPath) || TryDeleteFile(sFullPath))
                {
                    var sText = Serialize();
                    File.WriteAllText(sFullPath, sText);
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.HANDLED, e, e.Message);
            }
        }

        private void EnsureDirectoryExists(string sFilePath)
        {
            if (!Directory.Exists(sFilePath))
            {
                try
                {
                    // A failure here is swallowed. It then shows up as an exception from
                    // WriteAllText, which WriteToDisk logs.
                    Directory.CreateDirectory(sFilePath);
                }
                catch
                {
                }
            }
        }

        private bool TryDeleteFile(string sFileName)
        {
            try
            {
                File.Delete(sFileName);
            }
            catch
            {
            }
            // Success is judged by the file being gone, not by whether Delete threw.
            return !File.Exists(sFileName);
        }

        public string GetEntryIdFromSearchKey(string sStoreId, string sSearchKey)
        {
            // Returns null when either the store or the search key is unknown.
            return m_oStores.GetStoreById(sStoreId)?.GetEntryIdFromSearchKey(sSearchKey);
        }
    }
}
