/*
 * Declares HTTP session state. IWHttpSession carries a settable auth token and its expiry plus
 * read-only URIs and identity. IWHttpSessionEx adds customer endpoints, the preferred library and
 * RenewAuthToken, which reports through a bool.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWHttpSession
    {
        string AuthToken { get; set; }
        DateTime AuthTokenExpiry { get; set; }
        string RestBaseUri { get; }
        string Domain { get; }
        string UserId { get; }
        string Url { get; }
    }

    public interface IWHttpSessionEx
    {
        string CustomerRestEndPoint { get; }
        string PreferredLibrary { get; }

        bool RenewAuthToken();

        string CustomerId { get; }

        string RestHostUrl { get; }
    }
}
