using DotNetBrowser;


namespace daldaTia.Work.ADFS
{
    /// <summary>
    /// Enables web page debugging for the DotNetBrowser embedded web browser.
    /// </summary>
    public interface IDotNetBrowserRemoteDebugging
    {
        /// <summary>
        /// Whether remote debugging may be turned on.
        /// </summary>
        bool IsAllowed { get; }

        void Activate();

        void Deactivate();

        bool Activated { get; }

        /// <summary>
        /// Starts debugging for the given browser instance.
        /// </summary>
        void Debug(Browser browser);
    }
}
