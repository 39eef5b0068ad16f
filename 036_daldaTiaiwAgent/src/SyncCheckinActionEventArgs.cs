/*
 * Event data that carries the link of the item an action targets.
 */
using System;

namespace daldaTia.iwAgent
{
    public class SyncCheckinActionEventArgs : EventArgs
    {
        public string ItemLink { get; set; }
    }
}
