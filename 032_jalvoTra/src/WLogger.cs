using System;
using System.IO;

namespace jalvoTra
{
    /// <summary>
    /// The repair/cleanup tools' log: lines appended to LogFile (by default Logs/&lt;program&gt;.log
    /// in the work temp folder). The file is opened for each line, so a child tool can log into
    /// the same file.
    /// </summary>
    public static class WLogger
    {
        private static readonly object _lock = new object();
        private static string _logFile;

        public static string LogFile
        {
            get
            {
                return _logFile ?? (_logFile = Path.Combine(WConfigure.GetWorkTempPath(), WConstants.DirectoryName.W_LOGGING_ROOT,
                    AppDomain.CurrentDomain.FriendlyName.Replace(".exe", string.Empty) + ".log"));
            }
            set { _logFile = value; }
        }

        public static void Debug(string message) => Write("DEBUG", message);

        public static void Info(string message) => Write("INFO", message);

        public static void Error(string message) => Write("ERROR", message);

        public static void Error(Exception e) => Write("ERROR", e?.ToString());

        private static void Write(string level, string message)
        {
            try
            {
                lock (_lock)
                {
                    var folder = Path.GetDirectoryName(LogFile);
                    if (!string.IsNullOrEmpty(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }

                    File.AppendAllText(LogFile, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{Environment.NewLine}");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("WLogger: " + e.Message);
            }
        }
    }
}
