using System.Collections.Specialized;
using System.Linq;
using System.Net;

namespace iwZipHttpServer
{
    public static class NameValueCollectionExtensions
    {
        /// <summary>
        /// The parameters as a URL query, "?a=1&amp;b=2" (names and values URL-encoded), or "" when
        /// there are none.
        /// </summary>
        public static string ToQueryString(this NameValueCollection parameters)
        {
            var pairs = parameters.AllKeys.Where(k => k != null)
                .SelectMany(k => parameters.GetValues(k).Select(v => WebUtility.UrlEncode(k) + "=" + WebUtility.UrlEncode(v)));
            string query = string.Join("&", pairs);
            return query.Length == 0 ? string.Empty : "?" + query;
        }
    }
}
