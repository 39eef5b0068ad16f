/*
 * Decides whether the current server may supply configuration files, downloads them into a staging
 * folder and moves them into their configuration folders. A small XML file records the home server
 * name and its last access time. ServerIsHomeServer reads that file, applies any server migration
 * and rewrites it, and CheckIsHomeServer clears local configuration files when a new home server
 * takes over. Downloads try the v2 setting API first and switch to the legacy config API after a
 * 403. UnstageDownload processes the deletion manifest and moves staged files, and a full move
 * records the retrieval time in the user's registry.
 */
namespace daldaTia.iwObjects
{
    using daldaTia.IWInterfaces;
    using daldaTia.Utilities;
    using Microsoft.Win32;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    /// <summary>
    /// Downloads configuration files from the server into a staging folder and moves them
    /// into their configuration folders. Downloads only happen from the user's home server.
    /// </summary>
    public abstract class WConfigDownload : WAdministrativeDownload, IWConfigDownload
    {
        /// <summary>
        /// Per-user registry key under HKEY_CURRENT_USER; each value is named after a
        /// ConfigFieldName and holds the retrieval time as text.
        /// </summary>
        private const string CONFIG_FILE_DOWNLOAD_KEY = @"Software\daldaTia\Work\10.0\Client\Office\ConfigFileDownload";
        /// <summary>
        /// A home server that is not the current server expires once 7 days have passed since its
        /// last recorded access.
        /// </summary>
        private const double DAYS_HOME_SERVER_EXPIRED = 7d;
        private const string HOME_SERVER_XML_ELEMENT = "homeServer";
        private const string HOME_SERVER_NAME_XML_ELEMENT = "homeServerName";
        private const string HOME_SERVER_LAST_ACCESSED_DATE_TIME_XML_ELEMENT = "homeServerDateTime";
        private const string HOME_SERVER_FOLDER_NAME = "HomeServer";
        /// <summary>
        /// These XPaths must match the element names written by SetHomeServer, or SelectSingleNode
        /// returns null when the file is read back.
        /// </summary>
        private const string HOME_SERVER_NAME_XPATH = "/homeServer/homeServerName";
        private const string HOME_SERVER_LAST_ACCESSED_TIME = "/homeServer/homeServerDateTime";
        protected const string HOME_SERVER_FILE_NAME = "home-server";

        private const string V2_API_NOT_SUPPORTED_MESSAGE = "v2 setting REST API is not supported, fallback to v1 config API";

        /// <summary>
        /// Supplies the current server name through Domain and performs every server call; its
        /// LastHttpStatusCode after a failed v2 call decides the switch to the legacy API.
        /// </summary>
        private IiClientV2 webAPIService;
        /// <summary>
        /// Starts false and is only ever set to true, when a v2 call returns -1 with HTTP 403;
        /// ConfigFilesExist and DownloadConfigFile both read and set it, so the switch holds for
        /// this instance from then on.
        /// </summary>
        private bool useLegacyApi;

        protected WConfigDownload(IiClientV2 webAPIService, int hoursToDownload)
            : base(hoursToDownload)
        {
            this.webAPIService = webAPIService;
        }

        /// <summary>
        /// The repository that knows where the configuration files are stored and staged.
        /// </summary>
        internal abstract WConfigRepo ConfigRepo { get; }

        /// <summary>
        /// The time of the last download.
        /// </summary>
        protected abstract DateTime TimeLastDownloaded { get; }

        protected virtual string HomeServerFolderPath
        {
            // Derived classes may override the folder; SaveHomeServerConfigurationXMLDocument
            // creates it when missing.
            get { return Path.Combine(SysWorkFolder.Root, HOME_SERVER_FOLDER_NAME); }
        }

        protected string HomeServerConfigurationFullPath
        {
            get
            {
                string fileName = "home-server.xml";
                return Path.Combine(this.HomeServerFolderPath, fileName);
            }
        }

        /// <summary>
        /// Writes the home server file with the given server name and access time.
        /// </summary>
        protected void SetHomeServer(string serverName, DateTime lastAccessedDateTime)
        {
            // Builds a new document from scratch, so saving replaces the whole file rather than
            // editing the existing one.
            XmlDocument document = new XmlDocument();
            XmlDeclaration declaration = document.CreateXmlDeclaration("1.0", "UTF-8", null);
            XmlElement homeServerElement = document.CreateElement(string.Empty, HOME_SERVER_XML_ELEMENT, string.Empty);
            document.AppendChild(homeServerElement);

            XmlElement root = document.DocumentElement;
            document.InsertBefore(declaration, root);

            XmlElement nameElement = document.CreateElement(string.Empty, HOME_SERVER_NAME_XML_ELEMENT, string.Empty);
            XmlText nameText = document.CreateTextNode(serverName);
            nameElement.AppendChild(nameText);
            root.AppendChild(nameElement);

            XmlElement dateTimeElement = document.CreateElement(string.Empty, HOME_SERVER_LAST_ACCESSED_DATE_TIME_XML_ELEMENT, string.Empty);
            // The time is written in the current culture's default format, which ReadHomeServer
            // parses back with DateTime.Parse.
            XmlText dateTimeText = document.CreateTextNode(lastAccessedDateTime.ToString());
            dateTimeElement.AppendChild(dateTimeText);
            root.AppendChild(dateTimeElement);

            this.SaveHomeServerConfigurationXMLDocument(document);
        }

        /// <summary>
        /// Updates the last accessed time of the home server to now.
        /// </summary>
        protected void RefreshHomeServer()
        {
            XmlDocument document = this.LoadHomeServer();
            // With no home server file there is nothing to refresh, and no file is created here.
            if (document != null)
            {
                // Only the access time changes; the stored name stays as it was.
                document.SelectSingleNode(HOME_SERVER_LAST_ACCESSED_TIME).InnerText = DateTime.Now.ToString();
                this.SaveHomeServerConfigurationXMLDocument(document);
            }
        }

        private void SaveHomeServerConfigurationXMLDocument(XmlDocument homeServerConfigurationXMLDocument)
        {
            // Created on first save so the Save call below has a folder to write into.
            if (!Directory.Exists(this.HomeServerFolderPath))
            {
                Directory.CreateDirectory(this.HomeServerFolderPath);
            }

            homeServerConfigurationXMLDocument.Save(this.HomeServerConfigurationFullPath);
        }

        private XmlDocument LoadHomeServer()
        {
            XmlDocument document = null;
            string path = this.HomeServerConfigurationFullPath;
            if (File.Exists(path))
            {
                document = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities referenced by
                // the file.
                document.XmlResolver = null;
                document.Load(path);
            }

            // Null means no home server has been recorded yet; ServerIsHomeServer then records the
            // current server.
            return document;
        }

        /// <summary>
        /// Reads the home server, applying a server migration to its name when one applies.
        /// </summary>
        protected HomeServer ReadHomeServer()
        {
            HomeServer homeServer = null;
            XmlDocument document = this.LoadHomeServer();
            if (document != null)
            {
                XmlNode nameNode = document.SelectSingleNode(HOME_SERVER_NAME_XPATH);
                string serverName = nameNode.InnerText;
                DateTime lastAccessedDateTime = DateTime.Parse(document.SelectSingleNode(HOME_SERVER_LAST_ACCESSED_TIME).InnerText);

                // GetMigratedServer may return null, in which case the null-conditional comparison
                // is false and the stored name is kept.
                IWMigratedServerInfo migratedServer = WServerMigration.Instance.GetMigratedServer();
                if (migratedServer?.IsMigratedName(serverName) == true)
                {
                    Log.Debug("migrate home server, from: " + serverName + ", to: " + migratedServer.ToServerName);
                    serverName = migratedServer.ToServerName;
                    // The migrated name is written back to the file, so later reads and the
                    // comparison in ServerIsHomeServer use the new name.
                    nameNode.InnerText = migratedServer.ToServerName;
                    this.SaveHomeServerConfigurationXMLDocument(document);
                }

                homeServer = new HomeServer(serverName, lastAccessedDateTime);
            }

            return homeServer;
        }

        /// <summary>
        /// Determines whether the current server is the home server, and records it as the new home
        /// server if there is none or the old one has expired.
        /// </summary>
        protected virtual HomeServerStatus ServerIsHomeServer()
        {
            HomeServerStatus status = HomeServerStatus.IsNotHome;
            HomeServer homeServer = this.ReadHomeServer();

            // Worked cases with Domain "B": no file gives IsNewHome with B recorded; a file naming
            // B refreshes the time and gives IsCurrentHome; a file naming A last accessed 3 days
            // ago gives IsNotHome with nothing changed; A last accessed 8 days ago is expired, so
            // B replaces it and IsNewHome is returned.
            if (homeServer == null || this.HomeServerHasExpired(homeServer, this.webAPIService.Domain))
            {
                // Recording the current server with the current time sends later calls from this
                // server to the IsCurrentHome branch.
                this.SetHomeServer(this.webAPIService.Domain, DateTime.Now);
                status = HomeServerStatus.IsNewHome;
            }
            else if (homeServer.Name == this.webAPIService.Domain)
            {
                // Each successful home check moves the 7-day expiry window forward.
                this.RefreshHomeServer();
                status = HomeServerStatus.IsCurrentHome;
            }
            else
            {
                status = HomeServerStatus.IsNotHome;
            }

            return status;
        }

        private bool HomeServerHasExpired(HomeServer homeServer, string currentServerName)
        {
            bool expired = false;
            // Ordinal, case-sensitive comparison; the current server itself never counts as
            // expired.
            if (homeServer.Name.Equals(currentServerName))
            {
                expired = false;
            }
            else if (homeServer.LastAccessedDateTime.AddDays(DAYS_HOME_SERVER_EXPIRED) < DateTime.Now)
            {
                expired = true;
            }
            else
            {
                expired = false;
            }

            return expired;
        }

        public override void ExecuteDownload(int clientProcessID, WAdministrativeDownloadCookie cookie)
        {
            // Evaluation order matters: ConfigFilesExist always runs first and may switch to the
            // legacy API. When it is true and TimeToDownload returns false, the method returns
            // without touching the home server file. Otherwise CheckIsHomeServer runs, which may
            // write the home server file and clear local files, and a false result stops the
            // download.
            if ((this.ConfigFilesExist() && !this.TimeToDownload(this.TimeLastDownloaded)) || !this.CheckIsHomeServer())
            {
                return;
            }

            this.DownloadConfigFile();
        }

        /// <summary>
        /// Checks whether downloads may happen from the current server. Configuration files of a
        /// previous home server are removed when the current server becomes the new home server.
        /// </summary>
        protected bool CheckIsHomeServer()
        {
            HomeServerStatus status = this.ServerIsHomeServer();
            if (status == HomeServerStatus.IsNewHome)
            {
                // The local files are deleted before the new home server's files are downloaded,
                // so no files from the previous server remain.
                this.ClearConfigurationFiles();
            }

            // IsNewHome and IsCurrentHome both allow the download; only IsNotHome blocks it.
            return status != HomeServerStatus.IsNotHome;
        }

        public virtual void ExecuteDownload(IWConfigFileInfos fileInfos)
        {
            // Unlike the other overload, local file presence is not checked, and the home server
            // check runs only when TimeToDownload returns true.
            if (this.TimeToDownload(this.TimeLastDownloaded) && this.CheckIsHomeServer())
            {
                this.DownloadConfigFile(fileInfos);
            }
        }

        private void ClearConfigurationFiles()
        {
            // A set, so a folder shared by the default path and a specific path, or by several
            // specific paths, is emptied once.
            HashSet<string> directories = new HashSet<string>();
            directories.Add(this.ConfigRepo.GetDefaultConfigFilePath());
            if (this.ConfigRepo.GetSpecificConfigurationPaths() != null)
            {
                foreach (string path in this.ConfigRepo.GetSpecificConfigurationPaths()?.Values)
                {
                    directories.Add(path);
                }
            }

            foreach (string directory in directories)
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(directory);
                if (directoryInfo.Exists)
                {
                    // Only files directly in each folder are deleted; subfolders stay, and a
                    // folder that does not exist is skipped.
                    foreach (FileInfo file in directoryInfo.GetFiles())
                    {
                        file.Delete();
                    }
                }
            }
        }

        private void DownloadConfigFile()
        {
            // The staging folder must exist before either API writes into it and before
            // UnstageDownload lists it.
            this.CreateDownloadFolder();
            Dictionary<string, string> specificPaths = this.ConfigRepo.GetSpecificConfigurationPaths();

            // The v2 call runs unless the legacy API is already chosen. A -1 result with any
            // status other than 403 does not switch APIs, so the legacy call below is skipped too.
            if (!this.useLegacyApi
                && this.webAPIService.GetSettingFiles(this.ConfigRepo.SettingCategory, this.ConfigRepo.GetDefaultConfigFilePath(), specificPaths, this.ConfigRepo.GetDownloadRootFolder()) == -1
                && this.webAPIService.LastHttpStatusCode == 403)
            {
                Log.Debug(V2_API_NOT_SUPPORTED_MESSAGE);
                this.useLegacyApi = true;
            }

            if (this.useLegacyApi)
            {
                // After the switch, the legacy API serves this same call, so the call that first
                // receives the 403 still downloads.
                this.webAPIService.GetConfigFieldFiles(this.ConfigRepo.ConfigFieldName, this.ConfigRepo.GetDefaultConfigFilePath(), specificPaths, this.ConfigRepo.GetDownloadRootFolder(), string.Empty);
            }

            // Staged files are moved even when a server call failed; the retrieval time under
            // ConfigFieldName is stored only when every staged file was moved.
            if (this.UnstageDownload())
            {
                this.SetRetrievalDateTime(this.ConfigRepo.ConfigFieldName);
            }
        }

        protected void CreateDownloadFolder()
        {
            if (!Directory.Exists(this.ConfigRepo.GetDownloadRootFolder()))
            {
                Directory.CreateDirectory(this.ConfigRepo.GetDownloadRootFolder());
            }
        }

        protected void DownloadConfigFile(IWConfigFileInfos fileInfos)
        {
            this.CreateDownloadFolder();
            // This path always uses the caller's file list and the per-file downloader, whatever
            // useLegacyApi says.
            this.DownloadSettingFiles(
                fileInfos,
                this.ConfigRepo.SettingCategory,
                this.ConfigRepo.GetDefaultConfigFilePath(),
                this.ConfigRepo.GetSpecificConfigurationPaths(),
                this.ConfigRepo.GetDownloadRootFolder());

            if (this.UnstageDownload())
            {
                this.SetRetrievalDateTime(this.ConfigRepo.ConfigFieldName);
            }
        }

        private bool ConfigFilesExist()
        {
            IWConfigFileInfos fileInfos = null;
            string errorMessage = string.Empty;
            bool allExist = true;

            // Fetches the server's file list with the same one-way fallback to the legacy API on a
            // -1 result with HTTP 403.
            if (!this.useLegacyApi
                && this.webAPIService.GetSettingFilesInfo(this.ConfigRepo.SettingCategory, out fileInfos, ref errorMessage) == -1
                && this.webAPIService.LastHttpStatusCode == 403)
            {
                Log.Debug(V2_API_NOT_SUPPORTED_MESSAGE);
                this.useLegacyApi = true;
            }

            if (this.useLegacyApi)
            {
                this.webAPIService.GetConfigFilesInfo(this.ConfigRepo.ConfigFieldName, string.Empty, out fileInfos, ref errorMessage);
            }

            // Getting no list from the server counts as missing files, so the first
            // ExecuteDownload overload goes on to the home server check.
            if (fileInfos == null)
            {
                Log.Debug("no " + this.ConfigRepo.ConfigFieldName + " config file available from server");
                return false;
            }

            // An empty list leaves allExist true. Each name is filename plus "." plus extension,
            // for example "filters" and "xml" give "filters.xml", and it is looked up in the
            // folder GetConfigFilePath picks for it. &= keeps checking the remaining files after a
            // miss.
            foreach (IWConfigFileInfo info in (IEnumerable)fileInfos)
            {
                string fileName = info.filename + "." + info.extension;
                allExist &= this.ConfigRepo.ConfigFileExists(fileName);
            }

            return allExist;
        }

        /// <summary>
        /// Downloads each setting file into the staging folder and writes a manifest of the local
        /// files that are no longer on the server.
        /// </summary>
        protected void DownloadSettingFiles(
            IWConfigFileInfos configFileInfos,
            string settingCategory,
            string defaultConfigurationFolderPath,
            Dictionary<string, string> specificConfigurationFolderPaths,
            string stagingFolderPath)
        {
            Log.TraceEnter();

            // If any argument is blank or the list is empty, nothing is downloaded and no manifest
            // is written, so UnstageDownload deletes nothing.
            if (!string.IsNullOrWhiteSpace(settingCategory)
                && !string.IsNullOrWhiteSpace(stagingFolderPath)
                && !string.IsNullOrWhiteSpace(defaultConfigurationFolderPath)
                && configFileInfos != null
                && configFileInfos.Count > 0)
            {
                HashSet<string> serverConfigurationFileNames = new HashSet<string>();
                // Seeded into the set handed to WriteManifest, together with each downloader's
                // ConfigurationFullName.
                serverConfigurationFileNames.Add("typeMapping.config");

                foreach (object info in (IEnumerable)configFileInfos)
                {
                    IWSettingsFileDownloader downloader = WSettingsFileDownloader.GetInstance(
                        (IWConfigFileInfo)info,
                        this.webAPIService,
                        specificConfigurationFolderPaths,
                        defaultConfigurationFolderPath);
                    downloader.DownloadSettingFile(stagingFolderPath);
                    serverConfigurationFileNames.Add(downloader.ConfigurationFullName);
                }

                // WriteManifest adds a Delete entry for every file in the default and specific
                // folders whose full path is not in the set. It saves the manifest into the
                // staging folder, replacing any earlier one, and leaves no manifest when there is
                // nothing to delete.
                WConfigurationManifest.WriteManifest(defaultConfigurationFolderPath, specificConfigurationFolderPaths, serverConfigurationFileNames, stagingFolderPath);
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Reads the time the given configuration was last retrieved from the registry.
        /// </summary>
        protected DateTime GetRetrievalDateTime(string configurationFileName)
        {
            // Stays MinValue when the key or value is missing, when reading throws, or when the
            // stored text does not parse, since TryParse also sets MinValue on failure.
            DateTime retrievalDateTime = DateTime.MinValue;
            RegistryKey key = null;
            try
            {
                key = Registry.CurrentUser.OpenSubKey(CONFIG_FILE_DOWNLOAD_KEY);
                if (key != null)
                {
                    object value = key.GetValue(configurationFileName);
                    if (value != null)
                    {
                        DateTime.TryParse(value.ToString(), out retrievalDateTime);
                    }
                }
            }
            catch (Exception ex)
            {
                // Read errors are logged and not rethrown; the caller gets MinValue.
                Log.Error("Register read error: " + CONFIG_FILE_DOWNLOAD_KEY + "\\" + configurationFileName, ex);
            }
            finally
            {
                if (key != null)
                {
                    // Closed in finally so the handle is released on both the success and the
                    // error path.
                    key.Close();
                }
            }

            return retrievalDateTime;
        }

        /// <summary>
        /// Stores the current time as the retrieval time of the given configuration in the registry.
        /// </summary>
        protected void SetRetrievalDateTime(string configurationFileName)
        {
            RegistryKey key = null;
            try
            {
                // Opened writable; CreateSubKey below creates the key path when it does not exist
                // yet.
                key = Registry.CurrentUser.OpenSubKey(CONFIG_FILE_DOWNLOAD_KEY, true);
                if (key == null)
                {
                    key = Registry.CurrentUser.CreateSubKey(CONFIG_FILE_DOWNLOAD_KEY);
                }

                if (key != null)
                {
                    // Stored as text in the current culture's format, which GetRetrievalDateTime
                    // reads back with DateTime.TryParse.
                    key.SetValue(configurationFileName, DateTime.Now.ToString());
                }
            }
            catch (Exception ex)
            {
                // Write errors are logged and not rethrown, so the download methods return
                // normally.
                Log.Error("Register write error: " + CONFIG_FILE_DOWNLOAD_KEY + "\\" + configurationFileName, ex);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        /// <summary>
        /// Deletes the files listed in the manifest and moves the staged files into their configuration folders.
        /// </summary>
        /// <returns>true if every staged file was moved.</returns>
        public bool UnstageDownload()
        {
            bool success = true;

            WConfigurationManifest manifest = new WConfigurationManifest();
            // A missing manifest leaves the entry list empty, so the deletion loop does nothing.
            manifest.LoadConfigurationManifest(this.ConfigRepo.GetDownloadRootFolder());
            foreach (WConfigurationManifestEntry entry in manifest.ConfigurationManifestEntries)
            {
                // An entry naming an existing file is deleted by that path; otherwise it is
                // treated as a bare name and resolved against the folder GetConfigFilePath picks
                // for it.
                File.Delete(File.Exists(entry.FileName)
                    ? entry.FileName
                    : Path.Combine(this.ConfigRepo.GetConfigFilePath(entry.FileName), entry.FileName));
            }

            // The manifest sits in the staging folder and must be removed before the staged files
            // are listed, or it would be moved into a configuration folder like a downloaded file.
            manifest.DeleteConfigurationManifest(this.ConfigRepo.GetDownloadRootFolder());

            DirectoryInfo stagingDirectory = new DirectoryInfo(this.ConfigRepo.GetDownloadRootFolder());
            // GetFiles throws if the staging folder does not exist; both download methods create
            // it first.
            foreach (FileInfo stagedFile in stagingDirectory.GetFiles())
            {
                // Each file goes to its specific folder when one is configured, otherwise to the
                // default folder, which is created if missing.
                string targetFolder = this.ConfigRepo.GetConfigFilePath(stagedFile.Name);
                string targetPath = Path.Combine(targetFolder, stagedFile.Name);
                try
                {
                    Directory.CreateDirectory(targetFolder);
                    // Copy with overwrite, then carry over the staged timestamp, then delete the
                    // staged copy; a failure at any step leaves the staged file in place.
                    stagedFile.CopyTo(targetPath, true);
                    File.SetLastWriteTimeUtc(targetPath, stagedFile.LastWriteTimeUtc);
                    stagedFile.Delete();
                }
                catch (Exception ex)
                {
                    string message = string.Format(
                        "The configuration file {0} could not be properly unstaged from the download directory and/or prepared for use.",
                        targetPath);
                    Log.PublishException(ExceptionType.Error, ex, message);
                    // One failure does not stop the loop; the remaining files are still moved and
                    // the method returns false.
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// The server that configuration files are downloaded from, with the time it was last used.
        /// </summary>
        protected class HomeServer
        {
            private string homeServerName;
            /// <summary>
            /// The initializer is always replaced by the constructor argument.
            /// </summary>
            private DateTime lastAccessedDateTime = DateTime.Now;

            public HomeServer(string homeServerName, DateTime lastAccessedDateTime)
            {
                this.homeServerName = homeServerName;
                this.lastAccessedDateTime = lastAccessedDateTime;
            }

            public string Name
            {
                get { return this.homeServerName; }
            }

            public DateTime LastAccessedDateTime
            {
                get { return this.lastAccessedDateTime; }
            }
        }

        /// <summary>
        /// IsNotHome blocks downloads, IsNewHome also clears local configuration files, and
        /// IsCurrentHome only refreshes the access time.
        /// </summary>
        protected enum HomeServerStatus
        {
            IsCurrentHome = 0,
            IsNewHome = 1,
            IsNotHome = 2,
        }
    }
}
