namespace daldaTia.iwObjects
{
    using daldaTia.IWInterfaces;
    using System.Runtime.Serialization;

    /// <summary>
    /// Class to notify that the extension is going to initiate the installation of the update
    /// JSON object to be sent based on Message type which are derived from WIPCMessageBase
    /// {
    ///  "type":"iwos.installing_update",
    ///  "version":"9.3.1"
    /// }
    /// </summary>
    [DataContract]
    public class WIPCInstallingUpdate : WIPCActivity
    {
        /// <summary>
        /// Constructor to set necessary derived properties
        /// </summary>
        public WIPCInstallingUpdate()
        {
            // A payload-free notice sent before the installation starts, under its own
            // InstallingUpdate activity type.
            TypeFullName = GetType().FullName;
            ActivityType = WIPCActivityType.InstallingUpdate;
        }
    }
}
