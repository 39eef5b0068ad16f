/*
 * Hosts an embedded web browser inside a login form, sends it to the form's login URL, and
 * captures a base64 SAML response whose audience host matches the host of that URL. Initialize
 * subscribes to the form view's load, tick, closing and load-failed events. The load handler
 * creates the browser, hooks its navigation events and starts navigating. A response is taken
 * either from outgoing post data in BeforeNavigate2 or from a "samlresponse" form field in a
 * completed document; on a match it is stored in SAML and OnFinish stops the browser and closes
 * the view. Timer ticks, navigation errors and 404 statuses also end the session, and
 * per-executable browser feature-control values are written to the current user's registry before
 * any browser exists.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security;
using System.Security.AccessControl;
using System.Text;
using System.Windows.Forms;

using Microsoft.Win32;

using DotNetBrowser;
using DotNetBrowser.Events;

using daldaTia.Work;

namespace daldaTia.Work.ADFS
{
    /// <summary>
    /// The presenter owns the browser control from the form's load until the form closes, and
    /// Dispose only disposes a control it still holds.
    /// </summary>
    public class ADFSLoginFormPresenter: IDisposable
    {
        #region protected members

        /// <summary>
        /// Holds the decoded SAML XML text, or empty until a response whose audience host matches
        /// Host is found; read and written through the SAML property.
        /// </summary>
        protected string m_saml;
        /// <summary>
        /// Guards m_saml, and is also taken around the tick handler's check-and-reset of
        /// NavEventCount and around the timer stop in DocumentCompleted.
        /// </summary>
        protected object m_samlLock = new object();
        /// <summary>
        /// Counts Navigated, ProgressChanged and NavigateError events since the last timer tick;
        /// zero at a tick means the page has gone quiet.
        /// </summary>
        protected int NavEventCount { get; set; }
        /// <summary>
        /// Set by NavigateError and cleared on load; when set, the next completed document finishes
        /// the session instead of showing the form.
        /// </summary>
        protected bool NavErrorOccurred { get; set; }
        /// <summary>
        /// Host part of the login URL, compared case-insensitively with each SAML audience host;
        /// ViewLoad refuses to navigate when it is empty.
        /// </summary>
        protected string Host { get; set; }

        protected IViewADFSLoginForm FormView { get; set; }
        protected IViewWebBrowser2   WebBrowser  { get; set; }

        #endregion


        #region public methods

        /// <summary>
        /// The constructor only stores the view; Initialize must run before the view loads, or no
        /// handlers are attached.
        /// </summary>
        public ADFSLoginFormPresenter(IViewADFSLoginForm view)
        {
            FormView = view;
            m_saml = "";
            WebBrowser = null;
            Host = "";
            NavErrorOccurred = false;
            NavEventCount = 0;
        }

        /// <summary>
        /// Feature-control values are written first so they are in the registry before ViewLoad
        /// creates the browser control.
        /// </summary>
        public void Initialize()
        {
            SetBrowserFeatureControl();

            FormView.ViewLoad += FormView_ViewLoad;
            FormView.ViewTick += FormView_ViewTick;
            FormView.ViewClosing += FormView_ViewClosing;
            FormView.ViewLoadFailed += FormView_ViewLoadFailed;
        }

        private void FormView_ViewLoadFailed(object sender, EventArgs e)
        {
            // close the form as if the navigation had finished, then detach
            // the browser control from the form.
            OnFinish();

            if(WebBrowser != null)
            {
                Logger.LogMessage("remove browser control from form");
                FormView.RemoveWebBrowser(WebBrowser);
                WebBrowser = null;
            }
        }

        /// <summary>
        /// Unhooks, removes and disposes the browser so its events no longer reach this presenter
        /// once the form closes.
        /// </summary>
        protected void FormView_ViewClosing(object sender, FormClosingEventArgs e)
        {
            RemoveWebBrowser();
        }

        /// <summary>
        /// For example, if three events arrived since the previous tick, the count is reset to 0
        /// and the timer keeps running; if none arrived at the next tick, the timer stops and the
        /// form finishes.
        /// </summary>
        protected void FormView_ViewTick(object sender, EventArgs e)
        {
            // there is a chance to miss the ending document by the stoptimer method,
            // since it takes a second or so to stop the timer. So double check the
            // event tally here.
            bool bDone = false;

            lock(m_samlLock)
            {
                if(NavEventCount == 0)
                {
                    FormView.StopTimer();
                    bDone = true;
                }

                NavEventCount = 0;
            }

            // OnFinish runs after the lock is released, so the browser is stopped and the view
            // closed without holding m_samlLock.
            if(bDone)
                OnFinish();
        }


        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            IWorkGC.SuppressFinalize(this);
        }

        /// <summary>
        /// Nothing is released when disposing is false; any exception from disposing the browser is
        /// swallowed so Dispose itself does not throw.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(disposing)
            {
                try
                {
                    WebBrowser?.Dispose();
                }
                catch { }
            }
        }

        #endregion


        #region form view event handling

        protected void FormView_ViewLoad(object sender, EventArgs e)
        {
            // we do not use the form's OnLoad for this purpose because the 
            // browser control initialization requires the form's native handle which
            // is not presend in the constructor.
            AddWebBrowser();

            // AddWebBrowser leaves WebBrowser null when creation threw, so the view is closed
            // before the timer starts or any URL check runs.
            if(WebBrowser == null)
            {
                FormView.CloseView();
                return;
            }
            FormView.InitView();

            // Both counters are reset before the timer starts, so a reload does not inherit events
            // or an error flag from an earlier load.
            NavEventCount = 0;
            NavErrorOccurred = false;

            FormView.StartTimer();

            // keep this test / exception here, instead of at the method start.
            // We want to clean up in a consistent fashion - eg the timer, etc. 
            if (string.IsNullOrEmpty(FormView.LoginUrl))
                throw new InvalidOperationException("null Login Url");

            Host = GetHostFromUrl(FormView.LoginUrl);
            if (string.IsNullOrEmpty(Host))
                throw new InvalidOperationException("null host");

            Logger.LogMessage($"retrieved host '{Host}' from url '{FormView.LoginUrl}'");
            // When this option is set, the session is ended here before navigating and again in
            // RemoveWebBrowser after the control is disposed.
            if( WLoginOptions.SupressCookiePersist )
                WinInetHelper.EndBrowserSession();

            // Everything after this call happens in the browser event handlers hooked in
            // AddWebBrowser and in the timer tick.
            WebBrowser.Navigate(FormView.LoginUrl);
            Logger.LogMessage("WebBrowser.Navigate returned");
            FormView.ActivateView();
        }

        #endregion


        #region public members

        /// <summary>
        /// Both accessors take m_samlLock, the same lock used by the tick handler and the timer
        /// stop.
        /// </summary>
        public string SAML
        {
            get
            {
                lock(m_samlLock)
                    return m_saml;
            }

            set
            {
                lock(m_samlLock)
                    m_saml = value;
            }
        }

        #endregion


        #region protected methods

        protected virtual string GetHostFromUrl(string url)
        {
            string host = string.Empty;

            var parts = url.Split('/');
            foreach (var item in parts)
            {
                if ( !string.IsNullOrEmpty(item) 
                     && !item.StartsWith("https:") 
                     && !item.StartsWith("http:"))
                {
                    var port = item.IndexOf(':');
                    if (port == -1)
                    {
                        host = item;
                        break;
                    }

                    host = item.Substring(0, port);
                    break;
                }
            }
            return host;
        }

        /// <summary>
        /// A new control is created and InitBrowser called only when none is held; if creation
        /// throws, the error is logged and WebBrowser stays null, which ViewLoad checks.
        /// </summary>
        protected virtual void AddWebBrowser()
        {
            if (WebBrowser == null)
            {
                Logger.LogMessage("create browser control");
                try
                {
                    WebBrowser = WebBrowser2.CreateInstance();
                }
                catch (Exception ex)
                {
                    Logger.LogMessage(ex.Message);
                    Logger.LogMessage(ex.StackTrace);
                    return;
                }
                WebBrowser.InitBrowser();
            }

            // These seven subscriptions are mirrored by the unsubscriptions in RemoveWebBrowser.
            WebBrowser.Navigating += WebBrowser_Navigating;
            WebBrowser.Navigated += WebBrowser_Navigated;
            WebBrowser.ProgressChanged += WebBrowser_ProgressChanged;
            WebBrowser.NavigateError += WebBrowser_NavigateError;
            WebBrowser.NewWindow += WebBrowser_NewWindow;
            WebBrowser.DocumentCompleted += WebBrowser_DocumentCompleted;
            WebBrowser.BeforeNavigate2 += WebBrowser_BeforeNavigate2;

            Logger.LogMessage("add browser control to form");
            FormView.AddWebBrowser(WebBrowser);
        }

        /// <summary>
        /// Looks for a samlresponse field in the post data of an outgoing navigation; cancel is
        /// never set, so the navigation itself always proceeds.
        /// </summary>
        protected void WebBrowser_BeforeNavigate2(object sender, ref object URL, ref object flags
                                    , ref object targetFrameName, ref object postData
                                    , ref object headers, ref bool cancel)
        {
            Logger.LogMessage($"BeforeNavigate2: {URL}");

            if (postData == null)
            {
                Logger.Debug("PostData: null");
                return;
            }

            // the postData is a byte array, but many of them are nul terminated strings
            // with the nul teminator being part of the array. We need to remove all the
            // null terminators at the end.
            var bytes = (byte[])postData;
            // For example, 10 bytes ending in two zero bytes leave count at 8, and only those 8
            // bytes are decoded as UTF-8.
            var count = bytes.Length;
            while(count > 0 && bytes[count - 1] == 0 )
            {
                --count;
            }

            if( count == 0 )
            {
                Logger.Debug("PostData: empty after trimming ending zeros");
                return;
            }

            string strPostData = Encoding.UTF8.GetString(bytes, 0, count);
            Logger.Debug($"PostData: {count} bytes");

            // samlresponse=hthghgf4t%3djfjjfd => hthghgf4t%3djfjjfd
            int index = strPostData.IndexOf("samlresponse=", StringComparison.OrdinalIgnoreCase);
            // The name is matched case-insensitively, so "SAMLResponse=" is also found; only its
            // first occurrence is used.
            if (index < 0)
            {
                Logger.Debug("not found");
                return;
            }

            strPostData = strPostData.Substring(index + "samlresponse=".Length);
            Logger.Debug("removed name");
            Logger.Debug($"remaining length: {strPostData.Length}");

            //hthghgf4t%3djfjjfd&helloWorld=helloWorld => hthghgf4t%3djfjjfd
            if ((index = strPostData.IndexOf('&')) >= 0)
            {
                strPostData = strPostData.Substring(0, index);
                Logger.Debug("removed other name-value pairs");
                Logger.Debug($"remaining length: {strPostData.Length}");
            }

            //hthghgf4t%3djfjjfd => hthghgf4t=jfjjfd
            string samlResponse = Uri.UnescapeDataString(strPostData);

            // On a host match the browser is stopped and the form closed; otherwise navigation
            // continues and the completed document is checked as well.
            if (ProcessSamlResponse(samlResponse))
                OnFinish();
        }

        /// <summary>
        /// Returns false for null or empty input. The character references "&amp;#x2b;" and
        /// "&amp;#x3d;" are turned back into '+' and '=' before base64 decoding, and the bytes are
        /// read as UTF-8. Any exception, such as invalid base64, is logged and yields false. The
        /// result is true when any audience host equals Host, and SAML then holds the decoded text.
        /// </summary>
        protected bool ProcessSamlResponse(string base64saml)
        {
            bool bValid = false;
            try
            {
                if (string.IsNullOrEmpty(base64saml))
                    return false;

                Logger.Debug($"encoded SAML response length: {base64saml.Length}");
                base64saml = base64saml.Replace("&#x2b;", "+").Replace("&#x3d;", "=");

                byte[] samlTokenArray = Convert.FromBase64String(base64saml);
                string samlResponse = Encoding.UTF8.GetString(samlTokenArray);
                Logger.Debug($"SAML response decoded, length: {samlResponse.Length}");
                var audiences = SamlToken.GetAudience(samlResponse);
                if (audiences != null)
                {
                    foreach (var audience in audiences)
                    {
                        Logger.LogMessage($"extracted audience: {audience}");
                        var urlHost = "";

                        // safeguard against the audience string not having a scheme prefix:
                        // prepend "https://" if this is not a well-formed url, so the uri
                        // can be successfully constructed to get the host component.
                        var checkUrl = audience;
                        if( !Uri.IsWellFormedUriString(checkUrl,UriKind.Absolute) )
                        {
                            checkUrl = checkUrl.Insert(0, "https://");
                        }
                        if (Uri.IsWellFormedUriString(checkUrl, UriKind.Absolute))
                        {
                            var hosturi = new Uri(checkUrl);
                            urlHost = hosturi.Host;
                        }

                        // Every audience is checked, and the loop does not stop at the first
                        // match.
                        if (string.Compare(urlHost, Host, ignoreCase: true) == 0)
                        {
                            Logger.LogMessage($"saml response matches host {Host}");
                            SAML = samlResponse;
                            bValid = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogMessage(ex.Message);
            }
            return bValid;
        }

        /// <summary>
        /// Only logs; the event is not cancelled.
        /// </summary>
        protected void WebBrowser_NewWindow(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Logger.LogMessage("New window created");
        }

        /// <summary>
        /// Every error counts as an event and sets NavErrorOccurred. A 404 finishes at once; any
        /// other status waits for DocumentCompleted, which then finishes because the flag is set.
        /// statusCode is unboxed as an int.
        /// </summary>
        protected void WebBrowser_NavigateError(object sender
                                    , ref object url, ref object frame, ref object statusCode
                                    , ref bool cancel)
        {
            Logger.LogMessage($"Navigation to {url} failed with status code {statusCode}");
            NavErrorOccurred = true;
            NavEventCount++;

            if ((int)statusCode == 404)
            {
                Logger.LogMessage($"non-recoverable error encountered, terminate navigation.");
                // force closing when the error is a 404, eg the login url is not found.
                OnFinish();
            }
        }

        protected void WebBrowser_ProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
        {
            Logger.LogMessage(
                $"Progress changed: {e.CurrentProgress} out of {e.MaximumProgress} bytes downloaded");
            // Progress events keep the tick handler from treating the page as idle.
            NavEventCount++;
        }

        /// <summary>
        /// The timer is stopped first, under the lock, so a tick cannot finish the form while the
        /// document is examined. The form fields are walked only when the lower-cased text contains
        /// both "samlresponse" and "form".
        /// </summary>
        protected void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            Logger.LogMessage(
                $"Document download completed: event url({e.Url}), ready state({WebBrowser.ReadyState.ToString()}), isbusy({WebBrowser.IsBusy})");

            lock (m_samlLock)
            {
                FormView.StopTimer();
            }

            bool bDone = false;

            string htmlDocument = WebBrowser.DocumentText.ToLower();
            Logger.Debug($"Completed HTML Document, length: {htmlDocument.Length}");
            if (htmlDocument.Contains("samlresponse") && htmlDocument.Contains("form"))
            {
                // only walk the document's forms when the document text holds
                // the key strings "samlresponse" and "form".
                if (ProcessSamlResponse(WebBrowser.Document))
                    bDone = true;
            }

            // A match or any earlier navigation error ends the session; otherwise the page is
            // assumed to need user input.
            if (bDone || NavErrorOccurred)
                OnFinish();
            else
            {
                // show the window, without closing it down. There are redirected
                // locations where the user keys in credentials, and we wait here
                // until we get the expected response. Resize the window, set its
                // caption from the document title and show it.

                if (FormView.Transparent)
                {
                    Logger.LogMessage("show login form");
                    // The width is 750 pixels scaled by icon size, clamped between 640 and 58% of
                    // the working-area width, and the height is 58% of each bound. For example,
                    // with 32-pixel icons on a 1280-wide area, maxwidth is 742, so the client size
                    // becomes 742 by 430.
                    var ratio = 0.58f;
                    var fixedwidth = 750 * SystemInformation.IconSize.Width / 32;
                    var minwidth = 640;
                    var maxwidth = (int)(SystemInformation.WorkingArea.Width * ratio);
                    FormView.ViewClientSize = new Size(
                        Math.Max(minwidth, Math.Min(fixedwidth, maxwidth)),
                        Math.Max((int)(minwidth * ratio), Math.Min((int)(fixedwidth * ratio), (int)(maxwidth * ratio))));


                    var formCaption = WebBrowser.DocumentTitle;
                    Logger.LogMessage($"document title: {formCaption}");
                    // An empty document title leaves the current caption unchanged.
                    if (!string.IsNullOrEmpty(formCaption))
                        FormView.FormCaption = formCaption;

                    // Clearing Transparent makes this sizing and centring run only on the first
                    // completed document that does not finish the session.
                    FormView.Transparent = false;
                    FormView.CenterToDisplay();
                }
            }
        }

        /// <summary>
        /// Returns false when the document has no form collection. Forms are scanned in order, and
        /// the scan stops at the first form child whose subtree yields a matching response.
        /// </summary>
        protected bool ProcessSamlResponse(IfIWorkHtmlDocument document)
        {
            if (document.Forms == null)
                return false;

            bool bValid = false;
            for (int i = 0, count = document.Forms.Count; i < count; i++)
            {
                var form = document.Forms[i];
                if (form.Children != null)
                {
                    for (int j = 0, count1 = form.Children.Count; j < count1; j++)
                    {
                        var elem = form.Children[j];
                        if (ProcessSamlResponse(elem))
                        {
                            bValid = true;
                            break;
                        }
                    }

                    if (bValid)
                        break;
                }
            }

            return bValid;
        }

        /// <summary>
        /// An element whose name attribute equals "samlresponse", ignoring case, has its value
        /// attribute processed, and its children are not searched. Any other element recurses into
        /// every child without stopping early, so each named field in the subtree is processed.
        /// </summary>
        private bool ProcessSamlResponse(IfIWorkHtmlElement elem)
        {
            if (elem == null)
                return false;

            var name = elem.GetAttribute("name");
            if(string.IsNullOrEmpty(name) || string.Compare(name, "samlresponse", true) != 0)
            {
                if(elem.Children == null || elem.Children.Count == 0 )
                    return false;

                bool bFound = false;
                for (int i = 0, count = elem.Children.Count; i < count; i++)
                {
                    var child = elem.Children[i];
                    if (ProcessSamlResponse(child))
                        bFound = true;
                }
                return bFound;
            }

            Logger.Debug("found element with name 'samlresponse'");
            return ProcessSamlResponse(elem.GetAttribute("value"));
        }


        /// <summary>
        /// Reached from BeforeNavigate2, DocumentCompleted, NavigateError, the tick handler and
        /// ViewLoadFailed. It stops the browser only if one is held, then always asks the view to
        /// close.
        /// </summary>
        protected void OnFinish()
        {
            Logger.LogMessage("force closing down the form");
            if (WebBrowser != null)
            {
                Logger.LogMessage("stop browsing");
                WebBrowser.Stop();
            }
            FormView.CloseView();
        }

        protected void WebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            Logger.LogMessage($"Navigated to {e.Url}");
            NavEventCount++;
        }

        /// <summary>
        /// Navigating only logs and is not added to NavEventCount.
        /// </summary>
        protected void WebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            Logger.LogMessage($"Navigating to {e.Url}");
        }


        /// <summary>
        /// Does nothing when no control is held. Otherwise it unhooks the handlers before
        /// disposing, so no event reaches this presenter from a disposed control.
        /// </summary>
        protected virtual void RemoveWebBrowser()
        {
            // remove and dispose the control
            if (WebBrowser != null)
            {
                WebBrowser.Navigating -= WebBrowser_Navigating;
                WebBrowser.Navigated -= WebBrowser_Navigated;
                WebBrowser.DocumentCompleted -= WebBrowser_DocumentCompleted;
                WebBrowser.ProgressChanged -= WebBrowser_ProgressChanged;
                WebBrowser.NavigateError -= WebBrowser_NavigateError;
                WebBrowser.NewWindow -= WebBrowser_NewWindow;
                WebBrowser.BeforeNavigate2 -= WebBrowser_BeforeNavigate2;

                Logger.LogMessage("remove browser control from form");
                FormView.RemoveWebBrowser(WebBrowser);
                Logger.LogMessage("dispose browser control");
                WebBrowser.Dispose();

                WebBrowser = null;

                if( WLoginOptions.SupressCookiePersist )
                    WinInetHelper.EndBrowserSession();
            }
        }

        // Root key - HKEY_CURRENT_USER
        // subkey - \Software\Microsoft\Internet Explorer\Main\FeatureControl\<FeatureName>
        // where - <FeatureName> is:
        //  "FEATURE_BROWSER_EMULATION" = 4-byte DWORD
        //  "FEATURE_SCRIPTURL_MITIGATION" = 4-byte DWORD
        protected virtual void SetBrowserFeatureControl()
        {
            // The value name is the executable file name, so the settings apply to every process
            // started from an executable of that name.
            string exepath = IWorkProcess.GetCurrentProcess().MainModule.FileName;
            string exename = Path.GetFileName(exepath);

            // if debugging in the VS designer, don't do this. The exename will be devenv.exe
            // lower priority on the scale, but still worth a shot - the form designer process.
            if (string.Compare(exename, "devenv.exe", true) == 0
                || string.Compare(exename, "XDesProc.exe", true) == 0)
                return;

            // The emulation value comes from GetBrowserEmulationMode, and script-URL mitigation is
            // set to 1.
            SetBrowserFeatureControlKey("FEATURE_BROWSER_EMULATION", exename, GetBrowserEmulationMode());
            SetBrowserFeatureControlKey("FEATURE_SCRIPTURL_MITIGATION", exename, 1);
        }

        /// <summary>
        /// Reads svcVersion, then Version, from the machine key, and falls back to 7 when the key
        /// or both values are absent. The part before the first dot is multiplied by 1000; for
        /// example, a first part of 9 gives 9000, and a part that does not parse gives 0.
        /// </summary>
        protected virtual UInt32 GetBrowserEmulationMode()
        {
            int browserMode = 0;

            // this mode / value will match the user's version of IE - internet explorer,
            // matching IE version and trident/mshtml version of the control.
            using (var key = IWorkRegistry.LocalMachine().OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer"
                                        , RegistryKeyPermissionCheck.ReadSubTree
                                        , RegistryRights.QueryValues))
            {
                var ver = key?.GetValue("svcVersion") ?? key?.GetValue("Version") ?? 7;

                int.TryParse(ver.ToString().Split('.')[0], out browserMode);
            }

            return (UInt32)(browserMode * 1000); 
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it. Any failure, such as missing write access, is
        /// swallowed so that the login can still proceed without the setting.
        /// </summary>
        protected virtual void SetBrowserFeatureControlKey(string feature, string appName, UInt32 value)
        {
            try
            {
                using (var key = IWorkRegistry.CurrentUser().CreateSubKey(
                                    @"Software\Microsoft\Internet Explorer\Main\FeatureControl\" + feature,
                                    RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    key.SetValue(appName, value, RegistryValueKind.DWord);
                }
            }
            catch { }
        }
        #endregion
    }
}
