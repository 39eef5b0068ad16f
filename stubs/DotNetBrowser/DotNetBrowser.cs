// Stand-in for the DotNetBrowser library (a Chromium browser control; not served), with the members
// part 035's DotNetBrowser2 view calls. There is no Chromium: a Browser fetches the page it loads
// over HTTP (GET, or POST with the given data), reads its title and raises the loading events; its
// context's network delegate sees each request before it is sent and each 401 answer.
// Part 039's browser pane also uses: protocol handlers (a URL of a registered scheme is answered by
// its handler), popups, zoom, cookies, JavaScript values (a plain property bag, no script engine)
// and the drag/drop and crash hooks (never raised: there is no Chromium window or process).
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
        public string AcceptLanguage { get; set; }
    }

    public class BrowserContext : IDisposable
    {
        public BrowserContext(BrowserContextParams parameters) { Parameters = parameters; }
        public BrowserContextParams Parameters { get; }
        public NetworkService NetworkService { get; } = new NetworkService();
        public CookieContainer Cookies { get; } = new CookieContainer();
        public DotNetBrowser.Protocols.ProtocolService ProtocolService { get; } = new DotNetBrowser.Protocols.ProtocolService();
        public SpellCheckerService SpellCheckerService { get; } = new SpellCheckerService();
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
        /// <summary>
        /// Redirects the request to another address.
        /// </summary>
        public void SetUrl(string url) { Url = url; }
    }

    public class SpellCheckerService
    {
        public bool Enabled { get; set; } = true;
    }

    /// <summary>
    /// The network delegate a context has unless one is set; it cancels authentication.
    /// </summary>
    public class DefaultNetworkDelegate : NetworkDelegate { }

    public class CacheStorage
    {
        public void ClearCache() { ClearCache(null); }
        /// <summary>
        /// The stand-in keeps no cache: clearing ends at once and calls the callback.
        /// </summary>
        public void ClearCache(Action done) { done?.Invoke(); }
    }

    /// <summary>
    /// Told when the browser process ends abnormally.
    /// </summary>
    public interface NativeCrashHandler
    {
        void OnChromiumProcessExitNotOk(long errorCode);
    }

    public class PopupParams
    {
        public string URL { get; set; }
    }

    public interface PopupContainer
    {
        void InsertBrowser(Browser browser, System.Drawing.Rectangle initialBounds);
    }

    public interface PopupHandler
    {
        PopupContainer HandlePopup(PopupParams popupParams);
    }

    /// <summary>
    /// Chromium's network error codes (net_error_list.h) that a failed load reports.
    /// </summary>
    public static class NetError
    {
        public const int CACHE_MISS = -400;
        public const int CACHE_READ_FAILURE = -401;
        public const int CACHE_WRITE_FAILURE = -402;
        public const int CACHE_OPERATION_NOT_SUPPORTED = -403;
        public const int CACHE_OPEN_FAILURE = -404;
        public const int CACHE_CREATE_FAILURE = -405;
        public const int CACHE_RACE = -406;
        public const int CACHE_CHECKSUM_READ_FAILURE = -407;
        public const int CACHE_CHECKSUM_MISMATCH = -408;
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
        private readonly CookieContainer cookies;
        public CookieStorage(CookieContainer cookies) { this.cookies = cookies; }
        /// <summary>
        /// Adds a cookie that lasts for the session; url is the address (or host) it is sent to.
        /// </summary>
        public void SetSessionCookie(string url, string name, string value, string domain, string path, bool secure, bool httpOnly)
        {
            var uri = url.Contains("://") ? new Uri(url) : new Uri("https://" + url);
            cookies.Add(new Cookie(name, value, string.IsNullOrEmpty(path) ? "/" : path, string.IsNullOrEmpty(domain) ? uri.Host : domain) { Secure = secure, HttpOnly = httpOnly });
        }
        public void Save() { }
    }

    public interface BrowserView : IDisposable
    {
        Browser Browser { get; }
        bool Focused { get; set; }
    }

    public static class BrowserFactory
    {
        public static Browser Create(BrowserContext context) { return new Browser(context); }
    }

    public class Browser : IDisposable
    {
        private volatile bool stopped;
        private bool loaded;

        public Browser(BrowserContext context) { Context = context; CookieStorage = new CookieStorage(context.Cookies); }

        public BrowserContext Context { get; }
        public CookieStorage CookieStorage { get; }
        public CacheStorage CacheStorage { get; } = new CacheStorage();
        public NativeCrashHandler NativeCrashHandler { get; set; }
        public PopupHandler PopupHandler { get; set; }
        public bool Loading { get; private set; }
        /// <summary>
        /// Chromium's zoom level: 0 is 100%, each step is a factor of 1.2.
        /// </summary>
        public double ZoomLevel { get; set; }
        public void ZoomIn() { ZoomLevel += 1; }
        public void ZoomOut() { ZoomLevel -= 1; }
        public void ZoomReset() { ZoomLevel = 0; }
        public void Reload() { if (URL != null) LoadURL(URL); }
        public bool CanGoBack() { return false; }

        /// <summary>
        /// The page's script globals; "window" is their object. Scripts are not run: an expression
        /// is looked up as a path of property names ("window.x.y").
        /// </summary>
        private readonly DotNetBrowser.Script.JSObject window = new DotNetBrowser.Script.JSObject();

        public DotNetBrowser.Script.JSValue ExecuteJavaScriptAndReturnValue(string script)
        {
            DotNetBrowser.Script.JSValue value = window;
            foreach (var name in script.Trim().TrimEnd(';').Split('.'))
                value = name == "window" && value == window ? window : (value as DotNetBrowser.Script.JSObject)?.GetProperty(name) ?? new DotNetBrowser.Script.JSUndefined();
            return value;
        }

        public void LoadHTML(string html)
        {
            HTML = html ?? string.Empty;
            var title = Regex.Match(HTML, "<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Title = title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) : string.Empty;
            ScriptContextCreated?.Invoke(this, new ScriptContextEventArgs());
            DocumentLoadedInMainFrameEvent?.Invoke(this, EventArgs.Empty);
        }

        public event ScriptContextCreatedHandler ScriptContextCreated;
        public event EventHandler DocumentLoadedInMainFrameEvent;
        public event DragDropHandler DragEnterEvent;
        public event DragDropHandler DropEvent;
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
            var before = new BeforeURLRequestParams { Method = method, Url = p.Url, PostData = p.PostData == null ? null : new PostData(p.PostData) };
            Context.NetworkService.NetworkDelegate?.OnBeforeURLRequest(before);
            if (before.Url != p.Url)
                p = new LoadURLParams(URL = before.Url, p.PostData, p.ExtraHeaders);
            Loading = true;
            loaded = false;
            try { LoadURLCore(p, method); } finally { Loading = false; }
            if (loaded)
            {
                ScriptContextCreated?.Invoke(this, new ScriptContextEventArgs());
                DocumentLoadedInMainFrameEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        private void LoadURLCore(LoadURLParams p, string method)
        {
            var handler = Context.ProtocolService.Find(p.Url);
            if (handler != null)
            {
                var response = handler.Handle(new DotNetBrowser.Protocols.UrlRequest(p.Url));
                HTML = Encoding.UTF8.GetString(response.Data);
                loaded = true;
                FinishLoadingFrameEvent?.Invoke(this, new FinishLoadingEventArgs { ValidatedURL = URL, IsMainFrame = true });
                return;
            }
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
                    loaded = true;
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
    public class ScriptContextEventArgs : EventArgs { }

    public class DragDropEventArgs : EventArgs
    {
        /// <summary>
        /// The dragged data (an OLE data object).
        /// </summary>
        public object DataObject { get; set; }
    }

    public delegate void ScriptContextCreatedHandler(object sender, ScriptContextEventArgs e);
    public delegate void DragDropHandler(object sender, DragDropEventArgs e);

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
        bool BrowserView.Focused { get { return Focused; } set { if (value) Focus(); } }
        /// <summary>
        /// The view that renders the page: this control.
        /// </summary>
        public BrowserView GetInnerView() { return this; }
    }

    /// <summary>
    /// The default network delegate of a browser view: it cancels authentication it is asked for.
    /// </summary>
    public class WinFormsDefaultNetworkDelegate : DefaultNetworkDelegate
    {
        public WinFormsDefaultNetworkDelegate(Control owner) { Owner = owner; }
        protected Control Owner { get; }
    }
}

namespace DotNetBrowser.Protocols
{
    public interface IUrlRequest
    {
        string Url { get; }
    }

    public interface IUrlResponse
    {
        byte[] Data { get; }
        HttpStatusCode Status { get; }
    }

    public class UrlRequest : IUrlRequest
    {
        public UrlRequest(string url) { Url = url; }
        public string Url { get; }
    }

    public class UrlResponse : IUrlResponse
    {
        public UrlResponse(byte[] data, HttpStatusCode status) { Data = data; Status = status; }
        public byte[] Data { get; }
        public HttpStatusCode Status { get; }
    }

    public interface IProtocolHandler
    {
        IUrlResponse Handle(IUrlRequest request);
    }

    /// <summary>
    /// The handlers of custom URL schemes: a URL whose scheme has one is answered by it.
    /// </summary>
    public class ProtocolService
    {
        private readonly System.Collections.Generic.Dictionary<string, IProtocolHandler> handlers = new System.Collections.Generic.Dictionary<string, IProtocolHandler>(StringComparer.OrdinalIgnoreCase);

        public void Register(string scheme, IProtocolHandler handler) { handlers[scheme] = handler; }

        public IProtocolHandler Find(string url)
        {
            int colon = url?.IndexOf(':') ?? -1;
            IProtocolHandler handler;
            return colon > 0 && handlers.TryGetValue(url.Substring(0, colon), out handler) ? handler : null;
        }
    }
}

namespace DotNetBrowser.Script
{
    public class JSValue
    {
        public virtual bool IsObject() { return false; }
        public virtual bool IsFunction() { return false; }
        public JSObject AsObject() { return this as JSObject; }
        public static JSValue Create(string value) { return new JSString(value); }
    }

    public class JSUndefined : JSValue { }

    public class JSString : JSValue
    {
        public JSString(string value) { Value = value; }
        public string Value { get; }
        public override string ToString() { return Value; }
    }

    /// <summary>
    /// A script object: its properties; a .NET object set as a property is wrapped as an object
    /// whose methods are functions.
    /// </summary>
    public class JSObject : JSValue
    {
        private readonly System.Collections.Generic.Dictionary<string, JSValue> properties = new System.Collections.Generic.Dictionary<string, JSValue>();
        private readonly object host;

        public JSObject() { }
        internal JSObject(object host) { this.host = host; }

        public override bool IsObject() { return true; }

        public JSValue GetProperty(string name)
        {
            JSValue value;
            if (properties.TryGetValue(name, out value))
                return value;
            if (host != null)
            {
                var method = host.GetType().GetMethod(name);
                if (method != null)
                    return new JSFunction(host, method);
                var property = host.GetType().GetProperty(name);
                if (property != null)
                    return Wrap(property.GetValue(host));
            }
            return new JSUndefined();
        }

        public bool SetProperty(string name, object value)
        {
            properties[name] = Wrap(value);
            return true;
        }

        internal static JSValue Wrap(object value)
        {
            if (value == null) return new JSUndefined();
            if (value is JSValue js) return js;
            if (value is string s) return new JSString(s);
            return new JSObject(value);
        }
    }

    public class JSFunction : JSObject
    {
        private readonly object target;
        private readonly System.Reflection.MethodInfo method;

        internal JSFunction(object target, System.Reflection.MethodInfo method) { this.target = target; this.method = method; }

        public override bool IsFunction() { return true; }

        /// <summary>
        /// Calls the function with the given arguments (strings are passed as .NET strings).
        /// </summary>
        public JSValue Invoke(JSObject instance, params object[] args)
        {
            var plain = Array.ConvertAll(args ?? new object[0], a => a is JSString js ? js.Value : a);
            return Wrap(method.Invoke(target, plain));
        }
    }
}
