using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;

namespace daldaTiaStayExecCommon
{
    /// <summary>
    /// The log of the update programs: one line per message, appended to Logs\&lt;process&gt;.log
    /// in the machine-wide data folder, and echoed to the trace listeners.
    /// </summary>
    public static class Log
    {
        private static readonly object lockObject = new object();

        public static string LogFileFullPath
        {
            get
            {
                return Path.Combine(MarkAccess.DataFolder, "Logs", Process.GetCurrentProcess().ProcessName + ".log");
            }
        }

        public static void Debug(string message) { Write("DEBUG", message); }
        public static void Info(string message) { Write("INFO", message); }
        public static void Warn(string message) { Write("WARN", message); }
        public static void Error(string message) { Write("ERROR", message); }
        public static void Fatal(string message) { Write("FATAL", message); }

        public static void TraceEnter([CallerMemberName] string method = "") { Write("DEBUG", "Enter " + method); }
        public static void TraceExit(string result = null, [CallerMemberName] string method = "")
        {
            Write("DEBUG", "Exit " + method + (string.IsNullOrEmpty(result) ? string.Empty : ": " + result));
        }

        /// <summary>
        /// Logs an exception with where it was caught, at the level its type names.
        /// </summary>
        public static void PublishException(ExceptionType type, Exception exception, string where)
        {
            Write(type.ToString().ToUpperInvariant(), string.Format(CultureInfo.InvariantCulture, "{0}: {1}", where, exception));
        }

        private static void Write(string level, string message)
        {
            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}", DateTime.Now, level, message);
            Trace.WriteLine(line);
            try
            {
                lock (lockObject)
                {
                    string path = LogFileFullPath;
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.AppendAllText(path, line + Environment.NewLine);
                }
            }
            catch (Exception e)
            {
                // A log that cannot be written must never stop the caller.
                Trace.WriteLine("Log not written: " + e.Message);
            }
        }
    }
}
