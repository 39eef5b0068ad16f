namespace Com.daldaTia.Common
{
    /// <summary>
    /// Field names of user records.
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
        /// USER_ID ("user_id") and USERID ("userid") are different keys, so do not swap them.
        /// </summary>
        public const string USER_ID = "user_id";
        public const string USER_NOS = "user_nos";

        //Server maps to API to access current user name
        public const string USERID = "userid";

        //Server maps to API to access current user distinguished ID
        public const string SSID = "ssid";
    }
}
