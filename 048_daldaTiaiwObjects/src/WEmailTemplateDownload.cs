using System;
using System.Collections.Generic;
using System.IO;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Handles download of email templates.
    /// </summary>
    public class WEmailTemplateDownload : WConfigDownload
    {
        /// <summary>
        /// The mutex used to lock access to the email template configuration
        /// </summary>
        private const string EMAIL_TEMPLATE_ACCESS_MUTEX_OBJECT = "8016F1DB-957D-4D6A-B912-533F9D27441E";

        // download time threshold
        private const int TIME_TO_DOWNLOAD = 12;

        /// <summary>
        /// Set once in the constructor; it supplies the folders and field names used by the base
        /// download logic.
        /// </summary>
        private WConfigRepo configRepo;

        protected override string MutexName
        {
            get { return EMAIL_TEMPLATE_ACCESS_MUTEX_OBJECT; }
        }

        /// <summary>
        /// Read from the stored retrieval time under this repo's field name, which the base class
        /// compares against the 12-unit threshold.
        /// </summary>
        protected override DateTime TimeLastDownloaded
        {
            get { return this.GetRetrievalDateTime(this.ConfigRepo.ConfigFieldName); }
        }

        internal override WConfigRepo ConfigRepo { get { return this.configRepo; } }

        /// <summary>
        /// Passes TIME_TO_DOWNLOAD to the base as the interval between downloads.
        /// </summary>
        public WEmailTemplateDownload(IiClientV2 webAPIService, string serverName) : 
            base(webAPIService, TIME_TO_DOWNLOAD)
        {
            this.configRepo = new WEmailTemplateConfigRepo(serverName);
        }

        /// <summary>
        /// IgnoreTimeThreshold set here lets a caller force a download regardless of when templates
        /// were last retrieved.
        /// </summary>
        public static IWConfigDownload GetInstance(IiClientV2 webAPIService, string serverName, bool bIgnoreTimeThreshold)
        {

            IWConfigDownload WConigArchivalDownload = new WEmailTemplateDownload(webAPIService, serverName)
            {
                IgnoreTimeThreshold = bIgnoreTimeThreshold
            };

            return WConigArchivalDownload;
        }

        /// <summary>
        ///  This is being used to by pass the DMS computer Check for JAWS.
        ///  Since it uses the windows look up to find the CMServer for WinJAWS and this is being called by DMS, bypassing the check to return IsCurrentHome
        /// </summary>
        /// <returns></returns>
        protected override HomeServerStatus ServerIsHomeServer()
        {   
            // Always reports the current home, so the download is never skipped by a home server
            // check.
            return HomeServerStatus.IsCurrentHome;
        }
    }

    /// <summary>
    /// Paths are keyed by server name so templates from different servers live in separate folders.
    /// </summary>
    internal class WEmailTemplateConfigRepo : WConfigRepo
    {
        private const string EMAIL_TEMPLATE_CONFIG_FIELD_NAME = "EmailTemplate";
        private const string EMAIL_TEMPLATE_SETTING_CATEGORY = "email.template";

        private const string EMAIL_TEMPLATE_CONFIG_FOLDER = @"Templates\{0}";
        private const string EMAIL_TEMPLATE_CONFIG_STAGING_FOLDER_TEMPLATE = @"Downloads\Templates\{0}";

        private readonly string serverName;

        public WEmailTemplateConfigRepo(string serverName)
        {
            this.serverName = serverName;
        }

        public override string GetDownloadRootFolder()
        {
            // Staging folder for downloads, kept apart from the live template folder under the
            // same work root.
            return Path.Combine(SysWorkFolder.Root, string.Format(EMAIL_TEMPLATE_CONFIG_STAGING_FOLDER_TEMPLATE, this.serverName));
        }

        protected override string GetDefaultConfigFolder()
        {
            return Path.Combine(SysWorkFolder.Root, string.Format(EMAIL_TEMPLATE_CONFIG_FOLDER, this.serverName));
        }

        /// <summary>
        /// No per-file configuration paths apply to email templates, so both lookups return null;
        /// callers of the base class must accept null.
        /// </summary>
        protected override string GetSpecificConfigurationPath(string fileName)
        {
            return null;
        }

        public override Dictionary<string, string> GetSpecificConfigurationPaths()
        {
            return null;
        }

        public override string ConfigFieldName
        {
            get { return EMAIL_TEMPLATE_CONFIG_FIELD_NAME; }
        }

        public override string SettingCategory
        {
            get { return EMAIL_TEMPLATE_SETTING_CATEGORY; }
        }
    }
}
