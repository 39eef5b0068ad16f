namespace daldaTia.iwObjects
{
    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class to represent UpdateChecked packet Data
    /// </summary>
    [DataContract]
    public class WIPCUpdateCheckedData
    {
        /// <summary>
        /// Success/result of the update check
        /// </summary>
        [DataMember(Name = "result", IsRequired = true)]
        public bool Result { get; set; }

        /// <summary>
        /// Error message
        /// </summary>
        [DataMember(Name = "error", EmitDefaultValue = false)]
        public string Error { get; set; }
    }

    /// <summary>
    /// Class to notify update checked packet
    /// JSON object to be sent based on Message type which are derived from WIPCMessageBase
    /// {
    ///      "type":"iwos.update_checked",
    ///      "version":"9.3.1",
    ///      "data": {
    ///        "result": true/false,
    ///        "error": "error message"
    ///      }
    /// }
    /// </summary>
    [DataContract]
    public class WIPCUpdateChecked : WIPCActivity
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCUpdateChecked()
        {
            // Data is not marked required, but the sample always nests result and error inside it.
            // The error field is dropped when null because of EmitDefaultValue = false.
            TypeFullName = GetType().FullName;
            ActivityType = WIPCActivityType.UpdateChecked;
        }

        /// <summary>
        /// Data section with the result of the update check
        /// </summary>
        [DataMember(Name = "data")]
        public WIPCUpdateCheckedData Data { get; set; }
    }
}
