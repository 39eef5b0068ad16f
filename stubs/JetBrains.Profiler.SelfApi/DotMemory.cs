// Plain stand-in for the dotMemory self-profiling API (not served): no profiler is downloaded or
// attached; a snapshot is a text file of the process's memory counters in the configured folder.
using System;
using System.Diagnostics;
using System.IO;

namespace JetBrains.Profiler.SelfApi
{
    public static class DotMemory
    {
        public sealed class Config
        {
            internal string Folder { get; private set; }

            public Config SaveToDir(string dir)
            {
                Folder = dir;
                return this;
            }
        }

        /// <summary>
        /// The real API downloads the profiler into the folder; the stand-in only makes the folder.
        /// </summary>
        public static void EnsurePrerequisite(string downloadTo = null)
        {
            if (!string.IsNullOrEmpty(downloadTo))
                Directory.CreateDirectory(downloadTo);
        }

        /// <summary>
        /// Writes one snapshot and returns its path.
        /// </summary>
        public static string GetSnapshotOnce(Config config)
        {
            string folder = config?.Folder ?? Path.GetTempPath();
            Directory.CreateDirectory(folder);
            var process = Process.GetCurrentProcess();
            string file = Path.Combine(folder, $"{process.ProcessName}_{DateTime.Now:yyyyMMdd_HHmmss}.snapshot.txt");
            File.WriteAllText(file,
                $"time={DateTime.Now:o}{Environment.NewLine}" +
                $"managed_bytes={GC.GetTotalMemory(false)}{Environment.NewLine}" +
                $"working_set={process.WorkingSet64}{Environment.NewLine}" +
                $"private_bytes={process.PrivateMemorySize64}{Environment.NewLine}" +
                $"gen0={GC.CollectionCount(0)} gen1={GC.CollectionCount(1)} gen2={GC.CollectionCount(2)}{Environment.NewLine}");
            return file;
        }
    }
}
