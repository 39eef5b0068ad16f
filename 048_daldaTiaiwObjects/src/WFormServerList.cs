/*
 * Gives forms a list of server display names from the server manager plus a selected current
 * server. It also exchanges a server name or token for a logged-in server's REST URL, token and
 * user details. The current server is resolved from a base URL, falling back to the preferred
 * server, or is empty when neither exists. CreateInstance is a replaceable factory that by default
 * calls the one-argument constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    public class WFormServerList : IWFormServerList
    {
        public WFormServerList(string currentBasePath)
        {
            _servers = getServerList();
            _current_server = getCurrentServer(currentBasePath);

        }
        public static Func<string, IWFormServerList> CreateInstance { get; set; } = (currentBasePath) =>
        {
            return new WFormServerList(currentBasePath);
        };
        /// <summary>
        /// With bCurrentServerOnly the list holds just the resolved current name, which is an empty
        /// string when no server was found.
        /// </summary>
        public WFormServerList(string currentBasePath, string extensionID, bool bCurrentServerOnly = false)
        {
          _extensionID = extensionID;
          _current_server = getCurrentServer(currentBasePath);
          if (bCurrentServerOnly)
          {
              var servers = new List<string>();
              servers.Add(_current_server);
              _servers = servers.ToArray();
            }
            else
                _servers = getServerList();
        }

        private string[] getServerList()
        {
            List<string> rval = new List<string>();

            // Names are taken in the manager's collection order; a null collection yields an empty
            // array.
            IWDaldaTiaServers servers = WServerMgr.Instance.AllServers;
            if(servers != null)
            {
                foreach (IWDaldaTiaServer server in servers)
                {
                    rval.Add(server.Display_name);
                }
            }
            return rval.ToArray();
        }


        private string getCurrentServer(string currentBasePath)
        {

            IWDaldaTiaServer server = WServerMgr.Instance.GetServerByUrl(currentBasePath) ?? WServerMgr.Instance.PreferredServer;

            if (null == server)
            {
                return string.Empty;
            }
            else
            {
                return server.Display_name;
            }
        }

        public string[] servers
        {
            get { return _servers; }
        }

        public string current_server
        {
            get { return _current_server; }
            // The match ignores case, but the value is stored as given, so current_server may
            // differ in case from its entry in servers.
            set
            {

                //check whether the value exists in servers list or not.
                bool exists = _servers.Contains(value, StringComparer.CurrentCultureIgnoreCase);
                if (!exists)
                {
                    throw new InvalidOperationException("the value does not exist in the server collection");
                }
                _current_server = value;
            }
        }



        /// <summary>
        /// A non-null token takes priority, and name is then ignored.
        /// </summary>
        public bool TryGetServerByName(string name, object token, out IWFormServer server)
        {
            server = null;
            bool retVal = false;
            IWDaldaTiaServer sv = null;
            if(token != null)
            {
                sv = WServerMgr.Instance.GetServerByToken(token);
            }
            else
            {
                sv = WServerMgr.Instance.GetServerByServerName(name);
            }
            if(sv != null)
            {
                // Auto-login is tried only for a reachable server that is offline or lacks a valid
                // token. Its outcome is not read; the state is checked again below instead.
                if(sv.IsReachable) {
                    if(sv.IsConnected != IWEnumConnectionMode.ImanOnline || sv.TokenExists == false || sv.IsTokenExpired == true)
                        sv.AutoLogin(out _, out _);
                }

                // Succeeds only for a server that is online with an existing, unexpired token;
                // otherwise it returns false with server still null.
                if(sv.IsConnected == IWEnumConnectionMode.ImanOnline && sv.TokenExists == true && sv.IsTokenExpired == false)
                {
                    var formServer = new WFormServer();
                    server = formServer;
                    server.Url = sv.RestHostUrl;
                    server.Token = sv.Token.ToString();
                    formServer.LoginUserId = sv.LoginUserID;
                    formServer.CustomerId = sv.CustomerID; // Change #4, Use, to display user name using customer id
                    retVal = true;
                }
            }

            return retVal;
        }

        private readonly string[] _servers;
        private string _current_server;
        // for identifying same extension.
        private readonly string _extensionID = string.Empty;


}
    public class WFormServer : IWFormServer
    {
        public string Url { get; set; }
        public string Token { get; set; }
        public string LoginUserId { get; set; }
        public string CustomerId { get; set; }
    }
}
