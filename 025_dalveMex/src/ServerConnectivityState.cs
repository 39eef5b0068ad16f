/*
 * Remembers which servers were connected, keyed by display name, and reports a server that has
 * come online since. The constructor and Update take the snapshot from ConnectionMgr.ServerMgr.
 * StateChanged compares live state against the snapshot without changing it, so a caller must call
 * Update after handling a change, or the same server is reported again.
 */
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using System.Collections.Generic;

namespace dalveMex
{
    public class ServerConnectivityState
    {
        private Dictionary<string, bool> ServerConnections = new Dictionary<string, bool>();

        public ServerConnectivityState()
        {
            Update();
        }

        /// <summary>
        /// Replaces the snapshot, keeping the first server listed when several share a display
        /// name. An exception is swallowed and leaves a snapshot holding only the servers read so
        /// far.
        /// </summary>
        public void Update()
        {
            try
            {
                ServerConnections = new Dictionary<string, bool>();
                var servers = ConnectionMgr.ServerMgr?.AllServers;
                if (servers != null)
                {
                    foreach (object o in servers)
                    {
                        if (o is WDaldaTiaServer server)
                        {
                            if (!ServerConnections.ContainsKey(server.Display_name))
                            {
                                ServerConnections.Add(server.Display_name, server.Connected());
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns true with the first server that is connected now but was missing or disconnected
        /// in the snapshot. Servers that went offline do not count, and any exception yields false.
        /// </summary>
        public bool StateChanged(out IWDaldaTiaServer returnServer)
        {
            returnServer = null;
            try
            {
                if (ConnectionMgr.ServerMgr?.AllServers is WDaldaTiaServers servers)
                {
                    foreach (IWDaldaTiaServer server in servers)
                    {
                        if (server is WDaldaTiaServer workServer)
                        {
                            if (workServer.Connected())
                            {
                                if (!ServerConnections.ContainsKey(server.Display_name) || (ServerConnections.ContainsKey(server.Display_name) && !ServerConnections[workServer.Display_name]))
                                {
                                    returnServer = server;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            //Either the server is not connected or unexpected exception has occured
            return false;
        }
    }
}
