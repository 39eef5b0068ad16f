/*
 * Answers the web client's REST calls under work/api/v2 and work/web/user-preferences for offline
 * use. ProcessRequest matches the request path against RESTCallPatterns. GetStaticResponse then
 * either forwards the call to the local drive service at DRIVE_URL_PREFIX and relays its body, or
 * returns a fixed JSON stub. ReturnStaticResponse writes the result through ProcessResponse, and
 * an empty result from either route becomes a 404.
 */
using daldaTia.Utilities;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Specialized;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace iwZipHttpServer
{
    public class iwDriveResponseHandler : baseResponseHandler, IResponseHandler
    {
        /// <summary>
        /// Every proxied call goes to this local HTTP service, and paths appended to it omit the
        /// leading "work/".
        /// </summary>
        private static readonly string DRIVE_URL_PREFIX = "http://127.0.0.1:8010/";

        /// <summary>
        /// Order matters: GetMatchingPattern returns the first match, and patterns are anchored
        /// only at the start, so workspaces/search must come before workspaces/.+?, which would
        /// also match it. Each entry must appear verbatim as a case label in GetStaticResponse;
        /// entries without one, such as the customer-level documents/search, fall to the default
        /// branch and get 404.
        /// </summary>
        private static readonly string[] RESTCallPatterns = new string[]
        {
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/[^\\/]+?\\/)recent-documents",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/[^\\/]+?\\/)recent-workspaces",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/[^\\/]+?\\/)documents\\/my-checked-out",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/workspaces\\/.+?\\/children",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/workspaces\\/.+?\\/operations",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/workspaces\\/search",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/workspaces\\/search",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/workspaces\\/.+?",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/workspaces",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/documents\\/.+?\\/operations",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/documents\\/.+?\\/versions",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/.+?\\/documents\\/search",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/documents\\/search",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/.+?\\/documents\\/.+?",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/users\\/[^\\/]+?\\/my-matters\\/children",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/users\\/[^\\/]+?\\/my-matters\\/subscriptions",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/[^\\/]+?\\/)users",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/search\\/filters",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/folders\\/.+?\\/children\\/browse",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/folders\\/.+?\\/path",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/folders\\/.+?\\/name-value-pairs",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/folders\\/.+?\\/operations",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/groups\\/[^\\/]+?\\/members",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/(|[^\\/]+?\\/|\\/)classes(|\\/+?)",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/folders\\/.+?",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/search\\/filters\\/",
            "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/folders\\/recent",
            "^work\\/web\\/user-preferences"
        };

        /// <summary>
        /// Only a prefix test, so a path under work/api/v2/ that matches no pattern is still
        /// claimed and then answered with 404 by ProcessRequest.
        /// </summary>
        public bool IsHandledCall(string filename)
        {
            return (filename.StartsWith("work/api/v2/") || filename == "work/web/user-preferences");
        }

        private string GetRedirectUrl(string filename, string sMatchingPattern, IHttpListenerRequest request)
        {
            return null;
        }

        /// <summary>
        /// Downloads through the system proxy and decodes the bytes as UTF-8; any failure,
        /// including an invalid URL or an HTTP error status, returns the empty string.
        /// </summary>
        private string GetProxiedResponse(string url)
        {
            string returnValue = string.Empty;
            try
            {
                Uri uri = new Uri(url);
                using (WebClient wc = new WebClient())
                {
                    wc.Proxy = daldaTia.Utilities.imWebRequest.GetSystemWebProxy();
                    byte[] data = wc.DownloadData(uri);
                    returnValue = Encoding.UTF8.GetString(data, 0, data.Length);
                }
            }
            catch { };

            return returnValue;
        }

        private string GetStaticResponse(string sMatchingPattern, IHttpListenerRequest request, string filename)
        {
            NameValueCollection queryParameters = request.QueryString;

            // For "work/api/v2/customers/c1/libraries/L1/workspaces/search" this gives customerId
            // "c1" and url "api/v2/customers/c1/".
            string customerId = GetIDBetween(filename, "customers/", "/");
            string url = "api/v2/customers/" + customerId + "/";

            switch (sMatchingPattern)
            {
                case @"^work\/api\/v2\/customers\/[^\/]+?\/(|libraries\/[^\/]+?\/)recent-documents":
                case @"^work\/api\/v2\/customers\/[^\/]+?\/(|libraries\/[^\/]+?\/)documents\/my-checked-out":
                    // A facets query is answered locally with an empty facet list instead of being
                    // proxied; recent and checked-out documents both map to the drive's
                    // documents/recent, with any library segment dropped.
                    if(IsFacetsCall(queryParameters))
                    {
                        return GetResponseForFacetsCall(queryParameters);
                    }

                    return GetProxiedResponse(DRIVE_URL_PREFIX + url + "documents/recent");

                case @"^work\/api\/v2\/customers\/[^\/]+?\/(|libraries\/[^\/]+?\/)recent-workspaces":
                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/[^\/]+?\/users\/[^\/]+?\/my-matters\/children":
                    if (IsFacetsCall(queryParameters))
                    {
                        return GetResponseForFacetsCall(queryParameters);
                    }
                    return GetProxiedResponse(DRIVE_URL_PREFIX + url + "workspaces/recent");

                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/[^\/]+?\/workspaces\/search":
                    // POST searches carry their filters in the JSON body, which are merged into
                    // the query string with existing URL parameters kept; the library id comes
                    // from the path.
                    string libraryId = GetIDBetween(filename, "/libraries/", "/workspaces");
                    if (request.HttpMethod == "POST")
                    {
                        Convert.GetQueryParamsFromBody(queryParameters, request.InputStream);
                    }
                    string fullUrl = DRIVE_URL_PREFIX + url + "libraries/" + libraryId + "/workspaces/search" + queryParameters.ToQueryString();
                    return GetProxiedResponse(fullUrl);

                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/.+?\/documents\/search":
                    // The end marker here is "/documents", so a library segment that contains
                    // slashes is captured whole, in line with the .+? in the pattern.
                    libraryId = GetIDBetween(filename, "/libraries/", "/documents");
                    if (request.HttpMethod == "POST")
                    {
                        Convert.GetQueryParamsFromBody(queryParameters, request.InputStream);
                    }
                    fullUrl = DRIVE_URL_PREFIX + url + "libraries/" + libraryId + "/documents/search" + queryParameters.ToQueryString();
                    return GetProxiedResponse(fullUrl);

                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/[^\/]+?\/workspaces":
                    // A bare workspaces listing gets only the facets stub; without a facets
                    // parameter this returns null, which ReturnStaticResponse turns into 404.
                    return GetResponseForFacetsCall(queryParameters);

                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/[^\/]+?\/workspaces\/.+?":
                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/[^\/]+?\/workspaces\/.+?\/children":
                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/[^\/]+?\/folders\/.+?":
                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/[^\/]+?\/documents\/.+?\/versions":
                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/.+?\/documents\/.+?":
                    // Item, children, folder and version requests are forwarded with only the
                    // "work/" prefix removed, so the drive service receives the same path layout
                    // the client sent.
                    return GetProxiedResponse(DRIVE_URL_PREFIX + RemoveWorkPrefix(filename));

                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/[^\/]+?\/folders\/.+?\/children\/browse":
                    // Cutting the last 7 characters removes "/browse", so
                    // folders/F1/children/browse is proxied as folders/F1/children.
                    return GetProxiedResponse(DRIVE_URL_PREFIX + TrimEnd(RemoveWorkPrefix(filename), 7));

                // The cases from here down answer search filters, users, subscriptions, recent
                // folders, operations, group members, classes and user preferences with fixed
                // empty JSON bodies, without calling the drive service.
                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/[^\/]+?\/search\/filters":
                    return "{ \"data\": [], \"owners\": [], \"custom1\": [] }";

                case @"^work\/api\/v2\/customers\/[^\/]+?\/(|libraries\/[^\/]+?\/)users":
                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/[^\/]+?\/users\/[^\/]+?\/my-matters\/subscriptions":
                case @"^work\/api\/v2\/customers\/[^\/]+?\/folders\/recent":
                    return "{ \"data\": [], \"total_count\": 0 }";

                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/[^\/]+?\/folders\/.+?\/operations":
                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/[^\/]+?\/workspaces\/.+?\/operations":
                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/[^\/]+?\/documents\/.+?\/operations":
                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/[^\/]+?\/groups\/[^\/]+?\/members":
                case @"^work\/api\/v2\/customers\/[^\/]+?\/search\/filters\/":
                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/(|[^\/]+?\/|\/)classes(|\/+?)":
                case @"^work\/web\/user-preferences":
                    return "{}";

                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/[^\/]+?\/folders\/.+?\/path":
                    return "{ \"data\": {} }";

                case @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/[^\/]+?\/folders\/.+?\/name-value-pairs":
                    return "{ \"data\": [] }";

                default:
                    break;
            }
            return string.Empty;
        }
        private string TrimEnd(string input, int trimLength)
        {
            // Input must have at least trimLength characters; shorter input throws
            // ArgumentOutOfRangeException.
            return input.Substring(0, input.Length - trimLength);
        }

        private string GetIDBetween(string path, string leftString, string rightString)
        {
            string Id = string.Empty;
            // The right marker is searched from one character past the id start, so an id is at
            // least one character long: "customers/c1/x" with "customers/" and "/" gives "c1", and
            // a missing marker gives the empty string.
            int leftIndex = path.IndexOf(leftString, StringComparison.InvariantCulture);
            if (leftIndex > -1)
            {
                leftIndex += leftString.Length;
                int rightIndex = path.IndexOf(rightString, leftIndex + 1, StringComparison.InvariantCulture);
                if (rightIndex > -1)
                {
                    int length = rightIndex - leftIndex;
                    if (length > 0)
                    {
                        Id = path.Substring(leftIndex, length);
                    }
                }
            }
            return Id;
        }

        private bool HasKey(NameValueCollection queryParameters, string key)
        {
            // Get returns null only for an absent key, so a facets key with an empty value still
            // counts as a facets call.
            return queryParameters.Get(key) != null;
        }

        private bool IsFacetsCall(NameValueCollection queryParameters)
        {
            return HasKey(queryParameters, "facets");
        }

        private string GetResponseForFacetsCall(NameValueCollection queryParameters)
        {
            if (!HasKey(queryParameters, "facets"))
            {
                return null;
            }
            // JsonConvert.ToString quotes and escapes the facet name, so facets=type yields {
            // "data": { "facets": { "type":[] } } }.
            return "{ \"data\": { \"facets\": { " + JsonConvert.ToString(queryParameters.Get("facets")) + ":[] } } }";
        }


        public bool ProcessRequest(string filename, IHttpListenerContext context)
        {
            bool returnValue = false;

            string sMatchingPattern = GetMatchingPattern(filename);
            // A non-empty redirect URL sends a 302 to the drive service instead of a body;
            // otherwise an empty pattern leads to the default branch and a 404.
            string redirectUrl = GetRedirectUrl(filename, sMatchingPattern, context.Request);
            if (!string.IsNullOrEmpty(redirectUrl))
            {
                returnValue = Redirect(context.Response, redirectUrl);
            }
            else
            {
                returnValue = ReturnStaticResponse(sMatchingPattern, context, filename);
            }
            return returnValue;
        }

        private bool Redirect(IHttpListenerResponse response, string redirectUrl)
        {
            // The redirect target is relative to DRIVE_URL_PREFIX, and closing the output stream
            // sends the empty 302 response.
            response.Redirect(DRIVE_URL_PREFIX + redirectUrl);
            response.StatusCode = (int)HttpStatusCode.Redirect;
            response.ContentLength64 = 0;
            response.AddHeader("Date", System.DateTime.Now.ToString("r"));
            response.OutputStream.Close();
            response.OutputStream.Flush();
            return true;
        }

        private bool ReturnStaticResponse(string sMatchingPattern, IHttpListenerContext context, string filename)
        {
            bool returnValue = false;
            // Proxied bodies and stubs both return through here, so a failed proxy call and an
            // unmatched path reach the client the same way, as 404.
            string staticResponse = GetStaticResponse(sMatchingPattern, context.Request, filename);
            if (!string.IsNullOrEmpty(staticResponse))
            {
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(staticResponse)))
                {
                    long length = ms != null ? ms.Length : 0;
                    // Last-Modified is the current time, since the body is produced for this
                    // request.
                    returnValue = ProcessResponse(ms, "application/json", DateTime.Now, length, context, filename);
                }
            }
            else
            {
                // Passing NotFound makes ProcessResponse send 404 and return true, so the request
                // counts as handled.
                returnValue = ProcessResponse(null, "application/json", DateTime.Now, 0, context, filename, System.Net.HttpStatusCode.NotFound);
            }

            return returnValue;

        }

        private string GetMatchingPattern(string filename)
        {
            foreach (string pattern in RESTCallPatterns)
            {
                if (Regex.IsMatch(filename, pattern))
                {
                    return pattern;
                }
            }
            return string.Empty;
        }

        private string RemoveWorkPrefix(string filename)
        {
            // Drops the 5-character "work/" prefix, turning work/api/v2/... into api/v2/... for
            // the drive URL.
            return filename.Substring(5, filename.Length - 5);
        }
    }
}
