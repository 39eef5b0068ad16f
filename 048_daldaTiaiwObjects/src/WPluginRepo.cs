using System;
using System.IO;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Where downloaded plug-ins live: the download folder of each server host (manifest and
    /// working folder), the user's plug-in cache and the machine-wide one (pre-downloaded by Work
    /// Tools), one folder per plug-in.
    /// </summary>
    public static class WPluginRepo
    {
        /// <summary>
        /// The file that marks the host folder of a plug-in package.
        /// </summary>
        public const string PluginsManifestFileName = "manifest.xml";

        private const string DownloadManifestFileName = "download.manifest";

        public static string GetDownloadRootFolder(string host)
        {
            return Path.Combine(SysWorkFolder.Root, "PluginDownloads", host ?? string.Empty);
        }

        public static string GetDownloadManifestFileName(string downloadRootFolder)
        {
            return Path.Combine(downloadRootFolder, DownloadManifestFileName);
        }

        public static string GetDownloadWorkingFolder(string downloadRootFolder)
        {
            return Path.Combine(downloadRootFolder, "Working");
        }

        public static string GetCacheRootFolder()
        {
            return Path.Combine(SysWorkFolder.Root, "Plugins");
        }

        public static string GetCommonCacheRootFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "daldaTia", "Work", "Plugins");
        }

        public static string GetCachedPluginFolder(string uniqueName, string cacheRootFolder)
        {
            return Path.Combine(cacheRootFolder, uniqueName);
        }
    }

    /// <summary>
    /// Marks a cached plug-in folder as complete, so a later download keeps it.
    /// </summary>
    public static class WPluginLock
    {
        private const string LockFileName = ".lock";

        public static void Lock(string pluginFolder)
        {
            File.WriteAllText(Path.Combine(pluginFolder, LockFileName), DateTime.UtcNow.ToString("o"));
        }

        /// <summary>
        /// True when the folder carries the mark Lock left.
        /// </summary>
        public static bool Unlock(string pluginFolder)
        {
            return File.Exists(Path.Combine(pluginFolder, LockFileName));
        }
    }
}
