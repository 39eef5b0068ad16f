/*
 * Sends requests to a local REST endpoint whose base address comes from Connector, and records
 * each outcome in the shared Last* properties. CreateRequest builds the request object,
 * FormRequestUri builds the address, the request runs, and OnPostExecute copies its return code,
 * error and response body onto this instance. Get then deserializes JSON replies, while Download,
 * GetDownload, Write and Put return the raw return code. Connector must be set before any of these
 * calls.
 */
using daldaTia.IWInterfaces;
using Newtonsoft.Json;
using System;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    public abstract class WDriveLocalApiBase : WApiBase
    {
        public IWDriveConnector Connector { get; set; }

        public WDriveLocalApiBase()
            : base()
        {
        }

        /// <summary>
        /// Returns null unless the return code is OK and the body deserializes to T; a JSON failure
        /// is logged and replaces the return code that OnPostExecute set.
        /// </summary>
        protected T Get<T>(string op, WHttpRequestQuery query = null)
            where T : class
        {
            T _Result = null;

            // create request
            WHttpGetRequest _Request = CreateRequest<WHttpGetRequest>();

            // get response
            string _Response = string.Empty;
            string _Uri = FormRequestUri(op, (null != query ? query.ToString() : null));
            _Response = string.Empty;
            _Request.Execute(_Uri, ref _Response);
            OnPostExecute(_Request, _Response);

            if (IsReturnCodeOK(_Request.LastReturnCode))
            {
                try
                {
                    // deserialize to data
                    _Result = WRestJsonConvert.FromJsonString<T>(_Response);
                }
                catch (Exception _E)
                {
                    Log.PublishException(ExceptionType.JSON_ERROR, _E, _E.Message);
                    LastReturnCode = (int)ReturnCodes.WREST_CODE_Exception;
                    LastRequestError = _E.Message;
                    LastRequestException = _E;
                }
            }

            return _Result;
        }

        protected T CreateRequest<T>()
            where T : class
        {
            // Checked here because FormRequestUri reads Connector.LocalRestUrl for every request.
            if ( null == Connector) { throw new NullReferenceException(nameof(Connector)); }

            WHttpRequest _Request = IWorkActivator.CreateInstance(typeof(T)) as WHttpRequest;
            // Requests built here are sent without an auth token.
            _Request.AuthTokenRequired = false;

            return _Request as T;
        }

        protected virtual string FormRequestUri(string op, string query = null)
        {
            // A trailing slash on the base address is trimmed, so exactly one slash separates it
            // from op; the query text is appended right after op with no separator added here.
            return $"{Connector.LocalRestUrl.TrimEnd('/')}/{op}{query}";
        }

        protected virtual void OnPostExecute(WHttpRequest request, string responseAsJson)
        {
            // LastReturnCode is assigned from the request before the OK check; on failure the
            // response body itself becomes LastRequestError.
            if (IsReturnCodeOK(LastReturnCode = request.LastReturnCode))
            {
                LastRequestError = string.Empty;
                LastRequestException = null;
            }
            else
            {
                LastRequestError = responseAsJson;
                LastRequestException = request.LastException;
            }

            LastResponse = responseAsJson;
        }

        protected int Download(string url, string localFilePath)
        {
            WHttpGetRequest _Request = CreateRequest<WHttpGetRequest>();

            _Request.Download(url, localFilePath);
            // An empty body is passed, so LastResponse is cleared and a failed download leaves
            // LastRequestError empty.
            OnPostExecute(_Request, string.Empty);

            return _Request.LastReturnCode;
        }

        protected int GetDownload(string op, string localFilePath, WHttpRequestQuery query = null)
        {
            return Download(FormRequestUri(op, (null != query ? query.ToString() : null)), localFilePath);
        }

        protected int Write(string op, string input, WHttpWriteRequest req, WHttpRequestQuery query = null)
        {
            string _Response = string.Empty;
            string _Uri = FormRequestUri(op, (null != query ? query.ToString() : null));
            req.Execute(_Uri, input, ref _Response);
            OnPostExecute(req, _Response);

            return req.LastReturnCode;
        }

        protected int Put(string op, string input, WHttpRequestQuery query = null)
        {
            return Write(op, input, CreateRequest<WHttpPutRequest>(), query);
        }
    }
}
