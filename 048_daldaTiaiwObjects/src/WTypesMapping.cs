using System;
using System.IO;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Newtonsoft.Json;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Caches the server's application type list as JSON in a per-server file, refreshed at most
    /// every 12 hours.
    /// </summary>
    public class WTypesMapping : WAdministrativeDownload
    {
        #region Fields

        /// <summary>
        /// Client config object
        /// </summary>
        private readonly IiClientV2 _webAPIService;
        private readonly string _serverName;

        // Specific to the current object
        private const string TYPEMAPPING_ACCESS_MUTEX_OBJECT = "202CC778-18DF-40CD-AA5E-29CBEFAE4C6B";
        private const string USER_SERVER_PATH = @"user\{0}";
        private const string TYPE_MAPPING_FILE = "typeMapping.config";
        private const int HOURS_TO_DOWLOAD = 12;
        /// <summary>
        /// Page size passed to the server, so at most this many types are stored.
        /// </summary>
        public const int MAXIMUM_TYPES = 9999;
        /// <summary>
        /// Path to the type mapping file, which
        /// stores the type names with extensions.
        /// </summary>
        private string _typeConfigPath;

        #endregion

        public WTypesMapping(IiClientV2 webAPIService, string serverName) : base(HOURS_TO_DOWLOAD)
        {
            this._webAPIService = webAPIService;
            this._serverName = serverName;
            _typeConfigPath = string.Empty;
        }


        #region Methods

        protected override string MutexName => TYPEMAPPING_ACCESS_MUTEX_OBJECT;

        public override void ExecuteDownload(int clientProcId, WAdministrativeDownloadCookie cookie)
        {
            // Nothing to do if we don't have the client object or a server
            if (this._webAPIService is null || string.IsNullOrEmpty(this._serverName))
                return;

            // Do we already have a file and is it time to download?
            if (FileUtil.FileExists(TypeMappingFilePath) == (int)FileProperties.WIFileExist &&
                !TimeToDownload(TimeLastDownloaded))
                return;

            // The file doesn't exist or needs to be updated

            string where = String.Empty;

            // Zero is taken as success; the file is written only when an object came back and
            // where is non-empty, otherwise the old file stays.
            if (_webAPIService.GetAppTypes(String.Empty, out object obj, 0, MAXIMUM_TYPES, ref where, null) == 0)
            {
                if (obj != null  && ! string.IsNullOrEmpty(where))
                {
                    // Got it - now store it in the file.

                    _ = FileUtil.DeleteFile(TypeMappingFilePath);
                    _ = Directory.CreateDirectory(Path.GetDirectoryName(TypeMappingFilePath));
                    // The returned object is serialized as-is by Newtonsoft, so the file's shape
                    // follows that object's public members.
                    File.WriteAllText(TypeMappingFilePath, JsonConvert.SerializeObject(obj));
                }
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Returns the fully qualified name to the typeMapping.config file
        /// </summary>
        protected string TypeMappingFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(_typeConfigPath))
                {
                    _typeConfigPath = Path.Combine(
                            SysWorkFolder.ConfigureFolder, string.Format(USER_SERVER_PATH, _serverName), TYPE_MAPPING_FILE);
                }
                return this._typeConfigPath;
            }
        }

        /// <summary>
        /// Gets when the Type Mapping file was last downloaded.
        /// </summary>
        protected DateTime TimeLastDownloaded
        {
            // The file's write time stands in for the last download time, so touching the file
            // postpones the next refresh.
            get
            {
                FileInfo fileInfo = new FileInfo(this.TypeMappingFilePath);
                return fileInfo.LastWriteTime;
            }
        }

        #endregion
    }
}
