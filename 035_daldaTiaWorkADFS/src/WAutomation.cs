/*
 * Drives scripted login inside an embedded WebView2 browser from per-host settings stored in the
 * current user's registry. WAutomationAgent is called on navigation starting and on navigation
 * completed, and both return early unless the process name matches and EnableAutomation is 1. When
 * explicit redirect is enabled, a navigation whose URL holds network.html? is cancelled and, after
 * a delay, reissued by script under the rewritten name. On completion, after the same delay, a
 * page whose title matches gets its password and optional user id filled and its submit button
 * clicked, at most three times per agent. WAutomationOptions reads every setting from the registry
 * again on each access, except EnableAutomation, which is cached.
 */
using log4net;
using System;
using System.Threading.Tasks;
using System.Web;

namespace daldaTia.Work.ADFS
{
    internal class WAutomationAgent : IWAutomationAgent
    {
        /// <summary>
        /// Replaceable factory so callers can substitute another IWAutomationAgent; the default
        /// constructor throws for a null, empty or non-absolute host URL.
        /// </summary>
        internal static Func<string, IWAutomationAgent> CreateInstance { get; set; } = (hostUrl) => new WAutomationAgent(hostUrl);
        /// <summary>
        /// Caches the process-name check; it stays null until IsAllowed first runs.
        /// </summary>
        private bool? _isProcessAllowed;

        private WAutomationOptions Options { get; set; }
        /// <summary>
        /// Counts fill attempts across every navigation on this agent and is never reset, so after
        /// three matching pages no further fills happen.
        /// </summary>
        private int AutoFillAttemptCount { get; set; }

        internal WAutomationAgent(string hostUrl)
        {
            this.Options = new WAutomationOptions(hostUrl);
        }

        public void InspectOnNavigationCompleted(IWebView2BrowserView browser)
        {
            // Automation enabled for iwSingleton only
            if (browser == null || !IsAllowed() || !Options.AutomationEnabled)
            {
                return;
            }
            // Each of these getters reads the registry anew; the user id and the user input
            // selector are optional and are checked later.
            if (string.IsNullOrEmpty(this.Options.LoginPageTitle) || string.IsNullOrEmpty(this.Options.LoginPassword) || 
                string.IsNullOrEmpty(this.Options.LoginPagePasswordInput) || string.IsNullOrEmpty(this.Options.LoginPageSubmitButton))
            {
                Logger.Debug($"[ERROR] Automation enabled but some required options are missing");
                return;
            }
            Logger.Debug($"InspectOnNavigationCompleted - automation enabled, asynchronously inspect the HTML page");
            // Captured on the calling thread so that, after the background delay, script execution
            // is marshalled back to this thread.
            var dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            IWorkTask.Run_Async(() =>
            {
                // Wait if a delay is required; let the page load and get ready for automation
                int delayInSeconds = Options.LoginPageAutoFillDelayInSeconds;
                // A missing or non-numeric value reads as int.MinValue, and it, zero and negatives
                // all become one second; e.g. a stored 5 sleeps 5000 ms, while no value sleeps
                // 1000 ms.
                if (delayInSeconds < 1)
                {
                    delayInSeconds = 1;
                }
                IWorkThread.Sleep(delayInSeconds * 1000);
                // Asynchronously script the document in the context of <dispatcher> thread
                dispatcher.Invoke(() =>
                {
                    // The returned Task is not awaited, so Invoke returns once the method reaches
                    // its first await; its exceptions are logged inside it.
                    InspectOnNavigationCompletedAsync(browser);
                });
            });
        }

        private bool IsAllowed()
        {
            // The process name is read only once per agent; later calls reuse the cached answer.
            if (this._isProcessAllowed == null)
            {
                // Automation is allowed only for native daldaTia Work client (iwsingleton.exe)
                this._isProcessAllowed = IWorkProcess.GetCurrentProcess().ProcessName.Equals("iwsingleton", StringComparison.InvariantCultureIgnoreCase);
            }
            return (bool)this._isProcessAllowed;
        }

        private async Task InspectOnNavigationCompletedAsync(IWebView2BrowserView browser)
        {
            try
            {
                // Auto fill the password
                if (this.Options.LoginPageTitle.Equals(browser.DocumentTitle, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The counter is raised before the test, so attempts one to three proceed and
                    // the fourth returns; a login page that reloads after each failed submit is
                    // therefore filled three times.
                    if (++this.AutoFillAttemptCount > 3)
                    {
                        // Safe guard from infinite loop
                        return;
                    }
                    // JavaScriptStringEncode escapes quotes and backslashes in the password so it
                    // stays inside the single-quoted literal.
                    var script = "window.document." + GetJavascriptCode(Options.LoginPagePasswordInput, "input") + ".value = '" + HttpUtility.JavaScriptStringEncode(Options.LoginPassword) + "';";
                    var result = await browser.ExecuteScriptAsync(script);
                    Logger.Debug($"result: {result}, password input: " + Options.LoginPagePasswordInput);

                    // Auto fill the user Id
                    if (!string.IsNullOrEmpty(this.Options.LoginUserId) && !string.IsNullOrEmpty(this.Options.LoginPageUserInput))
                    {
                        script = "window.document." + GetJavascriptCode(Options.LoginPageUserInput, "input") + ".value = '" + Options.LoginUserId + "';";
                        result = await browser.ExecuteScriptAsync(script);
                        Logger.Debug($"result: {result}, script: " + script);
                    }
                    // Click 'Sign In' button
                    script = "window.document." + GetJavascriptCode(Options.LoginPageSubmitButton, "button") + ".click();";
                    await browser.ExecuteScriptAsync(script);
                    Logger.Debug($"returned, script: " + script);
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged, and because the counter was raised earlier, it still
                // counts toward the limit of three.
                Logger.Debug(ex);
            }
        }

        private string GetJavascriptCode(string input, string tag)
        {
            // An id= prefix selects by element id, and anything else becomes an attribute selector
            // on the tag; e.g. id=pwd gives getElementById('pwd'), and name="pwd" with tag input
            // gives querySelector('input[name="pwd"]').
            return input.StartsWith("id=") ? $"getElementById('{input.Substring(3)}')" : $"querySelector('{tag}[{input}]')";
        }

        public void InspectOnNavigationStarting(IWebView2BrowserView browser, WorkNavigationStartingEventArgs e)
        {
            // Automation enabled for iwSingleton only
            if (browser == null || !IsAllowed() || !Options.AutomationEnabled)
            {
                return;
            }
            // Redirect runs only when ExplicitRedirect is stored as 1; any other value, or none,
            // leaves the navigation untouched.
            if (!Options.LoginPageExplicitRedirect)
            {
                return; // No explicit redirect required
            }
            Logger.Debug($"InspectOnNavigationStarting - automation enabled, inspect the navigation url and asynchronously redirect if required");
            // Auto redirect from daldaTia network URL to daldaTia Work URL 
            if (e.Uri.Contains("network.html?"))
            {
                // Cancelling stops the original navigation; the replacement is started later by
                // script rather than by changing the event arguments.
                e.Cancel = true;
                var targetUri = e.Uri.Replace("network.html?", "daldatiawork.html?");
                var dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
                IWorkTask.Run_Async(() =>
                {
                    // Wait if a delay is required; to permit WDMS to send server authentication request response back to itself
                    int delayInSeconds = Options.LoginPageAutoFillDelayInSeconds;
                    if (delayInSeconds < 1)
                    {
                        delayInSeconds = 1;
                    }
                    IWorkThread.Sleep(delayInSeconds * 1000);
                    // Asynchronously script the document in the context of <dispatcher> thread
                    dispatcher.Invoke(() =>
                    {
                        InspectOnNavigationStartingAsync(browser, targetUri);
                    });
                });
            }
        }

        private async Task InspectOnNavigationStartingAsync(IWebView2BrowserView browser, string redirectUri)
        {
            try
            {
                // Script window location replace and explicitly redirect from network.html to daldatiawork.html
                var script = "window.location.replace('" + HttpUtility.JavaScriptStringEncode(redirectUri) + "'); ";
                var result = await browser.ExecuteScriptAsync(script);
                Logger.Debug($"result: {result}, script: " + script);
            }
            catch (Exception ex)
            {
                Logger.Debug(ex);
            }
        }
    }

    /// <summary>
    /// Exposes per-host settings from the current user's RegisteredServers key for one host; most
    /// values live under its Automation subkey.
    /// </summary>
    internal class WAutomationOptions
    {
        private string Host { get; set; }
        /// <summary>
        /// Cached EnableAutomation flag, read once per instance from the host key itself rather
        /// than from the Automation subkey.
        /// </summary>
        private bool? _automationEnabled;

        /// <param name="hostUrl">Should be valid</param>
        internal WAutomationOptions(string hostUrl) 
        { 
            // A null or empty URL throws ArgumentNullException, and a relative or malformed one
            // throws ArgumentOutOfRangeException, so Host is set whenever construction succeeds.
            if (string.IsNullOrEmpty(hostUrl))
            {
                throw new ArgumentNullException(nameof(hostUrl));
            }
            if (!Uri.IsWellFormedUriString(hostUrl, UriKind.Absolute))
            {
                throw new ArgumentOutOfRangeException(nameof(hostUrl));
            }
            this.Host = new Uri(hostUrl).DnsSafeHost;
        }

        internal bool AutomationEnabled 
        { 
            get
            {
                if (this._automationEnabled == null)
                {
                    this._automationEnabled = GetRegOptionAsBoolean(string.Empty, "EnableAutomation");
                }
                return (bool)this._automationEnabled;
            }
        }
        internal string LoginPageTitle { get => GetAutomationRegOptionAsString(nameof(LoginPageTitle)); }
        internal string LoginPageUserInput { get => GetAutomationRegOptionAsString(nameof(LoginPageUserInput)); }
        internal string LoginPagePasswordInput { get => GetAutomationRegOptionAsString(nameof(LoginPagePasswordInput)); }
        internal string LoginPageSubmitButton { get => GetAutomationRegOptionAsString(nameof(LoginPageSubmitButton)); }
        internal string LoginPassword { get => GetAutomationRegOptionAsString(nameof(LoginPassword)); }
        /// <summary>
        /// Reads the value named ExplicitRedirect, not the property name.
        /// </summary>
        internal bool LoginPageExplicitRedirect { get => GetAutomationRegOptionAsBoolean("ExplicitRedirect"); }
        internal string LoginUserId 
        { 
            get 
            { 
                var userId = GetAutomationRegOptionAsString(nameof(LoginUserId)); 
                if (userId != null && userId.Contains(@"\") && !userId.Contains(@"\\"))
                {
                    userId = userId.Replace(@"\", @"\\");
                }
                return userId;
            }
        }
        /// <summary>
        /// A missing or non-numeric value yields int.MinValue, which callers raise to one second.
        /// </summary>
        internal int LoginPageAutoFillDelayInSeconds { get => GetAutomationRegOptionAsInt("AutoFillDelayInSeconds"); }




        private string GetAutomationRegOptionAsString(string valueName)
        {
            return GetRegOption("Automation", valueName)?.ToString();
        }
        private bool GetAutomationRegOptionAsBoolean(string valueName)
        {
            return GetRegOptionAsBoolean("Automation", valueName);
        }
        private bool GetRegOptionAsBoolean(string subKey, string valueName)
        {
            bool value = false;
            var text = GetRegOption(subKey, valueName);
            // Only text that parses to exactly 1 counts as true; 0, 2, "true" or a missing value
            // all give false.
            if (text != null && int.TryParse(text.ToString(), out int num) && num == 1)
            {
                value = true;
            }
            return value;
        }
        private int GetAutomationRegOptionAsInt(string valueName)
        {
            return GetRegOptionAsInt("Automation", valueName);
        }
        private int GetRegOptionAsInt(string subKey, string valueName)
        {
            // int.MinValue is the sentinel for a missing or unparsable value.
            int value = int.MinValue;
            var text = GetRegOption(subKey, valueName);
            if (text != null && int.TryParse(text.ToString(), out int num))
            {
                value = num;
            }
            return value;
        }
        private object GetRegOption(string subKey, string valueName)
        {
            object value = null;
            // An empty subKey reads from the host key itself; otherwise it reads from the named
            // subkey beneath it.
            var currentValueSubKey = string.IsNullOrEmpty(subKey) ?
                @"Software\daldaTia\Work\10.0\ADFS\RegisteredServers\" + this.Host : 
                @"Software\daldaTia\Work\10.0\ADFS\RegisteredServers\" + this.Host + @"\" + subKey;
            // Opened read-only and disposed after a single read; a missing key or value yields
            // null.
            using (var key = IWorkRegistry.CurrentUser.Invoke().OpenSubKey(currentValueSubKey, writable: false))
            {
                value = key != null ? key.GetValue(valueName, null) : null;
            }
            return value;
        }
    }
}
