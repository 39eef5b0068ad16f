// Stand-in for the DotNetBrowser library (a Chromium browser control; not served), with the members
// part 035's DotNetBrowser2 view calls. There is no Chromium: a Browser fetches the page it loads
// over HTTP (GET, or POST with the given data), reads its title and raises the loading events; its
// context's network delegate sees each request before it is sent and each 401 answer.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DotNetBrowser.Events;

namespace DotNetBrowser
{
    public static class BrowserPreferences
    {
        public static string ChromiumDir { get; private set; }
        public static string[] ChromiumSwitches { get; private set; } = new string[0];

        public static void SetChromiumDir(string dir) { ChromiumDir = dir; }
        public static void SetChromiumSwitches(params string[] switches) { ChromiumSwitches = switches ?? new string[0]; }

        public static string GetDefaultDataDir()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DotNetBrowser");
        }
    }

    public class LoggerProvider
    {
        public static LoggerProvider Instance { get; } = new LoggerProvider();
        public bool LoggingEnabled { get; set; }
        public bool FileLoggingEnabled { get; set; }
        public string OutputFile { get; set; }
    }

    public enum StorageType { MEMORY, DISK }

    public class BrowserContextParams
    {
        public BrowserContextParams(string dataDir) { DataDir = dataDir; }
        public string DataDir { get; }
        public StorageType StorageType { get; set; }
    }

    public class BrowserContext : IDisposable
    {
        public BrowserContext(BrowserContextParams parameters) { Parameters = parameters; }
        public BrowserContextParams Parameters { get; }
        public NetworkService NetworkService { get; } = new NetworkService();
        public CookieContainer Cookies { get; } = new CookieContainer();
        public void Dispose() { }
    }

    public class NetworkService
    {
        public NetworkDelegate NetworkDelegate { get; set; }
        /// <summary>
        /// Servers (scheme://host, comma separated) that get the user's own credentials without a prompt.
        /// </summary>
        public string ServerWhiteList { get; set; }
    }

    public class AuthRequiredParams
    {
        public string Url { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool IsProxy { get; set; }
    }

    public class PostData
    {
        private readonly string data;
        public PostData(string data) { this.data = data ?? string.Empty; }
        public override string ToString() { return data; }
    }

    public class BeforeURLRequestParams
    {
        public string Method { get; set; }
        public string Url { get; set; }
        public PostData PostData { get; set; }
    }

    public class NetworkDelegate
    {
        /// <summary>
        /// True cancels the request; false sends it again with Username and Password.
        /// </summary>
        public virtual bool OnAuthRequired(AuthRequiredParams parameters) { return true; }
        public virtual void OnBeforeURLRequest(BeforeURLRequestParams parameters) { }
    }

    public class LoadURLParams
    {
        public LoadURLParams(string url, string postData, string extraHeaders)
        {
            Url = url;
            PostData = postData;
            ExtraHeaders = extraHeaders;
        }
        public string Url { get; }
        public string PostData { get; }
        public string ExtraHeaders { get; }
    }

    public class CookieStorage
    {
        public void Save() { }
    }

    public interface BrowserView : IDisposable
    {
        Browser Browser { get; }
    }

    public static class BrowserFactory
    {
        public static Browser Create(BrowserContext context) { return new Browser(context); }
    }

    public class Browser : IDisposable
    {
        private volatile bool stopped;

        public Browser(BrowserContext context) { Context = context; }

        public BrowserContext Context { get; }
        public CookieStorage CookieStorage { get; } = new CookieStorage();
        public string Title { get; private set; } = string.Empty;
        public string HTML { get; private set; } = string.Empty;
        public string URL { get; private set; }

        public event StartLoadingFrameHandler StartLoadingFrameEvent;
        public event ProvisionalLoadingFrameHandler ProvisionalLoadingFrameEvent;
        public event FinishLoadingFrameHandler FinishLoadingFrameEvent;
        public event FailLoadingFrameHandler FailLoadingFrameEvent;

        public void LoadURL(string url) { LoadURL(new LoadURLParams(url, null, null)); }

        public void LoadURL(LoadURLParams p)
        {
            stopped = false;
            URL = p.Url;
            StartLoadingFrameEvent?.Invoke(this, new StartLoadingArgs { ValidatedURL = p.Url, IsMainFrame = true });
            string method = p.PostData == null ? "GET" : "POST";
            Context.NetworkService.NetworkDelegate?.OnBeforeURLRequest(new BeforeURLRequestParams { Method = method, Url = p.Url, PostData = p.PostData == null ? null : new PostData(p.PostData) });
            NetworkCredential credential = null;
            for (int attempt = 0; attempt < 5 && !stopped; attempt++)
            {
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(p.Url);
                    request.Method = method;
                    request.CookieContainer = Context.Cookies;
                    request.Credentials = credential;
                    if (!string.IsNullOrEmpty(p.ExtraHeaders))
                        foreach (var line in p.ExtraHeaders.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
                            request.Headers.Add(line);
                    if (p.PostData != null)
                    {
                        var body = Encoding.UTF8.GetBytes(p.PostData);
                        request.ContentType = "application/x-www-form-urlencoded";
                        using (var s = request.GetRequestStream())
                            s.Write(body, 0, body.Length);
                    }
                    using (var reply = (HttpWebResponse)request.GetResponse())
                    using (var reader = new StreamReader(reply.GetResponseStream()))
                    {
                        URL = reply.ResponseUri.ToString();
                        ProvisionalLoadingFrameEvent?.Invoke(this, new ProvisionalLoadingArgs { ValidatedURL = URL, IsMainFrame = true });
                        HTML = reader.ReadToEnd();
                        var title = Regex.Match(HTML, "<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        Title = title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) : URL;
                    }
                    FinishLoadingFrameEvent?.Invoke(this, new FinishLoadingEventArgs { ValidatedURL = URL, IsMainFrame = true });
                    return;
                }
                catch (WebException e) when ((e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Unauthorized && Context.NetworkService.NetworkDelegate != null)
                {
                    var auth = new AuthRequiredParams { Url = p.Url };
                    if (Context.NetworkService.NetworkDelegate.OnAuthRequired(auth))
                        break;
                    credential = new NetworkCredential(auth.Username, auth.Password);
                }
                catch (Exception e)
                {
                    FailLoadingFrameEvent?.Invoke(this, new FailLoadingEventArgs { ValidatedURL = p.Url, IsMainFrame = true, ErrorCode = (int?)((e as WebException)?.Response as HttpWebResponse)?.StatusCode ?? 1, ErrorDescription = e.Message });
                    return;
                }
            }
            FailLoadingFrameEvent?.Invoke(this, new FailLoadingEventArgs { ValidatedURL = p.Url, IsMainFrame = true, ErrorCode = 401, ErrorDescription = stopped ? "stopped" : "authentication cancelled" });
        }

        public void Stop() { stopped = true; }

        /// <summary>
        /// No Chromium, so no remote debugging: null.
        /// </summary>
        public string GetRemoteDebuggingURL() { return null; }

        public void Dispose() { stopped = true; }
    }
}

namespace DotNetBrowser.Events
{
    public class LoadingArgs : EventArgs
    {
        public string ValidatedURL { get; set; }
        public bool IsMainFrame { get; set; }
    }

    public class StartLoadingArgs : LoadingArgs { }
    public class ProvisionalLoadingArgs : LoadingArgs { }
    public class FinishLoadingEventArgs : LoadingArgs { }

    public class FailLoadingEventArgs : LoadingArgs
    {
        public int ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
    }

    public delegate void StartLoadingFrameHandler(object sender, StartLoadingArgs e);
    public delegate void ProvisionalLoadingFrameHandler(object sender, ProvisionalLoadingArgs e);
    public delegate void FinishLoadingFrameHandler(object sender, FinishLoadingEventArgs e);
    public delegate void FailLoadingFrameHandler(object sender, FailLoadingEventArgs e);
}

namespace DotNetBrowser.WinForms
{
    public class WinFormsBrowserView : UserControl, BrowserView
    {
        public WinFormsBrowserView(Browser browser) { Browser = browser; }
        public Browser Browser { get; }
    }

    /// <summary>
    /// The default network delegate of a browser view: it cancels authentication it is asked for.
    /// </summary>
    public class WinFormsDefaultNetworkDelegate : NetworkDelegate
    {
        public WinFormsDefaultNetworkDelegate(Control owner) { Owner = owner; }
        protected Control Owner { get; }
    }
}
