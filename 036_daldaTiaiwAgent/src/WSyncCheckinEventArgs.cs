/*
 * Event-argument types on WServiceEventArgs, each tagged with a WIPCActivityType. The check-in
 * args offer four detail collections, and nothing here requires any of them to be set. The
 * message-box args add the text, an IWL string and a numeric button code.
 */
using daldaTia.iwObjects;

namespace daldaTia.iwAgent
{
    public class WSyncCheckinEventArgs : WServiceEventArgs
    {
        public WIPCActivityType ActivityType { get; set; }
        public WSyncCheckinUploadDetails UploadDetails { get; set; }
        public WSyncCheckinUnlockOverdueDetails UnlockOverdueDetails { get; set; }
        public WSyncCheckinOpenOverdueDetails OpenOverdueDetails { get; set; }
        public WSyncCheckinDocCloseReminderDetails DocCloseReminderDetails { get; set; }
    }

    public class WMessageBoxEventArgs : WServiceEventArgs
    {
        public WIPCActivityType ActivityType { get; set; }
        public string Message { get; set; }
        public string IWLOnOK { get; set; }
        public int Buttons { get; set; }
    }

    public class WRestartEventArgs : WServiceEventArgs
    {
        public WIPCActivityType ActivityType { get; set; }
    }
}
