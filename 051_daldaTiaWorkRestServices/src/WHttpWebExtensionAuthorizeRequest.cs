using System.IO;
using System.Net;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Newtonsoft.Json.Linq;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// extension authorize request, returns the redirect location instead of following it
    /// </summary>
    public class WHttpWebExtensionAuthorizeRequest : WHttpGetRequest
    {
        /// <summary>
        /// returns after authorize request 
        /// </summary>
        public string RedirectUrl { get; private set; }

        /// <summary>
        /// common result of executing request, overriding the original one with additional options
        /// </summary>
        /// <param name="requestUriString"></param>
        /// <returns></returns>
        protected override HttpWebRequest CreateHttpWebRequest(string requestUriString)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestUriString);
            request.Proxy = imWebRequest.GetSystemWebProxy();

            if (AuthTokenRequired)
            {
                // The token is sent as a cookie, and only when AuthTokenRequired is set.
                AddCookie(request, new Cookie("imUserDesktopIdentity", AuthToken));
            }

            request.ContentType = "application/json; charset=utf8";

            ApplyCommonRequestSettings(request);

            // Redirects are not followed, so the 3xx response itself comes back and its Location
            // header can be read. Following it would replace that header with the target's
            // response.
            request.AllowAutoRedirect = false;

            return request;
        }

        protected override void GetHttpWebResponse(HttpWebRequest request, ref string responseAsJson, bool async = false)
        {
            using (HttpWebResponse response = GetWebResponse(request, async))
            {
                if (response == null)
                {
                    LastReturnCode = (int)WRestReturnCode.RestUnexpectedError;
                    Log.Error("request.GetResponse() is null");
                    return;
                }
                // Null when the response carries no Location header.
                RedirectUrl = response.Headers["Location"]?.ToString();
                // Holds the raw HTTP status, for example 302, not a WRestReturnCode value.
                LastReturnCode = (int)response.StatusCode;
            }
        }
    }
}
