using System;
using System.Linq;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Looks up users on the server.
    /// </summary>
    public interface IWRestUserAgent : IDisposable
    {
        /// <summary>
        /// The filters are given as query parameters.
        /// </summary>
        IWUser[] LookupUsers(IWRestQuery query);
        IWUser GetUser(string userId); // get user with user_id attribute match
        IWUser GetUser(string userId, string database); // get from a specific library
        IWUser GetLoginUser(); // get login user info, such as number, id, domain, etc.
        IWUser GetLoginUser(string database); // get from a specific library
    }
}
