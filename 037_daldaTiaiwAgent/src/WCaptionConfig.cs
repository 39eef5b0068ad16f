using System;
using System.Globalization;
using System.IO;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Downloads the server's captions (field labels) in the application's locale, at most every
    /// 12 hours, into the per-server cache file the server object reads
    /// (user\{server}\{LCID}.imCaptions.json under the configuration folder).
    /// </summary>
    public class WCaptionConfig : WAdministrativeDownload
    {
        private const string CAPTION_ACCESS_MUTEX_OBJECT = "5C1E8E0B-6A0E-4E4B-9C53-2F0C9C0B7A31";
        private const string USER_CAPTION_PATH = @"user\{0}";
        private const string CAPTION_FILE_PATH = @"imCaptions.json";
        private const int HOURS_TO_DOWLOAD = 12;

        private readonly IiClientV2 _webAPIService;
        private readonly string _serverName;

        public WCaptionConfig(IiClientV2 webAPIService, string serverName) : base(HOURS_TO_DOWLOAD)
        {
            _webAPIService = webAPIService;
            _serverName = serverName;
        }

        protected override string MutexName => CAPTION_ACCESS_MUTEX_OBJECT;

        public override void ExecuteDownload(int clientProcId, WAdministrativeDownloadCookie cookie)
        {
            if (_webAPIService is null || string.IsNullOrEmpty(_serverName))
            {
                return;
            }

            if (File.Exists(CaptionFilePath) && !TimeToDownload(File.GetLastWriteTime(CaptionFilePath)))
            {
                return;
            }

            // The server's {"data":[...]} reply is the file's format; a failed request keeps the
            // old file.
            if (_webAPIService.GetCaptionsByIDs(string.Empty, out string strjson) == 0)
            {
                _ = Directory.CreateDirectory(Path.GetDirectoryName(CaptionFilePath));
                File.WriteAllText(CaptionFilePath, strjson);
                Log.Info($"created {Path.GetFileName(CaptionFilePath)}");
            }
        }

        protected string CaptionFilePath
        {
            get
            {
                CultureInfo loc = Locale.EffectiveLocale ?? CultureInfo.CurrentUICulture;
                return Path.Combine(SysWorkFolder.ConfigureFolder, string.Format(USER_CAPTION_PATH, _serverName), $"{loc.LCID}.{CAPTION_FILE_PATH}");
            }
        }
    }
}
