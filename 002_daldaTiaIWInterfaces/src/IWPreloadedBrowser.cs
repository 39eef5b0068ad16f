using System;
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Interface for the preloaded browser.
    /// </summary>
    public interface IWPreloadedBrowser : IDisposable
    {
        #region Events
        /// <summary>
        /// The DocumentCompleted event handles the WebBrowser's DocumentCompleted event.
        /// </summary>
        event WebBrowserDocumentCompletedEventHandler DocumentCompleted;

        /// <summary>
        /// The LoadingStopped event handles when the browser is reused and its Url is set. note that 
        /// the LoadingStopped event will not fire since the browser is not being reloaded but is reused.
        /// </summary>
        event EventHandler LoadingStopped;
        #endregion Events
        #region Properties
        /// <summary>
        /// Gets browser control object.
        /// </summary>
        IWBrowserControl BrowserControl { get; }
        /// <summary>
        /// Gets or sets the Url of the preloaded browser.
        /// </summary>
        string Url { get; set; }
        /// <summary>
        /// Gets or sets the token of the preloaded browser.
        /// </summary>
        object Token { get; set; }
        /// <summary>
        /// Gets whether the preloaded browser is still loading.
        /// </summary>
        bool IsLoading { get; }
        #endregion Properties
        #region Methods
        /// <summary>
        /// Tells the preloaded browser to preload and load the Url.
        /// </summary>
        void StartLoading(bool waitForLoadingComplete);
        /// <summary>
        /// Tells the preloaded browser to stop loading.
        /// </summary>
        void StopLoading();
        /// <summary>
        /// Is the given URL matched to the preloaded one.
        /// </summary>
        /// <param name="url">The URL passed in.</param>
        /// <returns>Matched if true.</returns>
        bool IsMatched(string url);
        /// <summary>
        /// Wait for the preloaded browser until fully loaded.
        /// </summary>
        /// <param name="timeout">Tiem in milliseconds.</param>
        /// <returns>Fully loaded or not.</returns>
        bool WaitForStop(int timeout = 30000);
        #endregion Methods

        /// <summary>
        /// The WorkWebLoadingCompleted event handles preloaded browsers' WorkWebLoadingCompleted event.
        /// </summary>
        event EventHandler WorkWebLoadingCompleted;
    }
}
