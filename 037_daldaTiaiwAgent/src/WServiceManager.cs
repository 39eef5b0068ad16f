/*
 * Defines an abstract base for agent services that subclasses start and stop, reporting text
 * through the DisplayMessage event and asking the host to restart through RestartService.
 * Subclasses raise both events through the protected Invoke helpers, which do nothing when no
 * handler is attached. Running starts false and only subclasses can change it.
 */
using daldaTia.iwObjects;
using System;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    public abstract class WServiceManager : IDisposable
    {
        public delegate void DelegateMessage(WServiceManager sender, WServiceEventArgs e);
        public virtual event DelegateMessage DisplayMessage;
        protected void InvokeDisplayMessage(WServiceEventArgs e)
        {
            DisplayMessage?.Invoke(this, e);
        }

        public virtual bool IsFeatureEnabled
        {
            get { return true; }
        }

        public virtual event EventHandler RestartService;
        protected void InvokeRestartService()
        {
            RestartService?.Invoke(this, EventArgs.Empty);
        }

        public WServerConnectionMonitor ConnectionMonitor { get; set; }
        protected WServiceManager()
        {
            Running = false;
        }

        public bool Running { get; protected set; }

        public string Name { get; protected set; }
        abstract public bool Start();
        abstract public bool Stop();
        #region IDisposable Support
        private bool disposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // The first call sets the flag, so any later Dispose call fails the check above
                // and has no effect.
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime that no finalizer needs to run for this object.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
