/*
 * Base for calls to a local drive service. Each request is built with the connector's local API
 * token in the Authorization header and sent to its local REST URL. Get and the Write variants
 * share the same flow: optionally check that the drive is running, form the URL, execute, record
 * the status and body through OnPostExecute, and parse JSON only on a 200–202 status. Local
 * failures set LastReturnCode to 1, which no HTTP status uses.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    public abstract class WDriveExternalApiBase : WApiBase
    {
        private const string AUTH_HEADER = "Authorization";
        private const int LOCAL_ERR = 1;

        public IWDriveConnector Connector
        {
            get;
            set;
        }

        protected int Timeout
        {
            get;
            set;
        }

        protected WDriveExternalApiBase()
        {
        }

        /// <summary>
        /// False when no Connector is set or the drive process is not running. The process id
        /// output is ignored.
        /// </summary>
        protected bool CanExecute()
        {
            int pid;
            return ( ( Connector != null ) && Connector.IsDriveRunning( out pid ) );
        }

        protected T Get<T>( string op ) where T : class
        {
            return Get<T>( op, null );
        }

        protected T Get<T>( string op, WHttpRequestQuery query ) where T : class
        {
            T res = default( T );

            if( !CanExecute() )
            {
                LastReturnCode = LOCAL_ERR;
                // Returns before any request is built, so a missing Connector is never
                // dereferenced on this path.
                return default( T );
            }

            var request = CreateRequest<WHttpGetRequest>();
            string url = FormRequestUri( op, query != null ? query.ToString() : null );
            string resp = string.Empty;

            request.Execute( url, ref resp );
            OnPostExecute( request, resp );

            if( IsReturnCodeOK( request.LastReturnCode ) )
            {
                try
                {
                    // On a parse failure, res stays null, and LastReturnCode is overwritten with 1
                    // after OnPostExecute has already stored the HTTP status.
                    res = WRestJsonConvert.FromJsonString<T>( resp );
                }
                catch( Exception ex )
                {
                    Log.PublishException( ExceptionType.Error, ex, ex.Message );
                    LastReturnCode = LOCAL_ERR;
                    LastRequestError = ex.Message;
                    LastRequestException = ex;
                }
            }

            return res;
        }

        protected T CreateRequest<T>() where T : class
        {
            // The request is created by type and cast through WHttpRequest so the shared
            // properties can be set. It is then cast back to the caller's type T.
            var request = IWorkActivator.CreateInstance( typeof( T ) ) as WHttpRequest;

            // don't use default session token
            request.AuthTokenRequired = false;

            // set required header
            request.Headers.Add( AUTH_HEADER, Connector.LocalApiToken );

            // A value of 0 or less leaves the request's own default timeout in place.
            if( Timeout > 0 )
            {
                request.Timeout = Timeout;
            }

            return request as T;
        }

        protected virtual string FormRequestUri( string op )
        {
            return FormRequestUri( op, null );
        }

        protected virtual string FormRequestUri( string op, string query )
        {
            // Trailing slashes are trimmed from the base before joining. For example, base B/ with
            // op drive/api and query ?x=1 gives B/drive/api?x=1, and the query is appended as is.
            return string.Format( "{0}/{1}{2}", Connector.LocalRestUrl.TrimEnd( '/' ), op, query );
        }

        protected virtual void OnPostExecute( WHttpRequest request, string responseAsJson )
        {
            LastReturnCode = request.LastReturnCode;

            if( IsReturnCodeOK( LastReturnCode ) )
            {
                LastRequestError = string.Empty;
                LastRequestException = null;
            }
            else
            {
                // On failure, the raw response body is kept as the error text, together with the
                // request's own exception.
                LastRequestError = responseAsJson;
                LastRequestException = request.LastException;
            }

            // The body is stored on success and on failure alike.
            LastResponse = responseAsJson;
        }

        protected int Write( string op, string input, WHttpWriteRequest req )
        {
            if( !CanExecute() )
            {
                LastReturnCode = LOCAL_ERR;
                return LastReturnCode;
            }

            string url = FormRequestUri( op );
            string resp = string.Empty;

            req.Execute( url, input, ref resp );
            OnPostExecute( req, resp );

            // The same status code that OnPostExecute just copied into LastReturnCode.
            return req.LastReturnCode;
        }

        /// <summary>
        /// This variant goes straight to the request, with no drive-running check. The result is
        /// null unless the status is 200–202 and the body parses.
        /// </summary>
        protected T Write<T>( string op, string input, WHttpWriteRequest req ) where T : class
        {
            T res = default( T );

            string url = FormRequestUri( op );
            string resp = string.Empty;

            req.Execute( url, input, ref resp );
            OnPostExecute( req, resp );

            if( IsReturnCodeOK( req.LastReturnCode ) )
            {
                try
                {
                    res = WRestJsonConvert.FromJsonString<T>( resp );
                }
                catch( Exception ex )
                {
                    Log.PublishException( ExceptionType.Error, ex, ex.Message );
                    LastReturnCode = LOCAL_ERR;
                    LastRequestError = ex.Message;
                    LastRequestException = ex;
                }
            }

            return res;
        }

        /// <summary>
        /// Serializes the input to JSON, then follows the status-only path.
        /// </summary>
        protected int Write<T>( string op, T input, WHttpWriteRequest req ) where T : class
        {
            return Write( op, WRestJsonConvert.ToJsonString( input ), req );
        }

        protected Tret Write<Tin, Tret>( string op, Tin input, WHttpWriteRequest req ) where Tin : class where Tret : class
        {
            return Write<Tret>( op, WRestJsonConvert.ToJsonString( input ), req );
        }

        /// <summary>
        /// Put, Post and Patch differ only in the request type created. Each of them builds its
        /// request before Write runs.
        /// </summary>
        protected int Put<T>( string op, T input ) where T : class
        {
            return Write( op, input, CreateRequest<WHttpPutRequest>() );
        }

        protected Tret Put<Tin, Tret>( string op, Tin input ) where Tin : class where Tret : class
        {
            return Write<Tin, Tret>( op, input, CreateRequest<WHttpPutRequest>() );
        }

        protected int Post<T>( string op, T input ) where T : class
        {
            return Write( op, input, CreateRequest<WHttpPostRequest>() );
        }

        protected Tret Post<Tin, Tret>( string op, Tin input ) where Tin : class where Tret : class
        {
            return Write<Tin, Tret>( op, input, CreateRequest<WHttpPostRequest>() );
        }

        protected int Patch<T>( string op, T input ) where T : class
        {
            return Write( op, input, CreateRequest<WHttpPatchRequest>() );
        }
    }
}
