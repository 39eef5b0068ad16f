/*
 * Wraps Windows Forms, Kerberos token, WMI, reflection, directory-services, threading and log4net
 * calls behind settable static delegates and thin instance wrappers, and provides a static file
 * logger for the ADFS component. Each wrapper keeps the framework object it is given, forwards its
 * members to that object and hands it back unchanged through Object. The static Func or Action
 * properties hold the default call, so assigning a different delegate redirects every caller. The
 * WMI wrappers chain: a searcher's Get wraps its collection, the collection's enumerator is
 * wrapped, and each Current item is wrapped again, with null passed through as null. Logger
 * resolves its folder lazily in EnsureLogFolder, which every write calls first, then appends
 * timestamped lines to a per-version, per-user main log and, when the registry enables it, to a
 * daily debug log.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace daldaTia.Work.ADFS
{

    /// <summary>
    /// Forwards size and error events to a wrapped HtmlWindow; instances come from CreateInstance,
    /// so replacing that delegate changes what every caller receives.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class IWorkHtmlWindow : IfIWorkHtmlWindow
    {
        /// <summary>
        /// Create Instance of interface
        /// </summary>
        public static Func<System.Windows.Forms.HtmlWindow, IfIWorkHtmlWindow> CreateInstance { get; set; } = (o) => new IWorkHtmlWindow(o);

        private System.Windows.Forms.HtmlWindow HtmlWindow { get; set; }
        public IWorkHtmlWindow(System.Windows.Forms.HtmlWindow o)
        {
            HtmlWindow = o;
        }

        #region Properties

        public System.Windows.Forms.HtmlWindow Object => HtmlWindow;

        public System.Drawing.Size Size {
            get => HtmlWindow.Size;
            set => HtmlWindow.Size = value;
        }

        #endregion

        #region Events

        /// <summary>
        /// Handlers are attached to and removed from the wrapped window directly; the wrapper keeps
        /// no list of its own.
        /// </summary>
        public event System.Windows.Forms.HtmlElementErrorEventHandler Error {
            add => HtmlWindow.Error += value;
            remove => HtmlWindow.Error -= value;
        }

        #endregion

    }

    /// <summary>
    /// Holds a KerberosSecurityTokenProvider; the default CreateInstance builds a new provider from
    /// the service principal name, impersonation level and credential, so callers never construct
    /// the provider themselves.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class IWorkKerberosSecurityTokenProvider : IfIWorkKerberosSecurityTokenProvider
    {
        /// <summary>
        /// Create Instance of interface
        /// </summary>
        public static Func<string, System.Security.Principal.TokenImpersonationLevel, System.Net.NetworkCredential, IfIWorkKerberosSecurityTokenProvider> CreateInstance { get; set; } = (servicePrincipalName, tokenImpersonationLevel, networkCredential)
                                                                                                                                                                                               => new IWorkKerberosSecurityTokenProvider(
                                                                                                                                                                                                      new System.IdentityModel.Selectors.
                                                                                                                                                                                                          KerberosSecurityTokenProvider(servicePrincipalName, tokenImpersonationLevel, networkCredential));

        private System.IdentityModel.Selectors.KerberosSecurityTokenProvider Provider { get; set; }
        public IWorkKerberosSecurityTokenProvider(System.IdentityModel.Selectors.KerberosSecurityTokenProvider o)
        {
            Provider = o;
        }

        #region Properties
        public System.IdentityModel.Selectors.KerberosSecurityTokenProvider Object => Provider;

        #endregion

        #region Methods

        /// <summary>
        /// The timeout is passed through unchanged, and any exception from the provider reaches the
        /// caller.
        /// </summary>
        public System.IdentityModel.Tokens.SecurityToken GetToken(TimeSpan timeout)
        {
            return Provider.GetToken(timeout);
        }

        #endregion
    }

    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public static class IWorkTask
    {
        /// <summary>
        /// The async lambda runs as an Action, so a call returns once the work is queued on the
        /// thread pool and the caller has no task to wait on.
        /// </summary>
        public static Action<Action> Run_Async { get; set; } = async (f) => await System.Threading.Tasks.Task.Run(f);
    }

    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public static class IWorkLogManager
    {
        /// <summary>
        /// Used by Logger.EnsureLogFolder to reach the "Worklog" logger's appenders; swapping it
        /// changes which repository the folder is read from.
        /// </summary>
        public static Func<string, log4net.ILog> GetLogger { get; set; } = (name) => log4net.LogManager.GetLogger(name);
    }

    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public static class IWorkNativeMethods
    {
        /// <summary>
        /// Passes all four arguments to NativeMethods.InternetSetOption unchanged and returns its
        /// result.
        /// </summary>
        public static Func<IntPtr, int, IntPtr, int, bool> InternetSetOption { get; set; } = (hInternet, dwOption, lpBuffer, dwBufferLength) =>
            NativeMethods.InternetSetOption(hInternet, dwOption, lpBuffer, dwBufferLength);
    }

    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public static class IWorkCommonDialog
    {
        /// <summary>
        /// Calls the parameterless ShowDialog, so no owner window is passed to the dialog.
        /// </summary>
        public static Func<System.Windows.Forms.CommonDialog, System.Windows.Forms.DialogResult> ShowDialog { get; set; } = (dlg) => dlg.ShowDialog();
    }

    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class IWorkUserPrincipal : IfIWorkUserPrincipal
    {
        /// <summary>
        /// Create Instance of interface
        /// </summary>
        public static Func<System.DirectoryServices.AccountManagement.UserPrincipal, IfIWorkUserPrincipal> CreateInstance { get; set; } = (o) => new IWorkUserPrincipal(o);

        /// <summary>
        /// Goes through CreateInstance, so replacing CreateInstance also changes what Current
        /// returns.
        /// </summary>
        public static Func<IfIWorkUserPrincipal> Current { get; set; } = () => CreateInstance(System.DirectoryServices.AccountManagement.UserPrincipal.Current);

        private System.DirectoryServices.AccountManagement.UserPrincipal UserPrincipal { get; set; }
        public IWorkUserPrincipal(System.DirectoryServices.AccountManagement.UserPrincipal o)
        {
            UserPrincipal = o;
        }

        #region Properties

        public System.DirectoryServices.AccountManagement.UserPrincipal Object => UserPrincipal;

        public string EmailAddress => UserPrincipal.EmailAddress;

        #endregion

    }

    /// <summary>
    /// Blocks the calling thread for the given number of milliseconds.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public static class IWorkThread
    {
        public static Action<int> Sleep { get; set; } = (millisecondsTimeout) => System.Threading.Thread.Sleep(millisecondsTimeout);
    }

    /// <summary>
    /// CreateInstance returns null for a null object instead of wrapping it, so callers must check
    /// the result.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class IWorkManagementBaseObject : IfIWorkManagementBaseObject
    {
        /// <summary>
        /// Create Instance of interface
        /// </summary>
        public static Func<System.Management.ManagementBaseObject, IfIWorkManagementBaseObject> CreateInstance { get; set; } = (o) => o == null ? null : new IWorkManagementBaseObject(o);

        private System.Management.ManagementBaseObject ManagementBaseObject { get; set; }
        public IWorkManagementBaseObject(System.Management.ManagementBaseObject o)
        {
            ManagementBaseObject = o;
        }

        #region Properties

        public System.Management.ManagementBaseObject Object
        {
            get => ManagementBaseObject;
        }

        /// <summary>
        /// Reads the named WMI property straight from the wrapped object; the value is returned as
        /// a plain object.
        /// </summary>
        public object this[string propertyName] => ManagementBaseObject[propertyName];

        #endregion

    }

    /// <summary>
    /// Wraps a WMI enumerator so that each item it yields is itself wrapped as an
    /// IfIWorkManagementBaseObject.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class IWorkManagementObjectEnumerator : IfIWorkManagementObjectEnumerator, System.Collections.IEnumerator
    {
        /// <summary>
        /// Create Instance of interface
        /// </summary>
        public static Func<System.Management.ManagementObjectCollection.ManagementObjectEnumerator, IfIWorkManagementObjectEnumerator> CreateInstance { get; set; } = (o) => o == null ? null : new IWorkManagementObjectEnumerator(o);

        private System.Management.ManagementObjectCollection.ManagementObjectEnumerator ManagementObjectEnumerator { get; set; }
        public IWorkManagementObjectEnumerator(System.Management.ManagementObjectCollection.ManagementObjectEnumerator o)
        {
            ManagementObjectEnumerator = o;
        }
        #region Properties

        public System.Management.ManagementObjectCollection.ManagementObjectEnumerator Object
        {
            get => ManagementObjectEnumerator;
        }

        /// <summary>
        /// Disposal goes through this method, which disposes the wrapped enumerator.
        /// </summary>
        public void DisposeObject()
        {
            ManagementObjectEnumerator.Dispose();
        }

        #endregion

        #region IEnumerable

        /// <summary>
        /// A new wrapper is created on every read of Current, so two reads of the same position
        /// give different wrapper objects around the same item.
        /// </summary>
        public object Current => IWorkManagementBaseObject.CreateInstance(ManagementObjectEnumerator.Current);
        public bool MoveNext() => ManagementObjectEnumerator.MoveNext();

        public void Reset() => ManagementObjectEnumerator.Reset();

        #endregion
    }

    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class IWorkManagementObjectCollection : IfIWorkManagementObjectCollection, System.Collections.IEnumerable
    {
        /// <summary>
        /// Create Instance of interface
        /// </summary>
        public static Func<System.Management.ManagementObjectCollection, IfIWorkManagementObjectCollection> CreateInstance { get; set; } = (o) => o == null ? null : new IWorkManagementObjectCollection(o);

        private System.Management.ManagementObjectCollection ManagementObjectCollection { get; set; }
        public IWorkManagementObjectCollection(System.Management.ManagementObjectCollection o)
        {
            ManagementObjectCollection = o;
        }

        #region Properties

        public System.Management.ManagementObjectCollection Object
        {
            get => ManagementObjectCollection;
        }

        public void DisposeObject()
        {
            ManagementObjectCollection.Dispose();
        }

        #endregion

        #region IfIWorkManagementObjectCollection

        public int Count => ManagementObjectCollection.Count;

        /// <summary>
        /// Returns the wrapped enumerator, so a foreach over this collection yields
        /// IfIWorkManagementBaseObject items typed as object.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return IWorkManagementObjectEnumerator.CreateInstance(ManagementObjectCollection.GetEnumerator());
        }
        #endregion

    }

    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class IWorkManagementObjectSearcher : IfIWorkManagementObjectSearcher
    {
        /// <summary>
        /// Create Instance of interface
        /// </summary>
        public static Func<System.Management.ManagementObjectSearcher, IfIWorkManagementObjectSearcher> CreateInstance { get; set; } = (o) => o == null ? null : new IWorkManagementObjectSearcher(o);

        private System.Management.ManagementObjectSearcher ManagementObjectSearcher { get; set; }
        public IWorkManagementObjectSearcher(System.Management.ManagementObjectSearcher o)
        {
            ManagementObjectSearcher = o;
        }
        #region Properties
        public System.Management.ManagementObjectSearcher Object
        {
            get => ManagementObjectSearcher;
        }

        #endregion

        #region IfIWorkManagementObjectSearcher

        /// <summary>
        /// Runs the query through the wrapped searcher and wraps the resulting collection; a null
        /// collection comes back as null.
        /// </summary>
        public IfIWorkManagementObjectCollection Get()
        {
            return IWorkManagementObjectCollection.CreateInstance(ManagementObjectSearcher.Get());
        }

        #endregion
    }

    /// <summary>
    /// default(Assembly) is null, so CreateInstance maps a null assembly to null.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class IWorkAssembly : IfIWorkAssembly
    {
        /// <summary>
        /// Create Instance of interface
        /// </summary>
        public static Func<System.Reflection.Assembly, IfIWorkAssembly> CreateInstance { get; set; } =
            (a) => a == default(System.Reflection.Assembly) ? null : new IWorkAssembly(a);

        /// <summary>
        /// GetExecutingAssembly is evaluated inside this lambda, so it returns the assembly that
        /// contains this code.
        /// </summary>
        public static Func<IfIWorkAssembly> GetExecutingAssembly { get; set; } = () => CreateInstance(System.Reflection.Assembly.GetExecutingAssembly());

        private System.Reflection.Assembly Assembly { get; set; }
        public IWorkAssembly(System.Reflection.Assembly o)
        {
            Assembly = o;
        }
        #region Properties
        public System.Reflection.Assembly Object
        {
            get => Assembly;
        }

        public string Location => Assembly.Location;
        #endregion

    }

    /// <summary>
    /// Only static members are used; the protected constructor allows derived classes but stops
    /// direct instances.
    /// </summary>
    public class Logger
    {
        protected Logger()
        {
        }

        #region Constants

        // ADFS log
        private const string LOG_ADFS_FILE_NAME = "ADFS.log";
        private const string LOG_ARCHIVED_FILE_NAME = "log_archived";
        private const string LOG_ADFS = "ADFS";
        private const string LOG_DEBUG = "adfs_debug";

        /// <summary>
        /// Empty until EnsureLogFolder first resolves it; after that it holds the full path ending
        /// in the ADFS subfolder.
        /// </summary>
        protected static string LogFolder = string.Empty;
        /// <summary>
        /// Tri-state cache of the registry switch: -1 means not read yet, 0 means off, any other
        /// value means on.
        /// </summary>
        protected static int DebugEnabled = -1;

        #endregion

        /**
         * @method:    LogMessage
         * @brief
         * @param      string msg
         */
        public static void LogMessage(string msg)
        {
            // Any failure while writing is sent to Trace and never reaches the caller.
            try
            {
                // Checked on every call, so no file is written while running inside a vstest
                // process.
                if (IgnoreLogging) return;
                DateTime now = IWorkDateTime.Now();

                // Each field is zero-padded, e.g. 9:05:07 and 3 ms becomes "09:05:07.003", so
                // lines sort as text in time order.
                string formattedMsg = $"[{now.Year:D4}-{now.Month:D2}-{now.Day:D2} {now.Hour:D2}:{now.Minute:D2}:{now.Second:D2}.{now.Millisecond:D3}] {msg}\r\n";

                // Must come before the path is built, because LogFolder stays empty until this
                // resolves it.
                EnsureLogFolder();
                
                // Write it to a log file.
                string path = Path.Combine(LogFolder, $"{LOG_ADFS}{Version}.{Environment.UserName}.log");
                IWorkFile.AppendAllText(path, formattedMsg);
                // The same message is also written to the debug log, but only when debug logging
                // is enabled.
                Debug(msg);

                System.Diagnostics.Trace.Write(formattedMsg);

            }
            catch(Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message);
            }
        }

        private static string LogVersion = string.Empty;

        /// <summary>
        /// Version for suffixing ADFS log files
        /// </summary>
        private static string Version
        {
            get
            {
                // If the assembly file cannot be found, LogVersion stays empty and the lookup is
                // retried on the next access.
                if (LogVersion == string.Empty)
                {
                    LogVersion = string.Empty;
                    System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                    if (System.IO.File.Exists(myAssembly.Location))
                    {
                        System.Diagnostics.FileVersionInfo fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(myAssembly.Location);
                        LogVersion = "." + fvi.FileVersion;
                    }
                }

                return LogVersion;
            }
        }

        /// <summary>
        /// Queries the current process on every access; a name starting with "vstest" in any letter
        /// case turns logging off.
        /// </summary>
        private static bool IgnoreLogging => IWorkProcess.GetCurrentProcess().ProcessName.StartsWith("vstest", StringComparison.OrdinalIgnoreCase);

        public static void Debug(string msg)
        {
            try
            {
                if (IsDebugEnabled)
                {
                    // An unnamed thread is identified by its managed thread id instead.
                    string thread = System.Threading.Thread.CurrentThread.Name;
                    if (string.IsNullOrEmpty(thread))
                        thread = System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();

                    DateTime now = IWorkDateTime.Now();

                    string formattedMsg = $"[{now.Year:D4}-{now.Month:D2}-{now.Day:D2} {now.Hour:D2}:{now.Minute:D2}:{now.Second:D2}.{now.Millisecond:D3}] [DEBUG] [{thread}] {msg}\r\n";

                    EnsureLogFolder();

                    // Write it to a log file.
                    string path = Path.Combine(LogFolder, $"{now.Year:D4}{now.Month:D2}{now.Day:D2}_{Environment.UserName}_{LOG_DEBUG}.log");
                    IWorkFile.AppendAllText(path, formattedMsg);
                    System.Diagnostics.Trace.Write(formattedMsg);
                }
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }
        }

        /// <summary>
        /// Logs the exception's message followed by its stack trace on separate lines; a null
        /// exception throws inside the try and is swallowed.
        /// </summary>
        public static void Debug(Exception ex)
        {
            try
            {
                if (IsDebugEnabled)
                {
                    string thread = System.Threading.Thread.CurrentThread.Name;
                    if (string.IsNullOrEmpty(thread))
                        thread = System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();

                    StringBuilder exceptionMessage = new StringBuilder();
                    exceptionMessage.AppendLine(ex.Message);
                    exceptionMessage.AppendLine(ex.StackTrace);

                    DateTime now = IWorkDateTime.Now();

                    string formattedMsg = $"[{now.Year:D4}-{now.Month:D2}-{now.Day:D2} {now.Hour:D2}:{now.Minute:D2}:{now.Second:D2}.{now.Millisecond:D3}] [DEBUG] [{thread}] {exceptionMessage.ToString()}\r\n";

                    EnsureLogFolder();

                    // Write it to a log file.
                    string path = Path.Combine(LogFolder,
                                               $"{now.Year:D4}{now.Month:D2}{now.Day:D2}_{Environment.UserName}_{LOG_DEBUG}.log");
                    IWorkFile.AppendAllText(path, formattedMsg);
                    System.Diagnostics.Trace.Write(formattedMsg);
                }
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }
        }

        /// <summary>
        /// The DotNetBrowser view's own log, in the ADFS log folder.
        /// </summary>
        public static string DotNetBrowserLogFile
        {
            // The folder is ensured first so the caller can create the file there straight away.
            get
            {
                EnsureLogFolder();
                return Path.Combine(LogFolder, "DotNetBrowser.log");
            }
        }

        public static bool IsDebugEnabled
        {
            get
            {
                if (IgnoreLogging) return false;
                if (DebugEnabled == -1)
                {
                    // Set to 0 before the lookup, so a missing key, a missing value or a failed
                    // read all leave debug logging off for the rest of the process.
                    DebugEnabled = 0;
                    using (IfIWorkRegistryKey regKey = IWorkRegistry.CurrentUser().OpenSubKey(@"Software\daldaTia\Work\10.0\ADFS", false))
                    {
                        if (regKey != null)
                            DebugEnabled = (int)regKey.GetValue("DebugLog", 0);
                    }
                }

                return DebugEnabled != 0;
            }
        }

        /**
         * @method:    EnsureLogFolder
         * @brief      Ensure the log folder exists, if not create it.
         */
        protected static void EnsureLogFolder()
        {
            try
            {
                string folder;

                // Returns early once a folder is known and still exists, so the resolution and the
                // size check below only run on the first call or after the folder disappears.
                if (!string.IsNullOrEmpty(LogFolder) && IWorkDirectory.Exists(LogFolder)) return;

                // Default base folder under local application data, used when no log4net file
                // appender supplies one.
                folder = $@"{Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)}\daldaTia\Work\Logs";

                try
                {
                    log4net.ILog logger = IWorkLogManager.GetLogger("Worklog");
                    // "is var" always matches, so each of these tests is only a null check; any
                    // failure while reading log4net config falls back to the default folder.
                    if (logger.Logger.Repository.GetAppenders() is var appenders && appenders != null)
                    {
                        if (appenders.OfType<log4net.Appender.RollingFileAppender>() is var fileAppenders && fileAppenders != null)
                        {
                            if (fileAppenders.FirstOrDefault() is var fileAppender && fileAppender != null)
                            {
                                // The first RollingFileAppender with a file set decides the base
                                // folder, so the ADFS logs sit beside the main log file.
                                if (!string.IsNullOrEmpty(fileAppender.File))
                                    folder = Path.GetDirectoryName(fileAppender.File);
                            }
                        }
                    }
                }
                // ReSharper disable once EmptyGeneralCatchClause
                catch
                {
                }

                LogFolder = Path.Combine(folder, LOG_ADFS);

                if (IWorkDirectory.Exists(LogFolder))
                {
                    String strLogFile = Path.Combine(LogFolder, $"{LOG_ADFS}{Version}.{Environment.UserName}.log");

                    IfIWorkFileInfo fInfo = IWorkFileInfo.CreateInstance(strLogFile);

                    if (fInfo.Exists)
                    {
                        // Archive the file if above 10 MB.
                        if (fInfo.Length > 10485760)
                        {
                            DateTime now = IWorkDateTime.Now();
                            // The archive name carries only the date and no extension, so it is
                            // unique per day.
                            string path = Path.Combine(LogFolder, $"{LOG_ARCHIVED_FILE_NAME}_{now.Year:D4}{now.Month:D2}{now.Day:D2}");
                            IWorkFile.Move(strLogFile, path);
                        }
                    }
                }
                else
                {
                    // Only runs when the folder was missing, so a freshly created folder never
                    // goes through the archive check.
                    IWorkDirectory.CreateDirectory(LogFolder);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
        }
    }
}
