// Stands in for the product's task pane browser with the plain WinForms web browser.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using daldaTia.IWInterfaces;

namespace iwForms
{
    /// <summary>The browser of the add-in's web task panes (profile, timeline, versions).</summary>
    public static class WBrowserControlFactory
    {
        public static IWBrowserControl CreateTaskPaneBrowser(IWTaskPanelActionHandler actionHandler)
        {
            return new WTaskPaneBrowserControl(actionHandler);
        }
    }

    /// <summary>
    /// A task pane browser over the WinForms web browser. The server's token goes with each
    /// navigation as the X-Auth-Token cookie, beside the cookies set for that server.
    /// </summary>
    internal class WTaskPaneBrowserControl : IWBrowserControl
    {
        private const string AUTH_COOKIE = "X-Auth-Token";
        private readonly WebBrowser _web = new WebBrowser { Dock = DockStyle.Fill, ScriptErrorsSuppressed = true };
        private readonly IWTaskPanelActionHandler _actionHandler;
        private readonly Dictionary<string, Dictionary<string, string>> _cookies = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _inputParameters = new Dictionary<string, string>();
        private EBrowserHealthCheckingLevel _healthCheckingLevel;

        internal WTaskPaneBrowserControl(IWTaskPanelActionHandler actionHandler)
        {
            _actionHandler = actionHandler;
        }

        public string DocumentHtml { get => _web.DocumentText; set => _web.DocumentText = value ?? string.Empty; }
        public string InputParameters { get; set; }
        public string OutputParameters { get; set; }
        public bool PatchKeyboardFocus { get; set; }
        public Uri Url => _web.Url;
        public bool Visible { get => _web.Visible; set => _web.Visible = value; }
        public int ZoomFactor { get; set; } = 100;

        public event EventHandler CloseRequestHandler;
        public event WebBrowserDocumentCompletedEventHandler DocumentCompleted { add => _web.DocumentCompleted += value; remove => _web.DocumentCompleted -= value; }
        public event WebBrowserNavigatedEventHandler Navigated { add => _web.Navigated += value; remove => _web.Navigated -= value; }
        public event WebBrowserNavigatingEventHandler Navigating { add => _web.Navigating += value; remove => _web.Navigating -= value; }
        public event EventHandler OnFalseAlarm;
        public event EventHandler<string> OnInternalError;
        public event EventHandler OnRequestRefresh;
        public event EventHandler OnSwitchServer;
        public event EventHandler OnUnauthorized;
        public event PreviewKeyDownEventHandler PreviewKeyDown { add => _web.PreviewKeyDown += value; remove => _web.PreviewKeyDown -= value; }
        public event EventHandler WorkWebLoadingCompleted;

        public void AddToControls(Control.ControlCollection controls) => controls.Add(_web);
        public void RemoveFromControls(Control.ControlCollection controls) => controls.Remove(_web);
        public void RemoveContainingControlReference() => _web.Parent?.Controls.Remove(_web);
        public void OnParentClosed() => RemoveContainingControlReference();

        public void AllowBrowserDebugging() => _web.ScriptErrorsSuppressed = false;
        public void CleanupWebPage() => _web.Navigate("about:blank");
        public void ClearBrowserCache() => _cookies.Clear();
        public void EanbleHealthChecking(EBrowserHealthCheckingLevel level) => _healthCheckingLevel = level;

        public void Hook() => _web.AllowWebBrowserDrop = false;
        public void Unhook() => _web.ObjectForScripting = null;
        public void ResetScripting() => _web.ObjectForScripting = null;

        public void InvokeScript(string scriptName) => _web.Document?.InvokeScript(scriptName);
        public void InvokeScript(string scriptName, string param) => _web.Document?.InvokeScript(scriptName, new object[] { param });

        public void SetInputParameters(string id, string value)
        {
            _inputParameters[id] = value;
            InputParameters = value;
        }

        /// <summary>Hands the input parameters to the page's script, one call per id.</summary>
        public void ReloadInputParameters()
        {
            foreach (var input in _inputParameters)
                _web.Document?.InvokeScript("setInputParameters", new object[] { input.Key, input.Value });
        }

        public bool SetAuthToken(string baseUrl, object token)
        {
            string value = token?.ToString();
            if (string.IsNullOrEmpty(baseUrl) || string.IsNullOrEmpty(value))
                return false;
            SetCookie(baseUrl, AUTH_COOKIE, value);
            return true;
        }

        public void SetCookie(string baseUrl, string name, string value)
        {
            string key = new Uri(baseUrl).GetLeftPart(UriPartial.Authority);
            if (!_cookies.TryGetValue(key, out var cookies))
                _cookies[key] = cookies = new Dictionary<string, string>();
            cookies[name] = value;
        }

        public void Navigate(string url)
        {
            var uri = new Uri(url);
            string header = null;
            if (!uri.IsFile && _cookies.TryGetValue(uri.GetLeftPart(UriPartial.Authority), out var cookies) && cookies.Count > 0)
                header = "Cookie: " + string.Join("; ", cookies.Select(c => c.Key + "=" + c.Value)) + "\r\n";
            _web.Navigate(uri, null, null, header);
        }

        public void Refresh(string url)
        {
            if (string.IsNullOrEmpty(url))
                _web.Refresh();
            else
                Navigate(url);
        }

        public void Stop() => _web.Stop();

        public void Dispose() => _web.Dispose();
    }
}
