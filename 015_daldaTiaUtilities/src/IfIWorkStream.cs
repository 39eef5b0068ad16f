/*
 * Disposable wrapper over a Stream that can copy its remaining contents into another wrapped
 * stream or file stream.
 */
using System;
using System.IO;

namespace daldaTia.Utilities
{
    public interface IfIWorkStream : IDisposable
    {
        Stream Object { get; }
        void Close();
        int Read(byte[] buffer, int offset, int count);
        void CopyTo(IfIWorkStream destination);
        void CopyTo(IfIWorkFileStream destination);
    }
}
