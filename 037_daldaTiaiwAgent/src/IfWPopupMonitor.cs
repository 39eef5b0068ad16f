/*
 * Disposable contract to start a monitor, optionally with seconds interval, and stop it.
 */
using System;

namespace daldaTia.iwAgent
{
    public interface IfWPopupMonitor : IDisposable
    {
        void Start();
        void Start(int intervalInSeconds);
        void Stop();
    }
}
