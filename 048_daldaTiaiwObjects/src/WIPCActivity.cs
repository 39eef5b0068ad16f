namespace daldaTia.iwObjects
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A message about one activity (check-in, download, update, offline listing...).
    /// </summary>
    [DataContract]
    public class WIPCActivity : WIPCMessageBase
    {
        /// <summary>
        /// The activity the message tells of
        /// </summary>
        [DataMember(Name = "activity_type")]
        public WIPCActivityType ActivityType { get; set; }
    }
}
