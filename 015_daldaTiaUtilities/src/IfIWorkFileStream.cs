/*
 * Disposable wrapper over a FileStream that reads and writes byte ranges and reports the stream
 * length.
 */
using System;
using System.IO;

namespace daldaTia.Utilities
{
    public interface IfIWorkFileStream : IDisposable
    {
        FileStream Object { get; }
        void Close();
        void Write(byte[] array, int offset, int count);
        long Length { get; }
        int Read(byte[] array, int offset, int count);
    }
}
