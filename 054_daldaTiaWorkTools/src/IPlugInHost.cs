using System;


namespace daldaTia.Work.Tools
{
    /// <summary>
    /// This interface is to be implemented by host (Outlook Add-in, Excel Add-in) modules which host a PlugIn object.
    /// </summary>
    public interface IPlugInHost
    {
        /// <summary>
        /// Fired when the host has finished initializing, startup tasks can be performed
        /// safely after receiving this event. It may be necessary to subscribe to API
        /// specific events in order to determine exactly when to safely startup.
        /// </summary>
        event EventHandler Startup;

        /// <summary>
        /// Fired when the host is exiting, after receiving this event it is safe to perform
        /// actions such as closing all sessions and releasing external objects.
        /// </summary>
        event EventHandler Shutdown;

        /// <summary>
        /// Without a serverName this overload leaves the choice of server to the host.
        /// </summary>
        IPlugInSession CreateSession(PlugInBase plugin);

        /// <summary>
        /// Check this before using a session, because a session that was created may not be
        /// connected.
        /// </summary>
        bool IsConnected(IPlugInSession session);

        IPlugInSession CreateSession(PlugInBase plugin, string serverName);

        /// <summary>
        /// Same choices as CreateSession, but returns the extended IPlugInSession2 contract.
        /// </summary>
        IPlugInSession2 CreateSession2(PlugInBase plugin);
        IPlugInSession2 CreateSession2(PlugInBase plugin, string serverName);

        /// <summary>
        /// Returns a session collection rather than a single session.
        /// </summary>
        IPlugInSessions CreateSessions(PlugInBase plugin);

        /// <summary>
        /// Utility methods exposed by the host. These are NOT necessary for a PlugIn
        /// to function, but may be useful in some situations.
        /// </summary>
        IPlugInHostUtil Util { get; }
    }
    
}
