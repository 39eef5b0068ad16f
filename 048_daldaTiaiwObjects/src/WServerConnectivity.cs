/*
 * Tracks whether a server is reachable by running probes in the background and publishing each new
 * status through StatusUpdated. CheckNowAsync starts one check at a time and runs the probe chosen
 * by ProbeMethod. If no answer arrives within two seconds, it reports UNKNOWN while it keeps
 * waiting. IsServerReachable returns the last status and can wait for a running check to finish
 * through an AutoResetEvent. The status and its timestamp are read and written under _lock, while
 * _probing keeps probes from overlapping.
 */
using daldaTia.Utilities;
using System;
using System.Threading;
using daldaTia.IWInterfaces;
using System.Threading.Tasks;

namespace daldaTia.iwObjects
{
    public class WServerConnectivity : IWServerConnectivity, IDisposable
    {
        /// <summary>
        /// Milliseconds CheckNowAsync waits for a probe before publishing UNKNOWN as an interim
        /// status.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 2000;

        /// <summary>
        /// IN_PROGRESS is reported until the first check sets a real status.
        /// </summary>
        protected EServerConnectivity _status = EServerConnectivity.IN_PROGRESS;
        protected DateTime _statusSetTime = DateTime.MinValue;

        protected bool _inProgress = false;
        protected object _lock = new object();
        protected object _probing = new object();

        /// <summary>
        /// Reset when a check starts and set when it ends. Waiters in IsServerReachable consume the
        /// signal and then set it again.
        /// </summary>
        protected AutoResetEvent _inProgressHandle = new AutoResetEvent(false);

        #region Properties

        public EServerProbeMethod ProbeMethod { get; set; }

        public IWServerProbe ExternalProbe { protected get; set; }

        public IWOptions WOptions { protected get; set; }

        public EServerConnectivity LastStatus
        {
            get
            {
                EServerConnectivity val;
                lock (_lock) { val = _status; }
                return val;
            }
            private set
            {
                lock (_lock)
                {
                    _status = value;
                    // DateTime.Now is local time, so StatusSetTime is local time as well.
                    _statusSetTime = DateTime.Now;
                }
            }
        }

        public DateTime StatusSetTime
        {
            get
            {
                DateTime val;
                lock (_lock) { val = _statusSetTime; }
                return val;
            }
        }

        public string Server { get; private set; }

        public int Port { get; private set; }

        public event WServerConnectivityEventHandler StatusUpdated;

        #endregion Properties

        #region IWServerConnectivity interface

        /// <summary>
        /// Replaceable factories; the single-argument form passes port 0.
        /// </summary>
        public static Func<string, IWServerConnectivity> CreateInstance = (server) => CreateInstanceWithPort(server, 0);
        public static Func<string, int, IWServerConnectivity> CreateInstanceWithPort = (server, port) => new WServerConnectivity(server, port);

        public WServerConnectivity(string server, int port)
        {
            if (string.IsNullOrWhiteSpace(server)) { throw new ArgumentNullException("server"); }

            Server = server;
            Port = port;
        }

        public void CheckNowAsync()
        {
            try
            {
                IWorkTask.Run_Async(() =>
                {
                    // If a check is already running, this call does nothing, and the running check
                    // publishes its own result.
                    if (_inProgress) return;

                    bool? reachable = null;

                    try
                    {
                        _inProgressHandle.Reset();
                        _inProgress = true;

                        // The probe writes reachable from another task, and the value is read only
                        // after Wait confirms that task has finished.
                        var probe = Task.Run(() => { reachable = ProbeServer(Server, Port); });

                        // set status to caller if it cannot returned within expected time.

                        if (!probe.Wait(DEFAULT_TIMEOUT))
                        {
                            // Subscribers can therefore get two notifications for one check:
                            // UNKNOWN after two seconds, then the final result.
                            Log.Info("probing is in progress, temporarily change status to not-yet-reachable");
                            LastStatus = EServerConnectivity.UNKNOWN;
                            NotifyServerStatus();

                            // no more time now but still waiting for the reply
                            probe.Wait();
                        }

                        Log.Info($"probing is done, result: {reachable}");

                        // A null probe result, meaning no probe was available or the probe failed,
                        // keeps the previous status and sends no final notification.
                        if (reachable != null)
                        {
                            LastStatus = reachable.Value ? EServerConnectivity.REACHABLE : EServerConnectivity.UNREACHABLE;
                            NotifyServerStatus();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.PublishException(ExceptionType.ERROR, ex, "ProbeServer...UpdateServer");
                    }
                    finally
                    {
                        _inProgress = false;
                        // Done in finally so a waiter in IsServerReachable is released even when
                        // the check threw.
                        _inProgressHandle.Set();
                    }
                });
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.ERROR, ex, "CheckNowAsync");
            }
        }

        public EServerConnectivity IsServerReachable(int timeout = -1/*milliseconds*/, bool refreshStatusAfter = false)
        {
            Log.TraceEnter();

            // While a check runs, WaitOne(timeout) waits, with -1 meaning no limit. If the wait
            // succeeds, the event is set again for other waiters and the fresh LastStatus is
            // returned; on timeout the result is UNKNOWN. With no check running, the stored status
            // comes back at once.
            var result = _inProgress
                  ? _inProgressHandle.WaitOne(timeout) && _inProgressHandle.Set() ? LastStatus : EServerConnectivity.UNKNOWN
                  : LastStatus;

            // The refresh starts only after the result above was taken, so the caller gets the
            // earlier status, not the refreshed one.
            if (refreshStatusAfter)
            {
                CheckNowAsync();
            }

            Log.TraceExit(result.ToString());
            return result;
        }

        #endregion IWServerConnectivity interface

        #region Private

        private void NotifyServerStatus()
        {
            Log.Debug("notify StatusUpdated event, server: " + Server);

            // Handlers run synchronously on the thread that calls NotifyServerStatus, which is the
            // one performing the check.
            if (StatusUpdated != null)
            {
                StatusUpdated(this, new WServerConnectivityEventArgs { Server = Server, Status = LastStatus, StatusSetTime = StatusSetTime });
            }
        }

        private bool? ProbeServer(string server, int port)
        {
            bool? result = null;

            // Serializes probes, so a probe still running after the two-second report holds up the
            // next one until it finishes.
            lock (_probing)
            {
                result = ProbeServerLocked(server, port);
            }

            return result;
        }

        protected bool? ProbeServerLocked(string server, int port)
        {
            Log.TraceEnter();

            bool? result = null; // assume misconfigure proxy, or no proxy

            try
            {
                IWServerProbe probe = null;

                // EXTERNAL uses whatever ExternalProbe was assigned and yields null if none was.
                // Any method not listed falls back to the factory's general CreateProbe with
                // server and port.
                switch (ProbeMethod)
                {
                    case EServerProbeMethod.EXTERNAL:
                        probe = ExternalProbe;
                        break;

                    case EServerProbeMethod.HTTP:
                        probe = WServerProbeFactory.CreateHttpProbe(server);
                        break;

                    case EServerProbeMethod.TCP:
                        probe = WServerProbeFactory.CreateTcpProbe(server, port);
                        break;

                    default:
                        probe = WServerProbeFactory.CreateProbe(server, port);
                        break;
                }

                if (probe != null)
                {
                    // The options are handed to the probe just before Execute. Exceptions anywhere
                    // in this block are logged and yield null.
                    probe.WOptions = this.WOptions;
                    result = probe.Execute();
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.ERROR, ex);
            }

            Log.TraceExit($"{result}");
            return result;
        }

        #endregion Private

        #region IDispose support

        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Only the wait handle is released here, and the class has no finalizer.
                    _inProgressHandle.Dispose();
                    _inProgressHandle = null;
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion IDispose support
    }
}
