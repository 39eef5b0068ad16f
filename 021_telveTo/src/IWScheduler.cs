/*
 * Contract for a startable, stoppable timer that raises Tick every Interval.
 */
using System;

namespace telveTo
{
    public interface IWScheduler : IDisposable
    {
        void Start();

        void Stop();

        int Interval { get; set; }

        event EventHandler Tick;
    }
}
