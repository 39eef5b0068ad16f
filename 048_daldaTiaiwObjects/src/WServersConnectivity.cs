/*
 * Keeps one shared, reference-counted connectivity object per server and re-checks all of them
 * when the network changes. Servers are keyed by their lower-cased address with trailing slashes
 * removed, and the dictionary is guarded by `_lock`. The first registration hooks address-change
 * events, from either a loaded simulation plugin or the system `NetworkChange`; the system path
 * also creates a captive portal probe. The last deregistration unhooks these events again. Those
 * events, and the end of a captive portal, start an asynchronous check of every registered server.
 * `WOptions` should be set before registering, because each new connectivity object copies it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    public class WServersConnectivity : IWServersConnectivity, IDisposable
    {
        /// <summary>
        /// Maps a normalized server address to its connectivity object and the number of
        /// registrations still holding it.
        /// </summary>
        protected Dictionary<string, ConnectivityItem> Servers { get; set; }
        /// <summary>
        /// Stays null when no simulation plugin loads; every later branch then uses the real system
        /// network events instead.
        /// </summary>
        protected IfSimulatedNetworkInformation SimulatedNetorkInformation { get; set; }
        protected IWCaptivePortalProbe CaptivePortalProbe { get; set; }

        protected object _lock = new object();

        protected class ConnectivityItem
        {
            public IWServerConnectivity Connectivity { get; set; }
            public int ReferenceCount { get; set; }
        }

        /// <summary>
        /// A failed plugin load is only logged, so construction still succeeds and falls back to
        /// real network monitoring.
        /// </summary>
        protected WServersConnectivity()
        {
            try
            {
                SimulatedNetorkInformation = WUIPluginLoader.Load<IfSimulatedNetworkInformation>();
            }
            catch (Exception x)
            {
                Log.PublishException(ExceptionType.FATAL, x, nameof(WUIPluginLoader.Load));
            }

            Servers = new Dictionary<string, ConnectivityItem>();
        }

        protected static object _lockInstance = new object();
        protected static WServersConnectivity _instance = null;
        /// <summary>
        /// Creates the shared instance on first access under `_lockInstance`. `Dispose` resets it
        /// to null, so the next access after disposal builds a fresh instance.
        /// </summary>
        public static IWServersConnectivity Instance
        {
            get
            {
                IWServersConnectivity ret = null;
                lock (_lockInstance)
                {
                    if (_instance == null)
                    {
                        _instance = new WServersConnectivity();
                    }
                    ret = _instance;
                }

                return ret;
            }
        }

        public IWOptions WOptions
        {
            protected get; set;
        }

        /// <summary>
        /// Releases one registration of `server`. Returns false only when the server isn't
        /// registered; otherwise it returns true, even when other holders keep the object alive.
        /// </summary>
        public bool DeregisterServer(string server)
        {
            Log.TraceEnter();

            if (string.IsNullOrEmpty(server))
            {
                throw new ArgumentNullException(nameof(server));
            }

            bool ret = false;

            server = server.ToLower().TrimEnd('/');

            ConnectivityItem item = GetServer(server);
            if (item == null)
            {
                Log.TraceExit(nameof(ret));
                return ret;
            }

            lock (_lock)
            {
                // When the count drops from 1 to 0, the entry is removed and its connectivity
                // object is disposed. Callers still holding the returned object must not use it
                // after this point.
                if (--item.ReferenceCount == 0)
                {
                    Servers.Remove(server); Log.Debug($"removed server {server}");

                    item.Connectivity.Dispose();
                    item = null;
                }

                // Only an empty dictionary reaches the unhooking below. While any server remains,
                // the event hooks made at the first registration stay in place.
                if (!Servers.Any())
                {
                    if (SimulatedNetorkInformation != null)
                    {
                        SimulatedNetorkInformation.NetworkAddressChanged -= NetworkChange_NetworkAddressChanged;
                        Log.Info($"{nameof(SimulatedNetorkInformation)}: unhook Network Address Changed event");

                        SimulatedNetorkInformation.Stop();
                        Log.Info($"{nameof(SimulatedNetorkInformation)}: stop");
                    }
                    else
                    {
                        NetworkChange.NetworkAddressChanged -= NetworkChange_NetworkAddressChanged;
                        Log.Info($"{nameof(WServersConnectivity)}: unhook Network Address Changed event");

                        if (CaptivePortalProbe != null)
                        {
                            CaptivePortalProbe.PortalActivated -= CaptivePortal_PortalActivated;
                            CaptivePortalProbe.PortalDeactivated -= CaptivePortal_PortalDeactivated;
                            CaptivePortalProbe.Dispose();
                            CaptivePortalProbe = null;
                            Log.Info($"{nameof(WCaptivePortalProbe)}: unhook captive portal status events");
                        }
                    }
                }

                ret = true;
            }

            Log.TraceExit($"{ret}");

            return ret;
        }
        /// <summary>
        /// Returns the shared connectivity object for `server`, creating it on first use with
        /// `port`, where the default is 0. The port is not part of the key, so registering the same
        /// address again returns the existing object with its original port. Each call must be
        /// matched by one `DeregisterServer` call.
        /// </summary>
        public IWServerConnectivity RegisterServer(string server, int port = 0)
        {
            Log.TraceEnter();

            if (string.IsNullOrEmpty(server))
            {
                throw new ArgumentNullException(nameof(server));
            }

            server = server.ToLower().TrimEnd('/');

            ConnectivityItem item;
            lock (_lock)
            {
                item = GetServer(server);
                if (item == null)
                {
                    item = new ConnectivityItem
                    {
                        ReferenceCount = 1,
                        Connectivity = WServerConnectivity.CreateInstanceWithPort(server, port)
                    };

                    // Copies the current options reference, so options set later do not reach
                    // objects that already exist.
                    item.Connectivity.WOptions = WOptions;

                    if (SimulatedNetorkInformation != null)
                    {
                        // With the simulation plugin loaded, reachability comes from the plugin's
                        // probe instead of the object's own probing.
                        item.Connectivity.ProbeMethod = EServerProbeMethod.External;
                        item.Connectivity.ExternalProbe = SimulatedNetorkInformation.CreateServerProbe(server, port);

                        Log.Info($"{nameof(SimulatedNetorkInformation)}: create simulate server probe");
                    }

                    Servers.Add(server, item);

                    // Count 1 means this is the first server, so events are hooked only once
                    // however many servers follow.
                    if (Servers.Count == 1)
                    {
                        if (SimulatedNetorkInformation != null)
                        {
                            SimulatedNetorkInformation.NetworkAddressChanged += NetworkChange_NetworkAddressChanged;
                            Log.Info($"{nameof(SimulatedNetorkInformation)}: hook Network Address Changed event");

                            SimulatedNetorkInformation.Start();
                            Log.Info($"{nameof(SimulatedNetorkInformation)}: start");
                        }
                        else
                        {
                            NetworkChange.NetworkAddressChanged += NetworkChange_NetworkAddressChanged;
                            Log.Info($"{nameof(WServersConnectivity)}: hook Network Address Changed event");

                            CaptivePortalProbe = WCaptivePortalProbe.CreateInstance();
                            CaptivePortalProbe.PortalActivated += CaptivePortal_PortalActivated;
                            CaptivePortalProbe.PortalDeactivated += CaptivePortal_PortalDeactivated;
                            Log.Info($"{nameof(WCaptivePortalProbe)}: hook captive portal status events");
                        }
                    }
                }
                else
                {
                    // An existing entry only gains a holder; its options and probe setup stay as
                    // they were.
                    item.ReferenceCount++;
                }
            }

            Log.TraceExit($"ref count: {item.ReferenceCount}");

            return item.Connectivity;
        }

        /// <summary>
        /// When the captive portal goes away, the servers may be reachable again, so every server
        /// is re-checked.
        /// </summary>
        private void CaptivePortal_PortalDeactivated(object sender, EventArgs e)
        {
            try
            {
                Log.Info($"received {nameof(IWCaptivePortalProbe.PortalDeactivated)} event");

                CheckServersConnectivity();
            }
            catch (Exception x)
            {
                Log.PublishException(ExceptionType.FATAL, x, nameof(CaptivePortal_PortalDeactivated));
            }
        }

        /// <summary>
        /// Asks the probe that raised the event to watch for the portal ending, which later raises
        /// `PortalDeactivated`. Any exception, including a null or wrong-typed sender, is logged
        /// and not rethrown.
        /// </summary>
        private void CaptivePortal_PortalActivated(object sender, EventArgs e)
        {
            try
            {
                Log.Info($"received {nameof(IWCaptivePortalProbe.PortalActivated)} event");

                (sender as IWCaptivePortalProbe).StartDeactivationMonitor();
            }
            catch (Exception x)
            {
                Log.PublishException(ExceptionType.FATAL, x, nameof(CaptivePortal_PortalActivated));
            }
        }

        /// <summary>
        /// Handles address changes from either source; exceptions are logged so they do not escape
        /// into the event source's thread.
        /// </summary>
        private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            try
            {
                Log.Info($"received {nameof(NetworkChange.NetworkAddressChanged)} event");

                CheckServersConnectivity();

                // The probe exists only on the system-network path, so simulated runs skip the
                // portal check.
                if (CaptivePortalProbe != null)
                {
                    CaptivePortalProbe.CheckNowAsync();
                }
            }
            catch (Exception x)
            {
                Log.PublishException(ExceptionType.FATAL, x, nameof(NetworkChange_NetworkAddressChanged));
            }
        }

        /// <summary>
        /// Copies the connectivity objects under the lock and then starts their checks outside it.
        /// This lets registration continue during the checks, and concurrent changes cannot break
        /// the loop. A failure on one server is logged and does not stop checks on the rest.
        /// </summary>
        private void CheckServersConnectivity()
        {
            Log.TraceEnter();

            List<IWServerConnectivity> connectivities = new List<IWServerConnectivity>();

            lock (_lock)
            {
                foreach (ConnectivityItem item in Servers.Values)
                {
                    connectivities.Add(item.Connectivity);
                }
            }

            foreach (IWServerConnectivity connectivity in connectivities)
            {
                try
                {
                    Log.Debug($"async server check: {connectivity.Server}");
                    // The returned task is not awaited; the call only starts the check.
                    connectivity.CheckNowAsync();
                }
                catch (Exception x)
                {
                    Log.PublishException(ExceptionType.FATAL, x, $"{nameof(CheckServersConnectivity)}...{nameof(IWServerConnectivity.CheckNowAsync)}");
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Returns null for an unknown key. `lock` is re-entrant, so calling this from inside
        /// `RegisterServer`'s lock does not block.
        /// </summary>
        private ConnectivityItem GetServer(string server)
        {
            ConnectivityItem ret = null;

            lock (_lock)
            {
                if (Servers.ContainsKey(server))
                {
                    ret = Servers[server];
                }
            }

            return ret;
        }

        private bool disposedValue = false;
        /// <summary>
        /// Unhooks events and disposes every connectivity object regardless of reference counts,
        /// then clears the dictionary. Only a call with `disposing` true does this work; a false
        /// call just marks the instance disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (Servers.Any())
                    {
                        if (SimulatedNetorkInformation != null)
                        {
                            SimulatedNetorkInformation.NetworkAddressChanged -= NetworkChange_NetworkAddressChanged;
                            SimulatedNetorkInformation.Stop();
                        }
                        else
                        {
                            NetworkChange.NetworkAddressChanged -= NetworkChange_NetworkAddressChanged;

                            if (CaptivePortalProbe != null)
                            {
                                CaptivePortalProbe.PortalActivated -= CaptivePortal_PortalActivated;
                                CaptivePortalProbe.PortalDeactivated -= CaptivePortal_PortalDeactivated;
                                CaptivePortalProbe.Dispose();
                                CaptivePortalProbe = null;
                            }
                        }

                        // dispose all server connectivity
                        foreach (ConnectivityItem item in Servers.Values)
                        {
                            item.Connectivity.Dispose();
                        }

                        Servers.Clear();
                    }

                    // Lets `Instance` build a new object after disposal.
                    _instance = null;
                }

                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(disposing: true);
        }
    }
}
