/*
 * Holds the string keys of user profile attributes as compile-time constants, all lowercase.
 */
namespace Com.daldaTia.Common
{
    /// <summary>
    /// Defines the constants for the user profile attributes.
    /// </summary>
    internal class UserProfileMapping
    {
        public const string DISTINGUISHED_NAME = "distinguished_name";
        public const string FULL_NAME = "full_name";
        public const string EMAIL = "email";
        public const string ID = "id";
        public const string IS_EXTERNAL = "is_external";
        public const string LOCATION = "location";
        public const string PHONE = "phone";
        public const string PREFERRED_DB = "preferred_database";
        public const string SYNC_ID = "sync_id";
        public const string USER_DOMAIN = "user_domain";
        /// <summary>
        /// USER_ID and USERID are different keys, user_id and userid, and ID, which is id, is a
        /// third; use the one the data actually carries.
        /// </summary>
        public const string USER_ID = "user_id";
        public const string USER_NOS = "user_nos";
        public const string USERID = "userid";
        public const string SSID = "ssid";
    }
}
