/*
 * Event-argument types for update activity. Each carries the ActivityType inherited from the
 * update base. Subclasses add a channel snapshot, a result and error pair, or restart flags,
 * depending on the step they report.
 */
using daldaTia.iwObjects;

namespace daldaTia.iwAgent
{
    public class WUpdateEventArgs : WServiceEventArgs
    {
        public WIPCActivityType ActivityType { get; set; }
    }

    public class WUpdateAvailableEventArgs : WUpdateEventArgs
    {
        public WUpdateChannels UpdateChannels { get; set; }
    }

    public class WUpdateDownloadedEventArgs : WUpdateEventArgs
    {
        public bool Result { get; set; }
        public string Error { get; set; }
    }

    public class WUpdateInstalledEventArgs : WUpdateEventArgs
    {
        public bool RestartMachine { get; set; }
        public WUpdateChannels UpdateChannels { get; set; }
    }

    public class WUpdateCheckedEventArgs : WUpdateEventArgs
    {
        public bool Result { get; set; }
        public string Error { get; set; }
    }

    /// <summary>
    /// Like the installed args, it carries a restart flag and a channel snapshot, and adds
    /// UserRequested.
    /// </summary>
    public class WUnattendedUpdateInstalledEventArgs : WUpdateEventArgs
    {
        public bool RestartMachine { get; set; }
        public bool UserRequested { get; set; }
        public WUpdateChannels UpdateChannels { get; set; }
    }
}
