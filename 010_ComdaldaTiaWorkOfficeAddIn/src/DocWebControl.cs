/*
 * Lets Office task panes show web pages or raw HTML through a browser control that is built only
 * when first needed. Callers on any thread add requests to a list guarded by `_lock` and signal
 * `_evtRequest`. A background loop started in the constructor picks up the newest request and runs
 * the browser work through `_threadingDispatcher`. The loop waits until an earlier navigation has
 * settled before it starts another one. When the window handle is destroyed, other than for handle
 * recreation, the loop stops and the browser is disposed. `Dispose` also releases the wait events.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.ComponentModel;
using System.Text;

using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Com.daldaTia.iwCommandUtilities;

namespace Com.daldaTia.WorkOfficeAddIn
{
    public class DocWebControl : UserControl, IWDocWebControl
    {
        #region event handling
        /// <summary>
        /// Signature of the `OnDocumentLoaded` event, which passes this control as the sender once
        /// a page has finished loading.
        /// </summary>
        public delegate void OnDocumentLoadedHandler (object sender);
        public event OnDocumentLoadedHandler OnDocumentLoaded;
        #endregion
        #region member variables
        /// <summary>
        /// Auth token from the last navigation. It is kept with `_baseUrl` so `HandleUnauthorized`
        /// can find the same server again.
        /// </summary>
        private object _token;
        private string _baseUrl = string.Empty;
        private string _docUrl = string.Empty;
        private string _fileName = string.Empty;
        /// <summary>
        /// Pending requests from `InitDocumentUrl` and `NavigateToString`. Every read and write
        /// happens under `_lock`. Only the last entry is ever run, because `GetNextRequest` clears
        /// the rest.
        /// </summary>
        private List<Request> Requests { get; set; } = new List<Request> ();
        /// <summary>
        /// Guards `Requests` and every access to `_browser` between the caller threads, the monitor
        /// thread and the dispatcher thread.
        /// </summary>
        private object _lock = new object ();
        /// <summary>
        /// Auto-reset events used by the monitor loop. `_evtRequest` wakes it for new work,
        /// `_evtStop` ends it, and `_evtExit` is set by the loop as it returns so `StopMonitor` can
        /// wait for it.
        /// </summary>
        private AutoResetEvent _evtRequest = new AutoResetEvent (false);
        private AutoResetEvent _evtExit = new AutoResetEvent (false);
        private AutoResetEvent _evtStop = new AutoResetEvent (false);
        /// <summary>
        /// True while the monitor loop is meant to run. It is cleared first in `StopMonitor`, so
        /// queued dispatcher work sees it and skips the browser.
        /// </summary>
        private bool Running { get; set; }
        /// <summary>
        /// True while a request is being run through the dispatcher. `StopMonitor` skips its
        /// five-second exit wait in that case.
        /// </summary>
        private bool Processing { get; set; }
        private IWTaskPanelActionHandler _taskPanelActionHandler;
        private IWBrowserControl _browser;
        /// <summary>
        /// Zoom percentage read once in the constructor and applied to every browser that
        /// `PrepareBrowser` creates.
        /// </summary>
        private int _browserZoomFactor;
        /// <summary>
        /// Time of the last navigation status change. `DateTime.MinValue` means nothing has been
        /// navigated yet, so `ProcessRequests` does not delay the first request.
        /// </summary>
        private DateTime LastNavigateStatusUpdateTime { get; set; } = DateTime.MinValue;
        private ENavigationStatus LastNavigationStatus { get; set; }
        private IfIWorkDispatcher _threadingDispatcher;
        /// <summary>
        /// Monitor wait times in milliseconds. The short wait applies while requests are still
        /// queued, including deferred ones. The long wait applies when the queue is empty.
        /// </summary>
        private const int WAIT_INTERVAL_SHORT = 500;
        private const int WAIT_INTERVAL_LONG = 90000;
        #endregion

        #region constructor
        /// <summary>
        /// Runs the protected constructor first, which already starts the monitor. The handler is
        /// stored afterwards; it is only used once a queued request causes `PrepareBrowser` to
        /// create the browser.
        /// </summary>
        public DocWebControl(IWTaskPanelActionHandler taskPanelActionHandler):this()
        {
            this._taskPanelActionHandler = taskPanelActionHandler;
        }

        /// <summary>
        /// Creates an instance of the web control.
        /// <para>NOTE: This is actually the IW-defined 'constructor.' It just redirects to one that requires a task pane action handler
        /// for where to get the context menu presentations. The parameterless constructor would attempt to get that from within the plugin.
        /// </para>
        /// </summary>
        /// <param name="taskPanelActionHandler">The WBFactory-based handler for creating context menu items.</param>
        /// <returns></returns>
        public static IWDocWebControl CreateInstance(IWTaskPanelActionHandler taskPanelActionHandler)
        {
            // Factory used through the `IWDocWebControl` interface.
            return new DocWebControl(taskPanelActionHandler);
        }


        /// <summary>
        /// Gets the current HTML doc.
        /// </summary>
        /// <returns></returns>
        public virtual string GetHtmlDocument()
        {
            // Returns null when no browser exists yet or it has already been disposed. The read
            // holds `_lock` so it cannot overlap creation or disposal.
            string documentHTML;

            lock(_lock)
            {
                documentHTML = _browser?.DocumentHtml;
            }

            return documentHTML;
        }

        // this method is called when receive unauthorized
        private void HandleUnauthorized (object sender, EventArgs e)
        {
            Log.TraceEnter ();
            // Called when the browser reports an unauthorized response. It finds the server from
            // the stored base URL and token, refreshes the token if it has expired, then queues a
            // new `InitDocumentUrl` for the same page. Nothing happens if no server matches.
            IWDaldaTiaServer server = WServerMgr.Instance.GetServerByUrlnToken (_baseUrl, _token);
            if (server != null)
            {
                server.RefreshTokenIfExpired ();
                // The retry goes through the request queue, not a direct navigation. It picks up
                // the current `DocumentClause`, `LoginUserId` and `CustomerId` property values.
                InitDocumentUrl (_baseUrl, _docUrl, server.Token, _fileName);
            }
            Log.TraceExit ();
        }

        /// <summary>
        /// Takes `_lock` so disposal cannot overlap a navigation or HTML read. Handlers are removed
        /// before `Stop` and `Dispose` so no browser events reach this control during teardown.
        /// </summary>
        private void DisposeBrowser()
        {
            lock (_lock)
            {
                if (null != _browser)
                {
                    UnhookBrowser();

                    try
                    {
                        _browser.Stop();
                        _browser.CleanupWebPage();
                        _browser.Dispose();
                        Log.Debug("disposed web browser control");
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Debug, ex);
                    }
                    finally
                    {
                        // The field is cleared even when disposal throws, so the next request
                        // makes `PrepareBrowser` build a fresh browser.
                        _browser = null;
                    }
                }
            }
        }

        /// <summary>
        /// Reverses `HookBrowser`. Any failure is logged at debug level and swallowed so disposal
        /// can go on.
        /// </summary>
        private void UnhookBrowser ()
        {
            try
            {
                _browser.Navigating -= webBrowser1_Navigating;
                _browser.Navigated -= webBrowser1_Navigated;
                _browser.DocumentCompleted -= webBrowser1_DocumentCompleted;
                _browser.OnUnauthorized -= HandleUnauthorized;
                _browser.Unhook ();
                _browser.RemoveFromControls (Controls);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException (ExceptionType.Debug, ex);
            }
        }

        private void HookBrowser ()
        {
            try
            {
                _browser.Hook();
                _browser.Navigating += webBrowser1_Navigating;
                _browser.Navigated += webBrowser1_Navigated;
                _browser.DocumentCompleted += webBrowser1_DocumentCompleted;
                _browser.OnUnauthorized += HandleUnauthorized;
                _browser.AddToControls(Controls);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException (ExceptionType.Debug, ex);
            }
        }

        /// <summary>
        /// Creates the browser lazily on the dispatcher thread. It does nothing when a browser
        /// already exists, so each request can call it freely.
        /// </summary>
        private void PrepareBrowser ()
        {
            lock (_lock)
            {
                if( null == _browser )
                {
                    _browser = iwForms.WBrowserControlFactory.CreateTaskPaneBrowser(_taskPanelActionHandler);
                    _browser.ZoomFactor = _browserZoomFactor;
                    _browser.PatchKeyboardFocus = PatchKeyboardFocus;
                    HookBrowser();
                }
            }
        }
        #endregion
        #region contructor & destructor
        /// <summary>
        /// Designer-level constructor. It sets up layout, subscribes to handle destruction, reads
        /// the zoom factor, gets the dispatcher used for browser work, and starts the monitor. The
        /// monitor therefore runs before any browser exists.
        /// </summary>
        protected DocWebControl ()
        {
            InitializeComponent ();
            this.HandleDestroyed += DocWebControl_HandleDestroyed;
            PatchKeyboardFocus = false;
            _browserZoomFactor = InternalUtil.GetBrowserZoomFactorInPercentage ();
            _threadingDispatcher = IWorkDispatcher.CurrentDispatcher.Invoke ();
            // The monitor starts in the constructor and stops when the window handle is destroyed
            // other than for recreation, not when the control is disposed.
            StartMonitor ();
        }
        public virtual bool IsHandleDestroyed { get; protected set; } = false;
        /// <summary>
        /// `RecreatingHandle` is true while WinForms rebuilds the handle. In that case the monitor
        /// and browser are kept. Any other destruction marks the control and stops them.
        /// </summary>
        private void DocWebControl_HandleDestroyed (object sender, EventArgs e)
        {
            if (RecreatingHandle)
                return;
            IsHandleDestroyed = true;
            StopMonitor ();
        }

        public bool PatchKeyboardFocus { get; set; }
        public string RoutePath { get; set; }// this is for outlook save attachement
        public string DocumentFullName { get; set; } // for save attachment
        public string DocumentClause { get; set; }
        public virtual string LoginUserId { get; set; }
        public virtual string CustomerId { get; set; }
        public virtual string RibbonID { get; set; }
        #endregion

        #region public methods implementing IWDocWebControl
        /// <summary>
        /// Overload for callers without a local file. It passes an empty file name.
        /// </summary>
        [System.Security.SecurityCritical]
        public void InitDocumentUrl(string urlBasePath, string routeUrlPath, object token)
        {
            InitDocumentUrl(urlBasePath, routeUrlPath, token, string.Empty);
        }

        [System.Security.SecurityCritical]
        public void InitDocumentUrl(string urlBasePath, string routeUrlPath, object token, string fileFullName)
        {
            // Only queues the request and wakes the monitor; navigation happens later on the
            // dispatcher thread. Property values such as `DocumentClause` are captured now, so
            // later changes do not affect this request.
            lock (_lock)
            {
                try
                {
                    Log.Debug("enqueue InitDocumentUrl request - " + urlBasePath + ", " + routeUrlPath);
                    Requests.Add(new InitDocumentUrlRequest
                    {
                        UrlBasePath = urlBasePath,
                        RouteUrlPath = routeUrlPath,
                        Token = token,
                        FileFullName = fileFullName,
                        DocumentClause = this.DocumentClause,
                        LoginUserId = this.LoginUserId,
                        CustomerId = this.CustomerId
                    });
                    _evtRequest.Set();
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, "InitDocumentUrl");
                }
            }
        }

        /// <summary>
        /// Clears the pane by queueing an empty HTML page, in the same way as any other
        /// `NavigateToString` call.
        /// </summary>
        [System.Security.SecurityCritical]
        public void BlankOut()
        {
            NavigateToString("<html><body></body></html>");
        }

        /// <summary>
        /// Queues HTML for display. If other requests are still pending, only the newest one of all
        /// of them is run.
        /// </summary>
        public void NavigateToString(string htmlToShow)
        {
            lock (_lock)
            {
                try
                {
                    Log.Debug("enqueue NavigateToString request");
                    Requests.Add(new NavigateToStringRequest
                    {
                        HtmlText = htmlToShow
                    });
                    _evtRequest.Set();
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, "NavigateToString");
                }
            }
        }
        #endregion
        #region private implementation methods
        /// <summary>
        /// Called under `_lock` on the dispatcher thread. It does nothing if the browser is
        /// missing, and failures are logged, not thrown.
        /// </summary>
        private void SetDocumentText(string htmlToShow)
        {
            try
            {
                Log.Debug("SetDocumentText called");

                if (null != _browser)
                {
                    _browser.DocumentHtml = htmlToShow;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "SetDocumentText");
            }
        }


        /// <summary>
        /// Stores the base URL, route and file name for unauthorized retries. It refreshes the
        /// token unless the server is in `CloudLogin` mode, sets any clause input, builds the full
        /// URL, and navigates. A missing base path, route or token leads to `about:blank` instead.
        /// </summary>
        private void NavigateToUrl(string urlBasePath, string routeUrlPath, object token, string fileFullName, string docClause, string userId, string customerId)
        {
            try
            {
                Log.Debug("NavigateToUrl - " + urlBasePath + ", " + routeUrlPath);

                _baseUrl = urlBasePath;
                _docUrl = routeUrlPath;
                _fileName = fileFullName;

                IWDaldaTiaServer svr = WServerMgr.Instance.GetServerByUrlnToken(_baseUrl, token);
                if (svr != null && svr.IsConnected != IWEnumConnectionMode.CloudLogin)
                {
                    svr.RefreshTokenIfExpired();
                    token = svr.Token;
                }

                _token = token;

                if (!String.IsNullOrEmpty(docClause))
                {
                    // When the file maps to a document with an ID, the browser gets that ID
                    // together with the clause. Otherwise the clause alone becomes the input
                    // parameters.
                    IWDocument doc = WDocumentManager.GetWObjectFromPath(_fileName);
                    if (doc != null && !String.IsNullOrEmpty(doc.ID))
                    {
                        _browser.SetInputParameters(doc.ID, docClause);
                    }
                    else
                    {
                        _browser.InputParameters = docClause;
                    }
                }

                if (!string.IsNullOrEmpty(urlBasePath) && !string.IsNullOrEmpty(routeUrlPath) && token != null)
                {
                    // If the browser refuses the token, the method returns without navigating, and
                    // the navigation status is left unchanged.
                    if (!_browser.SetAuthToken(urlBasePath, token))
                        return;
                    this.RoutePath = routeUrlPath;
                    this.DocumentFullName = fileFullName;
                    // Slashes are trimmed on both sides of the join so exactly one separates them.
                    // For example, base `srv/` and route `/work/x?id=1` give `srv/work/x?id=1`,
                    // then `&userId=u&customerId=c` when both IDs are set, then `&locale=…`.
                    urlBasePath = urlBasePath.TrimEnd('/');
                    StringBuilder sbUrl = new StringBuilder(urlBasePath + "/");
                    sbUrl.Append(routeUrlPath.TrimStart('/'));
                    if (!string.IsNullOrEmpty(userId) && !string.IsNullOrEmpty(customerId))
                    {
                        sbUrl.Append(sbUrl.ToString().Contains("?") ? "&" : "?");
                        sbUrl.AppendFormat("userId={0}&customerId={1}", userId, customerId);
                    }

                    AppendLocaleQuery(sbUrl);

                    StartNavigate(sbUrl.ToString());
                }
                else
                {
                    StartNavigate(@"about:blank");
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "NavigateToUrl");
            }
        }

        /// <summary>
        /// Records `StartNavigate` and the current time before navigating. This makes
        /// `ProcessRequests` hold later requests until `DocumentCompleted` arrives or 15 seconds
        /// pass.
        /// </summary>
        private void StartNavigate(string url)
        {
            Log.Info("Navigate to " + url);
            this.LastNavigationStatus = ENavigationStatus.StartNavigate;
            this.LastNavigateStatusUpdateTime = DateTime.Now;
            _browser.Navigate(url);
            _browser.Visible = true;
        }

        /// <summary>
        /// Adds the user's default UI language as `locale`. It uses `&amp;` if the URL already has
        /// a query and `?` otherwise.
        /// </summary>
        private void AppendLocaleQuery(StringBuilder sbUrl)
        {
            if (sbUrl.ToString().Contains("?"))
                sbUrl.Append("&");
            else
                sbUrl.Append("?");
            sbUrl.AppendFormat("locale={0}", Locale.GetUserDefaultUILanguageName());
        }

        private void webBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            Log.Debug(string.Format("navigating to {0}", e.Url));
            _browser.Visible = true;
        }

        private void webBrowser1_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            Log.Debug(string.Format("navigated to {0}", e.Url));
        }

        /// <summary>
        /// Sets status `DocumentCompleted` and the current time, which starts the two-second quiet
        /// period in `ProcessRequests`. Then it raises `OnDocumentLoaded`.
        /// </summary>
        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            Log.Debug(string.Format("document completed, url: {0}", e.Url));
            this.LastNavigationStatus = ENavigationStatus.DocumentCompleted;
            this.LastNavigateStatusUpdateTime = DateTime.Now;
            _browser.Visible = true;

            if (null != this.OnDocumentLoaded)
                this.OnDocumentLoaded(this);
        }

        /// <summary>
        /// Lets derived controls raise `OnDocumentLoaded` themselves, with this control as the
        /// sender.
        /// </summary>
        protected void Raise_OnDocumentLoaded()
        {
            if (null != this.OnDocumentLoaded)
                this.OnDocumentLoaded(this);
        }

        /// <summary>
        /// Resets the stop and exit events, then starts `RequestMonitor` on the thread pool. The
        /// `Running` check stops a second start from launching another loop.
        /// </summary>
        private void StartMonitor ()
        {
            try
            {
                if (!Running)
                {
                    Log.Debug("start DocWebControl request monitor");
                    _evtStop.Reset();
                    _evtExit.Reset();
                    Task.Run(() => RequestMonitor());
                    Running = true;
                }
            }
            catch (Exception savEx)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, savEx, "StartMonitor");
            }
        }

        /// <summary>
        /// Clears `Running` and signals stop. It waits up to five seconds for the loop's exit
        /// signal only when no request is in progress, then disposes the browser whether or not the
        /// loop has exited.
        /// </summary>
        private void StopMonitor ()
        {
            try
            {
                if (Running)
                {
                    Running = false;
                    _evtStop.Set();
                    bool isSignaled = false;
                    if (!Processing)
                        isSignaled = _evtExit.WaitOne (5 * 1000);
                    Log.Debug("stopped DocWebControl request monitor, " + (isSignaled? "with":"without") +" exit event signalled");

                    DisposeBrowser();
                }
            }
            catch (Exception savEx)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, savEx, "StopMonitor");
            }
        }
        #endregion
        #region The monitoring thread
        /// <summary>
        /// Type tag set by each request subclass. `ProcessRequests` switches on it and then casts.
        /// </summary>
        public enum ERequestType
        {
            InitDocumentUrl,
            NavigateToString
        }
        public class Request
        {
            public ERequestType RequestType { get; set; }
        }

        // Note: Should not name it RequestArgs, it's conflicted with the one in derived WebBrowser control by other add in.
        public class InitDocumentUrlRequest: Request
        {
            public InitDocumentUrlRequest()
            {
                this.RequestType = ERequestType.InitDocumentUrl;
            }
            public string UrlBasePath { get; set; }
            public string RouteUrlPath { get; set; }
            public object Token { get; set; }
            public string FileFullName { get; set; }
            public string DocumentClause { get; set; }
            public string LoginUserId { get; set; }
            public string CustomerId { get; set; }
        }

        public class NavigateToStringRequest : Request
        {
            public NavigateToStringRequest()
            {
                this.RequestType = Com.daldaTia.WorkOfficeAddIn.DocWebControl.ERequestType.NavigateToString;
            }
            public string HtmlText { get; set; }
        }

        /// <summary>
        /// In the shown code only `StartNavigate` and `DocumentCompleted` are ever assigned. Any
        /// status other than `DocumentCompleted` counts as a navigation still in progress.
        /// </summary>
        private enum ENavigationStatus
        {
            Unknown,
            StartNavigate,
            Navigating,
            Navigated,
            DocumentCompleted
        }
        /// <summary>
        /// Background loop. It runs `ProcessRequests` on each request signal or timeout until
        /// `_evtStop` is set. After each pass it picks a 500 ms wait if requests remain, for
        /// example deferred ones, and 90 s if the queue is empty. Errors in one pass are logged and
        /// the loop goes on.
        /// </summary>
        private void RequestMonitor ()
        {
            try
            {
                int interval = WAIT_INTERVAL_LONG;
                while (! WaitForStop (interval))
                {
                    try
                    {
                        ProcessRequests ();
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Error, ex, "ProcessRequest");
                    }

                    lock (_lock)
                    {
                        if (Requests.Any())
                            interval = WAIT_INTERVAL_SHORT;
                        else
                            interval = WAIT_INTERVAL_LONG;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "RequestMonitor");
            }
            finally
            {
                // Always signals exit, even after an unexpected error, so `StopMonitor` does not
                // wait out its full timeout.
                _evtExit.Set ();
            }
        }

        /// <summary>
        /// Delays work while the page is settling. It waits if a document completed less than 2 s
        /// ago, or if a navigation started less than 15 s ago without completing. For example,
        /// completion at T and a request at T+0.5 s leads to retries every 500 ms until T+2 s.
        /// After 15 s without completion it logs a warning and goes ahead.
        /// </summary>
        private void ProcessRequests ()
        {
            Log.TraceEnter();
            if (this.LastNavigateStatusUpdateTime != System.DateTime.MinValue)
            {
                double totalMilliSeconds = (DateTime.Now - this.LastNavigateStatusUpdateTime).TotalMilliseconds;
                if (this.LastNavigationStatus == ENavigationStatus.DocumentCompleted)
                {
                    if (totalMilliSeconds < 2000)
                    {
                        Log.Debug("request processing deferred, last document completed event received in less then 2 second");
                        Log.TraceExit();
                        return;
                    }
                }
                else
                {
                    if (totalMilliSeconds < 15000)
                    {
                        Log.Debug("request processing deferred, document completed event not received yet");
                        Log.TraceExit();
                        return;
                    }
                    else
                    {
                        Log.Warn("document completed event not received in 15 seconds");
                    }
                }
            }
            
            // Deferred requests stay queued because the early returns come before this dequeue.
            Request request = GetNextRequest ();
            if (request == null)
            {
                Log.TraceExit ("empty queue");
            }
            else
            {
                Log.Debug(string.Format("process browser request {0}", request.RequestType));

                switch (request.RequestType)
                {
                    case ERequestType.InitDocumentUrl:
                        {
                            InitDocumentUrlRequest aReq = request as InitDocumentUrlRequest;
                            if (aReq != null && Running)
                            {
                                // `Invoke` is called between setting and clearing `Processing`, so
                                // `StopMonitor` can tell that dispatcher work is in flight.
                                // `Running` is checked again inside the call because a stop may
                                // happen before the dispatcher runs it.
                                Processing = true;
                                _threadingDispatcher.Invoke(() =>
                                {
                                    if (Running)
                                    {
                                        PrepareBrowser();
                                        lock (_lock)
                                        {
                                            NavigateToUrl(aReq.UrlBasePath, aReq.RouteUrlPath, aReq.Token, aReq.FileFullName, aReq.DocumentClause, aReq.LoginUserId, aReq.CustomerId);
                                        }
                                    }
                                });
                                Processing = false;
                            }
                            else
                            {
                                Log.Error(string.Format("corrupted request object in the queue, expected type: {0}, actual: {1}", typeof(InitDocumentUrlRequest), request));
                            }
                        }
                        break;
                    case ERequestType.NavigateToString:
                        {
                            NavigateToStringRequest aReq = request as NavigateToStringRequest;
                            if (aReq != null && Running)
                            {
                                Processing = true;
                                _threadingDispatcher.Invoke(() =>
                                {
                                    if (Running)
                                    {
                                        PrepareBrowser();
                                        lock (_lock)
                                        {
                                            SetDocumentText(aReq.HtmlText);
                                        }
                                    }
                                });
                                Processing = false;
                            }
                            else
                            {
                                Log.Error(string.Format("corrupted request object in the queue, expected type: {0}, actual: {1}", typeof(NavigateToStringRequest), request));
                            }
                        }
                        break;
                }
                Log.TraceExit();
            }
        }

        // get & remove the latest request from the queue
        private Request GetNextRequest()
        {
            Request request = null;
            lock (_lock)
            {
                if (Requests.Any())
                {
                    request = Requests[Requests.Count - 1];
                    Requests.Clear();
                }
            }
            return request;
        }
        /// <summary>
        /// Returns true only when `_evtStop` (index 0) fired. A request signal or the timeout
        /// returns false, which lets the loop run another pass.
        /// </summary>
        private bool WaitForStop (int interval)
        {
            WaitHandle [] handles = new AutoResetEvent []
            {
                _evtStop,
                _evtRequest
            };

            return WaitHandle.WaitAny (handles, interval) == 0;
        }
        #endregion

        #region Control & Component
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the browser and the three wait events only when the designer container
            // exists. Errors from disposing the events are ignored.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
                DisposeBrowser();
                try
                {
                    _evtRequest.Dispose();
                    _evtExit.Dispose();
                    _evtStop.Dispose();
                }
                catch { }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DocWebControl";
            this.Size = new System.Drawing.Size(454, 466);
            this.ResumeLayout(false);
        }

        #endregion
        #endregion

    }

}
