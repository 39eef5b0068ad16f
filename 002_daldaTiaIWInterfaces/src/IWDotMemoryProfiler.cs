/*
 * Start and Stop switch with an enabled flag; Stop's 5000 default compiles into callers.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWDotMemoryProfiler: IDisposable
    {
        bool Start();
        bool Stop(int waitInterval = 5000);
        bool IsEnabled { get; }
    }
}
