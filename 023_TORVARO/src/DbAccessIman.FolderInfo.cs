/*
 * Reads and writes the local SQL Server Compact tables LOCATIONS, LINK_FOLDERS, FOLDER_INFO and
 * FILING_REQUEST for folder filing. Most data methods follow one pattern: wait on m_oMutex, call
 * InitializeDb while _DatabaseInitialized is false, open the shared _sqlceConnectionObject if it
 * is closed, run a command, log any exception through DbAccessLog and return a default, then close
 * the connection and release the mutex in finally. FOLDER_INFO rows pass through InsertFolderInfo,
 * which adds a request and returns its identity, GetFoldersRequests, which selects them by status
 * and retry count, and UpdateFolderInfo, which changes status per row or in bulk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Data.SqlTypes;
using daldaTia.IWInterfaces;

namespace TORVARO
{
    public partial class DbAccessIman : IDisposable
    {
        public enum QueryContext
        {
            None,
            Luggage_Tag,
            Conversation_Thread,
            Sender,
            Subject,
            SentByCurrentUser,
            FolderName,
            Receiver
        };

        static byte[] _optionalEntropy = new byte[5] { 0, 0, 0, 0, 0 }; // placeholder

        /// <summary>
        /// Looks up the LOCATIONS row whose Moniker and FolderPath both match and copies its Client
        /// and Matter text into the ref arguments; on any failure the arguments keep the values
        /// passed in.
        /// </summary>
        public void GetClientMatter(string sMoniker, string sFolderPath, ref string sClient, ref string sMatter)
        {
            // The mutex is taken before the try, so the finally that releases it runs only once
            // the mutex is held; an early return from inside the try still passes through that
            // finally.
            m_oMutex.WaitOne();
            string strLog = "************** GetClientMatter Start **************";
            DbAccessLog.Write(LOG_LEVEL.VERBOSE, strLog);
            try
            {
                // If initialization fails the method returns at once; the finally still closes the
                // connection and releases the mutex, but the End log line below is skipped.
                if (!_DatabaseInitialized)
                {
                    if (!InitializeDb())
                    {
                        return;
                    }
                }

                // Each call closes the connection in its finally, so it is normally found closed
                // and reopened here.
                if (_sqlceConnectionObject.State == ConnectionState.Closed)
                {
                    _sqlceConnectionObject.Open();
                }

                using (var sqlCommand = _sqlceConnectionObject.CreateCommand())
                {
                    sqlCommand.CommandText = "SELECT LOCATIONS.FolderPath," +
                                             "LOCATIONS.FolderName, LOCATIONS.WSName, LOCATIONS.Client, LOCATIONS.Matter, LOCATIONS.DBName, LOCATIONS.Moniker, LOCATIONS.ACCESSED FROM LOCATIONS WHERE (LOCATIONS.Moniker = " +
                                             "@Moniker AND LOCATIONS.FolderPath = @FolderPath)";
                    // Null arguments are sent as empty strings, so a null path matches only rows
                    // whose FolderPath is an empty string, not rows where it is NULL.
                    sqlCommand.Parameters.AddWithValue("@Moniker", sMoniker ?? string.Empty);
                    sqlCommand.Parameters.AddWithValue("@FolderPath", sFolderPath ?? string.Empty);

                    using (var dataAdapter = new SqlCeDataAdapter(sqlCommand))
                    {
                        using (var ds = new DataSet())
                        {
                            dataAdapter.Fill(ds);
                            // Client and Matter are written only when exactly one row matches;
                            // zero or several matches leave sClient and sMatter unchanged, and a
                            // NULL column becomes an empty string through ToString.
                            if (1 == ds.Tables[0].Rows.Count)
                            {
                                sClient = ds.Tables[0].Rows[0]["Client"].ToString();
                                sMatter = ds.Tables[0].Rows[0]["Matter"].ToString();
                            }
                        }
                    }
                }
            }
            catch (SqlCeException exSql)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, exSql.Message + " was encountered on GetClientMatter.");
            }
            catch (Exception ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered on GetClientMatter.");
            }
            finally
            {
                // Closed unconditionally, unlike the later methods, which close only a connection
                // they opened themselves.
                if (_sqlceConnectionObject != null)
                {
                    _sqlceConnectionObject.Close();
                }
                m_oMutex.ReleaseMutex();
            }

            strLog = "************** GetClientMatter End **************";
            DbAccessLog.Write(LOG_LEVEL.VERBOSE, strLog);
        }

        /// <summary>
        /// Gets the Linked Folders from database
        /// </summary>
        /// <param name="sFolderID">LuggageTag of the filed Email</param>
        /// <returns>List of CLinkFolder containing folder properties</returns>
        public List<CLinkFolder> GetLinkedFolder(string sFolderID)
        {
            // Returns one CLinkFolder per LINK_FOLDERS row whose FolderEntryID equals sFolderID;
            // the list is never null and is empty for a null or empty id, a failed initialization
            // or an error before the first row.
            List<CLinkFolder> linkedFolders = new List<CLinkFolder>();
            try
            {
                m_oMutex.WaitOne();
                // The short-circuit skips InitializeDb once the database is initialized and skips
                // all database work for a null or empty id, though the finally still closes the
                // connection.
                if (!string.IsNullOrEmpty(sFolderID) && (_DatabaseInitialized || InitializeDb()))
                {
                    if (_sqlceConnectionObject.State == ConnectionState.Closed)
                    {
                        _sqlceConnectionObject.Open();
                    }

                    using (var sqlCommand = _sqlceConnectionObject.CreateCommand())
                    {
                        try
                        {
                            DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Get Link Folder: FolderName = " + sFolderID);
                            sqlCommand.CommandText = @"SELECT * FROM LINK_FOLDERS WHERE (FolderEntryID= @FolderEntryID)";
                            sqlCommand.Parameters.AddWithValue("@FolderEntryID", sFolderID);
                            using (var dataAdapter = new SqlCeDataAdapter(sqlCommand))
                            {
                                using (var ds = new DataSet())
                                {
                                    dataAdapter.Fill(ds);
                                    int nCount = ds.Tables[0].Rows.Count;
                                    if (nCount > 0)
                                    {
                                        for (int i = 0; i < nCount; ++i)
                                        {
                                            // ServerSid goes through Convert.ToInt64, which throws
                                            // on a NULL column; the inner catch then logs the
                                            // query text, and rows added before that point are
                                            // still returned.
                                            CLinkFolder linkedFolder = new CLinkFolder
                                            {
                                                m_strDatabase = ds.Tables[0].Rows[i]["DatabaseName"].ToString(),
                                                m_strFolderEntryID = ds.Tables[0].Rows[i]["FolderEntryID"].ToString(),
                                                m_strStoreEntryID = ds.Tables[0].Rows[i]["StoreEntryID"].ToString(),
                                                m_strFolderName = ds.Tables[0].Rows[i]["FolderName"].ToString(),
                                                m_strFolderID = ds.Tables[0].Rows[i]["FolderID"].ToString(),
                                                m_iServerSid = Convert.ToInt64(ds.Tables[0].Rows[i]["ServerSid"])
                                            };

                                            linkedFolders.Add(linkedFolder);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception sqlCeException)
                        {
                            DbAccessLog.Write(LOG_LEVEL.ERROR,
                                "GetLinkFolders: " + sqlCeException.Message + " " + sqlCommand.CommandText);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, "GetLinkFolders: " + ex.Message);
            }
            finally
            {
                if (_sqlceConnectionObject != null)
                {
                    _sqlceConnectionObject.Close();
                }
                m_oMutex.ReleaseMutex();
            }

            return linkedFolders;
        }

        /// <summary>
        /// Inserts the folder info only and returns Auto incremented SID of Folder info
        /// </summary>
        /// <param name="oFolderInfo">Folder object info</param>
        /// <returns>row SID</returns>
        public int InsertFolderInfo(CFolderInfo oFolderInfo)
        {
            // Only the entry ids and copy flag are taken from the object; task status and retry
            // count are fixed here, so each new row starts with TaskStatus 0 and RetryCount 0.
            string sOutlookFolderID = oFolderInfo.m_sOutlookFolderEntryID;
            string sStoreID = oFolderInfo.m_sStoreEntryID;
            string sWorkFolderID = oFolderInfo.m_sWorkFolderID;
            bool bCopy = oFolderInfo.m_bCopy;

            int nFolderInfoSID = 0;
            string sTaskStatus = "0";
            // DateTime.Now is local time, so RequestTime stores the machine's local clock reading.
            DateTime dtRequestTime = DateTime.Now;
            // number of time occured retry
            int nRetryCount = 0;
            // Set only when this call opened the connection, so the finally closes it only then
            // and leaves a connection that was already open as it was.
            bool IsConnectionOpen = false;

            try
            {
                m_oMutex.WaitOne();

                if (_DatabaseInitialized || InitializeDb())
                {
                    if (_sqlceConnectionObject.State == ConnectionState.Closed)
                    {
                        IsConnectionOpen = true;
                        _sqlceConnectionObject.Open();
                    }

                    // Builds a zero-padded year-month-day hour:minute:second.millisecond literal
                    // with 4, 2, 2, 2, 2, 2 and 3 digits, so 7 ms becomes .007; it is spliced into
                    // the INSERT as a quoted string.
                    string sRequestTime = string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}.{6:D3}", dtRequestTime.Year,
                                dtRequestTime.Month, dtRequestTime.Day, dtRequestTime.Hour, dtRequestTime.Minute, dtRequestTime.Second, dtRequestTime.Millisecond);

                    using (var sqlCommand = _sqlceConnectionObject.CreateCommand())
                    {
                        // Serializable isolation covers only the INSERT; the new identity is read
                        // after the commit by a second command on the same connection.
                        using (SqlCeTransaction trSqlCe = _sqlceConnectionObject.BeginTransaction(IsolationLevel.Serializable))
                        {
                            sqlCommand.Connection = _sqlceConnectionObject;
                            sqlCommand.Transaction = trSqlCe;

                            // Both ids are required; returning here disposes the transaction
                            // without a commit and yields 0, the same value callers get from a
                            // failed insert.
                            if (string.IsNullOrEmpty(sOutlookFolderID) || string.IsNullOrEmpty(sWorkFolderID))
                            {
                                return nFolderInfoSID;
                            }

                            // Copy is stored as 1 or 0; GetFoldersRequests turns only 1 back into
                            // true.
                            int nCopyFiles = (bCopy ? 1 : 0);
                            //Prepare Insert Statement
                            string sqlQuery = @"INSERT INTO FOLDER_INFO(OutlookFolderID, StoreID, WorkFolderID, Copy, RequestTime, RetryCount, TaskStatus) VALUES ("
                                             + "@OutlookFolderID, @StoreID, @WorkFolderID," + nCopyFiles + ", '" + sRequestTime + "', " + nRetryCount + ", " + sTaskStatus + ")";

                            sqlCommand.CommandText = sqlQuery;
                            sqlCommand.Parameters.AddWithValue("@OutlookFolderID", sOutlookFolderID);
                            sqlCommand.Parameters.AddWithValue("@StoreID", sStoreID ?? string.Empty);
                            sqlCommand.Parameters.AddWithValue("@WorkFolderID", sWorkFolderID);
                            try
                            {
                                DbAccessLog.Write(LOG_LEVEL.INFO, sqlCommand.CommandText);
                                sqlCommand.ExecuteNonQueryAndLog();
                            }
                            catch (SqlCeException ex)
                            {
                                // Native error 25016 is treated as a duplicate key: it is
                                // swallowed and the transaction is still committed. Any other SQL
                                // error rolls back, is logged and rethrown to the outer catch,
                                // which logs it again and returns 0.
                                if (ex.NativeError != 25016) // Duplicate primary key
                                {
                                    if (trSqlCe != null)
                                    {
                                        trSqlCe.Rollback();
                                    }
                                    DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " " + sqlCommand.CommandText + " occured on InsertIntoLocationTables.");
                                    throw;
                                }
                            }

                            trSqlCe.Commit();
                        }
                    }

                    using (var sqlCommand = _sqlceConnectionObject.CreateCommand())
                    {
                        sqlCommand.Connection = _sqlceConnectionObject;
                        //Prepare Select Statement, this helps to get Autoincremented SID
                        sqlCommand.CommandText = "SELECT @@IDENTITY AS SID";

                        // @@IDENTITY gives the last identity generated on this connection; the
                        // loop keeps the last value read, and if that value is NULL,
                        // Convert.ToInt32 of the empty string throws and the method returns 0.
                        using (var sqlReader = sqlCommand.ExecuteReader())
                        {
                            while (sqlReader.Read())
                            {
                                //Assign returned id
                                nFolderInfoSID = Convert.ToInt32(sqlReader["SID"].ToString());
                            }

                            sqlReader.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, "InsertFolderInfo Error: " + ex.Message);
            }
            finally
            {
                if (_sqlceConnectionObject != null && IsConnectionOpen)
                {
                    _sqlceConnectionObject.Close();
                }
                m_oMutex.ReleaseMutex();
            }

            return nFolderInfoSID;
        }

        /// <summary>
        /// Returns filing requests based on RetryCount and TaskStatus
        /// </summary>
        /// <param name="htParams">TaskStatus and Retry count</param>
        /// <returns></returns>
        public List<CFolderInfo> GetFoldersRequests(Hashtable htParams)
        {
            // Returns FOLDER_INFO rows whose TaskStatus equals htParams["TaskStatus"] and whose
            // RetryCount is at most htParams["RetryCount"]; missing keys count as 0, so an empty
            // Hashtable selects rows with TaskStatus 0 and RetryCount 0, and a null Hashtable
            // throws inside the try, which yields an empty list.
            List<CFolderInfo> lstFilingsInfo = new List<CFolderInfo>();
            SqlCeCommand sqlCommand = null;
            bool IsConnectionOpen = false;
            string strQuery = string.Empty;

            try
            {
                m_oMutex.WaitOne();
                if (_DatabaseInitialized || InitializeDb())
                {
                    if (_sqlceConnectionObject.State == ConnectionState.Closed)
                    {
                        IsConnectionOpen = true;
                        _sqlceConnectionObject.Open();
                    }

                    int nTaskStatus = 0;
                    if (htParams["TaskStatus"] != null)
                    {
                        // Values must be boxed int; a long or a string makes the unboxing cast
                        // throw, which is caught and yields an empty list.
                        nTaskStatus = (int)htParams["TaskStatus"];
                    }
                    int nRetryCount = 0;
                    if (htParams["RetryCount"] != null)
                    {
                        nRetryCount = (int)htParams["RetryCount"];
                    }

                    using (sqlCommand = _sqlceConnectionObject.CreateCommand())
                    {
                        DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Get all Folder requests.");
                        // The ints are formatted straight into the SQL; TaskStatus 0 and
                        // RetryCount 3 give WHERE (TaskStatus = 0 AND RetryCount <= 3), matching
                        // rows retried 0 to 3 times.
                        strQuery = string.Format(@"SELECT * FROM FOLDER_INFO WHERE (TaskStatus = {0} AND RetryCount <= {1})", nTaskStatus, nRetryCount);
                        sqlCommand.CommandText = strQuery;

                        using (var dataAdapter = new SqlCeDataAdapter(sqlCommand))
                        {
                            using (var ds = new DataSet())
                            {
                                dataAdapter.Fill(ds);
                                int nCount = ds.Tables[0].Rows.Count;
                                if (nCount > 0)
                                {
                                    for (int i = 0; i < nCount; ++i)
                                    {
                                        // Only the ids, the copy flag and the status are copied;
                                        // SID, RetryCount and RequestTime are not read, so
                                        // m_nRequestID and m_nItemsCount stay 0, and the Copy and
                                        // TaskStatus columns must hold int values for the casts to
                                        // succeed.
                                        CFolderInfo FolderInfo = new CFolderInfo
                                        {
                                            m_sOutlookFolderEntryID = ds.Tables[0].Rows[i]["OutlookFolderID"].ToString(),
                                            m_sStoreEntryID = ds.Tables[0].Rows[i]["StoreID"].ToString(),
                                            m_sWorkFolderID = ds.Tables[0].Rows[i]["WorkFolderID"].ToString(),
                                            m_bCopy = (int)ds.Tables[0].Rows[i]["Copy"] == 1 ? true : false,
                                            m_nTaskStatus = (int)ds.Tables[0].Rows[i]["TaskStatus"],
                                        };

                                        lstFilingsInfo.Add(FolderInfo);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, "GetFoldersRequests: " + ex.Message + " " + strQuery);
            }
            finally
            {
                if (_sqlceConnectionObject != null && IsConnectionOpen)
                {
                    _sqlceConnectionObject.Close();
                }
                m_oMutex.ReleaseMutex();
            }
            return lstFilingsInfo;
        }

        /// <summary>
        /// Update folder info Table with Retrycount and Filingstatus
        /// </summary>
        /// <param name="htParams">TaskStatus, Retrycount, SID(Primary Key)</param>
        /// <returns></returns>
        public bool UpdateFolderInfo(Hashtable htParams)
        {
            // Returns true only when a single-row update changes at least one row; the bulk path,
            // a non-positive SID and every error return false.
            bool bStatus = false;
            bool IsConnectionOpen = false;

            try
            {
                m_oMutex.WaitOne();
                if (_DatabaseInitialized || InitializeDb())
                {
                    if (_sqlceConnectionObject.State == ConnectionState.Closed)
                    {
                        IsConnectionOpen = true;
                        _sqlceConnectionObject.Open();
                    }

                    int nTaskStatus = 0;
                    int nRetryCount = 0;
                    int nSID = 1;

                    if (htParams["TaskStatus"] != null)
                    {
                        nTaskStatus = (int)htParams["TaskStatus"];
                    }

                    // TaskStatus -1 switches to the bulk UpdateFolderInfoTable and discards its
                    // result; that method takes no mutex and finds the connection already open, so
                    // it leaves the connection open and this method's finally closes it.
                    if (nTaskStatus == -1)
                    {
                        UpdateFolderInfoTable();
                        return bStatus;
                    }

                    if (htParams["RetryCount"] != null)
                    {
                        nRetryCount = (int)htParams["RetryCount"];
                    }

                    if (htParams["FolderInfo_SID"] != null)
                    {
                        nSID = (int)htParams["FolderInfo_SID"];
                    }

                    using (var sqlCommand = _sqlceConnectionObject.CreateCommand())
                    {
                        try
                        {
                            // A RetryCount above 0 is written together with the status, while 0 or
                            // a missing key updates TaskStatus alone, so this method cannot set
                            // RetryCount back to 0. TaskStatus 1, RetryCount 2 and SID 7 give SET
                            // TaskStatus = 1, RetryCount = 2 WHERE SID = 7.
                            if (nSID > 0 && nRetryCount > 0)
                            {
                                sqlCommand.CommandText = string.Format(@"UPDATE FOLDER_INFO SET TaskStatus = {0}, RetryCount = {1}  WHERE SID = {2}", nTaskStatus, nRetryCount, nSID);
                            }
                            else if (nSID > 0)
                            {
                                sqlCommand.CommandText = string.Format(@"UPDATE FOLDER_INFO SET TaskStatus = {0}  WHERE SID = {1}", nTaskStatus, nSID);
                            }
                            else
                            {
                                // A non-positive SID returns false without running any command;
                                // the finally still runs.
                                return false;
                            }
                            DbAccessLog.Write(LOG_LEVEL.INFO, sqlCommand.CommandText);
                            sqlCommand.Connection = _sqlceConnectionObject;
                            int nAffetedRow = sqlCommand.ExecuteNonQuery();
                            DbAccessLog.Write(LOG_LEVEL.VERBOSE, "UpdateFilingStatus: ExecuteNonQuery returned - " + nAffetedRow);
                            bStatus = nAffetedRow > 0;
                        }
                        catch (Exception sqlCeException)
                        {
                            DbAccessLog.Write(LOG_LEVEL.ERROR,
                                "UpdateFolderInfo: " + sqlCeException.Message + " " + sqlCommand.CommandText);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, "UpdateFolderInfo: " + ex.Message);
            }
            finally
            {
                if (_sqlceConnectionObject != null && IsConnectionOpen)
                {
                    _sqlceConnectionObject.Close();
                }
                m_oMutex.ReleaseMutex();
            }
            return bStatus;
        }

        /// <summary>
        /// Update all incompolete requests to completed if the files are filed already.
        /// </summary>
        /// <returns></returns>
        protected bool UpdateFolderInfoTable()
        {
            // Sets TaskStatus 2 on each FOLDER_INFO row below 2 whose SID appears in a
            // FILING_REQUEST row with TaskStatus 1 and a positive FolderInfo_SID, and returns true
            // if any row changed. It does not wait on m_oMutex itself; UpdateFolderInfo already
            // holds the mutex when it calls this method.
            bool bStatus = false;
            bool IsConnectionOpen = false;

            try
            {
                if (_DatabaseInitialized || InitializeDb())
                {
                    if (_sqlceConnectionObject.State == ConnectionState.Closed)
                    {
                        IsConnectionOpen = true;
                        _sqlceConnectionObject.Open();
                    }

                    using (var sqlCommand = _sqlceConnectionObject.CreateCommand())
                    {
                        try
                        {
                            // Rows already at 2 or above are excluded, so a second run right after
                            // the first changes nothing and returns false.
                            sqlCommand.CommandText = @"UPDATE FOLDER_INFO SET TaskStatus = 2  WHERE TaskStatus < 2 AND SID IN (SELECT FolderInfo_SID from FILING_REQUEST WHERE (TaskStatus = 1 AND FolderInfo_SID > 0))";
                            DbAccessLog.Write(LOG_LEVEL.INFO, sqlCommand.CommandText);
                            sqlCommand.Connection = _sqlceConnectionObject;
                            int nAffetedRow = sqlCommand.ExecuteNonQuery();
                            DbAccessLog.Write(LOG_LEVEL.VERBOSE, "UpdateFilingStatus: ExecuteNonQuery returned - " + nAffetedRow);
                            bStatus = nAffetedRow > 0;
                        }
                        catch (Exception sqlCeException)
                        {
                            DbAccessLog.Write(LOG_LEVEL.ERROR, "UpdateFolderInfoTable: " + sqlCeException.Message + " " + sqlCommand.CommandText);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, "UpdateFolderInfoTable: " + ex.Message);
            }
            finally
            {
                // Closes only a connection this method opened, so a connection opened by the
                // calling UpdateFolderInfo stays open for that caller to close.
                if (_sqlceConnectionObject != null && IsConnectionOpen)
                {
                    _sqlceConnectionObject.Close();
                }
            }
            return bStatus;
        }

        public IWEnumerableProfile GetProfileForRequest(int nRequestId)
        {
            bool IsConnectionOpen = false;
            IWEnumerableProfile profile = null;

            try
            {
                m_oMutex.WaitOne();

                // A non-positive id returns null without touching the database; otherwise
                // CheckInitialConditions sets IsConnectionOpen, which decides whether the finally
                // closes the connection.
                if (nRequestId > 0 && CheckInitialConditions(out IsConnectionOpen))
                {
                    profile = Table.FilingProfile.GetProfile(_sqlceConnectionObject, nRequestId);
                }
            }
            catch (Exception ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, "GetProfileForRequest: " + ex.Message);
            }
            finally
            {
                if (_sqlceConnectionObject != null && IsConnectionOpen)
                {
                    _sqlceConnectionObject.Close();
                }
                m_oMutex.ReleaseMutex();
            }

            // Null also comes back when the lookup throws, because the exception is only logged.
            return profile;
        }

        /// <summary>
        /// Creates a mailbox sync object bound to the shared connection for the two listed kinds
        /// and returns null for any other value. Unlike the methods above, it takes no mutex and
        /// neither initializes nor opens the database, so the connection is passed in whatever
        /// state it is in.
        /// </summary>
        public object GetBusinessObject(EFS_BUSINESSOBJECT businessObject)
        {
            object result = null;

            switch (businessObject)
            {
                case EFS_BUSINESSOBJECT.MAILBOXBACKLOG:
                    result = MailboxSyncBacklog.Create(_sqlceConnectionObject);
                    break;
                case EFS_BUSINESSOBJECT.MAILBOXCATCHUP:
                    result = MailboxSyncCatchup.Create(_sqlceConnectionObject);
                    break;
                default:
                    break;
            }

            return result;
        }

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            // GC.SuppressFinalize tells the runtime not to run a finalizer for this object once it
            // has been disposed here.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the disposing path does work; an exception from disposing the connection is
            // swallowed and bDisposed is still set, so later calls do nothing.
            if (!bDisposed && disposing)
            {
                try
                {
                    _sqlceConnectionObject?.Dispose();
                }
                catch
                {
                }
                bDisposed = true;
            }
        }
        #endregion
    }
}
