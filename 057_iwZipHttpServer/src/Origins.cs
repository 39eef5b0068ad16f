/*
 * Decides whether a request Origin is accepted by combining the configured allowed-origin list
 * with the URLs of the servers the server manager knows. Comparison ignores case and a trailing
 * slash. Registered-server URLs are cached and rebuilt when the server count changes.
 */
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using System;
using System.Collections.Generic;

namespace iwZipHttpServer
{
    static class Origins
    {
        private static RegisteredServerURLs registeredServers = new RegisteredServerURLs();

        public static bool AllOriginsAllowed()
        {
            // Everything is allowed when the list is null, contains "*", or is empty while the
            // registered-server restriction is off; an empty list with the restriction on admits
            // registered servers only.
            return ConfigParameters.AllowedOrigins == null
                || ConfigParameters.AllowedOrigins.Contains("*")
                || (ConfigParameters.AllowedOrigins.Count == 0 && !ConfigParameters.RestrictOriginsToRegisteredServers);
        }

        public static bool IsOriginAllowed(string origin)
        {
            return AllOriginsAllowed()
                || !string.IsNullOrEmpty(origin) && (Contains(origin.ToLowerInvariant()));
        }

        private static bool Contains(string origin)
        {
            return    ConfigParameters.AllowedOrigins.Contains(
                          origin, StringComparer.CurrentCultureIgnoreCase
                      )
                   || ConfigParameters.AllowedOrigins.Contains(
                          origin + "/", StringComparer.CurrentCultureIgnoreCase
                      )
                   || (ConfigParameters.RestrictOriginsToRegisteredServers && registeredServers.Contains(origin));
        }
    }

    class RegisteredServerURLs
    {
        private readonly WServerMgr serverMgr;
        private List<string> registeredServers;

        public RegisteredServerURLs()
        {
            serverMgr = WServerMgr.Instance;
            registeredServers = GetRegisteredServerUrls();
        }

        public bool Contains(string origin)
        {
            // A change in the number of servers is the only refresh trigger, so a server URL
            // edited without adding or removing a server keeps its cached form.
            if (registeredServers.Count != serverMgr.AllServers.Count)
            {
                registeredServers = GetRegisteredServerUrls();
            }

            return registeredServers.Contains(origin);
        }

        private List<string> GetRegisteredServerUrls()
        {
            List<string> serverUrls = new List<string>();
            var servers = serverMgr.AllServers;
            if(servers != null)
            {
                foreach(IWDaldaTiaServer server in servers)
                {
                    // URLs are stored lowercase and without trailing slashes to match the
                    // lowercased origin that IsOriginAllowed passes in.
                    serverUrls.Add(server.Url.ToLowerInvariant().TrimEnd('/'));
                }
            }
            return serverUrls;
        }
    }
}
