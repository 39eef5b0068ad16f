using System;
using System.IO;
using System.Linq;
using daldaTia.Utilities;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;
using Xunit;

namespace Tests.P015
{
    [Collection("P015 log")]
    public class LogTests
    {
        private static RollingFileAppender Appender()
        {
            Log.Info("log started");
            return LogManager.GetRepository().GetAppenders().OfType<RollingFileAppender>().Single();
        }

        private static string ReadLog(RollingFileAppender appender)
        {
            using (var stream = new FileStream(appender.File, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        [Fact]
        public void LogWritesThroughLog4NetToTheConfiguredFile()
        {
            RollingFileAppender appender = Appender();
            Assert.StartsWith(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "daldaTia", "Work", "Logs"), appender.File);

            string id = Guid.NewGuid().ToString("N");
            Log.Info("info " + id);
            Log.PublishException(ExceptionType.Errors, new InvalidOperationException("boom " + id), "failed " + id);
            Log.Debug("debug " + id); // below the configured INFO level

            string text = ReadLog(appender);
            Assert.Contains("INFO  info " + id, text);
            Assert.Contains("ERROR failed " + id, text);
            Assert.Contains("boom " + id, text);
            Assert.DoesNotContain("debug " + id, text);
        }

        [Fact]
        public void TraceLinesAreIndentedOncALevelChangeIsPickedUp()
        {
            RollingFileAppender appender = Appender();
            var repository = (Hierarchy)LogManager.GetRepository();
            Logger logger = (Logger)repository.GetLogger("Worklog");
            Level before = logger.Level;
            try
            {
                logger.Level = Level.Debug;
                repository.RaiseConfigurationChanged(EventArgs.Empty); // Log refreshes its level flags
                Assert.True(Log.IsDebugEnabled);

                string id = Guid.NewGuid().ToString("N");
                Outer(id);
                string[] lines = ReadLog(appender).Split('\n').Where(l => l.Contains(id)).ToArray();
                Assert.Equal(3, lines.Length);
                Assert.Contains("DEBUG Enter -> LogTests.Outer : " + id, lines[0]);
                Assert.Contains("DEBUG    > LogTests.Outer : inside " + id, lines[1]);
                Assert.Contains("DEBUG Exit <- LogTests.Outer : " + id, lines[2]);
            }
            finally
            {
                logger.Level = before;
                repository.RaiseConfigurationChanged(EventArgs.Empty);
            }
            Assert.False(Log.IsDebugEnabled);
        }

        private static void Outer(string id)
        {
            Log.TraceEnter(id);
            Log.Debug("inside " + id);
            Log.TraceExit(id);
        }

        [Fact]
        public void CleanupDeletesLogFilesOlderThanTheDaysKeptOnceADay()
        {
            RollingFileAppender appender = Appender();
            string folder = Path.Combine(Path.GetDirectoryName(appender.File), "P015-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string old = Path.Combine(folder, "old.log"), recent = Path.Combine(folder, "recent.log"), other = Path.Combine(folder, "old.txt");
            foreach (string f in new[] { old, recent, other })
                File.WriteAllText(f, "x");
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-(appender.MaxSizeRollBackups + 2)));
            File.SetLastWriteTime(other, DateTime.Now.AddDays(-(appender.MaxSizeRollBackups + 2)));
            try
            {
                RegistryHandler.SetStringValue(LogFileManager.REGISTRY_LOCATION, LogFileManager.LAST_TIME_DELETION_RAN, DateTime.Now.ToString());
                LogFileManager.CleanupOldLogFiles().Wait();
                Assert.True(File.Exists(old)); // ran today already: nothing deleted

                RegistryHandler.SetStringValue(LogFileManager.REGISTRY_LOCATION, LogFileManager.LAST_TIME_DELETION_RAN, DateTime.Now.AddDays(-3).ToString());
                LogFileManager.CleanupOldLogFiles().Wait();
                Assert.False(File.Exists(old));
                Assert.True(File.Exists(recent));
                Assert.True(File.Exists(other));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
