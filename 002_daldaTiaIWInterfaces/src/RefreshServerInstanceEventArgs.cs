using System;

namespace daldaTia.IWInterfaces
{

    /// <summary>
    /// Class indicating Server being changed, so need to reload Client resources
    /// </summary>
    public class RefreshServerInstanceEventArgs : EventArgs
    {

        /// <summary>
        /// Server in effect after the change; handlers reload client resources against it.
        /// </summary>
        public IWDaldaTiaServer In { get; set; }

        /// <summary>
        /// Server being replaced; may be null when no server was active before.
        /// </summary>
        public IWDaldaTiaServer Out { get; set; }
    }
}
