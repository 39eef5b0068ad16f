/*
 * Builds the tracker web addresses for a server. A per-user registry entry under the Tracker
 * Servers key, named by the server's base URL, takes precedence over the config-file TrackerUrl,
 * and trailing slashes are trimmed from either source. The domain overload adds the query string
 * that identifies the server, and GetApiUrl appends an API path to the start URL.
 */
using System;
using Microsoft.Win32;
using daldaTia.IWInterfaces;

namespace dalveMex
{
  public static class TrackerUrls
  {
    private static readonly string CU_TRACKER_ROOT = @"Software\daldaTia\Work\10.0\Tracker";
    private static readonly string TRACKER_START_URL = "{0}?from=outlook&dms={1}&desktop_filing=true";
    private static readonly string TRACKER_API_URL = "{0}/api";

    public static string GetStartUrl(IWDaldaTiaServer server)
    {
      string trackerStartUrl = string.Empty;

      string restHostUrl = server?.RestHostUrl;
      if (restHostUrl == null) restHostUrl = string.Empty;
      string serverBaseUrl = restHostUrl;
      serverBaseUrl = serverBaseUrl.TrimEnd('/');

      // The registry value name is the REST host URL without trailing slashes, so entries must be
      // stored in that form to match.
      if (!string.IsNullOrEmpty(serverBaseUrl))
        trackerStartUrl = Registry.CurrentUser.OpenSubKey(CU_TRACKER_ROOT + @"\Servers")?.GetValue(serverBaseUrl, string.Empty) as string;

      // An empty registry value also falls back to the config URL.
      if (string.IsNullOrEmpty(trackerStartUrl))
        trackerStartUrl = ConfigFileReader.TrackerUrl;

      if (!string.IsNullOrEmpty(trackerStartUrl))
        trackerStartUrl = trackerStartUrl.TrimEnd('/');

      return trackerStartUrl;
    }

    public static string GetStartUrl(string serverBaseUrl)
    {
      string trackerStartUrl = string.Empty;

      string sBaseUrl=serverBaseUrl;
      sBaseUrl = sBaseUrl.TrimEnd('/');

      if (!string.IsNullOrEmpty(sBaseUrl))
        trackerStartUrl = Registry.CurrentUser.OpenSubKey(CU_TRACKER_ROOT + @"\Servers")?.GetValue(sBaseUrl, string.Empty) as string;

      if (string.IsNullOrEmpty(trackerStartUrl))
        trackerStartUrl = ConfigFileReader.TrackerUrl;

      if (!string.IsNullOrEmpty(trackerStartUrl))
        trackerStartUrl = trackerStartUrl.TrimEnd('/');

      return trackerStartUrl;
    }

    public static string GetStartUrl(IWDaldaTiaServer server, out string domain)
    {
      string trackerStartUrl = GetStartUrl(server);

      // domain stays empty whenever no tracker URL was found.
      domain = string.Empty;
      if (!string.IsNullOrEmpty(trackerStartUrl))
      {
        string restHostUrl = server?.RestHostUrl;
        if (restHostUrl == null) restHostUrl = string.Empty;
        string serverBaseUrl = string.Empty;
        if (!string.IsNullOrEmpty(restHostUrl.TrimEnd('/')))
        {
          // A relative RestHostUrl makes the Uri constructor throw here.
          Uri uri = new Uri(restHostUrl.TrimEnd('/'));
          serverBaseUrl = $"{uri.Scheme}://{uri.Host}{(uri.IsDefaultPort ? "" : $":{uri.Port}")}";
        }

        trackerStartUrl = trackerStartUrl.TrimEnd('/');
        // Result has the form tracker?from=outlook&dms=base&desktop_filing=true; the server base
        // is inserted without URL-encoding.
        trackerStartUrl = string.Format(TRACKER_START_URL, trackerStartUrl, serverBaseUrl);

        Uri uri2 = new Uri(trackerStartUrl);

        // domain is the tracker's scheme, host and any non-default port.
        domain = uri2?.GetLeftPart(UriPartial.Authority);
      }

      return trackerStartUrl;
    }

    public static string GetApiUrl(string serverUrl)
    {
      return string.Format(TRACKER_API_URL, GetStartUrl(serverUrl));
    }
  }
}
