namespace daldaTia.iwObjects
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Asks the agent to download a server's configuration and plug-ins
    /// </summary>
    [DataContract]
    public class WIPCDownloadRequest : WIPCMessageBase
    {
        [DataMember(Name = "host_url")]
        public string HostUrl { get; set; }

        [DataMember(Name = "download_now")]
        public bool DownloadNow { get; set; }
    }
}
