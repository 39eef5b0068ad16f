using System;

namespace daldaTia.iwAgent
{
    public enum WServiceEventType
    {
        ErrorCriticalEvent,
        WarningEvent,
        InformationEvent
    }

#if IWAGENT_SECOND_WSERVICEEVENTARGS // kept out: see 036/part.props
    public class WServiceEventArgs : EventArgs
    {
        private WServiceEventType type;
        private string message;
        public WServiceEventArgs (WServiceEventType type, string message)
        {
            this.type = type;
            this.message = message;
        }

        public WServiceEventType Type { get => type; set => type = value; }
        public string Message { get => message; set => message = value; }
    }

#endif

    public abstract class WServiceManager : IDisposable
    {
        public delegate void DelegateMessage (WServiceManager sender, WServiceEventArgs e);
        bool disposedValue;
        protected WServiceManager ()
        {
            Running = false;
        }

        public abstract bool Start ();
        public abstract bool Stop ();
        public bool Running { get; protected set; }
        /// <summary>
        /// Stays null until a derived class assigns it.
        /// </summary>
        public string Name { get; protected set; }
        public virtual event DelegateMessage DisplayMessage;
        protected void InvokeDisplayMessage (WServiceEventArgs e)
        {
            // Raised on the caller's thread. With no subscribers the message is silently dropped.
            DisplayMessage?.Invoke (this, e);
        }

        public virtual event EventHandler RestartService;
        protected void InvokeRestartService ()
        {
            // Only a request: nothing here stops or starts the service, so the listeners must
            // perform the restart.
            RestartService?.Invoke (this, EventArgs.Empty);
        }

        protected virtual void Dispose (bool disposing)
        {
            if (!disposedValue)
            {
                // Set once so repeated Dispose calls do nothing. Overrides release their own
                // resources and call this.
                disposedValue = true;
            }
        }

        public void Dispose ()
        {
            Dispose (true);
            GC.SuppressFinalize (this);
        }
    }
}
