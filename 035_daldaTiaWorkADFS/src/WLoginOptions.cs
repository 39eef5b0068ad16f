// The sign-in options the login agents and forms read (written where the callers need them): kept
// under HKCU Software\daldaTia\Work\10.0\ADFS, reloaded by Load().
using System;

namespace daldaTia.Work.ADFS
{
    internal static class WLoginOptions
    {
        internal const string OptionsKey = @"Software\daldaTia\Work\10.0\ADFS";

        internal static bool OAuth2Allowed { get; set; } = true;
        internal static bool SupressCookiePersist { get; set; }
        internal static bool SilentWiaLogin { get; set; }
        internal static bool RemoteDebuggingChromiumBrowser { get; set; }

        internal static void Load()
        {
            try
            {
                using (var key = IWorkRegistry.CurrentUser.Invoke().OpenSubKey(OptionsKey, false))
                {
                    OAuth2Allowed = Read(key, "OAuth2Allowed", true);
                    SupressCookiePersist = Read(key, "SupressCookiePersist", false);
                    SilentWiaLogin = Read(key, "SilentWiaLogin", false);
                    RemoteDebuggingChromiumBrowser = Read(key, "RemoteDebuggingChromiumBrowser", false);
                }
            }
            catch (Exception e)
            {
                Logger.LogMessage("failed to read login options: " + e.Message);
            }
        }

        /// <summary>
        /// The per-server choice of a login type, HKCU ...\ADFS\RegisteredServers\{host} value named
        /// after the type: 1 forces it on, 0 off, -1 when not set.
        /// </summary>
        internal static int GetLoginTypePreference(string hostUri, CommonLoginTypes t)
        {
            if (!Uri.TryCreate(hostUri, UriKind.Absolute, out var uri))
                return -1;
            using (var key = IWorkRegistry.CurrentUser.Invoke().OpenSubKey(OptionsKey + @"\RegisteredServers\" + uri.DnsSafeHost, false))
            {
                var v = key?.GetValue(t.ToString(), null);
                return v == null ? -1 : Convert.ToInt32(v) != 0 ? 1 : 0;
            }
        }

        private static bool Read(IfIWorkRegistryKey key, string name, bool byDefault)
        {
            var v = key?.GetValue(name, null);
            return v == null ? byDefault : Convert.ToInt32(v) != 0;
        }
    }
}
