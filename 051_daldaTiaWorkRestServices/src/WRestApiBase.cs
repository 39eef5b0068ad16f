/*
 * Base class for REST calls. Derived classes supply an operation path, and the protected helpers
 * here turn it into a full URI, run a GET, POST, PUT, PATCH, DELETE, upload or download, and map
 * JSON to and from data-contract objects. Each helper first gets a request from CreateRequest,
 * which copies the connector's token, domain and a new op id into it and resets the retry counter.
 * It then loops on RetryRequired, which refreshes the token and repeats the call while the server
 * answers with an invalid-token code. OnPostExecute records the final code, error text and
 * response and, on success, hands the request's token back to the connector.
 */
using System;
using System.Net;
using System.Text;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;

namespace daldaTia.Work.RestServices 
{
    /// <summary>wrapper class encapsulates converting DTO into JSON and exposes protected request methods</summary>
    public abstract class WRestApiBase : WApiBase
    {
        /// <summary>
        /// Cap on token refreshes per request. With 3, a request runs at most four times: the first
        /// try plus three retries, since the counter goes 0→1→2→3 and the check fails on the fourth
        /// pass.
        /// </summary>
        private const int MAX_RETRY_COUNT = 3;

        /// <summary>
        /// Supplies the token, domain, endpoints and extension id. It must be set before any
        /// request helper runs, because CreateRequest throws when it is null. Successful calls
        /// write the request's token and expiry back into it.
        /// </summary>
        public IWRestConnector Connector { get; set; }

        /// <summary>
        /// Retries used so far by the request in its loop. Only CreateRequest sets it to zero, so
        /// every helper must create its request through CreateRequest just before looping on
        /// RetryRequired.
        /// </summary>
        private int RetryCount { get; set; }

        /// <summary>
        /// workaround for an aspnet5/dx issue
        /// path param holds both seg1 and seg2
        /// the path begins with : sign
        /// the dx server has a restriction on the literal string
        /// hence workaround by not using the customer endpoint in the URI
        /// </summary>
        protected bool DoNotUseCustomerEndPoint { get; set; }

        /// <summary>
        /// Runs a GET for op plus the optional query and maps the JSON body to T. It returns null
        /// when the return code is not OK, when the body is blank, or when parsing throws. In the
        /// last case the error state is set to the parse exception even though the HTTP call itself
        /// succeeded.
        /// </summary>
        protected T Get<T>(string op, WHttpRequestQuery query = null) where T : class
        {
            T output = null;

            WHttpGetRequest req = CreateRequest<WHttpGetRequest>();

            // FormRequestUri appends the query text directly after op and adds no separator of its
            // own.
            string uri = FormRequestUri(op, query != null ? query.ToString() : null);
            string responseAsJson = string.Empty;

            do
            {
                // The buffer is emptied before every pass, so each attempt starts without the body
                // of the rejected one.
                responseAsJson = string.Empty;
                req.Execute(uri, ref responseAsJson);
            }
            while (RetryRequired(req) == true);


            // Called only after the loop ends, so just the last attempt's code, error and token
            // are recorded.
            OnPostExecute(req, responseAsJson);

            if (IsReturnCodeOK(req.LastReturnCode)) 
            {
                try
                {
                    output = WRestJsonConvert.FromJsonString<T>(responseAsJson);
                }
                catch (Exception ex)
                {
                    Log.PublishException(ExceptionType.IO, ex, ex.Message);
                    // Overrides the OK code that OnPostExecute just stored, so callers see a
                    // failure when the body could not be mapped to T.
                    LastReturnCode = (int)ReturnCodes.WREST_CODE_Exception;
                    LastRequestError = ex.Message;
                    LastRequestException = ex;
                }
            }

            return output;
        }

        /// <summary>
        /// Decides whether to repeat the last attempt and prepares the request for it. Only an
        /// AuthTokenInvalid code qualifies, and only while relogin is allowed and RetryCount is
        /// below MAX_RETRY_COUNT. Before returning true, it refreshes the connector token and
        /// copies the new token, domain and a fresh op id into the same request object, which the
        /// caller's do-while then runs again.
        /// </summary>
        protected bool RetryRequired(WHttpRequest req)
        {
            if (Connector.ReloginDisallowed || 
                req.LastReturnCode != (int)WRestReturnCode.AuthTokenInvalid )
            {
                return false;
            }

            if (RetryCount  == MAX_RETRY_COUNT)
            {
                return false;
            }

            // else
            // try again if the token has expired or is not valid
            ++RetryCount;

            // The refreshed token is read back with an as-cast, so a token that is not a string
            // reaches the request as null.
            Connector.RefreshToken();
            req.AuthToken = Connector.Token as string;
            req.AuthTokenExpiry = DateTime.MaxValue;
            req.Domain = Connector.Domain;
            req.OpId = CreateOpId();

            return true;
        }

        /// <summary>
        /// Fetches url straight into localFilePath with the same token retry loop. The url is used
        /// as given and is not passed through FormRequestUri. An empty response string is passed
        /// on, so a failed download records no body text, and the request's final code is returned.
        /// </summary>
        protected int Download(string url, string localFilePath)
        {
            WHttpGetRequest req = CreateRequest<WHttpGetRequest>();
            do
            {
                req.Download(url, localFilePath);
            }
            while (RetryRequired(req) == true);

            OnPostExecute(req, string.Empty);

            return req.LastReturnCode;
        }

        protected int GetDownload(string op, string localFilePath, WHttpRequestQuery query = null)
        {
            // Same as Download, but the URL is built from op and query against the configured
            // endpoint.
            return Download(FormRequestUri(op, query != null ? query.ToString() : null), localFilePath);
        }

        /// <summary>
        /// Builds the URI as endpoint, a slash, op, then the raw query text. The endpoint is the
        /// REST host URL when DoNotUseCustomerEndPoint is set, otherwise the customer endpoint,
        /// with trailing slashes trimmed. For example, endpoint "E//", op "libraries" and no query
        /// give "E/libraries". A null connector or endpoint gives "/libraries".
        /// </summary>
        protected virtual string FormRequestUri(string op, string query = null)
        {
            string uri = "{0}/{1}{2}";

            string endpoint = DoNotUseCustomerEndPoint ? GetRestHostUrl() : GetCustomerEndpoint();

            return string.Format(uri, endpoint ?? "", op, query);
        }

        private string GetCustomerEndpoint()
        {
            return Connector?.CustomerRestEndPoint?.TrimEnd(new char[] { '/' });
        }
        private string GetRestHostUrl()
        {
            return Connector?.RestHostUrl?.TrimEnd(new char[] { '/' });
        }

        /// <summary>
        /// Creates a request of type T through the activator and primes it with the connector's
        /// token, domain and a new op id. Expiry is set to DateTime.MaxValue rather than taken from
        /// the connector. Resetting RetryCount here gives each new request its own retry budget.
        /// </summary>
        protected T CreateRequest<T>()  where T: class
        {
            if (Connector == null)
            {
                // A missing connector is reported here, before any request object is built.
                throw new MemberAccessException(nameof(Connector));
            }

            WHttpRequest req = IWorkActivator.CreateInstance(typeof(T)) as WHttpRequest;

            req.AuthToken = Connector.Token as string;
            req.AuthTokenExpiry = DateTime.MaxValue;
            req.Domain = Connector.Domain;
            req.OpId = CreateOpId();

            RetryCount = 0;

            return req as T;
        }

        /// <summary>
        /// Builds the op id from an id prefix and the current local time. 8 bytes give 23
        /// characters of dashed hex, so the joined text is 37 ASCII bytes and its base64 form is 52
        /// characters. The 22 characters kept encode the first 16 bytes and half of the 17th: the
        /// 14 id characters, the first two characters of the time text and part of the third.
        /// </summary>
        private string CreateOpId()
        {
            // opid format is base64 encoding of (gid.substring(0, 14) + bitconverter.longtobinary(DateTime.Now))
            // if extension id is not specified, use a new one
            string nparts = Connector.ExtensionID;
            // A missing or non-GUID extension id is replaced by a new GUID, so the prefix always
            // comes from a GUID string.
            if (string.IsNullOrEmpty(nparts) || !Guid.TryParse(nparts, out Guid dummy))
            {
                nparts = Guid.NewGuid().ToString();
            }

            string ms = BitConverter.ToString(BitConverter.GetBytes(System.DateTime.Now.ToBinary()));
            // Braces and dashes are stripped so the 14 characters kept are hex digits; for example
            // "{12345678-9abc-def0-…}" keeps "123456789abcde".
            nparts = nparts.TrimStart(new char[] { '{' }).TrimEnd(new char[] { '}' }).Replace("-", "").Substring(0, 14) + ms;
            byte[] bytes = Encoding.UTF8.GetBytes(nparts);
            return Convert.ToBase64String(bytes).Substring(0, 22);
        }

        /// <summary>
        /// Sends already serialized input (null for DELETE) with the given write request and the
        /// token retry loop, then returns the final return code. The response body is kept only
        /// through OnPostExecute.
        /// </summary>
        protected int Write(string op, string input, WHttpWriteRequest req)
        {
            string uri = FormRequestUri(op);

            string responseAsJson = string.Empty;
            do
            {
                responseAsJson = string.Empty;
                req.Execute(uri, input, ref responseAsJson);
            }
            while (RetryRequired(req) == true);

            OnPostExecute(req, responseAsJson);

            return req.LastReturnCode;
        }

        /// <summary>
        /// Same send-and-retry loop as the string Write, but on an OK code it maps the JSON
        /// response to T. Blank bodies and parse failures are handled as in Get.
        /// </summary>
        protected T Write<T>(string op, string input, WHttpWriteRequest req) where T: class
        {
            T output = null;

            string uri = FormRequestUri(op);

            string responseAsJson = string.Empty;
            do
            {
                responseAsJson = string.Empty;
                req.Execute(uri, input, ref responseAsJson);
            }
            while (RetryRequired(req) == true);

            OnPostExecute(req, responseAsJson);

            if (IsReturnCodeOK(req.LastReturnCode))
            {
                try
                {
                    output = WRestJsonConvert.FromJsonString<T>(responseAsJson);
                }
                catch (Exception ex)
                {
                    Log.PublishException(ExceptionType.IO, ex, ex.Message);
                    LastReturnCode = (int)ReturnCodes.WREST_CODE_Exception;
                    LastRequestError = ex.Message;
                    LastRequestException = ex;
                }
            }

            return output;
        }

        protected int Write<T>(string op, T input, WHttpWriteRequest req) where T : class
        {
            // A null input is serialized as an empty string before it is sent.
            return Write(op, WRestJsonConvert.ToJsonString<T>(input), req);
        }

        protected Tret Write<Tin, Tret>(string op, Tin input, WHttpWriteRequest req) where Tin: class where Tret: class
        {
            return Write<Tret>(op, WRestJsonConvert.ToJsonString<Tin>(input), req);
        }

        protected int Patch<T>(string op, T input) where T: class
        {
            return Write<T>(op, input, CreateRequest<WHttpPatchRequest>());
        }

        protected int Post<T>(string op, T input) where T : class
        {
            return Write<T>(op, input, CreateRequest<WHttpPostRequest>());
        }

        protected Tret Post<Tin, Tret>(string op, Tin input) where Tin: class where Tret: class
        {
            return Write<Tin, Tret>(op, input, CreateRequest<WHttpPostRequest>());
        }

        protected int Post<T>(string op, T input, string downloadPath) where T : class
        {
            // The POST request is flagged to write its response to downloadPath, and the caller
            // gets only the return code.
            WHttpPostRequest req = CreateRequest<WHttpPostRequest>();
            req.WriteResponseToFile = true;
            req.FilePath = downloadPath;
            return Write<T>(op, input, req);
        }

        protected Tret Upload<Treq, Tin, Tret>(string op, string uploadFilePath, Tin input) where Tin: class where Tret: class where Treq: class
        {
            return Upload<Treq, Tret>(op, uploadFilePath, WRestJsonConvert.ToJsonString<Tin>(input));
        }
        /// <summary>
        /// Sends the file at uploadFilePath together with input, using a request of type Treq and
        /// the usual retry loop. An OK JSON reply is mapped to Tret, with the same null and
        /// parse-failure handling as Get.
        /// </summary>
        protected Tret Upload<Treq, Tret>(string op, string uploadFilePath, string input) where Tret: class where Treq: class
        {
            Tret output = null;

            WHttpUploadRequest req = CreateRequest<Treq>() as WHttpUploadRequest;

            // Treq must derive from WHttpUploadRequest. Any other type is rejected here, before
            // the upload starts.
            if (req == null)
            {
                throw new ArgumentOutOfRangeException($"{typeof(Treq).ToString()} is not derived from WHttpUploadRequest");
            }


            string uri = FormRequestUri(op);

            string responseAsJson = string.Empty;
            do
            {
                responseAsJson = string.Empty;
                req.Upload(uri, uploadFilePath, input, ref responseAsJson);
            }
            while (RetryRequired(req) == true);

            OnPostExecute(req, responseAsJson);

            if (IsReturnCodeOK(req.LastReturnCode))
            {
                try
                {
                    output = WRestJsonConvert.FromJsonString<Tret>(responseAsJson);
                }
                catch (Exception ex)
                {
                    Log.PublishException(ExceptionType.IO, ex, ex.Message);
                    LastReturnCode = (int)ReturnCodes.WREST_CODE_Exception;
                    LastRequestError = ex.Message;
                    LastRequestException = ex;
                }
            }

            return output;
        }

        protected int Put<T>(string op, T input) where T : class
        {
            return Write<T>(op, input, CreateRequest<WHttpPutRequest>());
        }

        protected Tret Put<Tin, Tret>(string op, Tin input) where Tin: class where Tret: class
        {
            return Write<Tin, Tret>(op, input, CreateRequest<WHttpPutRequest>());
        }

        protected int Put(string op, string input)
        {
            return Write(op, input, CreateRequest<WHttpPutRequest>());
        }

        protected int Delete(string op)
        {
            // DELETE sends no body: the input handed to Write is null.
            return Write(op, null, CreateRequest<WHttpDeleteRequest>());
        }

        /// <summary>
        /// Copies the outcome of the final attempt onto the instance. On an OK code, the request's
        /// token and expiry replace the connector's, so later requests start from them, and the
        /// error state is cleared. Otherwise the response text becomes the error, together with the
        /// request's exception and rate-limit value. LastResponse is set in both cases.
        /// </summary>
        protected virtual void OnPostExecute(WHttpRequest request, string responseAsJson)
        {
            LastReturnCode = request.LastReturnCode;

            if (IsReturnCodeOK(LastReturnCode))
            {
                Connector.Token = request.AuthToken;
                Connector.TokenExpires = request.AuthTokenExpiry;

                LastRequestError = string.Empty;
                LastRequestException = null;
            }
            else
            {
                LastRequestError = responseAsJson;
                LastRequestException = request.LastException;
                XRateLimit = request.XRateLimit;
            }

            LastResponse = responseAsJson;
        }

        /// <summary>
        /// Standalone download through WebClient, outside the Connector and the retry loop. The
        /// token is sent as an X-Auth-Token header and the system proxy is used. Bad arguments
        /// throw, transfer errors are logged and give false, and true comes back only when the file
        /// exists afterwards.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2102:CatchNonClsCompliantExceptionsInGeneralHandlers", Justification = "what we do with it")]
        public static bool DownloadFile(string token, string address, string fileName)
        {
            Log.TraceEnter();

            if (string.IsNullOrEmpty(token))
            {
                throw new ArgumentNullException(nameof(token));
            }
            if (string.IsNullOrEmpty(address))
            {
                throw new ArgumentNullException(nameof(address));
            }
            // Only absolute, well-formed URIs pass, so a relative path throws here.
            if (!Uri.IsWellFormedUriString(address, UriKind.Absolute))
            {
                throw new ArgumentOutOfRangeException("address is not a well formed Uri string - " + address );
            }
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException(nameof(fileName));
            }


            bool success = false;

            using (WebClient client = new WebClient())
            {
                try
                {
                    if (!string.IsNullOrEmpty(token))
                    {
                        client.Headers.Add("X-Auth-Token", token);
                        client.Proxy = imWebRequest.GetSystemWebProxy();
                        client.DownloadFile(address, fileName);

                        if (IWorkFile.Exists(fileName))
                        {
                            success = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure during the transfer is logged and leaves success false instead
                    // of propagating.
                    Log.PublishException(ExceptionType.IO, ex, $"download from {address}");
                }
            }

            Log.TraceExit(success.ToString());

            return success;
        }

    } // WRestApiBase
}
