/*
 * Keeps the local SQL Server Compact store of pending filing work: filing e-mails, filing tasks,
 * sent items and tracker jobs. CreateFilingEmail, GetFilingTaskId and CreateFilingTask use the
 * shared _sqlceConnectionObject as it stands; they neither take m_oMutex nor open the connection.
 * The public readers take m_oMutex, call InitializeDb when _DatabaseInitialized is false, open the
 * connection if it is closed, and release the mutex in finally. GetFilingTasks and GetSentItems
 * fold joined rows into one Hashtable per request ID, GetAllFilingTasks builds a flat FilingTasks
 * list, and the tracker and retry methods hand the open connection to Table helpers. Errors are
 * logged and not rethrown, so callers get an empty, null, -1 or false result instead of an
 * exception.
 */
using dalveMexObjects;
using daldaTia.iwObjects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using daldaTia;

using IDictionary = System.Collections.IDictionary;

namespace TORVARO
{
    public partial class DbAccessIman : IDisposable
    {
        /// <summary>
        /// Inserts one FILING_EMAILS row inside a serializable transaction, then reads back its SID
        /// by RequestID and EMail and returns it as a string. The result is an empty string when
        /// either key is empty, the connection is null, no row matches, or any exception occurs.
        /// retCode receives the ExecuteNonQuery row count and is left as passed in when the insert
        /// is skipped or fails. The method does not open the connection or take m_oMutex itself.
        /// </summary>
        protected string CreateFilingEmail(string strRequestId, string emailEntryId, string emailSearchKey, ref int retCode)
        {
            // Stays empty unless the read-back query finds a row, so callers can test for
            // string.Empty to detect failure.
            string filingEmailId = string.Empty;

            try
            {
                // Only the request ID and e-mail entry ID are required; a null search key is
                // allowed and is stored as an empty string below.
                if (!string.IsNullOrEmpty(strRequestId) && !string.IsNullOrEmpty(emailEntryId) && _sqlceConnectionObject != null)
                {
                    using (SqlCeCommand sqlceCommandObject = _sqlceConnectionObject.CreateCommand())
                    {

                        // The transaction is created from the same connection, and the command is
                        // enlisted in it at the next lines so the insert and its commit or
                        // rollback apply together.
                        using (SqlCeTransaction sqlceTransaction = _sqlceConnectionObject.BeginTransaction(IsolationLevel.Serializable))
                        {
                            sqlceCommandObject.Connection = _sqlceConnectionObject;
                            sqlceCommandObject.Transaction = sqlceTransaction;
                            sqlceCommandObject.CommandText = "INSERT INTO FILING_EMAILS(RequestID, EMail, SearchKey) VALUES (@RequestID, @EMail, @SearchKey)";
                            sqlceCommandObject.Parameters.AddWithValue("@RequestID", strRequestId);
                            sqlceCommandObject.Parameters.AddWithValue("@EMail", emailEntryId);
                            // The object cast lets ?? turn a null search key into string.Empty, so
                            // this path never passes a null value for SearchKey.
                            sqlceCommandObject.Parameters.AddWithValue("@SearchKey", (object)emailSearchKey ?? string.Empty);
                            try
                            {
                                DbAccessLog.Write(LOG_LEVEL.INFO, sqlceCommandObject.CommandText);
                                // For a single-row INSERT this count is 1 on success.
                                retCode = sqlceCommandObject.ExecuteNonQuery();
                            }
                            catch (SqlCeException sqlceException)
                            {
                                // An exception with native error 25016 is neither rolled back nor
                                // rethrown: control falls through to Commit and then to the
                                // SELECT, so the SID of the row already matching RequestID and
                                // EMail is returned, and retCode keeps its incoming value.
                                if (sqlceException.NativeError != 25016)
                                {
                                    if (sqlceTransaction != null)
                                    {
                                        // Any other database error rolls the insert back before
                                        // rethrowing; the rethrow is caught by the outer handler,
                                        // which logs it and makes the method return an empty
                                        // string.
                                        sqlceTransaction.Rollback();
                                    }

                                    DbAccessLog.Write(LOG_LEVEL.ERROR, sqlceException.Message + " " + sqlceCommandObject.CommandText + " occured on InsertIntoLocationTables.");
                                    throw;
                                }
                            }
                            // Reached after a successful insert or after a swallowed 25016 error;
                            // in both cases the transaction is committed before the lookup runs.
                            sqlceTransaction.Commit();
                        }

                    }

                    // The lookup uses a fresh command outside the committed transaction, keyed by
                    // the same RequestID and EMail values that were just inserted.
                    using (SqlCeCommand sqlceCommandObject = _sqlceConnectionObject.CreateCommand())
                    {
                        sqlceCommandObject.Connection = _sqlceConnectionObject;
                        sqlceCommandObject.CommandText = "SELECT SID FROM FILING_EMAILS with (nolock) WHERE RequestID = @RequestID and EMail = @EMail";
                        sqlceCommandObject.Parameters.AddWithValue("@RequestID", strRequestId);
                        sqlceCommandObject.Parameters.AddWithValue("@EMail", emailEntryId);
                        using (SqlCeDataReader sqlceDataReader = sqlceCommandObject.ExecuteReader())
                        {
                            // If several rows match, each read overwrites filingEmailId, so the
                            // SID of the last row returned wins; with no rows the empty string
                            // stays.
                            while (sqlceDataReader.Read())
                            {
                                // Get the ID of the inserted record
                                filingEmailId = sqlceDataReader["SID"].ToString();
                            }
                            sqlceDataReader.Close();
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // Exceptions are logged and swallowed, including rethrown insert errors, so the
                // caller sees only the empty return value.
                DbAccessLog.Write(LOG_LEVEL.ERROR, "CreateFilingEmail Error: " + e.ToString());
            }
            return filingEmailId;
        }

        /// <summary>
        /// Looks up the FILING_TASKS SID for a request, e-mail and location triple and returns it
        /// as an int. It returns -1 when any argument is null or empty, the connection is null, no
        /// row matches or an exception is thrown; for example keys "12", "5", "3" with no matching
        /// row give -1. It does not lock, open or close the connection.
        /// </summary>
        protected int GetFilingTaskId(string strRequestId, string strEMailID, string strLocationId)
        {
            // -1 is the not-found value; a real SID is assumed positive, as
            // IncrementEMTaskRetryCount rejects values of 0 or less.
            int filingTaskId = -1;
            try
            {
                // Invalid input is logged at INFO level and falls through to return -1 without
                // touching the database.
                if (string.IsNullOrEmpty(strRequestId) || string.IsNullOrEmpty(strEMailID) || string.IsNullOrEmpty(strLocationId))
                {
                    DbAccessLog.Write(LOG_LEVEL.INFO, "dbAccessIman.GetFilingTaskId: Invalid input parameters");
                }
                else if (_sqlceConnectionObject == null)
                {
                    DbAccessLog.Write(LOG_LEVEL.INFO, "dbAccessIman.GetFilingTaskId: _sqlceConnectionObject is null");
                }
                else
                {

                    using (SqlCeCommand sqlceCommandObject = _sqlceConnectionObject.CreateCommand())
                    {
                        sqlceCommandObject.Connection = _sqlceConnectionObject;
                        sqlceCommandObject.CommandText = "SELECT SID FROM FILING_TASKS with (nolock) WHERE RequestID = @RequestID and EMailID = @EMailID and LocationID = @LocationID";
                        sqlceCommandObject.Parameters.AddWithValue("@RequestID", strRequestId);
                        sqlceCommandObject.Parameters.AddWithValue("@EMailID", strEMailID);
                        sqlceCommandObject.Parameters.AddWithValue("@LocationID", strLocationId);
                        using (SqlCeDataReader sqlceDataReader = sqlceCommandObject.ExecuteReader())
                        {
                            // When more than one row matches, the last SID read is returned; a SID
                            // that is not numeric makes Convert.ToInt32 throw, which is logged
                            // below and leaves the last value already assigned.
                            while (sqlceDataReader.Read())
                            {
                                // Get the ID of the inserted record
                                filingTaskId = Convert.ToInt32(sqlceDataReader["SID"].ToString());
                            }
                            sqlceDataReader.Close();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is not rethrown; whatever filingTaskId held at that point, usually
                // -1, is returned.
                DbAccessLog.Write(LOG_LEVEL.ERROR, "GetFilingTaskId Error: " + e.ToString());
            }
            return filingTaskId;
        }

        /// <summary>
        /// Inserts one FILING_TASKS row for the request, e-mail and location IDs with RetryCount 0
        /// and TaskStatus 0, the status the GetFilingTasks and GetAllFilingTasks queries select on.
        /// It returns no SID; GetFilingTaskId with the same three keys retrieves it. The
        /// transaction, 25016 handling and retCode behave as in CreateFilingEmail, and any
        /// exception is logged and swallowed.
        /// </summary>
        protected void CreateFilingTask(string strRequestId, string strEMailID, string strLocationId, ref int retCode)
        {
            try
            {
                if (!string.IsNullOrEmpty(strRequestId) && !string.IsNullOrEmpty(strEMailID) && !string.IsNullOrEmpty(strLocationId) && _sqlceConnectionObject != null)
                {
                    using (SqlCeCommand sqlceCommandObject = _sqlceConnectionObject.CreateCommand())
                    {

                        using (SqlCeTransaction sqlceTransaction = _sqlceConnectionObject.BeginTransaction(IsolationLevel.Serializable))
                        {
                            sqlceCommandObject.Connection = _sqlceConnectionObject;
                            sqlceCommandObject.Transaction = sqlceTransaction;
                            // Both values are concatenated into the SQL text rather than bound as
                            // parameters; with 0 and "0" the VALUES list ends as
                            // "@LocationID,0,0)".
                            int retryCount = 00;
                            string TaskStatus = "0";
                            sqlceCommandObject.CommandText = "INSERT INTO FILING_TASKS(RequestID, EMailID, LocationID, RetryCount, TaskStatus) VALUES (@RequestID, @EMailID, @LocationID," + retryCount + "," + TaskStatus + ")";
                            sqlceCommandObject.Parameters.AddWithValue("@RequestID", strRequestId);
                            sqlceCommandObject.Parameters.AddWithValue("@EMailID", strEMailID);
                            sqlceCommandObject.Parameters.AddWithValue("@LocationID", strLocationId);
                            try
                            {
                                DbAccessLog.Write(LOG_LEVEL.INFO, sqlceCommandObject.CommandText);
                                retCode = sqlceCommandObject.ExecuteNonQuery();
                            }
                            catch (SqlCeException sqlceException)
                            {
                                // A 25016 error is swallowed and the transaction still commits;
                                // every other SqlCeException rolls back, is logged with its full
                                // text and is rethrown to the outer catch.
                                if (sqlceException.NativeError != 25016)
                                {
                                    if (sqlceTransaction != null)
                                    {
                                        sqlceTransaction.Rollback();
                                    }

                                    DbAccessLog.Write(LOG_LEVEL.ERROR, sqlceException.ToString() + " " + sqlceCommandObject.CommandText);
                                    throw;
                                }
                            }
                            // Commit runs after a successful insert and after a swallowed 25016
                            // error.
                            sqlceTransaction.Commit();
                        }

                    }
                }
            }
            catch (Exception e)
            {
                // The outer catch ends the method without rethrowing, so a failed insert is
                // visible to the caller only through retCode keeping its incoming value.
                DbAccessLog.Write(LOG_LEVEL.ERROR, "GetFilingTaskId Error: " + e.ToString());
            }
        }

        /// <summary>
        /// Function to get Filing TAsks and populate it in Dictionary
        /// </summary>
        public Dictionary<int, System.Collections.Hashtable> GetFilingTasks(int nLastRequestID, int nMaxRows, int nRetryCount, bool bSentItem = false)
        {
            // Returns pending filing work grouped by request ID. Each value Hashtable holds
            // "EMails", a List<Hashtable> with one entry per joined row carrying EMail, SearchKey,
            // RetryCount and RequestTime strings, "Monikers", a list of distinct location
            // monikers, and FolderEntryID, StoreEntryID, ServerName and FilingOptions taken from
            // the request's first row. Only tasks with taskstatus 0 and RetryCount not above
            // nRetryCount, on requests whose TaskStatus is 0, are included. An empty dictionary
            // comes back on no rows, failed initialization or an error.
            Dictionary<int, System.Collections.Hashtable> filingTasks = new Dictionary<int, System.Collections.Hashtable>();
            // The mutex is taken before the try block, and the finally block releases it on every
            // exit, including the early return when initialization fails.
            m_oMutex.WaitOne();
            String strPrintMessage = "************** GetFilingTasks Start **************";
            DbAccessLog.Write(LOG_LEVEL.INFO, strPrintMessage);
            
            try
            {
                string strSqlSelectCmd = "";

                // A value of 0 or less means no upper bound on request SIDs; a positive value
                // restricts requests to SIDs up to and including it.
                if (nLastRequestID <= 0)
                {
                    if (bSentItem)
                    {
                        // With bSentItem set, the subquery additionally requires fr.SentItem = 1,
                        // limiting the result to sent-item requests.
                        strSqlSelectCmd = "SELECT DISTINCT ft.requestId, ft.RetryCount, fe.Email, fe.SearchKey, fl.moniker, fr.folderEntryId, fr.StoreEntryID, fr.ServerName, fr.FilingOptions, fr.RequestTime from " +
"Filing_Tasks ft with(nolock), Filing_Emails fe with(nolock), Filing_Locations fl with(nolock), Filing_Request fr with(nolock) " +
" where ft.taskstatus = 0 and ft.RetryCount <= {0} and fe.sid = ft.emailId and fl.sid = ft.locationid and ft.requestId = fr.sid" +
" and fr.SID in (select distinct SID from Filing_Request with (nolock) where TaskStatus = 0 and fr.SentItem = 1) order by RequestID ASC";

                        // The retry limit is inlined as text; nRetryCount 3 produces
                        // "ft.RetryCount <= 3" in the WHERE clause.
                        strSqlSelectCmd = string.Format(strSqlSelectCmd, nRetryCount);
                    }
                    else
                    {
                        strSqlSelectCmd = "SELECT DISTINCT ft.requestId, ft.RetryCount, fe.Email, fe.SearchKey, fl.moniker, fr.folderEntryId, fr.StoreEntryID, fr.ServerName, fr.FilingOptions, fr.RequestTime from " +
"Filing_Tasks ft with(nolock), Filing_Emails fe with(nolock), Filing_Locations fl with(nolock), Filing_Request fr with(nolock) " +
" where ft.taskstatus = 0 and ft.RetryCount <= {0} and fe.sid = ft.emailId and fl.sid = ft.locationid and ft.requestId = fr.sid" +
" and fr.SID in (select distinct SID from Filing_Request with (nolock) where TaskStatus = 0) order by RequestID ASC";

                        strSqlSelectCmd = string.Format(strSqlSelectCmd, nRetryCount);
                    }
                }
                else
                {
                    if (bSentItem)
                    {
                        strSqlSelectCmd = "SELECT DISTINCT ft.requestId, ft.RetryCount, fe.Email, fe.SearchKey, fl.moniker, fr.folderEntryId, fr.StoreEntryID, fr.ServerName, fr.FilingOptions, fr.RequestTime from " +
"Filing_Tasks ft with(nolock), Filing_Emails fe with(nolock), Filing_Locations fl with(nolock), Filing_Request fr with(nolock) " +
" where ft.taskstatus = 0 and ft.RetryCount <= {0} and fe.sid = ft.emailId and fl.sid = ft.locationid and ft.requestId = fr.sid" +
" and fr.SID in (select distinct SID from Filing_Request with (nolock) where TaskStatus = 0 and sid <= {1} and fr.SentItem = 1) order by RequestID ASC";

                        // Two placeholders are filled here: nRetryCount 3 and nLastRequestID 40
                        // give "ft.RetryCount <= 3" and "sid <= 40".
                        strSqlSelectCmd = string.Format(strSqlSelectCmd, nRetryCount, nLastRequestID);
                    }
                    else
                    {
                        strSqlSelectCmd = "SELECT DISTINCT ft.requestId, ft.RetryCount, fe.Email, fe.SearchKey, fl.moniker, fr.folderEntryId, fr.StoreEntryID, fr.ServerName, fr.FilingOptions, fr.RequestTime from " +
"Filing_Tasks ft with(nolock), Filing_Emails fe with(nolock), Filing_Locations fl with(nolock), Filing_Request fr with(nolock) " +
" where ft.taskstatus = 0 and ft.RetryCount <= {0} and fe.sid = ft.emailId and fl.sid = ft.locationid and ft.requestId = fr.sid" +
" and fr.SID in (select distinct SID from Filing_Request with (nolock) where TaskStatus = 0 and sid <= {1}) order by RequestID ASC";

                        strSqlSelectCmd = string.Format(strSqlSelectCmd, nRetryCount, nLastRequestID);
                    }
                }
                // InitializeDb is tried only when the database is not yet marked initialized; if
                // it fails, the empty dictionary is returned and the finally block still closes
                // the connection and releases the mutex.
                if (!_DatabaseInitialized && !InitializeDb())
                {
                    return filingTasks;
                }
                // The connection is opened only if closed, yet the finally block closes it
                // unconditionally, so a connection that was already open on entry is left closed
                // on exit.
                if (_sqlceConnectionObject.State == ConnectionState.Closed)
                {
                    _sqlceConnectionObject.Open();
                }

                using (SqlCeCommand sqlceCommand = _sqlceConnectionObject.CreateCommand())
                {
                    sqlceCommand.CommandText = strSqlSelectCmd;
                    using (SqlCeDataAdapter sqlceDataAdapter = new SqlCeDataAdapter(sqlceCommand))
                    {
                        using (DataSet sqlceDataSet = new DataSet())
                        {

                            sqlceDataAdapter.Fill(sqlceDataSet);
                            // Fill puts the query result into Tables[0]; an empty result is logged
                            // as a warning rather than treated as an error.
                            int nRowCount = sqlceDataSet.Tables[0].Rows.Count;
                            if (nRowCount > 0)
                            {
                                int irow = 0;
                                Hashtable requestData = null;
                                for (; irow < nRowCount; irow++)
                                {
                                    // bFirstOne records whether this row is the first one seen for
                                    // its request ID; request-level fields are added only then,
                                    // because Hashtable.Add throws on a key that already exists.
                                    bool bFirstOne = true;
                                    int nRequestID = Convert.ToInt32(sqlceDataSet.Tables[0].Rows[irow]["RequestID"].ToString());
                                    if (!filingTasks.ContainsKey(nRequestID))
                                    {
                                        requestData = new Hashtable();
                                        filingTasks.Add(nRequestID, requestData);
                                    }
                                    else
                                    {
                                        bFirstOne = false;
                                        requestData = filingTasks[nRequestID];
                                    }

                                    List<Hashtable> emailEntryIds = null;
                                    List<string> monikers = null;
                                    // The Hashtable indexer yields null for a missing key, so the
                                    // lists are created lazily on the first row of each request
                                    // and reused for its later rows.
                                    if (requestData["EMails"] == null)
                                    {
                                        emailEntryIds = new List<Hashtable>();
                                        requestData.Add("EMails", emailEntryIds);
                                    }
                                    else
                                    {
                                        emailEntryIds = requestData["EMails"] as List<Hashtable>;
                                    }

                                    if (requestData["Monikers"] == null)
                                    {
                                        monikers = new List<string>();
                                        requestData.Add("Monikers", monikers);
                                    }
                                    else
                                    {
                                        monikers = requestData["Monikers"] as List<string>;
                                    }
                                    string htRowItem = sqlceDataSet.Tables[0].Rows[irow]["EMail"].ToString();
                                    string searchKey = sqlceDataSet.Tables[0].Rows[irow]["SearchKey"].ToString();
                                    // One entry is added per joined row, so an e-mail filed to
                                    // several locations appears once per location: request 7 with
                                    // e-mail A filed to L1 and L2 yields two rows, two EMails
                                    // entries both for A, and Monikers [L1, L2].
                                    Hashtable item = new Hashtable();

                                    item.Add("EMail", htRowItem);
                                    item.Add("SearchKey", searchKey);
                                    item.Add("RetryCount", sqlceDataSet.Tables[0].Rows[irow]["RetryCount"].ToString());
                                    item.Add("RequestTime", sqlceDataSet.Tables[0].Rows[irow]["RequestTime"].ToString());
                                    
                                    emailEntryIds.Add(item);

                                    string strMoniker = sqlceDataSet.Tables[0].Rows[irow]["Moniker"].ToString();
                                    // Monikers are de-duplicated with a linear Contains check,
                                    // keeping the first-seen order of the result rows.
                                    if (!monikers.Contains(strMoniker))
                                    {
                                        monikers.Add(strMoniker);
                                    }
                                    // Folder, store, server and filing option values of later rows
                                    // for the same request are not read; the first row's values
                                    // stand for the whole request.
                                    if (bFirstOne)
                                    {
                                        requestData.Add("FolderEntryID", sqlceDataSet.Tables[0].Rows[irow]["FolderEntryID"].ToString());
                                        requestData.Add("StoreEntryID", sqlceDataSet.Tables[0].Rows[irow]["StoreEntryID"].ToString());
                                        requestData.Add("ServerName", sqlceDataSet.Tables[0].Rows[irow]["ServerName"].ToString());
                                        requestData.Add("FilingOptions", sqlceDataSet.Tables[0].Rows[irow]["FilingOptions"].ToString());
                                    }
                                }
                            }
                            else
                            {
                                DbAccessLog.Write(LOG_LEVEL.WARN, "GetFilingTasks - No records found...");
                            }
                        }
                    }
                }
            }
            catch (SqlCeException sqlceException)
            {
                // Errors are logged with their message only and are not rethrown; if a failure
                // happens partway through the loop, the partly filled dictionary is still
                // returned.
                DbAccessLog.Write(LOG_LEVEL.ERROR, sqlceException.Message + " was encountered on GetFilingTasks.");
            }
            catch (Exception generalException)
            {
                DbAccessLog.Write(
                    LOG_LEVEL.ERROR,
                    generalException.Message + " was encountered on GetFilingTasks.");
            }
            finally
            {
                // The connection is closed whether or not this method opened it; the mutex is
                // released last, after the connection is closed.
                if (_sqlceConnectionObject != null)
                {
                    _sqlceConnectionObject.Close();
                }
                m_oMutex.ReleaseMutex();
            }
            strPrintMessage = "************** GetFilingTasks Based on MetaData End **************";
            DbAccessLog.Write(LOG_LEVEL.INFO, strPrintMessage);
            return filingTasks;
        }

        /// <summary>
        /// Function to get Sentitems and populate it in Dictionary
        /// </summary>
        public Dictionary<int, System.Collections.Hashtable> GetSentItems(int nLastRequestID, int nMaxRows, bool bSentItem = false)
        {
            // Returns pending sent items grouped by request ID from Sent_Items joined to locations
            // and requests with taskstatus 0. Each value Hashtable holds a distinct "Monikers"
            // list plus FolderEntryID, StoreEntryID, ServerName, FilingOptions, RetryCount,
            // Subject, CreateTime and FromAddress from the request's first row. There is no
            // per-row list and no retry-count filter. Locking, initialization, closing and error
            // handling are the same as in GetFilingTasks.
            Dictionary<int, System.Collections.Hashtable> sentItems = new Dictionary<int, System.Collections.Hashtable>();
            m_oMutex.WaitOne();
            string strPrintMessage = "************** GetSentItems Start **************";
            DbAccessLog.Write(LOG_LEVEL.INFO, strPrintMessage);

            try
            {
                string strSqlSelectCmd = "";

                // A value of 0 or less leaves request SIDs unbounded; these two queries have no
                // placeholders and are used without string.Format.
                if (nLastRequestID <= 0)
                {
                    if (bSentItem)
                    {
                        strSqlSelectCmd = "SELECT DISTINCT SI.requestId, SI.Subject, SI.CreateTime, SI.FromAddress, SI.RetryCount, fl.moniker, fr.folderEntryId, fr.StoreEntryID, fr.ServerName, fr.FilingOptions from " +
"Sent_Items SI with(nolock), Filing_Locations fl with(nolock), Filing_Request fr with(nolock) " +
" where SI.taskstatus = 0 and fr.sid = SI.requestId and fl.sid = SI.locationid" +
" and fr.SID in (select distinct SID from Filing_Request with (nolock) where TaskStatus = 0 and fr.SentItem = 1) order by RequestID ASC";
                    }
                    else
                    {
                        strSqlSelectCmd = "SELECT DISTINCT SI.requestId, SI.Subject, SI.CreateTime, SI.FromAddress, SI.RetryCount, fl.moniker, fr.folderEntryId, fr.StoreEntryID, fr.ServerName, fr.FilingOptions from " +
"Sent_Items SI with(nolock), Filing_Locations fl with(nolock), Filing_Request fr with(nolock) " +
" where SI.taskstatus = 0 and fr.sid = SI.requestId and fl.sid = SI.locationid" +
" and fr.SID in (select distinct SID from Filing_Request with (nolock) where TaskStatus = 0) order by RequestID ASC";
                    }
                }
                else
                {
                    if (bSentItem)
                    {
                        strSqlSelectCmd = "SELECT DISTINCT SI.requestId, SI.Subject, SI.CreateTime, SI.FromAddress, SI.RetryCount, fl.moniker, fr.folderEntryId, fr.StoreEntryID, fr.ServerName, fr.FilingOptions from " +
"Sent_Items SI with(nolock), Filing_Locations fl with(nolock), Filing_Request fr with(nolock) " +
" where SI.taskstatus = 0 and fr.sid = SI.requestId and fl.sid = SI.locationid" +
" and fr.SID in (select distinct SID from Filing_Request with (nolock) where TaskStatus = 0 and sid <= {0} and fr.SentItem = 1) order by RequestID ASC";

                        // The single placeholder takes the upper SID bound; nLastRequestID 40
                        // gives "sid <= 40".
                        strSqlSelectCmd = string.Format(strSqlSelectCmd, nLastRequestID);
                    }
                    else
                    {
                        strSqlSelectCmd = "SELECT DISTINCT SI.requestId, SI.Subject, SI.CreateTime, SI.FromAddress, SI.RetryCount, fl.moniker, fr.folderEntryId, fr.StoreEntryID, fr.ServerName, fr.FilingOptions from " +
"Sent_Items SI with(nolock), Filing_Locations fl with(nolock), Filing_Request fr with(nolock) " +
" where SI.taskstatus = 0 and fr.sid = SI.requestId and fl.sid = SI.locationid" +
" and fr.SID in (select distinct SID from Filing_Request with (nolock) where TaskStatus = 0 and sid <= {0}) order by RequestID ASC";

                        strSqlSelectCmd = string.Format(strSqlSelectCmd, nLastRequestID);
                    }
                }

                if (!_DatabaseInitialized && !InitializeDb())
                {
                    return sentItems;
                }

                if (_sqlceConnectionObject.State == ConnectionState.Closed)
                {
                    _sqlceConnectionObject.Open();
                }

                using (SqlCeCommand sqlceCommand = _sqlceConnectionObject.CreateCommand())
                {
                    sqlceCommand.CommandText = strSqlSelectCmd;
                    using (SqlCeDataAdapter sqlceDataAdapter = new SqlCeDataAdapter(sqlceCommand))
                    {
                        using (DataSet sqlceDataSet = new DataSet())
                        {
                            sqlceDataAdapter.Fill(sqlceDataSet);
                            int nRowCount = sqlceDataSet.Tables[0].Rows.Count;
                            if (nRowCount > 0)
                            {
                                int irow = 0;
                                Hashtable requestData = null;
                                for (; irow < nRowCount; irow++)
                                {
                                    bool bFirstOne = true;
                                    int nRequestID = Convert.ToInt32(sqlceDataSet.Tables[0].Rows[irow]["RequestID"].ToString());
                                    // Rows are grouped by request ID exactly as in GetFilingTasks:
                                    // the first row creates the Hashtable and later rows reuse it.
                                    if (!sentItems.ContainsKey(nRequestID))
                                    {
                                        requestData = new Hashtable();
                                        sentItems.Add(nRequestID, requestData);
                                    }
                                    else
                                    {
                                        bFirstOne = false;
                                        requestData = sentItems[nRequestID];
                                    }

                                    List<string> monikers = null;
                                    
                                    if (requestData["Monikers"] == null)
                                    {
                                        monikers = new List<string>();
                                        requestData.Add("Monikers", monikers);
                                    }
                                    else
                                    {
                                        monikers = requestData["Monikers"] as List<string>;
                                    }

                                    // Each row contributes at most one new moniker; duplicates
                                    // from rows for the same location are skipped.
                                    string strMoniker = sqlceDataSet.Tables[0].Rows[irow]["Moniker"].ToString();
                                    if (!monikers.Contains(strMoniker))
                                    {
                                        monikers.Add(strMoniker);
                                    }

                                    // Because SELECT DISTINCT also spans Subject, CreateTime,
                                    // FromAddress and RetryCount, several sent items on one
                                    // request yield several rows, but only the first row's values
                                    // are stored for that request.
                                    if (bFirstOne)
                                    {
                                        requestData.Add("FolderEntryID", sqlceDataSet.Tables[0].Rows[irow]["FolderEntryID"].ToString());
                                        requestData.Add("StoreEntryID", sqlceDataSet.Tables[0].Rows[irow]["StoreEntryID"].ToString());
                                        requestData.Add("ServerName", sqlceDataSet.Tables[0].Rows[irow]["ServerName"].ToString());
                                        requestData.Add("FilingOptions", sqlceDataSet.Tables[0].Rows[irow]["FilingOptions"].ToString());
                                        requestData.Add("RetryCount", sqlceDataSet.Tables[0].Rows[irow]["RetryCount"].ToString());
                                        requestData.Add("Subject", sqlceDataSet.Tables[0].Rows[irow]["Subject"].ToString());
                                        requestData.Add("CreateTime", sqlceDataSet.Tables[0].Rows[irow]["CreateTime"].ToString());
                                        requestData.Add("FromAddress", sqlceDataSet.Tables[0].Rows[irow]["FromAddress"].ToString());
                                    }
                                }
                            }
                            else
                            {
                                // No matching rows gives an empty dictionary and a warning log
                                // entry.
                                DbAccessLog.Write(LOG_LEVEL.WARN, "GetSentItems - No records found...");
                            }
                        }
                    }
                }
            }
            catch (SqlCeException sqlceException)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, sqlceException.Message + " was encountered on GetSentItems.");
            }
            catch (Exception generalException)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, generalException.Message + " was encountered on GetSentItems.");
            }
            finally
            {
                // As in GetFilingTasks, the connection is closed unconditionally before the mutex
                // is released.
                if (_sqlceConnectionObject != null)
                {
                    _sqlceConnectionObject.Close();
                }
                m_oMutex.ReleaseMutex();
            }
            strPrintMessage = "************** GetSentItems Based on MetaData End **************";
            DbAccessLog.Write(LOG_LEVEL.INFO, strPrintMessage);
            return sentItems;
        }

        /// <summary>
        /// Fetches pending tracker request IDs through Table.TrackerJobsTable under m_oMutex. It
        /// returns null when initialization fails or any exception occurs. The connection is closed
        /// afterwards only if this method opened it, so a connection the caller already had open
        /// stays open.
        /// </summary>
        public Dictionary<int, TrackerJobs> GetPendingTrackerRequestIds(int nMaxRetryCount)
        {
            m_oMutex.WaitOne();
            DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Enter:GetPendingTrackerRequestIds");
            Dictionary<int, TrackerJobs> results = null;
            // Set only when this method opens the connection; the finally block closes the
            // connection only when this flag is true.
            bool bDataBaseOpenLocally = false;

            try
            {
                if (_DatabaseInitialized || InitializeDb())
                {
                    if (_sqlceConnectionObject.State == ConnectionState.Closed)
                    {
                        _sqlceConnectionObject.Open();
                        bDataBaseOpenLocally = true;
                    }

                    // nMaxRetryCount and the open connection are passed through unchanged; the
                    // returned dictionary comes straight from the helper.
                    results = Table.TrackerJobsTable.GetPendingTrackerRequestIds(_sqlceConnectionObject, nMaxRetryCount);
                }
            }
            catch (SqlCeException sqlceException)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, sqlceException.Message + " was encountered on GetPendingTrackerRequestIds.");
            }
            catch (Exception generalException)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, generalException.Message + " was encountered on GetPendingTrackerRequestIds.");
            }
            finally
            {
                if (_sqlceConnectionObject != null && bDataBaseOpenLocally)
                {
                    _sqlceConnectionObject.Close();
                }
                m_oMutex.ReleaseMutex();
            }
            DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Exit:GetPendingTrackerRequestIds");
            return results;
        }

        /// <summary>
        /// Fetches tracker jobs for the given request IDs through Table.TrackerJobsTable under
        /// m_oMutex. It returns null for a null or empty ID list, a failed initialization or any
        /// exception. Like GetPendingTrackerRequestIds, it closes the connection only if it opened
        /// it.
        /// </summary>
        public TrackerJobs GetAllTrackerJobs(List<int> requestIds, int nMaxRetryCount)
        {
            m_oMutex.WaitOne();
            DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Enter:GetAllTrackerJobs");
            TrackerJobs results = null;
            bool bDataBaseOpenLocally = false;

            try
            {
                // A null or empty list skips the database entirely; the finally block still
                // releases the mutex.
                if (requestIds != null && requestIds.Count != 0)
                {
                    if (_DatabaseInitialized || InitializeDb())
                    {
                        if (_sqlceConnectionObject.State == ConnectionState.Closed)
                        {
                            _sqlceConnectionObject.Open();
                            bDataBaseOpenLocally = true;
                        }

                        results = Table.TrackerJobsTable.GetAllTrackerJobs(_sqlceConnectionObject, requestIds, nMaxRetryCount);
                    }
                }
            }
            catch (SqlCeException sqlceException)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, sqlceException.Message + " was encountered on GetAllTrackerJobs.");
            }
            catch (Exception generalException)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, generalException.Message + " was encountered on GetAllTrackerJobs.");
            }
            finally
            {
                if (_sqlceConnectionObject != null && bDataBaseOpenLocally)
                {
                    _sqlceConnectionObject.Close();
                }
                m_oMutex.ReleaseMutex();
            }
            DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Exit:GetAllTrackerJobs");
            return results;
        }

        /// <summary>
        /// Same as the four-argument overload with bSentItem false, so the retry-count filter
        /// applies.
        /// </summary>
        public FilingTasks GetAllFilingTasks(List<int> listRequestIDs, int nMaxRows, int nRetryCount)
        {
            return GetAllFilingTasks(listRequestIDs, nMaxRows, nRetryCount, false);
        }
        /// <summary>
        /// Returns a flat FilingTasks collection with one IFilingTask per joined row, filled with
        /// request ID, task SID, e-mail entry ID, moniker, search key, retry count and filing
        /// options. An empty list selects all pending requests; otherwise only the listed request
        /// SIDs are used. A null list makes the Count check throw, which is logged and yields an
        /// empty collection. Unlike GetFilingTasks, the connection is left open on return.
        /// </summary>
        public FilingTasks GetAllFilingTasks(List<int> listRequestIDs, int nMaxRows, int nRetryCount, bool bSentItem)
        {
            FilingTasks filingTasks = new FilingTasks();
            m_oMutex.WaitOne();
            String strPrintMessage = "************** GetAllFilingTasks Start **************";
            DbAccessLog.Write(LOG_LEVEL.INFO, strPrintMessage);

            try
            {
                string strSqlSelectCmd = "";
                if (listRequestIDs.Count == 0)
                {
                    // The sent-item queries have no RetryCount condition, so nRetryCount does not
                    // limit them; the other branch filters on "ft.RetryCount <= {0}".
                    if (bSentItem)
                    {
                        strSqlSelectCmd = "SELECT DISTINCT ft.requestId, ft.SID, ft.RetryCount, fe.Email, fe.SearchKey, fl.moniker, fr.FilingOptions from " +
  "Filing_Tasks ft with(nolock), Filing_Emails fe with(nolock), Filing_Locations fl with(nolock), Filing_Request fr with(nolock) " +
  " where ft.taskstatus = 0 and fe.sid = ft.emailId and fl.sid = ft.locationid and ft.requestId = fr.sid" +
  " and fr.SID in (select distinct SID from Filing_Request with (nolock) where TaskStatus = 0  and fr.SentItem = 1) order by RequestID ASC";
                        strSqlSelectCmd = string.Format(strSqlSelectCmd, bSentItem ? 1 : 0);
                    }
                    else
                    {
                        strSqlSelectCmd = "SELECT DISTINCT ft.requestId, ft.SID, ft.RetryCount, fe.Email, fe.SearchKey, fl.moniker, fr.FilingOptions from " +
"Filing_Tasks ft with(nolock), Filing_Emails fe with(nolock), Filing_Locations fl with(nolock), Filing_Request fr with(nolock) " +
" where ft.taskstatus = 0 and ft.RetryCount <= {0} and fe.sid = ft.emailId and fl.sid = ft.locationid and ft.requestId = fr.sid" +
" and fr.SID in (select distinct SID from Filing_Request with (nolock) where TaskStatus = 0) order by RequestID ASC";
                        strSqlSelectCmd = string.Format(strSqlSelectCmd, nRetryCount);
                    }
                }
                else
                {
                    // The delimited ID string becomes the body of the IN list; a value of "4,9"
                    // gives "fr.SID in (4,9)".
                    var inClause = listRequestIDs.ToDelimitedString(",");
                    if (bSentItem)
                    {
                        strSqlSelectCmd = "SELECT DISTINCT ft.requestId, ft.SID, ft.RetryCount, fe.Email, fe.SearchKey, fl.moniker, fr.FilingOptions from " +
 "Filing_Tasks ft with(nolock), Filing_Emails fe with(nolock), Filing_Locations fl with(nolock), Filing_Request fr with(nolock) " +
 " where ft.taskstatus = 0 and fe.sid = ft.emailId and fl.sid = ft.locationid and ft.requestId = fr.sid" +
 " and fr.SID in ({0}) and fr.SentItem = 1 order by RequestID ASC";
                        strSqlSelectCmd = string.Format(strSqlSelectCmd, inClause);
                    }
                    else
                    {
                        strSqlSelectCmd = "SELECT DISTINCT ft.requestId, ft.SID, ft.RetryCount, fe.Email, fe.SearchKey, fl.moniker, fr.FilingOptions from " +
"Filing_Tasks ft with(nolock), Filing_Emails fe with(nolock), Filing_Locations fl with(nolock), Filing_Request fr with(nolock) " +
" where ft.taskstatus = 0 and ft.RetryCount <= {0} and fe.sid = ft.emailId and fl.sid = ft.locationid and ft.requestId = fr.sid" +
" and fr.SID in ({1}) order by RequestID ASC";
                        // Here {0} takes the retry limit and {1} the ID list, so nRetryCount 2 and
                        // IDs 4 and 9 give "ft.RetryCount <= 2" and "fr.SID in (4,9)".
                        strSqlSelectCmd = string.Format(strSqlSelectCmd, nRetryCount, inClause);
                    }
                }

                // A failed initialization returns the empty collection; the finally block still
                // releases the mutex.
                if (!_DatabaseInitialized && !InitializeDb())
                {
                    return filingTasks;
                }

                if (_sqlceConnectionObject.State == ConnectionState.Closed)
                {
                    _sqlceConnectionObject.Open();
                }

                using (SqlCeCommand sqlceCommand = _sqlceConnectionObject.CreateCommand())
                {
                    sqlceCommand.CommandText = strSqlSelectCmd;
                    sqlceCommand.Connection = _sqlceConnectionObject;

                    using (SqlCeDataAdapter sqlceDataAdapter = new SqlCeDataAdapter(sqlceCommand))
                    {
                        using (DataSet sqlceDataSet = new DataSet())
                        {

                            sqlceDataAdapter.Fill(sqlceDataSet);
                            int nRowCount = sqlceDataSet.Tables[0].Rows.Count;
                            if (nRowCount > 0)
                            {

                                // Rows are not grouped: a request with two e-mails filed to two
                                // locations yields four separate tasks, each carrying its own task
                                // SID from ft.SID.
                                for (int irow = 0; irow < nRowCount; irow++)
                                {
                                    int nRequestID = Convert.ToInt32(sqlceDataSet.Tables[0].Rows[irow]["RequestID"].ToString());
                                    string EMailID = sqlceDataSet.Tables[0].Rows[irow]["EMail"].ToString();
                                    string SearchKey = sqlceDataSet.Tables[0].Rows[irow]["SearchKey"].ToString();
                                    string Moniker = sqlceDataSet.Tables[0].Rows[irow]["Moniker"].ToString();
                                    int nTaskId = Convert.ToInt32(sqlceDataSet.Tables[0].Rows[irow]["SID"].ToString());
                                    int nTaskRetryCount = Convert.ToInt32(sqlceDataSet.Tables[0].Rows[irow]["RetryCount"].ToString());
                                    // A non-numeric SID, RetryCount or FilingOptions value makes
                                    // Convert.ToInt32 throw; the exception is logged below and the
                                    // tasks built so far are returned.
                                    int nFilingOptions = Convert.ToInt32(sqlceDataSet.Tables[0].Rows[irow]["FilingOptions"].ToString());

                                    IFilingTask task = Create.NewFilingTask();
                                    task.RequestID = nRequestID;
                                    task.TaskID = nTaskId;
                                    task.EMailEntryId = EMailID;
                                    task.LocationMoniker = Moniker;
                                    task.SearchKey = SearchKey;
                                    task.RetryCount = nTaskRetryCount;
                                    task.FilingOptions = nFilingOptions;
                                    filingTasks.Add(task);
                                }
                            }
                            else
                            {
                                DbAccessLog.Write(LOG_LEVEL.WARN, "GetAllFilingTasks - No records found...");
                            }
                        }
                    }
                }
            }
            catch (SqlCeException sqlceException)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, sqlceException.Message + " was encountered on GetAllFilingTasks.");
            }
            catch (Exception generalException)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, generalException.Message + " was encountered on GetAllFilingTasks.");
            }
            finally
            {
                // Only the mutex is released here; the connection opened above is not closed.
                m_oMutex.ReleaseMutex();
            }
            strPrintMessage = "************** GetAllFilingTasks End **************";
            DbAccessLog.Write(LOG_LEVEL.INFO, strPrintMessage);
            return filingTasks;
        }

        /// <summary>
        /// Asks Table.EmmFilingTasks.IncrementTaskRetryCount to update the filing task with the
        /// given SID under m_oMutex and returns the helper's result. A SID of 0 or less is logged
        /// and returns false without touching the database, as do a failed initialization and any
        /// exception. The connection is opened if closed and left open afterwards.
        /// </summary>
        public bool IncrementEMTaskRetryCount(int filingTaskSID)
        {
            bool bRet = false;
            m_oMutex.WaitOne();
            try
            {
                if (0 >= filingTaskSID)
                {
                    DbAccessLog.Write(LOG_LEVEL.ERROR, "IncrementTaskRetryCount: Invalid filingTasks");
                }

                else
                {
                    if (!_DatabaseInitialized && !InitializeDb())
                    {
                        // This return lies inside the try block, so the finally block still
                        // releases the mutex.
                        return false;
                    }

                    if (_sqlceConnectionObject.State == ConnectionState.Closed)
                    {
                        _sqlceConnectionObject.Open();
                    }

                    bRet = Table.EmmFilingTasks.IncrementTaskRetryCount(_sqlceConnectionObject, filingTaskSID);
                }
            }
            catch (SqlCeException sqlceException)
            {
                // Any database or general exception forces the result to false after logging,
                // whatever the helper may have done before failing.
                bRet = false;
                DbAccessLog.Write(LOG_LEVEL.ERROR, sqlceException.Message + " was encountered on UpdateFilingStatus.");
            }
            catch (Exception generalException)
            {
                bRet = false;
                DbAccessLog.Write(LOG_LEVEL.ERROR, generalException.Message + " was encountered on UpdateFilingStatus.");
            }
            finally
            {
                m_oMutex.ReleaseMutex();
            }
            return bRet;
        }
    }
}
