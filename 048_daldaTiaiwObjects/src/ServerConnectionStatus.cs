using System;
using System.Diagnostics;

using daldaTia.Utilities;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    ///<summary>
    /// Provides a facility to check the server reachability status
    ///</summary>
    public class ServerConnectionStatus :IDisposable, IServerReachableRealStatus
    {
        // use to Ignore the Retry.
        private static bool m_ignoreRetry = false;
        /// <summary>
        /// The tester reports results through events. Both events update m_bReachable.
        /// </summary>
        protected ConnectivityTester m_oConnectivityTester = new ConnectivityTester();
        readonly object _lock = new object();
        private string m_url;
        private int m_nPort = 80;
        protected bool m_bReachable;
        private bool m_init = false;
        // skip server reachable test when exceute in AutoSyncService 
        protected readonly bool m_bSkipServerReachableTest = false;
        // server connection status form instance;
        private readonly IfServerConnectionStatus m_serverStatusForm;
        private bool bDisposed = false;
        private bool bSubscribedToConnectivityWatcher = false;

        // Use to implement the delegate used in "ServerStatusChanged" event and 
        // the special signature of the event handler methods in the subscribing classes
        public delegate void ServerStatusChange_EventHander(object sender, EventArgs e);

        public event ServerStatusChange_EventHander ServerStatusChanged;

        public ServerConnectionStatus()
        {
            m_serverStatusForm = WUIPluginLoader.Load<IfServerConnectionStatus>();
            m_serverStatusForm?.SetServerReachableModeObject(this);

            bool checkSkipServerReachable = TryGetSkipServerReachableRegistryOption(out bool skipServerReachable);

            // In the iwlnrl process, the test is skipped unless the registry option is read and
            // set to "0".
            if (IsProcessIWLNRT())
            {
                m_bSkipServerReachableTest = !checkSkipServerReachable || skipServerReachable;
            }

            // The background process skips the test only when the option cannot be read.
            if (checkSkipServerReachable == false && IsProcessIwlBackground())
            {
                m_bSkipServerReachableTest = true;
            }

            m_oConnectivityTester.OnTestCompleted += OnConnectivityTestCompleted;
            m_oConnectivityTester.OnStateChanged += OnConnectivityTestCompleted;   // prefer events to using polling
        }

        protected bool TryGetSkipServerReachableRegistryOption(out bool outValue)
        {
            string skipServerReachableValue = RegistryHandler.GetStringValue(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\daldaTia\\Work\\10.0\\EMM\\Config", "SkipServerReachableTest", "1");
            // Any value other than "0" means skip. A missing value defaults to "1".
            outValue = skipServerReachableValue != "0"; // skip all non-zero integers
            return !string.IsNullOrEmpty(skipServerReachableValue);
        }


        protected void OnConnectivityTestCompleted(object sender, ConnectivityTestCompletedEventArgs e)
        {
            var current = m_bReachable;

            m_bReachable = e.ConnectivityState;

            // Listeners are notified only on a change of state, not on every test result.
            if(current != e.ConnectivityState)
            {
                ServerStatusChanged?.Invoke(this, new EventArgs());
            }
        }

        ///<summary>
        /// Gets or Sets the flag which indicates whether to ignore the number of retries read from the 
        /// loclaization file
        ///</summary>
        /// 
        public bool IgnoreRetry
        {
            get
            {
                return m_ignoreRetry;
            }
            set
            {
                SetIgnoreRetry(value);
            }
        }

        static void SetIgnoreRetry( bool value )
        {
            m_ignoreRetry = value;
        }

        ///<summary>
        /// Gets or Sets the URL which will provide the actual URL of the server for pinging
        ///</summary>
        public string Url
        {
            get
            {
                return m_url;
            }
            set
            {
                if(m_url != value)
                {
                    m_url = value;
                    m_init = false;
                    m_oConnectivityTester.Url = m_url;
                }
            }
        }

        ///<summary>
        /// Gets or Sets the Port which will be used for pinging the server
        ///</summary>
        public int Port
        {
            get
            {
                return m_nPort;
            }
            set
            {
                m_nPort = value;
                m_oConnectivityTester.Port = value;
            }
        }

        ///<summary>
        /// Checks whether a server is reachable or not
        ///</summary>
        /// Added new function, This will return Server Reachable Status
        public bool IsServerReachable()
        {
            if (m_serverStatusForm != null)
                return m_serverStatusForm.IsServerReachable();
            else 
                return IsServerReachableInternal();
        }

        /// <summary>
        /// Returns -1 before the first check, 0 when unreachable, and 1 when reachable. A status
        /// form, when loaded, always answers instead.
        /// </summary>
        public int LastReachableStatus
        {
            get
            {
                if (m_serverStatusForm != null){
                    if (!m_serverStatusForm.IsServerReachable()) 
                        return 0;
                    else
                        return 1;
                }

                // Checking m_init before the internal call keeps this getter from starting tests
                // itself.
                if (!m_init)
                    return -1;
                if (!IsServerReachableInternal())
                    return 0;
                else return 1;
            }
        }

        /// <summary>
        /// An empty URL is never reachable, and skip mode always reports reachable. Otherwise the
        /// first call starts the tests and returns the current cached flag, which stays false until
        /// a result arrives.
        /// </summary>
        public bool IsServerReachableInternal()
        {
            if(m_url == null || m_url.Length == 0)
                return false;

            if (m_bSkipServerReachableTest)
                return true;

            // trigger initialization here because we might not call SetReachable
            OnInitialize(checkConnectivity: true);

            return m_bReachable;
        }

        /// <summary>
        /// Runs once per URL. Setting Url resets m_init, and the watcher subscription is added only
        /// once.
        /// </summary>
        private void OnInitialize( bool checkConnectivity )
        {
            if(m_init)
                return;

            m_init = true;

            // if we are set as reachable, don't start off checking
            if ( checkConnectivity )
                m_oConnectivityTester.StartTests();

            if (!bSubscribedToConnectivityWatcher)
            {
                Log.Debug("hook up ConnectivityWatcher", 0);
                ConnectivityWatcher.OnConnectivityChanged += new ConnectivityWatcher.ConnectivityChanged(AddressChangedCallback);
                bSubscribedToConnectivityWatcher = true;
            }
        }

        /// <summary>
        /// Identify the iwlnr.exe process
        /// </summary>
        /// <returns></returns>
        private bool IsProcessIWLNRT()
        {
            return Process.GetCurrentProcess().ProcessName.
                Equals("iwlnrl", StringComparison.InvariantCultureIgnoreCase);
        }

        private bool IsProcessIwlBackground()
        {
            return Process.GetCurrentProcess().ProcessName.
                Equals("iwlbackground", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Marks the object initialized without testing, so a later reachability query will not
        /// trigger tests for this URL.
        /// </summary>
        public void SetReachable(bool flag)
        {
            // handle the line "Don't want to katch disconnect"
            OnInitialize(checkConnectivity: false);
            m_bReachable = flag;       
        }

        /// <summary>
        /// Under the lock, losing the network immediately reports unreachable. Regaining it only
        /// restarts tests, whose result comes back through the tester events.
        /// </summary>
        protected void AddressChangedCallback(object sender, EventArgs e)
        {
            lock (_lock)
            {
                bool nowConnected = ConnectivityWatcher.Connected;

                Log.Info($"ServerConnectionStatus: Network address changed event is fired, connected: {nowConnected}");

                if (!nowConnected)
                {
                    m_bReachable = false;
                    ServerStatusChanged?.Invoke(this, null);
                }
                else
                {
                    m_oConnectivityTester.StartTests();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!bDisposed & disposing)
            {
                if (bSubscribedToConnectivityWatcher)
                {
                    // Removing with a new delegate works because delegate equality compares target
                    // and method.
                    ConnectivityWatcher.OnConnectivityChanged -= new ConnectivityWatcher.ConnectivityChanged(AddressChangedCallback);
                    bSubscribedToConnectivityWatcher = false;
                }

                if(m_oConnectivityTester != null)
                {
                    m_oConnectivityTester.OnStateChanged -= new ConnectivityTester.ConnectivityStateChanged(OnConnectivityTestCompleted);
                    m_oConnectivityTester.OnTestCompleted -= new ConnectivityTester.ConnectivityTestCompleted(OnConnectivityTestCompleted);

                    m_oConnectivityTester.Stop();
                    m_oConnectivityTester.Dispose();
                }

                bDisposed = true;
            }
        }

        #region IServerReachableRealStatus Members

        public bool IsServerReachableRealStatus()
        {
            return IsServerReachableInternal();
        }

        #endregion
    }
}
