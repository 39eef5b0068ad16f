namespace daldaTia.iwObjects
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Asks the agent to watch a document opened in a program without integration, and to check
    /// it in once that program is done with it
    /// </summary>
    [DataContract]
    public class WIPCNonIntegratedRequest : WIPCMessageBase
    {
        [DataMember(Name = "file_path")]
        public string FilePath { get; set; }

        [DataMember(Name = "open_proc_id")]
        public int OpenProcId { get; set; }

        [DataMember(Name = "open_proc_name")]
        public string OpenProcName { get; set; }

        [DataMember(Name = "request_activity")]
        public WIPCActivityType RequestActivity { get; set; }

        [DataMember(Name = "extension_id")]
        public string ExtensionId { get; set; }
    }
}
