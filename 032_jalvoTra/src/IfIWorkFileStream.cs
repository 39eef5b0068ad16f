/*
 * Disposable FileStream interface with reading, writing and length. IfIWorkFileInfo.OpenRead
 * returns it, and callers dispose it when done.
 */
using System;
using System.IO;

namespace jalvoTra
{
    public interface IfIWorkFileStream : IDisposable
    {
        FileStream Object
        {
            get;
        }
        void Close();

        void Write(byte[] array, int offset, int count);

        long  Length { get; }

        int Read(byte[] array, int offset, int count);
    }
}
