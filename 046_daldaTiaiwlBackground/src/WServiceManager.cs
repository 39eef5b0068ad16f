/*
 * Abstract base for background service managers. Subclasses implement Start and Stop and maintain
 * Running and Name, while the base raises two overridable events through InvokeDisplayMessage and
 * InvokeRestartService. Dispose follows the standard pattern: subclasses override Dispose(bool)
 * and call the base, which only records that disposal happened.
 */
using System;
using daldaTia.Utilities;

namespace daldaTia.iwlBackground
{
    public abstract class WServiceManager : IDisposable
    {
        private bool disposedValue;

        public delegate void DelegateMessage(WServiceManager sender, WServiceEventArgs e);
        
        public abstract bool Start();
        public abstract bool Stop();

        protected WServiceManager()
        {
            Running = false;
        }

        public bool Running { get; protected set; }
        public string Name { get; protected set; }

        public virtual event DelegateMessage DisplayMessage;
        protected void InvokeDisplayMessage(WServiceEventArgs e)
        {
            // The null-conditional invoke makes raising the event with no subscribers a no-op.
            DisplayMessage?.Invoke(this, e);
        }

        public virtual bool IsFeatureEnabled => true;

        public virtual event EventHandler RestartService;
        protected void InvokeRestartService()
        {
            RestartService?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
