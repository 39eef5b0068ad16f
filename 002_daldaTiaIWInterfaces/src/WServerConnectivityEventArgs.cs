using System;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Server connectivity event details.
    /// </summary>
    public class WServerConnectivityEventArgs : EventArgs
    {
        /// <summary>
        /// Server name.
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        /// Server connectivity.
        /// </summary>
        public EServerConnectivity Status { get; set; }

        /// <summary>
        /// Status/measure time.
        /// </summary>
        public DateTime StatusSetTime { get; set; }
    }
}
