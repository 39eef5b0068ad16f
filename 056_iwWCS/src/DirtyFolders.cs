/*
 * Keeps one shared index of dirty folders, guarded by a lock and grouped by server URL and then
 * database name. Add stores a folder only when its five key fields are non-empty and no equal
 * folder is already present. Get returns a copy of one server and database list, Remove drops a
 * single matching entry, and Clear empties the whole index. Keys are used exactly as DirtyFolder
 * stores them, already upper-cased, so Get upper-cases its own arguments to match.
 */
using System;
using System.Collections.Generic;
using daldaTia.Utilities;

namespace iwWCS
{
    /// <summary>
    /// Store all dirty folders in this singleton class for repeated use.
    /// </summary>
    internal class DirtyFolders
    {
        /// <summary>
        /// Private constructor to disable object creation outside the class.
        /// </summary>
        DirtyFolders() { }
        /// <summary>
        /// Adds dirty folder to internal dictionary
        /// </summary>
        /// <param name="dirtyFolder">Dirty folder.</param>
        public bool Add(DirtyFolder dirtyFolder)
        {
            Log.TraceEnter();
            bool result = false;
            try
            {
                // Every access to the nested dictionaries and lists goes through LockObject, so
                // Add, Get, Remove and Clear never interleave.
                lock (LockObject)
                {
                    // A folder missing any of these five fields is ignored and Add returns false.
                    if (!string.IsNullOrEmpty(dirtyFolder.ServerURL)
                        && !string.IsNullOrEmpty(dirtyFolder.DatabaseName)
                        && !string.IsNullOrEmpty(dirtyFolder.StoreEntryId)
                        && !string.IsNullOrEmpty(dirtyFolder.FolderEntryId)
                        && !string.IsNullOrEmpty(dirtyFolder.WorkFolderId))
                    {
                        Dictionary<string, List<DirtyFolder>> dbDic = null;
                        // For a server's first folder, its database map and list are built
                        // together, so no duplicate check is needed.
                        if (!m_DirtyFolders.ContainsKey(dirtyFolder.ServerURL))
                        {
                            var folders = new List<DirtyFolder>();
                            folders.Add(dirtyFolder);
                            dbDic = new Dictionary<string, List<DirtyFolder>>();
                            dbDic[dirtyFolder.DatabaseName] = folders;
                            m_DirtyFolders[dirtyFolder.ServerURL] = dbDic;
                            result = true;
                        }
                        else
                        {
                            dbDic = m_DirtyFolders[dirtyFolder.ServerURL];
                            // A null map or list found under an existing key is replaced by a new
                            // one instead of causing a failure.
                            if (dbDic == null)
                            {
                                dbDic = new Dictionary<string, List<DirtyFolder>>();
                                m_DirtyFolders[dirtyFolder.ServerURL] = dbDic;
                            }
                            List<DirtyFolder> folders = null;
                            if (dbDic.ContainsKey(dirtyFolder.DatabaseName)){
                                folders = dbDic[dirtyFolder.DatabaseName];
                            }
                            if (folders == null)
                            {
                                folders = new List<DirtyFolder>();
                                dbDic[dirtyFolder.DatabaseName] = folders;
                            }
                            // Contains uses DirtyFolder's IEquatable equality, which compares the
                            // ids, database, server and owner without regard to case. Re-adding an
                            // equal folder therefore leaves the list unchanged and returns false.
                            if (!folders.Contains(dirtyFolder))
                            {
                                folders.Add(dirtyFolder);
                                result = true;
                            }
                        }
                    }
                }
                
            }
            catch(Exception ex)
            {
                // Any exception is logged as fatal and swallowed; the caller only sees false.
                Log.Fatal(ex.ToString());
            }
            Log.TraceExit();
            return result;
        }
        /// <summary>
        /// Gets the dirty folders by database.
        /// </summary>
        /// <returns>The dirty folders.</returns>
        /// <param name="serverName">Server name.</param>
        /// <param name="dbName">Db name.</param>
        public List<DirtyFolder> Get(string serverName, string dbName)
        {
            // An unknown server or database yields an empty list, never null.
            List<DirtyFolder> folders = new List<DirtyFolder>();
            lock (LockObject)
            {
                // Arguments are upper-cased to match the stored keys; a null argument throws here,
                // and the lock is released as the exception leaves.
                serverName = serverName.ToUpperInvariant();
                dbName = dbName.ToUpperInvariant();
                if (m_DirtyFolders.ContainsKey(serverName)
                    && m_DirtyFolders[serverName].ContainsKey(dbName)
                    && m_DirtyFolders[serverName][dbName] != null)
                {
#pragma warning disable RECS0038 // Implicit type is not used when it's recommended
                    // A copy of the stored list is returned so callers can use it outside the lock.
                    folders = new List<DirtyFolder>(m_DirtyFolders[serverName][dbName]);
#pragma warning restore RECS0038 // Implicit type is not used when it's recommended
                }
            }
            return folders;
        }

        /// <summary>
        /// Removes the dirty folder from internal dictionary.
        /// </summary>
        /// <param name="dirtyFolder">Dirty folder.</param>
        public void Remove(DirtyFolder dirtyFolder)
        {
            lock (LockObject)
            {
                if (m_DirtyFolders.ContainsKey(dirtyFolder.ServerURL)
                    && m_DirtyFolders[dirtyFolder.ServerURL].ContainsKey(dirtyFolder.DatabaseName)
                    && m_DirtyFolders[dirtyFolder.ServerURL][dirtyFolder.DatabaseName] != null)
                {
                    // List.Remove uses the same equality as Add and removes only the first match.
                    // A miss is only logged, and emptied lists and database maps stay in the
                    // index, so Get then returns an empty copy.
                    if (!m_DirtyFolders[dirtyFolder.ServerURL][dirtyFolder.DatabaseName].Remove(dirtyFolder))
                    {
                        Log.Debug(string.Format("Failed to remove dirty folder. {0}/{1}!{2}"
                            , dirtyFolder.ServerURL
                            , dirtyFolder.DatabaseName
                            , dirtyFolder.WorkFolderId));
                    }
                }
            }
        }
        /// <summary>
        /// Clears the dictionary.
        /// </summary>
        public void Clear()
        {
            // Like the other members this takes the lock.
            lock (LockObject)
            {
                m_DirtyFolders.Clear();
            }
        }
        /// <summary>
        /// The singleton instance of class.
        /// </summary>
        /// <value>The instance.</value>
        public static readonly DirtyFolders Instance = new DirtyFolders();
        // Stores Dirty folders as serverURl->Database->ListOfFolders
        readonly Dictionary<string, Dictionary<string, List<DirtyFolder>>> m_DirtyFolders = new Dictionary<string, Dictionary<string, List<DirtyFolder>>>();
        /// <summary>
        /// A single lock shared by all members; it guards both the outer dictionary and the lists
        /// inside it.
        /// </summary>
        readonly object LockObject = new object();
    }
}
