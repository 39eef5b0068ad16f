/*
 * Changes rows of the FILING_TASKS table. It sets a task's status, and it bumps a task's retry
 * counter by reading the current count and writing back that count plus one. The list overload of
 * IncrementTaskRetryCount runs the single-task version for each SID and reports whether all of
 * them succeeded.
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
        public static class EmmFilingTasks
        {
            /// <summary>
            /// Returns the number of rows the update touched. It returns -1 without touching the
            /// database when the connection or task is null, the task ID is not positive, or the
            /// status is negative. Database exceptions are not caught here.
            /// </summary>
            public static int UpdateTaskStatus( SqlCeConnection connection, IFilingTask filingTask, int taskStatus )
            {
                var retVal = -1;
                if ((null == connection) || (null == filingTask) || (0 >= filingTask.TaskID) || (0 > taskStatus))
                {
                    return retVal;
                }

                using (var command = connection.CreateCommand())
                {
                    var updateQuery = "UPDATE FILING_TASKS SET TaskStatus = @taskStatus WHERE SID = @taskId";
                    command.Connection = connection;
                    command.CommandText = updateQuery;

                    command.AddParameter("@taskStatus", SqlDbType.Int, taskStatus);
                    command.AddParameter("@taskId", SqlDbType.Int, filingTask.TaskID);

                    DbAccessLog.Write(LOG_LEVEL.INFO, command.CommandText);
                    retVal = command.ExecuteNonQuery();

                    DbAccessLog.Write(LOG_LEVEL.VERBOSE, "UpdateFilingStatus: ExecuteNonQuery returned - " + retVal);
                }

                return retVal;
            }

            /// <summary>
            /// Reads the current count, adds one in memory and writes it back, using two separate
            /// commands. Returns false for invalid input, a missing row, or an update that touched
            /// no rows. Exceptions from either command reach the caller.
            /// </summary>
            public static bool IncrementTaskRetryCount(SqlCeConnection connection, int filingTaskSID)
            {
                var retVal = false;
                var retryCount = -1;

                if ((null == connection) || (0 >= filingTaskSID))
                {
                    return retVal;
                }

                using (var command = connection.CreateCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT RetryCount from FILING_TASKS with (nolock) WHERE SID = @taskSID";
                    command.AddParameter("@taskSID", SqlDbType.Int, filingTaskSID);
                    using (SqlCeDataReader reader = command.ExecuteReader())
                    {
                        // If several rows shared the SID, the last one read would set retryCount.
                        while (reader.Read())
                        {
                            retryCount = Convert.ToInt32(reader["RetryCount"].ToString());
                        }
                        reader.Close();
                    }
                }

                // -1 means no row was read. An existing count of 0 is a valid row and becomes 1.
                if (-1 < retryCount)
                {
                    retryCount++;
                    using (var command = connection.CreateCommand())
                    {
                        command.Connection = connection;
                        command.CommandText = "UPDATE FILING_TASKS SET RetryCount = @newRetryCount WHERE SID = @taskSID";
                        command.AddParameter("@newRetryCount", SqlDbType.Int, retryCount);
                        command.AddParameter("@taskSID", SqlDbType.Int, filingTaskSID);

                        DbAccessLog.Write(LOG_LEVEL.INFO, command.CommandText);
                        var updatedRows = command.ExecuteNonQuery();

                        DbAccessLog.Write(LOG_LEVEL.VERBOSE, "UpdateRetryCount: ExecuteNonQuery returned - " + updatedRows);
                        retVal = updatedRows > 0;
                    }
                }

                return retVal;
            }

            /// <summary>
            /// Example: SIDs {4, 9} where 9 is missing gives true &amp; false = false, yet 4 is
            /// still incremented. The &amp;= operator does not short-circuit, and the loop never
            /// stops early. An empty list returns true, and a null list throws on the foreach.
            /// </summary>
            public static bool IncrementTaskRetryCount(SqlCeConnection connection, List<int> filingTaskSIDs)
            {
                bool retVal = true;
                foreach (int id in filingTaskSIDs)
                {
                    retVal &= IncrementTaskRetryCount(connection, id);
                }

                return retVal;
            }
        }
    }
}
