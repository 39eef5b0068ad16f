/*
 * Downloads one configuration file from a web service into a staging folder when the server's
 * modification time differs from the local copy's. The local copy's folder comes from a
 * per-file-name override dictionary, falling back to a default folder. A path check keeps the
 * target inside the staging folder.
 */
using System;
using System.IO;
using System.Collections.Generic;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    public class WSettingsFileDownloader : IWSettingsFileDownloader
    {
        private readonly IWConfigFileInfo configFileInfo;
        private readonly Dictionary<string, string> specificConfigurationFolderPaths;
        private readonly IiClientV2 webAPIService;
        private readonly string defaultConfigurationFolderPath;

        public WSettingsFileDownloader(IWConfigFileInfo _ConfigFileInfo, IiClientV2 _webAPIService, Dictionary<string, string> _specificConfigurationFolderPaths, string _defaultConfigurationFolderPath)
        {
            configFileInfo = _ConfigFileInfo;
            webAPIService = _webAPIService;
            defaultConfigurationFolderPath = _defaultConfigurationFolderPath;
            specificConfigurationFolderPaths = _specificConfigurationFolderPaths;
        }

        public static IWSettingsFileDownloader GetInstance(IWConfigFileInfo _ConfigFileInfo, IiClientV2 _webAPIService, Dictionary<string, string> _specificConfigurationFolderPaths, string _defaultConfigurationFolderPath)
        {
            return new WSettingsFileDownloader(_ConfigFileInfo, _webAPIService, _specificConfigurationFolderPaths, _defaultConfigurationFolderPath);
        }
      
        /// <summary>
        /// Downloads only when the two UTC timestamps differ. A missing local file reports a fixed
        /// placeholder time, so it always triggers a download. On success, the staged file gets the
        /// server's time; on a nonzero result, the partial file is deleted. The `errorMessage`
        /// filled by the service is not used.
        /// </summary>
        public void DownloadSettingFile(string stagingFolderPath)
        {
            string errorMessage = string.Empty;
            string fileName = GetConfigFileNameWithExtension();
            string configFullFileName = GetConfigurationFilePath();
            string saveAsFile = Path.Combine(stagingFolderPath, fileName);

            // Stops when the file name would resolve outside the staging folder. For example,
            // staging "C:\stage" with name "..\x.cfg" resolves to "C:\x.cfg" and is skipped.
            if (!IsInsideFolder(stagingFolderPath, saveAsFile))
            {
                return;
            }

            var timestampInLocal = File.GetLastWriteTimeUtc(configFullFileName);
            // Marks the server value as UTC so it compares with the UTC local time without a
            // time-zone shift.
            var timestampInServer = DateTime.SpecifyKind(configFileInfo.last_modified, DateTimeKind.Utc);

            // if the file in the server is different from the local, compare the timestamp
            if (timestampInServer != timestampInLocal)
            {
                int ret = webAPIService.GetSettingFile(configFileInfo.uri, saveAsFile, ref errorMessage);
                if (ret == 0)
                {
                    File.SetLastWriteTimeUtc(saveAsFile, timestampInServer);
                }
                else
                {
                    FileUtil.DeleteFile(saveAsFile);
                }
            }
        }

        /// <summary>
        /// Looks up overrides by the full file name with its extension, for example "app.xml". A
        /// null dictionary or a missing entry uses the default folder.
        /// </summary>
        private string GetConfigurationFilePath()
        {
            string path = defaultConfigurationFolderPath;
            string fileName = GetConfigFileNameWithExtension();
            if (specificConfigurationFolderPaths != null)
            {
                string specificPath;
                if (specificConfigurationFolderPaths.TryGetValue(fileName, out specificPath))
                {
                    path = specificPath;
                }
            }
            return Path.Combine(path, fileName);
        }

        /// <summary>
        /// Appends a separator to the base path so that "C:\stage2\a" does not count as inside
        /// "C:\stage". An empty folder means the current directory. The comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folderPath, string filePath)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folderPath) ? "." : folderPath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fileFull = Path.GetFullPath(filePath);
            return fileFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        protected string GetConfigFileNameWithExtension()
        {
            return configFileInfo.filename + "." + configFileInfo.extension;
        }

        public string ConfigurationFullName
        {
            get
            {
                return GetConfigurationFilePath();
            }
        }
    }
}
