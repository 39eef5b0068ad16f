namespace daldaTia.iwObjects
{
    using Microsoft.Win32;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;

    /// <summary>
    /// This class represents a repository for configuration files. It handles
    /// determining where these config files exist, as well as where
    /// they should be downloaded to (a staging path, for example).
    /// </summary>
    /// <remarks>
    /// Repositories exist because the manner of storing and retrieving, as well 
    /// as the granularity of retrieval differentiates repositories 
    /// (e.g., retrieving info from the registry versus a network site and 
    /// retrieving across an entire user group base, or an individual user).
    /// </remarks>
    internal abstract class WConfigRepo
    {
        /// <summary>
        /// Returns the configuration field name used by the legacy config API.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public abstract string ConfigFieldName { get; }

        /// <summary>
        /// Returns the setting category string for the download domain.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public abstract string SettingCategory { get; }

        /// <summary>
        /// Returns the root folder where configuration files are staged as they are 
        /// being downloaded from the server.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public abstract string GetDownloadRootFolder();

        /// <summary>
        /// Gets the default config folder.
        /// </summary>
        /// <returns></returns>
        [ExcludeFromCodeCoverage]
        protected abstract string GetDefaultConfigFolder();

        /// <summary>
        /// Returns null when no specific folder is configured for the file; GetConfigFilePath then
        /// falls back to the default folder.
        /// </summary>
        protected abstract string GetSpecificConfigurationPath(string fileName);
        /// <summary>
        /// May return null; callers check for null before reading the values.
        /// </summary>
        public abstract Dictionary<string, string> GetSpecificConfigurationPaths();

        /// <summary>
        /// Indicates whether the given configuration file exists in this repository.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public bool ConfigFileExists(string fileName)
        {
            // Only the folder resolved for this file name is checked, so a file sitting in the
            // default folder does not count when a specific path exists for it.
            return File.Exists(Path.Combine(this.GetConfigFilePath(fileName), fileName));
        }

        /// <summary>
        /// Returns the file system path to the default config folder.
        /// </summary>
        /// <returns></returns>
        public string GetDefaultConfigFilePath()
        {
            return this.GetDefaultConfigFolder();
        }

        /// <summary>
        /// Returns the staging file path - the temporary place to store the downloaded config files before 
        /// moving them to their "final" locations.
        /// </summary>
        public string GetStagingFilePath()
        {
            // The staging path and the download root are the same folder, so files staged here are
            // later moved out by UnstageDownload.
            return this.GetDownloadRootFolder();
        }

        /// <summary>
        /// Returns the config file path.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public string GetConfigFilePath(string fileName)
        {
            // if there is a specific path return that, else, the default folder
            string configFolder = null;
            // A non-null specific path wins even when it is empty, since only null selects the
            // default folder.
            string regValue = this.GetSpecificConfigurationPath(fileName);

            if (regValue != null)
            {
                configFolder = regValue;
            }
            else
            {
                configFolder = this.GetDefaultConfigFilePath();
            }

            return configFolder;
        }

    }
}
