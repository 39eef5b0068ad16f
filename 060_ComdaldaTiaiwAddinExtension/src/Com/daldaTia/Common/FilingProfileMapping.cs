/*
 * Holds the string keys used to read and write filing-profile attributes, such as the target
 * folder, mailbox and database. Callers match these exact lowercase values, so changing one
 * changes the key sent or looked up wherever it is used.
 */
namespace Com.daldaTia.Common
{
    /// <summary>
    /// Defines the constants for the profile attributes.
    /// </summary>
    internal class FilingProfileMapping
    {
        public const string ENABLED = "enabled";
        public const string REQUEST_TYPE = "request_type";
        public const string CLIENT_TYPE = "client_type";
        public const string FILING_OPTION = "filing_option";       
        public const string FOLDER_ID = "folder_id";
        public const string FOLDER_ENTRYID = "mailbox_folder_id";
        public const string MAILBOX_ID = "mailbox_id";
        public const string MAILBOX_OWNER = "mailbox_owner";
        public const string SID = "sid";
        public const string FOLDER_NAME = "folder_name";
        public const string DATABASE = "database";
        public const string PROPERTIES = "properties";
    }
}
