/*
 * Sends the client's REST calls through HttpWebRequest and turns each reply into a JObject, a file
 * or only recorded status. GET, POST and DELETE carry the token cookie and the OP-ID header, and
 * on a 401 they clear the token, call Relogin and loop with a fresh request. A static counter
 * bounds these retries across calls. Every request helper first calls ClearErrorInfo, then records
 * the outcome in the shared fields m_iLastHttpReturnCode, m_lastError and _lastE for the caller to
 * inspect. Private helpers cut the token's Set-Cookie header into a Cookie and map an email JSON
 * object onto a WEmail.
 */
using System;
using System.Net;
using System.Net.Mime;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Text;

using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Server.Rest.Service.Entities;

namespace DaldaTia.Server.Rest.Service
{
    public partial class iClientV2 : IiClientV2
	{
        #region Inner Functions

        /// <summary>
        /// Returns the parsed body, or null on any failure or empty body. On success strjson
        /// receives the raw response text; on a WebException it receives the error body if one can
        /// be read. The loop repeats only through the continue taken after a 401 whose Relogin
        /// produced a token.
        /// </summary>
        protected internal virtual JObject ExecuteHttpGetRequest(string strurl, ref string strjson)
        {
            Log.TraceEnter();

            // Taken once before the loop, so the logged time includes every relogin retry.
            var watch = DateTime.Now;

            // The error fields are reset here, so after the call they describe only this call's
            // final attempt.
            ClearErrorInfo();

            
            while (true)
            {
                // A new request is built on each pass, so a retry sends the cookie with the token
                // that Relogin just set.
                var request = createHttpWebRequest(strurl);
                if (request == null)
                {
                    // Nothing was sent, so the status code keeps the value ClearErrorInfo left.
                    return null;
                }

                request.Method = "GET";

                var strResponse = "";
                // The ?. keeps a null token from throwing here; the cookie is still added under
                // REST_X_AUTH_TOKEN.
                AddCookie(request, new Cookie(REST_X_AUTH_TOKEN, m_strToken?.ToString()));
                request.ContentType = CONTENT_TYPE_APPLICATION_JSON;
                // The same m_strOpId is sent in this header and written into this method's log
                // lines, which ties the two together.
                request.Headers.Add("OP-ID: " + m_strOpId);

                try
                {
                    var response = request.GetResponse() as HttpWebResponse;

                    // Called before the null-stream check, so it runs for every response that
                    // arrives, including one that ends in the null return below.
                    GetTokenFromCookie(response);

                    Stream dataStream = response.GetResponseStream();

                    if (dataStream == null)
                    {
                        // This path returns without setting the status code or strjson.
                        Log.TraceExit(string.Format("GetResponseStream is null, url : {0}", strurl));
                        return null;
                    }

                    using (var reader = new StreamReader(dataStream))
                    {
                        strResponse = reader.ReadToEnd();
                    }
                    // The status is recorded only after the whole body has been read.
                    m_iLastHttpReturnCode = (int)response.StatusCode;
                    response.Close();

                    // strjson is assigned before parsing, so the caller has the raw text even when
                    // JObject.Parse throws; that JsonReaderException is not a WebException and
                    // leaves the method uncaught.
                    strjson = strResponse;

                    JObject obj = null;
                    // An empty body gives a null result even on success; for example, a 204 reply
                    // returns null with m_iLastHttpReturnCode set to 204, so callers must check
                    // the code to tell this from a failure.
                    if (!string.IsNullOrEmpty(strResponse))
                    {
                        obj = JObject.Parse(strResponse);
                    }
                    Log.Debug(string.Format("url : {0}, time : {1} ms, op-id : {2}.", strurl, (DateTime.Now - watch).TotalMilliseconds, m_strOpId));
                    Log.TraceExit(@"return : " + JsonConvert.SerializeObject(obj, Formatting.Indented));
                    return obj;
                }
                catch (System.Net.WebException e)
                {
                    // The error path records the exception before deciding whether to retry.
                    _lastE = e;
                    Log.PublishException(ExceptionType.ET_COMMON, e, string.Format("Get request : url : {0}, op-id : {1}", strurl, m_strOpId));
                    // Reading the error body is best effort. Anything thrown is swallowed,
                    // including the throw when e.Response is null because no HTTP reply arrived,
                    // and in that case strjson keeps its earlier content.
                    try
                    {
                        Stream dataStream = ((HttpWebResponse)e.Response).GetResponseStream();

                        if (dataStream != null)
                        {
                            using (var reader = new StreamReader(dataStream))
                            {
                                strjson = reader.ReadToEnd();
                            }
                        }
                    }
                    catch (Exception) { /* no need to handle */}

                    // 0 stands for no HTTP response at all, for example a refused connection or a
                    // timeout.
                    m_iLastHttpReturnCode = e.Response != null ? (int)((HttpWebResponse)e.Response).StatusCode : 0;
                    m_lastError = e.Message;

                    // Only 401 leads to a relogin; every other status falls through to the break
                    // below.
                    if (m_iLastHttpReturnCode == (int)HttpStatusCode.Unauthorized)
                    {
                        request.Abort();
                        m_strToken = null;
						// Only this GET helper resets the login type before relogging; the POST
						// and DELETE helpers leave it unchanged.
						_loginType = IWEnumLoginType.IW_NONE;
						// s_reloginCount is static and is reset only here, so it counts 401s
						// across calls. Starting from 0, six Relogin calls are made (count 1..6),
						// and the seventh consecutive 401 sees 6 > 5, resets the counter and
						// stops.
						if (s_reloginCount > 5)
                        {
                            s_reloginCount = 0;
                            break;
                        }
                        ++s_reloginCount;
                        // Relogin is expected to set m_strToken; if the token is still null, the
                        // loop leaves through the break below with the 401 recorded.
                        Relogin();
                        if (m_strToken != null)
                        {
                            continue;
                        }
                    }
                    break;
                }
            }

            // Every failure ends here with null; the reason is in m_lastError, _lastE and
            // m_iLastHttpReturnCode.
            Log.TraceExit(string.Format("no result : url : {0}, time : {1} ms, op-id : {2}.", strurl, (DateTime.Now - watch).TotalMilliseconds, m_strOpId));
            return null;
        }

        /// <summary>
        /// Sends a GET to baseURL + REST_LOGOUT with the token cookie, only when a token exists and
        /// has not expired; otherwise no request is made. There is no relogin retry, and this
        /// method does not clear m_strToken itself.
        /// </summary>
        protected internal virtual void ExecuteLogoutHttpRequest(string baseURL)
        {
            Log.TraceEnter();

            DateTime currentTime = DateTime.Now;

            ClearErrorInfo();

            // When this test fails, the method only writes the closing trace and the error fields
            // stay as ClearErrorInfo left them.
            if (!TokenExpired() && TokenExists())
            {
                string strurl = baseURL + REST_LOGOUT;
                var request = createHttpWebRequest(strurl);
                if (request == null)
                {
                    return;
                }

                request.Method = "GET";
                AddCookie(request, new Cookie(REST_X_AUTH_TOKEN, m_strToken?.ToString()));
                request.ContentType = CONTENT_TYPE_APPLICATION_JSON;
                request.Headers.Add("OP-ID: " + m_strOpId);

                try
                {
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        Log.Debug(string.Format("url : {0}, time : {1} ms, op-id : {2}.", strurl, (DateTime.Now - currentTime).TotalMilliseconds, m_strOpId));
                        // Here the status is recorded before the body is read, so it is kept even
                        // if reading or parsing the body fails.
                        m_iLastHttpReturnCode = (int)response.StatusCode;

                        Stream dataStream = null;
                        try
                        {
                            dataStream = response.GetResponseStream();
                            if (dataStream == null)
                            {
                                Log.Debug(string.Format("GetResponseStream is null, url : {0}", strurl));
                            }
                            else
                            {
                                using (var reader = new StreamReader(dataStream))
                                {
                                    if (reader != null)
                                    {
                                        // The body is parsed only to log it; a body that is empty
                                        // or not a JSON object makes JObject.Parse throw, and that
                                        // exception is not caught by the WebException handler.
                                        var json = JsonConvert.SerializeObject(JObject.Parse(reader.ReadToEnd()), Formatting.Indented);
                                        Log.Debug(@"parsed response : " + json);
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // Covers the case where building the reader threw; otherwise disposing
                            // the reader has already closed the stream.
                            dataStream?.Dispose();
                        }
                    }
                }
                catch (WebException e)
                {
                    _lastE = e;
                    Log.PublishException(ExceptionType.ET_COMMON, e, string.Format("Get request : baseURL : {0}", baseURL));
                    LogResponseErrorMsg(e);

                    m_lastError = e.Message;
                    // The is test also covers a null Response, which gives 0.
                    m_iLastHttpReturnCode = (e.Response is HttpWebResponse) ? (int)(e.Response as HttpWebResponse).StatusCode : 0;
                }
            }

            // Written on every path except the early return when no request could be built.
            Log.TraceExit(string.Format("returning no result : baseURL : {0}, time : {1} ms, op-id : {2}.", baseURL, (DateTime.Now - currentTime).TotalMilliseconds, m_strOpId));
        }

        /// <summary>
        /// Single GET without the token cookie and without relogin on 401; the response cookies
        /// still go to GetTokenFromCookie. httpParameters is not read here.
        /// </summary>
        protected internal virtual JObject ExecuteHttpGetRequestWithoutToken(string strurl, ref string strjson, HTTPParameters httpParameters = null)
        {
            Log.TraceEnter();

            DateTime currentTime = DateTime.Now;

            ClearErrorInfo();
                var request = createHttpWebRequest(strurl);
                request.Method = "GET";

                var strResponse = "";
                request.ContentType = CONTENT_TYPE_APPLICATION_JSON;
                // The OP-ID header is still sent, so the call can be matched with this method's
                // log lines.
                request.Headers.Add("OP-ID: " + m_strOpId);

                try
                {
                        var response = request.GetResponse() as HttpWebResponse;
                        // Runs before the body checks, so any cookie on a reply is handed over
                        // even when the stream is null.
                        GetTokenFromCookie(response);

                        Stream dataStream = response.GetResponseStream();
                        if (dataStream == null)
                        {
                            Log.TraceExit(string.Format("GetResponseStream is null, url : {0}", strurl));
                            return null;
                        }

                        using (var reader = new StreamReader(dataStream))
                        {
                            strResponse = reader.ReadToEnd();
                        }
                        m_iLastHttpReturnCode = (int)response.StatusCode;
                        response.Close();

                        // As in the token GET, strjson is set before parsing, and parse errors are
                        // not caught here.
                        strjson = strResponse;

                        JObject obj = null;
                        if (!string.IsNullOrEmpty(strResponse))
                        {
                            obj = JObject.Parse(strResponse);
                        }

                        Log.Debug(string.Format("url : {0}, time : {1} ms, op-id : {2}.", strurl, (DateTime.Now - currentTime).TotalMilliseconds, m_strOpId));
                        Log.TraceExit(@"return : " + JsonConvert.SerializeObject(obj, Formatting.Indented));
                        return obj;
                    }
                    catch (WebException e)
                    {
                        _lastE = e;
                        Log.PublishException(ExceptionType.ET_COMMON, e, string.Format("Get request : url : {0}, op-id : {1}", strurl, m_strOpId));
                        LogResponseErrorMsg(e);
                        m_lastError = e.Message;

                        // 0 when there was no HTTP response, such as a connection failure.
                        m_iLastHttpReturnCode = (e.Response is HttpWebResponse) ? (int)(e.Response as HttpWebResponse).StatusCode : 0;
                    }

            Log.TraceExit(string.Format("no result : url : {0}, time : {1} ms, op-id : {2}.", strurl, (DateTime.Now - currentTime).TotalMilliseconds, m_strOpId));
            return null;
        }

        /// <summary>
        /// Same retry loop as the GET helper, with a UTF-8 JSON body. Returns the parsed reply or
        /// null, and strjson gets the raw reply text only on success.
        /// </summary>
        protected internal virtual JObject ExecuteHttpPostRequest(string strurl, string strInputjson, ref string strjson)
        {
            Log.TraceEnter();

            var watch = DateTime.Now;

            ClearErrorInfo();

            // A retry builds a new request and writes the body again, because a request whose
            // stream was already sent cannot carry the refreshed cookie.
            while (true)
            {
                var request = createHttpWebRequest(strurl);
                request.Method = "POST";

                var strResponse = "";
                AddCookie(request, new Cookie(REST_X_AUTH_TOKEN, m_strToken?.ToString()));
                request.ContentType = CONTENT_TYPE_APPLICATION_JSON;
                request.Headers.Add("OP-ID: " + m_strOpId);

                try
                {
                    // A null or empty input sends no body and sets no ContentLength.
                    if (!string.IsNullOrEmpty(strInputjson))
                    {
                        var bytes = Encoding.UTF8.GetBytes(strInputjson);
                        // The length counts bytes, not characters: {"a":"é"} is 9 characters but
                        // 10 UTF-8 bytes, and a character count would cut the body short.
                        request.ContentLength = bytes.Length;

                        // Opening the request stream connects, so a refused connection is caught
                        // below and recorded like any other WebException.
                        var reqStream = request.GetRequestStream();
                        reqStream.Write(bytes, 0, bytes.Length);
                        reqStream.Close();
                    }

                    var response = request.GetResponse() as HttpWebResponse;
                    GetTokenFromCookie(response);

                    Stream dataStream = response.GetResponseStream();
                    if (dataStream == null)
                    {
                        Log.TraceExit("Response stream is null");
                        return null;
                    }
                    using (var reader = new StreamReader(dataStream))
                    {
                        strResponse = reader.ReadToEnd();
                    }
                    m_iLastHttpReturnCode = (int)response.StatusCode;
                    response.Close();
                    // Unlike the GET helpers, strjson is left untouched on failure.
                    strjson = strResponse;

                    JObject obj = null;
                    if (!string.IsNullOrEmpty(strResponse))
                    {
                        obj = JObject.Parse(strResponse);
                    }
                    Log.Debug(string.Format("url : {0}, inputJson : {1}, time : {2} ms, op-id : {3}.", strurl, strInputjson, (DateTime.Now - watch).TotalMilliseconds, m_strOpId));
                    Log.TraceExit(@"return : " + JsonConvert.SerializeObject(obj, Formatting.Indented));
                    return obj;
                }
                catch (System.Net.WebException e)
                {
                    _lastE = e;
                    // strResponse is still empty here whenever the request stream or GetResponse
                    // threw, since it is assigned only after a full read.
                    Log.PublishException(ExceptionType.ET_COMMON, e, string.Format("Post request : url : {0}, json : {1}, response : {2}, op-id : {3}", strurl, strInputjson, strResponse, m_strOpId));
                    LogResponseErrorMsg(e);
                    m_lastError = e.Message;

                    m_iLastHttpReturnCode = (e.Response is HttpWebResponse) ? (int)(e.Response as HttpWebResponse).StatusCode : 0;

                    // Same bounded relogin as in the GET helper, sharing s_reloginCount, but
                    // _loginType is not reset.
                    if (m_iLastHttpReturnCode == (int)HttpStatusCode.Unauthorized)
                    {
                        request.Abort();
                        m_strToken = null;
                        if (s_reloginCount > 5)
                        {
                            s_reloginCount = 0;
                            break;
                        }
                        ++s_reloginCount;
                        Relogin();
                        if (m_strToken != null)
                        {
                            continue;
                        }
                    }
                    break;
                }
            }

            Log.TraceExit(string.Format("no result : url : {0}, inputJson : {1}, time : {2} ms, op-id : {3}.", strurl, strInputjson, (DateTime.Now - watch).TotalMilliseconds, m_strOpId));
            return null;
        }

        /// <summary>
        /// Execute Http Delete Request.
        /// </summary>
        /// <param name="strurl">URL</param>
        /// <param name="strInputjson">input json object</param>
        /// <param name="strjson">output json as string</param>
        protected internal virtual JObject ExecuteHttpDeleteRequest(string strurl, string strInputjson, ref string strjson)
        {
            Log.TraceEnter();

            var watch = DateTime.Now;

            ClearErrorInfo();

            while (true)
            {
                var request = createHttpWebRequest(strurl);
                request.Method = REST_OP_DELETE;

                var strResponse = "";
                AddCookie(request, new Cookie(REST_X_AUTH_TOKEN, m_strToken?.ToString()));
                request.ContentType = CONTENT_TYPE_APPLICATION_JSON;
                request.Headers.Add("OP-ID: " + m_strOpId);

                // Unlike the POST helper, the body is written outside the try, so exceptions from
                // opening or writing the request stream reach the caller without updating the
                // error fields or retrying.
                if (!string.IsNullOrEmpty(strInputjson))
                {
                    var bytes = Encoding.UTF8.GetBytes(strInputjson);
                    request.ContentLength = bytes.Length;

                    var reqStream = request.GetRequestStream();
                    reqStream.Write(bytes, 0, bytes.Length);
                    reqStream.Close();
                }

                try
                {
                    var response = request.GetResponse() as HttpWebResponse;
                    GetTokenFromCookie(response);

                    Stream dataStream = response.GetResponseStream();
                    if (dataStream == null)
                    {
                        Log.TraceExit("ResponseStream is null");
                        return null;
                    }
                    using (var reader = new StreamReader(dataStream))
                    {
                        strResponse = reader.ReadToEnd();
                    }

                    m_iLastHttpReturnCode = (int)response.StatusCode;
                    response.Close();
                    strjson = strResponse;

                    JObject obj = null;
                    // strjson was just set to strResponse, so this is the same emptiness test as
                    // in the other helpers.
                    if (!string.IsNullOrEmpty(strjson))
                    {
                        obj = JObject.Parse(strResponse);
                    }

                    Log.Debug(string.Format("url : {0}, inputJson : {1}, time : {2} ms, op-id : {3}.", strurl, strInputjson, (DateTime.Now - watch).TotalMilliseconds, m_strOpId));
                    // The trace says when a successful call returned no body, which tells that
                    // case apart from the failure trace below.
                    if (obj != null)
                    {
                        Log.TraceExit(@"return : " + JsonConvert.SerializeObject(obj, Formatting.Indented));
                    }
                    else
                    {
                        Log.TraceExit(@"return : no result");
                    }

                    return obj;
                }
                catch (System.Net.WebException e)
                {
                    _lastE = e;
                    Log.PublishException(ExceptionType.ET_COMMON, e, string.Format("Delete request : url : {0}, json : {1}, op-id : {2}", strurl, strInputjson, m_strOpId));
                    LogResponseErrorMsg(e);
                    m_lastError = e.Message;

                    m_iLastHttpReturnCode = (e.Response is HttpWebResponse) ? (int)(e.Response as HttpWebResponse).StatusCode : 0;

                    if (m_iLastHttpReturnCode == (int)HttpStatusCode.Unauthorized)
                    {
                        request.Abort();
                        m_strToken = null;
                        if (s_reloginCount > 5)
                        {
                            s_reloginCount = 0;
                            break;
                        }
                        ++s_reloginCount;
                        Relogin();
                        if (m_strToken != null)
                        {
                            continue;
                        }
                    }
                    break;
                }
            }

            Log.TraceExit(string.Format("no result: url : {0}, inputJson : {1}, time : {2} ms, op-id : {3}.", strurl, strInputjson, (DateTime.Now - watch).TotalMilliseconds, m_strOpId));
            return null;
        }

        /// <summary>
        /// Downloads the response of a caller-built request (URL and method already set) into the
        /// file at path. Returns true on success and false on any exception, with the details in
        /// the error fields. There is no relogin on 401.
        /// </summary>
        protected internal virtual bool ExecuteHttpGetStreamRequest(WebRequest request, string path)
        {
            Log.TraceEnter();

            ClearErrorInfo();

            AddCookie(request, new Cookie(REST_X_AUTH_TOKEN, m_strToken?.ToString()));
            request.ContentType = CONTENT_TYPE_APPLICATION_JSON;
            request.Headers.Add("OP-ID: " + m_strOpId);

            try
            {
                // The request runs asynchronously but is awaited by blocking, with a 90 * 1000 =
                // 90000 ms limit.
                var res = request.GetResponseAsync();
                // On timeout a TimeoutException is thrown and caught below, leaving the status
                // code 0; the pending task is not cancelled.
                if (!res.Wait(90 * 1000))
                {
                    throw new TimeoutException("Getting response times out!");
                }

                // Wait has already returned true here; a faulted task would have thrown an
                // AggregateException from Wait instead, which the catch unwraps.
                using (var response = res.Result)
                {
                    GetTokenFromCookie(response);

                    // Both branches create the file, so a reply with ContentLength 0 or unknown
                    // (-1) still leaves a file at path, empty if the body is empty.
                    if (response.ContentLength > 0)
                    {
                        // File.Create truncates, so an existing file that is longer than the
                        // download keeps no trailing bytes after the new content.
                        using (var localFile = File.Create(path))
                        {
                            using (var stream = response.GetResponseStream())
                            {
                                stream.CopyTo(localFile);
                            }
                        }
                    }
                    else
                    {
                        using (var localFile = File.Create(path))
                        {
                            using (var stream = response.GetResponseStream())
                            {
                                // The ?. means a null response stream yields an empty file rather
                                // than an exception.
                                stream?.CopyTo(localFile);
                            }
                        }
                    }

                    // Recorded only after the file has been written.
                    m_iLastHttpReturnCode = (int)((HttpWebResponse)response).StatusCode;
                }

                Log.TraceExit();
                return true;
            }
            catch (Exception e)
            {
                _lastE = e;
                // Faults from the awaited task arrive wrapped in AggregateException; its
                // InnerException is the failure that gets logged and stored.
                if (e is AggregateException)
                {
                    _lastE = e.InnerException;
                }
                Log.PublishException(ExceptionType.ET_COMMON, _lastE, string.Format("GetStream request : path : {0}", path));
                // The as cast gives null for non-web failures such as the TimeoutException above,
                // and that null is what LogResponseErrorMsg receives.
                LogResponseErrorMsg(_lastE as WebException);
                m_lastError = _lastE.Message;
                // GetBaseException walks down to the innermost exception, which is then tested for
                // a WebException that carries a response.
                var ex = _lastE.GetBaseException() as WebException;
                m_iLastHttpReturnCode = ex?.Response is HttpWebResponse ? (int)(ex?.Response as HttpWebResponse).StatusCode : 0;
                return false;
            }
        }

        /// <summary>
        /// Looks through the response headers for a Set-Cookie value that contains the token name
        /// and parses it into ck. If several headers match, the last one wins; if none match, ck
        /// keeps the value the caller passed.
        /// </summary>
        private static void fixCookies(HttpWebResponse response, ref Cookie ck)
        {
            for (int i = 0; i < response.Headers.Count; i++)
            {
                // The key comparison is exact and case-sensitive.
                if (response.Headers.GetKey(i) != "Set-Cookie") continue;

                var header = response.Headers.Get(i);
                if (header.IndexOf(REST_X_AUTH_TOKEN) >= 0)
                {
                    int tokenStart = header.IndexOf(REST_X_AUTH_TOKEN);
                    // The token text is assumed to run up to "Path=/" inclusive (+6 is that
                    // marker's length). If the marker is missing, pathIndex is -1 and Substring throws.
                    // For "X=abc; Path=/; HttpOnly" with the name at 0 and the marker at 7, the
                    // slice is 0..13, "X=abc; Path=/", and any later attributes are dropped.
                    int pathIndex = header.IndexOf("Path=/", tokenStart);
                    string cookieText = header.Substring(tokenStart, (pathIndex - tokenStart) + 6);
                    // The trimmed header slice starts at the token name, so StringToCookies sees
                    // the token pair as its first segment.
                    ck = StringToCookies(cookieText);
                }
            }
        }

        /// <summary>
        /// http://stackoverflow.com/questions/15346149/how-to-convert-a-string-to-a-cookie
        /// </summary>
        private static Cookie StringToCookies(string strCookie)
        {
            int i;
            string sName;
            string sValue;

            Cookie cookie = new Cookie();
            // "/" is the default path when no Path attribute is given.
            cookie.Path = "/";

            string[] parts = strCookie.Split(';');
            for (i = 0; i < parts.Length; ++i)
            {
                // Only the first '=' splits a segment, so "t=ab==" gives name t and value "ab==".
                int equalsIndex = parts[i].IndexOf('=');
                if (equalsIndex == -1)
                {
                    sName = parts[i];
                    sValue = null;
                }
                else
                {
                    sName = parts[i].Substring(0, equalsIndex);
                    sValue = parts[i].Substring(equalsIndex + 1);
                }
                // The first segment is not trimmed or lowercased; only attribute names are.
                if (i == 0)
                {
                    cookie.Name = sName;
                    cookie.Value = sValue;
                }
                else
                {
                    sName = sName.ToLower();
                    sName = sName.Trim();
                    // Valueless attributes act as flags; "secure" and "secure=" both set Secure,
                    // and unknown flags are ignored.
                    if (string.IsNullOrWhiteSpace(sValue))
                    {
                        switch (sName)
                        {
                            case "httponly":
                                cookie.HttpOnly = true;
                                break;
                            case "discard":
                                cookie.Discard = true;
                                break;
                            case "secure":
                                cookie.Secure = true;
                                break;
                        }
                        continue;
                    }
                    switch (sName)
                    {
                        case "expires":
                            // Expires and Max-Age both fill Expires only while it is still
                            // MinValue, so whichever comes first wins. "Max-Age=3600" sets Expires
                            // to TimeStamp plus 3600 seconds. Parse errors in these two cases are
                            // not caught, unlike commenturl and version.
                            if (cookie.Expires == DateTime.MinValue)
                            {
                                cookie.Expires = DateTime.Parse(sValue);
                            }
                            break;
                        case "max-age":
                            if (cookie.Expires == DateTime.MinValue)
                            {
                                cookie.Expires = cookie.TimeStamp.AddSeconds(Int32.Parse(sValue));
                            }
                            break;
                        case "path":
                            // Attribute values are not trimmed, so they are stored exactly as they
                            // follow the '='.
                            cookie.Path = sValue;
                            break;
                        case "domain":
                            cookie.Domain = sValue;
                            break;
                        case "port":
                            cookie.Port = sValue;
                            break;
                        case "comment":
                            cookie.Comment = sValue;
                            break;
                        case "commenturl":
                            try
                            {
                                cookie.CommentUri = new Uri(sValue);
                            }
                            catch { }
                            break;
                        case "version":
                            try
                            {
                                cookie.Version = Int32.Parse(sValue);
                            }
                            catch { }
                            break;
                    }
                }

            }

            return cookie;
        }
        #endregion

        /// <summary>
        /// Returns false when the supported set is null as well as when the type is missing from
        /// it.
        /// </summary>
        private bool IsSupportedActivityType(IWDocumentHistoryType enumType)
        {
            if (_supportedHistoryActivity != null && _supportedHistoryActivity.Contains(enumType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a WEmail from one JSON object, returning null for a null token or one with no
        /// values. Missing keys give null tokens that are passed on to SetAttributeByID as they
        /// are. Only ID, InternalID, IWL, Subject, the conversation fields, WSType and ServerName
        /// are set directly.
        /// </summary>
        private WEmail CreateEmailObjectFromJToken(JToken docobj)
        {
			if ((docobj == null) || (!docobj.HasValues))
			{
				return null;
			}

			WEmail e = new WEmail();
			e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_AUTHOR, docobj["author"]);

            if(docobj["conversation_count"] != null)
            {
                // ChangeType needs the JSON value to convert to long; a value that cannot convert
                // throws out of this method.
                e.ConversationCount = (long)Convert.ChangeType(docobj["conversation_count"], typeof(long));
            }

            e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_CLASS, docobj["class"]);
			e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_CREATE_DATE, docobj["create_date"]);

			//custom
			int iCustom = 1;
			// The enum runs in step with a counter, so CUSTOM1 reads "custom1", the next value
			// "custom2", and so on up to CUSTOM30.
			for (WSProfileAttributeID i = WSProfileAttributeID.WSPROF_EMAIL_CUSTOM1; i <= WSProfileAttributeID.WSPROF_EMAIL_CUSTOM30; i++)
			{
				string sAttName = string.Format("custom{0}", iCustom++);
				e.SetAttributeByID(i, docobj[sAttName]);
			}
			
			e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_DATABASE, docobj["database"]);
			e.SetAttributeByID(WSProfileAttributeID.WSPROF_DMSDOCNUM_DEFAULT_SECURITY, docobj["default_security"]);
			e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_DOCUMENT_NUMBER, docobj["document_number"]);
			e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_EDIT_DATE, docobj.SelectToken("edit_date"));
			e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_EXTENSION, docobj["extension"]);
			e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_HAS_ATTACHMENT, docobj["has_attachment"]);
			
            if(docobj[JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID] != null)
            {
                e.ID = docobj[JSON_FIELD_LABEL_RELATED_DOCUMENTS_ID].ToString();
                // InternalID is derived from the server base URL and the ID together, so it is
                // only set when an ID is present.
                e.InternalID = WServerUrlManager.GetInternalID(m_strBaseUrl, e.ID);
            }

            e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_IS_IN_USE, docobj["is_in_use"]);
            e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_IN_USE_BY, docobj["in_use_by"]);
            e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_IS_CHECKED_OUT, docobj["is_checked_out"]);
            e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_IS_HIPAA, docobj["is_hipaa"]);

            if (docobj["iwl"] != null)
            {
                e.IWL = docobj["iwl"].ToString();
            }
            e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_LAST_USER, docobj["last_user"]);
			e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_NAME, docobj["name"]);
			e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_OPERATOR, docobj["operator"]);
			e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_TYPIST, docobj["type"]);
			e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_SIZE, docobj["size"]);
			e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_VERSION, docobj["version"]);

            if (docobj.SelectToken("wstype") != null)
            {
                // WSType changes only when wstype equals "email" ignoring case; any other value
                // leaves the default WSType.
                if (string.Compare(docobj.SelectToken("wstype")?.ToString(), "email", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    e.WSType = daldaTia.IWInterfaces.WSTypes.WSTYPE_IMEMAIL;
                }
                
            }

            e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_CC, docobj["cc"]);
            e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_TO, docobj["to"]);
            e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_FROM, docobj["from"]);

            if (docobj["subject"] != null)
            {
                e.Subject = docobj["subject"].ToString();
            }

            if(docobj["conversation_id"] != null)
            {
                e.ConversationID = docobj["conversation_id"].ToString();
            }

            if (docobj["conversation_name"] != null)
            {
                e.ConversationName = docobj["conversation_name"].ToString();
            }

            e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_RECEIVED_DATE, docobj["received_date"]);
            e.SetAttributeByID(WSProfileAttributeID.WSPROF_EMAIL_SENT_DATE, docobj["sent_date"]);

            // Set for every email built here, whether or not the JSON carried any server
            // information.
            e.ServerName = UrlUtil.GetRelativeUrl(ServerUrl, true);

            return e;
        }
    }
}
