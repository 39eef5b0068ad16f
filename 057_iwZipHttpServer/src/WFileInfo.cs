/*
 * Wraps a FileInfo for one path to expose its last write time through IFileInfo.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace iwZipHttpServer
{
    [ExcludeFromCodeCoverage]
    public class WFileInfo : IFileInfo
    {
        private readonly FileInfo _fileInfo;
        
        public WFileInfo(string path)
        {
            _fileInfo = new FileInfo(path);
        }
        
        /// <summary>
        /// FileInfo loads file state on first access and keeps it, so repeated reads on one
        /// instance do not see later changes.
        /// </summary>
        public DateTime LastWriteTime => _fileInfo.LastWriteTime;
    }
}
