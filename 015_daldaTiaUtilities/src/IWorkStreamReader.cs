/*
 * Wraps a StreamReader behind IfIWorkStreamReader for reading to the end and closing.
 * CreateInstanceFromStream builds the reader over a given Stream, and because disposing a
 * StreamReader also disposes its stream, disposing this wrapper closes that stream too.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkStreamReader : IfIWorkStreamReader, IDisposable
    {
        private StreamReader StreamReader { get; set; }
        public IWorkStreamReader(StreamReader o)
        {
            StreamReader = o;
        }

        public StreamReader Object
        {
            get { return StreamReader; }
        }

        public static Func<Stream, IfIWorkStreamReader> CreateInstanceFromStream { get; set; } = (s) =>
        {
            // Uses the default encoding detection: UTF-8 unless a byte order mark says otherwise.
            return new IWorkStreamReader(new StreamReader(s));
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
                StreamReader?.Dispose();
            }
        }
        public string ReadToEnd()
        {
            // Reads everything from the current position; at the end it returns an empty string.
            return StreamReader.ReadToEnd();
        }
        public void Close()
        {
            StreamReader.Close();
        }
    }
}
