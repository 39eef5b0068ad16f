using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Downloads a server's configuration files: the Office integration configs and the email
    /// templates, each through its own download (which picks the settings or the config API).
    /// </summary>
    public class WConfigDownloader
    {
        private readonly IiClientV2 _restService;
        private readonly string _serverName;

        public WConfigDownloader(IiClientV2 restService, string serverName)
        {
            _restService = restService;
            _serverName = serverName;
        }

        public void ExecuteDownload()
        {
            var pid = IWorkProcess.GetCurrentProcess().Id;
            var cookie = new WAdministrativeDownloadCookie();
            foreach (var download in new IWConfigDownload[] {
                WOfficeIntegrationConfigDownload.GetInstance(_restService, false),
                WEmailTemplateDownload.GetInstance(_restService, _serverName, false) })
            {
                ((WAdministrativeDownload)download).ExecuteDownload(pid, cookie);
            }
        }
    }
}
