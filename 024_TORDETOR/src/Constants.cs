/*
 * Holds the string names listed under the database column and parameter region, plus two integer
 * limits on password length. These are const fields, so C# copies their values into every assembly
 * that references them at compile time. If a value changes, those callers must be rebuilt to see
 * the new string.
 */
namespace TORDETOR
{
    /// <summary>
    /// Contains various string constants
    /// </summary>
    public static class Constants
    {
        #region Database Table Column Name & Parameter Strings

        /// <summary>
        /// Some names differ from the values they hold. For example, MsgID holds "MessageId" and
        /// STORE_ENTRY_ID holds "StoreEntryId", so search by the string value when matching a
        /// column.
        /// </summary>
        public const string MsgID = "MessageId";
        public const string Sender = "Sender";
        public const string Subject = "Subject";
        public const string Moniker = "Moniker";
        public const string FolderName = "FolderName";
        public const string WorkspaceName = "WorkspaceName";
        public const string Client = "Client";
        public const string Matter = "Matter";
        public const string Database = "Database";
        public const string LocationId = "LocationId";
        public const string REQUEST_ID = "REQUEST_ID";
        public const string STORE_ENTRY_ID = "StoreEntryId";
        public const string FOLDER_ENTRY_ID = "FolderEntryId";
        public const string MESSAGE_ENTRY_ID = "MessageEntryId";
        public const string WORK_SERVER_NAME = "WorkServerName";
        public const string WORK_DATABASE_NAME = "WorkDatabaseName";
        public const string WORK_FOLDER_ID = "WorkFolderId";
        public const string WORK_FOLDER_ID_FULL = "WorkFolderIdFull";
        public const string WORK_FOLDER_NAME = "WorkFolderName";
        public const string WORK_FOLDER_PATH = "WorkFolderPath";
        public const string FILING_DATE = "FilingDate";
        public const string RETRY_COUNT = "RetryCount";
        public const string FILING_OPTIONS = "FilingOptions";
        public const string FILING_LOCATION = "FilingLocation";
        public const string FILING_FOLDER = "FilingFolder";
        public const string FILING_STATUS = "FilingStatus";
        public const string FILING_STATUS_CODE = "FilingStatusCode";
        public const string DELETE_AFTER_FILING = "DeleteAfterFiling";
        public const string DOCUMENT_ID = "DocumentId";
        public const string LAST_RETRY_TIME = "LastRetryTime";
        
        public const string REQUEST_STATUS = "RequestStatus";
        public const string TASK_STATUS = "TaskStatus";
        public const string FOLDERINFO_SID = "FolderInfo_SID";
        public const string MaxRows = "MaxRows";
        public const string Frequency = "Frequency";

        /// <summary>
        /// Password length bounds of 6 and 32 are ints, unlike the string keys around them. This
        /// class does not check any value against them.
        /// </summary>
        public const int MIN_PASSWORD_LENGTH = 6;
        public const int MAX_PASSWORD_LENGTH = 32;
        #endregion
    }
}
