/*
 * Disposable wrapper over a StreamWriter that writes lines of text.
 */
using System;
using System.IO;

namespace daldaTia.Utilities
{
    public interface IfIWorkStreamWriter : IDisposable
    {
        StreamWriter Object { get; }
        void WriteLine(string value);
        void Close();
    }
}
