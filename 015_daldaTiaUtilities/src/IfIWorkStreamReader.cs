/*
 * Disposable wrapper over a StreamReader that reads all of the remaining text at once.
 */
using System;
using System.IO;

namespace daldaTia.Utilities
{
    public interface IfIWorkStreamReader : IDisposable
    {
        StreamReader Object { get; }
        string ReadToEnd();
        void Close();
    }
}
