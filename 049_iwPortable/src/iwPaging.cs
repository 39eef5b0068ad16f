using System.Collections.Specialized;

namespace iwPortable
{
    /// <summary>
    /// Paging window read from the "offset" and "limit" query parameters. A missing or unreadable
    /// value keeps its default: offset 0, limit DEFAULT_LIMIT.
    /// </summary>
    public class iwPaging : IPaging
    {
        public const int DEFAULT_LIMIT = 500;

        public int offset { get; private set; }
        public int limit { get; private set; } = DEFAULT_LIMIT;

        public iwPaging()
        {
        }

        public iwPaging(NameValueCollection queryParameters)
        {
            int value;
            if (int.TryParse(queryParameters?.Get("offset"), out value) && value >= 0)
                offset = value;
            if (int.TryParse(queryParameters?.Get("limit"), out value) && value > 0)
                limit = value;
        }
    }
}
