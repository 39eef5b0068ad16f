/*
 * Keeps catch-up date ranges for each work server and database pair in the SQLite table
 * MAILBOXSYNC_CATCHUP, with add, remove, read-latest and update operations. Each public method
 * opens its command's connection if it is closed, binds parameters, runs the statement, logs any
 * exception and then closes the connection whether or not the call succeeded. Times are converted
 * to UTC before they are written and tagged as UTC when read back, so callers get the same instant
 * in both directions. The Create...Cmd overrides at the end build the prepared, parameterised SQL
 * for each statement.
 */
using System;
using System.Data;
using System.Data.SQLite;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.iwObjects;

namespace TORDETOR
{
    public class MailboxSyncCatchup : DBTableBase, IWMailboxSyncCatchUp
    {
        /// <summary>
        /// Placeholder list spliced into the INSERT text; its order must match INSERTCMD_COLUMN
        /// position by position, or values land in the wrong columns.
        /// </summary>
        private readonly string PARAM_NAMES = @"@SERVERNAME, 
                                        @DATABASENAME, 
                                        @CREATEDATEFROM,
                                        @CREATEDATETO
                                        ";

        private readonly string INSERTCMD_COLUMN = @"WorkServerName, 
                                WorkDatabaseName, 
                                CreateDateFrom,
                                CreateDateTo
                                ";

        /// <summary>
        /// Protected so instances are made through Create, which returns the interface type.
        /// </summary>
        protected MailboxSyncCatchup(object connection) : base(connection)
        {
        }

        public static IWMailboxSyncCatchUp Create(object connection)
        {
            return new MailboxSyncCatchup(connection);
        }

        /// <summary>
        /// Returns true only when exactly one row was written; because the statement is INSERT OR
        /// IGNORE, a row rejected by a constraint gives 0 affected rows and false without raising
        /// an exception.
        /// </summary>
        public bool Add(string server, string database, DateTime createDateFrom, DateTime createDateTo)
        {
            Log.TraceEnter();
            bool insertSuccessful = true;
            try
            {
                if (InsertCmd.Connection.State == ConnectionState.Closed)
                {
                    InsertCmd.Connection.Open();
                }

                InsertCmd.Parameters["@SERVERNAME"].Value = server;
                InsertCmd.Parameters["@DATABASENAME"].Value = database;
                // ToUniversalTime treats Local and Unspecified values as local time and leaves Utc
                // values unchanged, so a caller passing an Unspecified UTC value gets it shifted
                // by the local offset.
                InsertCmd.Parameters["@CREATEDATEFROM"].Value = createDateFrom.ToUniversalTime(); // Note CatchUp times are stored in UTC
                InsertCmd.Parameters["@CREATEDATETO"].Value = createDateTo.ToUniversalTime();

                insertSuccessful = (InsertCmd.ExecuteNonQuery() == 1);
            }
            catch (Exception ex)
            {
                insertSuccessful = false;
                WProdCloudLog.PublishException(ExceptionType.Application, ex, "failed to insert record: " + ex.Message);
            }

            // Runs on both the success and the failure path, and closes the connection even if it
            // was already open before the call.
            InsertCmd.Connection.Close();
            Log.TraceExit();
            return insertSuccessful;
        }

        /// <summary>
        /// Deletes the row with the given SID; failures are only logged, and the caller gets no
        /// result.
        /// </summary>
        public void Remove(int sid)
        {
            Log.TraceEnter();
            try
            {
                if (DeleteCmd.Connection.State == ConnectionState.Closed)
                {
                    DeleteCmd.Connection.Open();
                }

                DeleteCmd.Parameters["@SID"].Value = sid;

                DeleteCmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Application, ex, "failed to remove record: " + ex.Message);
            }

            DeleteCmd.Connection.Close();
            Log.TraceExit();
        }

        /// <summary>
        /// Returns the newest row for the pair as (SID, from, to), or null when no row matches or
        /// the query fails.
        /// </summary>
        public Tuple<int, DateTime, DateTime> Select(string server, string database)
        {
            Log.TraceEnter();
            Tuple<int, DateTime, DateTime> mbsc = null;
            try
            {
                if (SelectCmd.Connection.State == ConnectionState.Closed)
                {
                    SelectCmd.Connection.Open();
                }

                SelectCmd.Parameters["@SERVERNAME"].Value = server;
                SelectCmd.Parameters["@DATABASENAME"].Value = database;

                // The query ends in LIMIT 1, so the loop body runs at most once and mbsc is the
                // row with the latest CreateDateFrom.
                using (var reader = SelectCmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Ordinals 0, 3 and 4 rely on the column order produced by SELECT * on
                        // this table.
                        var sid = reader.GetInt32(0);
                        var created_from = reader.GetDateTime(3);
                        var created_to = reader.GetDateTime(4);

                        // Note. CatchUp times are stored in UTC
                        mbsc = new Tuple<int, DateTime, DateTime>(sid, DateTime.SpecifyKind(created_from, DateTimeKind.Utc), DateTime.SpecifyKind(created_to, DateTimeKind.Utc));
                    }
                }

            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Application, ex, "failed to select record: " + ex.Message);
            }
            SelectCmd.Connection.Close();

            Log.TraceExit();

            return mbsc;
        }

        /// <summary>
        /// Reports success whenever no exception is thrown, including when no row has the given SID
        /// and nothing is changed.
        /// </summary>
        public bool Update(int sid, DateTime from, DateTime to)
        {
            Log.TraceEnter();

            var success = false;

            try
            {
                if (UpdateCmd.Connection.State == ConnectionState.Closed)
                {
                    UpdateCmd.Connection.Open();
                }

                UpdateCmd.Parameters["@SID"].Value = sid;
                UpdateCmd.Parameters["@CREATEDATEFROM"].Value = from.ToUniversalTime(); // Note CatchUp times are stored in UTC
                UpdateCmd.Parameters["@CREATEDATETO"].Value = to.ToUniversalTime();

                UpdateCmd.ExecuteNonQuery();
                success = true;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Application, ex, "failed to update record: " + ex.Message);
            }
            UpdateCmd.Connection.Close();

            Log.TraceExit();

            return success;
        }

        protected override SQLiteCommand CreateDeleteCmd()
        {
            var command = Connection.CreateCommand() as SQLiteCommand;
            command.CommandText = "DELETE FROM MAILBOXSYNC_CATCHUP WHERE SID = @SID";
            // SID is declared as a 64-bit integer, while Remove and Update pass an int.
            command.Parameters.Add("@SID", DbType.Int64);
            command.Prepare();
            return command;
        }

        protected override SQLiteCommand CreateInsertCmd()
        {
            var command = Connection.CreateCommand() as SQLiteCommand;
            // OR IGNORE makes a conflicting insert a silent no-op, which Add reports as false.
            command.CommandText = "INSERT OR IGNORE INTO MAILBOXSYNC_CATCHUP (" + INSERTCMD_COLUMN + ")VALUES (" + PARAM_NAMES + ")";
            command.Parameters.Add("@SERVERNAME", DbType.String, 256);
            command.Parameters.Add("@DATABASENAME", DbType.String, 256);
            command.Parameters.Add("@CREATEDATEFROM", DbType.DateTime);
            command.Parameters.Add("@CREATEDATETO", DbType.DateTime);
            command.Prepare();
            return command;
        }

        protected override SQLiteCommand CreateSelectCmd()
        {
            // COLLATE NOCASE makes server and database names match regardless of case; SQLite's
            // NOCASE folds only ASCII letters.
            var whereClause = "WorkServerName=@SERVERNAME COLLATE NOCASE AND WorkDatabaseName=@DATABASENAME COLLATE NOCASE";

            var command = Connection.CreateCommand() as SQLiteCommand;
            // Sorting by CreateDateFrom descending and keeping one row picks the range that starts
            // last.
            command.CommandText = "SELECT * FROM MAILBOXSYNC_CATCHUP WHERE " + whereClause + " ORDER BY CreateDateFrom DESC LIMIT 1";
            command.Parameters.Add("@SERVERNAME", DbType.String, 256);
            command.Parameters.Add("@DATABASENAME", DbType.String, 256);
            command.Prepare();
            return command;
        }

        protected override SQLiteCommand CreateUpdateCmd()
        {
            var command = Connection.CreateCommand() as SQLiteCommand;
            command.CommandText = "UPDATE MAILBOXSYNC_CATCHUP SET CreateDateFrom=@CREATEDATEFROM, CreateDateTo=@CREATEDATETO WHERE SID=@SID";
            command.Parameters.Add("@SID", DbType.Int64);
            command.Parameters.Add("@CREATEDATEFROM", DbType.DateTime);
            command.Parameters.Add("@CREATEDATETO", DbType.DateTime);
            command.Prepare();
            return command;
        }

        protected override SQLiteCommand CreateCountCmd()
        {
            var command = Connection.CreateCommand() as SQLiteCommand;
            command.CommandText = "SELECT COUNT(*) FROM MAILBOXSYNC_CATCHUP";
            command.Prepare();
            return command;
        }
    }
}
