/*
 * Contract for a REST server session. Initialize takes a server URL and AutoLogin signs in, and
 * both return int codes. The token, its expiry, the login user and the customer ID are kept as
 * settable state, and TokenExpired and RefreshToken work against that token state. LastErrorCode,
 * LastError and LastException carry failure detail after a call.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWRestConnector
    {
        int Initialize(string serverUrl);
        int AutoLogin(bool bSilentLogin = false);
        void Logout();
        void RefreshToken();
        bool TokenExpired();

        string ServerUrl { get; set; }
        string RestUrl { get; set; }
        string RestHostUrl { get; } // get base Rest URL without trailing '/api'
        string CustomerRestEndPoint { get; set; }
        /// <summary>
        /// The token is held as object, so each caller casts it to the concrete token type it
        /// expects.
        /// </summary>
        object Token { get; set; } // IWToken
        string ExtensionID { get; set; }
        int LastHttpStatusCode { get; }

        string UserID { get; }
        string CustomerID { get; set; }
        IWUser LoginUser { get; set; }

        string Domain { get; }

        IWEnumLoginType LoginType { get; set; }

        string[] Databases { get; }

        string[] FarDatabases { get; }

        int LastErrorCode { get; }
        string LastError { get; }
        Exception LastException { get; }

        DateTime TokenExpires { get; set; }

        Version RestAPIVersion { get; }

        bool ReloginDisallowed { get; set; }

        string RestApiJsonData { get; }

        event EventHandler Authenticated;
    }
}
