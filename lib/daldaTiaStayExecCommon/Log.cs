using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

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
