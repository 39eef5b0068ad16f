/*
 * Base for requests that send a JSON body, such as POST or PUT, with subclasses supplying the
 * request through CreateHttpWebRequest. Execute refuses to send when the auth token is missing or
 * expired. Otherwise it creates the request, writes the body and reads the response, turning any
 * failure into LastReturnCode, LastException and responseAsJson instead of throwing.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Newtonsoft.Json.Linq;

// if writing body, then authentication token required

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// common http web write (post, put)
    /// </summary>
    public abstract class WHttpWriteRequest : WHttpRequest
    {
        #region public methods

        /// <summary>
        /// put or post method for http web request
        /// </summary>
        /// <param name="requestUriString"></param>
        /// <param name="inputJsonString"></param>
        /// <param name="responseAsJson"></param>
        public virtual void Execute(string requestUriString, string inputJsonString, ref string responseAsJson)
        {
            Log.TraceEnter();
            Log.Debug($"request: {requestUriString}{(string.IsNullOrEmpty(OpId) ? "" : ", op-id: " + OpId)}");
            // The input is logged before the token check, so even rejected calls leave their
            // payload in the log.
            Log.Debug("input: " + GetFormattedJsonString(inputJsonString));

            LastReturnCode = (int)WRestReturnCode.Success;

            // avoid HTTP Error 401.0 - Unauthorized
            if (IsTokenInvalid())
            {
                LastReturnCode = (int)WRestReturnCode.AuthTokenInvalid;
                Log.TraceExit($"auth-token does not exist or has expired");
                return;
            }

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {
                HttpWebRequest request = CreateHttpWebRequest(requestUriString);

                if (request == null)
                {
                    throw new Exception("CreateHttpWebRequest failed");
                }

                // The body has to be written before the response is requested; unlike the GET
                // path, there is no TLS retry here.
                RequestWrite(request, inputJsonString);
                GetHttpWebResponse(request, ref responseAsJson);
            }
            catch (WebException e)
            {
                HandleWebException(e, $"{MethodBase.GetCurrentMethod().DeclaringType}::{MethodBase.GetCurrentMethod().Name}", ref responseAsJson);
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Error, e, $"{MethodBase.GetCurrentMethod().DeclaringType}::{MethodBase.GetCurrentMethod().Name}");
                // Callers must check LastReturnCode before treating responseAsJson as JSON.
                responseAsJson = e.Message;
                LastReturnCode = (int)WRestReturnCode.RestUnexpectedError;
                LastException = e;
            }

            stopwatch.Stop();
            Log.Debug($"request execution time: {stopwatch.ElapsedMilliseconds} ms");
            Log.TraceExit();
        }
        #endregion
    }
}
