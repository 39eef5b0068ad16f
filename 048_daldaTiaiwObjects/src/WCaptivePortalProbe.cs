/*
 * Detects a captive portal by sending a non-redirecting HTTP request to a fixed probe URL. A 200
 * or 3xx answer whose Location header contains "redirect=" plus the probe host counts as a portal.
 * CheckNowAsync runs one probe on a pool thread and raises PortalActivated when it finds a portal.
 * StartDeactivationMonitor runs only while a portal is recorded; it polls every five seconds until
 * a probe comes back negative, then raises PortalDeactivated. Both paths go through Execute, which
 * serializes probes under _lock, and store the result in IsPortalActivated, which _lockValue
 * guards. The two AutoResetEvents let a restarted monitor stop the running loop and wait for it to
 * finish.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Checks whether captive portal is active by lookup Location 
    /// of HTTP response header. 
    /// </summary>
    public class WCaptivePortalProbe : WServerProbeBase, IWCaptivePortalProbe
    {
        /// <summary>
        /// Besides being the request target, only the host of this URL is used: ExecuteLocked looks
        /// for "redirect=" followed by that host in the Location header.
        /// </summary>
        private const string PROBE_URL = "http://www.msftconnecttest.com";
        /// <summary>
        /// Per-request timeout given to HttpWebRequest.Timeout: 30 * 1000 = 30 000 ms.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 30 * 1000;  // millisecs

        /// <summary>
        /// Wait between polls in the deactivation monitor; the loop waits on _stopHandle for this
        /// long, so a stop signal ends the wait early.
        /// </summary>
        private const int MONITOR_INTERVAL = 5 * 1000;  // fix 5 seconds
        /// <summary>
        /// Upper bound on how long the outer task waits for the monitor loop: 10 * 60 * 1000 = 600
        /// 000 ms, ten minutes. After that the loop is told to stop.
        /// </summary>
        private const int MONITOR_TIMEOUT = 10 * 60 * 1000; // milliseconds
        /// <summary>
        /// How long StopDeactivationMonitor waits for the loop to confirm it has exited, 20 000 ms;
        /// the wait returns after this even without a signal.
        /// </summary>
        private const int STOP_MONITOR_TIMEOUT = 20 * 1000; // milliseconds

        
        /// <summary>
        /// Held by Execute so only one HTTP probe runs at a time, whether it comes from
        /// CheckNowAsync or from the monitor loop.
        /// </summary>
        private readonly object _lock = new Object();
        /// <summary>
        /// Guards only _portalActivated through the IsPortalActivated property. It is kept apart
        /// from _lock so readers don't wait behind a probe that can take up to the request timeout.
        /// </summary>
        private readonly object _lockValue = new Object();

        /// <summary>
        /// The monitor loop sets this true when it starts and false in its finally block. A new
        /// monitor start reads it to decide whether the old loop must be stopped first.
        /// </summary>
        private bool _monitoring;
        private readonly AutoResetEvent _stopHandle;    // caller to signal the stop
        private readonly AutoResetEvent _exitHandle;    // monitor task to signal exiting
        private bool _portalActivated;
        /// <summary>
        /// Set around a CheckNowAsync probe so that a call arriving while that probe runs returns
        /// without probing.
        /// </summary>
        private bool _inProgress;

        #region Constructor and Dispose method.

        public WCaptivePortalProbe()
        {
            // Both events start unsignaled, so the first monitor loop runs until it is stopped or
            // a probe comes back negative.
            _stopHandle = new AutoResetEvent(false);
            _exitHandle = new AutoResetEvent(false);
        }

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        #endregion

        public IWOptions WOptions { private get; set; }

        public bool IsPortalActivated
        {
            get
            {
                lock (_lockValue)
                {
                    return _portalActivated;
                }
            }
            private set
            {
                lock (_lockValue)
                {
                    _portalActivated = value;
                }
            }
        }

        /// <summary>
        /// Factory hook that returns a new probe by default; it is assignable so callers can supply
        /// another IWCaptivePortalProbe implementation.
        /// </summary>
        public static Func<IWCaptivePortalProbe> CreateInstance { get; set; }
            = (() => new WCaptivePortalProbe());

        public event EventHandler PortalActivated;

        public event EventHandler PortalDeactivated;

        /// <summary>
        /// Returns at once. The probe runs on the thread pool, and its outcome shows up later
        /// through IsPortalActivated and the PortalActivated event. PortalDeactivated is never
        /// raised from here, even when the probe returns false.
        /// </summary>
        public void CheckNowAsync()
        {
            Log.TraceEnter();
            try
            {
                // Since Task.Run would throw a fatal error when any of its exceptions 
                // was unhandled, we wrap whole action with try/catch

                Task.Run(() =>
                {
                    if (_inProgress)
                    {
                        return;
                    }

                    _inProgress = true;
                    try
                    {
                        // The result is stored before the event is raised, so handlers reading
                        // IsPortalActivated see the new value.
                        IsPortalActivated = Execute();
                        if (IsPortalActivated)
                        {
                            // Raised with null event args, unlike PortalDeactivated, which passes
                            // EventArgs.Empty.
                            PortalActivated?.Invoke(this, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.PublishException(ExceptionType.Warning, ex, "CheckNowAsync...Execute");
                    }
                    finally
                    {
                        _inProgress = false;
                    }
                });
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Warning, ex, "CheckNowAsync");
            }
            Log.TraceExit();
        }

        /// <summary>
        /// Does nothing unless a portal is currently recorded, because the loop only watches for
        /// the switch from active to inactive.
        /// </summary>
        public void StartDeactivationMonitor()
        {
            if (!IsPortalActivated)
            {
                return;
            }

            Log.TraceEnter();
            try
            {
                // Since Task.Run would throw a fatal error when any of its exceptions 
                // was unhandled, we wrap whole action with try/catch
                Task.Run(() =>
                {
                    if (_monitoring)
                    {
                        // stitem: 196803 - This process must be called synchronously 
                        // to avoid _monitoring conflicting with the task below.
                        StopDeactivationMonitor();
                    }
                    // Clears any stop signal left over from a StopDeactivationMonitor call whose
                    // loop had already exited, so the new loop does not end on its first wait.
                    _stopHandle.Reset();

                    // nest a task so it can be canceled after MONITOR_TIMEOUT 
                    if (!Task.Run(() =>
                    {
                        try
                        {
                            _monitoring = true;
                            // WaitOne returns true when _stopHandle is set, which ends the loop.
                            // When the 5 s wait times out it returns false and one probe runs.
                            while (!_stopHandle.WaitOne(MONITOR_INTERVAL))
                            {
                                IsPortalActivated = Execute();
                                if (IsPortalActivated == false)
                                {
                                    // Raised once per monitor run. The break ends polling, and the
                                    // monitor stays off until StartDeactivationMonitor is called
                                    // again.
                                    PortalDeactivated?.Invoke(this, EventArgs.Empty);
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.PublishException(ExceptionType.Warning, ex, "status monitor");
                        }
                        finally
                        {
                            // Runs on every exit path (a stop signal, a negative probe or an
                            // exception), so a waiting StopDeactivationMonitor is released.
                            _monitoring = false;
                            _exitHandle.Set();
                        }
                    }).Wait(MONITOR_TIMEOUT))
                    {
                        // Reached when the loop has not ended within MONITOR_TIMEOUT; it signals
                        // the loop to stop and waits up to STOP_MONITOR_TIMEOUT for it to exit.
                        StopDeactivationMonitor();
                    }
                });
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Warning, ex, "StartStatusMonitor");
            }
            Log.TraceExit();
        }

        /// <summary>
        /// Signals the loop, then blocks the caller until the loop sets _exitHandle or 20 s pass. A
        /// loop that is in the middle of a probe only sees the stop at its next WaitOne.
        /// </summary>
        private void StopDeactivationMonitor()
        {
            _stopHandle.Set();
            _exitHandle.WaitOne(STOP_MONITOR_TIMEOUT);
        }

        /// <summary>
        /// Wraps ExecuteLocked in _lock, so overlapping callers wait for the current probe instead
        /// of sending parallel requests.
        /// </summary>
        private bool Execute()
        {
            lock (_lock)
            {
                return ExecuteLocked();
            }
        }

        /// <summary>
        /// Returns true only when a gateway is available, the response is 200 or 3xx, and its
        /// Location header contains "redirect=" plus the probe host. Any other outcome, including
        /// an exception, gives false. Example: a 302 whose Location holds "redirect=" followed by
        /// the probe host returns true; a 302 pointing elsewhere returns false.
        /// </summary>
        private bool ExecuteLocked()
        {
            Log.TraceEnter();
            bool ret = false;
            try
            {
                if (IsGatewayAvailable())
                {
                    // Sets the process-wide ServicePointManager security protocol from
                    // ReadRegCustom before each request, so it also applies to later connections
                    // elsewhere in the process.
                    ServicePointManager.SecurityProtocol = ReadRegCustom.GetSecurityProtocolType();
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(PROBE_URL);
                    Log.Debug("HttpWebRequest: captive portal url: " + PROBE_URL);
                    request.Proxy = imWebRequest.GetSystemWebProxy();
                    // Redirects must not be followed, or the Location header of the portal's 3xx
                    // answer would be lost.
                    request.AllowAutoRedirect = false;
                    request.Timeout = DEFAULT_TIMEOUT;
                    request.ServicePoint.Expect100Continue = false;

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        if (response.StatusCode == HttpStatusCode.OK
                            || ((int)response.StatusCode >= 300 && (int)response.StatusCode < 400))
                        {
                            string location = response.Headers["Location"]?.ToString();
                            if (!string.IsNullOrEmpty(location))
                            {
                                Log.Info("location (response headers): " + location);
                                Uri uri = new Uri(PROBE_URL);
                                if (location.Contains("redirect=" + uri.Host))
                                {
                                    Log.Info("captive portal is activated");
                                    ret = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (WebException we)
            {
                // HttpWebRequest reports error status codes and timeouts as WebException; closing
                // any attached response frees its connection, and the result stays false.
                we.Response?.Close();
            }
            catch
            {
                // must not throw exception here because this method is used 
                // by polling task.
                // stitem:26241
                // This may cause an exception when a captive portal is trying to open up 
                // https protocol redirection; in which case we simply ignore 
                // the request. The end product is the same- we don't redirect. 
            }

            Log.TraceExit(string.Format("{0}", ret));
            return ret;
        }
    }
}
