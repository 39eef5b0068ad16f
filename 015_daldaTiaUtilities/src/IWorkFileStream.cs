/*
 * Wraps a FileStream behind IfIWorkFileStream for reading, writing, length and closing, and owns
 * it, so Dispose disposes the inner stream. Three static delegates produce wrappers:
 * CreateInstance wraps an existing stream, while CreateStream and Open build one from a path,
 * mode, access and share, the last through File.Open. Only CreateStream and Open are settable;
 * IWorkFile and IWorkFileInfo also build their wrappers through CreateInstance.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkFileStream : IfIWorkFileStream, IDisposable
    {
        private FileStream FileStream { get; set; }
        public IWorkFileStream(FileStream fs)
        {
            FileStream = fs;
        }

        public FileStream Object
        {
            get { return FileStream; }
        }
        
        public static readonly Func<FileStream, IfIWorkFileStream> CreateInstance = (fs) =>
        {
            return new IWorkFileStream(fs);
        };

        // "FileStream Constructor (String, FileMode, FileAccess, FileShare)"
        // https://docs.microsoft.com/en-us/dotnet/api/system.io.filestream.-ctor?view=netframework-4.7.2#System_IO_FileStream__ctor_System_String_System_IO_FileMode_System_IO_FileAccess_System_IO_FileShare_

        public static Func<string, FileMode, FileAccess, FileShare, IfIWorkFileStream> CreateStream { get; set; } = (path, mode, access, share) => 
        {
            return new IWorkFileStream(new FileStream(path, mode, access, share));
        };

        public static Func<string, FileMode, FileAccess, FileShare, IfIWorkFileStream> Open { get; set; } = (path, mode, access, share) => 
        {
            return CreateInstance(File.Open(path, mode, access, share));
        };
        

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only the disposing path touches FileStream, since a finalizer must not use other managed
        /// objects; the null test covers a wrapper built around null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                FileStream?.Dispose();
            }
        }

        public void Close()
        {
            FileStream.Close();
        }
        public void Write(byte[] array, int offset, int count)
        {
            // Writes count bytes from array starting at offset.
            FileStream.Write(array, offset, count);
        }

        public long Length
        {
            get { return FileStream.Length; }
        }
        /// <summary>
        /// Returns how many bytes were read, which may be fewer than count; 0 means the end of the
        /// file.
        /// </summary>
        public int Read(byte[] array, int offset, int count)
        {
            return FileStream.Read(array, offset, count);
        }
    }
}
