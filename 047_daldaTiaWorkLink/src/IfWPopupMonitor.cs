/*
 * Contract for a disposable monitor that can be started and stopped.
 */
using System;

namespace daldaTia.Work.Link
{
    public interface IfWPopupMonitor : IDisposable
    {
        void Start();
        void Start(int intervalInSeconds);
        void Stop();
    }
}
