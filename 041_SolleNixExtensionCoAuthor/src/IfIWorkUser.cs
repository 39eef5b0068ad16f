namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// User object contains the properties of an solleNix user.
    /// </summary>
    public interface IfIWorkUser
    {
        /// <summary>
        /// The user object
        /// </summary>
        object UserObject { get; }

        /// <summary>
        /// User ID; this is the solleNix user ID
        /// </summary>
        string ID { get; }

        /// <summary>
        /// User full name
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// The email address of the user
        /// </summary>
        string Email { get; }
    }
}
