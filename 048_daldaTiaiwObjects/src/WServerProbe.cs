/*
 * Supplies the shared gateway check used by the probes, and a factory that chooses an HTTP or a
 * TCP probe from the shape of the server string. The factory delegates are public static fields
 * that callers can replace. CreateProbe routes through the other two, so replacing either one
 * changes what CreateProbe returns.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    public abstract class WServerProbeBase
    {
        /// <summary>
        /// Returns true at the first adapter that is up, is neither loopback nor tunnel, and lists
        /// a non-null first gateway address. A machine with only loopback or tunnel adapters
        /// therefore counts as having no gateway.
        /// </summary>
        protected virtual bool IsGatewayAvailable()
        {
            if (! NetworkInterface.GetIsNetworkAvailable())
            {
                Log.Info("IsGatewayAvailable: false (from GetIsNetworkAvailable)");
                return false;
            }

            var adapters = NetworkInterface.GetAllNetworkInterfaces();
            foreach (var adapter in adapters)
            {
                if (adapter.OperationalStatus != OperationalStatus.Up || // operational down
                    adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback || // loop back
                    adapter.NetworkInterfaceType == NetworkInterfaceType.Tunnel) // tunnel
                {
                    continue;
                }

                var properties = adapter.GetIPProperties();
                if (properties == null || properties.GatewayAddresses == null || properties.GatewayAddresses.Count == 0)
                {
                    continue;
                }

                var gateway = properties.GatewayAddresses[0].Address;
                if (gateway == null)
                {
                    continue;
                }

                Log.Info($"IsGatewayAvailable: true (gateway: {gateway.ToString()}, {gateway.AddressFamily})");
                return true;
            }

            Log.Info("IsGatewayAvailable: false");
            return false;
        }
    }

    public static class WServerProbeFactory
    {
        private const int DEFAULT_TCP_PORT = 443;

        public static Func<string, IWServerProbe> CreateHttpProbe = new Func<string, IWServerProbe>(server =>
        {
            if (! IsHttpUrl(server))
            {
                server = "http://" + server;
            }
            return WServerHttpProbe.CreateInstance(server);
        });

        public static Func<string, int, IWServerProbe> CreateTcpProbe = new Func<string, int, IWServerProbe>((server, port) =>
        {
            if (IsHttpUrl(server))
            {
                // Only the host is kept, so any port or path in the URL is dropped and the port
                // argument is used instead.
                server = new Uri(server).Host;
            }
            return WServerTcpProbe.CreateInstance(server, port);
        });

        public static Func<string, int, IWServerProbe> CreateProbe = new Func<string, int, IWServerProbe>((server, port) =>
        {
            return IsHttpUrl(server) ? CreateHttpProbe(server) : CreateTcpProbe(server, port);
        });

        /// <summary>
        /// The scheme is compared case-insensitively; parsing errors are logged and the string is
        /// treated as not HTTP.
        /// </summary>
        private static bool IsHttpUrl(string s)
        {
            bool ret = false;
            try
            {
                if (Uri.IsWellFormedUriString(s, UriKind.Absolute))
                {
                    var uri = new Uri(s);
                    var scheme = uri.Scheme.ToLower();
                    if (scheme == "http" || scheme == "https")
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Error, e, "input: " +  s);
            }

            return ret;
        }
    }
}
