/*
 * Watches for a server migration file and, once its effective time has passed, raises
 * ServerMigrated with the source and target URLs. A single shared instance loads the file on first
 * use through GetMigratedServer. If the migration is not yet in effect, a background loop reloads
 * the file whenever it changes or a timer expires, and fires the event once before exiting. The
 * static lock guards the singleton and the loaded URLs and date, which both caller threads and the
 * monitor task touch. Disposing signals the loop to stop and waits briefly for it.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    public class WServerMigration : IWServerMigration, IDisposable
    {
        public event EventHandler<IWMigratedServerInfo> ServerMigrated;

        /// <summary>
        /// Creates the instance lazily under the static lock, so concurrent first callers share one
        /// object.
        /// </summary>
        public static IWServerMigration Instance
        {
            get
            {
                IWServerMigration _W_Instance = null;
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new WServerMigration();
                    }

                    _W_Instance = _instance;
                }

                return _W_Instance;
            }
        }

        protected WServerMigration()
        {
        }

        /// <summary>
        /// Running limits the setup below to the first call on this instance. That call loads the
        /// file and, when the migration is not yet effective, starts the monitor and a file watcher
        /// whose change notifications wake the monitor. If the migration is already effective, no
        /// monitor starts and callers read the loaded state directly.
        /// </summary>
        private void EnsureRunning()
        {
            Log.TraceEnter();

            lock (_lock)
            {
                if (!Running)
                {
                    LoadMigrationData();

                    if (! IsEffective && ! MonitorStarted)
                    {
                        // The events are created before the task starts, so the loop never sees
                        // null handles.
                        _dataChangedHandle = new AutoResetEvent(false);
                        _stopMonitorHandle = new AutoResetEvent(false);
                        _exitMonitorHandle = new AutoResetEvent(false);

                        Task.Run(() => 
                        {
                            StartMonitor();
                        });

                        MigrationFileWatcher = WOptionsFileWatcher.CreateInstance("imServerMigration.json");
                        MigrationFileWatcher.OnOptionsFileChanged += delegate(object source, EventArgs e)
                        {
                            _dataChangedHandle.Set();
                        };

                        MonitorStarted = true;
                    }

                    Running = true;
                }
            }

            Log.TraceExit();
        }

        private const int DEFAULT_MONITOR_INTERVAL = 30 * 60; // 30 minutes, in seconds

        /// <summary>
        /// Exits when WaitForStop reports a stop request, once an effective migration has been
        /// announced, or when a subscriber throws. In that last case the exception is logged and
        /// the event is not raised again.
        /// </summary>
        private void StartMonitor()
        {
            try
            {
                while (!WaitForStop())
                {
                    bool effective = false;
                    lock(_lock)
                    {
                        // Reloading and testing under the lock lets a concurrent GetMigratedServer
                        // see a consistent set of URLs and date.
                        LoadMigrationData();
                        effective = IsEffective;
                    }

                    if (effective)
                    {
                        try
                        {
                            Log.Debug("fire ServerMigrated event, from: " + FromServerUrl + ", to: " + ToServerUrl);
                            // The break that follows makes this a one-shot notification; once the
                            // loop ends, file changes no longer wake anything.
                            ServerMigrated?.Invoke(this, new WMigratedServerInfo(FromServerUrl, ToServerUrl));
                            break;
                        }
                        catch (Exception ex)
                        {
                            WProdCloudLog.PublishException(ExceptionType.Error, ex, "server migration monitor failure");
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Error, e, "server migration monitor failure");
            }

            try
            {
                // Clearing MonitorStarted and signalling the exit event lets the bounded wait in
                // StopMonitor return as soon as the loop ends.
                MonitorStarted = false;
                _exitMonitorHandle?.Set();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns true only when the stop event (index 0) wins; a data change or a timeout returns
        /// false, and the loop then reloads the file. The timeout is normally 1800 seconds. It
        /// shrinks to the seconds left until EffectiveDate, rounded up, when that is shorter: 90.2
        /// seconds remaining gives a 91-second wait, so the reload happens just after the date
        /// passes. A date already past leaves the full interval.
        /// </summary>
        protected virtual bool WaitForStop()
        {
            int interval = DEFAULT_MONITOR_INTERVAL;
            if (EffectiveDate.HasValue)
            {
                int value = (int)Math.Ceiling((EffectiveDate.Value - DateTime.UtcNow).TotalSeconds);
                if (value > 0 && value < DEFAULT_MONITOR_INTERVAL)
                {
                    interval = value;
                }
            }

            WaitHandle[] handles = new AutoResetEvent[] { _stopMonitorHandle, _dataChangedHandle };
            return (WaitHandle.WaitAny(handles, interval * 1000) == 0);
        }

        /// <summary>
        /// Waits up to five seconds for the loop to confirm its exit; the flag is cleared whether
        /// or not that confirmation arrives.
        /// </summary>
        private void StopMonitor()
        {
            try
            {
                if (MonitorStarted)
                {
                    _stopMonitorHandle.Set();
                    _exitMonitorHandle.WaitOne(5000);
                    MonitorStarted = false;
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Error, e, "server migration monitor failure");
            }
        }

        /// <summary>
        /// Returns a new info object on each call while the loaded data is effective. Otherwise it
        /// returns null, including when no migration file exists.
        /// </summary>
        public IWMigratedServerInfo GetMigratedServer()
        {
            EnsureRunning();

            IWMigratedServerInfo server = null;
            lock(_lock)
            {
                if (IsEffective)
                {
                    server = new WMigratedServerInfo(FromServerUrl, ToServerUrl);
                }
            }

            return server;
        }

        /// <summary>
        /// Leaves the previously loaded values untouched when the file is missing or either URL is
        /// not a well-formed absolute URL. Errors are logged, not thrown, so callers cannot tell a
        /// failed load from an unchanged one.
        /// </summary>
        private void LoadMigrationData()
        {
            try
            {
                var fullname = GetMigrationFile();
                if (string.IsNullOrEmpty(fullname))
                {
                    Log.Debug("server migration data file does not exist");
                    return;
                }

                Log.Debug("load server migration data from '" + fullname + "'");
                var data = WJsonConvert.FromJsonString<ServerMigrationData>(IWorkFile.ReadAllText(fullname));

                var effective = data.EffectiveDate?.ToDateTime();
                Log.Debug($"loaded server migration data, from: {data.FromServerUrl}, to: {data.ToServerUrl}, effective: {effective}");

                if (!Uri.IsWellFormedUriString(data.FromServerUrl, UriKind.Absolute))
                {
                    throw new InvalidDataException("invalid from server url in server migration file");
                }

                if (! Uri.IsWellFormedUriString(data.ToServerUrl, UriKind.Absolute))
                {
                    throw new InvalidDataException("invalid to server url in server migration file");
                }

                // The three values are assigned together, and only after both URLs pass
                // validation.
                FromServerUrl = data.FromServerUrl;
                ToServerUrl = data.ToServerUrl;
                EffectiveDate = effective;
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Error, e, "");
            }
        }

        /// <summary>
        /// Looks under local application data first, then under roaming application data, and
        /// returns an empty string when neither holds the file.
        /// </summary>
        private string GetMigrationFile()
        {
            var relativePath = @"daldaTia\Work\Configs\imServerMigration.json";

            var filePath = Path.Combine(IWorkEnvironment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), relativePath);
            if (IWorkFile.Exists(filePath))
            {
                return filePath;
            }

            filePath = Path.Combine(IWorkEnvironment.GetFolderPath(Environment.SpecialFolder.ApplicationData), relativePath);
            if (IWorkFile.Exists(filePath))
            {
                return filePath;
            }

            return string.Empty;
        }

        private bool Running { get; set; }
        protected bool MonitorStarted { get; set; }
        private IWOptionsFileWatcher MigrationFileWatcher { get; set; }
        protected string FromServerUrl { get; set; }
        protected string ToServerUrl { get; set; }
        protected DateTime? EffectiveDate { get; set; }

        /// <summary>
        /// Effective means there is no date or the date has already passed, and both URLs are
        /// present and are well-formed absolute URLs.
        /// </summary>
        private bool IsEffective
        {
            get
            {
                return (EffectiveDate == null || EffectiveDate < DateTime.UtcNow)
                    && ! string.IsNullOrEmpty(FromServerUrl) && Uri.IsWellFormedUriString(FromServerUrl, UriKind.Absolute)
                    && ! string.IsNullOrEmpty(ToServerUrl) && Uri.IsWellFormedUriString(ToServerUrl, UriKind.Absolute);
            }
        }

        private AutoResetEvent _dataChangedHandle;
        private AutoResetEvent _stopMonitorHandle;
        protected AutoResetEvent _exitMonitorHandle;

        #region IDisposable

        private bool disposedValue;

        /// <summary>
        /// Each resource is released in its own try block, so one failure does not skip the rest.
        /// StopMonitor runs first to give the loop a chance to exit before its handles are
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    StopMonitor();

                    try
                    {
                        _stopMonitorHandle?.Dispose();
                        _stopMonitorHandle = null;
                    }
                    catch
                    {
                    }

                    try
                    {
                        _exitMonitorHandle?.Dispose();
                        _exitMonitorHandle = null;
                    }
                    catch
                    {
                    }

                    try
                    {
                        _dataChangedHandle?.Dispose();
                        _dataChangedHandle = null;
                    }
                    catch
                    {
                    }

                    try
                    {
                        (MigrationFileWatcher as IDisposable)?.Dispose();
                        MigrationFileWatcher = null;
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

        #endregion

        private static readonly object _lock = new object();
        private static WServerMigration _instance = null;
    }
}
