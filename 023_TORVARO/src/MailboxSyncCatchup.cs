/*
 * Keeps catch-up date ranges per work server and database in the MAILBOXSYNC_CATCHUP table over a
 * SQL Server Compact connection. DBTableBase provides Connection and the InsertCmd, SelectCmd,
 * UpdateCmd and DeleteCmd properties. The Create*Cmd overrides here define the prepared SQL and
 * parameters for those commands. Each public operation opens the connection if it is closed, sets
 * parameters and runs one command. It logs and swallows any exception, then closes the connection.
 * Dates are written as UTC and read back marked as UTC.
 */
using System;
using System.Linq;
using System.Data.SqlServerCe;
using daldaTia.IWInterfaces;
using System.Data;
using TORVARO.Common;
using System.Data.Common;
using daldaTia.Utilities;

namespace TORVARO
{
    public class MailboxSyncCatchup : DBTableBase, IWMailboxSyncCatchUp
    {
        /// <summary>
        /// The VALUES list is paired by position with INSERTCMD_COLUMN, so both must name the same
        /// count of items in the same order.
        /// </summary>
        private readonly string PARAM_NAMES =
                                        @"@SERVERNAME, 
                                        @DATABASENAME, 
                                        @CREATEDATEFROM,
                                        @CREATEDATETO
                                        ";

        private readonly string INSERTCMD_COLUMN = 
                                @"WorkServerName, 
                                WorkDatabaseName, 
                                CreateDateFrom,
                                CreateDateTo
                                ";

        protected MailboxSyncCatchup(object connection) : base(connection)
        {
        }

        /// <summary>
        /// The constructor is protected, so outside code gets instances only through this factory,
        /// typed as the interface.
        /// </summary>
        public static IWMailboxSyncCatchUp Create(object connection)
        {
            return new MailboxSyncCatchup(connection);
        }

        public bool Add(string server, string database, 
            DateTime createDateFrom, DateTime createDateTo)
        {
            Log.TraceEnter(0);
            bool bSuccess = true;
            try
            {
                // Opens only when closed. The Close after the catch runs on success and on a
                // caught failure alike, so the connection is not left open between calls.
                if (Connection.State == ConnectionState.Closed)
                    Connection.Open();

                InsertCmd.Parameters["@SERVERNAME"].Value = server;
                InsertCmd.Parameters["@DATABASENAME"].Value = database;
                // ToUniversalTime treats Local and Unspecified values as local time and shifts
                // them. Values already of Utc kind pass unchanged.
                InsertCmd.Parameters["@CREATEDATEFROM"].Value = createDateFrom.ToUniversalTime();
                InsertCmd.Parameters["@CREATEDATETO"].Value = createDateTo.ToUniversalTime();

                int resultRows = InsertCmd.ExecuteNonQuery();
                // Reported as success only when exactly one row was inserted.
                bSuccess = resultRows == 1;
            }catch (Exception e)
            {
                bSuccess = false;
                DbAccessLog.Write(LOG_LEVEL.ERROR, "failed to insert record: " + e.Message);
            }
            Connection.Close();
            Log.TraceExit(0);
            return bSuccess;
        }

        public void Remove(int sid)
        {
            Log.TraceEnter(0);
            try
            {
                if (Connection.State == ConnectionState.Closed)
                    Connection.Open();
                // A failed delete is only logged; the caller gets no result telling it whether a
                // row was removed.
                DeleteCmd.Parameters["@SID"].Value = sid;
                DeleteCmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, "failed to remove record: " + e.Message);
            }
            Connection.Close();
            Log.TraceExit(0);
        }

        /// <summary>
        /// retrieve the record with the latest start date for a server/database
        /// </summary>
        /// <param name="server"></param>
        /// <param name="database"></param>
        /// <returns></returns>
        public Tuple<int, DateTime, DateTime> Select(string server, string database)
        {
            Log.TraceEnter(0);
            Tuple<int, DateTime, DateTime> result = null;

            try
            {
                if (Connection.State == ConnectionState.Closed)
                    Connection.Open();

                SelectCmd.Parameters["@SERVERNAME"].Value = server;
                SelectCmd.Parameters["@DATABASENAME"].Value = database;

                SqlCeDataReader rs = SelectCmd.ExecuteReader();
                // TOP (1) means at most one row. Result stays null when no row matches or the
                // query fails.
                while (rs.Read())
                {
                    // Ordinals 0, 3 and 4 of SELECT * are read as SID and the two dates, so the
                    // table's column order must keep them at those positions.
                    int sid = rs.GetInt32(0);
                    DateTime dateFrom = rs.GetDateTime(3);
                    DateTime dateTo = rs.GetDateTime(4);
                    // SpecifyKind marks the stored values as UTC without shifting them, which
                    // matches the UTC conversion done on write.
                    result = new Tuple<int, DateTime, DateTime>(sid,
                        DateTime.SpecifyKind(dateFrom, DateTimeKind.Utc),
                        DateTime.SpecifyKind(dateTo, DateTimeKind.Utc));
                }
            }
            catch(Exception e)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, "failed to select record: " + e.Message);
            }
            Connection.Close();
            Log.TraceExit(0);
            return result;
        }

        public bool Update(int sid, DateTime from, DateTime to)
        {
            Log.TraceEnter(0);

            bool bOK = false;
            try
            {
                if (Connection.State == ConnectionState.Closed)
                    Connection.Open();

                UpdateCmd.Parameters["@SID"].Value = sid;
                UpdateCmd.Parameters["@CREATEDATEFROM"].Value = from.ToUniversalTime();
                UpdateCmd.Parameters["@CREATEDATETO"].Value = to.ToUniversalTime();

                UpdateCmd.ExecuteNonQuery();
                // True whenever no exception occurred, even if no row had that SID; unlike Add,
                // the affected row count is not checked.
                bOK = true;
            }
            catch(Exception e)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, "failed to update record: " + e.Message);
            }
            Connection.Close();
            Log.TraceExit(0);
            return bOK;
        }
        protected override SqlCeCommand CreateDeleteCmd()
        {
            SqlCeCommand cmd = base.Connection.CreateCommand();

            cmd.CommandText = "DELETE FROM MAILBOXSYNC_CATCHUP WHERE SID = @SID";

            cmd.Parameters.Add("@SID", SqlDbType.Int);

            cmd.Prepare();

            return cmd;
        }

        protected override SqlCeCommand CreateInsertCmd()
        {
            SqlCeCommand cmd = base.Connection.CreateCommand();

            cmd.CommandText = "INSERT INTO MAILBOXSYNC_CATCHUP " +
                              "(" + INSERTCMD_COLUMN + ")" +
                              "VALUES (" + PARAM_NAMES + ")";

            // Server and database names are bound as NVarChar with size 256.
            cmd.Parameters.Add("@SERVERNAME", SqlDbType.NVarChar, 256); 
            cmd.Parameters.Add("@DATABASENAME", SqlDbType.NVarChar, 256);
            cmd.Parameters.Add("@CREATEDATEFROM", SqlDbType.DateTime);
            cmd.Parameters.Add("@CREATEDATETO", SqlDbType.DateTime);

            cmd.Prepare();

            return cmd;
        }

        protected override SqlCeCommand CreateSelectCmd()
        {
            string strWhere = "WorkServerName=@SERVERNAME AND WorkDatabaseName=@DATABASENAME";
            
            SqlCeCommand cmd = base.Connection.CreateCommand();
            // Sorting newest CreateDateFrom first makes TOP (1) return the record with the latest
            // start date.
            cmd.CommandText = "SELECT TOP (1) * FROM MAILBOXSYNC_CATCHUP WHERE " + strWhere +
                              " ORDER BY CreateDateFrom DESC";

            cmd.Parameters.Add("@SERVERNAME", SqlDbType.NVarChar, 256);
            cmd.Parameters.Add("@DATABASENAME", SqlDbType.NVarChar, 256);
            
            cmd.Prepare();
            
            return cmd;
        }

        protected override SqlCeCommand CreateUpdateCmd()
        {
            SqlCeCommand cmd = base.Connection.CreateCommand();
            // Only the two dates change; server and database names stay as inserted.
            cmd.CommandText = "UPDATE MAILBOXSYNC_CATCHUP SET " +
                                "CreateDateFrom=@CREATEDATEFROM, " +
                                "CreateDateTo=@CREATEDATETO " +
                                "WHERE SID=@SID";

            cmd.Parameters.Add("@SID",SqlDbType.Int);
            cmd.Parameters.Add("@CREATEDATEFROM",SqlDbType.DateTime);
            cmd.Parameters.Add("@CREATEDATETO",SqlDbType.DateTime);

            cmd.Prepare();
            return cmd;
        }

        protected override SqlCeCommand CreateCountCmd()
        {
            SqlCeCommand cmd = base.Connection.CreateCommand();

            // Counts every row in the table, with no server or database filter.
            cmd.CommandText = "SELECT COUNT(*) FROM MAILBOXSYNC_CATCHUP";
            cmd.Prepare();

            return cmd;
        }
    }
}
