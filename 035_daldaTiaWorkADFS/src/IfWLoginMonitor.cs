/*
 * Disposable monitor that is started, optionally with an interval in seconds, and later stopped.
 */
using System;

namespace daldaTia.Work.ADFS
{
    internal interface IfWLoginMonitor: IDisposable
    {
        void Start();
        void Start(int intervalInSeconds);
        void Stop();
    }
}
