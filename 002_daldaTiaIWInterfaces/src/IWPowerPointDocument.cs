/*
 * Declares a disposable document with a protection test and a merge-mode flag.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWPowerPointDocument : IDisposable
    {
        bool IsProtected();
        bool InMergeMode { get; }
    }
}
