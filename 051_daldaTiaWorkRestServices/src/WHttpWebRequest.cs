/*
 * Sends an HTTP GET and records the outcome in LastReturnCode, LastException and responseAsJson
 * instead of throwing. Execute gets a configured request from the overridable CreateHttpWebRequest
 * and passes it to GetHttpWebResponse. Web errors go to HandleWebException, and any other error
 * goes to its own fallback. A secure-channel failure gets one retry with TLS 1.0 to 1.2 enabled.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Newtonsoft.Json.Linq;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// common http web get
    /// </summary>
    public class WHttpWebRequest : WHttpRequest
    {
        #region public methods

        /// <summary>
        /// get method for http web request
        /// </summary>
        /// <param name="requestUriString"></param>
        /// <param name="responseAsJson"></param>
        public virtual void Execute(string requestUriString, ref string responseAsJson)
        {
            Log.TraceEnter();
            Log.Debug($"get request: {requestUriString}{(string.IsNullOrEmpty(OpId) ? "" : ", op-id: " + OpId)}");

            // Reset first so that a failure from an earlier call on this object is not reported
            // again; each failure path below overwrites it.
            LastReturnCode = (int)WRestReturnCode.Success;
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            // don't change configuration after execution of imRequest
            SecurityProtocolType savedSecurityProtocol = ServicePointManager.SecurityProtocol;
            try
            {
                HttpWebRequest request = CreateHttpWebRequest(requestUriString);

                if (request == null)
                {
                    // Thrown so that the generic catch below sets RestUnexpectedError.
                    throw new Exception("CreateHttpWebRequest failed");
                }

                try
                {
                    GetHttpWebResponse(request, ref responseAsJson);
                }
                catch (WebException e)
                {
                    // Only SecureChannelFailure is retried; any other web error goes straight to
                    // HandleWebException.
                    if (e.Status == WebExceptionStatus.SecureChannelFailure)
                    {
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls;
                        // A new request is needed because a sent HttpWebRequest cannot be reused;
                        // if the retry fails too, its WebException reaches the outer catch.
                        request = CreateHttpWebRequest(requestUriString);
                        GetHttpWebResponse(request, ref responseAsJson);
                    }
                    else
                    {
                        HandleWebException(e, $"{MethodBase.GetCurrentMethod().DeclaringType}::{MethodBase.GetCurrentMethod().Name}", ref responseAsJson);
                    }
                }
            }
            catch (WebException e)
            {
                // used for connection that has negotiated, but after that server returns internal error 

                HandleWebException(e, $"{MethodBase.GetCurrentMethod().DeclaringType}::{MethodBase.GetCurrentMethod().Name}", ref responseAsJson);
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Error, e, $"{MethodBase.GetCurrentMethod().DeclaringType}::{MethodBase.GetCurrentMethod().Name}");
                // The exception message becomes the response text, so callers must check
                // LastReturnCode before parsing it as JSON.
                responseAsJson = e.Message;
                LastReturnCode = (int)WRestReturnCode.RestUnexpectedError;
                LastException = e;
            }
            finally
            {
                // SecurityProtocol is process-wide, so restoring it keeps the widened TLS set from
                // affecting later requests.
                ServicePointManager.SecurityProtocol = savedSecurityProtocol;
            }

            // The timing includes the retry and the error handling.
            stopwatch.Stop();
            Log.Debug($"request execution time: {stopwatch.ElapsedMilliseconds} ms");
            Log.TraceExit();
        }

        /// <summary>
        /// common result of executing request
        /// </summary>
        /// <param name="requestUriString"></param>
        /// <returns></returns>
        protected override HttpWebRequest CreateHttpWebRequest(string requestUriString)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestUriString);
            request.Proxy = imWebRequest.GetSystemWebProxy();
            request.Method = "GET";
            request.ContentType = "application/json; charset=utf8";

            ApplyCommonRequestSettings(request);

            return request;
        }
        #endregion
    }
}
