namespace daldaTia.Work.Tools
{
    using daldaTia.IWInterfaces;

    /// <summary>
    /// A logged-in connection to one server, tied to the host and plug-in that opened it.
    /// </summary>
    public interface IPlugInSession : IWHttpSession
    {
	    // The host this session belongs to
	    IPlugInHost Host { get; }

	    // The PlugInBase for this session
	    PlugInBase PlugIn { get; }

	    // API server this session belongs to
	    object ActiveServer { get; }

	    // Force a reconnect - forget existing tokens and start fresh login.
	    IPlugInSession Reconnect();

	    // Session factory which this object belongs to
	    IPlugInSessionFactory Factory { get; }

		// Logs out of this session (ends server session)
	    void Logout();

		// Used during init check - if logout fails due to server never connected, the server is technically logged out
	    bool Connected { get; }
    }
}
