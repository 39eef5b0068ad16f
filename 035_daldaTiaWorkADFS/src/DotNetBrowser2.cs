using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DotNetBrowser;
using DotNetBrowser.WinForms;
using daldaTia.Utilities;
using System.IO;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Work.ADFS
{
    [ExcludeFromCodeCoverage]
    public class DotNetBrowser2 : WinFormsBrowserView, IDotNetBrowserView
    {
        private static int _cInstance = 0;
        private static IDotNetBrowserRemoteDebugging _remoteDebugging = null;

        public static int InstanceCount { get { return _cInstance; } }
        private static void AddInstance()
        {
            _cInstance++;
        }

        protected BrowserView BrowserView
        {
            get
            {
                return this;
            }
        }

        protected DotNetBrowser2Presenter Presenter { get; set; }

        protected bool PersistCache { get; set; }

        // test should be mocked
        public static Func<bool, string, IDotNetBrowserView> CreateInstance { get; set; } = (bool persistCache, string callerId) =>
        {
            // unit test constraints:
            // 1.we can move the below code to the presenter, but we prefer to keep the below code in this subclass:
            //   so that we can mock the presenter and only test the below code
            BrowserPreferences.SetChromiumDir((new ReadRegCustom()).ADFSChromiumDirectory);
            // Upper-casing with the invariant culture makes the later "IWSINGLETON" checks
            // independent of how the process name is cased.
            string callerAppID = IWorkProcess.GetCurrentProcess().ProcessName.ToUpperInvariant();
            List<string> switches = new List<string>
            {
                "--lang=" + Locale.GetUserDefaultUILanguageName(),
                "--disable-gpu"
            };
            // start remote debugging
            if (null == _remoteDebugging)
                _remoteDebugging = DotNetBrowserRemoteDebugging.CreateInstance();

            // enable remote debugging
            if (callerAppID == "IWSINGLETON" && _remoteDebugging.IsAllowed)
            {
                // The port is fixed, so only one browser process can listen on it at a time.
                switches.Add("--remote-debugging-port=9223");
                _remoteDebugging.Activate();
            }
            BrowserPreferences.SetChromiumSwitches(switches.ToArray());

            // start logging (chatty mode)
            if (Logger.IsDebugEnabled)
            {
                LoggerProvider.Instance.LoggingEnabled = true;
                LoggerProvider.Instance.FileLoggingEnabled = true;
                LoggerProvider.Instance.OutputFile = Logger.DotNetBrowserLogFile;
            }

            // unit test constraints:
            // 2.here, we need BrowserFactory.Create() to create a real or mock (not null) browser:
            //   so that we can call "new BrowserView2(browser)" to get the right object
            //
            // shared instance of DotNetBrowser must specify id
            if (string.IsNullOrEmpty(callerId))
            {
                callerId = callerAppID;
                if (callerId != "IWSINGLETON")
                    persistCache = false;
            }
            var b = new DotNetBrowser2(
                BrowserFactory.Create(new BrowserContext(new BrowserContextParams(Path.Combine
                    (BrowserPreferences.GetDefaultDataDir(), $"ADFS.{callerId}.{(_cInstance == 0 ? 0 : 1)}")) {
                    // don't cache cookies:
                    // 1.can't reset POST data via WebBrowser
                    //   a.Invoke LoadURLParams
                    //   b.DotNetBrowser overriden CreateHTMLObjectElement raises "Incorrect number of arguments"
                    // 2.because ADFS rolling code expires in 1min, if we store and reload cookies, the reloaded
                    //   cached cookie won't work because rolling code expires
                    StorageType = persistCache ? StorageType.DISK : StorageType.MEMORY
                })))
            {
                // PersistCache must match the storage type above; Dispose saves cookies only when
                // it is true.
                PersistCache = persistCache
            };
            return b;
        };

        public DotNetBrowser2(Browser value) : base(value)
        {
            Presenter = new DotNetBrowser2Presenter(this);
            // Fill docking makes the browser occupy the whole client area of the form it is added
            // to.
            Dock = DockStyle.Fill;
            // for debug
            AddInstance();
        }

        // IDotNetBrowserView events
        public event DotNetBrowser.Events.StartLoadingFrameHandler Navigating;
        public event DotNetBrowser.Events.ProvisionalLoadingFrameHandler Navigated;
        public event DotNetBrowser.Events.FinishLoadingFrameHandler DocumentCompleted;
        public event EventHandler AuthenticationCancelled;
        public event DotNetBrowser.Events.FailLoadingFrameHandler NavigateError;
        public event PostDataHandler BeforeNavigate;

        public string DocumentTitle => BrowserView.Browser.Title;
        public bool RemoteDebuggingActivated { get { return null != _remoteDebugging && _remoteDebugging.Activated; } }

        // IDotNetBrowserView methods
        public void Navigate(string url)
        {
            Presenter.Navigate(url);
        }

        public void Navigate(string url, string postData, string extraHeaders)
        {
            Presenter.Navigate(url, postData, extraHeaders);
        }

        public void InitBrowser()
        {
            Presenter.Initialize();
            // Presenter.Initialize runs first, so the browser and network delegate hooks exist
            // before these forwarding handlers are attached.
            Presenter.FailLoadingFrameEvent += Presenter_FailLoadingFrameEvent;
            Presenter.FinishLoadingFrameEvent += Presenter_FinishLoadingFrameEvent;
            Presenter.ProvisionalLoadingFrameEvent += Presenter_ProvisionalLoadingFrameEvent;
            Presenter.StartLoadingFrameEvent += Presenter_StartLoadingFrameEvent;
            Presenter.PostDataReceived += Presenter_PostDataReceived;
            Presenter.LoginCancelled += Presenter_LoginCancelled;
        }

        private void Presenter_LoginCancelled(object sender, EventArgs e)
        {
            AuthenticationCancelled?.Invoke(sender, EventArgs.Empty);
        }

        private void Presenter_StartLoadingFrameEvent(object sender, DotNetBrowser.Events.StartLoadingArgs e)
        {
            Navigating?.Invoke(sender, e);
        }

        private void Presenter_ProvisionalLoadingFrameEvent(object sender, DotNetBrowser.Events.ProvisionalLoadingArgs e)
        {
            Navigated?.Invoke(sender, e);
        }

        private void Presenter_PostDataReceived(object sender, WDataPostingEventArgs e)
        {
            BeforeNavigate?.Invoke(sender, e);
        }

        // for remote debugging
        // "about:blank" loads first
        private void Presenter_FinishLoadingFrameEvent(object sender, DotNetBrowser.Events.FinishLoadingEventArgs e)
        {
            DocumentCompleted?.Invoke(sender, e);
            // This relies on _remoteDebugging having been created in CreateInstance. Debug itself
            // returns at once unless debugging is activated.
            _remoteDebugging.Debug(BrowserView.Browser);
        }

        private void Presenter_FailLoadingFrameEvent(object sender, DotNetBrowser.Events.FailLoadingEventArgs e)
        {
            NavigateError?.Invoke(sender, e);
        }

        public void Stop()
        {
            Presenter.Stop();
        }

        #region IDisposable Support
        void IDotNetBrowserView.Dispose()
        {
            // Handlers are detached before the presenter is disposed, so no event reaches this
            // view during teardown.
            Presenter.FailLoadingFrameEvent -= Presenter_FailLoadingFrameEvent;
            Presenter.FinishLoadingFrameEvent -= Presenter_FinishLoadingFrameEvent;
            Presenter.ProvisionalLoadingFrameEvent -= Presenter_ProvisionalLoadingFrameEvent;
            Presenter.StartLoadingFrameEvent -= Presenter_StartLoadingFrameEvent;
            Presenter.LoginCancelled -= Presenter_LoginCancelled;
            Presenter.PostDataReceived -= Presenter_PostDataReceived;

            // save cookies to persist the cookies?
            try
            {
                if (PersistCache)
                    BrowserView.Browser.CookieStorage.Save();
                // only need to do it once
                _remoteDebugging.Deactivate();
            }
            catch (Exception err)
            {
                // A failure while saving cookies also skips Deactivate, since both steps share one
                // try block.
                Logger.Debug(err);
            }

            // dispose
            Presenter.Dispose();
        }
        #endregion
    }// class DotNetBrowser2

    public class DotNetBrowser2Presenter
    {
        protected BrowserView BrowserView { get; set; }
        protected IWorkNetworkDelegate NetworkDelegate { get; set; }
        protected int AuthRequiredCount { get; set; }

        public DotNetBrowser2Presenter (BrowserView v)
        {
            BrowserView = v;
            AuthRequiredCount = 0;
        }

        // IBrowserView events
        public event DotNetBrowser.Events.StartLoadingFrameHandler StartLoadingFrameEvent;
        public event DotNetBrowser.Events.ProvisionalLoadingFrameHandler ProvisionalLoadingFrameEvent;
        public event DotNetBrowser.Events.FinishLoadingFrameHandler FinishLoadingFrameEvent;
        public event DotNetBrowser.Events.FailLoadingFrameHandler FailLoadingFrameEvent;
        public event EventHandler LoginCancelled;
        public event PostDataHandler PostDataReceived;

        // IBrowserView methods
        public void Initialize()
        {
            // callbacks must be set before setting network delegate
            BrowserView.Browser.FinishLoadingFrameEvent += Browser_FinishLoadingFrameEvent;
            BrowserView.Browser.FailLoadingFrameEvent += Browser_FailLoadingFrameEvent;
            BrowserView.Browser.StartLoadingFrameEvent += Browser_StartLoadingFrameEvent;
            BrowserView.Browser.ProvisionalLoadingFrameEvent += Browser_ProvisionalLoadingFrameEvent;

            // The factory can be replaced in tests. The returned object is used both as the event
            // source and as the delegate handed to the network service.
            NetworkDelegate = WinFormsDefaultNetworkDelegate2.CreateInstance(BrowserView as Control);
            NetworkDelegate.AuthRequired += NetworkDelegate_AuthRequired;
            NetworkDelegate.LoginCancelled += NetworkDelegate_LoginCancelled;
            NetworkDelegate.PostDataReceived += NetworkDelegate_PostDataReceived;
            // A factory result that does not derive from NetworkDelegate is passed on as null.
            SetNetworkDelegate(NetworkDelegate as NetworkDelegate);

            // support silent WIA login
            if (WLoginOptions.SilentWiaLogin)
            {
                try
                {
                    // intentionally specify multiple registry keys because DotNetBrowser has different service instance per process (why?!)
                    // e.g. "service.networkService":"DotNetBrowser"
                    using (var k = IWorkRegistry.CurrentUser().OpenSubKey("Software\\daldaTia\\Work\\10.0\\ADFS", false))
                    {
                        // A missing key or value yields an empty string, which leaves the
                        // whitelist untouched. The value is the one stored by
                        // NetworkDelegate_AuthRequired in an earlier session.
                        var val = (string)k?.GetValue("ServerWhiteList", "");
                        if (!string.IsNullOrEmpty(val))
                            SetServerWhiteList(val);
                    }
                }
                catch (Exception err)
                {
                    Logger.LogMessage(err.Message);
                }
            }
        }

        // unit test constraint: ignore coverage
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        protected virtual void SetNetworkDelegate(NetworkDelegate d)
        {
            BrowserView.Browser.Context.NetworkService.NetworkDelegate = d;
        }

        // unit test constraint: ignore coverage
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        protected virtual bool SetServerWhiteList(string val)
        {
            // note: you can not specify multiple entries (AND '&' is NOT one of the delimiters) -
            // http://dev.chromium.org/developers/design-documents/http-authentication
            if (string.IsNullOrEmpty(Environment.UserDomainName) || string.Compare(Environment.UserDomainName, Environment.MachineName, true) == 0)
            {
                Logger.Debug($"local user: {Environment.UserName}@{Environment.UserDomainName}, machine: {Environment.MachineName}");
                return false;
            }
            // Assigning replaces any previous value, so the whitelist holds one entry at a time.
            BrowserView.Browser.Context.NetworkService.ServerWhiteList = val;
            Logger.Debug($"added to server white list: {val}");
            return true;
        }

        private void Browser_ProvisionalLoadingFrameEvent(object sender, DotNetBrowser.Events.ProvisionalLoadingArgs e)
        {
            ProvisionalLoadingFrameEvent?.Invoke(sender, e);
        }

        private void NetworkDelegate_PostDataReceived(object sender, WDataPostingEventArgs e)
        {
            PostDataReceived?.Invoke(sender, e);
        }

        private void Browser_StartLoadingFrameEvent(object sender, DotNetBrowser.Events.StartLoadingArgs e)
        {
            StartLoadingFrameEvent?.Invoke(sender, e);
        }

        private void Browser_FailLoadingFrameEvent(object sender, DotNetBrowser.Events.FailLoadingEventArgs e)
        {
            FailLoadingFrameEvent?.Invoke(sender, e);
        }

        private void NetworkDelegate_LoginCancelled(object sender, EventArgs e)
        {
            LoginCancelled?.Invoke(sender, EventArgs.Empty);
        }

        // unit test constraint: don't instantiate dotnetbrowser inside this subclass
        // DotNetBrowser has a lot of dependencies; we should instantiate DotNetBrowser from the caller of DotNetBrowser clients
        public void Navigate(string url)
        {
            BrowserView.Browser.LoadURL(url);
        }

        // extraheaders: "Content-Type: application/x-www-form-urlencoded\r\n"
        public void Navigate(string url, string postData, string extraHeaders)
        {
            BrowserView.Browser.LoadURL(new LoadURLParams(url, postData, extraHeaders));
        }

        public bool IsAllowedAuthLocation(Uri u)
        {
            // check each of it - AllowedAuthLocations has different entries, for example:
            // /partners/sso/auth.aspx, /Citrix/XenAppWeb/auth/login.aspx
            using (var k = IWorkRegistry.CurrentUser().OpenSubKey("Software\\daldaTia\\Work\\10.0\\ADFS\\AllowedAuthLocations", false))
            {
                // Only value names are compared, and only against the whole local path, ignoring
                // case. A missing key or no values means not allowed.
                var names = k?.GetValueNames();
                if (null != names)
                    foreach (var name in names)
                        if (string.Compare(u.LocalPath, name, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            Logger.Debug($"AllowedAuthLocation {u.LocalPath}");
                            return true;
                        }
            }
            return false;
        }

        // window-Integrated Authentication (WIA) - change the windows UI security zone setting to "Automatic logon with current user..."
        private void NetworkDelegate_AuthRequired(object sender, WAuthEventArgs e)
        {
            // /adfs/ls/wia is the first landing location of WIA login;
            // adfs on Windows 2008 does not have the /winauth/ssoprobe endpoint
            // to allow user to login to other non-adfs IdPs on the fly, add "AllowedAuthLocations"
            if (WLoginOptions.SilentWiaLogin)
            {
                // check whether it is the right landing page
                var u = new Uri(e.Parameters.Url);
                Logger.Debug($"NetworkDelegate_AuthRequired: {u.AbsoluteUri}");
                var localPath = u.LocalPath;
                // LocalPath excludes the query string. Contains matches anywhere in the path, so
                // "/adfs/ls/wia/x" is accepted as well.
                if (!localPath.Contains("/adfs/ls/wia") && !localPath.Contains("/winauth/ssoprobe") && !IsAllowedAuthLocation(u)) {
                    Logger.LogMessage("ignore non-supported WIA login");
                    Logger.LogMessage(u.LocalPath);
                    // UserCancelled makes OnAuthRequired return true and raise LoginCancelled.
                    e.UserCancelled = true;
                    return;
                }

                Logger.Debug("enable silent WIA login");

                // whether need to pass protocol to ServerWhiteList?
                // in theory it is not needed because the UNC path has this info, but the intended behavior is that we will
                // be called multiple times for multiple URLs, but this event is called only once for the first landing page -
                // if we don't set ServerWhiteList properly, 407 (OnAuthRequired) is called multiple times (OK) but eventually
                // it goes to the right page - adfs login page (where silent WIA login does not work [non-ADFS STS])
                var serverWhiteList = $"{u.Scheme}://{u.DnsSafeHost}";
                // Only hosts that Windows maps to the Intranet or Trusted zone get silent login.
                // Every other zone, or a refused whitelist, falls back to the credentials dialog.
                var zone = System.Security.Policy.Zone.CreateFromUrl(u.AbsoluteUri).SecurityZone;
                if ((zone != System.Security.SecurityZone.Intranet && zone != System.Security.SecurityZone.Trusted) || !SetServerWhiteList(serverWhiteList))
                {
                    PromptUserCredentials(e);
                    return;
                }

                // if we lands [WIA endpoint] ->  [SAML challenger], we will get OnAuthRequired again -
                // limit the number of retry to avoid infinite loop
                int cRetry = ++AuthRequiredCount;
                if (cRetry > 5)
                {
                    Logger.LogMessage("silent WIA login retry exceeds limit, prompt to login");
                    PromptUserCredentials(e);
                }
                else
                {
                    Logger.LogMessage($"silent WIA login enabled, add to ServerWhiteList: {serverWhiteList}");
                    // Retry makes OnAuthRequired return false, so the request is retried with the
                    // parameters set here.
                    e.Retry = true;
                    e.Parameters.Username = "testuser";
                    e.Parameters.Password = "A3C9C252-C62F-448B-BB8C-97E6A99A86E4";

                    // when whitelist is added, record the entry
                    // intentionally specify multiple registry keys because DotNetBrowser has different service instance per process (why?!)
                    // e.g. "service.networkService":"DotNetBrowser"
                    try
                    {
                        // The entry is stored so a later presenter, even in another process, can
                        // restore it in Initialize.
                        using (var k = IWorkRegistry.CurrentUser().CreateSubKey("Software\\daldaTia\\Work\\10.0\\ADFS"))
                            k?.SetValue("ServerWhiteList", serverWhiteList);
                    }
                    catch (Exception err)
                    {
                        Logger.LogMessage(err.Message);
                    }
                }
            }
        }

        private void PromptUserCredentials(WAuthEventArgs e)
        {
            Logger.LogMessage("prompt for user credentials");
            // The dialog is disposed when this block ends, after its values have been copied into
            // the parameters.
            using (var f = WUserCredentialsForm.CreateInstance())
            {
                // prepopulate user id (e.g. SP-initiated user id)
                int i = e.Parameters.Url.IndexOf("username=");
                if (i >= 0)
                {
                    string userName = e.Parameters.Url.Substring(i + 9);
                    if ((i = userName.IndexOf('&')) >= 0)
                        userName = userName.Substring(0, i);
                    f.UserId = System.Net.WebUtility.UrlDecode(userName);
                }
                if (f.ShowForm() == DialogResult.OK)
                {
                    Logger.LogMessage("user entered credentials");
                    e.Parameters.Username = f.UserId;
                    e.Parameters.Password = f.PasswordToString();
                    e.Retry = true;
                }
                else
                {
                    Logger.LogMessage("user cancelled credentials dialog");
                    e.UserCancelled = true;
                }
            }
        }

        #region IDisposable Support
        public void Dispose()
        {
            Logger.Debug("disposing DotNetBrowser");

            try
            {
                // Handlers are detached before disposal. Any exception stops the remaining steps
                // and is only logged.
                NetworkDelegate.AuthRequired -= NetworkDelegate_AuthRequired;
                NetworkDelegate.LoginCancelled -= NetworkDelegate_LoginCancelled;
                NetworkDelegate.PostDataReceived -= NetworkDelegate_PostDataReceived;

                BrowserView.Browser.FinishLoadingFrameEvent -= Browser_FinishLoadingFrameEvent;
                BrowserView.Browser.FailLoadingFrameEvent -= Browser_FailLoadingFrameEvent;
                BrowserView.Browser.StartLoadingFrameEvent -= Browser_StartLoadingFrameEvent;
                BrowserView.Browser.ProvisionalLoadingFrameEvent -= Browser_ProvisionalLoadingFrameEvent;

                Logger.Debug("BrowserView.Dispose()");
                BrowserView.Dispose();
                Logger.Debug("BrowserView.Browser.Dispose()");
                BrowserView.Browser.Dispose();
                // The context is disposed last, after the view and browser that use it.
                DisposeInnerBrowser();
            }
            catch (Exception err)
            {
                Logger.LogMessage("failed to dispose DotNetBrowser - " + err.Message);
            }
            Logger.Debug("disposed DotNetBrowser");
        }

        // unit test constraint: don't call inner context (let the caller of DotNetBrowser clients call it)
        [ExcludeFromCodeCoverage]
        protected virtual void DisposeInnerBrowser()
        {
            Logger.Debug("BrowserView.Browser.Context.Dispose()");
            BrowserView.Browser.Context.Dispose();
        }
        #endregion

        public void Stop()
        {
            Logger.Debug("stopping DotNetBrowser");
            try
            {
                // A failure to stop is logged and not rethrown.
                BrowserView.Browser.Stop();
            }
            catch (Exception err)
            {
                Logger.LogMessage("Failed to stop DotNetBrowser - " + err.Message);
            }
            Logger.Debug("stopped DotNetBrowser");
        }

        private void Browser_FinishLoadingFrameEvent(object sender, DotNetBrowser.Events.FinishLoadingEventArgs e)
        {
            FinishLoadingFrameEvent?.Invoke(sender, e);
        }
    }
}
