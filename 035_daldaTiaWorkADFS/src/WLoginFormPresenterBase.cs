/*
 * Drives a login form that hosts an embedded browser, and Initialize must run first to wire the
 * form's load, closing, load-failed and refresh events. On load it creates the browser through
 * WBrowserFactory, adds it to the form, validates LoginUrl, records its host and navigates. The
 * browser's navigation, response and client-certificate events are forwarded to empty virtual
 * hooks that subclasses override. Removed browsers wait in RemovedBrowsers until DisposeWebBrowser
 * disposes them. StopBrowserEventHandling mutes most forwarded events once a browser has been
 * removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using daldaTia.IWInterfaces;

namespace daldaTia.Work.ADFS
{
    public abstract class WLoginFormPresenterBase
    {
        #region Private Properties

        protected IWorkBrowserView WebBrowser { get; set; }

        protected string Host { get; set; }

        /// <summary>
        /// Tell if any error happened when navigating the login page
        /// </summary>
        protected bool NavErrorOccurred { get; set; }

        protected bool AuthCancelled { get; set; }

        /// <summary>
        /// Browsers taken off the form are held here until DisposeWebBrowser calls DisposeBrowser
        /// on each of them.
        /// </summary>
        protected List<IWorkBrowserView> RemovedBrowsers { get; set; }

        protected IViewLoginForm FormView { get; set; }

        /// <summary>
        /// Set true by RemoveWebBrowser and false by AddWebBrowser; while true, the navigation and
        /// response forwarders return before logging or calling their hooks.
        /// </summary>
        protected bool StopBrowserEventHandling { get; set; }

        #endregion

        #region Public Properties

        public string LoginUrl { get; set; }
        public string CallerID { get; set; }

        public bool RemoteDebuggingActivated => WebBrowser != null && WebBrowser.RemoteDebuggingActivated;

        #endregion

        #region Constructor

        protected WLoginFormPresenterBase(IViewLoginForm v)
        {
            FormView = v;
            RemovedBrowsers = new List<IWorkBrowserView>();
        }

        #endregion

        #region IWorkLoginFormPresenter Methods

        /// <summary>
        /// Each call adds the handlers again, so calling it twice would make every form event run
        /// twice.
        /// </summary>
        public void Initialize()
        {
            FormView.ViewLoad += FormView_ViewLoad;
            FormView.ViewClosing += FormView_ViewClosing;
            FormView.ViewLoadFailed += FormView_ViewLoadFailed;
            FormView.ViewRefreshBrowser += FormView_ViewRefreshBrowser;
        }

        /// <summary>
        /// Removal must come before disposal so the current browser lands in RemovedBrowsers and is
        /// disposed, not merely dropped. The data folder for CallerID is reset only after that. If
        /// a new browser cannot be created, the form closes instead of navigating.
        /// </summary>
        private void FormView_ViewRefreshBrowser(object sender, EventArgs e)
        {
            RemoveWebBrowser();
            DisposeWebBrowser();
            WBrowserFactory.ResetBrowserDataFolder.Invoke(this.CallerID);
            AddWebBrowser();
            if (WebBrowser == null)
            {
                FormView.CloseView();
                return;
            }
            StartNavigation(LoginUrl);
        }

        /// <summary>
        /// Closes the form and then detaches the browser directly. It does not unsubscribe its
        /// events or add it to RemovedBrowsers, so DisposeWebBrowser will not dispose this one.
        /// </summary>
        private void FormView_ViewLoadFailed(object sender, EventArgs e)
        {
            OnFinish();
            if (WebBrowser != null)
            {
                Logger.LogMessage("remove browser control from form");
                FormView.RemoveWebBrowser(WebBrowser);
                WebBrowser = null;
            }
        }

        protected void OnFinish()
        {
            Logger.LogMessage("force closing down the form");
            if ( WebBrowser != null )
            {
                Logger.LogMessage("stop browsing");
                WebBrowser.Stop();
            }
            FormView.CloseView();
        }

        /// <summary>
        /// Closing only detaches the browser; disposal is left to a later DisposeWebBrowser call.
        /// </summary>
        private void FormView_ViewClosing(object sender, FormClosingEventArgs e)
        {
            RemoveWebBrowser();
        }
        
        /// <summary>
        /// If no browser could be created, the form closes before InitView runs. The URL check runs
        /// after the browser is already on the form, and a malformed LoginUrl throws out of the
        /// load handler. Host keeps only the host name, without scheme, port or path.
        /// </summary>
        private void FormView_ViewLoad(object sender, EventArgs e)
        {
            AddWebBrowserOnLoad();

            if (WebBrowser == null)
            {
                FormView.CloseView();
                return;
            }

            FormView.InitView();

            NavErrorOccurred = false;
            AuthCancelled = false;

            if (!Uri.IsWellFormedUriString(LoginUrl, UriKind.Absolute))
                throw new UriFormatException(string.Format("invalid login url: {0}", LoginUrl));
            
            var uri = new Uri(LoginUrl);
            this.Host = uri.Host;

            Logger.LogMessage(string.Format("retrieved host '{0}' from url '{1}'", Host, LoginUrl));
            this.StartNavigation(LoginUrl);

            FormView.ActivateView();
        }

        /// <summary>
        /// Lets subclasses change how the browser is obtained at load time; the refresh path calls
        /// AddWebBrowser directly.
        /// </summary>
        protected virtual void AddWebBrowserOnLoad()
        {
            AddWebBrowser();
        }

        /// <summary>
        /// Assumes WebBrowser is set; both callers check it for null first.
        /// </summary>
        protected virtual void StartNavigation(string url)
        {
            Logger.LogMessage($"navigate to {url}");
            WebBrowser.Navigate(url);

            Logger.LogMessage("WebBrowser.Navigate returned");
        }

        /// <summary>
        /// Creates and initializes a browser only when none exists. Called with a browser present,
        /// it subscribes that browser's events again and adds it to the form again. A creation
        /// exception is logged and leaves WebBrowser null, which callers take as the signal to
        /// close the form.
        /// </summary>
        protected virtual void AddWebBrowser()
        {
            if (this.WebBrowser == null)
            {
                Logger.LogMessage("create browser control");
                try
                {
                    CreateBrowserInstance();
                }
                catch (Exception ex)
                {
                    Logger.LogMessage(ex.Message);
                    Logger.LogMessage(ex.StackTrace);
                    return;
                }

                WebBrowser.InitBrowser();

            }

            // Only browsers implementing IWebView2BrowserView feed the hooks; any other browser
            // raises nothing into this class.
            if (WebBrowser is IWebView2BrowserView wv2)
            {
                wv2.WorkNavigationStarting += WebView2Browser_WorkNavigationStarting;
                wv2.WorkNavigationCompleted += WebView2Browser_WorkNavigationCompleted;
                wv2.WorkWebResourceResponseReceived += WebView2Browser_WorkWebResourceResponseReceived;
                wv2.WorkClientCertificateRequested += WebView2Browser_WorkClientCertificateRequested;
            }

            // Cleared here so a fresh browser's events reach the hooks again after
            // RemoveWebBrowser muted them.
            StopBrowserEventHandling = false;
            Logger.LogMessage("add browser control to form");
            FormView.AddWebBrowser(WebBrowser);
        }

        private void WebView2Browser_WorkClientCertificateRequested(object sender, WorkClientCertificateRequestedEventArgs e)
        {
            Logger.LogMessage("Received client certificate requested event");
            OnClientCertificateRequested(sender, e);
        }

        /// <summary>
        /// Unlike the other forwarded events, certificate requests reach this hook even while
        /// StopBrowserEventHandling is set.
        /// </summary>
        protected virtual void OnClientCertificateRequested(object sender,
            WorkClientCertificateRequestedEventArgs e) { }

        private void WebView2Browser_WorkWebResourceResponseReceived(object sender, WorkWebResourceResponseReceivedEventArgs e)
        {
            // a known problem is that when login with iwsingleton, if user has already been logged-in, WebView2 may quickly
            // redirect to non-login page after iwsingleton navigates to the login url, which results the is_auth_error non-zero.
            // a workaround is that, we once redirected to non-login page, no more event would need to be handled by this handler.
            if (StopBrowserEventHandling)
                return;

            Logger.LogMessage($"Received web resource response, Request Uri: {e.Request?.Uri}, Request Method: {e.Request?.Method}, Response status code: {e.Response?.StatusCode}");
            OnWebResourceResponseReceived(sender, e);

        }

        protected virtual void OnWebResourceResponseReceived(object sender, WorkWebResourceResponseReceivedEventArgs e)
        {

        }

        private void WebView2Browser_WorkNavigationStarting(object sender, WorkNavigationStartingEventArgs e)
        {
            // a known problem is that when login with iwsingleton, if user has already been logged-in, WebView2 may quickly
            // redirect to non-login page after iwsingleton navigates to the login url, which results the is_auth_error non-zero.
            // a workaround is that, we once redirected to non-login page, no more event would need to be handled by this handler.
            if (StopBrowserEventHandling)
                return;

            Logger.LogMessage("Starting navigation to " + e.Uri);
            OnNavigationStarting(sender, e);
        }

        protected virtual void OnNavigationStarting(object sender, WorkNavigationStartingEventArgs e)
        {

        }

        private void WebView2Browser_WorkNavigationCompleted(object sender, WorkNavigationCompletedEventArgs e)
        {
            // a known problem is that when login with iwsingleton, if user has already been logged-in, WebView2 may quickly
            // redirect to non-login page after iwsingleton navigates to the login url, which results the is_auth_error non-zero.
            // a workaround is that, we once redirected to non-login page, no more event would need to be handled by this handler.
            if (StopBrowserEventHandling)
                return;

            Logger.LogMessage($"Navigation completed, IsSuccess: {e.IsSuccess}, WebErrorStatus: {e.WebErrorStatus}");
            OnNavigationCompleted(sender, e);
        }

        protected virtual void OnNavigationCompleted(object sender, WorkNavigationCompletedEventArgs e)
        {

        }

        /// <summary>
        /// The default browser comes from the factory's WebView2 delegate keyed by CallerID; a
        /// subclass can override this to create another kind.
        /// </summary>
        protected virtual void CreateBrowserInstance()
        {
            this.WebBrowser = WBrowserFactory.CreateWebView2.Invoke(CallerID);
        }

        protected void StopWebBrowser()
        {
            if ( WebBrowser != null )
            {
                Logger.LogMessage("stop browsing");
                WebBrowser.Stop();
            }
        }

        /// <summary>
        /// Unsubscribes the navigation and response handlers, but not the certificate handler. It
        /// then mutes forwarding, stops and detaches the browser, and parks it in RemovedBrowsers
        /// for later disposal. With no browser it does nothing.
        /// </summary>
        protected virtual void RemoveWebBrowser()
        {
            if (WebBrowser != null)
            {
                if (WebBrowser is IWebView2BrowserView wv2)
                {
                    wv2.WorkNavigationStarting -= WebView2Browser_WorkNavigationStarting;
                    wv2.WorkNavigationCompleted -= WebView2Browser_WorkNavigationCompleted;
                    wv2.WorkWebResourceResponseReceived -= WebView2Browser_WorkWebResourceResponseReceived;

                }
                StopBrowserEventHandling = true;
                Logger.LogMessage("remove browser control from form");
                WebBrowser.Stop();
                FormView.RemoveWebBrowser(WebBrowser);
                RemovedBrowsers.Add(WebBrowser);
                WebBrowser = null;
            }
        }

        /// <summary>
        /// A browser still attached here is only dropped and logged, not disposed. A failure
        /// disposing one removed browser is logged so the remaining ones are still tried.
        /// </summary>
        protected void DisposeWebBrowser()
        {
            if (WebBrowser != null)
            {
                Logger.LogMessage("Error: WebBrowser was not removed prior to form closed");
                WebBrowser = null;
            }

            if (RemovedBrowsers.Any())
            {
                foreach (var wb in this.RemovedBrowsers)
                {
                    try
                    {
                        wb.DisposeBrowser();
                        Logger.LogMessage("disposed WebBrowser instance");
                    }
                    catch (Exception ex)
                    {
                        Logger.LogMessage(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the sizing only while the form is transparent and then makes it opaque, so it sizes
        /// once per form. Width is the DPI-scaled base (750 at 32-pixel icons, 1125 at 48) capped
        /// at 58% of the working area, but at least 640. Height applies 0.58 to the same bounds.
        /// E.g. 32-pixel icons and a 1024-wide area give min(750, 593) raised to 640, and height
        /// max(371, 343) = 371.
        /// </summary>
        protected void ShowFormView()
        {
            if (FormView.Transparent)
            {
                Logger.LogMessage("show login form");
                var ratio = (float) 0.58;
                var fourThreeSize = 750 * SystemInformation.IconSize.Width / 32;
                var minimumSize = 640;
                var widthpercentScreen = (int) (SystemInformation.WorkingArea.Width * ratio);
                FormView.ViewClientSize = new System.Drawing.Size(
                    Math.Max(minimumSize, Math.Min(fourThreeSize, widthpercentScreen)),
                    Math.Max((int) (minimumSize * ratio),
                        Math.Min((int) (fourThreeSize * ratio), (int) (widthpercentScreen * ratio))));
                FormView.Transparent = false;
                FormView.CenterToDisplay();
            }

            // Requires a browser; the caption is replaced only when the page reports a non-empty
            // title.
            var title = WebBrowser.DocumentTitle;
            
            Logger.LogMessage(string.Format("document title: {0}", title));
            if (!string.IsNullOrEmpty(title))
                FormView.FormCaption = title;
        }

        #endregion
    }
}
