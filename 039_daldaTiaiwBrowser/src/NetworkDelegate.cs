/*
 * Redirects the browser's first URL request to a URL given at construction, then lets every later
 * request through unchanged. A null or empty URL leaves all requests as they are.
 */
using System;
using DotNetBrowser;

namespace daldaTia.iwBrowser
{
    public class NetworkDelegate : DefaultNetworkDelegate
    {
        private readonly String _initialUrl;
        bool initialCall = true;

        public NetworkDelegate(string initialUrl)
        {
            this._initialUrl = initialUrl;
        }

        public override void OnBeforeURLRequest(BeforeURLRequestParams parameters)
        {
            if (initialCall && !String.IsNullOrEmpty(_initialUrl))
            {
                parameters.SetUrl(_initialUrl);
                // Cleared only after a redirect, so the swap happens at most once.
                initialCall = false;
            }
        }
    }
}
