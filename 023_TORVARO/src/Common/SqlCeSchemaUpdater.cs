using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

namespace TORVARO.Common
{
    /// <summary>
    /// Brings a SQL CE database to the current schema: every missing table is created and every
    /// missing column added, so the layout matches the SQLite databases that replace them. Rows
    /// are left as they are. Each step is checked against INFORMATION_SCHEMA first, so running it
    /// again changes nothing.
    /// </summary>
    public static class SqlCeSchemaUpdater
    {
        private const string LookupColumns = "(SID int constraint {0} primary key IDENTITY(1,1) NOT NULL, DBName nvarchar(32) NOT NULL, Alias nvarchar(256) NOT NULL, Description nvarchar(256) NOT NULL)";
        private const string ChildLookupColumns = "(SID int constraint {0} primary key IDENTITY(1,1) NOT NULL, DBName nvarchar(32) NOT NULL, Alias nvarchar(256) NOT NULL, ParentSID int NULL, Description nvarchar(256) NOT NULL)";

        private static readonly string[][] SuggestionTables =
        {
            new[] { "FILING_REQUEST", "CREATE TABLE FILING_REQUEST(SID int constraint PK_Filing_Request primary key IDENTITY(1,1) NOT NULL, FolderEntryID nvarchar(1024) NOT NULL, StoreEntryID nvarchar(1024) NOT NULL, ServerName nvarchar(256), FilingOptions int NULL, RetryCount int NULL, TaskStatus int NULL, RequestTime datetime NOT NULL, FolderInfo_SID int NULL, SentItem int NULL)" },
            new[] { "FILING_LOCATIONS", "CREATE TABLE FILING_LOCATIONS(SID int constraint PK_Filing_Locations primary key IDENTITY(1,1) NOT NULL, DBName nvarchar(256), Moniker nvarchar(1024), constraint UQ_FILING_LOCATION unique(Moniker, DBName))" },
            new[] { "FILING_EMAILS", "CREATE TABLE FILING_EMAILS(SID int constraint PK_Filing_Emails primary key IDENTITY(1,1) NOT NULL, RequestID int NOT NULL, EMail nvarchar(1024) NOT NULL, SearchKey nvarchar(1024) NULL, Description nvarchar(256) NULL, constraint FK_EMAILS_REQUEST foreign key(RequestID) references FILING_REQUEST(SID) on delete cascade, constraint UQ_FILING_EMAILS unique(RequestID, EMail))" },
            new[] { "FILING_TASKS", "CREATE TABLE FILING_TASKS(SID int constraint PK_Filing_Tasks primary key IDENTITY(1,1) NOT NULL, RequestID int NOT NULL, EMailID int NOT NULL, LocationID int NOT NULL, RetryCount int NULL, TaskStatus int NULL, constraint FK_TASKS_REQUEST foreign key(RequestID) references FILING_REQUEST(SID) on delete cascade, constraint FK_TASKS_LOCATIONS foreign key(LocationID) references FILING_LOCATIONS(SID) on delete cascade, constraint UQ_FILING_TASKS unique(RequestID, EMailID, LocationID))" },
            new[] { "SENT_ITEMS", "CREATE TABLE SENT_ITEMS(SID int constraint PK_Sent_Items primary key IDENTITY(1,1) NOT NULL, RequestID int NOT NULL, LocationID int NOT NULL, Subject nvarchar(256), CreateTime datetime, FromAddress nvarchar(320), RetryCount int NULL, TaskStatus int NULL, constraint FK_SENT_REQUEST foreign key(RequestID) references FILING_REQUEST(SID) on delete cascade)" },
            new[] { "FOLDER_INFO", "CREATE TABLE FOLDER_INFO(SID int constraint PK_Folder_Info primary key IDENTITY(1,1) NOT NULL, OutlookFolderID nvarchar(1024), StoreID nvarchar(1024), WorkFolderID nvarchar(1024), Copy int NULL, RequestTime datetime NOT NULL, RetryCount int NULL, TaskStatus int NULL)" },
            new[] { "CUSTOM_DATA", "CREATE TABLE CUSTOM_DATA(SID int constraint PK_Custom_Data primary key IDENTITY(1,1) NOT NULL, DBName nvarchar(32) NOT NULL, FieldNumber int NOT NULL, Alias nvarchar(256) NOT NULL, CustomDescription nvarchar(265) NOT NULL)" },
            new[] { "CUSTOM_DATA1", "CREATE TABLE CUSTOM_DATA1" + string.Format(LookupColumns, "PK_Custom_Data1") },
            new[] { "CUSTOM_DATA2", "CREATE TABLE CUSTOM_DATA2" + string.Format(ChildLookupColumns, "PK_Custom_Data2") },
            new[] { "CUSTOM_DATA3", "CREATE TABLE CUSTOM_DATA3" + string.Format(LookupColumns, "PK_Custom_Data3") },
            new[] { "CUSTOM_DATA4", "CREATE TABLE CUSTOM_DATA4" + string.Format(LookupColumns, "PK_Custom_Data4") },
            new[] { "CUSTOM_DATA5", "CREATE TABLE CUSTOM_DATA5" + string.Format(LookupColumns, "PK_Custom_Data5") },
            new[] { "CUSTOM_DATA6", "CREATE TABLE CUSTOM_DATA6" + string.Format(LookupColumns, "PK_Custom_Data6") },
            new[] { "CUSTOM_DATA7", "CREATE TABLE CUSTOM_DATA7" + string.Format(LookupColumns, "PK_Custom_Data7") },
            new[] { "CUSTOM_DATA8", "CREATE TABLE CUSTOM_DATA8" + string.Format(LookupColumns, "PK_Custom_Data8") },
            new[] { "CUSTOM_DATA9", "CREATE TABLE CUSTOM_DATA9" + string.Format(LookupColumns, "PK_Custom_Data9") },
            new[] { "CUSTOM_DATA10", "CREATE TABLE CUSTOM_DATA10" + string.Format(LookupColumns, "PK_Custom_Data10") },
            new[] { "CUSTOM_DATA11", "CREATE TABLE CUSTOM_DATA11" + string.Format(LookupColumns, "PK_Custom_Data11") },
            new[] { "CUSTOM_DATA12", "CREATE TABLE CUSTOM_DATA12" + string.Format(LookupColumns, "PK_Custom_Data12") },
            new[] { "CUSTOM_DATA29", "CREATE TABLE CUSTOM_DATA29" + string.Format(LookupColumns, "PK_Custom_Data29") },
            new[] { "CUSTOM_DATA30", "CREATE TABLE CUSTOM_DATA30" + string.Format(ChildLookupColumns, "PK_Custom_Data30") },
            new[] { "SUBCLASS_DATA", "CREATE TABLE SUBCLASS_DATA" + string.Format(LookupColumns, "PK_Subclass_Data") },
            new[] { "OWNER_DATA", "CREATE TABLE OWNER_DATA(SID int constraint PK_Owner_Data primary key IDENTITY(1,1) NOT NULL, DBName nvarchar(32) NOT NULL, Alias nvarchar(256) NOT NULL, Description nvarchar(256))" },
            new[] { "WORKSPACE", "CREATE TABLE WORKSPACE(SID int constraint PK_Workspace primary key IDENTITY(1,1) NOT NULL, DBName nvarchar(32) NOT NULL, Moniker nvarchar(256) NOT NULL, " +
                "CDATA1 int NULL, CDATA2 int NULL, CDATA3 int NULL, CDATA4 int NULL, CDATA5 int NULL, CDATA6 int NULL, CDATA7 int NULL, CDATA8 int NULL, CDATA9 int NULL, CDATA10 int NULL, CDATA11 int NULL, CDATA12 int NULL, " +
                "CDATA13 nvarchar(256) NULL, CDATA14 nvarchar(256) NULL, CDATA15 nvarchar(256) NULL, CDATA16 nvarchar(256) NULL, CLONG17 bigint NULL, CLONG18 bigint NULL, CLONG19 bigint NULL, CLONG20 bigint NULL, " +
                "CDATE21 datetime NULL, CDATE22 datetime NULL, CDATE23 datetime NULL, CDATE24 datetime NULL, CBOOL25 tinyint NULL, CBOOL26 tinyint NULL, CBOOL27 tinyint NULL, CBOOL28 tinyint NULL, " +
                "CDATA29 int NULL, CDATA30 int NULL, SUBCLASS int NULL)" },
            new[] { "TRACKER_CUSTOMER_IDS", "CREATE TABLE TRACKER_CUSTOMER_IDS(SID int constraint PK_Tracker_Customer_Ids primary key IDENTITY(1,1) NOT NULL, ServerName nvarchar(256) NOT NULL, CustomerId nvarchar(256) NOT NULL, constraint UQ_CUSTOMER unique(ServerName))" },
            new[] { "TRACKER_CONTEXTS", "CREATE TABLE TRACKER_CONTEXTS(SID int constraint PK_Tracker_Contexts primary key IDENTITY(1,1) NOT NULL, RequestId int NOT NULL, LocationId int NOT NULL, CustomerId int NOT NULL, LibraryId nvarchar(128) NOT NULL, MatterWorkId nvarchar(256) NOT NULL, TrackerId nvarchar(24) NOT NULL, ContextType int NOT NULL, ParentType int NOT NULL, PreviousTaskId nvarchar(24) NULL, NextTaskId nvarchar(24) NULL, ParentTaskId nvarchar(24) NULL, CreateAt nvarchar(24) NULL, Level int NULL, Options int NOT NULL, " +
                "constraint FK_CONTEXTS_REQUEST foreign key(RequestId) references FILING_REQUEST(SID) on delete cascade, constraint FK_CONTEXTS_LOCATIONS foreign key(LocationId) references FILING_LOCATIONS(SID) on delete cascade, constraint FK_CUSTOMER_ID foreign key(CustomerId) references TRACKER_CUSTOMER_IDS(SID))" },
            new[] { "TRACKER_JOBS", "CREATE TABLE TRACKER_JOBS(SID int constraint PK_Tracker_Jobs primary key IDENTITY(1,1) NOT NULL, FilingTaskId int NOT NULL, TrackerContextId int NOT NULL, Umid nvarchar(32) NOT NULL, DocumentId nvarchar(256) NULL, RetryCount int NULL, Status int NULL, constraint FK_FILING_TASK_ID foreign key(FilingTaskId) references FILING_TASKS(SID) on delete cascade)" },
            new[] { "FILING_PROFILE", "CREATE TABLE FILING_PROFILE(SID int constraint PK_Filing_Profile primary key IDENTITY(1,1) NOT NULL, REQUEST_ID int NOT NULL, FIELD_ID int NOT NULL, VALUE nvarchar(2048) NOT NULL, constraint FK_REQUEST foreign key(REQUEST_ID) references FILING_REQUEST(SID) on delete cascade)" },
        };

        /// <summary>Columns later added to the tables that the first schema created.</summary>
        private static readonly string[][] SuggestionColumns =
        {
            new[] { "LOCATIONS", "WorkspaceID", "nvarchar(256) NOT NULL DEFAULT ('')" },
            new[] { "LOCATIONS", "CLIENT_SID", "int NULL" },
            new[] { "LOCATIONS", "MATTER_SID", "int NULL" },
            new[] { "LOCATIONS", "WORKSPACE_SID", "int NULL" },
            new[] { "LOCATIONS", "OWNER_SID", "int NULL" },
            new[] { "LOCATIONS", "DefaultSecurity", "nvarchar(1) NULL" },
        };

        private static readonly string[][] WCSTables =
        {
            new[] { "FILING_REQUESTS", "CREATE TABLE FILING_REQUESTS(REQUEST_ID int constraint PK_Filing_Requests primary key IDENTITY(1,1) NOT NULL, StoreEntryId nvarchar(1024) NOT NULL, FolderEntryId nvarchar(1024) NOT NULL, MessageEntryId nvarchar(1024) NOT NULL, WorkServerName nvarchar(256) NOT NULL, WorkDatabaseName nvarchar(256) NOT NULL, WorkFolderId nvarchar(256) NOT NULL, DocumentId nvarchar(256) NOT NULL, FilingOptions nvarchar(1024) NULL, FilingDate nvarchar(128) NOT NULL, FilingLocation nvarchar(1024) NOT NULL, FilingFolder nvarchar(1024) NOT NULL, FilingStatus nvarchar(256) NOT NULL, FilingStatusCode int NOT NULL, DeleteAfterFiling int, RetryCount int NOT NULL, LastRetryTime datetime NOT NULL, RequestStatus int NOT NULL)" },
            new[] { "MAILBOXSYNC_BACKLOG", "CREATE TABLE MAILBOXSYNC_BACKLOG(SID int constraint PK_Mailboxsync_Backlog primary key IDENTITY(1,1) NOT NULL, WorkServerName nvarchar(256) NOT NULL, WorkDatabaseName nvarchar(256) NOT NULL, WorkFolderId nvarchar(256) NULL, DocumentId nvarchar(256) NOT NULL, CreateDate datetime NOT NULL, MessageId nvarchar(1024) NULL, Subject nvarchar(1024) NULL, SentDate datetime NOT NULL, ReceivedDate datetime NOT NULL, Sender nvarchar(256) NOT NULL, EmailTo nvarchar(1024) NOT NULL, EmailCc nvarchar(1024) NULL, HasAttachments bit NOT NULL, FilingLocation nvarchar(1024) NULL, RetryCount int NOT NULL DEFAULT 0, EntryTime datetime NOT NULL, LastRetryTime datetime NOT NULL)" },
            new[] { "MAILBOXSYNC_CATCHUP", "CREATE TABLE MAILBOXSYNC_CATCHUP(SID int constraint PK_Mailboxsync_Catchup primary key IDENTITY(1,1) NOT NULL, WorkServerName nvarchar(256) NOT NULL, WorkDatabaseName nvarchar(256) NOT NULL, CreateDateFrom datetime NOT NULL, CreateDateTo datetime NOT NULL)" },
        };

        public static void UpdateSchema(SqlCeConnection connection)
        {
            Update(connection, SuggestionTables, SuggestionColumns);
        }

        public static void UpdateWCSSchema(SqlCeConnection connection)
        {
            Update(connection, WCSTables, new string[0][]);
        }

        private static void Update(SqlCeConnection connection, string[][] tables, string[][] columns)
        {
            if (connection.State == ConnectionState.Closed)
                connection.Open();

            foreach (var table in tables)
            {
                if (Count(connection, "SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @table", table[0], null) == 0)
                    Execute(connection, table[1]);
            }
            foreach (var column in columns)
            {
                if (Count(connection, "SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @table AND COLUMN_NAME = @column", column[0], column[1]) == 0)
                    Execute(connection, "ALTER TABLE " + column[0] + " ADD " + column[1] + " " + column[2]);
            }
        }

        private static int Count(SqlCeConnection connection, string query, string table, string column)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = query;
                command.Parameters.AddWithValue("@table", table);
                if (column != null)
                    command.Parameters.AddWithValue("@column", column);
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        private static void Execute(SqlCeConnection connection, string statement)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = statement;
                DbAccessLog.Write(LOG_LEVEL.INFO, statement);
                command.ExecuteNonQuery();
            }
        }
    }
}
