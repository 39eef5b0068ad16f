/*
 * Base for periodic workers: subclasses implement Start, Stop and Timer_Elapsed, and StartTimer
 * creates a repeating timer that raises Timer_Elapsed every interval until StopTimer or Dispose.
 */
using System;
using System.Timers;

namespace iwWCS
{
    public abstract class BaseWorkTimer : IWorkTimer, IDisposable
    {
        protected Timer m_oTimer;

        protected void StartTimer(double nInterval)
        {
            // An existing timer is stopped and disposed first, so repeated calls never leave two
            // timers firing.
            if (m_oTimer != null)
            {
                this.StopTimer();
            }

            m_oTimer = new Timer(nInterval);
            m_oTimer.Elapsed += Timer_Elapsed;
            // With AutoReset set to true, Elapsed fires every nInterval milliseconds instead of
            // once.
            m_oTimer.AutoReset = true;
            m_oTimer.Enabled = true;
        }

        protected void StopTimer()
        {
            if (m_oTimer != null)
            {
                m_oTimer.Stop();
                m_oTimer.Dispose();
                // Clearing the field makes a later StopTimer a no-op.
                m_oTimer = null;
            }
        }

        public abstract void Start();

        public abstract void Stop();

        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag turns repeated Dispose calls into no-ops.
            if (!disposed && disposing)
            {
                SafeDispose(m_oTimer);
                disposed = true;
            }
        }

        private void SafeDispose(IDisposable obj)
        {
            // Exceptions from disposing are swallowed, so Dispose does not throw them.
            try
            {
                if (obj != null)
                {
                    obj.Dispose();
                }
            }
            catch { }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected abstract void Timer_Elapsed(object sender, ElapsedEventArgs e);

        private bool disposed = false;
    }
}
