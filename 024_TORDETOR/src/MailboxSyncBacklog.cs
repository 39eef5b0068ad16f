/*
 * Keeps a backlog of email documents in the SQLite table MAILBOXSYNC_BACKLOG, keyed
 * case-insensitively by server, database and document ID, with a retry counter per row. Add
 * inserts profiles not already present, and Select reads back the newest rows for a server and
 * database. UpdateRetryCount bumps the counter and stamps the retry time, and the two Remove
 * overloads delete rows either by key or once their counter reaches a limit. Each public operation
 * except Exists opens the connection if it is closed, runs its prepared command, logs and swallows
 * any exception, and closes the connection before returning. Batch operations run inside one
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Text;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.iwObjects;

namespace TORDETOR
{
    public class MailboxSyncBacklog : DBTableBase, IWMailboxSyncBacklog
    {
        /// <summary>
        /// Zero-based ordinals used by Select. They assume SELECT * returns the table's columns in
        /// exactly this order, starting with SID, so any change to the table's column order must be
        /// mirrored here.
        /// </summary>
        private enum COLUMN
        {
            SID = 0,
            SERVER,
            DATABASE,
            FOLDERID,
            DOCUMENTID,
            CREATEDATE,
            MSGID,
            SUBJECT,
            SENTDATE,
            RECEIVEDDATE,
            SENDER,
            EMAILTO,
            EMAILCC,
            HASATTACHMENTS,
            FILINGLOCATION,
            RETRYCOUNT,
            ENTRYTIME,
            LASTRETRYTIME
        }

        /// <summary>
        /// Placeholders for the insert. They pair by position with INSERTCMD_COLUMN, so the Nth
        /// name fills the Nth column. Each name must match one added in AddInsertCmdParameters.
        /// </summary>
        private readonly string PARAM_NAMES =
                                        @"@SERVERNAME, 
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
        /// Column list for the insert. SID is not listed, so its value is left to the table
        /// definition. The order must stay aligned with PARAM_NAMES.
        /// </summary>
        private readonly string INSERTCMD_COLUMN =
                                @"WorkServerName, 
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
        /// A separate instance built by CreateUpdateCmd, distinct from the base class's cached
        /// UpdateCmd, and used only by UpdateRetryCount.
        /// </summary>
        private SQLiteCommand _UpdateRetryCountCmd = null;
        private SQLiteCommand UpdateRetryCountCmd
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

        /// <summary>
        /// Built once on first use, like the base class commands. It deletes by retry threshold
        /// rather than by key.
        /// </summary>
        private SQLiteCommand _DeleteOverRetryCmd = null;
        private SQLiteCommand DeleteOverRetryCmd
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
        /// Lookup used by Exists, which Add also calls from inside its loop while its transaction
        /// is open. It is created from the same Connection as the other commands.
        /// </summary>
        private SQLiteCommand _ExistCmd = null;
        private SQLiteCommand ExistCmd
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

        /// <summary>
        /// Private, so instances come only from Create, which hands them out as the interface type.
        /// </summary>
        private MailboxSyncBacklog(object connection) : base(connection)
        {
        }
        public static IWMailboxSyncBacklog Create(object connection)
        {
            return new MailboxSyncBacklog(connection);
        }
        /// <summary>
        /// Inserts each candidate that Exists does not find, all in one transaction. It returns
        /// true when candidates are null or empty, because nothing is done. It returns false only
        /// when an exception was raised; the transaction is then disposed without Commit, so that
        /// batch's inserts are rolled back.
        /// </summary>
        public bool Add(string server, IWEmailProfile[] candidates)
        {
            Log.TraceEnter();
            bool bRet = true;
            int totalAffected = 0;

            try
            {
                if (candidates != null && candidates.Length > 0)
                {
                    if (InsertCmd.Connection.State == ConnectionState.Closed)
                    {
                        InsertCmd.Connection.Open();
                    }
                    using (var transaction = InsertCmd.Connection.BeginTransaction())
                    {
                        foreach (var profile in candidates)
                        {
                            // Skips documents already in the backlog. An earlier insert in this
                            // same transaction is visible to Exists, so a document listed twice in
                            // candidates is inserted once.
                            if (Exists(server, profile.Database, profile.ID))
                            {
                                // the one already existed
                                continue;
                            }

                            SetInsertCmdParametersValues(InsertCmd, server, profile);

                            // Parameters are overwritten for every candidate, so one prepared
                            // command serves the whole batch.
                            totalAffected += InsertCmd.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                bRet = false;
                WProdCloudLog.PublishException(ExceptionType.ex_iw_sqlite_failed, ex, "failed to insert records: " + ex.Message);
            }
            // Reached on success and failure alike, so the connection does not stay open after
            // Add.
            InsertCmd.Connection.Close();

            Log.TraceExit();
            return bRet;
        }

        /// <summary>
        /// Deletes, in one transaction, the row matching the server, database and each candidate's
        /// ID, compared without case. An ID with no matching row deletes nothing and is not an
        /// error. Returns true for null or empty input, and false only after a logged exception, in
        /// which case the uncommitted batch is rolled back.
        /// </summary>
        public bool Remove(string server, IWEmailProfile[] candidates)
        {
            Log.TraceEnter();
            bool bRet = true;

            try
            {
                if (candidates != null && candidates.Length > 0)
                {
                    if (DeleteCmd.Connection.State == ConnectionState.Closed)
                    {
                        DeleteCmd.Connection.Open();
                    }
                    using (var transaction = DeleteCmd.Connection.BeginTransaction())
                    {
                        foreach (var profile in candidates)
                        {
                            DeleteCmd.Parameters["@SERVERNAME"].Value = server;
                            DeleteCmd.Parameters["@DATABASENAME"].Value = profile.Database;
                            DeleteCmd.Parameters["@DOCUMENTID"].Value = profile.ID;

                            DeleteCmd.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                bRet = false;
                WProdCloudLog.PublishException(ExceptionType.ex_iw_sqlite_failed, ex, "failed to remove records: " + ex.Message);
            }
            DeleteCmd.Connection.Close();

            Log.TraceExit();
            return bRet;
        }

        /// <summary>
        /// Purges every row whose RetryCount is at or above retryCount. For example, retryCount 3
        /// deletes rows retried 3 or more times and keeps those at 0, 1 or 2. Failures are only
        /// logged; the caller gets no result.
        /// </summary>
        public void Remove(int retryCount)
        {
            Log.TraceEnter();

            try
            {
                if (DeleteOverRetryCmd.Connection.State == ConnectionState.Closed)
                {
                    DeleteOverRetryCmd.Connection.Open();
                }
                DeleteOverRetryCmd.Parameters["@RETRYCOUNT"].Value = retryCount;

                DeleteOverRetryCmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ex_iw_sqlite_failed, ex, "failed to remove records: " + ex.Message);
            }
            DeleteOverRetryCmd.Connection.Close();

            Log.TraceExit();
        }

        /// <summary>
        /// Returns up to count rows for the server and database, newest CreateDate first. On
        /// failure it returns whatever rows were read before the exception, possibly none. The
        /// result is an array, not null.
        /// </summary>
        public IWEmailProfile[] Select(string server, string database, int count)
        {
            Log.TraceEnter();

            List<IWEmailProfile> profiles = new List<IWEmailProfile>();

            try
            {
                if (SelectCmd.Connection.State == ConnectionState.Closed)
                {
                    SelectCmd.Connection.Open();
                }
                // Bound into LIMIT. In SQLite a negative limit means no limit, so a negative count
                // returns every matching row.
                SelectCmd.Parameters["@COUNT"].Value = count;
                SelectCmd.Parameters["@SERVERNAME"].Value = server;
                SelectCmd.Parameters["@DATABASENAME"].Value = database;

                using (SQLiteDataReader dataReader = SelectCmd.ExecuteReader())
                {
                    while (dataReader.Read())
                    {
                        // Each date read back is tagged DateTimeKind.Utc. SpecifyKind only sets
                        // the kind and does not shift the stored value.
                        WEmailDocument profile = new WEmailDocument
                        {
                            ServerName = dataReader.GetString((int)COLUMN.SERVER),
                            Database = dataReader.GetString((int)COLUMN.DATABASE),
                            ID = dataReader.GetString((int)COLUMN.DOCUMENTID),
                            CreateDate = DateTime.SpecifyKind(dataReader.GetDateTime((int)COLUMN.CREATEDATE), DateTimeKind.Utc)
                        };

                        // Message ID, subject and CC are written as NULL when empty, so they are
                        // read only when present and otherwise keep the object's default.
                        if (!dataReader.IsDBNull((int)COLUMN.MSGID))
                        {
                            profile.MsgId = dataReader.GetString((int)COLUMN.MSGID);
                        }

                        if (!dataReader.IsDBNull((int)COLUMN.SUBJECT))
                        {
                            profile.Subject = dataReader.GetString((int)COLUMN.SUBJECT);
                        }

                        profile.SentDate = DateTime.SpecifyKind(dataReader.GetDateTime((int)COLUMN.SENTDATE), DateTimeKind.Utc);
                        profile.ReceivedDate = DateTime.SpecifyKind(dataReader.GetDateTime((int)COLUMN.RECEIVEDDATE), DateTimeKind.Utc);

                        // Sender and recipients are stored as one comma-joined address string, so
                        // each comes back as a single WEmailAddress whose Name and Address both
                        // hold that whole string. For example, To stored as "a@x,b@y" yields one
                        // entry with Address "a@x,b@y".
                        profile.From = new WEmailAddress[] { new WEmailAddress { Name = dataReader.GetString((int)COLUMN.SENDER),
                                                                                 Address = dataReader.GetString((int)COLUMN.SENDER) } };
                        profile.To = new WEmailAddress[] { new WEmailAddress { Name = dataReader.GetString((int)COLUMN.EMAILTO),
                                                                               Address = dataReader.GetString((int)COLUMN.EMAILTO) } };
                        if (!dataReader.IsDBNull((int)COLUMN.EMAILCC))
                        {
                            profile.CC = new WEmailAddress[] { new WEmailAddress { Name = dataReader.GetString((int)COLUMN.EMAILCC),
                                                                                   Address = dataReader.GetString((int)COLUMN.EMAILCC) } };
                        }
                        profile.HasAttachment = dataReader.GetBoolean((int)COLUMN.HASATTACHMENTS);

                        profiles.Add(profile);
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.ex_iw_sqlite_failed, ex, "failed to select records: " + ex.Message);
            }
            // Closed after success or failure, before the collected rows are returned.
            SelectCmd.Connection.Close();

            Log.TraceExit();

            return profiles.ToArray();
        }

        /// <summary>
        /// Adds one to RetryCount and sets LastRetryTime for each candidate's row, all in one
        /// transaction. Every row in the batch is stamped with the same UTC time, taken once before
        /// the loop. Rows not found are unaffected, and the return value follows the same rules as
        /// Add.
        /// </summary>
        public bool UpdateRetryCount(string server, IWEmailProfile[] candidates)
        {
            Log.TraceEnter();
            bool bRet = true;

            try
            {
                if (candidates != null && candidates.Length > 0)
                {
                    if (UpdateRetryCountCmd.Connection.State == ConnectionState.Closed)
                    {
                        UpdateRetryCountCmd.Connection.Open();
                    }
                    using (var transaction = UpdateRetryCountCmd.Connection.BeginTransaction())
                    {
                        DateTime retryTime = DateTime.UtcNow;
                        foreach (var profile in candidates)
                        {
                            UpdateRetryCountCmd.Parameters["@SERVERNAME"].Value = server;
                            UpdateRetryCountCmd.Parameters["@DATABASENAME"].Value = profile.Database;
                            UpdateRetryCountCmd.Parameters["@DOCUMENTID"].Value = profile.ID;
                            UpdateRetryCountCmd.Parameters["@LASTRETRYTIME"].Value = retryTime;

                            UpdateRetryCountCmd.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                bRet = false;
                WProdCloudLog.PublishException(ExceptionType.ex_iw_sqlite_failed, ex, "failed to update retry counts: " + ex.Message);
            }
            UpdateRetryCountCmd.Connection.Close();

            Log.TraceExit();
            return bRet;
        }

        /// <summary>
        /// Returns true when a row matches the key, and false when none does or the query throws.
        /// It neither opens nor closes the connection, so the caller has it open first, as Add
        /// does.
        /// </summary>
        public bool Exists(string server, string database, string documentId)
        {
            Log.TraceEnter();

            bool bRet = false;
            try
            {
                ExistCmd.Parameters["@SERVERNAME"].Value = server;
                ExistCmd.Parameters["@DATABASENAME"].Value = database;
                ExistCmd.Parameters["@DOCUMENTID"].Value = documentId;

                using (SQLiteDataReader dataReader = ExistCmd.ExecuteReader())
                {
                    // The outer query returns table rows only when the EXISTS subquery matches, so
                    // a successful first Read means the key is present.
                    bRet = dataReader.Read();
                }
            }
            catch (Exception ex)
            {
                bRet = false;
                WProdCloudLog.PublishException(ExceptionType.ex_iw_sqlite_failed, ex, "failed to check exists: " + ex.Message);
            }

            Log.TraceExit();
            return bRet;
        }

        /// <summary>
        /// INSERT OR IGNORE makes SQLite skip a row that violates a table constraint instead of
        /// failing the batch. It works alongside the Exists check in Add.
        /// </summary>
        protected override SQLiteCommand CreateInsertCmd()
        {
            var insertCmd = Connection.CreateCommand() as SQLiteCommand;
            insertCmd.CommandText = "INSERT OR IGNORE INTO MAILBOXSYNC_BACKLOG (" + INSERTCMD_COLUMN + ") VALUES (" + PARAM_NAMES + ")";
            AddInsertCmdParameters(insertCmd);
            insertCmd.Prepare();

            return insertCmd;
        }

        protected override SQLiteCommand CreateSelectCmd()
        {
            var selectCmd = Connection.CreateCommand() as SQLiteCommand;
            // COLLATE NOCASE folds ASCII letter case, so "Srv1" and "SRV1" select the same rows.
            // The delete, update and exists filters compare the same way.
            string filter = @"WorkServerName=@SERVERNAME COLLATE NOCASE AND WorkDatabaseName=@DATABASENAME COLLATE NOCASE";

            selectCmd.CommandText = "SELECT * FROM MAILBOXSYNC_BACKLOG WHERE " + filter + 
                                    " ORDER BY CreateDate DESC LIMIT (@COUNT) ";
            selectCmd.Parameters.Add("@COUNT", DbType.Int64);
            selectCmd.Parameters.Add("@SERVERNAME", DbType.String, 256);
            selectCmd.Parameters.Add("@DATABASENAME", DbType.String, 256);

            selectCmd.Prepare();

            return selectCmd;
        }

        /// <summary>
        /// Deletes by the full three-part key, so each execution removes only the rows of one
        /// document in one server and database.
        /// </summary>
        protected override SQLiteCommand CreateDeleteCmd()
        {
            var deleteCmd = Connection.CreateCommand() as SQLiteCommand;
            string filter = @"WorkServerName=@SERVERNAME COLLATE NOCASE AND WorkDatabaseName=@DATABASENAME COLLATE NOCASE AND DocumentId=@DOCUMENTID COLLATE NOCASE";

            deleteCmd.CommandText = "DELETE FROM MAILBOXSYNC_BACKLOG WHERE " + filter;
            deleteCmd.Parameters.Add("@SERVERNAME", DbType.String, 256);
            deleteCmd.Parameters.Add("@DATABASENAME", DbType.String, 256);
            deleteCmd.Parameters.Add("@DOCUMENTID", DbType.String, 256);

            deleteCmd.Prepare();

            return deleteCmd;
        }

        /// <summary>
        /// The increment is done in SQL, so each execution raises the stored count by exactly one,
        /// whatever the caller holds.
        /// </summary>
        protected override SQLiteCommand CreateUpdateCmd()
        {
            var updateCmd = Connection.CreateCommand() as SQLiteCommand;
            string filter = @"WorkServerName=@SERVERNAME COLLATE NOCASE AND WorkDatabaseName=@DATABASENAME COLLATE NOCASE AND DocumentId=@DOCUMENTID COLLATE NOCASE";

            updateCmd.CommandText = "UPDATE MAILBOXSYNC_BACKLOG SET RetryCount=RetryCount + 1, LastRetryTime=@LASTRETRYTIME WHERE " + filter;
            updateCmd.Parameters.Add("@SERVERNAME", DbType.String, 256);
            updateCmd.Parameters.Add("@DATABASENAME", DbType.String, 256);
            updateCmd.Parameters.Add("@DOCUMENTID", DbType.String, 256);
            updateCmd.Parameters.Add("@LASTRETRYTIME", DbType.DateTime);

            updateCmd.Prepare();

            return updateCmd;
        }

        /// <summary>
        /// Threshold delete used by Remove(int). It has no server or database filter, so it applies
        /// to the whole table.
        /// </summary>
        private SQLiteCommand CreateDeleteOverRetryCmd()
        {
            var deleteCmd = Connection.CreateCommand() as SQLiteCommand;

            deleteCmd.CommandText = "DELETE FROM MAILBOXSYNC_BACKLOG WHERE RetryCount >= @RETRYCOUNT";
            deleteCmd.Parameters.Add("@RETRYCOUNT", DbType.Int64);

            deleteCmd.Prepare();

            return deleteCmd;
        }

        /// <summary>
        /// Clears the collection first so it holds exactly these seventeen parameters, each named
        /// to match PARAM_NAMES.
        /// </summary>
        private void AddInsertCmdParameters(SQLiteCommand command)
        {
            command.Parameters.Clear();
            command.Parameters.Add("@SERVERNAME", DbType.String, 256);
            command.Parameters.Add("@DATABASENAME", DbType.String, 256);
            command.Parameters.Add("@FOLDERID", DbType.String, 256);
            command.Parameters.Add("@DOCUMENTID", DbType.String, 256);
            command.Parameters.Add("@CREATEDATE", DbType.DateTime);
            command.Parameters.Add("@MESSAGEID", DbType.String, 1024);
            command.Parameters.Add("@SUBJECT", DbType.String, 1024);
            command.Parameters.Add("@SENTDATE", DbType.DateTime);
            command.Parameters.Add("@RECEIVEDDATE", DbType.DateTime);
            command.Parameters.Add("@SENDER", DbType.String, 256);
            command.Parameters.Add("@EMAILTO", DbType.String, 1024);
            command.Parameters.Add("@EMALCC", DbType.String, 1024);
            command.Parameters.Add("@HAS_ATTACHMENTS", DbType.Boolean);
            command.Parameters.Add("@FILINGLOCATION", DbType.String, 1024);
            command.Parameters.Add("@RETRYCOUNT", DbType.Int64);

            command.Parameters.Add("@ENTRYTIME", DbType.DateTime);
            command.Parameters.Add("@LASTRETRYTIME", DbType.DateTime);
        }

        /// <summary>
        /// Fills every insert parameter for one profile. Folder ID and filing location are always
        /// NULL, and the retry count starts at 0. An empty message ID, subject or CC becomes NULL,
        /// which Select checks for.
        /// </summary>
        private void SetInsertCmdParametersValues(SQLiteCommand command, string server, IWEmailProfile profile)
        {
            command.Parameters["@SERVERNAME"].Value = server;
            command.Parameters["@DATABASENAME"].Value = profile.Database;
            command.Parameters["@DOCUMENTID"].Value = profile.ID;

            command.Parameters["@FOLDERID"].Value = DBNull.Value;

            command.Parameters["@CREATEDATE"].Value = profile.CreateDate;
            if(!string.IsNullOrEmpty(profile.MsgId))
            {
                command.Parameters["@MESSAGEID"].Value = profile.MsgId;
            }
            else
            {
                command.Parameters["@MESSAGEID"].Value = DBNull.Value;
            }
            if (!string.IsNullOrEmpty(profile.Subject))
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
            command.Parameters["@RETRYCOUNT"].Value = 0;

            command.Parameters["@ENTRYTIME"].Value = DateTime.UtcNow;
            // Copied from EntryTime so both columns hold the same instant rather than two separate
            // UtcNow readings.
            command.Parameters["@LASTRETRYTIME"].Value = command.Parameters["@ENTRYTIME"].Value;
        }

        /// <summary>
        /// Joins the Address of each entry with commas and no spaces, ignoring Name. Null or empty
        /// input gives an empty string, and a single entry gives its address alone. For example,
        /// entries a@x and b@y become "a@x,b@y".
        /// </summary>
        private string ConvertToString(IWEmailAddress[] addresses)
        {
            StringBuilder sb = new StringBuilder();
            if(addresses != null && addresses.Length > 0)
            {
                for(int i = 0; i < addresses.Length; i++)
                {
                    if(i == addresses.Length - 1)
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

        /// <summary>
        /// Counts every row in the table, with no server or database filter.
        /// </summary>
        protected override SQLiteCommand CreateCountCmd()
        {
            SQLiteCommand countCmd = Connection.CreateCommand() as SQLiteCommand;
            countCmd.CommandText = "SELECT COUNT(*) FROM MAILBOXSYNC_BACKLOG";

            countCmd.Prepare();

            return countCmd;
        }

        /// <summary>
        /// Looks up by the same case-insensitive three-part key as the delete and update commands.
        /// </summary>
        private SQLiteCommand CreateExistcmd()
        {
            SQLiteCommand existsCmd = Connection.CreateCommand() as SQLiteCommand;
            existsCmd.CommandText = "SELECT * FROM MAILBOXSYNC_BACKLOG WHERE EXISTS (SELECT SID FROM MAILBOXSYNC_BACKLOG WHERE WorkServerName=@SERVERNAME COLLATE NOCASE AND WorkDatabaseName=@DATABASENAME COLLATE NOCASE AND DocumentId=@DOCUMENTID COLLATE NOCASE)";
            existsCmd.Parameters.Add("@SERVERNAME", DbType.String, 256);
            existsCmd.Parameters.Add("@DATABASENAME", DbType.String, 256);
            existsCmd.Parameters.Add("@DOCUMENTID", DbType.String, 256);

            existsCmd.Prepare();

            return existsCmd;
        }
    }
}
