/*
 * Wraps a FileInfo behind IfIWorkFileInfo and forwards its metadata reads and writes, deletion and
 * opening for reading. Members that return other file system objects wrap them again: OpenRead
 * returns an IWorkFileStream and Directory a new IWorkDirectoryInfo. CreateInstance is a
 * replaceable factory that builds the wrapper from a file name without touching the disk.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkFileInfo : IfIWorkFileInfo
    {
        private FileInfo FileInfo { get; set; }

        public IWorkFileInfo(FileInfo fi)
        {
            FileInfo = fi;
        }

        public FileInfo Object
        {
            get { return FileInfo; }
        }

        public void Refresh()
        {
            // Reloads the cached state; until then Exists, Length and the times reflect the file
            // as first read.
            FileInfo.Refresh();
        }

        public bool Exists
        {
            get { return FileInfo.Exists; }
        }

        public long Length
        {
            // FileInfo.Length throws when the file does not exist.
            get { return FileInfo.Length; }
        }
        public string DirectoryName
        {
            get { return FileInfo.DirectoryName; }
        }
        public string FullName
        {
            get { return FileInfo.FullName; }
        }

        public IfIWorkFileStream OpenRead()
        {
            // The caller owns the returned stream and must dispose it to release the file.
            return IWorkFileStream.CreateInstance(FileInfo.OpenRead());
        }
        public FileAttributes Attributes { get { return FileInfo.Attributes; } }
        public string Name { get { return FileInfo.Name; } }
        public string Extension { get { return FileInfo.Extension; } }

        public DateTime LastAccessTime { get { return FileInfo.LastAccessTime; } set { FileInfo.LastAccessTime = value; } }
        public DateTime LastWriteTime { get { return FileInfo.LastWriteTime; }  set { FileInfo.LastWriteTime = value; } }
        public DateTime CreationTime { get { return FileInfo.CreationTime; } set { FileInfo.CreationTime = value; } }
        /// <summary>
        /// Builds a new directory wrapper on every read.
        /// </summary>
        public IfIWorkDirectoryInfo Directory { get { return new IWorkDirectoryInfo(FileInfo.Directory); } }
        /// <summary>
        /// Setting this changes the ReadOnly attribute of the file on disk.
        /// </summary>
        public bool IsReadOnly { get { return FileInfo.IsReadOnly; } set { FileInfo.IsReadOnly = value; } }

        public void Delete()
        {
            FileInfo.Delete();
        }

        public static Func<string, IfIWorkFileInfo> CreateInstance { get; set; } = (string fileName) =>
        {
            return new IWorkFileInfo(new FileInfo(fileName));
        };

    }

}
