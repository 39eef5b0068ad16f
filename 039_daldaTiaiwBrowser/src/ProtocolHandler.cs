/*
 * Answers custom-protocol requests from the browser by handing permitted URLs to the operating
 * system to open. A URL passes when its prefix, the text before the first colon, is iwl or is in
 * the allowed-protocols set from Preferences. If that set is empty, only URLs starting with iwl:
 * pass. Permitted URLs get a 200 reply with an OK JSON body, and others get a 404 with a Failed
 * body.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text;
using DotNetBrowser.Protocols;
using daldaTia.Utilities;

namespace daldaTia.iwBrowser
{
    public class ProtocolHandler : IProtocolHandler
    {
        private const string OKjson = "{ \"message\":\"OK\" }";
        private const string failedJson = "{ \"message\":\"Failed\" }";
        public IUrlResponse Handle(IUrlRequest request)
        {
            if (IsAllowedCustomProtocol(request.Url))
            {
                // CallUrl logs and swallows any launch failure, so the reply is still OK when the
                // launch fails.
                CallUrl(request.Url);
                return new UrlResponse(Encoding.UTF8.GetBytes(OKjson), HttpStatusCode.OK);
            }
            return new UrlResponse(Encoding.UTF8.GetBytes(failedJson), HttpStatusCode.NotFound);
        }

        private void CallUrl(String url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Critical, ex, ex.Message);
            }
        }

        private bool IsAllowedCustomProtocol(string url)
        {
            if (Preferences.AllowedCustomProtocols.Count == 0)
            {
                return url.StartsWith("iwl:");
            }
            var urlprefix = GetUrlPrefix(url);
            return urlprefix == "iwl" || Preferences.AllowedCustomProtocols.Contains(urlprefix);
        }

        private string GetUrlPrefix(string url)
        {
            var index = url.IndexOf(":");
            // With no colon the whole URL is the prefix, so "iwl:open" gives "iwl" but "iwl" alone
            // stays "iwl".
            if (index == -1)
            {
                return url;
            }
            else
            {
                return url.Substring(0, index);
            }
            
        }
    }
}
