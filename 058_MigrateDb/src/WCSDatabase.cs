/*
 * Describes the three tables of a second schema, built once by the static initializer of Tables.
 * It follows the same pattern as SuggestionDatabase but fills the list with Add calls. One table
 * keys on REQUEST_ID instead of SID through its SIDColumnName.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace MigrateDb
{
    public static class WCSDatabase
    {
        /// <summary>
        /// Built once from GetTables. The private setter stops reassignment of the property, but
        /// not changes to the list or its tables.
        /// </summary>
        public static List<Table> Tables { get; private set; } = GetTables();

        private static List<Table> GetTables()
        {
            // Each Add appends, so the tables appear in the order they are added: FILING_REQUESTS,
            // MAILBOXSYNC_BACKLOG, MAILBOXSYNC_CATCHUP.
            List<Table> listTables = new List<Table>();

            // The object initializer runs after the constructor and replaces the default key name
            // SID with REQUEST_ID, which is this table's first column; the table has no SID
            // column. FilingOptions, FilingDate and FilingStatus are strings here, while
            // FilingStatusCode, DeleteAfterFiling and RequestStatus are Int32.
            listTables.Add(new Table("FILING_REQUESTS", new List<ColumnDefinition>
            {
                new ColumnDefinition("REQUEST_ID", System.Data.DbType.Int64, typeof(Int64)),
                new ColumnDefinition("StoreEntryId", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("FolderEntryId", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("MessageEntryId", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("WorkServerName", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("WorkDatabaseName", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("WorkFolderId", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("DocumentId", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("FilingOptions", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("FilingDate", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("FilingLocation", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("FilingFolder", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("FilingStatus", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("FilingStatusCode", System.Data.DbType.Int32, typeof(Int32)),
                new ColumnDefinition("DeleteAfterFiling", System.Data.DbType.Int32, typeof(Int32)),
                new ColumnDefinition("RetryCount", System.Data.DbType.Int32, typeof(Int32)),
                new ColumnDefinition("LastRetryTime", System.Data.DbType.DateTime, typeof(DateTime)),
                new ColumnDefinition("RequestStatus", System.Data.DbType.Int32, typeof(Int32))
            })
            { SIDColumnName = "REQUEST_ID" });

            // Keeps the default SID key. HasAttachments is a Boolean column, unlike the Byte CBOOL
            // columns of the suggestion schema's WORKSPACE table.
            listTables.Add(new Table("MAILBOXSYNC_BACKLOG", new List<ColumnDefinition>
            {
                new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                new ColumnDefinition("WorkServerName", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("WorkDatabaseName", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("WorkFolderId", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("DocumentId", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("CreateDate", System.Data.DbType.DateTime, typeof(DateTime)),
                new ColumnDefinition("MessageId", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("Subject", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("SentDate", System.Data.DbType.DateTime, typeof(DateTime)),
                new ColumnDefinition("ReceivedDate", System.Data.DbType.DateTime, typeof(DateTime)),
                new ColumnDefinition("Sender", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("EmailTo", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("EmailCc", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("HasAttachments", System.Data.DbType.Boolean, typeof(Boolean)),
                new ColumnDefinition("FilingLocation", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("RetryCount", System.Data.DbType.Int32, typeof(Int32)),
                new ColumnDefinition("EntryTime", System.Data.DbType.DateTime, typeof(DateTime)),
                new ColumnDefinition("LastRetryTime", System.Data.DbType.DateTime, typeof(DateTime))
            }));

            // Has five columns: a SID key, the work server and database names, and a
            // CreateDateFrom and CreateDateTo pair of dates.
            listTables.Add(new Table("MAILBOXSYNC_CATCHUP", new List<ColumnDefinition>
            {
                new ColumnDefinition("SID", System.Data.DbType.Int64, typeof(Int64)),
                new ColumnDefinition("WorkServerName", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("WorkDatabaseName", System.Data.DbType.String, typeof(String)),
                new ColumnDefinition("CreateDateFrom", System.Data.DbType.DateTime, typeof(DateTime)),
                new ColumnDefinition("CreateDateTo", System.Data.DbType.DateTime, typeof(DateTime))
            }));

            // Returns a new list on each call, and only the initializer on Tables calls it.
            return listTables;
        }
    }
}
