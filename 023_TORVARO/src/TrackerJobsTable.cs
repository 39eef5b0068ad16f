/*
 * Manages TRACKER_JOBS rows, each linking a filing task to a tracker context and carrying a
 * generated Umid, a document ID, a retry count and a status. CreateTrackerJob adds a job with
 * status 0 and retry count 0, and SetDocumentId later fills in its document ID. After that, the
 * job can be returned by GetPendingTrackerRequestIds or GetAllTrackerJobs. Both queries join jobs
 * with their context, customer and filing location to build ITrackerJob objects, and leave out
 * jobs with status 1, jobs above the retry limit, and jobs without a document ID. UpdateStatus and
 * IncrementRetryCount record outcomes, and AreAllTrackerJobsComplete checks whether any job of a
 * request still has status 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using dalveMexObjects;

namespace TORVARO
{
    public static partial class Table
    {
        public static class TrackerJobsTable
        {
            /// <summary>
            /// Inserts one job for a filing task and a context, with a fresh Umid, retry count 0
            /// and status 0. Returns true only when exactly one row was inserted. Invalid input
            /// returns false without touching the database.
            /// </summary>
            public static bool CreateTrackerJob(SqlCeConnection connection, int filingTaskSID, int trackerContextSID)
            {
                // Enter and exit markers are logged at verbose level around the body, as in every
                // method of this class.
                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Enter:TrackerJobsTable.CreateTrackerJob");

                bool retVal = false;

                if (null == connection)
                {
                    DbAccessLog.Write(LOG_LEVEL.INFO, "TrackerJobsTable.CreateTrackerJob: connection is null");

                }
                else if (0 >= filingTaskSID ||
                         0 >= trackerContextSID)
                {
                    DbAccessLog.Write(LOG_LEVEL.INFO, "TrackerJobsTable.CreateTrackerJob: invalid input parameters");
                }
                else
                {
                    using (SqlCeCommand command = connection.CreateCommand())
                    {
                        // The command is created first and then bound to this transaction, which
                        // wraps the single insert.
                        using (SqlCeTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                        {
                            command.Connection = connection;
                            command.Transaction = transaction;

                            command.CommandText = "INSERT INTO TRACKER_JOBS (FilingTaskId, TrackerContextId, Umid, RetryCount, Status) VALUES(@filingTaskSID, @trackerContextSID, @umid, @retryCount, @initialStatus)";

                            command.AddParameter("@filingTaskSID", SqlDbType.Int, filingTaskSID);
                            command.AddParameter("@trackerContextSID", SqlDbType.Int, trackerContextSID);
                            // Umid is a new GUID written as 32 hex digits without hyphens, then
                            // uppercased.
                            command.AddParameter("@umid", SqlDbType.NVarChar, Guid.NewGuid().ToString("N").ToUpperInvariant());
                            command.AddParameter("@retryCount", SqlDbType.Int, 0);
                            command.AddParameter("@initialStatus", SqlDbType.Int, 0);

                            try
                            {
                                DbAccessLog.Write(LOG_LEVEL.INFO, command.CommandText);
                                int rowsAffected = command.ExecuteNonQuery();
                                // Exactly one inserted row sets true; the swallowed error below
                                // leaves it false.
                                retVal = (1 == rowsAffected);
                            }
                            catch (SqlCeException ex)
                            {
                                // A NativeError of 25016 is swallowed: retVal stays false, yet the
                                // transaction commits. Other SqlCeExceptions roll back and
                                // rethrow, and with no outer try here they reach the caller.
                                if (ex.NativeError != 25016)
                                {
                                    transaction?.Rollback();
                                    DbAccessLog.Write(LOG_LEVEL.ERROR, ex + " " + command.CommandText);
                                    throw;
                                }
                            }
                            // Commit runs after a successful insert or after the ignored error;
                            // the rethrow path never reaches it.
                            transaction.Commit();
                        }
                    }
                }

                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Exit:TrackerJobsTable.CreateTrackerJob");

                return retVal;
            }

            /// <summary>
            /// Stores the uppercased document ID on the job of a filing task. Returns true only
            /// when exactly one row changed. A task with no job gives false, and so does a task
            /// with several jobs, even though every one of them is updated.
            /// </summary>
            public static bool SetDocumentId(SqlCeConnection connection, int filingTaskId, string documentId)
            {
                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Enter:TrackerJobsTable.SetDocumentId");

                bool retVal = false;

                try
                {
                    // Unlike CreateTrackerJob, database errors here are caught and logged, and the
                    // method then returns false.
                    if (null == connection)
                    {
                        DbAccessLog.Write(LOG_LEVEL.INFO, "TrackerJobsTable.SetDocumentId: connection is null");
                    }
                    else if (0 >= filingTaskId ||
                             string.IsNullOrEmpty(documentId))
                    {
                        DbAccessLog.Write(LOG_LEVEL.INFO, "TrackerJobsTable.SetDocumentId: invalid parameters");
                    }
                    else
                    {
                        using (SqlCeCommand command = connection.CreateCommand())
                        {
                            command.CommandText = "UPDATE TRACKER_JOBS SET DocumentId = @documentId WHERE FilingTaskId = @filingTaskId";

                            // The document ID is uppercased before it is stored, like the IDs
                            // written by the context and customer tables.
                            command.AddParameter("@documentId", SqlDbType.NVarChar, documentId.ToUpperInvariant());
                            command.AddParameter("@filingTaskId", SqlDbType.Int, filingTaskId);

                            DbAccessLog.Write(LOG_LEVEL.INFO, command.CommandText);
                            command.Connection = connection;
                            int rowsAffected = command.ExecuteNonQuery();

                            retVal = (1 == rowsAffected);
                            DbAccessLog.Write(LOG_LEVEL.VERBOSE, $"UpdateTrackerDocumentId: ExecuteNonQuery inserted {rowsAffected} row(s)");

                        }
                    }
                }
                catch (SqlCeException ex)
                {
                    DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on UpdateTrackerDocumentId.");
                }
                catch (Exception ex)
                {
                    DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on UpdateTrackerDocumentId.");
                }

                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Exit:TrackerJobsTable.SetDocumentId");

                return retVal;
            }

            /// <summary>
            /// Returns pending jobs grouped by request ID, each group a TrackerJobs holding one
            /// ITrackerJob per result row. A null connection, no rows or an error give an empty
            /// dictionary. When an error occurs partway through, the rows read before it stay in
            /// the result.
            /// </summary>
            public static Dictionary<int, TrackerJobs> GetPendingTrackerRequestIds(SqlCeConnection connection, int nMaxRetryCount)
            {
                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Enter:TrackerJobsTable.GetPendingTrackerRequestIds");

                Dictionary<int, TrackerJobs> allPendingRequests = new Dictionary<int, TrackerJobs>();

                try
                {
                    if (null == connection)
                    {
                        DbAccessLog.Write(LOG_LEVEL.INFO, "TrackerJobsTable.GetPendingTrackerRequestIds: connection is null");
                    }
                    else
                    {
                        using (SqlCeCommand command = connection.CreateCommand())
                        {
                            // The WHERE clause links job to context through TrackerContextId, and
                            // the context to its request, location and customer. It keeps requests
                            // whose TaskStatus is not 1 and whose FilingOptions has the bit value
                            // 32 set. It keeps jobs whose Status is not 1, whose RetryCount is at
                            // most the limit, and whose DocumentId is neither NULL nor empty.
                            command.CommandText = "SELECT DISTINCT fr.SID as RequestId, fr.RequestTime, tj.SID as JobID, tj.DocumentId, tj.Umid, tj.RetryCount, tj.Status, tc.LibraryId, tc.MatterWorkId, tc.TrackerId, tc.ContextType, tc.ParentType, tc.PreviousTaskId, tc.NextTaskId, tc.ParentTaskId, tc.CreateAt, tc.Level, tc.Options, tci.CustomerId," +
                                "fl.Moniker " +
                                "FROM FILING_REQUEST fr WITH(NOLOCK), " +
                                "FILING_LOCATIONS fl WITH(NOLOCK), " +
                                "TRACKER_JOBS tj WITH(NOLOCK), " +
                                "TRACKER_CONTEXTS tc WITH(NOLOCK), " +
                                "TRACKER_CUSTOMER_IDS tci WITH(NOLOCK) " +
                                "WHERE fr.TaskStatus != 1 AND (fr.FilingOptions & 32) = 32 AND tj.Status != 1 AND tj.RetryCount <= @retryCount AND tj.DocumentId IS NOT NULL AND tj.DocumentId != @empty AND tj.TrackerContextId = tc.SID AND tc.RequestId = fr.SID AND tc.LocationId = fl.SID AND tc.CustomerId = tci.SID";

                            // Example: nMaxRetryCount 3 keeps jobs retried 0 to 3 times and leaves
                            // out one at 4.
                            command.AddParameter("@retryCount", SqlDbType.Int, nMaxRetryCount);
                            // The empty string is bound as a parameter for the DocumentId
                            // comparison.
                            command.AddParameter("@empty", SqlDbType.NVarChar, string.Empty);

                            using (SqlCeDataAdapter cmd = new SqlCeDataAdapter(command))
                            {
                                using (DataSet ds = new DataSet())
                                {
                                    cmd.Fill(ds);
                                    // Each row becomes one job; DISTINCT removes only rows that
                                    // are identical in every selected column.
                                    int nRows = ds.Tables[0].Rows.Count;
                                    for (int i = 0; i < nRows; i++)
                                    {
                                        // Numeric columns are converted through their text form. A
                                        // NULL in any of them gives an empty string, which makes
                                        // Convert.ToInt32 throw; that ends the whole read through
                                        // the outer catch.
                                        int requestID = Convert.ToInt32(ds.Tables[0].Rows[i]["RequestId"].ToString());
                                        string requestTime = ds.Tables[0].Rows[i]["RequestTime"].ToString();
                                        // JobID is the job's own SID from TRACKER_JOBS, not the
                                        // filing task ID.
                                        int taskID = Convert.ToInt32(ds.Tables[0].Rows[i]["JobID"].ToString());
                                        string documentID = ds.Tables[0].Rows[i]["DocumentId"].ToString();
                                        string umid = ds.Tables[0].Rows[i]["Umid"].ToString();
                                        int retryCount = Convert.ToInt32(ds.Tables[0].Rows[i]["RetryCount"].ToString());
                                        int status = Convert.ToInt32(ds.Tables[0].Rows[i]["Status"].ToString());
                                        string customerId = ds.Tables[0].Rows[i]["CustomerId"].ToString();
                                        string libraryId = ds.Tables[0].Rows[i]["LibraryId"].ToString();
                                        string matterWorkId = ds.Tables[0].Rows[i]["MatterWorkId"].ToString();
                                        string trackerId = ds.Tables[0].Rows[i]["TrackerId"].ToString();
                                        int contextType = Convert.ToInt32(ds.Tables[0].Rows[i]["ContextType"].ToString());
                                        int parentType = Convert.ToInt32(ds.Tables[0].Rows[i]["ParentType"].ToString());
                                        string previousTaskId = ds.Tables[0].Rows[i]["PreviousTaskId"].ToString();
                                        string nextTaskId = ds.Tables[0].Rows[i]["NextTaskId"].ToString();
                                        string parentTaskId = ds.Tables[0].Rows[i]["ParentTaskId"].ToString();
                                        string createAt = ds.Tables[0].Rows[i]["CreateAt"].ToString();
                                        int level = Convert.ToInt32(ds.Tables[0].Rows[i]["Level"].ToString());
                                        int options = Convert.ToInt32(ds.Tables[0].Rows[i]["Options"].ToString());
                                        // Moniker comes from FILING_LOCATIONS through the
                                        // context's LocationId.
                                        string sMoniker = ds.Tables[0].Rows[i]["Moniker"].ToString();

                                        TrackerJobs trackerJobs = null;
                                        // Rows of the same request share one TrackerJobs, which
                                        // the first row of that request creates.
                                        if (!allPendingRequests.ContainsKey(requestID))
                                        {
                                            trackerJobs = new TrackerJobs();
                                            allPendingRequests[requestID] = trackerJobs;
                                        }
                                        else
                                        {
                                            trackerJobs = allPendingRequests[requestID];
                                        }

                                        if (null != trackerJobs)
                                        {
                                            // Create.NewTrackerJob supplies the job object, and
                                            // every selected column, including RequestTime and the
                                            // location moniker, is copied onto it.
                                            ITrackerJob trackerJob = Create.NewTrackerJob();
                                            trackerJob.RequestId = requestID;
                                            trackerJob.RequestTime = requestTime;
                                            trackerJob.JobId = taskID;
                                            trackerJob.DocumentId = documentID;
                                            trackerJob.Umid = umid;
                                            trackerJob.RetryCount = retryCount;
                                            trackerJob.Status = status;
                                            trackerJob.CustomerId = customerId;
                                            trackerJob.LibraryId = libraryId;
                                            trackerJob.MatterWorkId = matterWorkId;
                                            trackerJob.TrackerId = trackerId;
                                            trackerJob.ContextType = contextType;
                                            trackerJob.ParentType = parentType;
                                            trackerJob.PreviousTaskId = previousTaskId;
                                            trackerJob.NextTaskId = nextTaskId;
                                            trackerJob.ParentTaskId = parentTaskId;
                                            trackerJob.CreateAt = createAt;
                                            trackerJob.Level = level;
                                            trackerJob.Options = options;
                                            trackerJob.LocationMoniker = sMoniker;

                                            // The job joins its request's group, in the order the
                                            // rows arrived.
                                            trackerJobs.Add(trackerJob);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DbAccessLog.Write(LOG_LEVEL.ERROR, ex.ToString());
                }

                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Exit:TrackerJobsTable.GetPendingTrackerRequestIds");

                return allPendingRequests;
            }

            /// <summary>
            /// Returns open jobs for the given requests as one flat TrackerJobs, unlike the grouped
            /// result of GetPendingTrackerRequestIds. Only jobs whose filing task has TaskStatus 1
            /// are included. A null connection, an empty or null list, no rows or an error give an
            /// empty TrackerJobs.
            /// </summary>
            public static TrackerJobs GetAllTrackerJobs(SqlCeConnection connection, List<int> requestIDs, int nMaxRetryCount)
            {
                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Enter:TrackerJobsTable.GetAllTrackerJobs");

                TrackerJobs trackerJobs = new TrackerJobs();

                try
                {
                    if (null == connection)
                    {
                        DbAccessLog.Write(LOG_LEVEL.INFO, "TrackerJobsTable.GetAllTrackerJobs: connection is null");
                    }
                    else if (null == requestIDs ||
                             0 >= requestIDs.Count)
                    {
                        DbAccessLog.Write(LOG_LEVEL.INFO, "TrackerJobsTable.GetAllTrackerJobs: invalid parameters");
                    }
                    else
                    {
                        using (SqlCeCommand command = connection.CreateCommand())
                        {
                            int i = 0;
                            // One named parameter per request ID keeps the IN list bound rather
                            // than spliced in. Example: IDs {12, 40} give @requestId0 and
                            // @requestId1, and the {0} placeholder becomes
                            // "@requestId0,@requestId1".
                            List<string> paramNames = new List<string>(requestIDs.Count);
                            foreach (int id in requestIDs)
                            {
                                string paramName = $"@requestId{i++}";
                                paramNames.Add(paramName);
                                command.AddParameter(paramName, SqlDbType.Int, id);
                            }

                            // Jobs are reached through the FILING_TASKS rows of the listed
                            // requests that have TaskStatus 1. The same Status, RetryCount and
                            // DocumentId filters as the pending query apply, and RequestTime is
                            // not selected.
                            string commandText = "SELECT DISTINCT tj.SID as JobID, tj.DocumentId, tj.Umid, tj.RetryCount, tj.Status, tc.RequestId, tc.LibraryId, tc.MatterWorkId, tc.TrackerId, tc.ContextType, tc.ParentType, tc.PreviousTaskId, tc.NextTaskId, tc.ParentTaskId, tc.CreateAt, tc.Level, tc.Options, tci.CustomerId, fl.Moniker " +
                                                       "FROM TRACKER_JOBS tj WITH(NOLOCK), TRACKER_CONTEXTS tc WITH(NOLOCK), TRACKER_CUSTOMER_IDS tci WITH(NOLOCK), FILING_LOCATIONS fl WITH(NOLOCK) " +
                                                       "WHERE tj.FilingTaskId IN (SELECT DISTINCT SID from FILING_TASKS ft WITH(NOLOCK) WHERE ft.RequestID in ({0}) and TaskStatus = 1) AND tj.Status != 1 AND tj.RetryCount <= @retryCount AND tj.DocumentId IS NOT NULL AND tj.DocumentId != @empty AND tj.TrackerContextId = tc.SID AND tc.CustomerId = tci.SID AND tc.LocationId = fl.SID";

                            // Apart from {0}, the query text has no braces, so string.Format
                            // changes only the parameter list.
                            commandText = string.Format(commandText, string.Join(",", paramNames));

                            command.CommandText = commandText;
                            command.Connection = connection;

                            command.AddParameter("@retryCount", SqlDbType.Int, nMaxRetryCount);
                            command.AddParameter("@empty", SqlDbType.NVarChar, string.Empty);

                            using (SqlCeDataAdapter cmd = new SqlCeDataAdapter(command))
                            {
                                using (DataSet ds = new DataSet())
                                {
                                    cmd.Fill(ds);

                                    int nRows = ds.Tables[0].Rows.Count;
                                    // An empty result is logged as a warning, and an empty
                                    // TrackerJobs is returned.
                                    if (0 < nRows)
                                    {
                                        for (int row = 0; row < nRows; row++)
                                        {
                                            // RequestId here comes from the context row, since
                                            // FILING_REQUEST is not joined.
                                            int requestID = Convert.ToInt32(ds.Tables[0].Rows[row]["RequestId"].ToString());
                                            int taskID = Convert.ToInt32(ds.Tables[0].Rows[row]["JobID"].ToString());
                                            string documentID = ds.Tables[0].Rows[row]["DocumentId"].ToString();
                                            string umid = ds.Tables[0].Rows[row]["Umid"].ToString();
                                            int retryCount = Convert.ToInt32(ds.Tables[0].Rows[row]["RetryCount"].ToString());
                                            int status = Convert.ToInt32(ds.Tables[0].Rows[row]["Status"].ToString());
                                            string customerId = ds.Tables[0].Rows[row]["CustomerId"].ToString();
                                            string libraryId = ds.Tables[0].Rows[row]["LibraryId"].ToString();
                                            string matterWorkId = ds.Tables[0].Rows[row]["MatterWorkId"].ToString();
                                            string trackerId = ds.Tables[0].Rows[row]["TrackerId"].ToString();
                                            int contextType = Convert.ToInt32(ds.Tables[0].Rows[row]["ContextType"].ToString());
                                            int parentType = Convert.ToInt32(ds.Tables[0].Rows[row]["ParentType"].ToString());
                                            string previousTaskId = ds.Tables[0].Rows[row]["PreviousTaskId"].ToString();
                                            string nextTaskId = ds.Tables[0].Rows[row]["NextTaskId"].ToString();
                                            string parentTaskId = ds.Tables[0].Rows[row]["ParentTaskId"].ToString();
                                            string createAt = ds.Tables[0].Rows[row]["CreateAt"].ToString();
                                            int level = Convert.ToInt32(ds.Tables[0].Rows[row]["Level"].ToString());
                                            int options = Convert.ToInt32(ds.Tables[0].Rows[row]["Options"].ToString());
                                            string sMoniker = ds.Tables[0].Rows[row]["Moniker"].ToString();

                                            // Jobs are built as in GetPendingTrackerRequestIds,
                                            // except that RequestTime is left unset.
                                            ITrackerJob trackerJob = Create.NewTrackerJob();
                                            trackerJob.RequestId = requestID;
                                            trackerJob.JobId = taskID;
                                            trackerJob.DocumentId = documentID;
                                            trackerJob.Umid = umid;
                                            trackerJob.RetryCount = retryCount;
                                            trackerJob.Status = status;
                                            trackerJob.CustomerId = customerId;
                                            trackerJob.LibraryId = libraryId;
                                            trackerJob.MatterWorkId = matterWorkId;
                                            trackerJob.TrackerId = trackerId;
                                            trackerJob.ContextType = contextType;
                                            trackerJob.ParentType = parentType;
                                            trackerJob.PreviousTaskId = previousTaskId;
                                            trackerJob.NextTaskId = nextTaskId;
                                            trackerJob.ParentTaskId = parentTaskId;
                                            trackerJob.CreateAt = createAt;
                                            trackerJob.Level = level;
                                            trackerJob.Options = options;
                                            trackerJob.LocationMoniker = sMoniker;

                                            trackerJobs.Add(trackerJob);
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
                }
                catch (Exception ex)
                {
                    DbAccessLog.Write(LOG_LEVEL.ERROR, ex.ToString());
                }

                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Exit:TrackerJobsTable.GetAllTrackerJobs");

                return trackerJobs;
            }

            /// <summary>
            /// Adds one to a job's retry count by reading it and writing it back with two commands.
            /// Returns true only when exactly one row was updated. Invalid input, a missing job or
            /// a logged error give false.
            /// </summary>
            public static bool IncrementRetryCount(SqlCeConnection connection, int trackerJobId)
            {
                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Enter:TrackerJobsTable.IncrementRetryCount");

                bool retVal = false;

                try
                {
                    if (null == connection)
                    {
                        DbAccessLog.Write(LOG_LEVEL.INFO, "TrackerJobsTable.IncrementRetryCount: connection is null");
                    }
                    else if (0 >= trackerJobId)
                    {
                        DbAccessLog.Write(LOG_LEVEL.INFO, "TrackerJobsTable.IncrementRetryCount: invalid parameter");
                    }
                    else
                    {
                        // -1 stays only when no row was read.
                        int retryCount = -1;
                        using (SqlCeCommand command = connection.CreateCommand())
                        {
                            command.CommandText = "SELECT RetryCount from TRACKER_JOBS with (nolock) WHERE SID = @trackerJobId";
                            command.AddParameter("@trackerJobId", SqlDbType.Int, trackerJobId);
                            using (SqlCeDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // A NULL RetryCount throws in Convert.ToInt32; the outer catch
                                    // logs it and the result stays false.
                                    retryCount = Convert.ToInt32(reader["RetryCount"].ToString());
                                }
                                reader.Close();
                            }
                        }

                        // A stored count of 0 is valid and becomes 1; only the -1 no-row case
                        // skips the update.
                        if (0 <= retryCount)
                        {
                            retryCount++;
                            using (SqlCeCommand command = connection.CreateCommand())
                            {
                                command.CommandText = "UPDATE TRACKER_JOBS SET RetryCount = @retryCount WHERE SID = @trackerJobId";
                                command.AddParameter("@retryCount", SqlDbType.Int, retryCount);
                                command.AddParameter("@trackerJobId", SqlDbType.Int, trackerJobId);

                                DbAccessLog.Write(LOG_LEVEL.INFO, command.CommandText);
                                command.Connection = connection;
                                int updatedRows = command.ExecuteNonQuery();

                                // True only for exactly one updated row.
                                retVal = (1 == updatedRows);
                                DbAccessLog.Write(LOG_LEVEL.VERBOSE, $"UpdateTrackerRetryCount: ExecuteNonQuery updated {updatedRows}");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DbAccessLog.Write(LOG_LEVEL.ERROR, ex.ToString());
                }

                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Exit:TrackerJobsTable.IncrementRetryCount");

                return retVal;
            }

            /// <summary>
            /// Sets a job's status code, rejecting negative codes and non-positive job IDs. Returns
            /// true only when exactly one row changed, and errors are logged rather than thrown.
            /// </summary>
            public static bool UpdateStatus(SqlCeConnection connection, int trackerJobId, int statusCode)
            {
                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Enter:TrackerJobsTable.UpdateStatus");

                bool retVal = false;

                try
                {
                    if (null == connection)
                    {
                        DbAccessLog.Write(LOG_LEVEL.INFO, "TrackerJobsTable.UpdateStatus: connection is null");
                    }
                    else if (0 >= trackerJobId ||
                             0 > statusCode)
                    {
                        DbAccessLog.Write(LOG_LEVEL.INFO, "TrackerJobsTable.UpdateStatus: invalid parameters");
                    }
                    else
                    {
                        using (SqlCeCommand command = connection.CreateCommand())
                        {
                            command.Connection = connection;

                            command.CommandText = "UPDATE TRACKER_JOBS SET Status = @statusCode WHERE SID = @trackerJobId";

                            command.AddParameter("@statusCode", SqlDbType.Int, statusCode);
                            command.AddParameter("@trackerJobId", SqlDbType.Int, trackerJobId);

                            DbAccessLog.Write(LOG_LEVEL.INFO, command.CommandText);
                            int rowsAffected = command.ExecuteNonQuery();

                            retVal = (1 == rowsAffected);
                            DbAccessLog.Write(LOG_LEVEL.VERBOSE, $"UpdateTrackerDocumentId: ExecuteNonQuery updated {rowsAffected} rows");

                        }
                    }
                }
                catch (SqlCeException ex)
                {
                    DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on UpdateTrackerDocumentId.");
                }
                catch (Exception ex)
                {
                    DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on UpdateTrackerDocumentId.");
                }

                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Exit:TrackerJobsTable.UpdateStatus");

                return retVal;
            }

            /// <summary>
            /// Returns true when no job of any filing task of the request still has Status 0.
            /// Example: jobs with statuses 1 and 2 give true, while one job at 0 gives false. A
            /// request with no jobs also gives true; invalid input or an error gives false.
            /// </summary>
            public static bool AreAllTrackerJobsComplete(SqlCeConnection connection, int nRequestID)
            {
                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Enter:TrackerJobsTable.AreAllTrackerJobsComplete");

                bool retVal = false;

                try
                {
                    if (null == connection)
                    {
                        DbAccessLog.Write(LOG_LEVEL.INFO, "TrackerJobsTable.AreAllTrackerJobsComplete: connection is null");
                    }
                    else if (0 >= nRequestID)
                    {
                        DbAccessLog.Write(LOG_LEVEL.INFO, "TrackerJobsTable.AreAllTrackerJobsComplete: invalid parameter");
                    }
                    else
                    {
                        using (SqlCeCommand command = connection.CreateCommand())
                        {
                            // The subquery collects every filing task of the request, and the
                            // outer query keeps only their jobs with Status 0.
                            command.CommandText = "SELECT SID from TRACKER_JOBS where FilingTaskId in (SELECT DISTINCT SID FROM FILING_TASKS with (nolock) WHERE RequestID = @requestId) AND Status = 0";
                            command.AddParameter("@requestId", SqlDbType.Int, nRequestID);
                            DbAccessLog.Write(LOG_LEVEL.INFO, command.CommandText);

                            command.Connection = connection;
                            using (SqlCeDataReader reader = command.ExecuteReader())
                            {
                                // Only whether a row exists matters, so the first Read decides the
                                // result.
                                retVal = !reader.Read();
                                reader.Close();
                            }
                        }
                    }
                }
                catch (SqlCeException ex)
                {
                    DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on AreAllTrackerJobsComplete.");
                }
                catch (Exception ex)
                {
                    DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on AreAllTrackerJobsComplete.");
                }

                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Exit:TrackerJobsTable.AreAllTrackerJobsComplete");

                return retVal;
            }
        }
    }
}
