/*
 * Finds or creates rows of TRACKER_CONTEXTS, each tied to a request and a location and identified
 * by its SID. FindOrCreateTrackerContext first looks for an existing row through
 * FindTrackerContext. It inserts a row only when none exists and the supplied context table
 * carries the needed values, doing so inside a serializable transaction, and then looks the SID up
 * again. Both methods return -1 when nothing is found or created, and both log errors instead of
 * throwing them.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlServerCe;

namespace TORVARO
{
    public static partial class Table
    {
        public static class TrackerContextsTable
        {
            /// <summary>
            /// Returns the SID for a request and location pair. It returns -1 for a null
            /// connection, a non-positive ID, no match, or an error.
            /// </summary>
            public static int FindTrackerContext(SqlCeConnection connection, int requestId, int locationId)
            {
                int retVal = -1;

                try
                {
                    if ((connection != null) && (0 < requestId) && (0 < locationId))
                    {
                        using (SqlCeCommand command = connection.CreateCommand())
                        {
                            command.Connection = connection;

                            command.CommandText = "SELECT DISTINCT SID FROM TRACKER_CONTEXTS with (nolock) WHERE RequestID = @requestId and LocationID = @locationId";

                            command.AddParameter("@requestId", SqlDbType.Int, requestId);
                            command.AddParameter("@locationId", SqlDbType.Int, locationId);

                            using (SqlCeDataReader reader = command.ExecuteReader())
                            {
                                // If several distinct SIDs match, the loop keeps the last one
                                // read.
                                while (reader.Read())
                                {
                                    retVal = Convert.ToInt32(reader["SID"].ToString());
                                }
                                reader.Close();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DbAccessLog.Write(LOG_LEVEL.ERROR, ex.ToString());
                }

                return retVal;
            }

            /// <summary>
            /// Returns the existing or new context SID. The insert needs a positive customer ID, no
            /// existing row, a non-null trackerContext, a non-empty LibraryId, and a MatterWorkId
            /// or TrackerId that is not the empty string. Example: requestId 5 and locationId 2
            /// with no row and LibraryId set inserts a row and returns the SID the second lookup
            /// finds.
            /// </summary>
            public static int FindOrCreateTrackerContext(SqlCeConnection connection, int requestId, int locationId, int customerId, Hashtable trackerContext)
            {
                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Enter:TrackerContextsTable.FindOrCreateTrackerContext");

                int retVal = -1;

                try
                {
                    if (null == connection)
                    {
                        DbAccessLog.Write(LOG_LEVEL.INFO, "TrackerContextsTable.FindOrCreateTrackerContext: connection is null");
                    }
                    else if (0 >= requestId ||
                             0 >= locationId ||
                             0 >= customerId)
                    {
                        DbAccessLog.Write(LOG_LEVEL.INFO, "TrackerContextsTable.FindOrCreateTrackerContext: invalid parameters");
                    }
                    else
                    {
                        retVal = FindTrackerContext(connection, requestId, locationId);
                        // 0 >= retVal covers both -1 (not found or error) and a stored SID of 0.
                        if (0 >= retVal && null != trackerContext)
                        {
                            string libraryId = InputParser.GetValueByName(trackerContext, "LibraryId");
                            string matterWorkId = InputParser.GetValueByName(trackerContext, "MatterWorkId");
                            string trackerId = InputParser.GetValueByName(trackerContext, "TrackerId");
                            string contextType = InputParser.GetValueByName(trackerContext, "ContextType");
                            string parentType = InputParser.GetValueByName(trackerContext, "ParentType");
                            string previousTaskId = InputParser.GetValueByName(trackerContext, "PreviousTaskId");
                            string nextTaskId = InputParser.GetValueByName(trackerContext, "NextTaskId");
                            string parentTaskId = InputParser.GetValueByName(trackerContext, "ParentTaskId");
                            string createAt = InputParser.GetValueByName(trackerContext, "CreateAt");
                            string level = InputParser.GetValueByName(trackerContext, "Level");
                            string options = InputParser.GetValueByName(trackerContext, "Options");

                            // String != compares by value, so a null MatterWorkId or TrackerId
                            // passes this test. Any null field that is uppercased below then
                            // throws inside the outer try, which logs it and returns the first
                            // lookup's result.
                            if (!string.IsNullOrEmpty(libraryId) &&
                                (string.Empty != matterWorkId || string.Empty != trackerId))
                            {
                                int dwLevel = 1;
                                int.TryParse(level, out dwLevel);

                                int dwOptions = 0;
                                int.TryParse(options, out dwOptions);

                                int type = 1;
                                int.TryParse(contextType, out type);

                                int ptype = 1;
                                int.TryParse(parentType, out ptype);

                                using (SqlCeCommand command = connection.CreateCommand())
                                {
                                    // The serializable transaction is opened on the connection and
                                    // attached to the command. It wraps only the insert; the
                                    // lookups before and after run outside it.
                                    using (SqlCeTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                                    {
                                        command.Connection = connection;
                                        command.Transaction = transaction;

                                        command.CommandText = "INSERT INTO TRACKER_CONTEXTS (RequestId, LocationId, CustomerId, LibraryId, MatterWorkId, TrackerId, ContextType, ParentType, PreviousTaskId, NextTaskId, ParentTaskId, CreateAt, Level, Options) VALUES (@requestId, @locationId, @customerId, @libraryId, @matterWorkId, @trackerId, @contextType, @parentType, @previousTaskId, @nextTaskId, @parentTaskId, @createAt, @level, @options)";

                                        command.AddParameter("@requestId", SqlDbType.Int, requestId);
                                        command.AddParameter("@locationId", SqlDbType.Int, locationId);
                                        command.AddParameter("@customerId", SqlDbType.Int, customerId);
                                        // The text IDs are uppercased before they are stored.
                                        command.AddParameter("@libraryId", SqlDbType.NVarChar, libraryId.ToUpperInvariant());
                                        command.AddParameter("@matterWorkId", SqlDbType.NVarChar, matterWorkId.ToUpperInvariant());
                                        command.AddParameter("@trackerId", SqlDbType.NVarChar, trackerId.ToUpperInvariant());
                                        command.AddParameter("@contextType", SqlDbType.Int, type);
                                        command.AddParameter("@parentType", SqlDbType.Int, ptype);
                                        command.AddParameter("@previousTaskId", SqlDbType.NVarChar, previousTaskId.ToUpperInvariant());
                                        command.AddParameter("@nextTaskId", SqlDbType.NVarChar, nextTaskId.ToUpperInvariant());
                                        command.AddParameter("@parentTaskId", SqlDbType.NVarChar, parentTaskId.ToUpperInvariant());
                                        command.AddParameter("@createAt", SqlDbType.NVarChar, createAt.ToUpperInvariant());
                                        command.AddParameter("@level", SqlDbType.Int, dwLevel);
                                        command.AddParameter("@options", SqlDbType.Int, dwOptions);

                                        try
                                        {
                                            DbAccessLog.Write(LOG_LEVEL.INFO, command.CommandText);
                                            command.ExecuteNonQuery();
                                        }
                                        catch (SqlCeException ex)
                                        {
                                            // A SqlCeException whose NativeError is 25016 is
                                            // swallowed, and the transaction still commits. Any
                                            // other SqlCeException is rolled back, logged with the
                                            // command text and rethrown to the outer catch, which
                                            // logs it again and returns the first lookup's result.
                                            if (ex.NativeError != 25016)
                                            {
                                                transaction?.Rollback();
                                                DbAccessLog.Write(LOG_LEVEL.ERROR, ex + " " + command.CommandText);
                                                throw;
                                            }
                                        }
                                        transaction.Commit();
                                    }
                                }

                                // The SID is read back with a fresh lookup, so the swallowed-error
                                // path also returns a row that already exists.
                                retVal = FindTrackerContext(connection, requestId, locationId);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DbAccessLog.Write(LOG_LEVEL.ERROR, ex.ToString());
                }

                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Exit:TrackerContextsTable.FindOrCreateTrackerContext");

                return retVal;
            }
        }
    }
}
