namespace daldaTia.iwObjects
{
    using daldaTia.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;

    /// <summary>
    /// Get and set the list entries in the configuration manifest.
    /// </summary>
    public class WConfigurationManifest
    {
        private const string CONFIGURATION_MANIFEST_FILENAME = "daldaTiaWorkConfigurationManifest.csv";

        /// <summary>
        /// The configuration manifest field index entry type.
        /// </summary>
        private const int CONFIGURATION_MANIFEST_FIELD_INDEX_ENTRY_TYPE = 0;

        /// <summary>
        /// The configuration manifest field index file name
        /// </summary>
        private const int CONFIGURATION_MANIFEST_FIELD_INDEX_FILE_NAME = 1;

        private const string LOG_WARNING_MESSAGE_UNKNOWN_ENTRY_TYPE =
            "Unknown entry type '{0}' in configuration manifest entry '{1}'; skipping this entry.";
        private const string LOG_ERROR_MESSAGE_STAGING_DIRECTORY_NOT_FOUND =
            "The staging directory given for the {0} of the configuration manifest, '{1}', does not exist.";

        private const string CONFIGURATION_MANIFEST_ENTRY_FILE_FORMAT = "{0},{1}";

        /// <summary>
        /// Deleting is logged with the same word as reading.
        /// </summary>
        private const string DELETING = "reading";
        private const string READING = "reading";
        private const string WRITING = "writing";

        private List<WConfigurationManifestEntry> configurationManifestEntries = new List<WConfigurationManifestEntry>();

        public WConfigurationManifest()
        {
        }

        /// <summary>
        /// Reads the configuration file and populates the configuration manifest entries' list.
        /// </summary>
        /// <param name="stagingDirectory">The staging directory.</param>
        public void LoadConfigurationManifest(string stagingDirectory)
        {
            // delimiter between the entry type & file name in the manifest file.
            const char CONFIGURATION_MANIFEST_FILE_DELIMITER = ',';

            // The manifest sits in the staging folder with a fixed name, one "type,path" line per
            // entry.
            string configManifestFilePath = Path.Combine(stagingDirectory, CONFIGURATION_MANIFEST_FILENAME);

            // Cleared first so a missing file leaves an empty list and no entries from an earlier
            // load.
            this.configurationManifestEntries.Clear();

            // Open the file and parse the names for further processing.
            StreamReader sr = null;
            try
            {
                // Returns early unless the helper reports 1; the finally block still runs with a
                // null reader.
                if (FileUtil.FileExists(configManifestFilePath) != FileUtil.FileExistResult.fileExisted)
                    return;

                sr = new StreamReader(configManifestFilePath);
                string entry = null;
                while ((entry = sr.ReadLine()) != null)
                {
                    // Splitting on every comma means a path that holds a comma is cut short at its
                    // first comma.
                    var entryParts = entry.Split(CONFIGURATION_MANIFEST_FILE_DELIMITER);
                    WConfigurationManifestEntryTypes typeOfEntry = WConfigurationManifestEntryTypes.Delete;

                    if (Enum.TryParse(entryParts[CONFIGURATION_MANIFEST_FIELD_INDEX_ENTRY_TYPE], out typeOfEntry))
                    {
                        // A line with no comma has only one part, so this index throws
                        // IndexOutOfRangeException, which none of the catches handle.
                        string fileName = entryParts[CONFIGURATION_MANIFEST_FIELD_INDEX_FILE_NAME];

                        WConfigurationManifestEntry configurationManifestEntry
                            = new WConfigurationManifestEntry(typeOfEntry, fileName);

                        this.configurationManifestEntries.Add(configurationManifestEntry);
                    }
                    else
                    {
                        LogUnknownEntryType(entryParts[CONFIGURATION_MANIFEST_FIELD_INDEX_ENTRY_TYPE], entry);
                    }
                }
            }
            catch (FileNotFoundException)
            {
            }
            catch (DirectoryNotFoundException)
            {
                this.LogStagingDirectoryNotFound(READING, stagingDirectory);
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }

        /// <summary>
        /// Writes the configuration file with all the lines in the manifest.
        /// </summary>
        /// <param name="stagingDirectory">The staging directory.</param>
        public void SaveConfigurationManifest(string stagingDirectory)
        {
            string configManifestFilePath = Path.Combine(stagingDirectory, CONFIGURATION_MANIFEST_FILENAME);

            StreamWriter sw = null;
            try
            {
                // Clear any manifest that may already be present in the given directory.
                this.DeleteConfigurationManifest(stagingDirectory);

                // if there is nothing to save then return without writing a file.
                if (this.configurationManifestEntries != null && this.configurationManifestEntries.Count > 0)
                {
                    sw = new StreamWriter(configManifestFilePath);
                    foreach (WConfigurationManifestEntry entry in this.configurationManifestEntries)
                    {
                        string csvLineStr = string.Format(
                            CONFIGURATION_MANIFEST_ENTRY_FILE_FORMAT,
                            entry.ConfigurationManifestEntryType.ToString(),
                            entry.FileName);
                        sw.WriteLine(csvLineStr);
                    }
                }
            }
            catch (FileNotFoundException)
            {
            }
            catch (DirectoryNotFoundException)
            {
                this.LogStagingDirectoryNotFound(WRITING, stagingDirectory);
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Deletes the configuration manifest from the disk.
        /// </summary>
        /// <param name="stagingDirectory">The staging directory.</param>
        public void DeleteConfigurationManifest(string stagingDirectory)
        {
            string configManifestFilePath = Path.Combine(stagingDirectory, CONFIGURATION_MANIFEST_FILENAME);

            // Delete the manifest - in a try block that ignores the exceptions.
            try
            {
                // File.Delete does not throw when the file is missing, so only a missing directory
                // reaches a catch.
                File.Delete(configManifestFilePath);
            }
            catch (FileNotFoundException)
            {
            }
            catch (DirectoryNotFoundException)
            {
                this.LogStagingDirectoryNotFound(READING, stagingDirectory);
            }
        }

        /// <summary>
        /// Logs an unknown entry type in a configuration manifest.
        /// </summary>
        /// <param name="givenEntryType">The given entry type, in string format.</param>
        /// <param name="entry">The entry, which is passed in so that it can be logged, as well</param>
        private void LogUnknownEntryType(string givenEntryType, string entry)
        {
            Log.Warn(string.Format(
                LOG_WARNING_MESSAGE_UNKNOWN_ENTRY_TYPE,
                givenEntryType,
                entry));
        }

        /// <summary>
        /// Logs a staging directory not found message, which is passed a type of operation it was attempting
        /// so that the log makes it explicitly clear where the exception occurred.
        /// </summary>
        /// <param name="typeOfOperation">The type of operation.</param>
        private void LogStagingDirectoryNotFound(string typeOfOperation, string stagingDirectoryPath)
        {
            Log.Error(string.Format(LOG_ERROR_MESSAGE_STAGING_DIRECTORY_NOT_FOUND,
                                         typeOfOperation,
                                         stagingDirectoryPath));
        }

        /// <summary>
        /// Adds an entry.
        /// </summary>
        /// <param name="configManifestEntryType">Type of the configuration manifest entry.</param>
        /// <param name="fileName">Name of the file.</param>
        public virtual void AddEntry(WConfigurationManifestEntryTypes configManifestEntryType, string fileName)
        {
            WConfigurationManifestEntry configurationManifestEntry =
                new WConfigurationManifestEntry(configManifestEntryType, fileName);

            this.configurationManifestEntries.Add(configurationManifestEntry);
        }

        /// <summary>
        /// Gets the configuration manifest entries.
        /// </summary>
        /// <value>
        /// The configuration manifest entries.
        /// </value>
        public ReadOnlyCollection<WConfigurationManifestEntry> ConfigurationManifestEntries
        {
            // Wraps the live list, so later loads show through this view.
            get { return new ReadOnlyCollection<WConfigurationManifestEntry>(this.configurationManifestEntries); }
        }

        private static HashSet<string> GetAllDirectoriesContainingConfigFiles(string defaultConfigurationFolderPath,
                                                                              Dictionary<string, string> specificConfigurationFolderPaths)
        {
            //Get all directories containing config files
            HashSet<string> allDirectories = new HashSet<string>();
            // The default path is always included, even when it does not exist;
            // MarkFilesForDeletion skips folders that are missing.
            allDirectories.Add(defaultConfigurationFolderPath);
            if (specificConfigurationFolderPaths?.Values != null)
            {
                foreach (string path in specificConfigurationFolderPaths?.Values)
                {
                    //reduce the number of function calls that check hashsets by validating unique values before adding to the hashset.
                    if (!allDirectories.Contains(path)) { allDirectories.Add(path); }
                }
            }

            return allDirectories;
        }

        private static void MarkFilesForDeletion(HashSet<string> configurationPaths,
                                                 HashSet<string> serverConfigurationFileNames,
                                                 WConfigurationManifest configurationManifest)
        {
            foreach (string directory in configurationPaths)
            {
                if (Directory.Exists(directory))
                {
                    //enter all files that are in the directory that don't match the files of the server into the manifest so they are deleted
                    // for example AppData\Roaming\daldaTia\Work\filters\localconfigfile.xml isn't in the server file list so it has to be deleted
                    foreach (string localFilePath in Directory.GetFiles(directory))
                    {
                        // The comparison is by full path and is case-sensitive, so a server name
                        // that differs only in case from a local file still marks that file for
                        // deletion.
                        if (!serverConfigurationFileNames.Contains(localFilePath))
                        {
                            configurationManifest.AddEntry(WConfigurationManifestEntryTypes.Delete, localFilePath);
                        }
                    }
                }
            }
        }

        public static void WriteManifest(
            string defaultConfigurationFolderPath, 
            Dictionary<string, string> specificConfigurationFolderPaths, 
            HashSet<string> serverConfigurationFileNames, 
            string stagingFolderPath)
        {
            WConfigurationManifest configurationManifest = new WConfigurationManifest();

            HashSet<string> directoriesContainingConfigFiles = GetAllDirectoriesContainingConfigFiles(defaultConfigurationFolderPath, specificConfigurationFolderPaths);

            MarkFilesForDeletion(
                directoriesContainingConfigFiles,
                serverConfigurationFileNames,
                configurationManifest);

            // With nothing marked, no manifest is written and any earlier manifest is removed.
            configurationManifest.SaveConfigurationManifest(stagingFolderPath);
        }
    }
}
