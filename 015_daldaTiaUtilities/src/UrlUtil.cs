/*
 * String helpers that check URLs and normalise them into a host name, an absolute https address, a
 * host root or a local file path. IsValidURL is the base test that GetValidAbsoluteUrl and
 * IsValidUrlInput build on. Bad input gives false, an empty string or the input back rather than
 * an exception.
 */
using System;

namespace daldaTia.Utilities
{
    public static class UrlUtil
    {
        // determine the url is valid
        // only accept absolute url with http or https schema
        public static bool IsValidURL(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;

            try
            {
                Uri uri = new Uri(name.Trim(), UriKind.Absolute);
                return (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
            }
            catch { }
            return false;
        }

        // remove the invalid characters from url and get host dns name
        // ex. http://www.abc.com -> www.abc.com
        // ex. http://www.abc.com:8000/ -> www.abc.com
        public static string GetRelativeUrl(string url, bool removePort)
        {
            if (string.IsNullOrEmpty(url))
                return string.Empty;

            string sUrl = url.Trim();

            if (Uri.IsWellFormedUriString(sUrl, UriKind.Absolute))
            {
                sUrl = sUrl.ToLowerInvariant();
                sUrl = sUrl.Replace("http://", "").Replace("https://", "").Replace(@"http:\", "").Replace(@"https:\", "")
                    .TrimEnd('/').TrimEnd('\\');

                int nIndex = sUrl.IndexOf('/');
                if (nIndex > 0)
                    sUrl = sUrl.Substring(0, nIndex);
            }

            if (removePort)
            {
                // Cuts at the first colon, so anything after it is dropped, not only a port
                // number.
                int nIndex = sUrl.IndexOf(@":");
                if (nIndex > 0)
                {
                    sUrl = sUrl.Substring(0, nIndex);
                }
            }

            return sUrl;
        }

        public static string GetValidAbsoluteUrl(string urlName)
        {
            if (string.IsNullOrEmpty(urlName))
                return string.Empty;

            if (IsValidURL(urlName))
                return urlName.Trim().TrimEnd('/').TrimEnd('\\');

            return Uri.UriSchemeHttps + @"://" + urlName.Trim().TrimEnd('/').TrimEnd('\\');
        }

        public static string GetUriFormattedPath(string uriName)
        {
            if (string.IsNullOrEmpty(uriName))
                return string.Empty;

            try
            {
                // try parsing into URI datatype to encode the hexadecimal characters
                Uri uri = new Uri(uriName.Trim(), UriKind.RelativeOrAbsolute);

                // AbsoluteUri throws for a relative URI. The catch then returns the original,
                // untrimmed input.
                return uri.AbsoluteUri;
            }
            catch { }

            return uriName;
        }

        public static string GetHostUrl(string url)
        {
            string hostUrl = string.Empty;

            if (!string.IsNullOrEmpty(url) && Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                Uri uri = new Uri(url, UriKind.Absolute);
                hostUrl = uri.Scheme + @"://" + uri.Authority;
            }

            return hostUrl;
        }

        public static string GetLocalPath(string fileName)
        {
            try
            {
                Uri uri = new Uri(fileName.Trim(), UriKind.RelativeOrAbsolute);
                if (uri.IsFile)
                    return uri.LocalPath;
            }
            catch { }
            return fileName;
        }

        public static bool IsValidUrlInput(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return false;

            if (Uri.IsWellFormedUriString(input, UriKind.Absolute))
            {
                return UrlUtil.IsValidURL(input);
            }

            if (Uri.IsWellFormedUriString(input, UriKind.Relative))
            {
                return UrlUtil.IsValidURL($"{Uri.UriSchemeHttps}://{input}");
            }

            return false;
        }
    }
}
