/*
 * Disposable interface over any Stream that offers reading and closing.
 */
using System;
using System.IO;

namespace jalvoTra
{
    public interface IfIWorkStream:IDisposable
    {
        Stream Object{ get; }
        void Close();

        int Read(byte[] buffer, int offset, int count);
    }
}
