/*
 * Maps server names to rows in TRACKER_CUSTOMER_IDS. Server names lose their trailing slashes and
 * are uppercased, so lookups and inserts agree on the stored form. FindOrStoreCustomerId looks the
 * name up first, inserts inside a serializable transaction only when no row exists, and then looks
 * it up again to return the SID. An empty name or "NA" in any case is refused by both methods.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;

namespace TORVARO
{
    public static partial class Table
    {
        public static class TrackerCustomerIdsTable
        {
            /// <summary>
            /// Returns the SID for a server name. It returns -1 when the connection is null, the
            /// name is empty or "NA", no row matches, or an error is logged.
            /// </summary>
            public static int FindCustomer(SqlCeConnection connection, string serverName)
            {
                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Enter: TrackerCustomerIdsTable.FindCustomer");

                int retVal = -1;

                try
                {
                    if (null == connection)
                    {
                        DbAccessLog.Write(LOG_LEVEL.INFO, "TrackerCustomerIdsTable.FindCustomer: connection is null");
                    }
                    else if (string.IsNullOrEmpty(serverName) ||
                             string.Compare(serverName, "NA", StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        DbAccessLog.Write(LOG_LEVEL.INFO, "TrackerCustomerIdsTable.FindCustomer: invalid parameters");
                    }
                    else
                    {
                        // Example: "srv01//" is trimmed to "srv01" and then searched as "SRV01".
                        serverName = serverName.TrimEnd('/');
                        using (SqlCeCommand command = connection.CreateCommand())
                        {
                            command.Connection = connection;

                            command.CommandText = "SELECT SID FROM TRACKER_CUSTOMER_IDS with (nolock) WHERE ServerName = @serverName";

                            command.AddParameter("@serverName", SqlDbType.NVarChar, serverName.ToUpperInvariant());

                            using (SqlCeDataReader reader = command.ExecuteReader())
                            {
                                // If several rows match, the last one read wins.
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

                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Exit: TrackerCustomerIdsTable.FindCustomer");

                return retVal;
            }

            /// <summary>
            /// Returns the SID for the server, first inserting the server with its customer ID when
            /// no row exists. Invalid input returns -1. Unlike FindCustomer, this method has no
            /// outer try, so an insert error other than the ignored one reaches the caller.
            /// </summary>
            public static int FindOrStoreCustomerId(SqlCeConnection connection, string serverName, string customerId)
            {
                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Enter: TrackerCustomerIdsTable.FindOrStoreCustomerId");

                int retVal = -1;

                if (null == connection)
                {
                    DbAccessLog.Write(LOG_LEVEL.VERBOSE, "TrackerCustomerIdsTable.FindOrStoreCustomerId: connection is null");
                }
                else if (string.IsNullOrEmpty(serverName) ||
                         string.IsNullOrEmpty(customerId) ||
                         string.Compare(serverName, "NA", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    DbAccessLog.Write(LOG_LEVEL.VERBOSE, "TrackerCustomerIdsTable.FindOrStoreCustomerId: invalid parameters");
                }
                else
                {
                    // Trimming here as well keeps the stored name in the same form that
                    // FindCustomer searches for.
                    serverName = serverName.TrimEnd('/');
                    retVal = FindCustomer(connection, serverName);
                    if (0 >= retVal)
                    {
                        using (SqlCeCommand command = connection.CreateCommand())
                        {
                            using (SqlCeTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                            {
                                command.Connection = connection;
                                command.Transaction = transaction;

                                command.CommandText = "INSERT INTO TRACKER_CUSTOMER_IDS (ServerName, CustomerId) VALUES(@serverName, @customerId)";

                                command.AddParameter("@serverName", SqlDbType.NVarChar, serverName.ToUpperInvariant());
                                // The customer ID is uppercased too, like the server name.
                                command.AddParameter("@customerId", SqlDbType.NVarChar, customerId.ToUpperInvariant());

                                try
                                {
                                    DbAccessLog.Write(LOG_LEVEL.INFO, command.CommandText);
                                    command.ExecuteNonQuery();
                                }
                                catch (SqlCeException ex)
                                {
                                    // A NativeError of 25016 is ignored and the transaction
                                    // commits. Other SqlCeExceptions are rolled back, logged and
                                    // rethrown.
                                    if (ex.NativeError != 25016)
                                    {
                                        transaction?.Rollback();
                                        DbAccessLog.Write(LOG_LEVEL.ERROR, ex.ToString() + " " + command.CommandText);
                                        throw;
                                    }
                                }
                                transaction.Commit();
                            }
                        }

                        // The SID is read back because the insert returns only a row count.
                        retVal = FindCustomer(connection, serverName);
                    }
                }

                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "Exit: TrackerCustomerIdsTable.FindOrStoreCustomerId");

                return retVal;
            }
        }
    }
}
