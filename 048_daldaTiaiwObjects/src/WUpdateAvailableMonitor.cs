/*
 * Watches one registry key for installer activity and raises `UpdateAvailableChanged` with the
 * "what is new" text when the `LastInstallTime` value changes. The key is created if it is
 * missing. Its two values are read once as a baseline, and a `RegistryMonitor` then reports
 * changes. Each change re-reads `LastInstallTime` and compares its string form with the stored
 * one. The stored values are updated only when an update is detected.
 */
using Microsoft.Win32;
using System;

namespace daldaTia.iwObjects
{
    public sealed class WUpdateAvailableMonitor : IDisposable
    {
        private static WUpdateAvailableMonitor _instance;
        private bool disposedValue;
        private readonly string _keyDirecotry;
        private readonly string _registryKey;
        private readonly RegistryHive _registryHive;
        private const string _lastInstallTimeKeyValueName = "LastInstallTime";
        private const string _whatIsNewKeyValueName = "WhatIsNew";
        private object _lastInstallTime;
        private object _whatIsNew;
        private readonly RegistryMonitor _registryMonitor;
        /// <summary>
        /// Creates the instance lazily without a lock. After `Dispose`, the next access creates a
        /// new instance.
        /// </summary>
        public static WUpdateAvailableMonitor Instance { get { if (_instance == null) { _instance = new WUpdateAvailableMonitor(); } return _instance; } }  
        public event EventHandler<string> UpdateAvailableChanged;
        private string KeyDirectory { get { return _keyDirecotry; } }
        private string RegistryKey { get { return _registryKey; } }
        /// <summary>
        /// False when no monitor exists or it has stopped. Construction alone does not start it;
        /// `Start` must be called.
        /// </summary>
        public bool IsRunning { get { return _registryMonitor != null && _registryMonitor.IsMonitoring; } }
        /// <summary>
        /// Reports whether the key can be opened in the chosen hive; `OpenSubKey` returns null for
        /// a missing key. Hives not listed, including `CurrentConfig`, fall to the default branch.
        /// </summary>
        private bool RegistryExist
        {
            get
            {
                var key = default(Microsoft.Win32.RegistryKey);
                switch (_registryHive)
                {
                    case RegistryHive.ClassesRoot:
                        key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(RegistryKey);
                        break;
                    case RegistryHive.CurrentUser:
                        key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegistryKey);
                        break;
                    case RegistryHive.LocalMachine:
                        key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegistryKey);
                        break;
                    case RegistryHive.Users:
                        key = Microsoft.Win32.Registry.Users.OpenSubKey(RegistryKey);
                        break;
                    case RegistryHive.PerformanceData:
                        key = Microsoft.Win32.Registry.PerformanceData.OpenSubKey(RegistryKey);
                        break;
                    default:
                        key = Microsoft.Win32.Registry.CurrentConfig.OpenSubKey(RegistryKey);
                        break;
                }
                return key != null;
            }
        }
        private WUpdateAvailableMonitor() : this(Microsoft.Win32.RegistryHive.CurrentUser, "Software\\daldaTia\\Work\\10.0\\Client\\Installer")
        {

        }
        /// <summary>
        /// Rejects a null or blank key before anything touches the registry.
        /// </summary>
        private WUpdateAvailableMonitor(RegistryHive registryHive, string registryKey)
        {
            _registryHive = registryHive;
            _registryKey = registryKey;
            if (_registryKey == null) { throw new Exception("Registry key can't be null."); }
            if (_registryKey.Trim() == "") { throw new Exception("Registry key can't be empty."); }
            switch (_registryHive)
            {
                case RegistryHive.ClassesRoot:
                    _keyDirecotry = "HKEY_CLASSES_ROOT";
                    break;
                case RegistryHive.CurrentUser:
                    _keyDirecotry = "HKEY_CURRENT_USER";
                    break;
                case RegistryHive.LocalMachine:
                    _keyDirecotry = "HKEY_LOCAL_MACHINE";
                    break;
                case RegistryHive.Users:
                    _keyDirecotry = "HKEY_USERS";
                    break;
                case RegistryHive.PerformanceData:
                    _keyDirecotry = "HKEY_PERFORMANCE_DATA";
                    break;
                default:
                    _keyDirecotry = "HKEY_CURRENT_CONFIG";
                    break;
            }
            // Builds the full name, such as "HKEY_CURRENT_USER\...\Installer", because
            // `Registry.GetValue` needs the root name in its path.
            _keyDirecotry = _keyDirecotry + "\\" + _registryKey;
            // Creates the key so there is always something to read and watch, even before any
            // install has written to it.
            if (!RegistryExist)
            {
                switch (_registryHive)
                {
                    case RegistryHive.ClassesRoot:
                        Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(_registryKey, true);
                        break;
                    case RegistryHive.CurrentUser:
                        Microsoft.Win32.Registry.CurrentUser.CreateSubKey(_registryKey, true);
                        break;
                    case RegistryHive.LocalMachine:
                        Microsoft.Win32.Registry.LocalMachine.CreateSubKey(_registryKey, true);
                        break;
                    case RegistryHive.Users:
                        Microsoft.Win32.Registry.Users.CreateSubKey(_registryKey, true);
                        break;
                    case RegistryHive.PerformanceData:
                        Microsoft.Win32.Registry.PerformanceData.CreateSubKey(_registryKey, true);
                        break;
                    default:
                        Microsoft.Win32.Registry.CurrentConfig.CreateSubKey(_registryKey, true);
                        break;
                }
            }
            // These baseline values decide whether the first change event counts as an update; a
            // missing value reads as null.
            _lastInstallTime = GetRegistryValue(KeyDirectory, _lastInstallTimeKeyValueName, null);
            _whatIsNew = GetRegistryValue(KeyDirectory, _whatIsNewKeyValueName, null);
            _registryMonitor = new RegistryMonitor(_registryHive, _registryKey);
            SetRegistryMonitorEvent();
        }
        private object GetRegistryValue(string keyDirectory, string valueName, object defaultValue)
        {
            return Microsoft.Win32.Registry.GetValue(keyDirectory, valueName, defaultValue);
        }
        private void ThreadSleep(int miliSecondsTimeOut)
        {
            System.Threading.Thread.Sleep(miliSecondsTimeOut);
        }
        
        public void Start()
        {
            _registryMonitor.Start();
        }
        /// <summary>
        /// Detects an update when the current `LastInstallTime` is non-null and its string differs
        /// from the previous one, with a null previous value treated as "". A detection stores the
        /// new time as a string and refreshes `_whatIsNew`. It blocks the calling thread for one
        /// second before reading `WhatIsNew`.
        /// </summary>
        public bool IsUpdateAvailable(object currentLastInstallTime, object previousLastInstallTime, object previousWhatIsNew)
        {
            bool result = false;
            if (currentLastInstallTime != null)
            {
                if (currentLastInstallTime.ToString() != (previousLastInstallTime == null ? "" : previousLastInstallTime.ToString()))
                {
                    /// wait untill previous update (what is new data) is completed
                    ThreadSleep(1000);
                    _lastInstallTime = currentLastInstallTime.ToString();
                    result = true;
                    // Keeps the old text unless the registry now holds a different non-null value.
                    _whatIsNew = GetUpdatedWhatIsNew(GetRegistryValue(KeyDirectory, _whatIsNewKeyValueName, null), previousWhatIsNew);
                }
            }
            else
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Returns the current value only when it is non-null and its string differs from the
        /// previous one. Otherwise it returns the previous value: previous "A" with current null
        /// gives "A", and previous null with current "B" gives "B".
        /// </summary>
        public object GetUpdatedWhatIsNew(object currentWhatIsNew, object previousWhatIsNew)
        {
            object result = previousWhatIsNew;
            if (currentWhatIsNew != null)
            {
                if (currentWhatIsNew.ToString() != (previousWhatIsNew == null ? "" : previousWhatIsNew.ToString()))
                {
                    result = currentWhatIsNew;
                }
            }
            return result;
        }
        private void SetRegistryMonitorEvent()
        {
            if (_registryMonitor != null)
            {
                _registryMonitor.RegChanged += RegistryMonitorChanged;
                _registryMonitor.Error += RegistryMonitorError;
            }
        }
        /// <summary>
        /// Raises the event whenever `LastInstallTime` changed, even if the "what is new" text did
        /// not; a null text is sent as "".
        /// </summary>
        private void RegistryMonitorChanged(object sender, EventArgs e)
        {
            if (RegistryExist && IsUpdateAvailable(GetRegistryValue(KeyDirectory, _lastInstallTimeKeyValueName, null), _lastInstallTime, _whatIsNew))
            {
                OnUpdateAvailableChanged(_whatIsNew == null ? "" : _whatIsNew.ToString());
            }
        }
        /// <summary>
        /// Restarts the monitor after an error only if it has stopped, so monitoring resumes
        /// without a second start while it still runs.
        /// </summary>
        private void RegistryMonitorError(object sender, EventArgs e)
        {
            if (!_registryMonitor.IsMonitoring)
            {
                _registryMonitor.Start();
            }
        }
        private void OnUpdateAvailableChanged(string e)
        {
            UpdateAvailableChanged?.Invoke(this, e);
        }
        /// <summary>
        /// Unhooks and disposes the monitor only while `_instance` is set, then clears it.
        /// Disposing again does nothing because of `disposedValue`.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // delete any managed reference here
                    if (_instance != null)
                    {
                        _registryMonitor.RegChanged -= RegistryMonitorChanged;
                        _registryMonitor.Error -= RegistryMonitorError;
                        _registryMonitor.Dispose();
                        _instance = null;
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
    }
}
