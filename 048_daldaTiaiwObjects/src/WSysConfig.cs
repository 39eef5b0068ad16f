/*
 * Downloads server configurations and user settings from the web API, keeps only the names listed
 * in SettingNamesMap, and writes them as a flat JSON object to a per-server file under the
 * configure folder. ExecuteDownload returns early when the service or server name is missing, or
 * when the file exists and the base class's TimeToDownload rejects its last write time.
 * Configuration values are read first and settings second, so a setting overwrites a configuration
 * mapped to the same name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    public class WSysConfig : WAdministrativeDownload
    {
        #region Fields

        private const string SYSCONFIG_ACCESS_MUTEX_OBJECT = "AFE09A75-83FB-4356-B2E6-1997B0EB7FD2";
        private const string USER_CAPTION_PATH = @"user\{0}";
        private const string CONFIGURATION_FILE_PATH = @"imSysConfigs.json";
        private const int HOURS_TO_DOWLOAD = 12;

        private readonly IiClientV2 _webAPIService;
        private readonly string _serverName;
        private string _sysConfigPath;

        /// <summary>
        /// Keys are the names written to the file and are matched against setting keys; values are
        /// the configuration names matched against configuration keys. The ignore-case comparer
        /// covers key lookups only, so the configuration loop compares values itself.
        /// </summary>
        private Dictionary<string, string> SettingNamesMap { get; set; }

        #endregion

        /// <summary>
        /// A null service or empty server name is accepted here but makes ExecuteDownload do
        /// nothing.
        /// </summary>
        public WSysConfig(IiClientV2 webAPIService, string serverName) : base(HOURS_TO_DOWLOAD)
        {
            this._webAPIService = webAPIService;
            this._serverName = serverName;
            this._sysConfigPath = string.Empty;

            this.SettingNamesMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "im.feature.serverSideFiling", "ServerSideFiling" },
                { "im.share.baseUrl", "HpFlow BaseUrl" },
                { "im.feature.share", "Linksite Server Available" },
                { "im.feature.flexibleFolders", "Flexible Folders In Use" },
                { "im.email.domain", "Email Domain" },
                { "im.email.filingFolder.defaultName", "Default Email Folder" },
                { "im.feature.serverSideFiling.archiveFolders", "im.feature.serverSideFiling.archiveFolders" }, // Both included so they can be in sync from either api
                { "im.diagnostics.enableAnalytics", "im.diagnostics.enableAnalytics" } 
            };
        }

        protected override string MutexName => SYSCONFIG_ACCESS_MUTEX_OBJECT;

        public override void ExecuteDownload(int clientProcId, WAdministrativeDownloadCookie cookie)
        {
            if (this._webAPIService is null || string.IsNullOrEmpty(this._serverName))
            {
                return;
            }

            // The && means TimeLastDownloaded is read only once the file is known to exist.
            if (FileUtil.FileExists(SysConfigFilePath) == (int)FileProperties.WIFileExist &&
               !TimeToDownload(TimeLastDownloaded))
            {
                return;
            }

            // The file does not exist or needs to be updated

            string where = string.Empty;

            // The where outputs are overwritten by the second call and not used afterwards.
            this._webAPIService.GetConfigurations(out Dictionary<string, string> configurations, out where);
            this._webAPIService.GetSettings(out Dictionary<string, string> settings, out where);

            Dictionary<string, string> data = new Dictionary<string, string>();

            if (configurations != null && configurations.Any())
            {
                foreach (var configuration in configurations)
                {
                    foreach (var item in SettingNamesMap)
                    {
                        // Every configuration is checked against the map entries, stopping at the
                        // first whose value names it; configurations that match no entry are
                        // dropped.
                        if (string.Compare(item.Value, configuration.Key, true) == 0)
                        {
                            // The value compared is the configuration name, so this branch is
                            // entered when the configuration is ServerSideFiling.
                            if (string.Compare(item.Value, "ServerSideFiling", true) == 0)
                            {
                                var isServerSideFilingEnabledValue = false;
                                var isArchiveFolderEnabledValue = false;

                                // ServerSideFiling is split into two flags: "1" gives True/False,
                                // "2" gives True/True, and any other value gives False/False for
                                // serverSideFiling and archiveFolders respectively.
                                if (configuration.Value == "1")
                                {
                                    isServerSideFilingEnabledValue = true;
                                }
                                else if (configuration.Value == "2")
                                {
                                    isServerSideFilingEnabledValue = true;
                                    isArchiveFolderEnabledValue = true;
                                }
                                data.Add("im.feature.serverSideFiling", isServerSideFilingEnabledValue.ToString());
                                data["im.feature.serverSideFiling.archiveFolders"] = isArchiveFolderEnabledValue.ToString();

                                break;
                            }


                            // Other configurations are stored under the map key, so "Email Domain"
                            // is written as im.email.domain.
                            data[item.Key] = configuration.Value;
                            break;
                        }
                    }
                }
            }

            if (settings != null && settings.Any())
            {
                foreach (var setting in settings)
                {
                    // The map's comparer matches setting keys ignoring case, but data uses the
                    // default comparer, so the stored key keeps the setting's own casing.
                    if (this.SettingNamesMap.ContainsKey(setting.Key))
                    {
                        if (data.ContainsKey(setting.Key))
                        {
                            data[setting.Key] = setting.Value;
                        }
                        else
                        {
                            data.Add(setting.Key, setting.Value);
                        }
                    }
                }
            }

            // When neither source yields a mapped name, no file is written and any existing file
            // stays as it was.
            if (data.Any())
            {
                var sb = new StringBuilder();
                sb.Append(@"{""data"":{");
                bool isFirstItem = true;
                foreach (var dKeyValue in data)
                {
                    if (isFirstItem)
                    {
                        isFirstItem = false;
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // Each pair is written as "key":"value" with the value passed through
                    // ConvertBooleanValue, giving for example
                    // {"data":{"im.feature.serverSideFiling":"Y"}}.
                    sb.Append(@"""" + dKeyValue.Key + @""":""" + ConvertBooleanValue(dKeyValue.Value) + @"""");
                }
                sb.Append("}}");

                // The old file is deleted and the directory created before writing, so the file's
                // last write time becomes the moment of this download.
                _ = FileUtil.DeleteFile(SysConfigFilePath);
                _ = Directory.CreateDirectory(Path.GetDirectoryName(SysConfigFilePath));
                File.WriteAllText(SysConfigFilePath, sb.ToString());
                Log.Info($"created {Path.GetFileName(SysConfigFilePath)}");
            }
        }

        /// <summary>
        /// Maps "true" to "Y" and "false" to "N" ignoring case, so bool.ToString() output such as
        /// "True" becomes "Y"; other values pass through unchanged.
        /// </summary>
        private string ConvertBooleanValue(String value)
        {
            if (string.Compare(value, "true", true) == 0)
            {
                return  "Y";
            }
            if (string.Compare(value, "false", true) == 0)
            {
                return "N";
            }
            return value;
        }

        protected string SysConfigFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(this._sysConfigPath))
                {
                    this._sysConfigPath = Path.Combine(
                            SysWorkFolder.ConfigureFolder, string.Format(USER_CAPTION_PATH, this._serverName), CONFIGURATION_FILE_PATH);
                }
                return this._sysConfigPath;
            }
        }

        protected DateTime TimeLastDownloaded
        {
            get
            {
                FileInfo fileInfo = new FileInfo(this.SysConfigFilePath);
                return fileInfo.LastWriteTime;
            }
        }
    }
}
