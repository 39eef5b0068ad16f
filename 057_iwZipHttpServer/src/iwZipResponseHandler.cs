using System;
using System.IO;
using System.Web;
using daldaTia.Utilities;

namespace iwZipHttpServer
{
    /// <summary>
    /// Serves the files of the web client package (wrclient-latest*.zip): the copy CacheManager
    /// downloaded into the web cache when it is newer than the one installed beside this assembly,
    /// else the installed one. A path is handled when the package holds an entry of that name.
    /// </summary>
    public class iwZipResponseHandler : baseResponseHandler, IResponseHandler
    {
        private readonly IFileSystem _fileSystem;
        private readonly Func<string, IWZipArchive> _openArchive;
        private IWZipArchive _archive;

        public iwZipResponseHandler() : this(new FileSystem(), path => new WZipArchive(path))
        {
        }

        public iwZipResponseHandler(IFileSystem fileSystem, Func<string, IWZipArchive> openArchive)
        {
            _fileSystem = fileSystem;
            _openArchive = openArchive;
        }

        public bool IsHandledCall(string filename)
        {
            return GetEntry(filename) != null;
        }

        public bool ProcessRequest(string filename, IHttpListenerContext context)
        {
            IWZipArchiveEntry entry = GetEntry(filename);
            return ProcessResponse(entry?.Open(), MimeMapping.GetMimeMapping(filename), entry?.LastWriteTime.LocalDateTime ?? DateTime.Now,
                entry?.Length ?? 0, context, filename);
        }

        private IWZipArchiveEntry GetEntry(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return null;
            }
            if (_archive == null)
            {
                string zip = GetZipPath();
                if (zip != null)
                {
                    _archive = _openArchive(zip);
                }
            }
            return _archive?.GetEntry(filename);
        }

        private string GetZipPath()
        {
            string name = InstalledZipFile.ZipFilename;
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            string installed = Path.Combine(Path.GetDirectoryName(new Uri(WAssemblyWrapper.GetExecutingAssembly_CodeBase()).LocalPath), name);
            string cached = Path.Combine(SysWorkFolder.Root, "WebCache", name);
            if (_fileSystem.FileExists(cached) && FileUtils.GetFileInfo(cached).LastWriteTime > FileUtils.GetFileInfo(installed).LastWriteTime)
            {
                return cached;
            }
            return installed;
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed && disposing)
            {
                TryDispose(_archive);
                _disposed = true;
            }
        }
    }
}
