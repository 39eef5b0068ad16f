using System;

namespace TORDETOR
{
    /// <summary>
    /// Base of the databases' query agents: holds the connection handler their query handlers
    /// share, and releases it.
    /// </summary>
    public abstract class WQueryAgentBase : IDisposable
    {
        protected ConnectionHandler m_oConnectionHandler;
        private bool bDisposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool bDispose)
        {
            if (bDispose && !bDisposed)
            {
                m_oConnectionHandler?.Dispose();
            }
            bDisposed = true;
        }
    }
}
