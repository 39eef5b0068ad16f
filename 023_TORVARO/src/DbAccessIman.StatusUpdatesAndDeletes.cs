/*
 * Updates status and retry counters of filing requests, filing tasks, sent items and tracker jobs
 * in a SQL Server Compact database, deletes old or chosen requests, and looks up request IDs.
 * Every public method takes m_oMutex first and releases it in a finally block, so work on the
 * shared _sqlceConnectionObject is serialized. The database is mostly set up lazily through
 * _DatabaseInitialized or InitializeDb, and the connection is opened on demand. Public methods log
 * errors through DbAccessLog and return a default value instead of throwing. UpdateFilingStatus
 * hands retry work to UpdateRetryCount and checks completion with IsAllFilingTaskCompleted, and
 * DeleteFilingTasks ends with DeleteFolderInfo; both of those helpers need the connection already
 * open. Methods differ in whether they close the connection afterwards: some leave it open, some
 * close it only if they opened it, and some always close it.
 */
namespace TORVARO
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data.SqlServerCe;
    using System.Text;
    using System.Threading;
    using daldaTia.Utilities;
    using System.Data;
    using dalveMexObjects;       

    public partial class DbAccessIman : IDisposable
    {
        /// <summary>
        /// Adds one to the retry count of each given filing task by delegating to
        /// Table.EmmFilingTasks.IncrementTaskRetryCount, and returns that call's result. Null or
        /// empty input logs an error and returns false, and any exception also gives false. The
        /// connection is opened if it is closed and is left open afterwards.
        /// </summary>
        public bool IncrementEMTaskRetryCount(List<int> filingTaskSIDs)
        {
            bool bIncrementedRetryCounter = false;

            // Taken before the try, so the finally only releases a mutex this call owns; the early
            // return inside the try still passes through that finally.
            this.m_oMutex.WaitOne();
            try
            {
                //Validation
                if (filingTaskSIDs == null || 0 >= filingTaskSIDs.Count)
                {
                    // An empty list is treated the same as null: there is nothing to increment, so
                    // false is returned without touching the database.
                    DbAccessLog.Write(LOG_LEVEL.ERROR, "IncrementTaskRetryCount: Invalid filingTasks");
                    return bIncrementedRetryCounter;
                }

                //Database
                if (_DatabaseInitialized || this.InitializeDb())
                {
                    // Reached only when the database was already initialized or InitializeDb just
                    // succeeded; otherwise nothing runs and false is returned.
                    if (ConnectionState.Closed == _sqlceConnectionObject.State)
                    {
                        _sqlceConnectionObject.Open();
                    }

                    bIncrementedRetryCounter = Table.EmmFilingTasks.IncrementTaskRetryCount(_sqlceConnectionObject, filingTaskSIDs);
                }
            }
            catch (SqlCeException ex)
            {
                bIncrementedRetryCounter = false;
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on UpdateFilingStatus.");
            }
            catch (Exception e)
            {
                bIncrementedRetryCounter = false;
                DbAccessLog.Write(LOG_LEVEL.ERROR, e.Message + " was encountered on UpdateFilingStatus.");
            }
            finally  // Guarantee Release Mutex
            {
                this.m_oMutex.ReleaseMutex();
            }

            return bIncrementedRetryCounter;
        }

        /// <summary>
        /// Sets the status of one filing task through Table.EmmFilingTasks.UpdateTaskStatus and
        /// returns that call's int result. A null task returns 0 with an error log. An invalid task
        /// returns 0 silently. Exceptions are logged and also give 0, because the assignment is the
        /// last step. The connection is left open.
        /// </summary>
        public int UpdateEMFilingTaskStatus(IFilingTask filingTask, int taskStatus)
        {
            int returnValue = 0;

            this.m_oMutex.WaitOne();
            try
            {
                //Validation
                if (null == filingTask)
                {
                    DbAccessLog.Write(LOG_LEVEL.ERROR, "UpdateFilingStatus: Invalid filingTask");
                    return returnValue;
                }
                // IsValid is checked only after the null test, so it is never called on null; a
                // failing task returns 0 without a log entry.
                if (filingTask.IsValid() == false)
                {
                    return returnValue;
                }

                //Database
                if (_DatabaseInitialized || this.InitializeDb())
                {
                    if (ConnectionState.Closed == _sqlceConnectionObject.State)
                    {
                        _sqlceConnectionObject.Open();
                    }

                    returnValue = Table.EmmFilingTasks.UpdateTaskStatus(_sqlceConnectionObject, filingTask, taskStatus);
                }
            }
            catch (SqlCeException ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on UpdateFilingStatus.");
            }
            catch (Exception e)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, e.Message + " was encountered on UpdateFilingStatus.");
            }
            finally  // Guarantee Release Mutex
            {
                this.m_oMutex.ReleaseMutex();
            }

            return returnValue;
        }

        /// <summary>
        /// Sets TaskStatus from the options in htParams and returns the affected row count, or -1
        /// when nothing runs or an error occurs. It reads these keys: TaskStatus (default 1),
        /// SentItem (default 0), ServerSide (default 1), RequestID (default 0), ProcessedIDs and
        /// RetryCountIDs as List&lt;Int32&gt;, and EMail and Location for the client-side path. A
        /// non-empty RetryCountIDs list sends the call to UpdateRetryCount instead, and no status
        /// changes.
        /// </summary>
        public int UpdateFilingStatus(Hashtable htParams)
        {
            int nReturn = -1;

            // Taken before the try; the many early returns inside the try all reach the finally,
            // which releases it.
            this.m_oMutex.WaitOne();

            // bAddHandler marks the ProcessedIDs case where no request qualified, so the final
            // ExecuteNonQuery is skipped and -1 is returned.
            bool bAddHandler = false;
            // Set only when this call opens the connection, so the finally closes it only then and
            // leaves an already open connection as it was.
            bool bCloseConnection = false;

            try
            {
                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "UpdateFilingStatus: Start");

                int nTaskStatus = 1, nRequestID = 0, nSentItem = 0, nServerSide = 1;
                bool isComplete = false;
                List<Int32> lProcessedIDs = null;
                List<Int32> lRetryCountIDs = null;

                //Extract the task status
                if (htParams["TaskStatus"] != null)
                {
                    // Values pass through ToString and Convert.ToInt32, so boxed numbers and
                    // numeric strings both work. A non-numeric value throws FormatException, which
                    // the catch below logs, and -1 is returned.
                    nTaskStatus = Convert.ToInt32(htParams["TaskStatus"].ToString());
                }
                //Extract if it is a sent item, default to false
                if (htParams["SentItem"] != null)
                {
                    nSentItem = Convert.ToInt32(htParams["SentItem"].ToString());
                }
                //Extract the ServerSide
                if (htParams["ServerSide"] != null)
                {
                    nServerSide = Convert.ToInt32(htParams["ServerSide"].ToString());
                }
                //Extract the request id
                if (htParams["RequestID"] != null)
                {
                    nRequestID = Convert.ToInt32(htParams["RequestID"].ToString());
                }
                //Extract the Processed IDs; these ids will contain the list of IDs processed for the given FILING_REQUEST.SID
                if (htParams["ProcessedIDs"] != null)
                {
                    // A direct cast: a value that is not a List<Int32> throws
                    // InvalidCastException, and the method returns -1 through the catch.
                    lProcessedIDs = (List<Int32>)htParams["ProcessedIDs"];
                }
                //Extract the retry count IDs; these ids will contain the taskid of error tasks only for which the Retry Count has to incremented 
                if (htParams["RetryCountIDs"] != null)
                {
                    lRetryCountIDs = (List<Int32>)htParams["RetryCountIDs"];
                }

                //If the retry count IDs are available or else check the other conditions
                if (lRetryCountIDs != null && lRetryCountIDs.Count > 0)
                {
                    // UpdateRetryCount takes m_oMutex again while this call still holds it, and it
                    // always closes the connection in its own finally. Its return value is
                    // ignored, and -1 is returned here.
                    this.UpdateRetryCount(htParams);
                    DbAccessLog.Write(LOG_LEVEL.VERBOSE, "UpdateFilingStatus: End Retry");
                    return nReturn;
                }

                //Validation
                if (nRequestID <= 0)
                {
                    // -1 is returned here only when RequestID is missing or not positive and there
                    // are no processed IDs either; a positive RequestID alone is enough to go on.
                    if (null == lProcessedIDs || lProcessedIDs.Count == 0)
                    {
                        DbAccessLog.Write(LOG_LEVEL.VERBOSE, "UpdateFilingStatus: Invlaid Request ID's");
                        return nReturn;
                    }
                }

                // A non-null but empty ProcessedIDs list stops the call even when RequestID is
                // valid, because a present list decides the branch below.
                if (lProcessedIDs != null && lProcessedIDs.Count == 0)
                {
                    DbAccessLog.Write(LOG_LEVEL.VERBOSE, "UpdateFilingStatus: Invlaid ProcessedIDs");
                    return nReturn;
                }

                //Database
                if (!(_DatabaseInitialized || this.InitializeDb()))
                {
                    DbAccessLog.Write(LOG_LEVEL.VERBOSE, "UpdateFilingStatus: DB not initialized");
                    return nReturn;
                }

                if (ConnectionState.Closed == _sqlceConnectionObject.State)
                {
                    _sqlceConnectionObject.Open();
                    bCloseConnection = true;
                }

                // One command object serves all three paths; the server-side path runs one
                // statement on it and then reuses it for a second.
                using (SqlCeCommand cmd = this._sqlceConnectionObject.CreateCommand())
                {
                    // Three paths are checked in order: the ProcessedIDs list, then the
                    // server-side or sent-item case for a single RequestID, then the client-side
                    // case that narrows FILING_TASKS by e-mail and location.
                    if (lProcessedIDs != null && lProcessedIDs.Count > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (Int32 ID in lProcessedIDs)
                        {
                            // A request qualifies only if it has no task rows still at TaskStatus
                            // 0 in SENT_ITEMS or FILING_TASKS and every tracker job for it is
                            // complete; && skips the tracker check once the first test fails.
                            // Example: ProcessedIDs [5, 8, 9], where 8 still has a TaskStatus 0
                            // row, gives ids "5,9" and the statement WHERE SID IN (5,9).
                            isComplete  =  this.IsAllFilingTaskCompleted(ID, nSentItem);
                            if (isComplete && Table.TrackerJobsTable.AreAllTrackerJobsComplete(_sqlceConnectionObject, ID))
                            {
                                if (sb.Length > 0)
                                {
                                    sb.Append(",");
                                }
                                sb.Append(Convert.ToInt32(ID).ToString());
                            }
                        }
                        string ids = sb.ToString();
                        if (!string.IsNullOrEmpty(ids))
                        {
                            cmd.CommandText = string.Format("UPDATE FILING_REQUEST SET TaskStatus = {0}  WHERE SID IN ({1})", nTaskStatus, ids);
                        }
                        else
                        {
                            bAddHandler = true;    //In this case we do a return at the end
                        }
                    }
                    else if ((nServerSide == 1) || (nSentItem == 1))
                    {
                        // For server-side or sent-item requests, the FILING_REQUEST row itself is
                        // updated first and executed right away. The row count from this first
                        // statement is logged and then overwritten by the second statement, which
                        // runs at the end.
                        cmd.CommandText = string.Format("UPDATE FILING_REQUEST SET TaskStatus = {0}  WHERE (SID = {1})", nTaskStatus, nRequestID);
                        DbAccessLog.Write(LOG_LEVEL.INFO, cmd.CommandText);
                        cmd.Connection = this._sqlceConnectionObject;
                        nReturn = cmd.ExecuteNonQuery();

                        DbAccessLog.Write(LOG_LEVEL.VERBOSE, "UpdateFilingStatus: ExecuteNonQuery returned - " + nReturn);

                        // The second statement updates the child rows with the same status:
                        // SENT_ITEMS when SentItem is 1, otherwise FILING_TASKS, both matched by
                        // RequestID.
                        if (nSentItem == 1)
                            cmd.CommandText = string.Format("UPDATE SENT_ITEMS SET TaskStatus = {0}  WHERE RequestID = {1}", nTaskStatus, nRequestID);
                        else
                            cmd.CommandText = string.Format("UPDATE FILING_TASKS SET TaskStatus = {0}  WHERE RequestID = {1}", nTaskStatus, nRequestID);
                    }
                    else
                    {
                        // Client side (ServerSide not 1 and SentItem not 1): only the FILING_TASKS
                        // rows of this request tied to the given e-mail and location moniker are
                        // updated, and the FILING_REQUEST row is left alone.
                        string strLocation = "", strEMail = "";

                        if (htParams["EMail"] != null)
                        {
                            strEMail = htParams["EMail"].ToString();
                        }
                        if (htParams["Location"] != null)
                        {
                            strLocation = htParams["Location"].ToString();
                        }

                        // The e-mail must be non-empty and the location must contain a
                        // non-white-space character; otherwise -1 is returned before any statement
                        // runs. For example, a Location of two spaces stops here.
                        if (string.IsNullOrEmpty(strEMail) || string.IsNullOrWhiteSpace(strLocation))
                        {
                            return nReturn;
                        }

                        // The numbers are formatted into the text, while e-mail and location go in
                        // as the @EMail and @Location parameters, so their contents are passed as
                        // values.
                        string sqlCommand = string.Format("UPDATE FILING_TASKS SET TaskStatus = {0} WHERE RequestID = {1} and EMailID in " +
                                " (select SID from filing_emails with (nolock) where RequestID = {1} and EMail = @EMail) and " +
                                " LocationID in " +
                                "(select SID from filing_locations with (nolock) where Moniker = @Location)",
                                nTaskStatus, nRequestID);
                        cmd.CommandText = sqlCommand;
                        cmd.Parameters.AddWithValue("@EMail", strEMail);
                        cmd.Parameters.AddWithValue("@Location", strLocation);
                    }

                    DbAccessLog.Write(LOG_LEVEL.INFO, cmd.CommandText);
                    cmd.Connection = this._sqlceConnectionObject;

                    // Runs whichever statement the branch left in CommandText. It is skipped when
                    // no processed request qualified, which leaves nReturn at -1.
                    if (!bAddHandler)
                    {
                        nReturn = cmd.ExecuteNonQuery();
                        DbAccessLog.Write(LOG_LEVEL.VERBOSE, "UpdateFilingStatus: ExecuteNonQuery returned - " + nReturn);
                    }

                }
            }
            catch (SqlCeException ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on UpdateFilingStatus.");
            }
            catch (Exception e)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, e.Message + " was encountered on UpdateFilingStatus.");
            }
            finally  // Guarantee Release Mutex
            {
                // Closes only a connection this call opened; an early return before the Open
                // leaves bCloseConnection false.
                if (bCloseConnection && (_sqlceConnectionObject != null))
                {
                    _sqlceConnectionObject.Close();
                }

                this.m_oMutex.ReleaseMutex();
            }

            return nReturn;
        }

        /// <summary>
        /// Adds one to a tracker job's retry count via Table.TrackerJobsTable.IncrementRetryCount
        /// and returns its result. A jobId of 0 or less, a failed database setup or any exception
        /// all give false. The connection is closed only if this call opened it.
        /// </summary>
        public bool IncrementTrackerJobRetryCount(int jobId)
        {
            bool bIncrementedRetryCounter = false;
            this.m_oMutex.WaitOne();
            DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Enter:IncrementTrackerJobRetryCount");
            bool bCloseConnection = false;
            try
            {
                //Validation
                if (jobId > 0)
                {
                    //Database
                    if (!(_DatabaseInitialized || this.InitializeDb()))
                    {
                        // A failed setup is only logged at verbose level, and false is returned.
                        DbAccessLog.Write(LOG_LEVEL.VERBOSE, "UpdateRetryCount: DB not initialized");
                    }
                    else
                    {
                        if (ConnectionState.Closed == _sqlceConnectionObject.State)
                        {
                            _sqlceConnectionObject.Open();
                            bCloseConnection = true;
                        }

                        bIncrementedRetryCounter = Table.TrackerJobsTable.IncrementRetryCount(_sqlceConnectionObject, jobId);
                    }
                }
            }
            catch (SqlCeException ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on UpdateTrackerRetryCount.");
            }
            catch (Exception e)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, e.Message + " was encountered on UpdateTrackerRetryCount.");
            }
            finally  // Guarantee Release Mutex
            {
                if (_sqlceConnectionObject != null & bCloseConnection)
                {
                    _sqlceConnectionObject.Close();
                }

                this.m_oMutex.ReleaseMutex();
            }
            DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Exit:IncrementTrackerJobRetryCount");
            return bIncrementedRetryCounter;
        }

        /// <summary>
        /// Sets a tracker job's status to statusCode via Table.TrackerJobsTable.UpdateStatus and
        /// returns its result. It follows the same guard, logging and connection rules as
        /// IncrementTrackerJobRetryCount: a non-positive jobId, a failed setup or an exception
        /// gives false.
        /// </summary>
        public bool UpdateTrackerJobStatus(int jobId, int statusCode)
        {
            bool bUpdated = false;
            this.m_oMutex.WaitOne();
            DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Enter:UpdateTrackerJobStatus");
            bool bCloseConnection = false;

            try
            {
                //Validation
                if (jobId > 0)
                {
                    //Database
                    if (!(_DatabaseInitialized || this.InitializeDb()))
                    {
                        DbAccessLog.Write(LOG_LEVEL.VERBOSE, "UpdateRetryCount: DB not initialized");
                    }
                    else
                    {
                        if (ConnectionState.Closed == _sqlceConnectionObject.State)
                        {
                            _sqlceConnectionObject.Open();
                            bCloseConnection = true;
                        }

                        bUpdated = Table.TrackerJobsTable.UpdateStatus(_sqlceConnectionObject, jobId, statusCode);
                    }
                }
            }
            catch (SqlCeException ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on UpdateTrackerRetryCount.");
            }
            catch (Exception e)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, e.Message + " was encountered on UpdateTrackerRetryCount.");
            }
            finally  // Guarantee Release Mutex
            {
                if (_sqlceConnectionObject != null & bCloseConnection)
                {
                    _sqlceConnectionObject.Close();
                }

                this.m_oMutex.ReleaseMutex();
            }
            DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Exit:UpdateTrackerJobStatus");
            return bUpdated;
        }

        /// <summary>
        /// Stores documentId on the tracker job of the given filing task via
        /// Table.TrackerJobsTable.SetDocumentId. It needs both a positive filingTaskId and a
        /// non-empty documentId; otherwise false is returned without opening the database. The
        /// connection is closed only if this call opened it.
        /// </summary>
        public bool SetDocumentIdOnTrackerJob(int filingTaskId, string documentId)
        {
            bool bUpdated = false;
            this.m_oMutex.WaitOne();
            DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Enter:SetDocumentIdOnTrackerJob");
            bool bCloseConnection = false;

            try
            {
                //Validation
                if (filingTaskId > 0 && !string.IsNullOrEmpty(documentId))
                {
                    //Database
                    if (!(_DatabaseInitialized || this.InitializeDb()))
                    {
                        DbAccessLog.Write(LOG_LEVEL.VERBOSE, "UpdateRetryCount: DB not initialized");
                    }
                    else
                    {
                        if (ConnectionState.Closed == _sqlceConnectionObject.State)
                        {
                            _sqlceConnectionObject.Open();
                            bCloseConnection = true;
                        }

                        bUpdated = Table.TrackerJobsTable.SetDocumentId(_sqlceConnectionObject, filingTaskId, documentId);
                    }
                }
            }
            catch (SqlCeException ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on UpdateTrackerRetryCount.");
            }
            catch (Exception e)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, e.Message + " was encountered on UpdateTrackerRetryCount.");
            }
            finally  // Guarantee Release Mutex
            {
                if (_sqlceConnectionObject != null & bCloseConnection)
                {
                    _sqlceConnectionObject.Close();
                }

                this.m_oMutex.ReleaseMutex();
            }
            DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Exit:SetDocumentIdOnTrackerJob");
            return bUpdated;
        }
        /// <summary>
        /// Adds one to the RetryCount of each ID in htParams["RetryCountIDs"], using a read and a
        /// separate write per ID. It returns the row count of the last UPDATE, or -1 if none ran.
        /// The table follows SentItem and ServerSide: SentItem 1 uses SENT_ITEMS by RequestID, else
        /// ServerSide 1 uses FILING_REQUEST by SID, else FILING_TASKS by RequestID.
        /// </summary>
        protected int UpdateRetryCount(Hashtable htParams)
        {
            int nReturn = -1;
            // This is also taken when called from UpdateFilingStatus, which already holds m_oMutex
            // on the same thread, so the mutex must let its owning thread wait on it again. Each
            // WaitOne here is paired with the ReleaseMutex in the finally.
            this.m_oMutex.WaitOne();
            bool bSent = false;

            try
            {
                int nServerSide = 1;
                List<Int32> lRetryCountIDs = null;

                if (htParams["ServerSide"] != null)
                {
                    nServerSide = Convert.ToInt32(htParams["ServerSide"].ToString());
                }
                if (htParams["RetryCountIDs"] != null)
                {
                    lRetryCountIDs = (List<Int32>)htParams["RetryCountIDs"];
                }
                //Extract if it is a sent item, default to false
                if (htParams["SentItem"] != null)
                {
                    // Only the value 1 counts as a sent item; any other number leaves bSent false.
                    bSent = (Convert.ToInt32(htParams["SentItem"].ToString()) == 1);
                }

                // A null or empty list means no database work, and -1 is returned; the finally
                // still closes the connection.
                if (lRetryCountIDs != null && lRetryCountIDs.Count != 0)
                {
                    //Database
                    if (!(_DatabaseInitialized || this.InitializeDb()))
                    {
                        DbAccessLog.Write(LOG_LEVEL.VERBOSE, "UpdateRetryCount: DB not initialized");
                        return nReturn;
                    }

                    if (ConnectionState.Closed == _sqlceConnectionObject.State)
                    {
                        _sqlceConnectionObject.Open();
                    }
                    int currCount = 0;

                    foreach (Int32 ID in lRetryCountIDs)
                    {
                        using (SqlCeCommand cmd = this._sqlceConnectionObject.CreateCommand())
                        {
                            if (bSent)
                                cmd.CommandText = string.Format("SELECT RetryCount from SENT_ITEMS with (nolock) WHERE RequestID = {0}", ID);
                            else
                            {
                                if ((nServerSide == 1))
                                {
                                    cmd.CommandText = string.Format("SELECT RetryCount from FILING_REQUEST with (nolock) WHERE SID = {0}", ID);
                                }
                                else
                                {
                                    cmd.CommandText = string.Format("SELECT RetryCount from FILING_TASKS with (nolock) WHERE RequestID = {0}", ID);
                                }
                            }
                            // If several rows match, the loop keeps the RetryCount of the last row
                            // read.
                            using (SqlCeDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    currCount = Convert.ToInt32(reader["RetryCount"].ToString());
                                }
                                reader.Close();
                            }
                        }
                        //Increment the retry count
                        currCount = currCount + 1;
                        // The new value is written back as a literal. Example: a stored RetryCount
                        // of 2 is read, becomes 3, and SET RetryCount = 3 runs for that ID. The
                        // read and the write are separate statements, so m_oMutex is what keeps
                        // callers of this class from interleaving them.
                        using (SqlCeCommand cmd = this._sqlceConnectionObject.CreateCommand())
                        {
                            if (bSent)
                                cmd.CommandText = string.Format("UPDATE SENT_ITEMS SET RetryCount = {0}  WHERE RequestID = {1}", currCount, ID);
                            else
                            {
                                if ((nServerSide == 1))
                                {
                                    cmd.CommandText = string.Format("UPDATE FILING_REQUEST SET RetryCount = {0}  WHERE SID = {1}", currCount, ID);
                                }
                                else
                                {
                                    cmd.CommandText = string.Format("UPDATE FILING_TASKS SET RetryCount = {0}  WHERE RequestID = {1}", currCount, ID);
                                }
                            }
                            DbAccessLog.Write(LOG_LEVEL.INFO, cmd.CommandText);
                            cmd.Connection = this._sqlceConnectionObject;
                            // nReturn is overwritten on each pass, so only the row count for the
                            // last ID is returned.
                            nReturn = cmd.ExecuteNonQuery();
                            DbAccessLog.Write(LOG_LEVEL.VERBOSE, "UpdateRetryCount: ExecuteNonQuery returned - " + nReturn);
                        }

                    }
                }
            }
            catch (SqlCeException ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on UpdateRetryCount.");
            }
            catch (Exception e)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, e.Message + " was encountered on UpdateRetryCount.");
            }
            finally  // Guarantee Release Mutex
            {
                // Closes the connection whether or not this call opened it, so a caller such as
                // UpdateFilingStatus finds it closed afterwards.
                if (_sqlceConnectionObject != null)
                {
                    _sqlceConnectionObject.Close();
                }

                this.m_oMutex.ReleaseMutex();
            }

            return nReturn;
        }

        /// <summary>
        /// Returns true when the request has no rows with TaskStatus '0' in SENT_ITEMS (when
        /// nSentItem is 1) or in FILING_TASKS (otherwise), so a request with no task rows at all
        /// also counts as complete. It takes no mutex and opens no connection; a connection that is
        /// not open, or any error, gives false. Example: tasks with statuses 1 and 2 only return no
        /// row, so the result is true.
        /// </summary>
        protected bool IsAllFilingTaskCompleted(int nRequestID, int nSentItem)
        {
            bool bAll = false;
            int  nReturn = -1;

            try
            {
                if (System.Data.ConnectionState.Open != this._sqlceConnectionObject.State)
                {
                    return bAll;
                }

                using (SqlCeCommand cmd = this._sqlceConnectionObject.CreateCommand())
                {
                    if (nSentItem == 1)
                    {
                        cmd.CommandText = string.Format("SELECT SID FROM SENT_ITEMS with (nolock) WHERE RequestID = {0} AND TaskStatus = '0'", nRequestID);
                    }
                    else
                    {
                        cmd.CommandText = string.Format("SELECT SID FROM FILING_TASKS with (nolock) WHERE RequestID = {0} AND TaskStatus = '0'", nRequestID);
                    }
                    DbAccessLog.Write(LOG_LEVEL.INFO, cmd.CommandText);
                    cmd.Connection = this._sqlceConnectionObject;
                    using (SqlCeDataReader reader = cmd.ExecuteReader())
                    {
                        // Only whether a first row exists matters; reading none means no task is
                        // still at status 0.
                        bAll = (reader.Read() == false);
                        reader.Close();
                    }
                    DbAccessLog.Write(LOG_LEVEL.VERBOSE, "IsAllTaskCompleted: ExecuteNonQuery returned - " + nReturn);
                }
            }
            catch (SqlCeException ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on IsAllTaskCompleted.");
            }
            catch (Exception e)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, e.Message + " was encountered on IsAllTaskCompleted.");
            }

            return bAll;
        }

        /// <summary>
        /// Purges requests with TaskStatus '1' that are older than a cutoff, then purges old folder
        /// info, and returns the FILING_REQUEST row count. NoOfDaysBeforeDelete in htParams sets
        /// the age in days, with a default of 7. The connection is closed afterwards in every case.
        /// </summary>
        public int DeleteFilingTasks(Hashtable htParams)
        {
            int nReturn = -1;

            this.m_oMutex.WaitOne();

            try
            {
                //Database
                if (!(_DatabaseInitialized || this.InitializeDb()))
                {
                    DbAccessLog.Write(LOG_LEVEL.VERBOSE, "DeleteFilingTasks: DB not initialized");
                    return nReturn;
                }

                // Opened on demand; the finally closes it in every case, including the early
                // return when setup fails.
                if (ConnectionState.Closed == _sqlceConnectionObject.State)
                {
                    _sqlceConnectionObject.Open();
                }

                string sqlCmdSelect = "";
                int noOfDays = 7;

                //Extract the number of days before delete
                if (htParams["NoOfDaysBeforeDelete"] != null)
                {
                    noOfDays = Convert.ToInt32(htParams["NoOfDaysBeforeDelete"].ToString());
                }

                // The cutoff is now minus noOfDays whole days, in local time. With the default of
                // 7, a row goes only if its RequestTime is more than 7 × 24 hours before this
                // call. A value of 0 makes the cutoff now, and a negative value puts it in the
                // future.
                TimeSpan ts = new TimeSpan(noOfDays, 0, 0, 0);
                DateTime sevendaysbefore = DateTime.Now.Subtract(ts);
                using (SqlCeCommand cmd = this._sqlceConnectionObject.CreateCommand())
                {
                    //7 days old
                    SqlCeParameter oDateRobot = cmd.Parameters.Add("DateParam", System.Data.SqlDbType.DateTime);

                    // The cutoff is bound as the DateTime parameter @DateParam rather than written
                    // into the SQL text.
                    sqlCmdSelect = "DELETE FROM FILING_REQUEST WHERE TaskStatus = '1' AND RequestTime < @DateParam";
                    cmd.CommandText = sqlCmdSelect;
                    oDateRobot.Value = sevendaysbefore;

                    DbAccessLog.Write(LOG_LEVEL.INFO, cmd.CommandText);
                    DbAccessLog.Write(LOG_LEVEL.INFO, "Success - DateTime: " + sevendaysbefore.ToShortDateString());
                    cmd.Connection = this._sqlceConnectionObject;
                    nReturn = cmd.ExecuteNonQuery();
                    DbAccessLog.Write(LOG_LEVEL.VERBOSE, "DeleteFilingTasks: FILING_REQUEST - ExecuteNonQuery returned - " + nReturn);
                }

                // Runs on the same open connection with the same cutoff; its own count is logged
                // but not returned. An exception thrown there reaches the catch below after
                // nReturn was already set, so the FILING_REQUEST count is still returned.
                DeleteFolderInfo(sevendaysbefore);
            }
            catch (SqlCeException ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on DeleteFilingTasks.");
            }
            catch (Exception e)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, e.Message + " was encountered on DeleteFilingTasks.");
            }
            finally  // Guarantee Release Mutex
            {
                if (_sqlceConnectionObject != null)
                {
                    _sqlceConnectionObject.Close();
                }

                this.m_oMutex.ReleaseMutex();
            }

            return nReturn;
        }

        /// <summary>
        /// Deletes the profiles and then the requests for the given IDs. It holds m_oMutex like
        /// the other methods, and calls InitializeDb every time. A null or empty list counts as
        /// success. Any exception is logged and gives false, and the connection is always closed at
        /// the end.
        /// </summary>
        public bool DeleteFilingRequests(List<int> RequestIds)
        {
            bool bDeleted = false;

            this.m_oMutex.WaitOne();
            try
            {
                if (this.InitializeDb())
                {
                    // Checked only after InitializeDb succeeds, so a null or empty list still
                    // returns false when initialization fails.
                    if (null == RequestIds || 0 >= RequestIds.Count)
                    {
                        bDeleted = true;
                    }
                    else
                    {
                        //see if the connection has to be opened
                        if (_sqlceConnectionObject.State == ConnectionState.Closed)
                        {
                            _sqlceConnectionObject.Open();
                        }

                        // Profiles are deleted first and outside the transaction below, so they
                        // stay deleted even if the FILING_REQUEST delete is rolled back.
                        Table.FilingProfile.Delete(_sqlceConnectionObject, RequestIds);

                        // ToDelimitedString joins the IDs with ", " to form the IN list.
                        string sqlCommand = string.Format("DELETE FROM FILING_REQUEST WHERE SID in ({0})", RequestIds.ToDelimitedString(", "));
                        DbAccessLog.Write(LOG_LEVEL.VERBOSE, sqlCommand);

                        using (SqlCeCommand cmd = this._sqlceConnectionObject.CreateCommand())
                        {
                            // Serializable isolation for the single DELETE; the command is
                            // enlisted in the transaction before it runs.
                            using (SqlCeTransaction trans = _sqlceConnectionObject.BeginTransaction(IsolationLevel.Serializable))
                            {
                                cmd.CommandText = sqlCommand;
                                cmd.Transaction = trans;

                                int rowsAffected = 0;
                                try
                                {
                                    rowsAffected = cmd.ExecuteNonQuery();
                                }
                                catch
                                {
                                    // Rolls back and rethrows, so the outer catch logs the full
                                    // exception and false is returned.
                                    if (trans != null)
                                        trans.Rollback();

                                    throw;
                                }

                                // CommitMode.Immediate flushes the commit to the database file at
                                // once instead of deferring it.
                                trans.Commit(CommitMode.Immediate);
                                // Success means exactly one row deleted per ID. Example: [4, 7]
                                // deleting two rows gives true. A missing ID, or a duplicate such
                                // as [4, 4] that deletes one row, gives false even though the
                                // commit happened.
                                bDeleted = (rowsAffected == RequestIds.Count);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, e.ToString());
            }
            finally
            {
                _sqlceConnectionObject?.Close();

                this.m_oMutex.ReleaseMutex();
            }

            return bDeleted;
        }

        /// <summary>
        /// Removes FOLDER_INFO rows with TaskStatus '2' whose RequestTime is before dtSevenDaysOld,
        /// and returns the count. It takes no mutex, catches nothing and needs an already open
        /// connection, which DeleteFilingTasks provides.
        /// </summary>
        protected int DeleteFolderInfo(DateTime dtSevenDaysOld)
        {
            int nReturn = -1;
            string sqlCmdSelect = "";

            using (SqlCeCommand cmd = this._sqlceConnectionObject.CreateCommand())
            {
                SqlCeParameter oDateRobot = cmd.Parameters.Add("DateParam", System.Data.SqlDbType.DateTime);

                sqlCmdSelect = "DELETE FROM FOLDER_INFO WHERE TaskStatus = '2' AND RequestTime < @DateParam";
                cmd.CommandText = sqlCmdSelect;
                oDateRobot.Value = dtSevenDaysOld;

                DbAccessLog.Write(LOG_LEVEL.INFO, cmd.CommandText);
                DbAccessLog.Write(LOG_LEVEL.INFO, "DeleteFolderInfo Success - DateTime: " + dtSevenDaysOld.ToShortDateString());

                cmd.Connection = this._sqlceConnectionObject;
                nReturn = cmd.ExecuteNonQuery();

                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "DeleteFolderInfo: FILING_REQUEST - ExecuteNonQuery returned - " + nReturn);
            }

            return nReturn;
        }

        /// <summary>
        /// Returns the highest RequestID among FILING_TASKS rows whose e-mail and location moniker
        /// match htParams["EMail"] and htParams["Location"]. It returns 0 when either value is
        /// missing or empty, nothing matches, or an error occurs. The connection is closed
        /// afterwards in every case.
        /// </summary>
        public int GetRequestID(Hashtable htParams)
        {
            int nReturn = 0;

            this.m_oMutex.WaitOne();

            string strLog = "************** GetRequestID Start **************";
            DbAccessLog.Write(LOG_LEVEL.INFO, strLog);

            try
            {
                string strLocation = "", strEMail = "";

                if (htParams["EMail"] != null)
                {
                    strEMail = htParams["EMail"].ToString();
                }
                if (htParams["Location"] != null)
                {
                    strLocation = htParams["Location"].ToString();
                }

                if (!string.IsNullOrEmpty(strEMail) && !string.IsNullOrEmpty(strLocation))
                {
                    string sqlStatement = "";

                    string sqlWhere = "";

                    sqlStatement = "SELECT RequestID from FILING_TASKS with (nolock) WHERE EMailID in " +
                                " (select SID from filing_emails with (nolock) where EMail = @EMail) and " +
                                " LocationID in " +
                                "(select SID from filing_locations with (nolock) where Moniker = @Location) order by RequestID desc";

                    sqlStatement = string.Format(sqlStatement, sqlWhere);

                    //See if the DB is initialized
                    if (_DatabaseInitialized || this.InitializeDb())
                    {
                        // Database setup is tried only after both strings are present, so bad
                        // input never opens the connection.
                        if (ConnectionState.Closed == _sqlceConnectionObject.State)
                        {
                            _sqlceConnectionObject.Open();
                        }

                        using (SqlCeCommand cmd = this._sqlceConnectionObject.CreateCommand())
                        {
                            cmd.CommandText = sqlStatement;
                            // Both values are bound as parameters, and ORDER BY RequestID DESC
                            // puts the highest RequestID first.
                            cmd.Parameters.AddWithValue("@EMail", strEMail);
                            cmd.Parameters.AddWithValue("@Location", strLocation);

                            using (SqlCeDataAdapter da = new SqlCeDataAdapter(cmd))
                            {
                                using (DataSet dsData = new DataSet())
                                {
                                    // Fill creates one table for the single SELECT, which
                                    // Tables[0] then reads.
                                    da.Fill(dsData);
                                    int rowCount = dsData.Tables[0].Rows.Count;

                                    if (rowCount > 0)
                                    {
                                        // The loop breaks after its first pass, so only row 0 is
                                        // read: with matches 12, 9 and 3, the result is 12.
                                        for (int i = 0; i < rowCount; i++)
                                        {
                                            nReturn = Convert.ToInt32(dsData.Tables[0].Rows[i]["RequestID"].ToString());
                                            break;
                                        }
                                    }
                                    else
                                        DbAccessLog.Write(LOG_LEVEL.WARN, "GetRequestID - No records found...");
                                }
                            }
                        }
                    }
                }
            }
            catch (SqlCeException ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on GetRequestID.");
            }
            catch (Exception e)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, e.Message + " was encountered on GetRequestID.");
            }
            finally  // Guarantee Release Mutex
            {
                if (_sqlceConnectionObject != null)
                {
                    _sqlceConnectionObject.Close();
                }

                this.m_oMutex.ReleaseMutex();
            }

            strLog = "************** GetRequestID End **************";
            DbAccessLog.Write(LOG_LEVEL.INFO, strLog);
            return nReturn;
        }

        /// <summary>
        /// Returns the highest SID in FILING_REQUEST, or 0 when the table is empty, the database
        /// cannot be set up or an error occurs. The connection is closed afterwards in every case.
        /// </summary>
        public int GetLastRequestID()
        {
            int nReturn = 0;

            this.m_oMutex.WaitOne();

            string strLog = "************** GetLastRequestID Start **************";
            DbAccessLog.Write(LOG_LEVEL.INFO, strLog);

            try
            {
                string sqlStatement = "";

                // TOP 1 with ORDER BY SID DESC yields at most one row, the one with the largest
                // SID.
                sqlStatement = "SELECT TOP 1 SID from FILING_REQUEST with (nolock) ORDER BY SID DESC";

                //See if the DB is initialized
                if (_DatabaseInitialized || this.InitializeDb())
                {
                    if (ConnectionState.Closed == _sqlceConnectionObject.State)
                    {
                        _sqlceConnectionObject.Open();
                    }

                    using (SqlCeCommand cmd = this._sqlceConnectionObject.CreateCommand())
                    {
                        cmd.CommandText = sqlStatement;

                        using (SqlCeDataAdapter da = new SqlCeDataAdapter(cmd))
                        {
                            using (DataSet dsData = new DataSet())
                            {
                                da.Fill(dsData);
                                int rowCount = dsData.Tables[0].Rows.Count;

                                if (rowCount > 0)
                                {
                                    for (int i = 0; i < rowCount; i++)
                                    {
                                        nReturn = Convert.ToInt32(dsData.Tables[0].Rows[i]["SID"].ToString());
                                        break;
                                    }
                                }
                                else
                                    DbAccessLog.Write(LOG_LEVEL.WARN, "GetLastRequestID - No records found...");
                            }
                        }
                    }
                }
            }
            catch (SqlCeException ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on GetLastRequestID.");
            }
            catch (Exception e)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, e.Message + " was encountered on GetLastRequestID.");
            }
            finally  // Guarantee Release Mutex
            {
                if (_sqlceConnectionObject != null)
                {
                    _sqlceConnectionObject.Close();
                }

                this.m_oMutex.ReleaseMutex();
            }

            strLog = "************** GetLastRequestID End **************";
            DbAccessLog.Write(LOG_LEVEL.INFO, strLog);
            return nReturn;
        }
    }
}
