/*
 * Caches folders, workspaces, folder paths and client-matter profiles fetched through a REST
 * client, so that repeated lookups by ID avoid another server call. RESTObjectCache is the front
 * door. Folder and workspace requests go to FolderCache, which answers from its dictionary or
 * fetches and stores the result. Each returned folder then passes through ClientMatterCache, which
 * applies a stored profile to it and copies a folder's profile to its workspace ID, and folder
 * paths go through WorkspacePathCache the same way. All of them store entries in
 * ThreadSafeDictionary, which keeps the first value for a key and offers no removal; lookups
 * return 0 on a cache hit, the client's status after a fetch, and -1 when nothing could be tried.
 */
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Collections.Generic;

namespace dalveMex
{
    public class RESTObjectCache : IRESTObjectCache
    {
        public int GetWorkspace(IiClientV2 client, string ID, out IWFolder folder)
        {
            return this.GetContainer(client, ID, out folder, true);
        }

        public int GetFolder(IiClientV2 client, string ID, out IWFolder folder)
        {
            return this.GetContainer(client, ID, out folder, false);
        }

        /// <summary>
        /// The profile step runs after the fetch even when the fetch failed, since both calls do
        /// nothing for a null folder. Applying comes before propagating, so a folder without its
        /// own profile can take its workspace's, and a folder with its own profile then seeds its
        /// workspace.
        /// </summary>
        private int GetContainer(IiClientV2 client, string ID, out IWFolder folder, bool IsWorkspace = false)
        {
            int restConStatus = -1;

            if (IsWorkspace)
            {
                restConStatus = this.folderCache.GetWorkspace(client, ID, out folder);
            }
            else
            {
                restConStatus = this.folderCache.GetFolder(client, ID, out folder);
            }

            this.clientMatterCache.SetClientMatterOnFolder(folder);
            this.clientMatterCache.AddClientMatterForWorkspace(folder);

            return restConStatus;
        }

        public void AddFolder(string ID, IWFolder folder)
        {
            this.folderCache.AddFolder(ID, folder);
        }

        /// <summary>
        /// Only IWFolder items are cached, keyed by each folder's own ID; other objects in the
        /// collection are skipped.
        /// </summary>
        public void AddFolders(IWObjects folders)
        {
            if (folders != null)
            {
                foreach (IWObject item in folders)
                {
                    IWFolder folder = item as IWFolder;

                    if (folder != null)
                    {
                        this.AddFolder(folder.ID, folder);
                    }

                    folder = null;
                }
            }
        }

        public void AddClientMatter(string folderID, IWProfile profile)
        {
            this.clientMatterCache.AddClientMatter(folderID, profile);
        }

        public void AddClientMatter(IWWorkspace workspace)
        {
            this.clientMatterCache.AddClientMatter(workspace);
        }

        public int GetFolderPath(IiClientV2 client, IWObject idObj, out string filingPath, out IWWorkspace workspace)
        {
            return this.workspacePathCache.GetFolderPath(client, idObj, out filingPath, out workspace);
        }

        private readonly FolderCache folderCache = new FolderCache();
        private readonly WorkspacePathCache workspacePathCache = new WorkspacePathCache();
        private readonly ClientMatterCache clientMatterCache = new ClientMatterCache();
    }

    public class FolderCache
    {
        public int GetFolder(IiClientV2 client, string ID, out IWFolder folder)
        {
            return this.GetContainer(client, ID, out folder, false);
        }

        public int GetWorkspace(IiClientV2 client, string ID, out IWFolder folder)
        {
            return this.GetContainer(client, ID, out folder, true);
        }

        /// <summary>
        /// A cache hit never calls the client, while a miss fetches and caches. An exception is
        /// published and reported as -1 with a null folder.
        /// </summary>
        private int GetContainer(IiClientV2 client, string ID, out IWFolder folder, bool IsWorkspace)
        {
            Log.TraceEnter(0);
            int restConStatus = -1;
            folder = null;

            try
            {
                if (this.folderCache.ContainsKey(ID))
                {
                    restConStatus = this.GetFromCache(ID, out folder);
                }
                else
                {
                    restConStatus = this.GetFromREST(client, ID, out folder, IsWorkspace);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ERROR, ex, ex.Message);
            }

            Log.TraceExit(0);
            return restConStatus;
        }

        private int GetFromCache(string ID, out IWFolder folder)
        {
            Log.TraceEnter(0);

            int restConStatus = -1;
            folder = null;

            IWFolder folderCached;
            // Returns 0 with the cached folder, or -1 when the ID is absent; the key check and the
            // read each take the lock separately.
            if (this.folderCache.ContainsKey(ID) && this.folderCache.TryGetValue(ID, out folderCached))
            {
                folder = folderCached;
                restConStatus = 0;
            }

            Log.TraceExit(0);
            return restConStatus;
        }

        /// <summary>
        /// Without a client, one is looked up by the object ID through ConnectionMgr. With no
        /// client or an empty ID nothing is fetched, and -1 is returned.
        /// </summary>
        private int GetFromREST(IiClientV2 client, string ID, out IWFolder folder, bool IsWorkspace)
        {
            Log.TraceEnter(0);
            int restConStatus = -1;
            folder = null;

            string xmlString = string.Empty;

            if (client == null)
            {
                client = ConnectionMgr.GetRestClientByObjectID(ID);
            }

            if (client != null && !string.IsNullOrEmpty(ID))
            {
                try
                {
                    if (IsWorkspace)
                    {
                        IWWorkspace workspace_tmp;
                        // A workspace is fetched as IWWorkspace and stored through its IWFolder
                        // type, so workspaces and folders share one cache keyed by ID.
                        restConStatus = client.GetWorkspace(new WObject(null, ID), out workspace_tmp, ref xmlString);

                        if (workspace_tmp != null)
                        {
                            folder = workspace_tmp;
                        }
                    }
                    else
                    {
                        restConStatus = client.GetFolder(new WObject(null, ID), out folder, ref xmlString);
                    }

                    // The result is passed to the cache whatever the status, but AddFolder ignores
                    // a null folder, so a failed fetch is tried again on the next request.
                    this.AddFolder(ID, folder);
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.ERROR, ex, ex.Message);
                }
            }

            Log.TraceExit(0);
            return restConStatus;
        }

        public void AddFolder(string ID, IWFolder folder)
        {
            Log.TraceEnter(0);

            // An ID already present keeps its first folder; a later folder for the same ID is
            // dropped.
            if (!string.IsNullOrEmpty(ID) && !this.folderCache.ContainsKey(ID) && folder != null)
            {
                this.folderCache.Add(ID, folder);
            }

            Log.TraceExit(0);
        }

        private readonly ThreadSafeDictionary<string, IWFolder> folderCache = new ThreadSafeDictionary<string, IWFolder>();
    }

    /// <summary>
    /// Maps a folder or workspace ID to the client-matter profile that applies to it.
    /// </summary>
    public class ClientMatterCache
    {
        public void AddClientMatter(string folderID, IWProfile profile)
        {
            if (!string.IsNullOrEmpty(folderID) && !this.Contains(folderID) && profile != null)
            {
                this.dictionary.Add(folderID, profile);
            }
        }

        public void AddClientMatter(IWWorkspace workspace)
        {
            if (workspace != null)
            {
                // A workspace registers its own profile under its own ID; a null profile is not
                // stored.
                this.AddClientMatter(workspace.ID, workspace?.GetProfile());
            }
        }

        public bool TryGetClientMatter(string folderID, out IWProfile cm)
        {
            return this.dictionary.TryGetValue(folderID, out cm);
        }

        public bool Contains(string ID)
        {
            return !string.IsNullOrEmpty(ID) && this.dictionary.ContainsKey(ID);
        }

        /// <summary>
        /// The folder's own ID wins. Only when it has no entry is its workspace's profile applied,
        /// and reading Workspace_ID needs the concrete WFolder type.
        /// </summary>
        public void SetClientMatterOnFolder(IWFolder folder)
        {
            if (folder != null)
            {
                if (this.Contains(folder.ID))
                {
                    this._SetClientMatterOnFolder(folder.ID, folder);
                }
                else
                {
                    WFolder wfolder = folder as WFolder;
                    if (wfolder != null && !string.IsNullOrEmpty(wfolder.Workspace_ID) && this.Contains(wfolder.Workspace_ID))
                    {
                        this._SetClientMatterOnFolder(wfolder.Workspace_ID, folder);
                    }
                }
            }
        }

        private void _SetClientMatterOnFolder(string sourceID, IWFolder targetfolder)
        {
            IWProfile profile;
            if (this.TryGetClientMatter(sourceID, out profile) && targetfolder != null)
            {
                targetfolder.ApplyProfile(profile);
            }
        }

        /// <summary>
        /// Example: folder F1 in workspace W has profile P stored under F1 and W has no entry, so P
        /// is stored under W. A later folder F2 in W with no entry of its own then gets P through
        /// SetClientMatterOnFolder. An existing entry for W is not overwritten.
        /// </summary>
        public void AddClientMatterForWorkspace(IWFolder folder)
        {
            WFolder wfolder = folder as WFolder;

            IWProfile profile;
            if (wfolder != null && !string.IsNullOrEmpty(wfolder.Workspace_ID) && this.Contains(wfolder.ID) && !this.Contains(wfolder.Workspace_ID) &&
                this.dictionary.TryGetValue(wfolder.ID, out profile) && profile != null)
            {
                this.dictionary.Add(wfolder.Workspace_ID, profile);
            }
        }

        private readonly ThreadSafeDictionary<string, IWProfile> dictionary = new ThreadSafeDictionary<string, IWProfile>();
    }

    public class WorkspacePathCache
    {
        public void AddWorkspacePath(string folderID, IWWorkspace workspace, string path)
        {
            if (!string.IsNullOrEmpty(folderID) && !this.dictionary.ContainsKey(folderID) && workspace != null)
            {
                this.dictionary.Add(folderID, new WorkspacePath(workspace, path));
            }
        }

        public void AddWorkspacePath(IWObject folderObj, IWWorkspace workspace, string path)
        {
            if (folderObj != null && !string.IsNullOrEmpty(folderObj.ID) && !this.dictionary.ContainsKey(folderObj.ID) && workspace != null)
            {
                this.dictionary.Add(folderObj.ID, new WorkspacePath(workspace, path));
            }
        }

        /// <summary>
        /// A null object gives -1 with an empty path and a null workspace; otherwise the object's
        /// ID decides between the cache and REST.
        /// </summary>
        public int GetFolderPath(IiClientV2 client, IWObject idObj, out string filingPath, out IWWorkspace workspace)
        {
            Log.TraceEnter(0);

            filingPath = string.Empty;
            workspace = null;

            int restConStatus = -1;

            if (idObj != null)
            {
                if (this.dictionary.ContainsKey(idObj.ID))
                {
                    restConStatus = this.GetFromCache(idObj.ID, out filingPath, out workspace);
                }
                else
                {
                    restConStatus = this.GetFromREST(client, idObj, out filingPath, out workspace);
                }
            }

            Log.TraceExit(0);
            return restConStatus;
        }

        private int GetFromCache(string ID, out string filingPath, out IWWorkspace workspace)
        {
            int restConStatus = -1;

            filingPath = string.Empty;
            workspace = null;

            WorkspacePath wsPath;
            if (this.dictionary.ContainsKey(ID) && this.dictionary.TryGetValue(ID, out wsPath))
            {
                filingPath = wsPath.Path;
                workspace = wsPath.Workspace;
                restConStatus = 0;
            }

            return restConStatus;
        }

        private int GetFromREST(IiClientV2 client, IWObject idObj, out string filingPath, out IWWorkspace workspace)
        {
            Log.TraceEnter(0);

            int restConStatus = -1;

            filingPath = string.Empty;
            workspace = null;

            string xmlString = string.Empty;

            // Without a client, one is looked up through ConnectionMgr from idObj.ToString().
            if (client == null)
            {
                client = ConnectionMgr.GetRestClientByObjectID(idObj.ToString());
            }

            if (client != null)
            {
                try
                {
                    restConStatus = client.GetFolderPath(idObj, out filingPath, out workspace, ref xmlString);
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.ERROR, ex, ex.Message);
                }
            }

            // Caching is attempted even after a failure, but only a non-null workspace is stored,
            // so failed lookups are retried. The path is stored with whatever the client returned.
            this.AddWorkspacePath(idObj, workspace, filingPath);

            Log.TraceExit(0);

            return restConStatus;
        }

        private readonly ThreadSafeDictionary<string, WorkspacePath> dictionary = new ThreadSafeDictionary<string, WorkspacePath>();
    }

    /// <summary>
    /// Pair stored per folder ID: the workspace holding the folder and the folder's filing path.
    /// </summary>
    public class WorkspacePath
    {
        public IWWorkspace Workspace { get; set; }
        public string Path { get; set; }

        public WorkspacePath(IWWorkspace workspace, string path)
        {
            this.Workspace = workspace;
            this.Path = path;
        }
    }

    /// <summary>
    /// Every operation locks the inner dictionary. Add re-checks the key inside the lock, so when
    /// two callers add the same key at once both return normally and the first value stays; no
    /// member replaces or removes an entry.
    /// </summary>
    public class ThreadSafeDictionary<TKey, TValue>
    {
        public void Add(TKey key, TValue value)
        {
            lock (this.dictionary)
            {
                if (!this.dictionary.ContainsKey(key))
                {
                    this.dictionary.Add(key, value);
                }
            }
        }

        public bool ContainsKey(TKey key)
        {
            lock (this.dictionary)
            {
                return this.dictionary.ContainsKey(key);
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (this.dictionary)
            {
                return this.dictionary.TryGetValue(key, out value);
            }
        }

        private readonly Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
    }
}
