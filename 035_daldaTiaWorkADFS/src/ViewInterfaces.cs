/*
 * Declares the two view contracts the presenter works through. The first is a login form with its
 * URL, timer, browser hosting, sizing and lifecycle events. The second is a browser control that
 * re-exposes navigation, progress, error and post-data events along with the document, title and
 * ready state.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace daldaTia.Work.ADFS
{
    public interface IViewADFSLoginForm
    {
        ADFSLoginForm Object { get; }

        string LoginUrl { get; set; }

        string SAML { get; set; }
        
        int Timeout { get; set; }
        
        string FormCaption { get; set; }

        DialogResult ShowDialog();

        long ParentWindow { get; set; }

        /// <summary>
        /// Starting the timer makes the view raise ViewTick, which the presenter uses to detect an
        /// idle page.
        /// </summary>
        void StartTimer();
        void StopTimer();
        void InitView();
        /// <summary>
        /// The presenter passes the same instance to RemoveWebBrowser when detaching the browser.
        /// </summary>
        void AddWebBrowser(IViewWebBrowser2 browser);
        void RemoveWebBrowser(IViewWebBrowser2 browser);
        void CloseView();
        /// <summary>
        /// While true, the presenter resizes, captions and centres the form on the next completed
        /// document that does not finish, then sets it to false.
        /// </summary>
        bool Transparent { get; set; }
        Size ViewClientSize { get; set; }
        Size ViewSize { get; set; }
        void CenterToDisplay();
        void ActivateView();

        event System.EventHandler ViewLoad;
        event System.EventHandler ViewTick;
        event System.Windows.Forms.FormClosingEventHandler ViewClosing;
        /// <summary>
        /// The presenter handles this by closing the view and detaching its browser.
        /// </summary>
        event System.EventHandler ViewLoadFailed;
    }
}


namespace daldaTia.Work.ADFS
{
    // view interface for the web browser control
    public interface IViewWebBrowser2
    {
        WebBrowser2 Object { get; }

        void InitBrowser();

        void Navigate(string urlString);

        WebBrowserReadyState ReadyState { get; }

        bool IsBusy { get; }

        string DocumentText { get; set; }
        string DocumentTitle { get; }

        IfIWorkHtmlDocument Document { get; }

        void Stop();

        void Dispose();

        bool IsDisposed { get; }

        bool ScriptErrorsSuppressed { get; set; }

        // re-create important events in the web control for the presenter's consumption.
        event WebBrowserNavigatingEventHandler Navigating;
        event WebBrowserNavigatedEventHandler Navigated;
        event WebBrowserDocumentCompletedEventHandler DocumentCompleted;
        event CancelEventHandler NewWindow;
        event WebBrowserProgressChangedEventHandler ProgressChanged;
        event WebBrowserNavigateErrorEventHandler NavigateError;
        /// <summary>
        /// The URL, flags, frame name, post data and headers are passed by reference, and the
        /// handler may set cancel.
        /// </summary>
        event WebBrowserBeforeNavigate2EventHandler BeforeNavigate2;
    }
}
