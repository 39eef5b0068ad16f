using System;
using System.Windows.Forms;

using DotNetBrowser;
using DotNetBrowser.Events;

namespace daldaTia.Work.ADFS
{
    /// <summary>
    /// View interface for the DotNetBrowser web browser. Separating the view
    /// members from the concrete class allows for easier testing.
    /// </summary>
    public interface IDotNetBrowserView
    {
        string DocumentTitle { get; }

        void Navigate(string url);

        void Navigate(string url, string postData, string extraHeaders);

        void InitBrowser();

        void Stop();

        void Dispose();

        /// <summary>
        /// True when remote debugging is active for this browser.
        /// </summary>
        bool RemoteDebuggingActivated { get;  }

        /// <summary>
        /// DotNetBrowser events exposed under WebBrowser-style names so the presenter logic maps
        /// onto either browser.
        /// </summary>
        event StartLoadingFrameHandler Navigating;
        event ProvisionalLoadingFrameHandler Navigated;
        event FinishLoadingFrameHandler DocumentCompleted;
        event EventHandler AuthenticationCancelled;

        event FailLoadingFrameHandler NavigateError;
        /// <summary>
        /// Raised with posted form data; this is where a SAML response can be read.
        /// </summary>
        event PostDataHandler BeforeNavigate;
    }
}
