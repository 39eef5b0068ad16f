/*
 * Answers the document-service REST paths a local client calls, producing JSON from a portable
 * data model or fixed empty bodies. IsHandledCall admits user-preferences and customer-scoped
 * paths that match one of the patterns; ProcessRequest asks GetRestResponse for a body and a
 * status, wraps an OK body as UTF-8 and hands it to the inherited ProcessResponse. GetRestResponse
 * takes the first pattern in array order that matches and then switches on that pattern string, so
 * the array entries and the case labels must stay textually identical, and specific patterns must
 * come before general ones.
 */
using daldaTia.Utilities;
using iwPortable;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace iwZipHttpServer
{
    public class iwRESTResponseHandlerV2 : baseResponseHandler, IResponseHandler
    {
        /// <summary>
        /// Source of all JSON that is not fixed text; the parameterless constructor takes the
        /// shared instance, which Dispose resets.
        /// </summary>
        private readonly IPortableDataModel _portableDataModel;

        /// <summary>
        /// Order matters: patterns are anchored only at the start, so a path like
        /// .../libraries/L1/workspaces/search also matches the general workspaces/.+? entry after
        /// it, and .../libraries/L1/documents/checked-out also matches the general documents entry;
        /// the earlier, more specific entry wins.
        /// </summary>
        private static readonly string[] RESTCallPatterns =
            {
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/[^\\/]+?\\/)recent-documents",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/[^\\/]+?\\/)recent-workspaces",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/[^\\/]+?\\/)documents\\/checked-out",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/[^\\/]+?\\/)documents\\/my-checked-out",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/workspaces\\/.+?\\/children",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/workspaces\\/.+?\\/operations",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/[^\\/]+?\\/)workspaces\\/search",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/workspaces\\/.+?",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/(|[^\\/]+?\\/|\\/)documents\\/.+?\\/operations",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/(|[^\\/]+?\\/)documents\\/.+?\\/versions",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/.+?\\/)documents\\/search",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/(|.+?\\/|\\/)documents\\/.+?",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/users\\/[^\\/]+?\\/my-matters\\/children",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/[^\\/]+?\\/)users",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/search\\/filters",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/folders\\/.+?\\/operations",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/groups\\/[^\\/]+?\\/members",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/(|[^\\/]+?\\/|\\/)classes(|\\/+?)",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/folders\\/.+?",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/search\\/filters\\/",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/users\\/[^\\/]+?\\/my-matters\\/subscriptions",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/folders\\/recent",
                "^work\\/web\\/user-preferences",
                "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/settings\\/global\\/users\\/[^\\/]+?"
        };

        public iwRESTResponseHandlerV2()
        {
            _portableDataModel = iwPortableDataModel.GetInstance();
        }

        public iwRESTResponseHandlerV2(IPortableDataModel portableDataModel)
        {
            _portableDataModel = portableDataModel;
        }

        ~iwRESTResponseHandlerV2()
        {
            // With false the override below does nothing, so the model is released only when
            // Dispose is called with true.
            Dispose(false);
        }

        public bool IsHandledCall(string filename)
        {
            // && binds tighter than ||, so user-preferences is accepted by equality alone while
            // every other path needs the customers prefix and a pattern match.
            return filename.Equals("work/web/user-preferences") || filename.StartsWith("work/api/v2/customers/") && RestCallMatchesPattern(filename);
        }

        private bool RestCallMatchesPattern(string filename)
        {
            // GetMatchingPattern signals no match with an empty string, which this turns into
            // false.
            return string.Empty != GetMatchingPattern(filename);
        }

        private string GetMatchingPattern(string filename)
        {
            // The first match in array order is returned, and GetRestResponse switches on that
            // exact string.
            foreach (string p in RESTCallPatterns) {

                if (Regex.IsMatch(filename, p)) {

                    return p;
                }
            }

            return string.Empty;
        }

        public bool ProcessRequest(string filename, IHttpListenerContext context)
        {
            Log.TraceEnter();

            MemoryStream memoryStream = null;
            long contentLength = 0;

            // The status stays OK except in the folders case, where the data model can set another
            // code.
            var result = GetRestResponse(filename, context.Request, out HttpStatusCode statusCode);
            // A non-OK status sends no body: the stream stays null and the length zero. An OK
            // status with an empty string, from a pattern with no case, sends a zero-length body.
            if (HttpStatusCode.OK == statusCode) {

                memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(result));
                contentLength = memoryStream?.Length ?? 0;
            }

            var rslt = ProcessResponse(memoryStream, @"application/json", DateTime.Now, contentLength, context, filename, statusCode);
            // Closed and disposed once ProcessResponse returns, so the response must already be
            // written by then.
            TryStreamClose(memoryStream);
            TryDispose(memoryStream);

            Log.TraceExit();

            return rslt;
        }

        /// <summary>
        /// Takes the text after the first leftString up to rightString.Length characters before the
        /// end, so rightString is assumed to end the path rather than searched for; e.g.
        /// .../workspaces/A%20B/children with /workspaces/ and /children gives A%20B, decoded to "A
        /// B". A missing leftString gives an empty string.
        /// </summary>
        private string GetDBetween(string path, string leftString, string rightString)
        {
            string rtrnString = string.Empty;

            int p1 = path.IndexOf(leftString, StringComparison.InvariantCulture);
            if (p1 > -1) {

                p1 += leftString.Length;
                int n = path.Length - rightString.Length - p1;
                rtrnString = path.Substring(p1, n);
            }

            // UrlDecode also turns + into a space.
            return WebUtility.UrlDecode(rtrnString);
        }

        private bool HasKey(NameValueCollection queryParameters, string key)
        {
            // NameValueCollection.Get returns null only for an absent key, so a key present with
            // an empty value still counts.
            return queryParameters.Get(key) != null;
        }

        /// <summary>
        /// When the query has facets, the facet name becomes the key of an empty list, e.g.
        /// facets=author gives { "data": { "facets": { "author":[] } } }, with the value inserted
        /// as given. Returns null otherwise so callers can fall through with ??.
        /// </summary>
        private string GetResponseForFacetsCall(NameValueCollection queryParameters)
        {
            if (!HasKey(queryParameters, "facets")) {

                return null;
            }

            return @"{ ""data"": { ""facets"": { """ + queryParameters.Get("facets") + @""":[] } } }";
        }

        private string GetRestResponse(string path, IHttpListenerRequest request, out HttpStatusCode statusCode)
        {
            Log.TraceEnter();

            var queryParameters = request.QueryString;
            var cookies = request.Cookies;
            var istream= request.InputStream;

            string parameters, restResponse, matchingPattern, containerId = null;
            iwDocFilters filters;
            iwPaging paging;

            var method = request.HttpMethod;

            // Default status; only the folders case replaces it.
            statusCode = HttpStatusCode.OK;

            Log.Info("Requesting URL: " + path);
            matchingPattern = GetMatchingPattern(path);
            // Case labels are compared with the string GetMatchingPattern returned, so a label
            // that differs from its array entry by one character is never selected.
            switch (matchingPattern) {
                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/[^\\/]+?\\/)recent-documents":
                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/[^\\/]+?\\/)documents\\/checked-out":
                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/[^\\/]+?\\/)documents\\/my-checked-out":

                    // For POST the body is handed to Convert.GetQueryParamsFromBody along with the
                    // query collection; this call comes before the filters and the facets check
                    // read that same collection.
                    if (method == "POST") {
                        Convert.GetQueryParamsFromBody(queryParameters, istream);
                    }

                    filters = new iwDocFilters(queryParameters);
                    // A facets request is answered without querying the data model.
                    restResponse = GetResponseForFacetsCall(queryParameters) ?? _portableDataModel.getRecentDocumentsAsJSONData(filters, true);

                    break;
                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/[^\\/]+?\\/)recent-workspaces":
                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/users\\/[^\\/]+?\\/my-matters\\/children":

                    if (method == "POST") {
                        Convert.GetQueryParamsFromBody(queryParameters, istream);
                    }

                    // Workspace lists take only paging from the parameters, not document filters.
                    paging = new iwPaging(queryParameters);
                    restResponse = GetResponseForFacetsCall(queryParameters) ?? _portableDataModel.getRecentMattersAsJSONData(paging, true);
                    break;

                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/[^\\/]+?\\/)workspaces\\/search":

                    if (method == "POST") {
                        Convert.GetQueryParamsFromBody(queryParameters, istream);
                    }

                    var workSpaceFilters = new iwWorkspaceFilters(queryParameters);
                    paging = new iwPaging(queryParameters);
                    restResponse = GetResponseForFacetsCall(queryParameters) ?? _portableDataModel.searchWorkSpacesAsJSONData(workSpaceFilters, paging);
                    break;

                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/.+?\\/)documents\\/search":

                    if (method == "POST") {
                        Convert.GetQueryParamsFromBody(queryParameters, istream);
                    }

                    filters = new iwDocFilters(queryParameters);
                     // container_id is optional; when absent the id is an empty string.
                     containerId = WebUtility.UrlDecode(queryParameters.Get("container_id") ?? string.Empty);

                    restResponse = GetResponseForFacetsCall(queryParameters) ?? _portableDataModel.searchDocumentsAsJSONData(containerId, filters, true);

                    break;

                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/workspaces\\/.+?\\/children":
                    // The id sits between /workspaces/ and the trailing /children, e.g.
                    // .../workspaces/W1/children gives W1; cookies also feed the filters here,
                    // unlike the search cases.
                    containerId = GetDBetween(path, "/workspaces/", "/children");
                    filters = new iwDocFilters(queryParameters, cookies);
                    restResponse = _portableDataModel.getWorkspaceContentsAsJSONData(containerId, filters, false);
                    break;

                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/workspaces\\/.+?":
                    // Everything after the first /workspaces/ is the id, because an empty right
                    // marker leaves the tail whole; the children, operations and search forms are
                    // caught by earlier patterns.
                    containerId = GetDBetween(path, "/workspaces/", "");
                    restResponse = _portableDataModel.getWorkspaceAsJSONData(containerId);
                    break;

                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/folders\\/.+?":
                    containerId = GetDBetween(path, "/folders/", "");
                    // This is the one case that can return a non-OK status; ProcessRequest uses
                    // the JSON only when the status is OK.
                    statusCode = _portableDataModel.TryGetFolderAsJSONData(containerId, out var json);
                    restResponse = json;
                    break;

                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/(|[^\\/]+?\\/)documents\\/.+?\\/versions":
                    // E.g. .../documents/D1/versions gives D1.
                    parameters = GetDBetween(path, "/documents/", "/versions");
                    restResponse = _portableDataModel.getVersionsAsJSONData(parameters);
                    break;

                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/(|.+?\\/|\\/)documents\\/.+?":
                    // Everything after the first /documents/ is passed as is, e.g.
                    // .../libraries/L1/documents/D1 gives D1; the search, versions, operations and
                    // checked-out forms are matched earlier.
                    parameters = GetDBetween(path, "/documents/", "");
                    restResponse = _portableDataModel.getDocumentAsJSONData(parameters);
                    break;

                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/search\\/filters":
                    restResponse = @"{ ""data"": [], ""owners"": [], ""custom1"": [] }";
                    break;

                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/(|[^\\/]+?\\/|\\/)documents\\/.+?\\/operations":
                    restResponse = "{ " + @"""data"": {" + @"}" + " }";
                    break;

                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/(|libraries\\/[^\\/]+?\\/)users":
                // Subscription paths under libraries also match the earlier users pattern, which
                // shares this response, so the outcome is the same either way.
                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/users\\/[^\\/]+?\\/my-matters\\/subscriptions":
                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/folders\\/recent":
                    restResponse = @"{ ""data"": [], ""total_count"": 0 }";
                    break;

                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/folders\\/.+?\\/operations":
                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/workspaces\\/.+?\\/operations":
                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/[^\\/]+?\\/groups\\/[^\\/]+?\\/members":
                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/search\\/filters\\/":
                // The classes pattern ends in an optional group, so it matches any path that has
                // classes right after the library part.
                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/libraries\\/(|[^\\/]+?\\/|\\/)classes(|\\/+?)":
                case "^work\\/web\\/user-preferences":
                case "^work\\/api\\/v2\\/customers\\/[^\\/]+?\\/settings\\/global\\/users\\/[^\\/]+?":
                    restResponse = @"{" + @"}";
                    break;

                default:
                    Log.TraceExit();
                    return string.Empty;
            }
            return restResponse;
        }

        /// <summary>
        /// Acts only when called with disposing true and not yet disposed: the shared instance is
        /// reset, then the held model is disposed, and the inherited flag blocks a second pass.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed && disposing)
            {
                iwPortableDataModel.ResetInstance();
                TryDispose(_portableDataModel);

                _disposed = true;
            }
        }

    }
}
