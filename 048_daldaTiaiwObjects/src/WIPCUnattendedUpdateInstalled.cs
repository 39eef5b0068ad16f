namespace daldaTia.iwObjects
{
    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class to notify Unattended Update Installed
    /// JSON object to be sent based on Message type which are derived from WIPCMessageBase
    /// {
    ///  "type":"iwos.unattended_update_installed",
    ///  "version":"9.3.1",
    ///  "data":
    ///    {
    ///      "title":"daldaTia Work Extension 9.6.0.2 (09/07/2016)",
    ///      "version":"1.0.0.2",
    ///      "type":"work_addon",
    ///      "supported_uis":"outlook",
    ///      "supported_apps":"outlook,vbautomation,iwdialogapp",
    ///      "img_update_timestamp":"2016-11-16 05:00:00,20161116T050000Z",
    ///      "description":"Test description",
    ///      "auto_installed":"1",
    ///      "os_restart_after_install":"0",
    ///      "iw_restart_after_install":"0",
    ///      "unattended":"0",
    ///      "lcid":"",
    ///      "radid":"",
    ///      "notes":""
    ///    },
    ///   "restart_machine":false
    /// }
    /// </summary>
    [DataContract]
    public class WIPCUnattendedUpdateInstalled : WIPCActivity
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCUnattendedUpdateInstalled()
        {
            // Any namespace segment "iwa." in the runtime name is rewritten to
            // "daldaTia.iwObjects.", so receivers see one type name whatever assembly namespace
            // declares the class. All of the members below use EmitDefaultValue = false, so
            // RestartMachine and UserRequested are left out when false.
            TypeFullName = GetType().FullName.Replace("iwa.", "daldaTia.iwObjects.");
            ActivityType = WIPCActivityType.UnattendedUpdateInstalled;
        }

        /// <summary>
        /// Data section with details for unattended update installed
        /// </summary>
        [DataMember(Name = "data", EmitDefaultValue = false)]
        public WIPCUpdateAvailableData Data { get; set; }

        /// <summary>
        /// Restart machine property
        /// </summary>
        [DataMember(Name = "restart_machine", EmitDefaultValue = false)]
        public bool RestartMachine { get; set; }

        /// <summary>
        /// User Requested update flag
        /// </summary>
        [DataMember(Name = "user_requested", EmitDefaultValue = false)]
        public bool UserRequested { get; set; }

        /// <summary>
        /// JSON str - 
        /// {
        ///  "removedAddOns":[
        ///   {
        ///    "addonTitle":"sample"
        ///    ,
        ///    "addonVersion":"xyz",
        ///    "uiSupported":"imWork",
        ///    "clientName":"Office-2013",
        ///    "apps":["test"],
        ///    "imWorkPluginType":"ui_extension"}],
        ///    "removedUIExts":[
        ///    {
        ///     "addonTitle":"sample"
        ///     ,
        ///     "addonVersion":"xyz",
        ///     "uiSupported":"imWork",
        ///     "clientName":"Office-2013",
        ///     "apps":["test"],
        ///     "imWorkPluginType":"ui_extension"}]
        /// }
        /// </summary>
        [DataMember(Name = "update_info_json_data", EmitDefaultValue = false)]
        public string UpdateInfoJsonData { get; set; }
    }
}
