/*
 * Periodically records memory statistics of the current process and takes memory snapshots on a
 * background task while profiling is switched on in the current user's registry. Start checks
 * IsEnabled, resets the two events and launches MonitorProc. MonitorProc waits a short random
 * delay, then in each round appends a row to a CSV history and calls DotMemorySnapshot, waiting
 * ProfilingInterval between rounds. Stop sets the stop flag and event, then waits for MonitorProc
 * to signal the exit event from its finally block. Instances come from the replaceable
 * CreateInstance delegate because the constructor is protected.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Microsoft.Win32;

namespace daldaTia.iwObjects
{
    public partial class WDotMemoryProfiler : IWDotMemoryProfiler, IDisposable
    {
        protected string ProcessName { get; set; }

        protected bool Running { get; set; }

        protected bool Stopped { get; set; }

        protected bool _stopRunning;

        /// <summary>
        /// _stopHandle wakes MonitorProc early when Stop is called; MonitorProc sets _exitHandle on
        /// exit so Stop can wait for it.
        /// </summary>
        protected AutoResetEvent _stopHandle;
        protected AutoResetEvent _exitHandle;

        private const string FILENAME_MEMORY_HISTORY = "memory_history.csv";
        private const string FILENAME_SNAPSHOT_LIST = "snapshot_list.xml";

        /// <summary>
        /// Public static factory; assigning another delegate substitutes a different
        /// implementation, such as a subclass overriding the virtual hooks.
        /// </summary>
        public static Func<IWDotMemoryProfiler> CreateInstance = () =>
        {
            return new WDotMemoryProfiler();
        };

        protected int _profilingInterval;
        protected int _profilingIntervalOnStart;

        protected WDotMemoryProfiler()
        {
            // The lowercased process name serves as the per-process registry subkey, the
            // performance counter instance and the snapshot subfolder.
            ProcessName = IWorkProcess.GetCurrentProcess().ProcessName.ToLowerInvariant();
            _stopHandle = new AutoResetEvent(false);
            _exitHandle = new AutoResetEvent(false);
        }

        public bool IsEnabled
        {
            get
            {
                bool result = false;
                try
                {
                    object val = null;
                    using (IfIWorkRegistryKey key = IWorkRegistry.CurrentUser().OpenSubKey(@"Software\daldaTia\Work\10.0\Client\Profiler\", false))
                    {
                        val = key?.GetValue("Enabled", null);
                    }

                    // Profiling needs both the global Enabled value equal to 1 and the SDK folder
                    // present; a value that is not a boxed int makes the cast throw, which is
                    // logged and leaves the result false.
                    if (val != null && ((int)val == 1) && IWorkDirectory.Exists(ProfilerSDKFolderPath))
                    {
                        result = true;

                        val = null;
                        using (IfIWorkRegistryKey key = IWorkRegistry.CurrentUser().OpenSubKey(@"Software\daldaTia\Work\10.0\Client\Profiler\" + ProcessName, false))
                        {
                            val = key?.GetValue("Enabled", null);
                        }
                        // The per-process subkey can only switch profiling off: Enabled 0 there
                        // overrides the global 1, while any other value keeps it on.
                        if (val != null && ((int)val == 0))
                        {
                            result = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.PublishException(ExceptionType.Exception, ex, "IsEnabled");
                }
                return result;
            }
        }

        protected string ProfilerSDKFolderPath
        {
            get
            {
                var programDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                // Resolves to %LOCALAPPDATA%\daldaTia\Work\profiler_sdk.
                return System.IO.Path.Combine(programDataFolder, "daldaTia\\Work\\", "profiler_sdk");
            }
        }

        protected int ProfilingInterval
        {
            get
            {
                // Cached after the first read, so a registry change takes effect only for a new
                // instance.
                if (_profilingInterval > 0)
                {
                    return _profilingInterval;
                }
                _profilingInterval = 3600000; // 1 hr

                try
                {
                    object val = null;
                    using (IfIWorkRegistryKey key = IWorkRegistry.CurrentUser().OpenSubKey(@"Software\daldaTia\Work\10.0\Client\Profiler\", false))
                    {
                        val = key?.GetValue("ProfilingInterval", null);
                    }
                    if (val != null)
                    {
                        // The registry value is in minutes; 30 gives 30 * 60 * 1000 = 1,800,000
                        // ms. When the value is absent, the 3,600,000 ms default stays.
                        _profilingInterval = (int)val * 60 * 1000; // minutes -> milliseconds
                        Log.Debug($"profiling interval: {_profilingInterval}");
                    }
                }
                catch (Exception ex)
                {
                    Log.PublishException(ExceptionType.Exception, ex, "ProfilingInterval");
                }

                return _profilingInterval;
            }
        }

        protected int ProfilingIntervalOnStart
        {
            get
            {
                if (_profilingIntervalOnStart > 0)
                {
                    return _profilingIntervalOnStart;
                }
                Random rand = new Random();
                // The upper bound of Random.Next is exclusive, so the first delay is 10 to 14
                // whole seconds (10,000 to 14,000 ms), fixed for this instance once chosen.
                _profilingIntervalOnStart = rand.Next(10, 15) * 1000;
                return _profilingIntervalOnStart;
            }
        }

        public bool Start()
        {
            Log.TraceEnter();
            // A second Start while Running does nothing and returns true; with profiling disabled
            // it returns false without starting the task.
            if (!Running && IsEnabled)
            {
                // Resetting both events clears signals left by a previous Stop, so the new loop
                // does not exit at once and is not seen as finished early.
                _stopHandle.Reset();
                _exitHandle.Reset();
                _stopRunning = false;
                IWorkTask.Run_Async(() =>
                {
                    MonitorProc();
                });
                Running = true;
            }
            Log.TraceExit($"{Running}");
            return Running;
        }

        protected void MonitorProc()
        {
            Log.TraceEnter();
            try
            {
                var waitInterval = ProfilingIntervalOnStart;
                while (!_stopRunning)
                {
                    // Returns true when Stop sets _stopHandle during the wait, which ends the loop
                    // without another snapshot.
                    var isStopped = WaitForStop(waitInterval);
                    if (isStopped)
                    {
                        break;
                    }

                    try
                    {
                        // A failing snapshot is logged inside the loop, so one bad round does not
                        // end monitoring.
                        TakeSnapshot();
                    }
                    catch (Exception ex)
                    {
                        Log.PublishException(ExceptionType.Exception, ex, "TakeSnapshot");
                    }

                    waitInterval = ProfilingInterval;
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Exception, ex, "MonitorProc");
            }
            finally
            {
                // Set in finally so the wait in Stop ends even when the loop leaves through an
                // exception.
                _exitHandle.Set();
            }
            Log.TraceExit();
        }

        private void TakeSnapshot()
        {
            // Rechecked each round, so turning the registry value off suspends snapshots while the
            // loop keeps running.
            if (!IsEnabled)
            {
                return;
            }

            var programDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // The folder is %LOCALAPPDATA%\daldaTia\Work\memory_snapshots\ followed by the process
            // name, and it is created if missing.
            var saveDir = System.IO.Path.Combine(System.IO.Path.Combine(programDataFolder, "daldaTia\\Work\\"), "memory_snapshots", ProcessName);
            Log.Debug("ensure memory snapshots folder exist: " + saveDir);
            FileUtil.EnsureDirectoryExists(saveDir, false);

            UpdateMemoryUsageHistory(saveDir);
            
            DotMemorySnapshot(saveDir);
        }

        protected virtual void UpdateMemoryUsageHistory(string saveDir)
        {
            var process = IWorkProcess.GetCurrentProcess();

            StringBuilder sb = new StringBuilder();

            var file = System.IO.Path.Combine(saveDir, FILENAME_MEMORY_HISTORY);
            // The header row is written only when the file does not exist yet, so each later call
            // appends a single data row.
            if(!IWorkFile.Exists(file))
            {
                sb.AppendLine("Timestamp, Memory (private working set), Handles, GDI Objects");
            }

            // log time
            sb.Append(String.Format("{0}", DateTime.Now));

            // log private working set.
            try
            {
                var counter = IWorkPerformanceCounter.CreateInstanceStringStringStringBool("Process", "Working Set - Private", ProcessName, true);
                // RawValue is in bytes; 52,428,800 becomes 51,200 KB. If the counter cannot be
                // read, the column is left out and the row has one fewer field.
                sb.Append(String.Format(", {0}", counter.RawValue / 1024));   //bytes -> KB
            }
            catch
            {}

            // log count of all open handles
            sb.Append(String.Format(", {0}", process.HandleCount));

            // log GDI objects;
            try
            {
                // Fills the GDI Objects column; a failure here also drops the column silently.
                sb.Append(String.Format(", {0}", StaticMethods.GetGuiResources(process.Handle, 0)));
            }
            catch
            {}
                    
            sb.AppendLine();

            try
            {
                IWorkFile.AppendAllText(file, sb.ToString());
            }
            catch(Exception ex )
            {
                Log.PublishException(ExceptionType.Exception, ex, "UpdateMemoryUsageHistory");
            }
        }

        protected virtual bool WaitForStop(int interval)
        {
            // Virtual so a subclass can replace the wait; returns true if the event is signalled
            // before interval ms elapse.
            return _stopHandle.WaitOne(interval);
        }
        public bool Stop(int waitInterval = 5000)
        {
            Log.TraceEnter();
            if (Running)
            {
                _stopRunning = true;
                _stopHandle.Set();
                // Waits at most waitInterval ms; Running becomes false and true is returned even
                // if MonitorProc has not signalled exit yet.
                _exitHandle.WaitOne(waitInterval);
                Running = false;
            }
            Log.TraceExit($"{!Running}");
            return !Running;
        }

        #region IDisposable Support
        private bool disposedValue =false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Stop should run before Dispose, because MonitorProc waits on _stopHandle and
                    // sets _exitHandle.
                    _stopHandle.Dispose();
                    _exitHandle.Dispose();
                    _stopHandle = null;
                    _exitHandle = null;
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
