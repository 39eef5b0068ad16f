using Microsoft.Graph;
using System;

namespace DaldaTiaComponents.Utilities
{
    /// <summary>Replaceable factory of the Graph client, so a host or test can supply its own.</summary>
    public static class WGraphServiceClient
    {
        public static Func<string, IAuthenticationProvider, GraphServiceClient> CreateInstanceWithBaseUrl { get; set; } =
            (baseUrl, authenticationProvider) => new GraphServiceClient(baseUrl, authenticationProvider);
    }
}
