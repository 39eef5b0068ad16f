using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using daldaTia.Utilities;

namespace iwPortable
{
    /// <summary>
    /// The offline data behind iwPortableDataModel: the recent documents, found by a background
    /// scan of the local document folder (SysWorkFolder.DocumentRoot) repeated every
    /// RESCAN_INTERVAL, and the document lists of the workspace folders asked for, kept until the
    /// number of recent documents changes. A request waits for the first scan.
    /// </summary>
    public class iwPortableCache : IDisposable
    {
        private static readonly TimeSpan RESCAN_INTERVAL = TimeSpan.FromMinutes(1);
        private static readonly object _instanceLock = new object();
        private static iwPortableCache _instance;

        private readonly string _rootPath;
        private readonly iwRecentDocumentsLoader _loader = new iwRecentDocumentsLoader();
        private readonly iwThreadSafeResultCache _workspaceContents = new iwThreadSafeResultCache();
        private readonly ManualResetEvent _loaded = new ManualResetEvent(false);
        private readonly ManualResetEvent _stop = new ManualResetEvent(false);
        private readonly Thread _loaderThread;
        private iwThreadSafeList<iwPortableDocument> _recentDocuments = new iwThreadSafeList<iwPortableDocument>();
        private bool _disposed;

        public static iwPortableCache GetInstance()
        {
            lock (_instanceLock)
            {
                if (_instance == null)
                    _instance = new iwPortableCache(SysWorkFolder.DocumentRoot);
                return _instance;
            }
        }

        /// <summary>
        /// Drops the shared instance, so the next GetInstance starts a new cache.
        /// </summary>
        public static void ResetCache()
        {
            lock (_instanceLock)
            {
                _instance = null;
            }
        }

        private iwPortableCache(string rootPath)
        {
            _rootPath = rootPath;
            _loaderThread = new Thread(LoadRecentDocuments) { IsBackground = true, Name = "iwPortableCache" };
            _loaderThread.Start();
        }

        private void LoadRecentDocuments()
        {
            do
            {
                try
                {
                    _loader.scanForRecentDocuments(_rootPath, ref _recentDocuments);
                    _workspaceContents.InvalidateConditionally(_recentDocuments.GetCopy().Count, true);
                }
                catch (Exception ex)
                {
                    Log.Warn("iwPortable cache - scan of " + _rootPath + " failed", ex);
                }
                _loaded.Set();
            } while (!_loader.StopRequested && !_stop.WaitOne(RESCAN_INTERVAL));
        }

        private List<iwPortableDocument> RecentDocuments()
        {
            _loaded.WaitOne();
            return _recentDocuments.GetCopy();
        }

        public List<iwPortableDocument> getRecentDocumentsAsArray(iwDocFilters filters)
        {
            return RecentDocuments().Where(filters.Matches).ToList();
        }

        public List<iwPortableDocument> searchDocuments(iwDocFilters filters)
        {
            return getRecentDocumentsAsArray(filters);
        }

        /// <summary>
        /// The workspaces (folders) of the recent documents, most recent first, each once.
        /// </summary>
        public List<iwPortableWorkspace> getRecentMattersAsArrayFiltered(iwWorkspaceFilters filters)
        {
            var folders = new List<string>();
            foreach (var doc in RecentDocuments())
            {
                if (!folders.Contains(doc.workspace_id))
                    folders.Add(doc.workspace_id);
            }

            return folders.Select(id => WebUtility.UrlDecode(id.Substring("offline!".Length)))
                .Where(Directory.Exists)
                .Select(path => new iwPortableWorkspace(new DirectoryInfo(path), null))
                .Where(filters.Matches)
                .ToList();
        }

        /// <summary>
        /// The documents of one folder, most recently accessed first; empty when the folder does
        /// not exist.
        /// </summary>
        public List<iwPortableDocument> getWorkspaceContentsAsArray(string workspace_id, iwDocFilters filters)
        {
            List<iwPortableDocument> docs;
            if (!_workspaceContents.TryGetItem(workspace_id, out docs))
            {
                docs = new List<iwPortableDocument>();
                if (Directory.Exists(workspace_id))
                {
                    var di = new DirectoryInfo(workspace_id);
                    var files = di.GetFiles().ToList();
                    files.Sort(new FileDateSorter());
                    foreach (var fi in files)
                    {
                        iwPortableDocument doc;
                        if (Utils.getIWPortableDocument(fi.FullName, di, out doc))
                            docs.Add(doc);
                    }
                    _workspaceContents.Add(workspace_id, docs);
                }
            }

            return docs.Where(filters.Matches).ToList();
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            _loader.RequestStop();
            _stop.Set();
            _loaderThread.Join();
            _loaded.Close();
            _stop.Close();
        }
    }
}
