/*
 * Wraps any Stream behind IfIWorkStream for reading, closing and copying, and owns it, so Dispose
 * disposes the inner stream. CopyTo has two overloads, one taking another stream wrapper and one a
 * file stream wrapper; both copy from the current position to the end into the destination's
 * Object.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkStream : IfIWorkStream, IDisposable
    {
        private Stream Stream { get; set; }
        public IWorkStream(Stream o)
        {
            Stream = o;
        }

        public Stream Object
        {
            get { return Stream; }
        }

        public static Func<Stream, IfIWorkStream> CreateInstance { get; set; } = (o) =>
        {
            return new IWorkStream(o);
        };


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Stream?.Dispose();
            }
        }

        public void Close()
        {
            Stream.Close();
        }
        public int Read(byte[] buffer, int offset, int count)
        {
            // May return fewer bytes than count; 0 means the end of the stream.
            return Stream.Read(buffer, offset, count);
        }
        public void CopyTo(IfIWorkStream destination)
        {
            // Copies from the current position to the end; the destination stream stays open
            // afterwards.
            Stream.CopyTo(destination.Object);
        }

        public void CopyTo(IfIWorkFileStream destination)
        {
            Stream.CopyTo(destination.Object);
        }
    }
}
