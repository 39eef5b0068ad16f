using System;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Event information for synchronizing an offline document with its original.
    /// </summary>
    public class SyncOfflineEventArgs : EventArgs
    {
        /// <summary>
        /// Offline Document
        /// </summary>
        public IWDocument OfflineDocument { get; set; }

        /// <summary>
        /// Original Document
        /// </summary>
        public IWDocument OriginalDocument { get; set; }

        /// <summary>
        /// Identify if the event for sync offline was handled.
        /// </summary>
        public bool Handled { get; set; }
    }
}
