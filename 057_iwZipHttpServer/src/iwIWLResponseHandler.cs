using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using Microsoft.Win32;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Security.Policy;
using System.Runtime.InteropServices.ComTypes;
using System.IO.Compression;
using daldaTia.Common.Properties;

namespace iwZipHttpServer
{
    /// <summary>
    /// iwl call handler object
    /// </summary>
    public class iwIWLResponseHandler : baseResponseHandler, IResponseHandler, IDisposable, IResponseHandlerNotify
    {
        /// <summary>
        /// The templates are filled with string.Replace on %0% and %1% rather than string.Format,
        /// so the JSON braces need no escaping. Example: is_running false and result 0 give {
        /// "data":{ "status": { "is_running":false, "result":0 }}}.
        /// </summary>
        static string OK_RESPONSE = "{ \"data\":{ \"response\":\"OK\", \"task_id\":\"%0%\"}}";
        static string TASK_RESPONSE = "{ \"data\":{ \"status\": { \"is_running\":%0%, \"result\":%1% }}}";
        /// <summary>
        /// This is the same JSON prefixed with "data: "; the caller adds two newlines to end the
        /// server-sent event.
        /// </summary>
        static string TASK_EVENT_STREAM_RESPONSE = "data: { \"data\":{ \"status\": { \"is_running\":%0%, \"result\":%1% }}}";

        static readonly string CAPABILITIES = @"{
                ""web-extensions"": { ""enabled"": true }, 
                ""document-statuses"": { ""enabled"": true }, 
                ""web-extensions-internal-window"": { ""enabled"": true },
                ""iwl-post-method"": { ""enabled"": true },
                ""open-file-picker"": { ""enabled"": true },
                ""rest-sdk"": { ""enabled"": true }
                }";
        /// <summary>
        /// Maps each action name to a command class, with flags for multi-selection and callbacks.
        /// The text is sent as-is inside the ping response.
        /// </summary>
        static readonly string ACTIONS = @"{
                ""checkin"": { ""command"":""daldaTia.iwCommands.WFileCheckinCmd"", ""multiselect"": true, ""callback"": false },
                ""checkout"": { ""command"":""daldaTia.iwCommands.WFileCheckoutCmd"", ""multiselect"": true, ""callback"": false },
                ""open-protected"": { ""command"":""daldaTia.iwCommands.WProtectedFileOpenCmd"", ""multiselect"": true, ""callback"": false },
                ""open"": { ""command"":""daldaTia.iwCommands.WShellFileOpenCmd"", ""multiselect"": true, ""callback"": false },
                ""open-read-only"": { ""command"":""daldaTia.iwCommands.WFileOpenReadonlyCmd"", ""multiselect"": true, ""callback"": false },
                ""print"": { ""command"":""daldaTia.iwCommands.WShellFilePrintCmd"", ""multiselect"": true, ""callback"": false },
                ""webdownload"": { ""command"":""daldaTia.iwCommands.WWebDownloadCmd"", ""multiselect"": true, ""callback"": false },
                ""download"": { ""command"":""daldaTia.iwCommands.WFileDownloadCmd"", ""multiselect"": true, ""callback"": false },
                ""forward"": { ""command"":""daldaTia.iwCommands.WForwardCmd"", ""multiselect"": false, ""callback"": false },
                ""reply-all"": { ""command"":""daldaTia.iwCommands.WReplyAllCmd"", ""multiselect"": false, ""callback"": false },
                ""reply"": { ""command"": ""daldaTia.iwCommands.WReplyCmd"", ""multiselect"": false, ""callback"": false },
                ""send-copy-and-link"": { ""command"":""daldaTia.iwCommands.WSendCopyAndLinkCmd"", ""multiselect"": true, ""callback"": false },
                ""compare"": { ""command"":""daldaTia.iwCommands.WDocCompareCmd"", ""multiselect"": false, ""callback"": false },
                ""send-copy"": { ""command"":""daldaTia.iwCommands.WSendCopyCmd"", ""multiselect"": true, ""callback"": false },
                ""send-link"": { ""command"":""daldaTia.iwCommands.WSendLinkCmd"", ""multiselect"": true, ""callback"": false }
                }";

        /// <summary>
        /// Only "{0}" is a placeholder, filled with the assembly version by Initialize through
        /// Replace; every other brace is literal JSON.
        /// </summary>
        static string PING_RESPONSE = @"{ ""data"":{ ""response"":""OK"", ""version"":""{0}"",""actions"": " + ACTIONS + @", ""capabilities"":" + CAPABILITIES + @" }}";

        /// <summary>
        /// processs cache
        /// </summary>
        private readonly IIWLProcessCache _processCache;

        /// <summary>
        /// an daldaTia log Wrapper.
        /// </summary>
        private readonly ILogWrapper logger;

        /// <summary>
        /// The ping text, built once per instance in Initialize.
        /// </summary>
        private string  sPingResponse;
        /// <summary>
        /// Selects how iwls are launched and tracked: true uses _processCache, false raises the
        /// Request event.
        /// </summary>
        private bool    _shellLaunchIwl;

        /// <summary>
        /// default ctor
        /// </summary>
        public iwIWLResponseHandler()
        {
            _processCache = new iwIWLProcessCache();
            logger = new LogWrapper();
            // In the default constructor the launch mode comes from the registry value read in
            // Initialize.
            Initialize();
        }

        /// <summary>
        /// DI ctor
        /// </summary>
        /// <param name="p">process cache</param>
        /// <param name="log">logger</param>
        public iwIWLResponseHandler(IIWLProcessCache p, ILogWrapper log)
        {
            _processCache = p;
            logger = log;
            Initialize();
            // This runs after Initialize, so here the registry value is overridden: a supplied
            // cache turns shell launching on, and null turns it off.
            _shellLaunchIwl = p != null;
        }

        #region IResponseHandler
        public bool IsHandledCall(string filename)
        {
            // Trailing slashes are removed first, so "ping/" matches "ping". These comparisons are
            // case-sensitive, while ProcessRequest lowercases before its switch.
            filename = filename.TrimEnd('/');
            return IsIwlUrl(filename) || "iwl" == filename
                    || "ping" == filename
                    || "task" == filename
                    || "document_statuses" == filename
                    || IsRestSdkUrl(filename)
                    || "auth-complete" == filename; // supports deprecated API versions too
        }

        private bool IsIwlUrl(string filename)
        {
            // Accepts the colon either literally or percent-encoded in either case, e.g.
            // "iwl/iwl%3Aabc".
            return filename.StartsWith("iwl/iwl:")
                || filename.StartsWith("iwl/iwl%3A")
                || filename.StartsWith("iwl/iwl%3a");
        }
        private bool IsRestSdkUrl(string filename)
        {
            // Matches "api" exactly, sub-paths such as "api/x" and query forms such as "api?x=1",
            // but not "apix".
            return filename.Equals("api") // supports deprecated API versions too
                || filename.StartsWith("api/")
                || filename.StartsWith("api?");
        }

        private bool IsAllowedOrigin(IHttpListenerRequest request)
        {
            // With no Origin header, the request passes only if Origins allows every origin;
            // otherwise the header value itself must be allowed.
            string origin = request.Headers["Origin"];
            if (string.IsNullOrEmpty(origin))
            {
                return Origins.AllOriginsAllowed();
            }
            return Origins.IsOriginAllowed(origin);
        }

        public bool ProcessRequest(string filename, IHttpListenerContext context)
        {
            logger.TraceEnter();

            // stream stays null when no branch produces a body; a zero-length response is then
            // sent with the current status, which is OK unless a branch changed it.
            Stream stream = null;
            string szCookie = string.Empty;
            string contentType = "application/json";
            HttpStatusCode status = HttpStatusCode.OK;

            // Non-local callers skip every endpoint and get the empty response.
            if (IsLocalCall(context))
            {
                var requestMethod = context.Request.HttpMethod?.ToLowerInvariant();
                // A preflight is answered for any filename, before endpoint matching.
                if (requestMethod == "options")
                {
                    // handle CORS reqests, reponds to OPTIONS method for any endpoint.
                    // DaldaTiaApp sends this request before the actual request,
                    // because it's not in this endpoint's list allowed for cross-domain calls.
                    status = HandleCORSRequest(filename, context, out stream);
                }
                else
                {
                    // Lowercased and trimmed only for the switch. The default branch keeps the
                    // original filename, so iwl and api paths keep their case.
                    var endpoint = filename.ToLowerInvariant().TrimEnd('/');
                    switch (endpoint)
                    {
                        case "ping":
                            stream = new MemoryStream(Encoding.UTF8.GetBytes(sPingResponse));
                            break;
                        case "task":
                            bool bRunning;
                            int result;
                            // A missing or unknown id makes CheckTaskStatus return false, which
                            // leaves stream null.
                            if (CheckTaskStatus(context.Request.QueryString.Get("id"), out bRunning, out result))
                            {
                                bool sendAsEventStream = false;
                                // The Accept header is split on commas, and one item must equal
                                // exactly "text/event-stream"; " text/event-stream" with a leading
                                // space does not match. A missing header makes Array.Find throw on
                                // the null array, and the empty catch then falls back to plain
                                // JSON.
                                try
                                {
                                    // EventStreams are part of HTML 5 standard: https://www.w3schools.com/html/html5_serversentevents.asp
                                    // test by:
                                    // curl -X GET -H "Connection: keep-alive" -H "Cache-Control: no-cache" -H "Accept: text/event-stream" http://127.0.0.1:17871/task?id="id"
                                    // received response (which should be kept alive (TCP tunneling) for sending ongoing events):
                                    // > HTTP/1.1 200 OK
                                    // > Date: Tue, 01 Mar 2022 14:15:49 GMT
                                    // > Content-Type: text/event-stream
                                    // > Transfer-Encoding: chunked
                                    // > Server: DaldaTiaApp.exe/all/10.2.0.211

                                    // > 2b
                                    // > data: { "data":{ "status": { "is_running":false, "result":0 }}}

                                    // >
                                    if (Array.Find(context.Request.Headers["Accept"]?.Split(','), item => item.Equals("text/event-stream")) != null)
                                    {
                                        sendAsEventStream = true;
                                    }
                                }
                                catch { }

                                string taskResponse;
                                if (sendAsEventStream)
                                {
                                    // bRunning is lowercased into a JSON boolean, e.g. True
                                    // becomes true. no-cache keeps the event from being served
                                    // from a cache.
                                    taskResponse = TASK_EVENT_STREAM_RESPONSE.Replace("%0%", $"{bRunning}".ToLowerInvariant()).Replace("%1%", $"{result}") + Environment.NewLine + Environment.NewLine;
                                    contentType = "text/event-stream";
                                    context.Response.AddHeader("Cache-Control", "no-cache");
                                }
                                else
                                {
                                    taskResponse = TASK_RESPONSE.Replace("%0%", $"{bRunning}".ToLowerInvariant()).Replace("%1%", $"{result}");
                                }

                                stream = new MemoryStream(Encoding.UTF8.GetBytes(taskResponse));
                            }
                            break;
                        case "document_statuses":
                            // The array text extracted from the body is passed to
                            // DocumentStatuses; an empty extraction leaves stream null.
                            var sBody = Convert.GetDocumentsArrayFromBody(context.Request.InputStream);
                            if (!string.IsNullOrEmpty(sBody))
                            {
                                var statuses = iwPortable.DocumentStatuses.GetDocumentStatuses(sBody);
                                stream = new MemoryStream(Encoding.UTF8.GetBytes(statuses));
                            }
                            break;
                        case "iwl":
                            // Requires an allowed origin and the POST method, and the request
                            // overload of LaunchIwl reads the body. On success the task cookie
                            // goes into task_id, so a later task?id= request can poll it.
                            if (IsAllowedOrigin(context.Request) && context.Request.HttpMethod.ToLowerInvariant() == "post" && LaunchIwl(context.Request, out szCookie))
                                stream = new MemoryStream(Encoding.UTF8.GetBytes(OK_RESPONSE.Replace("%0%", szCookie)));
                            break;
                        case "auth-complete":
                            // The auth-complete page is HTML and is served without an origin
                            // check.
                            contentType = "text/html";
                            status = HandleAuthCompleteRequest(context, out stream);
                            break;
                        default:
                            if (IsIwlUrl(filename) && IsAllowedOrigin(context.Request))
                            {
                                // Drops the "iwl/" prefix, e.g. "iwl/iwl%3Afoo" becomes
                                // "iwl%3Afoo". It is then URL-decoded to "iwl:foo", so the "iwl:"
                                // check in LaunchIwl passes.
                                var sIWLItem = filename.Substring(4);
                                if (sIWLItem.StartsWith("iwl%3A") || sIWLItem.StartsWith("iwl%3a"))
                                    sIWLItem = WebUtility.UrlDecode(sIWLItem);

                                if (LaunchIwl(sIWLItem, out szCookie))
                                    stream = new MemoryStream(Encoding.UTF8.GetBytes(OK_RESPONSE.Replace("%0%", szCookie)));
                            }
                            else if (IsRestSdkUrl(filename))
                            {
                                string response;
                                // A non-OK status leaves stream null, so only the status code is
                                // sent; OK with no data returns "{}".
                                status = ProcessRestSdkRequest(filename, context, out response);
                                if (status == HttpStatusCode.OK)
                                {
                                    stream = new MemoryStream(Encoding.UTF8.GetBytes(string.IsNullOrEmpty(response) ? "{}" : response));
                                }
                            }
                            break;
                    }
                }
            }

            if (stream != null)
            {
                // The wildcard CORS header is added only when a body is returned.
                context.Response.AddHeader("Access-Control-Allow-Origin", "*");
            }

            // Every branch builds a MemoryStream, so the length is known up front.
            long contentLength = (stream == null) ? 0L : stream.Length;
            var success = ProcessResponse(stream, contentType, DateTime.Now, contentLength, context, filename, status);

            // The stream is released here, after ProcessResponse has written it.
            TryStreamClose(stream);
            TryDispose(stream);

            logger.TraceExit();
            return success;
        }

        /// <summary>
        /// Sets UTF-8 on the response through IHttpListenerResponseEx, then fills the two
        /// placeholders of the AuthComplete resource with localized text.
        /// </summary>
        private HttpStatusCode HandleAuthCompleteRequest(IHttpListenerContext context, out Stream s)
        {
            (context.Response as IHttpListenerResponseEx).ContentEncoding = Encoding.UTF8;

            var html = Properties.Resources.AuthComplete
                .Replace("%auth_succeeded%", LocalizableResources.IDS_AUTH_SUCCEEDED)
                .Replace("%close_window%", LocalizableResources.IDS_CLOSE_WINDOW);

            s = new MemoryStream(Encoding.UTF8.GetBytes(html));
            return HttpStatusCode.OK;
        }

        /// <summary>
        /// send back a response for CORS calls
        /// </summary>
        /// <returns>the response stream</returns>
        protected HttpStatusCode HandleCORSRequest(string filename, IHttpListenerContext context, out Stream s)
        {
            var response = context.Response;
            // Only iwl calls are checked against the origin list; preflights for other endpoints
            // are allowed from any origin.
            var isOriginAllowed = !IsIwlCall(filename) || IsAllowedOrigin(context.Request);
            if (isOriginAllowed)
            {
                //allow GET and POST methods
                response.AddHeader("Access-Control-Allow-Methods", "GET");
                response.AppendHeader("Access-Control-Allow-Methods", "POST");
                response.AppendHeader("Access-Control-Allow-Methods", "OPTIONS");

                //allow header Content-Type
                response.AddHeader("Access-Control-Allow-Headers", "Content-Type");
                response.AppendHeader("Access-Control-Allow-Headers", "Authorization");
                response.AppendHeader("Access-Control-Allow-Headers", "Accept");
                response.AppendHeader("Access-Control-Allow-Headers", "Cookie");
            }
            // Every preflight gets this header, with "true" only for allowed origins.
            response.AddHeader("Access-Control-Allow-Private-Network", isOriginAllowed ? "true" : "false");

            // An allowed preflight gets an empty body and 200; a refused one gets no stream and
            // 403.
            s = isOriginAllowed ? new MemoryStream() : null;

            return isOriginAllowed ? HttpStatusCode.OK : HttpStatusCode.Forbidden;
        }

        /// <summary>
        /// Check if the current HTTP call contains an IWL for us to process. 
        /// </summary>
        /// <param name="sFilename"></param>
        /// <returns></returns>
        private bool IsIwlCall(string sFilename)
        {
            // Called only from HandleCORSRequest; matches exactly "iwl" or an iwl/iwl: path.
            return (sFilename == "iwl") || IsIwlUrl(sFilename);
        }
        #endregion

        private void Initialize()
        {
            sPingResponse = PING_RESPONSE.Replace("{0}", WAssemblyWrapper.GetExecutingAssembly_Version());
            // Reads the ShellLaunchIWL value under the current user, with "0" as the default, and
            // ToBoolean parses it into _shellLaunchIwl.
            RegistryHandler.GetStringValue(Registry.CurrentUser, "Software\\daldaTia\\Work\\10.0\\Client\\", "ShellLaunchIWL", "0").ToBoolean(out _shellLaunchIwl);
        }

        #region IResponseHandlerNotify
        /// <summary>
        /// Subscribers carry out launches, status checks and REST calls: they read the context
        /// items or event fields, set Handled and write results back. With no subscriber, these
        /// requests report failure.
        /// </summary>
        public event WHttpServerRequestEventHandler Request;
        #endregion

        private bool IsLocalCall(IHttpListenerContext context)
        {
            return context.Request.IsLocal
                && context.Request.RemoteEndPointAddress.Contains("127.0.0.1")
                && GetRemoteEndPointProcessId(context, out var _) != 0;
        }

        /// <summary>
        /// Launches the IWL
        /// </summary>
        /// <param name="iwl">the iwl</param>
        /// <param name="cookie">the iwl's cookie to identify the task on later checks.</param>
        /// <returns>returns true if the launch succeeded, false otherwise</returns>
        private bool LaunchIwl(string iwl, out string cookie)
        {
            logger.TraceEnter();
            bool bLaunched = false;
            cookie = string.Empty;

            // Anything that does not start with "iwl:" is refused without launching.
            if (iwl.StartsWith("iwl:"))
            {
                try
                {
                    if (_shellLaunchIwl)
                    {
                        // The cache returns the cookie that CheckTaskStatus later uses to find
                        // this process.
                        cookie = _processCache.Start(iwl);
                        bLaunched = true;
                    }
                    else
                    {
                        WContextItems cxtItems = new WContextItems();
                        cxtItems.Add("daldaTia.iwl", iwl);
                        WHttpServerIwlRequestEventArgs eventArgs = new WHttpServerIwlRequestEventArgs { RequestType = EHttpServerRequest.LaunchIWL, Context = cxtItems, Handled = false };
                        // The iwl is passed under its context key; a subscriber that launches it
                        // sets Handled and stores the cookie under the task cookie key.
                        Request?.Invoke(this, eventArgs);
                        if (eventArgs.Handled == true)
                        {
                            cookie = cxtItems.ObjectByName("daldaTia.TaskCookie")?.ToString();
                            bLaunched = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception from the cache or a subscriber is published to the cloud log,
                    // and the launch reports false.
                    daldaTia.iwObjects.WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.DMSCustomLink, e, e.Message);
                }
            }

            logger.TraceExit();
            return bLaunched;
        }

        /// <summary>
        /// Launches the IWL
        /// </summary>
        /// <param name="request">the http request</param>
        /// <param name="cookie">the iwl's cookie to identify the task on later checks.</param>
        /// <returns>returns true if the launch succeeded, false otherwise</returns>
        private bool LaunchIwl(IHttpListenerRequest request, out string cookie)
        {
            logger.TraceEnter();

            bool launched = false;
            cookie = string.Empty;
            try
            {
                // The whole POST body goes to the subscriber unparsed. Disposing the reader also
                // disposes the request input stream.
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    string sBody = reader.ReadToEnd();
                    WContextItems cxtItems = new WContextItems();
                    cxtItems.Add("daldaTia.iwl.Body", sBody);
                    WHttpServerIwlRequestEventArgs eventArgs = new WHttpServerIwlRequestEventArgs { RequestType = EHttpServerRequest.LaunchPostIWL, Context = cxtItems, Handled = false };
                    Request?.Invoke(this, eventArgs);
                    if (eventArgs.Handled == true)
                    {
                        cookie = cxtItems.ObjectByName("daldaTia.TaskCookie")?.ToString();
                        launched = true;
                    }
                }
            }
            catch { }

            // Read or subscriber errors are swallowed above, so launched stays false.
            logger.TraceExit();
            return launched;
        }

        /// <summary>
        /// Check the status of a launched task.
        /// </summary>
        /// <param name="cookie">the IWL's cookie</param>
        /// <param name="running">true: the task is still running, false: the task has ended</param>
        /// <param name="result">the result. (see EIWLResult for possible enum values).</param>
        /// <returns></returns>
        private bool CheckTaskStatus(string cookie, out bool running, out int result)
        {
            running = false;
            // These are the values returned on every failure path: not running and the Failed
            // result.
            result = (int)EIWLResult.eIWLResult_Failed;
            if (string.IsNullOrEmpty(cookie))
            {
                Log.Warn("task cookie is empty");
                return false;
            }

            bool bRet = false;
            if (_shellLaunchIwl)
            {
                // An unknown cookie returns false. In this path only running is filled, and result
                // stays Failed.
                if (_processCache.ContainsProcess(cookie))
                {
                    running = _processCache.IsProcessRunning(cookie);

                    bRet = true;
                }
            }
            else
            {
                try
                {
                    WContextItems cxtItems = new WContextItems();
                    cxtItems.Add("daldaTia.TaskCookie", cookie);
                    WHttpServerIwlRequestEventArgs eventArgs = new WHttpServerIwlRequestEventArgs { RequestType = EHttpServerRequest.CheckTaskStatus, Context = cxtItems, Handled = false };
                    Request?.Invoke(this, eventArgs);
                    // Needs both Handled and a status that converts to an integer; result receives
                    // that status, and running is true when it is 0.
                    if (eventArgs.Handled == true && cxtItems.ObjectByName("daldaTia.TaskStatus").ToInteger(out result))
                    {
                        running = result == 0;
                        bRet = true;
                    }
                }
                catch (Exception e)
                {
                    daldaTia.iwObjects.WProdCloudLog.PublishException(daldaTia.Utilities.ExceptionType.DMSCustomLink, e, e.Message);
                }
            }

            return bRet;
        }

        private HttpStatusCode ProcessRestSdkRequest(string endpoint, IHttpListenerContext context, out string jsonResponseData)
        {
            logger.TraceEnter();
            // NotFound is returned when no subscriber handles the request.
            var defaultRetCode = HttpStatusCode.NotFound;
            jsonResponseData = string.Empty;
            try
            {
                var pid = GetRemoteEndPointProcessId(context, out var remoteProcName);
                // A request whose connection cannot be matched to a named local process is
                // refused.
                if (pid == 0 || string.IsNullOrEmpty(remoteProcName))
                {
                    Log.TraceExit();
                    return HttpStatusCode.Forbidden; // Forbidden, because we can't sniff out the remote endpoint process
                }

                // check if process is a browser
                var blacklistedProc = new List<string>(new string[] { "chrome", "edge", "iexplorer", "opera", "firefox" });
                // Browser processes are refused by exact name, ignoring case, e.g. "FIREFOX"
                // matches "firefox".
                if (blacklistedProc.FindIndex(s => s.Equals(remoteProcName, StringComparison.OrdinalIgnoreCase)) >= 0)
                {
                    logger.Warn($"request rejected, reason: remote endpoint process is a browser ({remoteProcName})");
                    Log.TraceExit();
                    return HttpStatusCode.Forbidden;
                }


                // head request is already handled by now.
                string body = string.Empty;
                try
                {
                    // If the body cannot be read, the error is ignored and an empty body is passed
                    // on.
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                }
                catch { }

                // The subscriber gets the endpoint path, method, body, extension id header and the
                // caller's process, and it sets Handled, ReturnCode and Response.
                WHttpServerRestSdkRequestEventArgs eventArgs = new WHttpServerRestSdkRequestEventArgs
                {
                    ExtensionId = context.Request.Headers.Get("X-Extension-Id"),
                    RequestType = EHttpServerRequest.RestSdk,
                    HttpEndPoint = endpoint,
                    HttpMethod = context.Request.HttpMethod,
                    HttpBody = body,
                    RemoteEndPointProcessId = pid,
                    RemoteEndPointProcessName = remoteProcName,
                    ReturnCode = defaultRetCode
                };
                Request?.Invoke(this, eventArgs);
                if (eventArgs.Handled == true)
                {
                    defaultRetCode = eventArgs.ReturnCode;
                    jsonResponseData = eventArgs.Response;
                }
            }
            catch (Exception ex)
            {
                logger.Warn(ex.ToString());
                // Any unexpected exception, including one from a subscriber, becomes 500.
                defaultRetCode = HttpStatusCode.InternalServerError;
            }
            logger.TraceExit();
            return defaultRetCode;
        }

        private int GetRemoteEndPointProcessId(IHttpListenerContext context, out string remoteProcName)
        {
            remoteProcName = string.Empty;

            // Both ports of the connection are needed, and only IHttpListenerRequestEx exposes
            // them.
            IHttpListenerRequestEx request = context.Request as IHttpListenerRequestEx;
            if (request == null)
            {
                logger.Warn("request rejected, reason: interface IHttpListenerRequestEx is not supported");
                return 0;
            }

            // Asks the sniffer which process owns the TCP connection from the loopback address
            // between the client's port and this server's port; a value of 0 or less means none
            // was found.
            var sniffer = new daldaTia.iwObjects.TcpPortSniffer();

            // ISSUE: '/api' request handler is designed only for localhost clients, for security.
            // Following implementation checks that caller process is INSIDE OS instead of checking request.RemoteEndPointAddress
            int remoteEndpointProcId = sniffer.GetConnectedProcOnPort(
                    p_iRemote: request.RemoteEndPoint.Port, p_iLocal: request.LocalEndPoint.Port, p_IPRemote: 0x0100007F); // 127.0.0.1
            if (remoteEndpointProcId <= 0)
            {
                logger.Warn("request rejected, reason: remote endpoint process not accessible");
                return 0;
            }
            var remoteEndpointProc = Process.GetProcessById(remoteEndpointProcId);
            if (remoteEndpointProc == null)
            {
                logger.Warn("request rejected, reason: remote endpoint process not resolvable");
                return 0;
            }

            // chk if remote endpoint process is in session
            var currentProc = Process.GetCurrentProcess();
            // Processes in session 0 are accepted. Any other caller must share this server's
            // session, e.g. a caller in session 2 is refused by a server in session 1.
            if (remoteEndpointProc.SessionId != 0 && currentProc.SessionId != remoteEndpointProc.SessionId)
            {
                logger.Warn("request rejected, reason: remote endpoint process is out of session");
                return 0;
            }

            // ProcessRestSdkRequest checks this name against its browser list.
            remoteProcName = remoteEndpointProc.ProcessName;
            logger.Debug($"remote endpoint proc: {remoteProcName} ({remoteEndpointProcId}), session id: {remoteEndpointProc.SessionId}");
            return remoteEndpointProcId;
        }
    }
}
