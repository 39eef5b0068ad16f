/*
 * Supplies the folder layout for office integration configuration files. Staging downloads and the
 * default config folder both sit under the system work folder root. Seven named update files are
 * instead pinned to folders under the machine-wide common application data folder. The constructor
 * builds that name-to-folder map once per instance; GetSpecificConfigurationPath answers single
 * lookups from it, and GetSpecificConfigurationPaths hands out the map itself. ConfigFieldName and
 * SettingCategory give the fixed keys for this repository.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace daldaTia.iwObjects
{
    internal class WOfficeIntegrationConfigRepo : WConfigRepo
    {

        private const string OFFICE_INTEGRATION_CONFIG_FIELD_NAME = "OfficeIntegration";
        private const string OFFICE_INTEGRATION_SETTING_CATEGORY = "office.config";
        private const string OFFICE_INTEGRATION_CONFIG_FOLDER = @"Configs";
        private const string OFFICE_INTEGRATION_CONFIG_STAGING_FOLDER = @"Downloads\Configs";
        private const string AUTO_UPDATE_CENTRALIZED_CONFIGURATION = @"daldaTia\AgentServices\CentralizedConfigs";
        private const string PROGRAM_DATA_WORK_CONFIGS = @"daldaTia\Work\Configs";
        private const string UPDATE_CONFIGURATION_FILE_NAME = "update.ini";
        private const string UPDATE_INFORMATION_FILE_NAME = "updateinfo.json";
        private const string UPDATE_MANAGER_CONFIGURATION_FILE_NAME = "UpdateManagerConfiguration.xml";
        private const string UPDATE_EMBEDDED_CERTIFICATE = "https.options.xml";
        private const string UPDATE_CONFIGURATION_FILE_SIGNATURE = "sign.txt";
        private const string UPDATE_PUBLIC_KEY_PEM = "pubkey.pem";
        private const string UPDATE_PUBLIC_KEY_CRT = "pubcert.crt";

        /// <summary>
        /// Keyed by bare file name with the default case-sensitive comparer, so "Update.ini" finds
        /// nothing while "update.ini" does.
        /// </summary>
        private readonly Dictionary<string, string> specificConfigurationFilePaths = new Dictionary<string, string>();

        public WOfficeIntegrationConfigRepo()
        {
            // Resolved once per instance; every mapped folder is this root plus one of the two
            // relative paths below.
            string commonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string autoUpdateCentralizedConfiguration = Path.Combine(commonApplicationData, AUTO_UPDATE_CENTRALIZED_CONFIGURATION);
            string programDataWorkConfigs = Path.Combine(commonApplicationData, PROGRAM_DATA_WORK_CONFIGS);

            specificConfigurationFilePaths.Add(UPDATE_CONFIGURATION_FILE_NAME, autoUpdateCentralizedConfiguration);
            specificConfigurationFilePaths.Add(UPDATE_INFORMATION_FILE_NAME, autoUpdateCentralizedConfiguration);
            specificConfigurationFilePaths.Add(UPDATE_MANAGER_CONFIGURATION_FILE_NAME, autoUpdateCentralizedConfiguration);
            // The embedded certificate options file is the only entry mapped to the Work\Configs
            // folder; the other six go to the centralized configs folder.
            specificConfigurationFilePaths.Add(UPDATE_EMBEDDED_CERTIFICATE, programDataWorkConfigs);
            specificConfigurationFilePaths.Add(UPDATE_CONFIGURATION_FILE_SIGNATURE, autoUpdateCentralizedConfiguration);
            specificConfigurationFilePaths.Add(UPDATE_PUBLIC_KEY_CRT, autoUpdateCentralizedConfiguration);
            specificConfigurationFilePaths.Add(UPDATE_PUBLIC_KEY_PEM, autoUpdateCentralizedConfiguration);
        }

        public override string GetDownloadRootFolder()
        {
            return Path.Combine(Utilities.SysWorkFolder.Root, OFFICE_INTEGRATION_CONFIG_STAGING_FOLDER);
        }

        protected override string GetDefaultConfigFolder()
        {
            return Path.Combine(Utilities.SysWorkFolder.Root, OFFICE_INTEGRATION_CONFIG_FOLDER);
        }

        protected override string GetSpecificConfigurationPath(string fileName)
        {
            string result = null;
            // Names not in the map return null: "office.xml" yields null, while "sign.txt" yields
            // the centralized configs folder.
            if (specificConfigurationFilePaths.ContainsKey(fileName))
            {
                result = specificConfigurationFilePaths[fileName];
            }

            return result;
        }

        public override Dictionary<string, string> GetSpecificConfigurationPaths()
        {
            // Returns the live dictionary, not a copy, so an entry a caller adds or removes
            // changes later lookups on this instance.
            return specificConfigurationFilePaths;
        }

        public override string ConfigFieldName
        {
            get { return OFFICE_INTEGRATION_CONFIG_FIELD_NAME; }
        }
        public override string SettingCategory
        {
            get { return OFFICE_INTEGRATION_SETTING_CATEGORY; }
        }
    }
}
