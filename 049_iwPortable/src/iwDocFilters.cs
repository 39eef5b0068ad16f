using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Net;

namespace iwPortable
{
    /// <summary>
    /// Document filters and paging from the REST query parameters: "anywhere", "name",
    /// "description", "type", "owner", "document_number", "exclude_docs", "offset" and "limit".
    /// Every filter given must match; an empty one matches all. Text filters match a part of the
    /// field, ignoring case; type, owner and document number must match whole.
    /// </summary>
    public class iwDocFilters : iwPaging
    {
        public string anywhere = string.Empty;
        public string name = string.Empty;
        public string description = string.Empty;
        public string type = string.Empty;
        public string owner = string.Empty;
        public string document_number = string.Empty;
        public bool exclude_docs;

        /// <summary>
        /// Filters on the two search texts only; ("", "") matches every document.
        /// </summary>
        public iwDocFilters(string anywhere, string name)
        {
            this.anywhere = anywhere ?? string.Empty;
            this.name = name ?? string.Empty;
        }

        public iwDocFilters(NameValueCollection queryParameters) : this(queryParameters, null)
        {
        }

        /// <summary>
        /// A value missing from the query is taken from the cookie of the same name.
        /// </summary>
        public iwDocFilters(NameValueCollection queryParameters, CookieCollection cookies) : this(WithCookies(queryParameters, cookies), true)
        {
        }

        private iwDocFilters(NameValueCollection values, bool merged) : base(values)
        {
            anywhere = values.Get("anywhere") ?? string.Empty;
            name = values.Get("name") ?? string.Empty;
            description = values.Get("description") ?? string.Empty;
            type = values.Get("type") ?? string.Empty;
            owner = values.Get("owner") ?? string.Empty;
            document_number = values.Get("document_number") ?? string.Empty;
            bool.TryParse(values.Get("exclude_docs"), out exclude_docs);
        }

        private static NameValueCollection WithCookies(NameValueCollection queryParameters, CookieCollection cookies)
        {
            var values = new NameValueCollection();
            if (queryParameters != null)
                values.Add(queryParameters);
            if (cookies != null)
            {
                foreach (Cookie cookie in cookies)
                {
                    if (values.Get(cookie.Name) == null)
                        values.Add(cookie.Name, WebUtility.UrlDecode(cookie.Value));
                }
            }
            return values;
        }

        public bool Matches(iwPortableDocument doc)
        {
            string number = doc.document_number.ToString(CultureInfo.InvariantCulture);
            return Contains(doc.name, name)
                && Contains(doc.name, description)
                && Equal(doc.type, type)
                && Equal(doc.author, owner)
                && Equal(number, document_number)
                && (Contains(doc.name, anywhere) || Contains(doc.author, anywhere) || Contains(doc.@operator, anywhere)
                    || Contains(doc.custom1, anywhere) || Contains(doc.custom2, anywhere) || Contains(doc.comment, anywhere)
                    || Contains(doc.extension, anywhere) || Contains(number, anywhere));
        }

        internal static bool Contains(string value, string filter)
        {
            return string.IsNullOrEmpty(filter) || (value ?? string.Empty).IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        private static bool Equal(string value, string filter)
        {
            return string.IsNullOrEmpty(filter) || string.Equals(value, filter, StringComparison.OrdinalIgnoreCase);
        }
    }
}
