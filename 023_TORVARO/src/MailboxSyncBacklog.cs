/*
 * Keeps a backlog table of email documents in a SQL Server Compact database, keyed by work server,
 * work database and document id. Add inserts only profiles not already present, Select reads back
 * the newest entries for one server and database, UpdateRetryCount bumps a retry counter on the
 * given entries, and the two Remove methods delete either named entries or every entry whose retry
 * count has reached a limit. Each public call opens the shared connection if it is closed, runs
 * lazily built cached commands, and wraps multi-row work in one transaction. Failures are logged
 * rather than thrown, and every call closes the connection before returning.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Collections.Generic;
using System.Text;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.iwObjects;

namespace TORVARO
{
    public class MailboxSyncBacklog : DBTableBase, IWMailboxSyncBacklog
    {
        private SqlCeCommand _DeleteOverRetryCmd;
        private SqlCeCommand _UpdateRetryCountCmd;
        private SqlCeCommand _ExistCmd;

        /// <summary>
        /// Built by the same factory as the base UpdateCmd but cached in its own field. This
        /// property and UpdateCmd therefore hold separate command instances with the same increment
        /// text.
        /// </summary>
        private SqlCeCommand UpdateRetryCountCmd
        {
            get
            {
                if (_UpdateRetryCountCmd == null)
                {
                    _UpdateRetryCountCmd = CreateUpdateCmd();
                }
                return _UpdateRetryCountCmd;
            }
        }

        private SqlCeCommand DeleteOverRetryCmd
        {
            get
            {
                if (_DeleteOverRetryCmd == null)
                {
                    _DeleteOverRetryCmd = CreateDeleteOverRetryCmd();
                }
                return _DeleteOverRetryCmd;
            }
        }

        /// <summary>
        /// Cached like the base commands. Add assigns its batch transaction to this command before
        /// calling Exists.
        /// </summary>
        private SqlCeCommand ExistCmd
        {
            get
            {
                if (_ExistCmd == null)
                {
                    _ExistCmd = CreateExistcmd();
                }
                return _ExistCmd;
            }
        }

        private readonly string PARAM_NAMES = @"@SERVERNAME, 
                                        @DATABASENAME, 
                                        @FOLDERID, 
                                        @DOCUMENTID, 
                                        @CREATEDATE, 
                                        @MESSAGEID, 
                                        @SUBJECT, 
                                        @SENTDATE, 
                                        @RECEIVEDDATE, 
                                        @SENDER, 
                                        @EMAILTO, 
                                        @EMALCC, 
                                        @HAS_ATTACHMENTS,
                                        @FILINGLOCATION,
                                        @RETRYCOUNT,
                                        @ENTRYTIME, 
                                        @LASTRETRYTIME 
                                        ";
        /// <summary>
        /// SID is left out of this list, so inserts never supply a value for that column.
        /// </summary>
        private readonly string INSERTCMD_COLUMN = @"WorkServerName, 
                                WorkDatabaseName, 
                                WorkFolderId, 
                                DocumentId, 
                                CreateDate, 
                                MessageId, 
                                Subject, 
                                SentDate, 
                                ReceivedDate, 
                                Sender, 
                                EmailTo, 
                                EmailCc, 
                                HasAttachments,
                                FilingLocation,
                                RetryCount,
                                EntryTime, 
                                LastRetryTime
                                ";

        /// <summary>
        /// Select uses these member ordinals as reader column indexes for SELECT *, so their order
        /// must follow the table's column order: SID is 0, WorkServerName 1, and so on up to
        /// LastRetryTime at 17.
        /// </summary>
        private enum COLUMN { SID, SERVER, DATABASE, FOLDERID, DOCUMENTID, CREATEDATE, MSGID, SUBJECT, SENTDATE, RECEIVEDDATE, SENDER, EMAILTO, EMAILCC, HASATTACHMENTS, FILINGLOCATION, RETRYCOUNT, ENTRYTIME, LASTRETRYTIME };

        /// <summary>
        /// The constructor is private, so instances come only from Create. A connection that is not
        /// a SqlCeConnection throws from the base constructor.
        /// </summary>
        private MailboxSyncBacklog(object connection) : base(connection)
        { }

        public static IWMailboxSyncBacklog Create(object connection)
        {
            return new MailboxSyncBacklog(connection);
        }

        public bool Add(string server, IWEmailProfile[] candidates)
        {
            Log.TraceEnter();

            bool success = true;
            int inserted = 0;
            try
            {
                // A null or empty array skips all database work and the method still returns true.
                if (candidates != null && candidates.Length > 0)
                {
                    //Open database connection
                    if (Connection.State == ConnectionState.Closed)
                    {
                        Connection.Open();
                    }

                    // The insert and the existence check both join this transaction, so Exists
                    // sees rows inserted earlier in the same batch, and a document id repeated
                    // later in the array is skipped. If any step throws before Commit, disposing
                    // the uncommitted transaction rolls back the whole batch.
                    using (SqlCeTransaction transaction = Connection.BeginTransaction())
                    {
                        InsertCmd.Transaction = transaction;
                        ExistCmd.Transaction = transaction;
                        foreach (IWEmailProfile item in candidates)
                        {
                            // Rows already keyed by this server, database and document id are
                            // skipped, which makes a repeated Add of the same items insert nothing
                            // new.
                            if (!Exists(server, item.Database, item.ID))
                            {
                                SetInsertCmdParametersValues(InsertCmd, server, item);
                                inserted += InsertCmd.ExecuteNonQuery();
                            }
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                // A failure on any single item abandons the whole batch and reports false. The
                // inserted tally plays no part in the result.
                success = false;
                DbAccessLog.Write(LOG_LEVEL.ERROR, "failed to insert records: " + e.Message);
            }

            //close database connection
            Connection.Close();

            Log.TraceExit();
            return success;
        }

        public bool Remove(string server, IWEmailProfile[] candidates)
        {
            Log.TraceEnter();

            bool success = true;
            try
            {
                if (candidates != null && candidates.Length > 0)
                {
                    //Open database connection
                    if (Connection.State == ConnectionState.Closed)
                    {
                        Connection.Open();
                    }

                    // All deletes in the batch commit together. If one throws, none of them are
                    // kept.
                    using (SqlCeTransaction transaction = Connection.BeginTransaction())
                    {
                        DeleteCmd.Transaction = transaction;
                        foreach (IWEmailProfile item in candidates)
                        {
                            // Each item is matched on the full key of server, database and
                            // document id. An item with no matching row deletes nothing and is not
                            // treated as an error.
                            DeleteCmd.Parameters["@SERVERNAME"].Value = server;
                            DeleteCmd.Parameters["@DATABASENAME"].Value = item.Database;
                            DeleteCmd.Parameters["@DOCUMENTID"].Value = item.ID;
                            DeleteCmd.ExecuteNonQuery();
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                success = false;
                DbAccessLog.Write(LOG_LEVEL.ERROR, "failed to remove records: " + e.Message);
            }

            //close database connection
            Connection.Close();

            Log.TraceExit();
            return success;
        }

        /// <summary>
        /// Deletes every row whose RetryCount is at or above retryCount, without a transaction. For
        /// example, with 3 a row retried 3 times is removed and one retried twice stays. Failures
        /// are logged only, and the caller gets no result.
        /// </summary>
        public void Remove(int retryCount)
        {
            Log.TraceEnter();

            try
            {
                if (Connection.State == ConnectionState.Closed)
                {
                    Connection.Open();
                }

                DeleteOverRetryCmd.Parameters["@RETRYCOUNT"].Value = retryCount;
                DeleteOverRetryCmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, "failed to remove records: " + e.Message);
            }

            //close database connection
            Connection.Close();
            Log.TraceExit();
        }

        /// <summary>
        /// Returns up to count rows for one server and database, newest CreateDate first. On
        /// failure it logs the error and returns the rows read before it, possibly none.
        /// </summary>
        public IWEmailProfile[] Select(string server, string database, int count)
        {
            Log.TraceEnter();

            List<IWEmailProfile> profiles = new List<IWEmailProfile>();
            try
            {
                //Open database connection
                if (Connection.State == ConnectionState.Closed)
                {
                    Connection.Open();
                }

                // All three parameters are set on each call because the cached command keeps its
                // previous values.
                SelectCmd.Parameters["@COUNT"].Value = count;
                SelectCmd.Parameters["@SERVERNAME"].Value = server;
                SelectCmd.Parameters["@DATABASENAME"].Value = database;
                using (SqlCeDataReader reader = SelectCmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        WEmailDocument profile = new WEmailDocument();
                        // Only MessageId, Subject and EmailCc are checked for NULL. The other
                        // columns are read directly with typed getters.
                        profile.ServerName = reader.GetString((int)COLUMN.SERVER);
                        profile.Database = reader.GetString((int)COLUMN.DATABASE);
                        profile.ID = reader.GetString((int)COLUMN.DOCUMENTID);
                        // Stored dates are tagged as UTC without shifting the clock value.
                        profile.CreateDate = DateTime.SpecifyKind(reader.GetDateTime((int)COLUMN.CREATEDATE), DateTimeKind.Utc);
                        if (!reader.IsDBNull((int)COLUMN.MSGID))
                        {
                            profile.MsgId = reader.GetString((int)COLUMN.MSGID);
                        }
                        if (!reader.IsDBNull((int)COLUMN.SUBJECT))
                        {
                            profile.Subject = reader.GetString((int)COLUMN.SUBJECT);
                        }
                        profile.SentDate = DateTime.SpecifyKind(reader.GetDateTime((int)COLUMN.SENTDATE), DateTimeKind.Utc);
                        profile.ReceivedDate = DateTime.SpecifyKind(reader.GetDateTime((int)COLUMN.RECEIVEDDATE), DateTimeKind.Utc);
                        // Addresses were stored as one comma-joined string, so the whole string
                        // becomes a single entry used as both Name and Address. For a stored
                        // "A,B", From holds one address whose Name and Address are both "A,B".
                        profile.From = new WEmailAddress[] { new WEmailAddress { Name = reader.GetString((int)COLUMN.SENDER), Address = reader.GetString((int)COLUMN.SENDER) } };
                        profile.To = new WEmailAddress[] { new WEmailAddress { Name = reader.GetString((int)COLUMN.EMAILTO), Address = reader.GetString((int)COLUMN.EMAILTO) } };
                        if (!reader.IsDBNull((int)COLUMN.EMAILCC))
                        {
                            profile.CC = new WEmailAddress[] { new WEmailAddress { Name = reader.GetString((int)COLUMN.EMAILCC), Address = reader.GetString((int)COLUMN.EMAILCC) } };
                        }
                        profile.HasAttachment = reader.GetBoolean((int)COLUMN.HASATTACHMENTS);

                        profiles.Add(profile);
                    }
                }
            }
            catch (Exception e)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, "failed to select records: " + e.Message);
            }

            //close database connection
            Connection.Close();

            Log.TraceExit();
            // Returns an empty array rather than null when nothing matched or the query failed.
            return profiles.ToArray();
        }

        /// <summary>
        /// Adds 1 to RetryCount for each given entry and stamps LastRetryTime with the one UtcNow
        /// value taken before the loop, so every entry in a batch gets the same time. All the
        /// updates commit together or not at all, and an empty or null array returns true without
        /// touching the database.
        /// </summary>
        public bool UpdateRetryCount(string server, IWEmailProfile[] candidates)
        {
            Log.TraceEnter();

            bool success = true;
            try
            {
                if (candidates != null && candidates.Length > 0)
                {
                    //Open database connection
                    if (Connection.State == ConnectionState.Closed)
                    {
                        Connection.Open();
                    }

                    using (SqlCeTransaction transaction = Connection.BeginTransaction())
                    {
                        DateTime current = DateTime.UtcNow;
                        UpdateRetryCountCmd.Transaction = transaction;
                        foreach (IWEmailProfile item in candidates)
                        {
                            UpdateRetryCountCmd.Parameters["@SERVERNAME"].Value = server;
                            UpdateRetryCountCmd.Parameters["@DATABASENAME"].Value = item.Database;
                            UpdateRetryCountCmd.Parameters["@DOCUMENTID"].Value = item.ID;
                            UpdateRetryCountCmd.Parameters["@LASTRETRYTIME"].Value = current;
                            UpdateRetryCountCmd.ExecuteNonQuery();
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                success = false;
                DbAccessLog.Write(LOG_LEVEL.ERROR, "failed to update retry counts: " + e.Message);
            }

            //close database connection
            Connection.Close();

            Log.TraceExit();
            return success;
        }

        /// <summary>
        /// Neither opens nor closes the connection, so it needs one that is already open. Inside
        /// Add it also runs in the batch transaction set on ExistCmd. A query failure is logged and
        /// reported as false, in which case Add goes on to insert the item.
        /// </summary>
        public bool Exists(string server, string database, string documentId)
        {
            Log.TraceEnter();

            bool ret = false;

            try
            {
                ExistCmd.Parameters["@SERVERNAME"].Value = server;
                ExistCmd.Parameters["@DATABASENAME"].Value = database;
                ExistCmd.Parameters["@DOCUMENTID"].Value = documentId;
                using (SqlCeDataReader reader = ExistCmd.ExecuteReader())
                {
                    // The outer SELECT yields table rows only when the EXISTS subquery finds the
                    // key, so being able to read one row means the key is present.
                    ret = reader.Read();
                }
            }
            catch (Exception e)
            {
                ret = false;
                DbAccessLog.Write(LOG_LEVEL.ERROR, "failed to check exists: " + e.Message);
            }

            Log.TraceExit();
            return ret;
        }

        protected override SqlCeCommand CreateInsertCmd()
        {
            SqlCeCommand command = Connection.CreateCommand();

            // Column names and parameter names are fixed text joined into the statement. Only the
            // values travel as parameters.
            command.CommandText = "INSERT INTO MAILBOXSYNC_BACKLOG (" + INSERTCMD_COLUMN + ") VALUES (" + PARAM_NAMES + ")";
            AddInsertCmdParameters(command);

            command.Prepare();

            return command;
        }

        protected override SqlCeCommand CreateSelectCmd()
        {
            SqlCeCommand command = Connection.CreateCommand();

            string condition = @"WorkServerName=@SERVERNAME AND WorkDatabaseName=@DATABASENAME";

            // TOP takes its row limit from @COUNT, and ordering by CreateDate DESC makes those
            // rows the newest entries.
            command.CommandText = "SELECT TOP (@COUNT) * FROM MAILBOXSYNC_BACKLOG WHERE " + condition + " ORDER BY CreateDate DESC";
            command.Parameters.Add("@COUNT", SqlDbType.Int);
            command.Parameters.Add("@SERVERNAME", SqlDbType.NVarChar, 256);
            command.Parameters.Add("@DATABASENAME", SqlDbType.NVarChar, 256);
            command.Prepare();

            return command;
        }

        protected override SqlCeCommand CreateDeleteCmd()
        {
            SqlCeCommand command = Connection.CreateCommand();

            string condition = @"WorkServerName=@SERVERNAME AND WorkDatabaseName=@DATABASENAME AND DocumentId=@DOCUMENTID";
            command.CommandText = "DELETE FROM MAILBOXSYNC_BACKLOG WHERE " + condition;
            command.Parameters.Add("@SERVERNAME", SqlDbType.NVarChar, 256);
            command.Parameters.Add("@DATABASENAME", SqlDbType.NVarChar, 256);
            command.Parameters.Add("@DOCUMENTID", SqlDbType.NVarChar, 256);

            command.Prepare();

            return command;
        }

        protected override SqlCeCommand CreateUpdateCmd()
        {
            SqlCeCommand command = Connection.CreateCommand();

            string condition = @"WorkServerName=@SERVERNAME AND WorkDatabaseName=@DATABASENAME AND DocumentId=@DOCUMENTID";
            // The increment is computed in SQL from the stored value, so no prior read is needed
            // and callers never pass a count.
            command.CommandText = "UPDATE MAILBOXSYNC_BACKLOG SET RetryCount=RetryCount + 1, LastRetryTime=@LASTRETRYTIME WHERE " + condition;
            command.Parameters.Add("@SERVERNAME", SqlDbType.NVarChar, 256);
            command.Parameters.Add("@DATABASENAME", SqlDbType.NVarChar, 256);
            command.Parameters.Add("@DOCUMENTID", SqlDbType.NVarChar, 256);
            command.Parameters.Add("@LASTRETRYTIME", SqlDbType.DateTime);

            command.Prepare();

            return command;
        }

        private SqlCeCommand CreateDeleteOverRetryCmd()
        {
            SqlCeCommand command = Connection.CreateCommand();

            // Uses >= so a row is removed as soon as its count reaches the limit, not only once it
            // exceeds it.
            command.CommandText = "DELETE FROM MAILBOXSYNC_BACKLOG WHERE RetryCount >= @RETRYCOUNT";
            command.Parameters.Add("@RETRYCOUNT", SqlDbType.Int);

            command.Prepare();

            return command;
        }

        private void AddInsertCmdParameters(SqlCeCommand command)
        {
            // Clearing first keeps a repeat call from adding a second set of same-named
            // parameters.
            command.Parameters.Clear();

            command.Parameters.Add("@SERVERNAME", SqlDbType.NVarChar, 256);
            command.Parameters.Add("@DATABASENAME", SqlDbType.NVarChar, 256);
            command.Parameters.Add("@FOLDERID", SqlDbType.NVarChar, 256);
            command.Parameters.Add("@DOCUMENTID", SqlDbType.NVarChar, 256);
            command.Parameters.Add("@CREATEDATE", SqlDbType.DateTime);
            command.Parameters.Add("@MESSAGEID", SqlDbType.NVarChar, 1024);
            command.Parameters.Add("@SUBJECT", SqlDbType.NVarChar, 1024);
            command.Parameters.Add("@SENTDATE", SqlDbType.DateTime);
            command.Parameters.Add("@RECEIVEDDATE", SqlDbType.DateTime);
            command.Parameters.Add("@SENDER", SqlDbType.NVarChar, 256);
            command.Parameters.Add("@EMAILTO", SqlDbType.NVarChar, 1024);
            command.Parameters.Add("@EMALCC", SqlDbType.NVarChar, 1024);
            command.Parameters.Add("@HAS_ATTACHMENTS", SqlDbType.Bit);
            command.Parameters.Add("@FILINGLOCATION", SqlDbType.NVarChar, 1024);
            command.Parameters.Add("@RETRYCOUNT", SqlDbType.Int);
            command.Parameters.Add("@ENTRYTIME", SqlDbType.DateTime);
            command.Parameters.Add("@LASTRETRYTIME", SqlDbType.DateTime);
        }

        private void SetInsertCmdParametersValues(SqlCeCommand command, string server, IWEmailProfile profile)
        {
            // Every parameter is reassigned for each item because the one cached command is reused
            // across the batch. A value left unset here would carry over from the previous item.
            command.Parameters["@SERVERNAME"].Value = server;
            command.Parameters["@DATABASENAME"].Value = profile.Database;
            command.Parameters["@DOCUMENTID"].Value = profile.ID;
            // FolderId and FilingLocation are always written as NULL on insert.
            command.Parameters["@FOLDERID"].Value = DBNull.Value;
            command.Parameters["@CREATEDATE"].Value = profile.CreateDate;
            // A null or empty message id or subject is stored as NULL, which Select leaves as an
            // unset field.
            if (!String.IsNullOrEmpty(profile.MsgId))
            {
                command.Parameters["@MESSAGEID"].Value = profile.MsgId;
            }
            else
            {
                command.Parameters["@MESSAGEID"].Value = DBNull.Value;
            }
            if (!String.IsNullOrEmpty(profile.Subject))
            {
                command.Parameters["@SUBJECT"].Value = profile.Subject;
            }
            else
            {
                command.Parameters["@SUBJECT"].Value = DBNull.Value;
            }
            command.Parameters["@SENTDATE"].Value = profile.SentDate;
            command.Parameters["@RECEIVEDDATE"].Value = profile.ReceivedDate;
            command.Parameters["@SENDER"].Value = ConvertToString(profile.From);
            command.Parameters["@EMAILTO"].Value = ConvertToString(profile.To);
            // A null or empty CC becomes NULL, while an empty From or To becomes an empty string
            // through ConvertToString.
            if (profile.CC != null && profile.CC.Length > 0)
            {
                command.Parameters["@EMALCC"].Value = ConvertToString(profile.CC);
            }
            else
            {
                command.Parameters["@EMALCC"].Value = DBNull.Value;
            }
            command.Parameters["@HAS_ATTACHMENTS"].Value = profile.HasAttachment;
            command.Parameters["@FILINGLOCATION"].Value = DBNull.Value;
            // New rows start at RetryCount 0. LastRetryTime copies the same EntryTime value, so
            // the two timestamps are equal at insert.
            command.Parameters["@RETRYCOUNT"].Value = 0;
            command.Parameters["@ENTRYTIME"].Value = DateTime.UtcNow;
            command.Parameters["@LASTRETRYTIME"].Value = command.Parameters["@ENTRYTIME"].Value;
        }

        /// <summary>
        /// Joins each entry's Address with commas and no spaces, and drops the Name. For example,
        /// addresses A and B give "A,B", and a null or empty array gives an empty string.
        /// </summary>
        private string ConvertToString(IWEmailAddress[] addresses)
        {
            StringBuilder sb = new StringBuilder();
            if (addresses != null && addresses.Length > 0)
            {
                for (int i = 0; i < addresses.Length; i++)
                {
                    if (i == addresses.Length - 1)
                    {
                        sb.Append(addresses[i].Address);
                    }
                    else
                    {
                        sb.Append(addresses[i].Address + ",");
                    }
                }
            }

            return sb.ToString();
        }

        protected override SqlCeCommand CreateCountCmd()
        {
            SqlCeCommand command = Connection.CreateCommand();
            // Counts every row in the table, regardless of server or database.
            command.CommandText = "SELECT COUNT(*) FROM MAILBOXSYNC_BACKLOG";

            command.Prepare();

            return command;
        }

        private SqlCeCommand CreateExistcmd()
        {
            SqlCeCommand command = Connection.CreateCommand();

            // The key columns match those used by the delete and update commands, so Exists and
            // Remove agree on what counts as the same entry.
            command.CommandText = "SELECT * FROM MAILBOXSYNC_BACKLOG WHERE EXISTS (SELECT SID FROM MAILBOXSYNC_BACKLOG WHERE WorkServerName=@SERVERNAME AND WorkDatabaseName=@DATABASENAME AND DocumentId=@DOCUMENTID)";
            command.Parameters.Add("@SERVERNAME", SqlDbType.NVarChar, 256);
            command.Parameters.Add("@DATABASENAME", SqlDbType.NVarChar, 256);
            command.Parameters.Add("@DOCUMENTID", SqlDbType.NVarChar, 256);

            command.Prepare();

            return command;
        }
    }
}
