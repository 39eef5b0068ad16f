/*
 * Gives a workspace agent built on the shared online base class: it only takes the REST connector
 * in its constructor and supports Dispose.
 */
using System;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    public class WRestWorkspaceAgent : WRestOnlineAgentBase, IWRestWorkspaceAgent, IDisposable
    {
        /// <summary>
        /// Settable factory delegate that builds an agent for a given connector.
        /// </summary>
        public static Func<IWRestConnector, IWRestWorkspaceAgent> CreateInstance { get; set; } = (c) => { return new WRestWorkspaceAgent(c); };

        #region ctor
        public WRestWorkspaceAgent(IWRestConnector c) : base(c) { }
        #endregion

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Only records that disposal ran.
        /// </summary>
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
        #endregion
    }
}
