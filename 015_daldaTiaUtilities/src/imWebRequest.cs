/*
 * Supplies the system web proxy, attaching the default network credentials when a registry setting
 * allows it.
 */
using System.Net;

namespace daldaTia.Utilities
{
    public class imWebRequest
    {
        // Default constructor.
        protected imWebRequest()
        {
        }

        public static IWebProxy GetSystemWebProxy()
        {
            IWebProxy proxy = WebRequest.GetSystemWebProxy();

            if (proxy != null && DefaultNetworkCredentials)
            {
                proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
            }

            return proxy;
        }

        protected static bool DefaultNetworkCredentials
        {
            get
            {
                bool value;
                // The DWORD defaults to 1 when absent. Credentials are applied only when ToBoolean
                // returns true and its out value is true.
                return RegistryHandler.GetDWORDValue(@"Software\daldaTia\Work\10.0\Client\", "UseDefaultCredentialsForAuthenticatedProxy", 1).ToBoolean(out value) & value;
            }
        }
    }
}
