/*
 * Defines the argument types that can be passed to the DisplayMessage event. The base type carries
 * a text Message, and each subclass adds result details, error details or an activity type, so a
 * handler can check the runtime type to tell these notices apart.
 */
using daldaTia.iwObjects;
using System;

namespace daldaTia.iwAgent
{
    public class WServiceEventArgs : EventArgs
    {
        public WServiceEventArgs()
        {
        }
        public string Message { get; set; }
    }
    public class WServiceInfoEventArgs : WServiceEventArgs
    {
        public WServiceInfoEventArgs()
        {
        }
        public WIPCActivityResultDetail[] Details { get; set; }
    }
    public class WServiceErrorEventArgs : WServiceEventArgs
    {
        public WServiceErrorEventArgs()
        {
        }
        public WIPCActivityErrorDetail[] Details { get; set; }
    }
    public class WServiceRequestEventArgs : WServiceEventArgs
    {
        public WServiceRequestEventArgs()
        {
        }
        public WIPCActivityType ActivityType { get; set; }
    }
}
