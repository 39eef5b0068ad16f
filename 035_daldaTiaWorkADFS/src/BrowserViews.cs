// The browser-view and login-form view contracts the login form presenter and the automation agent
// use, and the WebView2 browser view WBrowserFactory creates. The
// WebView2 runtime is Windows-only: here the control is made, but its browser never starts (the
// failure is logged and the form gets no page).
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace daldaTia.Work.ADFS
{
    public interface IWorkBrowserView
    {
        string DocumentTitle { get; }
        bool RemoteDebuggingActivated { get; }
        void InitBrowser();
        void Navigate(string url);
        void Stop();
        void DisposeBrowser();
    }

    public interface IWebView2BrowserView : IWorkBrowserView
    {
        Task<string> ExecuteScriptAsync(string script);
        event EventHandler<WorkNavigationStartingEventArgs> WorkNavigationStarting;
        event EventHandler<WorkNavigationCompletedEventArgs> WorkNavigationCompleted;
        event EventHandler<WorkWebResourceResponseReceivedEventArgs> WorkWebResourceResponseReceived;
        event EventHandler<WorkClientCertificateRequestedEventArgs> WorkClientCertificateRequested;
    }

    public interface IViewLoginForm
    {
        string FormCaption { get; set; }
        bool Transparent { get; set; }
        Size ViewClientSize { get; set; }
        void InitView();
        void CloseView();
        void ActivateView();
        void CenterToDisplay();
        void AddWebBrowser(IWorkBrowserView browser);
        void RemoveWebBrowser(IWorkBrowserView browser);
        event EventHandler ViewLoad;
        event FormClosingEventHandler ViewClosing;
        event EventHandler ViewLoadFailed;
        event EventHandler ViewRefreshBrowser;
    }

    internal interface IWAutomationAgent
    {
        void InspectOnNavigationCompleted(IWebView2BrowserView browser);
        void InspectOnNavigationStarting(IWebView2BrowserView browser, WorkNavigationStartingEventArgs e);
    }

    public class WorkWebView2 : WebView2, IWebView2BrowserView
    {
        private const int RemoteDebuggingPort = 9222;

        public static IWorkBrowserView CreateInstance(string callerID)
        {
            return new WorkWebView2(callerID);
        }

        /// <summary>
        /// The caller's browser data (cookies, cache) under local app data, one folder a caller.
        /// </summary>
        public static string BrowserDataFolder(string callerID)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "daldaTia", "Work", "WebView2", string.IsNullOrEmpty(callerID) ? "default" : callerID);
        }

        public static void ResetBrowserDataFolder(string callerID)
        {
            var folder = BrowserDataFolder(callerID);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private readonly string callerID;

        public WorkWebView2(string callerID)
        {
            this.callerID = callerID;
            Dock = DockStyle.Fill;
        }

        public event EventHandler<WorkNavigationStartingEventArgs> WorkNavigationStarting;
        public event EventHandler<WorkNavigationCompletedEventArgs> WorkNavigationCompleted;
        public event EventHandler<WorkWebResourceResponseReceivedEventArgs> WorkWebResourceResponseReceived;
        public event EventHandler<WorkClientCertificateRequestedEventArgs> WorkClientCertificateRequested;

        public string DocumentTitle => CoreWebView2?.DocumentTitle;

        public bool RemoteDebuggingActivated { get; private set; }

        public void InitBrowser()
        {
            CreationProperties = new CoreWebView2CreationProperties { UserDataFolder = BrowserDataFolder(callerID) };
            if (WLoginOptions.RemoteDebuggingChromiumBrowser)
            {
                CreationProperties.AdditionalBrowserArguments = "--remote-debugging-port=" + RemoteDebuggingPort;
                RemoteDebuggingActivated = true;
            }
            NavigationStarting += (s, e) => WorkNavigationStarting?.Invoke(this, new WorkNavigationStartingEventArgs { TargetObject = e });
            NavigationCompleted += (s, e) => WorkNavigationCompleted?.Invoke(this, new WorkNavigationCompletedEventArgs { TargetObject = e });
            CoreWebView2InitializationCompleted += (s, e) =>
            {
                if (!e.IsSuccess)
                {
                    Logger.LogMessage("WebView2 failed to start: " + e.InitializationException?.Message);
                    return;
                }
                CoreWebView2.WebResourceResponseReceived += (o, a) => WorkWebResourceResponseReceived?.Invoke(this, new WorkWebResourceResponseReceivedEventArgs { TargetObject = a });
                CoreWebView2.ClientCertificateRequested += (o, a) => WorkClientCertificateRequested?.Invoke(this, new WorkClientCertificateRequestedEventArgs { TargetObject = a });
            };
        }

        public void Navigate(string url)
        {
            Source = new Uri(url);
        }

        public void Stop()
        {
            CoreWebView2?.Stop();
        }

        public void DisposeBrowser()
        {
            Dispose();
        }
    }
}
