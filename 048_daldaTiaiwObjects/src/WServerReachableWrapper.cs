/*
 * Provides two interchangeable server-reachability wrappers and a factory that picks one from a
 * registry flag, read once and cached. WServerReachableWrapper2 registers the URL's scheme, host
 * and port with the shared WServersConnectivity service, and caches a status that its
 * StatusUpdated callbacks keep current. WServerReachableWrapper1 forwards every member to a
 * ServerConnectionStatus object. Both re-raise status changes as ServerStatusChanged, with
 * themselves as sender.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Microsoft.Win32;

namespace daldaTia.iwObjects
{
    public static class WServerReachableFactory
    {
        /// <summary>
        /// Null means the registry has not been read yet; Reset restores null so that the next
        /// CreateWrapper rereads the flag.
        /// </summary>
        private static bool? _newWrapperEnabled;

        public static void Reset()
        {
            _newWrapperEnabled = null;
        }

        public static IWServerReachableWrapper CreateWrapper()
        {
            if (IsNewServerReachable())
            {
                return new WServerReachableWrapper2();
            }

            return new WServerReachableWrapper1();
        }

        private static bool IsNewServerReachable()
        {
            if (! _newWrapperEnabled.HasValue)
            {
                // A missing value defaults to "0", and the boolean that ToBoolean parses from it
                // decides which wrapper is built.
                RegistryHandler.GetStringValue(Registry.CurrentUser, @"Software\daldaTia\Work\10.0\Client\", "NewServerReachable", "0").ToBoolean(out bool value);
                _newWrapperEnabled = value;
            }

            return _newWrapperEnabled.Value;
        }
    }

    public class WServerReachableWrapper2 : IWServerReachableWrapper, IDisposable
    {
        public event EventHandler ServerStatusChanged;

        public string Url
        {
            get
            {
                return _url;
            }

            set
            {
                _url = value;
                OnUrlSet(value);
            }
        }

        public int Port { get; set; }

        public int LastReachableStatus
        {
            get;
            private set;
        } = -1;

        /// <summary>
        /// Answers from the cached status when it is not -1; otherwise it asks the connectivity
        /// service with a 30-second limit. For Unknown or Probing it blocks for up to 30 seconds,
        /// waiting for a status callback that changes the cache. It then returns true only if the
        /// cache now equals Reachable.
        /// </summary>
        public bool IsServerReachable()
        {
            var lastReachableStatus = LastReachableStatus;

            if (lastReachableStatus != -1)
            {
                return lastReachableStatus == 1;
            }

            if (_connectivity == null)
            {
                return false;
            }

            // Resetting before the query means a signal left over from an earlier callback cannot
            // end the wait below immediately.
            _lastReachableStatusHandle.Reset();

            switch (_connectivity.IsServerReachable(30000, true))
            {
                case EServerConnectivity.Reachable:
                    LastReachableStatus = IWServerReachableStatus.Reachable;
                    break;

                // Unauthorized is treated the same as unreachable.
                case EServerConnectivity.Unauthorized:
                case EServerConnectivity.Unreachable:
                    LastReachableStatus = IWServerReachableStatus.NotReachable;
                    break;

                case EServerConnectivity.Unknown:
                case EServerConnectivity.Probing:
                    _lastReachableStatusHandle.WaitOne(30000);
                    break;

                default:
                    break;
            }

            return LastReachableStatus == IWServerReachableStatus.Reachable;
        }

        /// <summary>
        /// Overrides the cache with 1 or 0, so later IsServerReachable calls answer without asking
        /// the service.
        /// </summary>
        public void SetReachable(bool value)
        {
            LastReachableStatus = value ? 1 : 0;
        }

        /// <summary>
        /// Removes the server registration before disposing the wait handle.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (! disposedValue)
            {
                if (disposing)
                {
                    InnerDispose();
                    _lastReachableStatusHandle.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposedValue;
        private string _url = string.Empty;
        private readonly AutoResetEvent _lastReachableStatusHandle = new AutoResetEvent(initialState: false);
        private IWServerConnectivity _connectivity;
        private readonly object _lock = new object();

        /// <summary>
        /// Changing the URL drops the old registration and resets the status before registering the
        /// new server. Only the scheme and host are registered, with port 0 when the URL uses its
        /// scheme's default port, so any path is ignored. An invalid URL leaves no registration at
        /// all.
        /// </summary>
        private void OnUrlSet(string value)
        {
            InnerDispose();

            lock (_lock)
            {
                LastReachableStatus = IWServerReachableStatus.Unknown;
            }

            if (Uri.IsWellFormedUriString(value, UriKind.Absolute))
            {
                var uri = new Uri(value, UriKind.Absolute);
                if (uri.IsDefaultPort)
                {
                    _connectivity = WServersConnectivity.Instance.RegisterServer($"{uri.Scheme}://{uri.DnsSafeHost}", 0);
                }
                else
                {
                    _connectivity = WServersConnectivity.Instance.RegisterServer($"{uri.Scheme}://{uri.DnsSafeHost}", uri.Port);
                }

                _connectivity.StatusUpdated += Connectivity_StatusUpdated;
            }
        }

        private void InnerDispose()
        {
            if (_connectivity != null)
            {
                // Unsubscribes before deregistering, so no callback arrives for a server this
                // wrapper no longer tracks.
                _connectivity.StatusUpdated -= Connectivity_StatusUpdated;
                WServersConnectivity.Instance.DeregisterServer(_connectivity.Server);
                _connectivity = null;
            }
        }

        /// <summary>
        /// Signals a waiting IsServerReachable and raises ServerStatusChanged only when the status
        /// actually changed, so repeated identical updates stay silent.
        /// </summary>
        private void Connectivity_StatusUpdated(object sender, WServerConnectivityEventArgs e)
        {
            if (UpdateStatus(e.Status))
            {
                _lastReachableStatusHandle.Set();
                ServerStatusChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Only Reachable, Unauthorized and Unreachable move the cache. Other statuses, such as
        /// Probing, leave it unchanged and report no change.
        /// </summary>
        private bool UpdateStatus(EServerConnectivity status)
        {
            bool changed = false;

            lock (_lock)
            {
                switch (status)
                {
                    case EServerConnectivity.Reachable:
                        if (LastReachableStatus != IWServerReachableStatus.Reachable)
                        {
                            LastReachableStatus = IWServerReachableStatus.Reachable;
                            changed = true;
                        }
                        break;

                    case EServerConnectivity.Unauthorized:
                    case EServerConnectivity.Unreachable:
                        if (LastReachableStatus != IWServerReachableStatus.NotReachable)
                        {
                            LastReachableStatus = IWServerReachableStatus.NotReachable;
                            changed = true;
                        }
                        break;
                }
            }

            return changed;
        }
    }

    /// <summary>
    /// Adds nothing except the sender substitution on ServerStatusChanged; every value and call
    /// goes straight to the ServerConnectionStatus created in the constructor.
    /// </summary>
    public class WServerReachableWrapper1 : IWServerReachableWrapper, IDisposable
    {
        public WServerReachableWrapper1()
        {
            _connectionStatus = new ServerConnectionStatus();
            _connectionStatus.ServerStatusChanged += ConnectionStatus_ServerStatusChanged;
        }

        private void ConnectionStatus_ServerStatusChanged(object sender, EventArgs e)
        {
            ServerStatusChanged?.Invoke(this, e);
        }

        public event EventHandler ServerStatusChanged;

        public string Url
        {
            get
            {
                return _connectionStatus.Url;
            }

            set
            {
                _connectionStatus.Url = value;
            }
        }

        public int Port
        {
            get
            {
                return _connectionStatus.Port;
            }

            set
            {
                _connectionStatus.Port = value;
            }
        }

        public int LastReachableStatus
        {
            get
            {
                return _connectionStatus.LastReachableStatus;
            }
        }

        public bool IsServerReachable()
        {
            return _connectionStatus.IsServerReachable();
        }

        public void SetReachable(bool value)
        {
            _connectionStatus.SetReachable(value);
        }

        /// <summary>
        /// Unsubscribes before disposing the inner object, and ignores any error from either step.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    try
                    {
                        _connectionStatus.ServerStatusChanged -= ConnectionStatus_ServerStatusChanged;
                        _connectionStatus.Dispose();
                    }
                    catch
                    {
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
        private readonly ServerConnectionStatus _connectionStatus;
        private bool disposedValue;
    }
}
