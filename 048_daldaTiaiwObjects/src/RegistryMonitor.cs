/*
 * Holds two unrelated helpers. InternalUtil builds composite object IDs, parses
 * "database!docnum.version" IDs into WObject or WDocument stubs, maps login type names to enum
 * values, estimates a browser zoom from display scaling, and pretty-prints JSON. RegistryMonitor
 * resolves a root key handle and a subkey path from its constructor input, and Start runs a
 * background thread that opens the key (creating it if missing). The thread then repeatedly
 * registers a one-shot change notification and waits on it together with a terminate event. It
 * raises RegChanged for each change and Error if the loop throws, and Stop or Dispose signals the
 * terminate event and joins the thread. All native registry calls go through the StaticMethods
 * delegates.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.ConstrainedExecution;
using System.Threading;
using AdvApi32 = Microsoft.Win32;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    public class InternalUtil
    {
        /// <summary>
        /// Creates an internal ID for a Database and DocNum to track document object references.
        /// This ID is not the right format for the OAPI or OUIO.
        /// </summary>
        /// <param name="restUrl"></param>
        /// <param name="objectID"></param>
        /// <returns></returns>
        internal string GetInternalID(string restUrl, string objectID)
        {
            // If either argument is null or empty, objectID is returned as it stands.
            string internalID = objectID;

            if (string.IsNullOrEmpty(restUrl) || string.IsNullOrEmpty(objectID))
                return internalID;

            // The result is objectID prefixed with whatever GetRelativeUrl returns for the URL,
            // joined by a colon.
            string hostNameWithPortNumber = UrlUtil.GetRelativeUrl(restUrl, true);

            //restUrl is of the form http(s)://server:port/work/api. We need to generate internalID as server:port:dbname.docnumber. 
            internalID = string.Format("{0}:{1}", hostNameWithPortNumber, objectID);
         
            return internalID;
        }

        /// <summary>
        /// Supply a docID of the form WORKSITE!DOCNUM.VERSION and it'll return a IWDocument or IWObject
        /// </summary>
        /// <param name="docID"></param>
        /// <returns>IWObject or IWDocument</returns>
        public IWObject GetPartialObjectInfoFromID(string docID)
        {
            // Returns null before any tracing, so TraceEnter and TraceExit are paired only for
            // non-empty input.
            if (string.IsNullOrEmpty(docID))
                return null;

            Log.TraceEnter(0);
            IWObject iwObject = null;

            string database = string.Empty;

            long version = 0, docNum = 0;

            // The condition "> 0" needs at least one character before "!". An ID like "!12.1"
            // leaves database empty, and the method returns null.
            int workspaceSeparatorIndex = docID.IndexOf('!');
            if (workspaceSeparatorIndex > 0)
            {
                database = docID.Substring(0, workspaceSeparatorIndex);
                // The search starts at the "!", so only the first dot after the database part
                // splits docnum from version.
                int versionSeparatorIndex = docID.IndexOf('.', workspaceSeparatorIndex);
                if (versionSeparatorIndex > 0 && docID.Length > (versionSeparatorIndex + 1))
                {
                    string versionPart = docID.Substring(versionSeparatorIndex + 1);
                    if (FileUtil.IsNumeric(versionPart))
                    {
                        version = (long)Convert.ChangeType(versionPart, typeof(long));
                    }
                    // Example: "DB!123.4" has "!" at 2 and "." at 6, giving version "4" and docnum
                    // Substring(3, 3) = "123".
                    string docNumPart = docID.Substring(workspaceSeparatorIndex + 1, versionSeparatorIndex - workspaceSeparatorIndex - 1);
                    if (FileUtil.IsNumeric(docNumPart))
                    {
                        docNum = (long)Convert.ChangeType(docNumPart, typeof(long));
                    }
                }
            }
            if (!string.IsNullOrEmpty(database))
            {
                // A docnum that is missing or not numeric (for example "DB!folder" or "DB!123.",
                // where nothing follows the dot) leaves docNum at 0 and yields a plain WObject.
                if (docNum == 0)
                {
                    //this is most probably a folder
                    iwObject = new WObject(database, docID);
                }
                else
                {
                    // ID keeps the full input string, not just the docnum.
                    iwObject = new WDocument { Database = database, ID = docID, VersionNumber = version, DocNum = docNum };
                }
            }

            Log.TraceExit(0);

            return iwObject;
        }

        /// <summary>
        /// Returns the login type whose name matches the given text, ignoring case.
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static IWEnumLoginType GetLoginTypeByName(string v)
        {
            // If the input is empty or no name matches, this default is returned, which is the
            // enum value whose number is zero. When names match, the first one wins.
            IWEnumLoginType loginType = default(IWEnumLoginType);
            try
            {
                if (!string.IsNullOrEmpty(v))
                {
                    foreach (IWEnumLoginType srcLoginType in (IWEnumLoginType[])Enum.GetValues(typeof(IWEnumLoginType)))
                    {
                        if (string.Compare(srcLoginType.ToString(), v, true) == 0)
                        {
                            loginType = srcLoginType;
                            break;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Log.PublishException(ExceptionType.GENERIC, exception, nameof(GetLoginTypeByName));
            }

            return loginType;
        }

        /// <summary>
        /// Uses a rule of thumb for the scaling percentage value - that if the Monitor is a 4K one (>1080),
        /// then most likely, the DPI settings are higher too, so as a simple rule of thumb, we
        /// are multiplying the NewScaling with this percentage.
        /// </summary>
        /// <returns>100 (screen height is <= 1080) or the percentage derived from the small icon size</returns>
        public static int GetBrowserZoomFactorInPercentage()
        {
            int browserZoomFactor = 100;
            if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height > 1080)
            {
                // Integer arithmetic scales a 16-pixel small icon to 100. For example, a height of
                // 24 gives 2400 / 16 = 150, and 20 gives 125.
                browserZoomFactor = (System.Windows.Forms.SystemInformation.SmallIconSize.Height * 100) / 16;
            }

            return browserZoomFactor;
        }

        /// <summary>
        /// If the stream is valid, then convert to JSON and indent its contents 
        /// </summary>
        /// <returns></returns>
        public static string GetFormattedJsonString(string input)
        {
            string formattedJson = input;
            try
            {
                if (!string.IsNullOrEmpty(input))
                {
                    // JObject.Parse accepts only a JSON object at the root. Arrays or invalid text
                    // throw, the empty catch swallows the exception, and the input is returned
                    // unchanged.
                    formattedJson = Newtonsoft.Json.JsonConvert.SerializeObject(Newtonsoft.Json.Linq.JObject.Parse(input), Newtonsoft.Json.Formatting.Indented);
                }
            }
            catch
            {
            }

            return formattedJson;
        }
    }

    /// <summary>
    /// Watches a registry key on a background thread and raises an event when it changes.
    /// </summary>
    public class RegistryMonitor : IDisposable
    {
        /// <summary>
        /// Every RegOpenKeyEx call in ThreadLoop uses this access mask, so each handle can serve
        /// the RegNotifyChangeKeyValue registration.
        /// </summary>
        private const int KeyQueryValueNotifyRead = 0x20011;

        /// <summary>
        /// Native handle of the predefined root key. It stays IntPtr.Zero when the constructor
        /// input names a hive that none of the switch cases match.
        /// </summary>
        private IntPtr _registryHive;
        private string _registrySubName;
        /// <summary>
        /// Non-null while the worker runs. IsMonitoring reads it, and MonitorThread clears it when
        /// the loop ends, so Start can run again afterwards.
        /// </summary>
        private Thread _thread;
        private bool disposedValue;

        public event EventHandler RegChanged;

        protected virtual void OnRegChanged()
        {
            // The delegate is copied to a local so that an unsubscribe on another thread between
            // the null check and the call cannot cause a null reference. The event is raised on
            // the monitor thread, not the caller's.
            EventHandler handler = RegChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event ErrorEventHandler Error;

        protected virtual void OnError(Exception e)
        {
            // Raised on the monitor thread when ThreadLoop throws, including the Win32Exception
            // raised when the key cannot be opened or created.
            ErrorEventHandler handler = Error;
            if (handler != null)
            {
                handler(this, new ErrorEventArgs(e));
            }
        }

        /// <summary>
        /// Serializes Start, Stop and filter changes against each other.
        /// </summary>
        private readonly object _threadLock = new object();
        /// <summary>
        /// Manual reset keeps the event signalled once set, so both the WaitForStop poll and
        /// WaitAny see it. Start resets it before each new thread.
        /// </summary>
        protected ManualResetEvent _eventTerminate = new ManualResetEvent(false);
        /// <summary>
        /// The loop passes these flags to RegNotifyChangeKeyValue on every registration. The
        /// default watches value changes only.
        /// </summary>
        private RegChangeNotifyFilter _regFilter = RegChangeNotifyFilter.Value;

        public RegistryMonitor(AdvApi32.RegistryKey registryKey)
        {
            // RegistryKey.Name is a full path beginning with the hive name, such as
            // "HKEY_CURRENT_USER\Software\X", and is parsed by the string overload.
            InitRegistryKey(registryKey.Name);
        }

        public RegistryMonitor(string name)
        {
            // An empty name is rejected with the same ArgumentNullException as null.
            if (name == null || name.Length == 0)
            {
                throw new ArgumentNullException("name");
            }

            InitRegistryKey(name);
        }

        public RegistryMonitor(AdvApi32.RegistryHive registryHive, string subKey)
        {
            InitRegistryKey(registryHive, subKey);
        }

        public RegChangeNotifyFilter RegChangeNotifyFilter
        {
            get { return _regFilter; }
            set
            {
                // The lock, together with the check below, rejects changes while the thread runs,
                // because the loop reads _regFilter on every registration. Change it between Stop
                // and Start.
                lock (_threadLock)
                {
                    if (IsMonitoring)
                    {
                        throw new InvalidOperationException("Monitoring thread is already running");
                    }

                    _regFilter = value;
                }
            }
        }

        private void InitRegistryKey(AdvApi32.RegistryHive hive, string name)
        {
            // Only four hives are mapped. Other RegistryHive values, such as Users, leave
            // _registryHive unchanged.
            switch (hive)
            {
                case AdvApi32.RegistryHive.ClassesRoot:
                    _registryHive = NativeMethods.HKEY_CLASSES_ROOT;
                    break;
                case AdvApi32.RegistryHive.CurrentConfig:
                    _registryHive = NativeMethods.HKEY_CURRENT_CONFIG;
                    break;
                case AdvApi32.RegistryHive.CurrentUser:
                    _registryHive = NativeMethods.HKEY_CURRENT_USER;
                    break;
                case AdvApi32.RegistryHive.LocalMachine:
                    _registryHive = NativeMethods.HKEY_LOCAL_MACHINE;
                    break;
            }

            _registrySubName = name;
        }

        private void InitRegistryKey(string name)
        {
            // Example: "HKCU\Software\App\Key" splits into four parts, giving HKEY_CURRENT_USER
            // and the subkey "Software\App\Key". A bare "HKCU" gives an empty subkey.
            string[] nameParts = name.Split('\\');

            // The string switch is case-sensitive, and HKEY_CURRENT_CONFIG has no short alias
            // here.
            switch (nameParts[0])
            {
                case "HKEY_CLASSES_ROOT":
                case "HKCR":
                    _registryHive = NativeMethods.HKEY_CLASSES_ROOT;
                    break;
                case "HKEY_CURRENT_USER":
                case "HKCU":
                    _registryHive = NativeMethods.HKEY_CURRENT_USER;
                    break;
                case "HKEY_LOCAL_MACHINE":
                case "HKLM":
                    _registryHive = NativeMethods.HKEY_LOCAL_MACHINE;
                    break;
                case "HKEY_CURRENT_CONFIG":
                    _registryHive = NativeMethods.HKEY_CURRENT_CONFIG;
                    break;
            }

            _registrySubName = string.Join("\\", nameParts, 1, nameParts.Length - 1);
        }

        public bool IsMonitoring
        {
            get { return _thread != null; }
        }

        public void Start()
        {
            // Start throws after Dispose. While a thread already runs, it does nothing.
            if (disposedValue)
            {
                throw new ObjectDisposedException(null, "This instance is already disposed");
            }

            lock (_threadLock)
            {
                if (!IsMonitoring)
                {
                    _eventTerminate.Reset();
                    _thread = new Thread(new ThreadStart(MonitorThread));
                    // A background thread does not keep the process alive if Stop is never called.
                    _thread.IsBackground = true;
                    _thread.Start();
                }
            }
        }

        public void Stop()
        {
            if (disposedValue)
            {
                throw new ObjectDisposedException(null, "This instance is already disposed");
            }

            lock (_threadLock)
            {
                Thread thread = _thread;
                if (thread != null)
                {
                    _eventTerminate.Set();
                    // The join is skipped when Stop runs on the monitor thread itself, for example
                    // from a RegChanged handler, because joining itself would never return. Stop
                    // does nothing when no thread is running.
                    if (thread != Thread.CurrentThread)
                    {
                        // The join happens while holding _threadLock, so Start and the filter
                        // setter block until the worker has exited and cleared _thread.
                        thread.Join();
                    }
                }
            }
        }

        protected void MonitorThread()
        {
            try
            {
                // Clearing _thread on both paths makes IsMonitoring false once the worker ends. A
                // thrown exception is passed to Error instead of escaping the thread.
                ThreadLoop();
                _thread = null;
            }
            catch (Exception exception)
            {
                _thread = null;
                OnError(exception);
            }
        }

        private void ThreadLoop()
        {
            IntPtr registryKey;
            // This first open only tests whether the key exists, and the handle is closed
            // immediately.
            int result = StaticMethods.RegOpenKeyEx(_registryHive, _registrySubName, 0, KeyQueryValueNotifyRead, out registryKey);
            CloseRegistryKeyAfterUse(ref registryKey);

            if (result != 0)
            {
                AdvApi32.RegistryKey createdKey;
                string lowerSubName = _registrySubName.ToLower();
                // When the key is missing, the subkey text alone picks the root for creation:
                // names containing "clicktorun" (in any case) go under LocalMachine, and all
                // others under CurrentUser.
                if (lowerSubName.Contains("clicktorun"))
                {
                    createdKey = AdvApi32.Registry.LocalMachine.CreateSubKey(_registrySubName);
                }
                else
                {
                    createdKey = AdvApi32.Registry.CurrentUser.CreateSubKey(_registrySubName);
                }

                if (createdKey?.Handle != null)
                {
                    if (lowerSubName.Contains("addin"))
                    {
                        // Keys whose names contain "addin" get LoadBehavior set to 3 as they are
                        // created.
                        createdKey.SetValue("LoadBehavior", 3);
                    }

                    createdKey.Close();
                }

                // The open is retried after creation. A nonzero code still here becomes a
                // Win32Exception, which MonitorThread reports through Error.
                result = StaticMethods.RegOpenKeyEx(_registryHive, _registrySubName, 0, KeyQueryValueNotifyRead, out registryKey);
                CloseRegistryKeyAfterUse(ref registryKey);

                if (result != 0)
                {
                    throw new Win32Exception(result);
                }
            }

            try
            {
                // The notify event is at index 0 of waitHandles, so a WaitAny result of 0 means a
                // change and 1 means Stop was requested.
                AutoResetEvent notifyEvent = new AutoResetEvent(false);
                WaitHandle[] waitHandles = new WaitHandle[] { notifyEvent, _eventTerminate };
                // The terminate check does not block. Because each registration fires only once,
                // every pass reopens the key and registers again.
                while (!WaitForStop())
                {
                    StaticMethods.RegOpenKeyEx(_registryHive, _registrySubName, 0, KeyQueryValueNotifyRead, out registryKey);
                    notifyEvent.Reset();
                    // This watches the whole subtree and runs asynchronously, so the call returns
                    // at once and the registry later signals notifyEvent.
                    StaticMethods.RegNotifyChangeKeyValue(registryKey, true, _regFilter, notifyEvent.SafeWaitHandle, true);

                    // This blocks until a change or Stop. After Stop, WaitAny returns 1, the
                    // handler is skipped, and the loop condition then exits.
                    if (WaitForNotify(waitHandles) == 0)
                    {
                        OnRegChanged();
                    }

                    CloseRegistryKeyAfterUse(ref registryKey);
                }
            }
            finally
            {
                // This closes a handle left open when an exception interrupted a pass. The helper
                // zeroes the handle, so it is never closed twice.
                CloseRegistryKeyAfterUse(ref registryKey);
            }
        }

        /// <summary>
        /// These waits are protected virtual, so a subclass can replace them. WaitOne(0, true)
        /// returns immediately with the current signal state.
        /// </summary>
        protected virtual bool WaitForStop()
        {
            return _eventTerminate.WaitOne(0, true);
        }

        protected virtual int WaitForNotify(WaitHandle[] waitHandles)
        {
            return WaitHandle.WaitAny(waitHandles);
        }

        private void CloseRegistryKeyAfterUse(ref IntPtr registryKey)
        {
            // The handle is zeroed through ref, which makes repeated calls on the same variable
            // harmless.
            if (registryKey != IntPtr.Zero)
            {
                StaticMethods.RegCloseKey(registryKey);
                registryKey = IntPtr.Zero;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose does nothing. Stop runs only on the disposing path, and Start and
            // Stop throw once disposedValue is set.
            if (!disposedValue)
            {
                if (disposing)
                {
                    Stop();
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
