/*
 * Creates the tables of two separate SQLite databases and stamps each with a schema version.
 * CreateSuggestionDbTables and CreateWCSDbTables each collect CREATE TABLE IF NOT EXISTS
 * statements into one array and run it on the caller's connection. Only when that succeeds do they
 * call CreateDatabaseVersionTable, which adds DATABASE_VERSION and inserts a row with the given
 * version. A null connection returns false without running any SQL. The upgrade entry points pass
 * the suggestion database to SchemaUpdateManager and report the other database as current.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

namespace TORDETOR
{
    public static class SchemaManager
    {
        /// <summary>
        /// Builds the suggestion schema and records version 2.9, the version SchemaUpdateManager's
        /// newest step produces, so a fresh database needs no upgrade. The fresh tables already
        /// have FILING_EMAILS.Description and DATABASE_VERSION.GUID, the columns the 2.8 and 2.9
        /// steps add to older databases.
        /// </summary>
        public static bool CreateSuggestionDbTables(SQLiteConnection conn)
        {
            bool result = false;
            if (conn != null)
            {
                // SID INTEGER PRIMARY KEY aliases the rowid, so SQLite assigns it when an insert
                // omits it; this holds for every SID table below. Collate nocase makes uniqueness
                // ignore ASCII case, so "A@host" conflicts with an existing "a@host".
                string sACTOR = "CREATE TABLE IF NOT EXISTS ACTORS(SID INTEGER PRIMARY KEY NOT NULL, " +
                            "Address nvarchar(320) collate nocase, constraint UQ_Address unique(Address));";

                // Each Conversation value may appear once; Subject takes no part in uniqueness.
                string sCONVERSATION = "CREATE TABLE IF NOT EXISTS CONVERSATIONS(SID INTEGER PRIMARY KEY NOT NULL, " +
                                        "Conversation nvarchar(64), Subject nvarchar(256), " +
                                        "constraint UQ_Conversation unique(Conversation));";

                // Moniker and Luggage are each unique, Luggage case-insensitively. The four *_SID
                // columns point at CUSTOM_DATA, WORKSPACE and OWNER_DATA, which come later in the
                // array. SQLite does not require a parent table to exist when a child table is
                // created, so this order is accepted. WorkspaceID defaults to an empty string, so
                // inserts may omit it despite NOT NULL.
                string sLOCATION = "CREATE TABLE IF NOT EXISTS LOCATIONS(SID INTEGER PRIMARY KEY NOT NULL, FolderName nvarchar(256), " +
                                     "FolderPath nvarchar(3072), Luggage nvarchar(1024) collate nocase not null,  " +
                                     "Client nvarchar(256), Matter nvarchar(256), " +
                                     "Moniker nvarchar(1024) not null, FolderId int not null, DBName nvarchar(32) not null, " +
                                     "WSName nvarchar(256), Accessed int, FiledTime datetime, WorkspaceID NVARCHAR(256) NOT NULL DEFAULT(''), " +
                                     "CLIENT_SID INTEGER NULL, " +
                                     "MATTER_SID INTEGER NULL, " +
                                     "WORKSPACE_SID INTEGER NULL, " +
                                     "OWNER_SID INTEGER NULL, " +
                                     "DefaultSecurity NVARCHAR(1) NULL, " +
                                     "constraint UQ_MONIKER unique (Moniker), constraint UQ_LUGGAGE unique (Luggage), " +
                                     "CONSTRAINT FK_CLIENT_ID foreign key(CLIENT_SID) references CUSTOM_DATA(SID), " +
                                     "CONSTRAINT FK_MATTER_ID foreign key(MATTER_SID) references CUSTOM_DATA(SID), " +
                                     "CONSTRAINT FK_WORKSPACE_ID foreign key(WORKSPACE_SID) references WORKSPACE(SID), " +
                                     "CONSTRAINT FK_OWNER_ID foreign key(OWNER_SID) references OWNER_DATA(SID));";

                // Many-to-many link between actors and locations. It declares cascading deletes
                // from both parents, and the unique pair keeps one link from being stored twice.
                string sACTORLOCATION = "CREATE TABLE IF NOT EXISTS ACTORS_LOCATIONS(SID INTEGER PRIMARY KEY NOT NULL, ActorId int not null, " +
                                         "LocationId int not null, foreign key(ActorId) " +
                                         "references ACTORS(SID) on delete cascade, foreign key (LocationId) " +
                                         "references LOCATIONS(SID) on delete cascade, constraint UQ_ACTOR_LOCATION unique (ActorId, LocationId));";

                // Same link pattern as ACTORS_LOCATIONS, joining conversations to locations.
                string sCONVERSATIONLOCATION = "CREATE TABLE IF NOT EXISTS CONVERSATIONS_LOCATIONS(SID INTEGER PRIMARY KEY NOT NULL, ConversationId int not null,  " +
                                              "LocationId int not null, foreign key(ConversationId) references CONVERSATIONS(SID) on delete cascade, " +
                                              "foreign key (LocationId) references LOCATIONS(SID) on delete cascade,  " +
                                              "constraint UQ_CONVERSATION_LOCATION unique (ConversationId, LocationId));";

                // The pair (FolderEntryID, DatabaseName) is unique, so one folder entry may appear
                // once under each database name.
                string sLINKFOLDERS = "CREATE TABLE IF NOT EXISTS LINK_FOLDERS(SID INTEGER PRIMARY KEY NOT NULL, FolderEntryID nvarchar(1024), StoreEntryID nvarchar(1024), " +
                                        "FolderName nvarchar(256), DatabaseName nvarchar(128), FolderID nvarchar(1024), ServerSid bigint,  " +
                                        "constraint UQ_LF unique(FolderEntryID, DatabaseName));";

                // One row per filing request; FILING_EMAILS, FILING_TASKS, TRACKER_CONTEXTS and
                // FILING_PROFILE all declare keys to its SID. Only the two entry IDs and
                // RequestTime are required.
                string sFILINGREQUEST = "CREATE TABLE IF NOT EXISTS FILING_REQUEST(SID INTEGER PRIMARY KEY NOT NULL, FolderEntryID nvarchar(1024) NOT NULL, " +
                                            "StoreEntryID nvarchar(1024) NOT NULL, " +
                                            "ServerName nvarchar(256),  " +
                                            "FilingOptions int NULL, " +
                                            "RetryCount int NULL, " +
                                            "TaskStatus int NULL, " +
                                            "RequestTime datetime NOT NULL, " +
                                            "FolderInfo_SID int NULL, " +
                                            "SentItem int NULL);";

                // Filing targets are deduplicated by (Moniker, DBName); FILING_TASKS and
                // TRACKER_CONTEXTS refer to them by SID.
                string sFILINGLOCATION = "CREATE TABLE IF NOT EXISTS FILING_LOCATIONS(SID INTEGER PRIMARY KEY NOT NULL, DBName nvarchar(256), Moniker nvarchar(1024), " +
                                            "constraint UQ_FILING_LOCATION unique(Moniker, DBName));";

                // Emails of a request, declared to cascade on the request's deletion; an address
                // may be stored once per request. Description here is the column the 2.8 upgrade
                // adds to older databases.
                string sFILINGEMAIL = "CREATE TABLE IF NOT EXISTS FILING_EMAILS(SID INTEGER PRIMARY KEY NOT NULL, RequestID int NOT NULL, EMail nvarchar(1024) NOT NULL, " +
                                        "SearchKey nvarchar(1024) NULL, Description nvarchar(256) NULL, " +
                                        "constraint FK_EMAILS_REQUEST foreign key(RequestID) references FILING_REQUEST(SID) ON DELETE CASCADE ON UPDATE NO ACTION, " +
                                        "constraint UQ_FILING_EMAILS unique(RequestID, EMail));";

                // One task per (request, email, location) triple. RequestID and LocationID declare
                // cascading deletes, while EMailID is a plain integer with no declared key.
                string sFILINGTASKS = "CREATE TABLE IF NOT EXISTS FILING_TASKS(SID INTEGER PRIMARY KEY NOT NULL, RequestID int NOT NULL, EMailID int NOT NULL, " +
                                        "LocationID int NOT NULL, RetryCount int NULL, TaskStatus int NULL,  " +
                                        "constraint FK_TASKS_REQUEST foreign key(RequestID) references FILING_REQUEST(SID) ON DELETE CASCADE ON UPDATE NO ACTION,  " +
                                        "constraint FK_TASKS_LOCATIONS foreign key(LocationID) references FILING_LOCATIONS(SID) ON DELETE CASCADE ON UPDATE NO ACTION,  " +
                                        "constraint UQ_FILING_TASKS unique(RequestID, EMailID, LocationID));";

                // Declares no foreign keys, and no statement here declares a key to it, though
                // FILING_REQUEST has a FolderInfo_SID column.
                string sFOLDERINFO = "CREATE TABLE IF NOT EXISTS FOLDER_INFO(SID INTEGER PRIMARY KEY NOT NULL, OutlookFolderID nvarchar(1024), " +
                                        "StoreID nvarchar(1024), WorkFolderID nvarchar(1024), Copy int NULL, " +
                                        "RequestTime datetime NOT NULL, RetryCount int NULL, TaskStatus int NULL);";

               // Target of LOCATIONS.CLIENT_SID and MATTER_SID. Unlike the numbered tables, it has
               // a FieldNumber column, so one table can hold rows for more than one field number.
               string customData = "CREATE TABLE IF NOT EXISTS CUSTOM_DATA(SID INTEGER PRIMARY KEY NOT NULL, DBName NVARCHAR(32) NOT NULL, FieldNumber INTEGER NOT NULL, " +
                                        "Alias NVARCHAR(256) NOT NULL, CustomDescription NVARCHAR(265) NOT NULL);";

                // CUSTOM_DATA1 to CUSTOM_DATA12, 29 and 30 each back the CDATA column of WORKSPACE
                // with the same number.
                string CUSTOM_DATA1 = "CREATE TABLE IF NOT EXISTS CUSTOM_DATA1(SID INTEGER PRIMARY KEY NOT NULL, DBName NVARCHAR(32) NOT NULL, " +
                                        "Alias NVARCHAR(256) NOT NULL, Description NVARCHAR(256) NOT NULL);";

                // CUSTOM_DATA2 and CUSTOM_DATA30 are the only numbered tables with a ParentSID
                // column, and it declares no key.
                string CUSTOM_DATA2 = "CREATE TABLE IF NOT EXISTS CUSTOM_DATA2(SID INTEGER PRIMARY KEY NOT NULL, DBName NVARCHAR(32) NOT NULL, " +
                                        "Alias NVARCHAR(256) NOT NULL, ParentSID INTEGER, Description NVARCHAR(256) NOT NULL);";

                string CUSTOM_DATA3 = "CREATE TABLE IF NOT EXISTS CUSTOM_DATA3(SID INTEGER PRIMARY KEY NOT NULL, DBName NVARCHAR(32) NOT NULL, " +
                                        "Alias NVARCHAR(256) NOT NULL, Description NVARCHAR(256) NOT NULL);";

                string CUSTOM_DATA4 = "CREATE TABLE IF NOT EXISTS CUSTOM_DATA4(SID INTEGER PRIMARY KEY NOT NULL, DBName NVARCHAR(32) NOT NULL, " +
                                        "Alias NVARCHAR(256) NOT NULL, Description NVARCHAR(256) NOT NULL);";

                string CUSTOM_DATA5 = "CREATE TABLE IF NOT EXISTS CUSTOM_DATA5(SID INTEGER PRIMARY KEY NOT NULL, DBName NVARCHAR(32) NOT NULL, " +
                                        "Alias NVARCHAR(256) NOT NULL, Description NVARCHAR(256) NOT NULL);";
                string CUSTOM_DATA6 = "CREATE TABLE IF NOT EXISTS CUSTOM_DATA6(SID INTEGER PRIMARY KEY NOT NULL, DBName NVARCHAR(32) NOT NULL, " +
                                        "Alias NVARCHAR(256) NOT NULL, Description NVARCHAR(256) NOT NULL);";
                string CUSTOM_DATA7 = "CREATE TABLE IF NOT EXISTS CUSTOM_DATA7(SID INTEGER PRIMARY KEY NOT NULL, DBName NVARCHAR(32) NOT NULL, " +
                                        "Alias NVARCHAR(256) NOT NULL, Description NVARCHAR(256) NOT NULL);";
                string CUSTOM_DATA8 = "CREATE TABLE IF NOT EXISTS CUSTOM_DATA8(SID INTEGER PRIMARY KEY NOT NULL, DBName NVARCHAR(32) NOT NULL, " +
                                        "Alias NVARCHAR(256) NOT NULL, Description NVARCHAR(256) NOT NULL);";
                string CUSTOM_DATA9 = "CREATE TABLE IF NOT EXISTS CUSTOM_DATA9(SID INTEGER PRIMARY KEY NOT NULL, DBName NVARCHAR(32) NOT NULL, " +
                                        "Alias NVARCHAR(256) NOT NULL, Description NVARCHAR(256) NOT NULL);";
                string CUSTOM_DATA10 = "CREATE TABLE IF NOT EXISTS CUSTOM_DATA10(SID INTEGER PRIMARY KEY NOT NULL, DBName NVARCHAR(32) NOT NULL, " +
                                        "Alias NVARCHAR(256) NOT NULL, Description NVARCHAR(256) NOT NULL);";
                string CUSTOM_DATA11 = "CREATE TABLE IF NOT EXISTS CUSTOM_DATA11(SID INTEGER PRIMARY KEY NOT NULL, DBName NVARCHAR(32) NOT NULL, " +
                                        "Alias NVARCHAR(256) NOT NULL, Description NVARCHAR(256) NOT NULL);";
                string CUSTOM_DATA12 = "CREATE TABLE IF NOT EXISTS CUSTOM_DATA12(SID INTEGER PRIMARY KEY NOT NULL, DBName NVARCHAR(32) NOT NULL, " +
                                        "Alias NVARCHAR(256) NOT NULL, Description NVARCHAR(256) NOT NULL);";
                // No tables exist for numbers 13 to 28, because the WORKSPACE columns with those
                // numbers hold their values directly.
                string CUSTOM_DATA29 = "CREATE TABLE IF NOT EXISTS CUSTOM_DATA29(SID INTEGER PRIMARY KEY NOT NULL, DBName NVARCHAR(32) NOT NULL, " +
                                        "Alias NVARCHAR(256) NOT NULL, Description NVARCHAR(256) NOT NULL);";
                string CUSTOM_DATA30 = "CREATE TABLE IF NOT EXISTS CUSTOM_DATA30(SID INTEGER PRIMARY KEY NOT NULL, DBName NVARCHAR(32) NOT NULL, " +
                                        "Alias NVARCHAR(256) NOT NULL, ParentSID INTEGER, Description NVARCHAR(256) NOT NULL);";


                // Same shape as the numbered tables; WORKSPACE.SUBCLASS is a plain integer with no
                // declared key to this table.
                string SUBCLASS = "CREATE TABLE IF NOT EXISTS SUBCLASS_DATA(SID INTEGER PRIMARY KEY NOT NULL, DBName NVARCHAR(32) NOT NULL, " +
                                        "Alias NVARCHAR(256) NOT NULL, Description NVARCHAR(256) NOT NULL);";

                // Target of LOCATIONS.OWNER_SID; unlike the custom tables, its Description may be
                // null.
                string sOWNER = "CREATE TABLE IF NOT EXISTS OWNER_DATA(SID INTEGER PRIMARY KEY NOT NULL, DBName NVARCHAR(32) NOT NULL, " +
                                    "Alias NVARCHAR(256) NOT NULL, Description NVARCHAR(256) );";


                // Custom columns by number: 1 to 12, 29 and 30 are integer keys into the numbered
                // CUSTOM_DATA tables; 13 to 16 are text, 17 to 20 bigint, 21 to 24 datetime and 25
                // to 28 tinyint. The verbatim string spans lines, and SQLite reads the line breaks
                // as whitespace.
                string sWORKSPACE = @"CREATE TABLE IF NOT EXISTS WORKSPACE(
                        SID INTEGER PRIMARY KEY NOT NULL,
                        DBName NVARCHAR(32) NOT NULL,
                        Moniker NVARCHAR(256) NOT NULL,
                        CDATA1 integer NULL,
                        CDATA2 integer NULL,
                        CDATA3 integer NULL,
                        CDATA4 integer NULL,
                        CDATA5 integer NULL,
                        CDATA6 integer NULL,
                        CDATA7 integer NULL,
                        CDATA8 integer NULL,
                        CDATA9 integer NULL,
                        CDATA10 integer NULL,
                        CDATA11 integer NULL,
                        CDATA12 integer NULL,
                        CDATA13 NVARCHAR(256) NULL,
                        CDATA14 NVARCHAR(256) NULL,
                        CDATA15 NVARCHAR(256) NULL,
                        CDATA16 NVARCHAR(256) NULL,
                        CLONG17 bigint NULL,
                        CLONG18 bigint NULL,
                        CLONG19 bigint NULL,
                        CLONG20 bigint NULL,
                        CDATE21 datetime NULL,
                        CDATE22 datetime NULL,
                        CDATE23 datetime NULL,
                        CDATE24 datetime NULL,
                        CBOOL25 tinyint NULL,
                        CBOOL26 tinyint NULL,
                        CBOOL27 tinyint NULL,
                        CBOOL28 tinyint NULL,
                        CDATA29 integer NULL,
                        CDATA30 integer NULL,
                        SUBCLASS integer NULL,
                        CONSTRAINT FK_CDATA1 foreign key(CDATA1) references CUSTOM_DATA1(SID),
                        CONSTRAINT FK_CDATA2 foreign key(CDATA2) references CUSTOM_DATA2(SID),
                        CONSTRAINT FK_CDATA3 foreign key(CDATA3) references CUSTOM_DATA3(SID),
                        CONSTRAINT FK_CDATA4 foreign key(CDATA4) references CUSTOM_DATA4(SID),
                        CONSTRAINT FK_CDATA5 foreign key(CDATA5) references CUSTOM_DATA5(SID),
                        CONSTRAINT FK_CDATA6 foreign key(CDATA6) references CUSTOM_DATA6(SID),
                        CONSTRAINT FK_CDATA7 foreign key(CDATA7) references CUSTOM_DATA7(SID),
                        CONSTRAINT FK_CDATA8 foreign key(CDATA8) references CUSTOM_DATA8(SID),
                        CONSTRAINT FK_CDATA9 foreign key(CDATA9) references CUSTOM_DATA9(SID),
                        CONSTRAINT FK_CDATA10 foreign key(CDATA10) references CUSTOM_DATA10(SID),
                        CONSTRAINT FK_CDATA11 foreign key(CDATA11) references CUSTOM_DATA11(SID),
                        CONSTRAINT FK_CDATA12 foreign key(CDATA12) references CUSTOM_DATA12(SID),
                        CONSTRAINT FK_CDATA29 foreign key(CDATA29) references CUSTOM_DATA29(SID),
                        CONSTRAINT FK_CDATA30 foreign key(CDATA30) references CUSTOM_DATA30(SID)
                    );";

                // ServerName is unique, so each server maps to one CustomerId string.
                // TRACKER_CONTEXTS.CustomerId refers to this table's SID, not to that string.
                const string TRACKER_CUSTOMER_IDS = @"CREATE TABLE IF NOT EXISTS TRACKER_CUSTOMER_IDS (
                            SID INTEGER PRIMARY KEY NOT NULL,
                            ServerName NVARCHAR(256) NOT NULL,
                            CustomerId NVARCHAR(256) NOT NULL,
                            CONSTRAINT UQ_CUSTOMER UNIQUE (ServerName));";

                // Ties a filing request and location to a tracker customer. The request and
                // location keys cascade on delete, while the customer key declares no ON DELETE
                // action.
                const string TRACKER_CONTEXTS = @"CREATE TABLE IF NOT EXISTS TRACKER_CONTEXTS (
                            SID INTEGER PRIMARY KEY NOT NULL,
                            RequestId INTEGER NOT NULL,
                            LocationId INTEGER NOT NULL,
                            CustomerId INTEGER NOT NULL, 
                            LibraryId NVARCHAR(128) NOT NULL,
                            MatterWorkId NVARCHAR(256) NOT NULL,
                            TrackerId NVARCHAR(24) NOT NULL,
                            ContextType INTEGER NOT NULL,
                            ParentType INTEGER NOT NULL,
                            PreviousTaskId NVARCHAR(24) NULL,
                            NextTaskId NVARCHAR(24) NULL,
                            ParentTaskId NVARCHAR(24) NULL,
                            CreateAt NVARCHAR(24) NULL,
                            Level INTEGER NULL,
                            Options INTEGER NOT NULL,
                            CONSTRAINT FK_TASKS_REQUEST foreign key(RequestId) references FILING_REQUEST(SID) ON DELETE CASCADE ON UPDATE NO ACTION,
                            CONSTRAINT FK_TASKS_LOCATIONS FOREIGN KEY ([LocationId]) references FILING_LOCATIONS(SID) ON DELETE CASCADE ON UPDATE NO ACTION,                    
                            CONSTRAINT FK_CUSTOMER_ID FOREIGN KEY ([CustomerId]) references TRACKER_CUSTOMER_IDS(SID));";

                // Each job declares a cascading key to one filing task; TrackerContextId is a
                // plain integer with no declared key.
                const string TRACKER_JOBS = @"CREATE TABLE IF NOT EXISTS TRACKER_JOBS (
                            SID INTEGER PRIMARY KEY NOT NULL,
                            FilingTaskId INTEGER NOT NULL,
                            TrackerContextId INTEGER NOT NULL,
                            Umid NVARCHAR(32) NOT NULL,
                            DocumentId NVARCHAR(256) NULL,
                            RetryCount INTEGER NULL,
                            Status INTEGER NULL,
                            CONSTRAINT FK_FILING_TASK_ID FOREIGN KEY(FilingTaskId) references FILING_TASKS(SID) ON DELETE CASCADE ON UPDATE NO ACTION);";

                // Per-request field values. The key to FILING_REQUEST declares no ON DELETE
                // action, unlike the cascading keys of FILING_EMAILS and FILING_TASKS.
                const string FILING_PROFILE = @"CREATE TABLE IF NOT EXISTS FILING_PROFILE (
                        SID INTEGER PRIMARY KEY NOT NULL,
                        REQUEST_ID INTEGER NOT NULL,
                        FIELD_ID INTEGER NOT NULL,
                        VALUE NVARCHAR(2048) NOT NULL,
                        CONSTRAINT FK_REQUEST FOREIGN KEY(REQUEST_ID) references FILING_REQUEST(SID));";

                // Parents such as FILING_REQUEST come before FILING_EMAILS and FILING_TASKS, while
                // LOCATIONS precedes the tables it references, which SQLite accepts at creation.
                // IF NOT EXISTS leaves existing tables as they are, so no table definition changes
                // on an existing database.
                string[] queries = new string[]
                {
                    sACTOR,
                    sCONVERSATION,
                    sLOCATION,
                    sACTORLOCATION,
                    sCONVERSATIONLOCATION,
                    sLINKFOLDERS,
                    sFILINGREQUEST,
                    sFILINGLOCATION,
                    sFILINGEMAIL,
                    sFILINGTASKS,
                    sFOLDERINFO,
                    customData,
                    CUSTOM_DATA1,
                    CUSTOM_DATA2,
                    CUSTOM_DATA3,
                    CUSTOM_DATA4,
                    CUSTOM_DATA5,
                    CUSTOM_DATA6,
                    CUSTOM_DATA7,
                    CUSTOM_DATA8,
                    CUSTOM_DATA9,
                    CUSTOM_DATA10,
                    CUSTOM_DATA11,
                    CUSTOM_DATA12,
                    CUSTOM_DATA29,
                    CUSTOM_DATA30,
                    SUBCLASS,
                    sOWNER,
                    sWORKSPACE,
                    TRACKER_CUSTOMER_IDS,
                    TRACKER_CONTEXTS,
                    TRACKER_JOBS,
                    FILING_PROFILE
                };

                // A false result skips the version step and is returned as is.
                result = conn.ExecuteNonQueryMultiple(queries);

                // The version row is inserted on every successful call, even when the tables
                // already existed, so repeated calls leave several rows in DATABASE_VERSION.
                if (result)
                    result = CreateDatabaseVersionTable(conn, 2.9);
            }

            return result;
        }

        /// <summary>
        /// Creates DATABASE_VERSION if needed and inserts one row for the given version. Returns
        /// true only when the create returns 0 and the insert returns 1.
        /// </summary>
        private static bool CreateDatabaseVersionTable(SQLiteConnection conn, double databaseVersion)
        {
            var queryTableCreation = "CREATE TABLE IF NOT EXISTS DATABASE_VERSION(Version nvarchar(15), " +
                                        "VersionDate datetime, " +
                                        "ChangePackage nvarchar(100), " +
                                        "GUID nvarchar(256));";
            // Success for the create is a return of 0, the count expected from a statement that
            // changes no rows.
            var result = conn.ExecuteNonQuery(queryTableCreation) == 0;

            if (result)
            {
                // The file version of the loaded assembly goes only into the ChangePackage text;
                // the numeric schema version comes from the argument.
                var schemaVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
                var changePackage = $"Schema created with version {schemaVersion}";

                var queryVersionSetUp = "INSERT INTO DATABASE_VERSION(Version, VersionDate, ChangePackage, GUID) " +
                                        "VALUES(@VersionParams, @VersionDateParams, @ChangePackageParams, @GuidParams)";

                // The version is written with the invariant culture, so 2.9 is stored as "2.9" and
                // never "2,9", and GetDBSchemaVersion parses it back with '.' as separator.
                // VersionDate is the current time in UTC, and each call gets a new GUID.
                var parameters = ParametersBuilder.CreateInstance()
                    .Add("VersionParams", databaseVersion.ToString(CultureInfo.InvariantCulture))
                    .Add("VersionDateParams", System.Data.DbType.DateTime, DateTime.Now.ToUniversalTime())
                    .Add("ChangePackageParams", changePackage)
                    .Add("GuidParams", Guid.NewGuid().ToString());

                // Exactly one inserted row counts as success.
                result = conn.ExecuteNonQuery(queryVersionSetUp, parameters) == 1;
            }

            return result;
        }

        /// <summary>
        /// Builds the three tables of the second database and stamps it with version 5.2;
        /// UpgradeSchemaWCSDB does not read that number.
        /// </summary>
        public static bool CreateWCSDbTables(SQLiteConnection conn)
        {

            bool result = false;
            //If conn is null, nothing to be done.
            if (conn != null)
            {
                // REQUEST_ID aliases the rowid. Every column except FilingOptions and
                // DeleteAfterFiling is NOT NULL, so inserts must supply all the others.
                string FILING_REQUESTS =
                                @"CREATE TABLE IF NOT EXISTS FILING_REQUESTS
                    (REQUEST_ID INTEGER PRIMARY KEY NOT NULL,
                    StoreEntryId nvarchar(1024) NOT NULL,
                    FolderEntryId nvarchar(1024) NOT NULL, 
                    MessageEntryId nvarchar(1024) NOT NULL,
                    WorkServerName nvarchar(256)  NOT NULL,
                    WorkDatabaseName nvarchar(256) NOT NULL,
                    WorkFolderId nvarchar(256) NOT NULL,
                    DocumentId nvarchar (256) NOT NULL,
                    FilingOptions nvarchar(1024) NULL,
                    FilingDate nvarchar (128) NOT NULL,
                    FilingLocation nvarchar (1024) NOT NULL,
                    FilingFolder nvarchar (1024) NOT NULL,
                    FilingStatus nvarchar (256) NOT NULL,
                    FilingStatusCode int NOT NULL,
                    DeleteAfterFiling int,
                    RetryCount int NOT NULL, 
                    LastRetryTime datetime NOT NULL, 
                    RequestStatus int NOT NULL);";
                // RetryCount defaults to 0 when an insert omits it. WorkFolderId, MessageId,
                // Subject, EmailCc and FilingLocation are the only nullable columns.
                string MAILBOXSYNC_BACKLOG =
                                @"CREATE TABLE IF NOT EXISTS MAILBOXSYNC_BACKLOG
                    (SID INTEGER PRIMARY KEY NOT NULL,
                    WorkServerName nvarchar(256)  NOT NULL,
                    WorkDatabaseName nvarchar(256) NOT NULL,
                    WorkFolderId nvarchar(256) NULL,
                    DocumentId nvarchar(256) NOT NULL,
                    CreateDate datetime NOT NULL,
                    MessageId nvarchar(1024) NULL,
                    Subject nvarchar(1024) NULL,
                    SentDate datetime NOT NULL,
                    ReceivedDate datetime NOT NULL,
                    Sender nvarchar(256) NOT NULL,
                    EmailTo nvarchar(1024) NOT NULL,
                    EmailCc nvarchar(1024) NULL,
                    HasAttachments bit NOT NULL,
                    FilingLocation nvarchar(1024) NULL,
                    RetryCount int NOT NULL DEFAULT 0,
                    EntryTime datetime NOT NULL, 
                    LastRetryTime datetime NOT NULL);";

                // Each row holds a server, a database and a date range; nothing here requires
                // CreateDateFrom to precede CreateDateTo.
                string MAILBOXSYNC_CATCHUP =
                                @"CREATE TABLE IF NOT EXISTS MAILBOXSYNC_CATCHUP
                    (SID INTEGER PRIMARY KEY NOT NULL,
                    WorkServerName nvarchar(256)  NOT NULL,
                    WorkDatabaseName nvarchar(256) NOT NULL,
                    CreateDateFrom datetime NOT NULL,
                    CreateDateTo datetime NOT NULL);";

                string[] queries = new string[] {
                    FILING_REQUESTS,                    
                    MAILBOXSYNC_BACKLOG,
                    MAILBOXSYNC_CATCHUP
                    };

                // As with the suggestion database, a false result skips the version row.
                result = conn.ExecuteNonQueryMultiple(queries);



                if (result)
                {
                    result = CreateDatabaseVersionTable(conn, 5.2);
                }
            }
            return result;
        }

        /// <summary>
        /// Delegates to SchemaUpdateManager, which reads the stored version and applies the 2.8 and
        /// 2.9 steps as needed.
        /// </summary>
        public static bool UpgradeSchemaSuggestionDb(SQLiteConnection conn)
        {
            return SchemaUpdateManager.UpgradeSchemaSuggestionDb(conn);
        }

        /// <summary>
        /// Reports success without using the connection.
        /// </summary>
        public static bool UpgradeSchemaWCSDB(SQLiteConnection conn)
        {
            return true;
        }
    }
}
