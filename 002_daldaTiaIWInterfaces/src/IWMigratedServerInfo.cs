/*
 * Declares read-only details of a server migration, giving the URL, name and XML key for both
 * source and destination. Three bool tests check a given URL, name or key against them.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWMigratedServerInfo
    {
        string FromServerUrl { get; }
        string FromServerName { get; }
        string FromServerXmlKey { get; }
        string ToServerUrl { get; }
        string ToServerName { get; }
        string ToServerXmlKey { get; }
        bool IsMigratedUrl(string serverUrl);
        bool IsMigratedName(string serverName);
        bool IsMigratedXmlKey(string serverXmlKey);
    }
}
