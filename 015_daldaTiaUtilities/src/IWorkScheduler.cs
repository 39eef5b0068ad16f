/*
 * Contract for a disposable scheduler that can be started and stopped and raises Tick events.
 */
using System;

namespace daldaTia.Utilities
{
    public interface IWorkScheduler : IDisposable
    {
        void Start();
        void Stop();

        int Interval { get; set; }

        event EventHandler Tick;
    }
}
