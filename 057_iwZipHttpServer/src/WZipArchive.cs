/*
 * Wraps a System.IO.Compression zip archive, opened read-only from a file path, behind the
 * IWZipArchive and IWZipArchiveEntry interfaces. Lookups return entry wrappers that open streams,
 * and disposing the archive closes the underlying file.
 */
using System.IO;
using System.IO.Compression;

namespace iwZipHttpServer
{
    public class WZipArchive : IWZipArchive, System.IDisposable
    {
        private readonly ZipArchive _ZipArchive;
        private readonly StreamReader _StreamReader;
        private bool _disposed = false;

        /// <summary>
        /// The archive reads the reader's underlying file stream, so the reader must stay open for
        /// the archive's lifetime.
        /// </summary>
        public WZipArchive(string path)
        {
            _StreamReader = new StreamReader(path);
            _ZipArchive = new ZipArchive(_StreamReader.BaseStream, ZipArchiveMode.Read);
        }

        /// <summary>
        /// Returns null when the archive has no entry with that name; otherwise it returns a new
        /// wrapper on each call.
        /// </summary>
        public IWZipArchiveEntry GetEntry(string entryName)
        {
            var entry = _ZipArchive.GetEntry(entryName);
            if (entry == null)
                return null;
            return new WZipArchiveEntry(entry);
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Closes the reader, then disposes it and the archive, each in its own try so one failure
        /// does not stop the rest. The _disposed flag makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            /* Dispose of managed resources. */
            if (!_disposed)
            {
                try
                {
                    _StreamReader?.Close();
                }
                catch { }

                try
                {
                    _StreamReader?.Dispose();
                }
                catch { }

                try
                {
                    _ZipArchive?.Dispose();
                }
                catch { }
            }
            _disposed = true;
        }

        ~WZipArchive()
        {
            Dispose();
        }

        #endregion IDisposable
    }

    public class WZipArchiveEntry : IWZipArchiveEntry
    {
        private readonly ZipArchiveEntry _entry;

        public WZipArchiveEntry(ZipArchiveEntry entry)
        {
            _entry = entry;
        }

        public Stream Open()
        {
            return _entry.Open();
        }

        public System.DateTimeOffset LastWriteTime
        {
            get { return _entry.LastWriteTime; }
        }

        public long Length
        {
            get { return _entry.Length; }
        }
    }
}
