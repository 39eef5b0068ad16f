/*
 * Inputs for WAppToken.LogoutAppAsync: the host whose scheme, host and port are passed on, the
 * extension id, and the token to sign out.
 */
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Work.RestServices
{
    [ExcludeFromCodeCoverage]
    public class LogoutInput
    {
        /// <summary>
        /// Parsed with new Uri before any wait, so it must be an absolute URL.
        /// </summary>
        public string HostUrl
        {
            get;
            set;
        }

        public string RegisteredExtensionID
        {
            get;
            set;
        }

        public string AppToken
        {
            get;
            set;
        }
    }
}
