using System;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// Derives from EventArgs, not WEventArgs, so notifications have no Cancel or SetCancel.
    /// </summary>
    public class WNotificationArgs : EventArgs
    {
        /// <summary>
        /// The DocumentProfile of the document being acted upon.
        /// </summary>
        public IWDocumentProfile DocumentProfile { get; set; }

        /// <summary>
        /// Whether we are operating in Server or Desktop mode.
        /// </summary>
        public string ServerName { get; set; }
    }

    public class WOfficeNotificationArgs : WNotificationArgs
    {
        /// <summary>
        /// Typed as object, so handlers must cast it themselves.
        /// </summary>
        public object OfficeDocument { get; set; }
    }
}
