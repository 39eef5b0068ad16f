/*
 * Holds one server migration as a pair of absolute URLs, each kept in three forms: the URL with
 * exactly one trailing slash, a name from UrlUtil.GetRelativeUrl and a key from
 * WServerUrlManager.GetServerXmlKey. The three IsMigrated methods test a candidate against the
 * source side only, so callers can recognise a reference to the old server in any of these forms.
 */
using System;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    public class WMigratedServerInfo : IWMigratedServerInfo
    {
        /// <summary>
        /// Both URLs must be well-formed absolute URLs, or ArgumentOutOfRangeException names the
        /// one that failed. The name and key are derived from the raw argument, not from the
        /// slash-normalised URL.
        /// </summary>
        public WMigratedServerInfo(string fromUrl, string toUrl)
        {
            if (!Uri.IsWellFormedUriString(fromUrl, UriKind.Absolute))
            {
                throw new ArgumentOutOfRangeException("fromUrl");
            }

            if (!Uri.IsWellFormedUriString(toUrl, UriKind.Absolute))
            {
                throw new ArgumentOutOfRangeException("toUrl");
            }

            // Trimming and then appending leaves a single trailing slash, whether the input ended
            // with none or with several.
            FromServerUrl = fromUrl.TrimEnd('/') + '/';
            FromServerName = UrlUtil.GetRelativeUrl(fromUrl, true);
            FromServerXmlKey = WServerUrlManager.GetServerXmlKey(fromUrl);

            ToServerUrl = toUrl.TrimEnd('/') + '/';
            ToServerName = UrlUtil.GetRelativeUrl(toUrl, true);
            ToServerXmlKey = WServerUrlManager.GetServerXmlKey(toUrl);
        }

        public bool IsMigratedUrl(string serverUrl)
        {
            // Compares only what UrlUtil.GetHostUrl extracts from each side, ignoring case.
            return UrlUtil.GetHostUrl(FromServerUrl).Equals(UrlUtil.GetHostUrl(serverUrl), StringComparison.OrdinalIgnoreCase);
        }

        public bool IsMigratedName(string serverName)
        {
            return FromServerName.Equals(serverName, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsMigratedXmlKey(string serverXmlKey)
        {
            return FromServerXmlKey.Equals(serverXmlKey, StringComparison.OrdinalIgnoreCase);
        }

        public string FromServerUrl
        {
            get;
            private set;
        }

        public string FromServerName
        {
            get;
            private set;
        }

        public string FromServerXmlKey
        {
            get;
            private set;
        }

        public string ToServerUrl
        {
            get;
            private set;
        }

        public string ToServerName
        {
            get;
            private set;
        }

        public string ToServerXmlKey
        {
            get;
            private set;
        }
    }
}
