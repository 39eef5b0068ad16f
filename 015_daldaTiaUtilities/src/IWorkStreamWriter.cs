/*
 * Wraps a StreamWriter behind IfIWorkStreamWriter for writing lines and closing. Create opens the
 * file with File.Open in the given mode and wraps it in a writer with the given encoding. The
 * writer owns that file stream, so Dispose or Close flushes buffered text and releases the file.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkStreamWriter : IfIWorkStreamWriter, IDisposable
    {
        private StreamWriter StreamWriter { get; set; }
        public IWorkStreamWriter(StreamWriter writer)
        {
            StreamWriter = writer;
        }

        public StreamWriter Object
        {
            get { return StreamWriter; }
        }
        
        public static readonly Func<StreamWriter, IfIWorkStreamWriter> CreateInstance = (writer) =>
        {
            return new IWorkStreamWriter(writer);
        };

        public static readonly Func<string, FileMode, Encoding, IfIWorkStreamWriter> Create = (path, mode, encoding) =>
        {
            // File.Open with only a mode takes no sharing, so other opens of the file fail until
            // this writer is closed; with FileMode.Open or OpenOrCreate, older bytes past the
            // written text remain.
            return CreateInstance(new StreamWriter(File.Open(path, mode), encoding));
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
                StreamWriter?.Dispose();
            }
        }

        public void WriteLine(string value)
        {
            // Text is buffered and reaches the file only on flush, close or dispose.
            StreamWriter.WriteLine(value);
        }
        
        public void Close()
        {
            StreamWriter.Close();
        }
    }
}
