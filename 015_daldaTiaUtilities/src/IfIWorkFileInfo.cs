/*
 * Mirrors FileInfo but returns wrapped stream and directory objects instead of raw types, while
 * Object still exposes the underlying FileInfo.
 */
using System;
using System.IO;

namespace daldaTia.Utilities
{
    public interface IfIWorkFileInfo
    {
        FileInfo Object { get; }
        void Refresh();
        bool Exists { get; }
        long Length { get; }
        string DirectoryName { get; }
        string FullName { get; }
        IfIWorkFileStream OpenRead();
        FileAttributes Attributes { get; }
        string Name { get; }
        string Extension { get; }
        /// <summary>
        /// The timestamps and IsReadOnly have setters, so this contract covers changing file
        /// metadata as well as reading it.
        /// </summary>
        DateTime LastAccessTime { get; set; }
        DateTime LastWriteTime { get; set; }
        DateTime CreationTime { get; set; }
        IfIWorkDirectoryInfo Directory { get; }
        bool IsReadOnly { get; set; }

        void Delete();
    }
}
