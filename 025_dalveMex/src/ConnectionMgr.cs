using System;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace dalveMex
{
    /// <summary>
    /// The filer's view of the server connections: the servers the server manager holds, found by
    /// object id or database, their REST clients, and a silent reconnect that tells listeners when
    /// a server has connected.
    /// </summary>
    public static class ConnectionMgr
    {
        public static event EventHandler OnServerConnected;

        public static IWServerMgr ServerMgr => WServerMgr.InstanceEx;

        public static IWDaldaTiaServer CurrentServer => WServerMgr.Instance?.PreferredServer;

        public static IWDaldaTiaServer GetServerByID(string sObjectID)
        {
            return string.IsNullOrEmpty(sObjectID) ? null : ServerMgr?.GetServerByID(sObjectID);
        }

        /// <summary>The first server holding the database; ambiguousMatch tells when several do.</summary>
        public static IWDaldaTiaServer GetServerByDatabase(string sDatabase, out bool ambiguousMatch)
        {
            ambiguousMatch = false;
            if (string.IsNullOrEmpty(sDatabase) || ServerMgr == null)
                return null;
            IWDaldaTiaServers servers = ServerMgr.GetServerByDatabase(sDatabase, out ambiguousMatch);
            return servers != null && servers.Count > 0 ? servers.Item(0) : null;
        }

        public static IiClientV2 GetRestClientByObjectID(string sObjectID)
        {
            return GetServerByID(sObjectID)?.RestService;
        }

        public static IiClientV2 GetRestClientByObjectID(IWObject oObject)
        {
            return oObject == null ? null : ServerMgr?.GetServer(oObject)?.RestService;
        }

        /// <summary>
        /// Connects the server again without asking the user when it is not connected; raises
        /// OnServerConnected once it is.
        /// </summary>
        public static bool SnapConnectToServer(IWDaldaTiaServer server, bool bSilent)
        {
            try
            {
                if (server == null || WServerMgr.Instance == null)
                    return false;
                if (!server.Connected)
                    WServerMgr.Instance.SnapConnect(server.Display_name, ref server);
                if (server != null && server.Connected)
                {
                    OnServerConnected?.Invoke(server, EventArgs.Empty);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.ERR_CATCH, ex, "ConnectionMgr.SnapConnectToServer");
            }
            return false;
        }
    }
}
