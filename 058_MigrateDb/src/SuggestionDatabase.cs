/*
 * Describes the suggestion database's tables and typed columns as an in-memory list that other
 * code can read through Tables. A static initializer builds that list once by calling GetTables.
 * Most tables get their own inline column list, while the custom-data tables take one of two lists
 * cached by GetCustomDataColumns and GetCustomChildDataColumns. Each ColumnDefinition pairs an
 * ADO.NET System.Data.DbType with the CLR type of the same kind, so each column is described both
 * ways. Nothing here opens a connection; the code only declares the shape of the data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Data;


namespace MigrateDb
{
    /// <summary>
    /// Holds only static data, so the schema exists once per application domain and needs no
    /// instance or setup call before Tables is read.
    /// </summary>
    public static class SuggestionDatabase
    {
        /// <summary>
        /// This initializer runs before the two cache fields below, because C# runs static
        /// initializers in textual order. GetTables therefore fills both caches first, and the
        /// later initializers then set both fields back to null. The tables keep their references
        /// to the lists already built, so Tables is unaffected. The setter is private, but the list
        /// and each table's Columns are mutable, so a change made through one reference is seen by
        /// every later reader.
        /// </summary>
        public static List<Table> Tables { get; private set; } = GetTables();

        /// <summary>
        /// Cache for the four-column layout shared by the custom-data tables. Its null initializer
        /// runs after Tables is built, so the field is null afterwards. A later call to
        /// GetCustomDataColumns would build a new list that is not shared with the tables already
        /// in Tables.
        /// </summary>
        private static List<ColumnDefinition> listCustomDataColumns = null;
        /// <summary>
        /// Cache for the five-column layout with ParentSID. Its ordering relative to Tables has the
        /// same effect as the field above.
        /// </summary>
        private static List<ColumnDefinition> listCustomChildDataColumns = null;

        /// <summary>
        /// While the cache field is non-null, every call returns the same list instance. All tables
        /// created from it in one GetTables run therefore hold one shared list, and adding or
        /// removing a column through any of them changes them all.
        /// </summary>
        private static List<ColumnDefinition> GetCustomDataColumns()
        {
            // Null means no list has been built yet. The first call creates the list, and later
            // calls go straight to the return.
            if (listCustomDataColumns == null)
            {
                // The column order is SID, DBName, Alias, Description, and the list holds them in
                // exactly that order.
                listCustomDataColumns = new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("DBName", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("Alias", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("Description", System.Data.DbType.String, typeof(String))
                };
            }

            // Within GetTables this one instance is shared by fourteen tables: CUSTOM_DATA1,
            // CUSTOM_DATA3 to CUSTOM_DATA12, CUSTOM_DATA29, OWNER_DATA and SUBCLASS_DATA.
            return listCustomDataColumns;
        }

        /// <summary>
        /// Uses the same caching pattern as GetCustomDataColumns, for the five-column layout that
        /// adds a 64-bit ParentSID.
        /// </summary>
        private static List<ColumnDefinition> GetCustomChildDataColumns()
        {
            // The first call builds the list, and the cache then returns it for the rest of the
            // GetTables run.
            if (listCustomChildDataColumns == null)
            {
                // ParentSID sits fourth, between Alias and Description, so this list is not the
                // four-column list with one column appended at the end.
                listCustomChildDataColumns = new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("DBName", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("Alias", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("ParentSID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("Description", System.Data.DbType.String, typeof(String))
                };
            }

            // Within GetTables this is returned for CUSTOM_DATA2 and CUSTOM_DATA30, which
            // therefore share one list.
            return listCustomChildDataColumns;
        }

        /// <summary>
        /// Builds a new list on every call, but within this class only the initializer of Tables
        /// calls it. Every table here starts with a 64-bit SID column, and none sets SIDColumnName,
        /// so each keeps the default key name SID. CUSTOM_DATA is built inline because it has
        /// FieldNumber and CustomDescription where the shared layout has Description. The list
        /// holds CUSTOM_DATA1 to CUSTOM_DATA12, then CUSTOM_DATA29 and CUSTOM_DATA30, with no
        /// entries numbered 13 to 28.
        /// </summary>
        private static List<Table> GetTables()
        {
            // Types to keep in mind when changing a table: WORKSPACE stores its CBOOL25 to CBOOL28
            // columns as Byte rather than Boolean, and TRACKER_CONTEXTS keeps CreateAt as a
            // String. FILING_EMAILS, FILING_REQUEST and TRACKER_CONTEXTS declare their reference
            // ids as Int32, while FILING_TASKS and TRACKER_JOBS use Int64. The trailing commas
            // after the last columns of ACTORS_LOCATIONS, CONVERSATIONS_LOCATIONS and
            // TRACKER_CONTEXTS are legal in collection initializers and add no column.
            return new List<Table>
            {
                new Table("ACTORS", new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("Address", System.Data.DbType.String, typeof(String))
                }),

                new Table("CONVERSATIONS", new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("Conversation", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("Subject", System.Data.DbType.String, typeof(String))
                }),

                new Table("CUSTOM_DATA", new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("DBName", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("FieldNumber", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("Alias", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("CustomDescription", System.Data.DbType.String, typeof(String))
                }),

                new Table("CUSTOM_DATA1", GetCustomDataColumns()),
                new Table("CUSTOM_DATA2", GetCustomChildDataColumns()),
                new Table("CUSTOM_DATA3", GetCustomDataColumns()),
                new Table("CUSTOM_DATA4", GetCustomDataColumns()),
                new Table("CUSTOM_DATA5", GetCustomDataColumns()),
                new Table("CUSTOM_DATA6", GetCustomDataColumns()),
                new Table("CUSTOM_DATA7", GetCustomDataColumns()),
                new Table("CUSTOM_DATA8", GetCustomDataColumns()),
                new Table("CUSTOM_DATA9", GetCustomDataColumns()),
                new Table("CUSTOM_DATA10", GetCustomDataColumns()),
                new Table("CUSTOM_DATA11", GetCustomDataColumns()),
                new Table("CUSTOM_DATA12", GetCustomDataColumns()),
                new Table("CUSTOM_DATA29", GetCustomDataColumns()),
                new Table("CUSTOM_DATA30", GetCustomChildDataColumns()),
                new Table("OWNER_DATA", GetCustomDataColumns()),
                new Table("SUBCLASS_DATA", GetCustomDataColumns()),

                new Table("FILING_LOCATIONS", new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("DBName", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("Moniker", System.Data.DbType.String, typeof(String))
                }),

                new Table("FOLDER_INFO", new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("OutlookFolderID", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("StoreID", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("WorkFolderID", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("Copy", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("RequestTime", System.Data.DbType.DateTime, typeof(DateTime)),
                    new ColumnDefinition("RetryCount", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("TaskStatus", System.Data.DbType.Int32, typeof(Int32))
                }),

                new Table("LINK_FOLDERS", new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("FolderEntryID", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("StoreEntryID", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("FolderName", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("DatabaseName", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("FolderID", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("ServerSid", System.Data.DbType.Int64, typeof(Int64))
                }),

                new Table("WORKSPACE", new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("DBName", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("Moniker", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("CDATA1", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("CDATA2", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("CDATA3", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("CDATA4", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("CDATA5", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("CDATA6", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("CDATA7", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("CDATA8", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("CDATA9", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("CDATA10", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("CDATA11", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("CDATA12", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("CDATA13", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("CDATA14", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("CDATA15", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("CDATA16", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("CLONG17", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("CLONG18", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("CLONG19", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("CLONG20", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("CDATE21", System.Data.DbType.DateTime, typeof(DateTime)),
                    new ColumnDefinition("CDATE22", System.Data.DbType.DateTime, typeof(DateTime)),
                    new ColumnDefinition("CDATE23", System.Data.DbType.DateTime, typeof(DateTime)),
                    new ColumnDefinition("CDATE24", System.Data.DbType.DateTime, typeof(DateTime)),
                    new ColumnDefinition("CBOOL25", System.Data.DbType.Byte, typeof(Byte)),
                    new ColumnDefinition("CBOOL26", System.Data.DbType.Byte, typeof(Byte)),
                    new ColumnDefinition("CBOOL27", System.Data.DbType.Byte, typeof(Byte)),
                    new ColumnDefinition("CBOOL28", System.Data.DbType.Byte, typeof(Byte)),
                    new ColumnDefinition("CDATA29", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("CDATA30", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("SUBCLASS", System.Data.DbType.Int32, typeof(Int32))
                }),

                new Table("LOCATIONS", new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("FolderName", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("FolderPath", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("Luggage", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("Client", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("Matter", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("Moniker", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("FolderId", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("DBName", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("WSName", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("Accessed", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("FiledTime", System.Data.DbType.DateTime, typeof(DateTime)),
                    new ColumnDefinition("WorkspaceID", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("CLIENT_SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("MATTER_SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("WORKSPACE_SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("OWNER_SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("DefaultSecurity", System.Data.DbType.String, typeof(String))
                }),

                new Table("ACTORS_LOCATIONS", new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("ActorId", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("LocationId", System.Data.DbType.Int64, typeof(Int64)),
                }),

                new Table("CONVERSATIONS_LOCATIONS", new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("ConversationId", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("LocationId", System.Data.DbType.Int64, typeof(Int64)),
                }),

                new Table("FILING_REQUEST", new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("FolderEntryID", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("StoreEntryID", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("ServerName", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("FilingOptions", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("RetryCount", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("TaskStatus", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("RequestTime", System.Data.DbType.DateTime, typeof(DateTime)),
                    new ColumnDefinition("FolderInfo_SID", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("SentItem", System.Data.DbType.Int32, typeof(Int32))
                }),

                new Table("FILING_EMAILS", new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("RequestID", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("EMail", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("SearchKey", System.Data.DbType.String, typeof(String))
                }),

                new Table("FILING_TASKS", new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("RequestID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("EMailID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("LocationID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("RetryCount", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("TaskStatus", System.Data.DbType.Int32, typeof(Int32))
                }),

                new Table("FILING_PROFILE", new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("REQUEST_ID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("FIELD_ID", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("VALUE", System.Data.DbType.String, typeof(String))
                }),

                new Table("TRACKER_CUSTOMER_IDS", new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("ServerName", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("CustomerId", System.Data.DbType.String, typeof(String))
                }),

                new Table("TRACKER_CONTEXTS", new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("RequestId", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("LocationId", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("CustomerId", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("LibraryId", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("MatterWorkId", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("TrackerId", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("ContextType", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("ParentType", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("PreviousTaskId", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("NextTaskId", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("ParentTaskId", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("CreateAt", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("Level", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("Options", System.Data.DbType.Int32, typeof(Int32)),
                }),

                new Table("TRACKER_JOBS", new List<ColumnDefinition>
                {
                    new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("FilingTaskId", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("TrackerContextId", System.Data.DbType.Int64, typeof(Int64)),
                    new ColumnDefinition("Umid", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("DocumentId", System.Data.DbType.String, typeof(String)),
                    new ColumnDefinition("RetryCount", System.Data.DbType.Int32, typeof(Int32)),
                    new ColumnDefinition("Status", System.Data.DbType.Int32, typeof(Int32))
                })
            };
        }
    }
}
