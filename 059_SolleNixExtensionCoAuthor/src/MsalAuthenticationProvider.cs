using Microsoft.Graph;
using Microsoft.Identity.Client;
using SolleNix.Extension.CoAuthor;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace DaldaTiaComponents.Utilities
{
    /// <summary>
    /// Signs Graph requests with the Outlook user's token, got through MSAL (a public client of the
    /// given app id and redirect URL in the given cloud and tenant): from MSAL's cache when it can,
    /// else by the interactive sign-in.
    /// </summary>
    public class MsalAuthenticationProvider : IAuthenticationProvider
    {
        private readonly string _clientId;
        private readonly string _redirectUrl;
        private readonly string[] _scopes;
        private readonly AzureCloudInstance _azureCloudInstance;
        private readonly string _tenant;
        private IPublicClientApplication _application;
        private AuthenticationResult _result;

        public MsalAuthenticationProvider(string clientId, string redirectUrl, string[] scopes, AzureCloudInstance azureCloudInstance, string tenant)
        {
            _clientId = clientId;
            _redirectUrl = redirectUrl;
            _scopes = scopes;
            _azureCloudInstance = azureCloudInstance;
            _tenant = tenant;
        }

        public void Build()
        {
            var builder = PublicClientApplicationBuilder.Create(_clientId).WithRedirectUri(_redirectUrl);
            builder = string.IsNullOrEmpty(_tenant)
                ? builder.WithAuthority(_azureCloudInstance, AadAuthorityAudience.AzureAdAndPersonalMicrosoftAccount)
                : builder.WithAuthority(_azureCloudInstance, _tenant);
            _application = builder.Build();
        }

        /// <summary>The token held, while it is valid for five more minutes; else a new one.</summary>
        public string GetAccessToken()
        {
            if (_result == null || _result.ExpiresOn < DateTimeOffset.UtcNow.AddMinutes(5))
            {
                IAccount account = _application.GetAccountsAsync().GetAwaiter().GetResult().FirstOrDefault();
                try
                {
                    _result = _application.AcquireTokenSilent(_scopes, account).ExecuteAsync().GetAwaiter().GetResult();
                }
                catch (MsalUiRequiredException)
                {
                    _result = _application.AcquireTokenInteractive(_scopes).WithAccount(account).ExecuteAsync().GetAwaiter().GetResult();
                }
            }
            return _result?.AccessToken;
        }

        /// <summary>Forgets the token held, so the next request gets a new one.</summary>
        public void Reset()
        {
            _result = null;
        }

        public Task AuthenticateRequestAsync(HttpRequestMessage request)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", OneDriveSyncTask.GetAccessToken.Invoke(GetAccessToken));
            return Task.FromResult(0);
        }
    }
}
