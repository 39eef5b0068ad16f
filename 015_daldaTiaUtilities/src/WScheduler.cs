/*
 * Runs subscribed handlers repeatedly on a Windows Forms timer, whose Tick is raised through the
 * message loop of the thread that created it; the Tick event passes subscriptions straight to the
 * timer. It starts stopped with a 300 ms interval, and Start, Stop and Interval control it until
 * Dispose releases the timer.
 */
using System;
using System.Windows.Forms;

namespace daldaTia.Utilities
{
    public class WScheduler : IWorkScheduler, IDisposable
    {
        private readonly Timer _timer;
        public int Interval
        {
            // In milliseconds; the timer rejects values below 1.
            set { _timer.Interval = value; }
            get { return _timer.Interval; }
        }
        public WScheduler()
        {
            // Tick fires only while the creating thread runs a message loop.
            _timer = new Timer();
            Interval = 300;
        }

        public event EventHandler Tick
        {
            add { _timer.Tick += value; }
            remove { _timer.Tick -= value; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _timer != null)
            {
                _timer.Dispose();
            }
        }
        public void Start()
        {
            _timer?.Start();
        }

        public void Stop()
        {
            _timer?.Stop();
        }
    }
}
