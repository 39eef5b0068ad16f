/*
 * Serves JSON for a fixed set of startup calls, the form visible-fields call and anything the
 * cache manager holds. IsHandledCall accepts a path by exact name, regex or cache lookup;
 * ProcessRequest then normalises the path, mapping old startup names to their work/web form and
 * replacing the library name in a visible-fields path with "default". It asks the cache manager
 * for data under that name and, failing that, builds a built-in body. The stream goes to the
 * inherited ProcessResponse as application/json with status OK and is closed afterwards.
 */
using daldaTia.Utilities;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace iwZipHttpServer
{
    public class iwCacheResponseHandler : baseResponseHandler, IResponseHandler
    {
        private readonly ICacheManager _cacheManager;

        /// <summary>
        /// Exact, case-sensitive names accepted by IsHandledCall; the three non-web forms are
        /// rewritten by AdjustPrefixes before lookup.
        /// </summary>
        private static readonly string[] RESTCalls =
        {
            "work/web/startup/init-data",
            "work/web/startup/strings",
            "work/startup/init-data",
            "work/startup/strings",
            "startup/strings",
            "work/web/startup/session-info"
        };
        
        /// <summary>
        /// Matches customer-scoped visible-fields paths whose library segment is a name followed by
        /// a slash, empty, or a lone extra slash; the end is not anchored, so trailing text still
        /// matches.
        /// </summary>
        private static readonly string REGEX_FORM_VISIBLE_FIELDS = @"^work\/api\/v2\/customers\/[^\/]+?\/libraries\/(|[^\/]+?\/|\/)forms/visible-fields";
        
        public iwCacheResponseHandler()
        {
            _cacheManager = new CacheManagerInstance();
        }

        public iwCacheResponseHandler(ICacheManager cacheManager)
        {
            _cacheManager = cacheManager;
        }

        ~iwCacheResponseHandler()
        {
            Dispose(!_disposed);
        }

        public bool IsHandledCall(string filename)
        {
            // The checks short-circuit in order, so the cache manager is asked only when neither
            // the name list nor the regex matches.
            return RESTCalls.Contains(filename) || Regex.IsMatch(filename, REGEX_FORM_VISIBLE_FIELDS) || _cacheManager.IsCachedFile(filename);
        }

        private Stream GetDefaultResponse(string filename)
        {
            Log.TraceEnter();

            string result = string.Empty;
            // Any name without a case here, including visible-fields paths, gives an empty string
            // and so a zero-length body.
            switch (filename) {

                case "work/web/startup/init-data":

                    result = "{ " + @"""data"": { ""app_settings"": { }, ""application_policy"":" + @" { }, ""captions"": [], ""databases"": [], ""linksite_databases"": []," + @" ""user"": { ""preferred_database"": ""LOCAL"" } } }";
                    break;

                case "work/web/startup/strings":
                case "startup/strings":

                    result = @"{" + @"}";
                    break;

                case "work/web/startup/session-info":

                    result = @"{ ""data"":" + @"{ ""customer_id"":null,""user_id"":null} }";
                    break;

            }

            var buff = Encoding.UTF8.GetBytes(result);
            Log.TraceExit();
            return new MemoryStream(buff);
        }

        public bool ProcessRequest(string filename, IHttpListenerContext context)
        {
            Log.TraceEnter();

            // Normalising first means cached data is looked up under the work/web name and the
            // library-neutral visible-fields name, e.g. work/startup/strings is looked up as
            // work/web/startup/strings.
            filename = AdjustFilenameToMatchCache(filename);

            Stream responseData = null;
            if (_cacheManager != null) {
                responseData = _cacheManager.GetCachedData(filename);
            }
            // Cached data wins; the built-in bodies are used only when the cache manager is absent
            // or returns null.
            if (responseData == null) {
                responseData = GetDefaultResponse(filename);
            }

            // The length is read from the stream, so cached data must come as a stream that
            // supports Length.
            var contentLength = responseData?.Length ?? 0;

            var rslt = ProcessResponse(responseData, @"application/json", DateTime.Now, contentLength, context, filename, HttpStatusCode.OK);
            // ProcessResponse must be done with the stream by the time it returns, since it is
            // closed and disposed right after.
            TryStreamClose(responseData);
            TryDispose(responseData);

            Log.TraceExit();
            return rslt;
        }

        private string AdjustPrefixes(string filename)
        {
            string[] oldPrefix = new string[] {"work/startup/init-data", "work/startup/strings", "startup/strings"};
            string[] newPrefix = new string[] {"work/web/startup/init-data", "work/web/startup/strings", "work/web/startup/strings"};

            for (int i = 0; i < oldPrefix.Length; i++)
            {
                // Only the incoming name is lowercased, so WORK/STARTUP/STRINGS also maps; a name
                // matching nothing keeps its original casing.
                if (oldPrefix[i] == filename.ToLowerInvariant())
                {
                    return newPrefix[i];
                }
            }

            return filename; 
        }
        
        private string AdjustFilenameToMatchCache(string filename)
        {
            filename = AdjustPrefixes(filename);

            if (Regex.IsMatch(filename, REGEX_FORM_VISIBLE_FIELDS)) {

                // E.g. work/api/v2/customers/c1/libraries/L1/forms/visible-fields becomes
                // .../libraries/default/forms/visible-fields, so every library maps to one cache
                // name; a doubled slash after libraries also becomes default, but with an empty
                // library segment no /forms/ follows /libraries/, so that path stays as is.
                return ReplaceMiddleString(filename, "/libraries/", "/forms/", "default");
            }

            return filename;
        }

        /// <summary>
        /// Regex.Replace rewrites every match, and the lazy middle group takes the shortest text
        /// between a left marker and the next right marker.
        /// </summary>
        private static String ReplaceMiddleString(string value, string left_marker, string right_marker, string replacement)
        {
            // Create regex with three capture groups
            Regex rx = new Regex("(" + left_marker  + ")(.*?)(" + right_marker  + ")");

            // Replace capture group 2 with the replacement value
            return rx.Replace(value, "$1" + replacement + "$3");
        }
    }
}
