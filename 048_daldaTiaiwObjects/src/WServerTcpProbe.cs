/*
 * Tests whether a TCP connection to a host and port can be opened. The attempt races the shared
 * gateway check, so a machine with no gateway gets a quick false. Instances come from the
 * replaceable CreateInstance delegate because the constructor is protected.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    public class WServerTcpProbe : WServerProbeBase, IWServerProbe
    {
        public IWOptions WOptions { protected get; set; }

        protected string Host { get; set; }
        protected int Port { get; set; }

        /// <summary>
        /// Returns true only when the connect task has recorded a connected client. If the gateway
        /// check finishes first and finds no gateway, the method returns without waiting for the
        /// connection attempt.
        /// </summary>
        public bool Execute()
        {
            Log.TraceEnter();
            Stopwatch timer = new Stopwatch();
            timer.Start();
            bool ret = false;
            try
            {
                bool gatewayAvailable = true;
                var gatewayTask = Task.Run(() => 
                {
                    gatewayAvailable = IsGatewayAvailable();
                });

                var connectTask = Task.Run(() =>
                {
                    try
                    {
                        Log.Info("lookup host " + Host);
                        IPAddress[] ips = null;
                        try
                        {
                            // A DNS failure is ignored; the code then connects by host name and
                            // lets TcpClient resolve it.
                            ips = Dns.GetHostAddresses(Host);
                        }
                        catch
                        {
                        }

                        using (var tc = new TcpClient())
                        {
                            if (ips != null && ips.Any())
                            {
                                tc.Connect(ips, Port);
                            }
                            else
                            {
                                tc.Connect(Host, Port);
                            }

                            // The assignment inside the condition stores the connection result in
                            // ret. On success the client is closed at once, since only
                            // reachability matters.
                            if (ret = tc.Connected)
                            {
                                Log.Info($"connected to {Host}:{Port}");
                                tc.Close();
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                });

                // Index 0 means the gateway check finished first; the connect task's outcome is
                // awaited only if a gateway exists.
                if (Task.WaitAny(gatewayTask, connectTask) == 0 && gatewayAvailable)
                {
                    connectTask.Wait();
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Error, e, "Execute");
            }

            timer.Stop();
            Log.Info($"operation completed in {timer.ElapsedMilliseconds} ms");

            Log.TraceExit(string.Empty + ret);

            return ret;
        }

        private const int DEFAULT_PORT = 443;

        /// <summary>
        /// A blank host throws ArgumentNullException and a negative port throws
        /// ArgumentOutOfRangeException. Port 0 becomes 443, so a factory call with port 0 probes
        /// the HTTPS port.
        /// </summary>
        protected WServerTcpProbe(string host, int port)
        {
            if (string.IsNullOrWhiteSpace(host))
            {
                throw new ArgumentNullException("host");
            }

            if (port < 0)
            {
                throw new ArgumentOutOfRangeException("port");
            }

            Host = host;
            Port = (port == 0) ? DEFAULT_PORT : port;
        }

        public static Func<string, int, IWServerProbe> CreateInstance = new Func<string, int, IWServerProbe>((host, port) => 
        {
            return new WServerTcpProbe(host, port);
        });
    }
}
