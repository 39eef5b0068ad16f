using System.Diagnostics.CodeAnalysis;
namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Represents an solleNix library, which can be a regular library or an NRT session
    /// </summary>
    public interface IfIWorkLibrary
    {
        /// <summary>
        /// The backend library object
        /// </summary>
        object LibraryObject { get; }

        /// <summary>
        /// Lookup the users by the user id.
        /// </summary>
        /// <param name="id">user id to lookup</param>
        /// <returns>the users</returns>
        IfIWorkUser[] LookupUserByID(string id);

        /// <summary>
        /// Lookup the users by the user full name.
        /// </summary>
        /// <param name="fullName">full name to lookup</param>
        /// <returns>the users</returns>
        IfIWorkUser[] LookupUserByFullName(string fullName);

        /// <summary>
        /// Lookup the users by a lookup string such as a ID or a full name, and return all matched users.
        /// In WorkSite, lookup string can be a wild string like 'john*'
        /// </summary>
        /// <param name="user">the user lookup string</param>
        /// <returns>users matched</returns>
        IfIWorkUser[] LookupUser(string user);

        /// <summary>
        /// The login user object
        /// </summary>
        IfIWorkUser LoginUser { get; }

        /// <summary>
        /// The library name; this is the actual database name for the library
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns the display caption of the profile field with the given ID, as set up for this
        /// library.
        /// </summary>
        string ProfileCaption(int profileID);

        /// <summary>
        /// The server name
        /// </summary>
        string ServerName { get; }
    }
}
