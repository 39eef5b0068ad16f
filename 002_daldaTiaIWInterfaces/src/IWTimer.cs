/*
 * Disposable timer with Start, Stop, a settable Interval and an Elapsed event of the System.Timers
 * handler type.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWTimer : IDisposable
    {
        void Start();
        void Stop();

        double Interval { get; set; }

        event System.Timers.ElapsedEventHandler Elapsed;
    }
}
