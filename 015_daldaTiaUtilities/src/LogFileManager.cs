/*
 * Deletes old log4net log files in the background. It runs only when a registry timestamp is old
 * enough, and only if the first repository's first RollingFileAppender uses Date or Composite
 * rolling and has a positive MaxSizeRollBackups, read as a number of days. The deletion task walks
 * the log file's directory tree and removes files with the log file's extension whose last write
 * is older than that many whole days. It then records the run time in the registry. Every failure
 * is swallowed.
 */
namespace daldaTia.Utilities
{
    using log4net.Appender;
    using log4net.Repository;

    using System;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    public static class LogFileManager
    {
        public const string REGISTRY_LOCATION = @"Software\daldaTia\Work\10.0\Logs";
        public const string LAST_TIME_DELETION_RAN = "LastTimeDeletionRan";

        /// <summary>
        /// Returns the running deletion task, or an already completed task when nothing needs doing
        /// or anything throws, so callers can await it either way.
        /// </summary>
        public static System.Threading.Tasks.Task CleanupOldLogFiles()
        {
            try
            {
                if (NeedToRun())
                {
                    IAppender appender = GetAppender();
                    if (appender != null)
                    {
                        RollingFileAppender rollingAppender = appender as RollingFileAppender;
                        if (rollingAppender != null)
                        {
                            string directory = Path.GetDirectoryName(rollingAppender.File);
                            string filename = Path.GetFileName(rollingAppender.File);
                            // The extension comes from the active log file's name. Files in the
                            // tree with the same extension, compared case-insensitively, are
                            // candidates whatever their base name.
                            string extension = Path.GetExtension(filename);
                            int DaysToKeep = rollingAppender.MaxSizeRollBackups;
                            RollingFileAppender.RollingMode rollingStyle = rollingAppender.RollingStyle;

                            // MaxSizeRollBackups is where we are storing the value of # of days to keep the logFiles
                            if (DaysToKeep > 0)
                            {
                                if (RollingFileAppender.RollingMode.Composite == rollingStyle
                                    || RollingFileAppender.RollingMode.Date == rollingStyle)
                                {
                                    return Task.Factory.StartNew(() => DeleteLogFiles(directory, DaysToKeep, extension));
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            
            // Task.Delay(0) is an already completed task.
            return Task.Delay(0);
        }

        private static IAppender GetAppender() 
        {
            ILoggerRepository repository = null;
            ILoggerRepository[] repos = log4net.LogManager.GetAllRepositories();
            if (repos != null)
            {
                repository = repos.FirstOrDefault();
            }
            if (repository == null)
            {
                return null;
            }

            // The exact-type comparison skips subclasses of RollingFileAppender. Only the first
            // repository returned is searched.
            return repository.GetAppenders().Where(x => x.GetType() == typeof(RollingFileAppender)).FirstOrDefault();
        }

        private static void DeleteLogFiles(string directory, int DaysToKeep, string logExtension)
        {
            Log.TraceEnter();

            try
            {
                if (Directory.Exists(directory))
                {
                    // recurse folder first
                    foreach (string folder in Directory.GetDirectories(directory))
                    {
                        // Subfolders are cleaned before this folder's own files, at any depth.
                        DeleteLogFiles(folder, DaysToKeep, logExtension);
                    }

                    // check each file to see if it's a logfile and count the number of files we have
                    foreach (string file in Directory.GetFiles(directory))
                    {
                        // if it's one of our log files, check if we need to delete it

                        if (string.Compare(Path.GetExtension(file), logExtension, true) == 0
                            && IsOldLogFile(file, DaysToKeep))
                        {
                            Log.Debug("Deleting log file: " + file); // intentionally NOT appender-logged
                            TryFileDelete(file);
                        }
                    }  
                    
                    // Written once for each directory processed, subfolders included. If the
                    // directory is missing or listing throws, no timestamp is written, so the next
                    // call tries again.
                    LastTimeDeletionRan = DateTime.Now;
                }
            }
            catch { }

            Log.TraceExit();
        }

        private static bool IsOldLogFile(string file, int DaysToKeep)
        {
            bool result = false;
            if (File.Exists(file))
            {
                FileInfo info = new FileInfo(file);
                if (info != null)
                {
                    // For example, with DaysToKeep 7, a file last written 7 days 23 hours ago
                    // gives Days = 7, which is not greater than 7, so it is kept; at 8 days it is
                    // deleted.
                    result = info.LastWriteTime.IsOlderThan(DaysToKeep);
                }
            }

            return result;
        }

        private static void TryFileDelete(string file)
        {
            try
            {
                File.Delete(file);
            }
            catch 
            {
                Log.Debug("TryFileDelete failed: " + file); // intentionally NOT appender-logged
            }
        }

        #region Only run once a day

        private static bool NeedToRun()
        {
            // Whole elapsed days must exceed 1, so a run 1 day 20 hours after the last one is
            // skipped, while a run after 2 full days goes ahead.
            return LastTimeDeletionRan.IsOlderThan(1);
        }

        private static DateTime LastTimeDeletionRan
        {
            get
            {
                DateTime lastCheckTimeLocal;
                // Round-trips through culture-dependent ToString and TryParse. A missing or
                // unparseable value becomes DateTime.MinValue, which always counts as old, so the
                // first call runs.
                if (!DateTime.TryParse(RegistryHandler.GetStringValue(LogFileManager.REGISTRY_LOCATION, LAST_TIME_DELETION_RAN, string.Empty), out lastCheckTimeLocal))
                {
                    lastCheckTimeLocal = DateTime.MinValue;
                }

                return lastCheckTimeLocal;
            }
            set
            {
                RegistryHandler.SetStringValue(LogFileManager.REGISTRY_LOCATION, LAST_TIME_DELETION_RAN, value.ToString());
            }
        }

        private static bool IsOlderThan(this DateTime currentDate, int Days)
        {
            // TimeSpan.Days is truncated whole days, so 2 days 23 hours counts as 2.
            return (DateTime.Now - currentDate).Days > Days;
        }

        #endregion Only run once a day
    }
}
