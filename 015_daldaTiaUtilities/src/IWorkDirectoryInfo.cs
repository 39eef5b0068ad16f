/*
 * Wraps a DirectoryInfo behind IfIWorkDirectoryInfo and forwards each property and operation to
 * it. The listing methods rewrap every FileInfo or DirectoryInfo they receive as IWorkFileInfo or
 * IWorkDirectoryInfo, so callers never leave the interfaces, while Object hands out the raw
 * instance when it is needed. CreateInstance is a replaceable factory that builds the wrapper from
 * a path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkDirectoryInfo : IfIWorkDirectoryInfo
    {
        /// <summary>
        /// Set only by the constructor; no member checks it for null.
        /// </summary>
        private DirectoryInfo DirectoryInfo { get; set; }

        public IWorkDirectoryInfo(DirectoryInfo di)
        {
            DirectoryInfo = di;
        }

        public DirectoryInfo Object
        {
            get { return DirectoryInfo; }
        }

        public bool Exists
        {
            // DirectoryInfo caches its state after the first read, so this can be stale until
            // Refresh is called.
            get { return DirectoryInfo.Exists; }
        }

        public void Refresh()
        {
            DirectoryInfo.Refresh();
        }

        public IfIWorkFileInfo[] GetFiles()
        {
            var fileInfos = new List<IfIWorkFileInfo>();
            // An empty directory gives an empty array, and the result is an empty array whenever
            // nothing is found.
            var getFiles = DirectoryInfo.GetFiles();
            if (null != getFiles)
            {
                foreach (var file in getFiles)
                {
                    fileInfos.Add(new IWorkFileInfo(file));
                }
            }
            return fileInfos.ToArray();
        }

        public IfIWorkFileInfo[] GetFiles(string searchPattern, SearchOption searchOption)
        {
            var fileInfos = new List<IfIWorkFileInfo>();
            // searchPattern and searchOption pass straight through; SearchOption.AllDirectories
            // also returns files from every subdirectory.
            var getFiles = DirectoryInfo.GetFiles(searchPattern, searchOption);
            if (null != getFiles)
            {
                foreach (var file in getFiles)
                {
                    fileInfos.Add(new IWorkFileInfo(file));
                }
            }
            return fileInfos.ToArray();
        }

        public IfIWorkDirectoryInfo[] GetDirectories()
        {
            var dirInfos = new List<IfIWorkDirectoryInfo>();
            var getDirs = DirectoryInfo.GetDirectories();
            if (null != getDirs)
            {
                foreach (var dir in getDirs)
                {
                    dirInfos.Add(new IWorkDirectoryInfo(dir));
                }
            }
            return dirInfos.ToArray();
        }

        public IfIWorkDirectoryInfo[] GetDirectories(string searchPattern, SearchOption searchOption)
        {
            var dirInfos = new List<IfIWorkDirectoryInfo>();
            // As with GetFiles, each match is rewrapped, so a deep AllDirectories search builds
            // one wrapper per directory found.
            var getDirs = DirectoryInfo.GetDirectories(searchPattern, searchOption);
            if (null != getDirs)
            {
                foreach (var dir in getDirs)
                {
                    dirInfos.Add(new IWorkDirectoryInfo(dir));
                }
            }
            return dirInfos.ToArray();
        }

        public string FullName { get { return DirectoryInfo.FullName; } }

        public string Name { get { return DirectoryInfo.Name; } }

        public void Delete(bool recursive)
        {
            DirectoryInfo.Delete(recursive);
        }

        public void Create()
        {
            DirectoryInfo.Create();
        }

        public DateTime CreationTime { get { return DirectoryInfo.CreationTime; } }

        /// <summary>
        /// Builds a new wrapper on every read; at a root, DirectoryInfo.Parent is null and the
        /// returned wrapper holds null.
        /// </summary>
        public IfIWorkDirectoryInfo Parent { get { return new IWorkDirectoryInfo(DirectoryInfo.Parent); } }

        public void MoveTo(string destDirName)
        {
            // The destination must not exist yet, and the wrapped DirectoryInfo then points at the
            // new location.
            DirectoryInfo.MoveTo(destDirName);
        }
        /// <summary>
        /// The default does not touch the disk, so the path need not exist; check Exists or call
        /// Create afterwards.
        /// </summary>
        public static Func<string, IfIWorkDirectoryInfo> CreateInstance { get; set; } = (string path) =>
        {
            return new IWorkDirectoryInfo(new DirectoryInfo(path));
        };
    }
}
