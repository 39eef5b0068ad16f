/*
 * Wraps a System.Timers.Timer behind IWTimer, forwarding the interval, start, stop and Elapsed
 * subscriptions to the wrapped timer.
 */
using System;
using System.Timers;

namespace daldaTia.iwObjects {
    public class WTimer : daldaTia.IWInterfaces.IWTimer, IDisposable {
        private System.Timers.Timer _timer;

        public WTimer() {
            _timer = new System.Timers.Timer();
        }

        public double Interval {
            get { return _timer.Interval; }
            set { _timer.Interval = value; }
        }

        /// <summary>
        /// Replacing the timer leaves handlers added through Elapsed attached to the old instance.
        /// </summary>
        public System.Timers.Timer Timer {
            get { return _timer; }
            set { _timer = value; }
        }

        public event System.Timers.ElapsedEventHandler Elapsed {
            add { _timer.Elapsed += value; }
            remove { _timer.Elapsed -= value; }
        }

        public void Start() {
            _timer.Start();
        }

        public void Stop() {
            _timer.Stop();
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Nulling the field makes repeated Dispose calls do nothing; after disposal, members that
        /// use _timer throw NullReferenceException.
        /// </summary>
        private void Dispose(bool disposing) {
            if(_timer != null) {
                _timer.Close();
                _timer.Dispose();
                _timer = null;
            }
        }

    }
}
