using log4net;
using log4net.Repository;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace daldaTia.Utilities
{
    /// <summary>
    /// Severity is an indication of the importance of the message. 
    /// The Debug, Error, and Warn methods can log messages by default if a low logging threshold has been configured.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Relative to the local application data folder; a config found here takes precedence over
        /// every other location.
        /// </summary>
        private const string DOWNLOADED_CONFIGURATION_FOLDER = @"daldaTia\Work\Configs";
        private const string LOG_CONFIGURATION_FILE = "LogConfig.xml";
        private const string CUSTOM_PROPERTY_EXE_NAME = "ExeName";
        private const string CUSTOM_PROPERTY_PROC_ID = "ProcId";
        private const string CUSTOM_PROPERTY_PROC_FILE_VER = "ProcFileVer";

        private const string LOGGER_NAME_WORK = "Worklog";
        private const string LOGGER_NAME_CLOUD = "CloudWorklog";
        private const string CLOUD_LOG_PREFIX = "[Cloud]";

        private static ILog log;
        private static ILog cloudLog;
        private static bool _isDebugEnabled;
        private static bool _isErrorEnabled;
        private static bool _isFatalEnabled;
        private static bool _isWarnEnabled;
        private static bool _isInfoEnabled;

        // This is the object to control the log4net log indent.
        public sealed class Indentation
        {
            /// <summary>
            /// Keyed by managed thread id. Each stack holds the frame depths recorded by TraceEnter
            /// on that thread, and its count sets the indent. A key is removed rather than left
            /// with an empty stack, so Peek on a stored stack never sees an empty one.
            /// </summary>
            private Dictionary<int, Stack<int> > Cache { get; } = new Dictionary<int, Stack<int>>();
            private readonly object _cacheLock = new object ();

            /// <summary>
            /// Each open TraceEnter level adds this many spaces; two open levels give 6 spaces.
            /// </summary>
            private const int INDENT_WHITE_SPACES = 3;

            /// <summary>
            /// return thread id for current execution
            /// </summary>
            /// <returns></returns>
            private static int GetCallingThreadId()
            {
                return System.Threading.Thread.CurrentThread.ManagedThreadId;
            }

            /// <summary>
            /// We are using log trace into push() when a method is being called,
            /// assuming we will call pop() when we return from the method or method scope end.
            /// However, some methods may reconstruct after they are being called through push(),
            /// do not trace into the log trace (by calling pop()).
            /// That makes the Cache leak and will increase the memory footprint of the product.
            /// </summary>
            /// <param name="callerFrameCount"></param>
            public void Push(int callerFrameCount)
            {
                // Indentation is cosmetic, so any failure is swallowed and never reaches the
                // caller.
                try
                {
                    int callingThreadId = GetCallingThreadId();

                    lock (_cacheLock)
                    {
                        if (Cache.ContainsKey(callingThreadId))
                        {
                            var stack = Cache[callingThreadId];
                            // run Cache.Remove() while Cache[callingThreadId].Push() is considered normal.
                            // we have to check whether the item will be used again, if not, remove it
                            // keep indent it as we keep the thread id
                            if (stack.Peek() >= callerFrameCount)
                            {
                                Cache.Remove(callingThreadId);
                            }
                            else
                            {
                                stack.Push(callerFrameCount);
                            }
                        }
                        else
                        {
                            // This is the first open level on the thread.
                            Cache.Add(callingThreadId, new Stack<int>(new[] { callerFrameCount }));
                        }
                    }
                }
                    #region Exception Handling
                catch
                {
                    //IGNORE
                }
                #endregion
            }
			
            /// <summary>
            /// When we push a log trace, we have to remove it at the path to end, that's pop().
            /// We will check if there is a log trace in the current path, remove it, 
            /// or if the stack frame is empty, we have to remove it (the Cache leaks).
            /// We will record the thread FrameCount when pusing to the Cache, until we have to log. 
            /// Thus we will recover the indentation correctly.
            /// </summary>
            /// <param name="callerFrameCount"></param>
            public void Pop(int callerFrameCount)
            {
                try
                {
                    int callingThreadId = GetCallingThreadId();

                    lock (_cacheLock)
                    {
                        if (Cache.ContainsKey(callingThreadId))
                        {
                            Stack<int> stack = Cache[callingThreadId];

                            // only valid if the top of the cache stack meets the caller
                            if (stack.Peek() != callerFrameCount)
                            {
                                // We found a use case that seems quite normal:
                                // 1. we need to show a helpDeskReport dialog, ShowDialog();
                                // 2. then, the Cache had an added FrameCount added by Push(). (Push);
                                // 3. but, as we see, the Cache will not have the FrameCount to take off,
                                //    because it is using ShowDialog() modal, the function view it won't return. (unable to Pop());
                                // 4. once we click on the exit button to exit the program, ProCmdApp.Release() will kick in and 
                                //    run ShutDown logics, in that logic, we will call Log.Debug() or Log.Info() to log the ShutDown
                                //    process, using the incorrect (wrong) FrameCount from the Cache.

                                // Based on item 4, we need to resolve this issue by clearing the Cache,
                                // as we are not able to timely know the item in the cache is still in use,
                                // also, there are tight of Push() function usages.
                                Cache.Remove(callingThreadId);
                            }
                            else if (stack.Count == 1)
                            {
                                // The key is removed instead of popping to an empty stack, so the
                                // dictionary does not keep one entry per thread that ever traced.
                                Cache.Remove(callingThreadId);
                            }
                            else
                            {
                                stack.Pop();
                            }
                        }
                    }
                }
                    #region Exception Handling
                catch
                {
                    //IGNORE
                }
                #endregion
            }

            /// <summary>
            /// get string of indent spaces for current execution
            /// </summary>
            public string Indent
            {
                get
                {
                    string sIndent = string.Empty;
                    try
                    {
                        int callingThreadId = GetCallingThreadId();

                        lock (_cacheLock)
                        {
                            if (Cache.ContainsKey(callingThreadId))
                            {
                                // One open level gives 3 spaces and a thread with no entry gives
                                // an empty string.
                                sIndent = new string(' ', Cache[callingThreadId].Count * INDENT_WHITE_SPACES);
                            }
                        }
                    }
                    #region Exception Handling
                    catch
                    {
                        //IGNORE
                    }
                    #endregion

                    return sIndent;
                }
            }
        }

        private static Indentation LogIndentation { get; set; }

        /// <summary>
        /// Entry-module tags a caller puts in the place of callerStackFramePlus; like LogCategory,
        /// a tag adds no frame.
        /// </summary>
        public static class Entm
        {
            public const int AddIn = 0;
        }

        /// <summary>
        /// Indicates if a DEBUG log message will be logged
        /// </summary>
        public static bool IsDebugEnabled
        {
            get { return _isDebugEnabled; }
        }

        /// <summary>
        /// Indicates if an ERROR log message will be logged
        /// </summary>
        public static bool IsErrorEnabled
        {
            get { return _isErrorEnabled; }
        }

        /// <summary>
        /// Indicates if a FATAL log message will be logged
        /// </summary>
        public static bool IsFatalEnabled
        {
            get { return _isFatalEnabled; }
        }

        /// <summary>
        /// Indicates if a WARN log message will be logged
        /// </summary>
        public static bool IsWarnEnabled
        {
            get { return _isWarnEnabled; }
        }

        /// <summary>
        /// Indicates if an INFO log message will be logged
        /// </summary>
        public static bool IsInfoEnabled
        {
            get { return _isInfoEnabled; }
        }

        /// <summary>
        /// Static constructor that initializes the internal logger object
        /// </summary>
        static Log()
        {
            // There is an empty execute method, just to trigger its static constructor
            // Otherwise, the http/https handlers would not be activated after Log class has been initialized
            // This includes web view
            WCustomBinding.Execute();

            // Assign exe name
            string exeName = string.Empty;
            string procId = string.Empty;
            string procFilever = string.Empty;

            string cfgFileName = string.Empty;
            string fileVer = string.Empty;

            // Each value falls back to an empty string if the process or assembly information
            // cannot be read. Logging must still start in that case.
            try
            {
                using (Process procObj = Process.GetCurrentProcess())
                {
                    if (procObj != null)
                    {
                        exeName = procObj.ProcessName;
                        procId = procObj.Id.ToString();
                        try
                        {
                            procFilever = procObj.MainModule?.FileVersionInfo?.FileVersion;
                        }
                        catch { }
                    }
                }

                // Get the current dll version
                var assemblyObj = System.Reflection.Assembly.GetExecutingAssembly();

                try
                {
                    fileVer = "." + assemblyObj.GetFileVersion();
                }
                catch { }

                // This is the lowest-priority choice, the config beside the executing assembly.
                // The two checks below can replace it.
                cfgFileName = Path.Combine(assemblyObj.GetDirectoryName(), LOG_CONFIGURATION_FILE);
            }
            catch { }

            // These global properties are set before the configuration is loaded, so the first
            // entries already carry them in patterns that reference them.
            log4net.GlobalContext.Properties[CUSTOM_PROPERTY_EXE_NAME] = exeName + fileVer;
            log4net.GlobalContext.Properties[CUSTOM_PROPERTY_PROC_ID] = procId;
            log4net.GlobalContext.Properties[CUSTOM_PROPERTY_PROC_FILE_VER] = procFilever;

            // Get the Log Config file.
            string localLogConfigFileName = Path.Combine(
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), DOWNLOADED_CONFIGURATION_FOLDER),
                LOG_CONFIGURATION_FILE);

            // The order is the downloaded config, then the config in
            // SysWorkFolder.ConfigureFolder, then the one beside the assembly.
            if (File.Exists(localLogConfigFileName))
            {
                cfgFileName = localLogConfigFileName;
            }
            else
            {
                string compPolicyLogConfigFileName = Path.Combine(SysWorkFolder.ConfigureFolder, LOG_CONFIGURATION_FILE);
                if (File.Exists(compPolicyLogConfigFileName))
                {
                    cfgFileName = compPolicyLogConfigFileName;
                }
            }


			// Reads the Log configuration file, read the first time, then rest on the changes
            log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo(cfgFileName));

            // Clean up log files related to current process first (because we can't have duplicate file names)
            LogFileManager.CleanupOldLogFiles();

            // Once we clean up the log files, we can create and add our first entry in the log file.
            log = LogManager.GetLogger(LOGGER_NAME_WORK);

            // LogManager.Exists returns null when the config defines no cloud logger. In that case
            // a null cloudLog routes every CloudTrace to a warning in the work log.
            try
            {
                cloudLog = LogManager.Exists(LOGGER_NAME_CLOUD);
            }
            catch
            {
                cloudLog = null;
            }

            Startup.WriteMarkFileForSxsCleanup();

            // Initialize log indentation handler
            LogIndentation = new Indentation();

            // Set attributes
            setAttributes();

            // Add event listener
            addEventListener();
        }

        /// <summary>
        /// Change log target (in test project case)
        /// </summary>
        /// <param name="logger"></param>
        public static void setLogger(ILog logger)
        {
            // Replacing the logger also refreshes the cached level flags and re-subscribes to the
            // new repository's change event.
            log = logger;
            // Set attributes
            setAttributes();
            // Add event listener
            addEventListener();
        }

        public static void setCloudLogger(ILog logger)
        {
            cloudLog = logger;
        }

        /// <summary>
        /// Adds an event listener to watch for log config changes
        /// </summary>
        private static void addEventListener()
        {
            ILoggerRepository repository = log.Logger.Repository;

            // The handler is removed before it is added, so repeated calls to setLogger leave
            // exactly one subscription.
            repository.ConfigurationChanged -=
                new log4net.Repository.LoggerRepositoryConfigurationChangedEventHandler(OnConfigurationChanged);

            repository.ConfigurationChanged +=
                new log4net.Repository.LoggerRepositoryConfigurationChangedEventHandler(OnConfigurationChanged);
        }

        /// <summary>
        /// Event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void OnConfigurationChanged(object sender, EventArgs e)
        {
            // The level flags are cached, so without this refresh a config reload that changes
            // thresholds would not take effect on the Is*Enabled checks.
            Log.log.Info("Logging Configuration was changed");
            setAttributes();
        }

        /// <summary>
        /// Applies log attributes
        /// </summary>
        private static void setAttributes()
        {
            _isDebugEnabled = log.IsDebugEnabled;
            _isErrorEnabled = log.IsErrorEnabled;
            _isFatalEnabled = log.IsFatalEnabled;
            _isWarnEnabled = log.IsWarnEnabled;
            _isInfoEnabled = log.IsInfoEnabled;
        }

        /// <summary>
        /// Logs a debug message.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="callerStackFramePlus"></param>
        /// <returns></returns>
        public static void Debug(string message, int callerStackFramePlus = 0)
        {
            // When debug is off, nothing is evaluated, including the stack walk, which is
            // comparatively costly.
            if (IsDebugEnabled)
            {
                int frameCount;
                string caller = GetCallerName(callerStackFramePlus, out frameCount);

                DebugLog(LogIndentation.Indent + "> " + caller + " : " + message);
            }
        }

        /// <summary>
        /// Logs a debug message.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="callerStackFramePlus"></param>
        public static void Debug(object obj, int callerStackFramePlus = 0)
        {
            if (IsDebugEnabled && obj != null)
            {
                int frameCount;
                string caller = GetCallerName(callerStackFramePlus, out frameCount);

                DebugLog($"{LogIndentation.Indent}> {caller} : {obj}");
            }
        }

        /// <summary>
        /// Logs a debug message and exception details.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        /// <param name="callerStackFramePlus"></param>
        public static void Debug(string message, Exception exception, int callerStackFramePlus = 0)
        {
            if (IsDebugEnabled)
            {
                int frameCount;
                string caller = GetCallerName(callerStackFramePlus, out frameCount);

                DebugLog(LogIndentation.Indent + "> " + caller + " : " + message, exception);
            }
        }

        /// <summary>
        /// Logs a debug message.
        /// And log the full stack.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="callerStackFramePlus"></param>
        public static void DebugFullStack(string message, int callerStackFramePlus = 0)
        {
            if (IsDebugEnabled)
            {
                string stack;
                string caller = GetCallerNameAndStack(callerStackFramePlus, out stack);

                DebugLog(LogIndentation.Indent + "> " + caller + " : " + message + ", stack frame: " + stack);
            }
        }

        /// <summary>
        /// Logs a trace "enter" message of the caller, at the given level.
        /// </summary>
        public static void TraceEnter(LogLevel level)
        {
            TraceEnter(1);
        }

        /// <summary>
        /// Logs a trace "enter" message to Debug log.
        /// </summary>
        /// <param name="callerStackFramePlus"></param>
        public static void TraceEnter(int callerStackFramePlus = 0)
        {
            if (IsDebugEnabled)
            {
                int frameCount;
                string caller = GetCallerName(callerStackFramePlus, out frameCount);

                DebugLog(LogIndentation.Indent + "Enter -> " + caller);
                // The depth is recorded after logging, so the Enter line uses the outer indent and
                // the lines that follow are indented one level deeper.
                LogIndentation.Push(frameCount);
            }
        }

        /// <summary>
        /// Logs a trace "enter" message to Debug log.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="callerStackFramePlus"></param>
        public static void TraceEnter(string message, int callerStackFramePlus = 0)
        {
            if (IsDebugEnabled)
            {
                int frameCount;
                string caller = GetCallerName(callerStackFramePlus, out frameCount);

                DebugLog(LogIndentation.Indent + "Enter -> " + caller + " : " + message);
                LogIndentation.Push(frameCount);
            }
        }

        /// <summary>
        /// Logs a trace "exit" message to Debug log.
        /// </summary>
        /// <param name="callerStackFramePlus"></param>
        public static void TraceExit(int callerStackFramePlus = 0)
        {
            if (IsDebugEnabled)
            {
                int frameCount;
                string caller = GetCallerName(callerStackFramePlus, out frameCount);

                // The pop happens before the indent is read, so the Exit line lines up with its
                // matching Enter line. TraceEnter logs first and then pushes for the same reason.
                LogIndentation.Pop(frameCount);
                DebugLog(LogIndentation.Indent + "Exit <- " + caller);
            }
        }

        /// <summary>
        /// Logs a trace "exit" message to Debug log. 
        /// </summary>
        /// <param name="message"></param>
        /// <param name="callerStackFramePlus"></param>
        public static void TraceExit(string message, int callerStackFramePlus = 0)
        {
            if (IsDebugEnabled)
            {
                int frameCount;
                string caller = GetCallerName(callerStackFramePlus, out frameCount);

                LogIndentation.Pop(frameCount);
                DebugLog(LogIndentation.Indent + "Exit <- " + caller + " : " + message);
            }
        }

        /// <summary>
        /// Logs a debug message
        /// </summary>
        /// <param name="message"></param>
        private static void DebugLog(String message)
        {
            log.Debug(message);
        }

        /// <summary>
        /// Logs a debug message and exception details.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="ex"></param>
        private static void DebugLog(String message, Exception ex)
        {
            log.Debug(message, ex);
        }

        /// <summary>
        /// Get caller information
        /// </summary>
        /// <param name="callerStackFramePlus"></param>
        /// <returns></returns>
        private static string GetCallerName(int callerStackFramePlus, out int frameCount)
        {
            string caller = "Unknown caller";
            frameCount = 0;

            try
            {
                // The true argument captures file and line information for each frame.
                StackTrace trace = new StackTrace(true);
                var frames = trace.GetFrames();
                // This is the depth of the Log method itself. TraceEnter and TraceExit called from
                // the same method therefore produce equal values, and Push and Pop rely on that to
                // match.
                frameCount = trace.FrameCount - 1;

                // Frame 0 is this method, frame 1 is the public Log method, and frame 2 is its
                // caller. callerStackFramePlus skips additional wrapper frames. If the stack is
                // too shallow, the result is "Unknown caller".
                if (trace.FrameCount > 2 + callerStackFramePlus)
                {
                    StackFrame frame = frames[2 + callerStackFramePlus];
                    caller = frame.GetMethod().DeclaringType?.Name + '.' + frame.GetMethod().Name;
                }
            }
            #region Exception Handling
            catch
            {
                // ignore
            }
            #endregion

            return caller;
        }

        private static string GetCallerNameAndStack(int callerStackFramePlus, out string pathStackFrame)
        {
            pathStackFrame = string.Empty; // string.Empty
            string caller = "Unknown caller";

            try
            {
                StackTrace trace = new StackTrace(true);
                var frames = trace.GetFrames();

                if (trace.FrameCount > 2 + callerStackFramePlus)
                {
                    StackFrame frame = frames[2 + callerStackFramePlus];
                    caller = frame.GetMethod().DeclaringType?.Name + '.' + frame.GetMethod().Name;

                    StringBuilder stackList = new StringBuilder();

                    // The output starts one frame above the reported caller and runs outward to
                    // the thread's entry point, with each frame written as "/Type.Method".
                    for (int i = 3 + callerStackFramePlus; i < trace.FrameCount; ++i)
                    {
                        var methodInfo = frames[i].GetMethod();

                        stackList.Append('/').Append(methodInfo.DeclaringType?.Name).Append('.').Append(methodInfo.Name);
                    }

                    pathStackFrame = stackList.ToString();
                }
            }
            #region Exception Handling
            catch
            {
                // ignore
            }
            #endregion

            return caller;
        }


        /// <summary>
        /// Logs a user defined error log with message.
        /// Use this to log unexpected error and use Exception to log expected error
        /// </summary>
        /// <param name="message"></param>
        public static void Error(string message)
        {
            string output = string.Empty;
            // The message is always passed to log4net, which applies its own threshold. The indent
            // lock is taken only when the level is enabled.
            if (_isErrorEnabled)
                output = LogIndentation.Indent;

            log.Error(output + message);
        }

        /// <summary>
        /// Logs an exception and user defined error information.
        /// Use this to log an expected exception and log unexpected error in Error(message)
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public static void Error(string message, Exception exception)
        {
            string output = string.Empty;
            if (_isErrorEnabled)
                output = LogIndentation.Indent;

            log.Error(output + message, exception);
        }

        /// <summary>
        /// Logs a fatal message.
        /// </summary>
        /// <param name="message"></param>
        public static void Fatal(string message)
        {
            string output = string.Empty;
            if (_isFatalEnabled)
                output = LogIndentation.Indent;

            log.Fatal(output + message);
        }

        /// <summary>
        /// Logs a fatal message and exception details.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public static void Fatal(string message, Exception exception)
        {
            string output = string.Empty;
            if (_isFatalEnabled)
                output = LogIndentation.Indent;

            log.Fatal(output + message, exception);
        }

        /// <summary>
        /// Logs a info message.
        /// </summary>
        /// <param name="message"></param>
        public static void Info(string message)
        {
            string output = string.Empty;
            if (_isInfoEnabled)
                output = LogIndentation.Indent;

            log.Info(output + message);
        }

        /// <summary>
        /// Logs a "Info" trace message and exception details
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public static void Info(string message, Exception exception)
        {
            string output = string.Empty;
            if (_isInfoEnabled)
                output = LogIndentation.Indent;

            log.Info(output + message, exception);
        }

        /// <summary>
        /// Logs a warning message.
        /// </summary>
        /// <param name="message"></param>
        public static void Warn(string message)
        {
            string output = string.Empty;
            if (_isWarnEnabled)
                output = LogIndentation.Indent;

            log.Warn(output + message);
        }

        /// <summary>
        /// Logs a warning message and exception details.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public static void Warn(string message, Exception exception)
        {
            string output = string.Empty;
            if (_isWarnEnabled)
                output = LogIndentation.Indent;

            log.Warn(output + message, exception);
        }

        /// <summary>
        /// Shuts down the Log engine.
        /// </summary>
        public static void Shutdown()
        {
            #region Exception Handling
            try
            {
                LogManager.Shutdown();
            }
            catch
            {
                // ignore
            }
            #endregion
        }

        /// <summary>
        /// Publish Exception
        /// </summary>
        /// <param name="logType"></param> Use the ExceptionType defined in ExceptionAttributes.cs inside API Core.
        /// <param name="exception"></param> 
        /// <param name="message"></param> Message to use if Exception is null.
        /// <param name="callerStackFramePlus"></param>
        public static void PublishException(ExceptionType logType, Exception exception, object message = null, int callerStackFramePlus = 0)
        {
            #region Exception Handling
            try
            {
                // Entries published through this method are serialized on the logger instance.
                lock (log)
                {
                    switch (logType)
                    {
                        case ExceptionType.Fatal:
                            Fatal(message?.ToString(), exception);
                            break;
                        case ExceptionType.Errors:
                            Error(message?.ToString(), exception);
                            break;
                        case ExceptionType.Warnings:
                            Warn(message?.ToString(), exception);
                            break;
                        case ExceptionType.Information:
                            Info(message?.ToString(), exception);
                            break;
                        case ExceptionType.Debug:
                            // The extra frame added by PublishException must be skipped so that
                            // the real caller is reported. Other levels do not report a caller, so
                            // they need no adjustment.
                            Debug(message?.ToString(), exception, callerStackFramePlus + 1); // one more stack level caller needed
                            break;
                    }
                }
            }
            catch
            {
                // ignore
            }
            #endregion
        }

        /// <summary>
        /// Fatal, Error, Warn and Info go both to the cloud logger and to the work log, prefixed
        /// and tagged with the instance id. Any other level writes nothing when a cloud logger is
        /// set.
        /// </summary>
        internal static void CloudTrace(log4net.Core.Level level, string message)
        {
            if (cloudLog == null)
            {
                // Without a cloud logger, the entry is still kept in the work log as a warning,
                // whatever its level.
                log.Warn($"cloud logging is disabled - (original cloud trace) [{level}] {message}");
                return;
            }

            // Reading this may create and persist a new id in the registry on first use.
            string instanceId = CloudLog.CloudRoleInstance;

            if (level == log4net.Core.Level.Fatal)
            {
                cloudLog.Fatal(message);
                log.Fatal($"{CLOUD_LOG_PREFIX} [{instanceId}] {message}");
            }
            else if (level == log4net.Core.Level.Error)
            {
                cloudLog.Error(message);
                log.Error($"{CLOUD_LOG_PREFIX} [{instanceId}] {message}");
            }
            else if (level == log4net.Core.Level.Warn)
            {
                cloudLog.Warn(message);
                log.Warn($"{CLOUD_LOG_PREFIX} [{instanceId}] {message}");
            }
            else if (level == log4net.Core.Level.Info)
            {
                cloudLog.Info(message);
                log.Info($"{CLOUD_LOG_PREFIX} [{instanceId}] {message}");
            }
        }

        internal static void CloudTrace(log4net.Core.Level level, string message, Exception exception)
        {
            if (cloudLog == null)
            {
                log.Warn($"{CLOUD_LOG_PREFIX} cloud logging is disabled - (original cloud trace) [{level}] {message}", exception);
                return;
            }

            string instanceId = CloudLog.CloudRoleInstance;

            if (level == log4net.Core.Level.Fatal)
            {
                cloudLog.Fatal(message, exception);
                log.Fatal($"{CLOUD_LOG_PREFIX} [{instanceId}] {message}", exception);
            }
            else if (level == log4net.Core.Level.Error)
            {
                cloudLog.Error(message, exception);
                log.Error($"{CLOUD_LOG_PREFIX} [{instanceId}] {message}", exception);
            }
            else if (level == log4net.Core.Level.Warn)
            {
                cloudLog.Warn(message, exception);
                log.Warn($"{CLOUD_LOG_PREFIX} [{instanceId}] {message}", exception);
            }
            else if (level == log4net.Core.Level.Info)
            {
                cloudLog.Info(message, exception);
                log.Info($"{CLOUD_LOG_PREFIX} [{instanceId}] {message}", exception);
            }
        }
    }
}
