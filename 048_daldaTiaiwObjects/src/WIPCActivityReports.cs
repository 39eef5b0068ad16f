namespace daldaTia.iwObjects
{
    using System.Runtime.Serialization;

    /// <summary>
    /// One item (document) an activity report tells of
    /// </summary>
    [DataContract]
    public class WIPCActivityResultDetail
    {
        [DataMember(Name = "item_id")]
        public string ItemId { get; set; }

        [DataMember(Name = "item_description")]
        public string ItemDescription { get; set; }

        [DataMember(Name = "item_link")]
        public string ItemLink { get; set; }

        [DataMember(Name = "item_additional_info")]
        public string ItemAdditionalInfo { get; set; }
    }

    /// <summary>
    /// One item an activity failed on, and why
    /// </summary>
    [DataContract]
    public class WIPCActivityErrorDetail : WIPCActivityResultDetail
    {
        [DataMember(Name = "error_description")]
        public string ErrorDescription { get; set; }
    }

    /// <summary>
    /// An activity has begun
    /// </summary>
    [DataContract]
    public class WIPCActivityBegin : WIPCActivity
    {
        [DataMember(Name = "description")]
        public string Description { get; set; }
    }

    /// <summary>
    /// Progress of an activity: current of total items
    /// </summary>
    [DataContract]
    public class WIPCActivityCounting : WIPCActivity
    {
        [DataMember(Name = "total_count")]
        public int TotalCount { get; set; }

        [DataMember(Name = "current_count")]
        public int CurrentCount { get; set; }
    }

    /// <summary>
    /// An activity has ended
    /// </summary>
    [DataContract]
    public class WIPCActivityEnd : WIPCActivity
    {
        [DataMember(Name = "result_description")]
        public string ResultDescription { get; set; }

        [DataMember(Name = "result_details")]
        public WIPCActivityResultDetail[] ResultDetails { get; set; }
    }

    /// <summary>
    /// An activity has failed
    /// </summary>
    [DataContract]
    public class WIPCActivityError : WIPCActivity
    {
        [DataMember(Name = "error_description")]
        public string ErrorDescription { get; set; }

        [DataMember(Name = "error_details")]
        public WIPCActivityErrorDetail[] ErrorDetails { get; set; }
    }
}
