using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using daldaTia.Utilities;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Index of the files and folders of the Recent folder (the client's documents root), rebuilt
    /// by each Refresh. Files are keyed by their full path in lower case.
    /// </summary>
    public class WRecentFolderIndexer : IWRecentFolderIndexer
    {
        public static Func<IWRecentFolderIndexer> CreateInstance { get; set; } = () => new WRecentFolderIndexer(StaticMethods.WDocumentManager_GetRecentDocumentDirectory());

        private readonly object _lock = new object();
        private List<IfIWorkFileInfo> _files = new List<IfIWorkFileInfo>();
        private List<IfIWorkDirectoryInfo> _folders = new List<IfIWorkDirectoryInfo>();

        public string Root { get; }

        public WRecentFolderIndexer(string root)
        {
            Root = root;
        }

        public void Refresh()
        {
            var files = new List<IfIWorkFileInfo>();
            var folders = new List<IfIWorkDirectoryInfo>();
            var root = new DirectoryInfo(Root);
            if (root.Exists)
            {
                files.AddRange(root.GetFiles("*", SearchOption.AllDirectories).Select(f => (IfIWorkFileInfo)new IWorkFileInfo(f)));
                folders.AddRange(root.GetDirectories("*", SearchOption.AllDirectories).Select(d => (IfIWorkDirectoryInfo)new IWorkDirectoryInfo(d)));
            }
            lock (_lock)
            {
                _files = files;
                _folders = folders;
            }
        }

        public SortedList<string, IfIWorkFileInfo> GetFilesOlderThan(double thresholdInDays, bool skipReadonly = true)
        {
            var limit = DateTime.Now.AddDays(-thresholdInDays);
            return Select(f => f.LastWriteTime < limit, skipReadonly);
        }

        public SortedList<string, IfIWorkFileInfo> GetFilesNewerThan(double thresholdInDays, bool skipReadonly = true)
        {
            var limit = DateTime.Now.AddDays(-thresholdInDays);
            return Select(f => f.LastWriteTime >= limit, skipReadonly);
        }

        /// <summary>
        /// Folders holding no file at any depth, last written before the threshold; a folder inside
        /// another listed one is not listed again (deleting the outer one removes it).
        /// </summary>
        public List<IfIWorkDirectoryInfo> GetEmptyFoldersOlderThan(double thresholdInDays)
        {
            var limit = DateTime.Now.AddDays(-thresholdInDays);
            var result = new List<IfIWorkDirectoryInfo>();
            lock (_lock)
            {
                foreach (var folder in _folders.OrderBy(d => d.FullName.Length))
                {
                    var prefix = folder.FullName.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    if (folder.Object.LastWriteTime < limit
                        && !_files.Any(f => f.FullName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                        && !result.Any(r => prefix.StartsWith(r.FullName.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)))
                    {
                        result.Add(folder);
                    }
                }
            }
            return result;
        }

        private SortedList<string, IfIWorkFileInfo> Select(Func<IfIWorkFileInfo, bool> match, bool skipReadonly)
        {
            var result = new SortedList<string, IfIWorkFileInfo>();
            lock (_lock)
            {
                foreach (var f in _files)
                {
                    var key = f.FullName.ToLowerInvariant();
                    if (match(f) && !(skipReadonly && f.IsReadOnly) && !result.ContainsKey(key))
                    {
                        result.Add(key, f);
                    }
                }
            }
            return result;
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _files.Clear();
                _folders.Clear();
            }
        }
    }
}
