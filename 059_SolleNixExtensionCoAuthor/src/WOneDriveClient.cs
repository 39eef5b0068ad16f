/*
 * Holds replaceable factory delegates for OneDrive SDK access. Two of them build a OneDriveClient
 * from a base URL and an authentication provider, one of those also taking an HTTP provider, and
 * one reads the current account session from a client.
 */
using Microsoft.OneDrive.Sdk;
using System;
using System.Diagnostics.CodeAnalysis;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public static class WOneDriveClient
    {
        /// <summary>
        /// Returns null when the client's authentication provider is not an
        /// AdalAuthenticationProviderBase, because of the as cast followed by the ?. operator.
        /// </summary>
        public static Func<IOneDriveClient, Microsoft.OneDrive.Sdk.Authentication.AccountSession> CurrentAccountSession { get; set; } = 
            ((IOneDriveClient client) => { return (((Microsoft.Graph.IBaseClient)client).AuthenticationProvider as Microsoft.OneDrive.Sdk.Authentication.AdalAuthenticationProviderBase)?.CurrentAccountSession; });

        public static Func<string, Microsoft.Graph.IAuthenticationProvider, Microsoft.OneDrive.Sdk.IOneDriveClient> CreateInstance { get; set; } =
            ((string baseUrl, Microsoft.Graph.IAuthenticationProvider authenticationProvider) => { return new OneDriveClient(baseUrl, authenticationProvider); });

        public static Func<string, Microsoft.Graph.IAuthenticationProvider, Microsoft.Graph.IHttpProvider, Microsoft.OneDrive.Sdk.IOneDriveClient> CreateInstanceWithHttpProvider { get; set; } =
            ((string baseUrl, Microsoft.Graph.IAuthenticationProvider authenticationProvider, Microsoft.Graph.IHttpProvider httpProvider) => { return new OneDriveClient(baseUrl, authenticationProvider, httpProvider); });
    }
}
