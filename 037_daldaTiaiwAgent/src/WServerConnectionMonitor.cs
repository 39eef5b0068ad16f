/*
 * Tracks a set of server connections and turns each connection's status changes into events
 * carrying that server's URL. AddServer stores a clone of the given server, skipping any whose
 * display name matches a stored one ignoring case, and subscribes to the clone's status event.
 * RemoveServer and disposal undo that subscription and dispose the stored copy. Each change raises
 * ServerStatusChanged first, then ServerOnline or ServerOffline according to reachability.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System;
using System.Collections.Generic;

namespace daldaTia.iwAgent
{
    public class WServerConnectionMonitor : IDisposable
    {
        /// <summary>
        /// Handlers receive the monitor as sender, not the connection that changed.
        /// </summary>
        public delegate void DelegateStatusChange(object sender, string serverUrl);
        public WServerConnectionMonitor()
        {
            Connections = new List<IWDaldaTiaServer>();
        }

        protected List<IWDaldaTiaServer> Connections { get; set; }

        public event DelegateStatusChange ServerOnline;
        public event DelegateStatusChange ServerOffline;
        public event DelegateStatusChange ServerStatusChanged;

        public void AddServer(IWDaldaTiaServer server)
        {
            if (server == null)
            {
                throw new ArgumentNullException(nameof(server));
            }

            // Duplicates are matched by display name only, so adding "main" after "Main" is
            // silently ignored.
            foreach (IWDaldaTiaServer item in Connections)
            {
                if (string.Compare(item.Display_name, server.Display_name, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return;
                }
            }

            // The clone, not the caller's object, is stored and watched, so events come from the
            // copy and removal later finds it by name rather than by reference.
            IWDaldaTiaServer newConn = server.Clone();
            newConn.ServerStatusChanged += Conn_ServerStatusChanged;
            Connections.Add(newConn);
            bool reachable = newConn.IsReachable;
            Log.Debug(string.Format("added server: {0}, reachable: {1}", newConn.Display_name, reachable));
        }

        public void RemoveServer(IWDaldaTiaServer server)
        {
            // Takes the first stored connection with the same display name ignoring case; an
            // unknown name leaves the list unchanged.
            IWDaldaTiaServer found = null;
            foreach (IWDaldaTiaServer item in Connections)
            {
                if (string.Compare(item.Display_name, server.Display_name, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    found = item;
                    break;
                }
            }

            if (found != null)
            {
                Connections.Remove(found);
                // Unsubscribing stops any later event from this copy reaching the monitor's
                // listeners.
                found.ServerStatusChanged -= Conn_ServerStatusChanged;
                (found as IDisposable)?.Dispose();
                Log.Debug("removed server: " + server.Display_name);
            }
        }

        public void Close()
        {
            Dispose();
        }

        protected void Conn_ServerStatusChanged(object sender, EventArgs e)
        {
            if (sender is IWDaldaTiaServer conn)
            {
                ServerStatusChanged?.Invoke(this, conn.Url);
                if (conn.IsReachable)
                {
                    ServerOnline?.Invoke(this, conn.Url);
                }
                else
                {
                    ServerOffline?.Invoke(this, conn.Url);
                }
            }
            else
            {
                // Any sender that is not a server connection throws instead of raising events.
                throw new ArgumentOutOfRangeException(nameof(sender), "sender is not IWDaldaTiaServer object");
            }
        }

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Drains from the front so each connection is unsubscribed and disposed once;
                    // disposedValue turns repeated calls into no-ops.
                    while (Connections.Count > 0)
                    {
                        IWDaldaTiaServer conn = Connections[0];
                        Connections.RemoveAt(0);
                        conn.ServerStatusChanged -= Conn_ServerStatusChanged;
                        (conn as IDisposable)?.Dispose();
                    }
                }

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
