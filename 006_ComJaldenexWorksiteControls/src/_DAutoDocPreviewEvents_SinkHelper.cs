using System.Runtime.InteropServices;

namespace Com.Jaldenex.Worksite.Controls {
    /// <summary>
    /// Helper class to sink events of type 'Com.Jaldenex.Worksite.Controls._DAutoDocPreviewEvents'
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _DAutoDocPreviewEvents_SinkHelper : _DAutoDocPreviewEvents {
        /// <summary>
        /// Contains a cookie identifying this sink to the connection point this sink is attached to.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Creates a new instance of the '_DAutoDocPreviewEvents_SinkHelper' class.
        /// </summary>
        internal _DAutoDocPreviewEvents_SinkHelper() {
            // Zero until the sink is attached to a connection point; the cookie received then is
            // what later detaches this sink from it.
            m_dwCookie = 0;
        }
    }
}
