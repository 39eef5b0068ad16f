using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace daldaTia.iwObjects
{
    public class ConnectivityTestCompletedEventArgs : EventArgs
    {
        public ConnectivityTestCompletedEventArgs(bool connectivityState)
        {
            ConnectivityState = connectivityState;
        }

        public bool ConnectivityState { get; }
    }

    /// <summary>
    /// Tests that the server at Url answers a TCP connection (on the port the Url names, else Port)
    /// and reports the result through its events (ServerConnectionStatus).
    /// </summary>
    public class ConnectivityTester : IDisposable
    {
        public delegate void ConnectivityTestCompleted(object sender, ConnectivityTestCompletedEventArgs e);
        public delegate void ConnectivityStateChanged(object sender, ConnectivityTestCompletedEventArgs e);

        public event ConnectivityTestCompleted OnTestCompleted;
        public event ConnectivityStateChanged OnStateChanged;

        private bool? _state;
        private bool _stopped;

        public string Url { get; set; }

        public int Port { get; set; } = 80;

        public int TimeoutMilliseconds { get; set; } = 5000;

        /// <summary>
        /// Runs one test now; the result arrives through OnTestCompleted before this returns.
        /// </summary>
        public void StartTests()
        {
            _stopped = false;
            bool reachable = Test();
            if (_stopped)
                return;

            OnTestCompleted?.Invoke(this, new ConnectivityTestCompletedEventArgs(reachable));
            if (_state.HasValue && _state.Value != reachable)
            {
                OnStateChanged?.Invoke(this, new ConnectivityTestCompletedEventArgs(reachable));
            }
            _state = reachable;
        }

        public void Stop()
        {
            _stopped = true;
        }

        public void Dispose()
        {
            Stop();
        }

        private bool Test()
        {
            if (!Uri.TryCreate(Url, UriKind.Absolute, out Uri uri))
                return false;

            int port = uri.IsDefaultPort ? Port : uri.Port;
            try
            {
                using (var client = new TcpClient())
                {
                    return client.ConnectAsync(uri.DnsSafeHost, port).Wait(TimeoutMilliseconds) && client.Connected;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Tells when the machine's network addresses change and whether a network is up.
    /// </summary>
    public static class ConnectivityWatcher
    {
        public delegate void ConnectivityChanged(object sender, EventArgs e);

        private static event ConnectivityChanged _onConnectivityChanged;

        public static event ConnectivityChanged OnConnectivityChanged
        {
            add
            {
                if (_onConnectivityChanged == null)
                    NetworkChange.NetworkAddressChanged += NetworkAddressChanged;
                _onConnectivityChanged += value;
            }
            remove
            {
                _onConnectivityChanged -= value;
                if (_onConnectivityChanged == null)
                    NetworkChange.NetworkAddressChanged -= NetworkAddressChanged;
            }
        }

        public static bool Connected => NetworkInterface.GetIsNetworkAvailable();

        private static void NetworkAddressChanged(object sender, EventArgs e)
        {
            _onConnectivityChanged?.Invoke(sender, e);
        }
    }
}
