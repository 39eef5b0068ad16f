/*
 * Holds the string keys of filing profile settings as compile-time constants, and each one is
 * substituted at its use site.
 */
namespace Com.daldaTia.Common
{
    /// <summary>
    /// Mapping of class to filing profile setting field names
    /// </summary>
    class FilingProfileMapping
    {
        public const string ENABLED = "enabled";
        public const string REQUEST_TYPE = "request_type";
        public const string CLIENT_TYPE = "client_type";
        public const string FILING_OPTION = "filing_option";
        public const string FOLDER_ID = "folder_id";
        /// <summary>
        /// FOLDER_ENTRYID holds "mailbox_folder_id", a different key from FOLDER_ID's "folder_id".
        /// </summary>
        public const string FOLDER_ENTRYID = "mailbox_folder_id";
        public const string MAILBOX_ID = "mailbox_id";
        public const string MAILBOX_OWNER = "mailbox_owner";
        public const string SID = "sid";
        public const string FOLDER_NAME = "folder_name";
        public const string DATABASE = "database";
        public const string PROPERTIES = "properties";
    }
}
