using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using System.Collections;

using daldaTia.Utilities;

namespace MigrateDb
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Runs a single statement on the connection and returns the affected-row count reported by
        /// the provider.
        /// </summary>
        public static int ExecuteNonQuery(this SqlCeConnection connectionObject, string sCommandText)
        {
            using (var command = connectionObject.CreateCommand())
            {
                command.Connection = connectionObject;
                command.CommandText = sCommandText;
                Log.Debug(sCommandText);
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Executes multiple SqlCEcommands and ensures that returned value is the expected value
        /// otherwise return immediately with the value returned by last failed command.
        /// </summary>
        /// <param name="connectionObject">SqlCeConnection object to write to</param>
        /// <param name="commands">SqlCommand list to execute in the Database</param>
        /// <returns>N?1: Indicating the number of updated rows 0: Indicating no rows were updated -1: Default when none of the above is applicable</returns>
        public static int ExecuteNonQueryMultiple(this SqlCeConnection connectionObject, string[] commands)
        {
            // With an empty array the loop never runs and this returns 0.
            int value = 0;

            foreach (string command in commands)
            {
                value = connectionObject.ExecuteNonQuery(command);

                if (!IsExpectedOutcome(command, value))
                {
                    // The first unexpected result stops the batch. Commands already run are not
                    // undone, because there is no transaction here.
                    break;
                }
            }

            return value;
        }

        /// <summary>
        /// Checks if the value returned is the expected outcome for the command (usually when -1 is returned)
        /// </summary>
        /// <param name="command">SQL Command</param>
        /// <param name="returnCode">Value returned</param>
        /// <returns>True if it is either a non negative value n or value returned is -1 for rest</returns>
        private static bool IsExpectedOutcome(string command, int returnCode)
        {
            // The first six characters after leading white space, upper-cased, decide the verb.
            // Commands of five or fewer such characters get an empty determiner and are expected
            // to return -1.
            string text = command?.Trim() ?? string.Empty;
            string determiner = text.Length > 5 ? text.Substring(0, 6).ToUpperInvariant().Trim() : string.Empty;

            if (determiner == "UPDATE" || determiner == "INSERT" || determiner == "DELETE")
            {
                // A data-changing statement counts as successful even when it changes 0 rows.
                return returnCode >= 0;
            }
            else
            {
                // Any other statement, such as DDL, is expected to return -1.
                return returnCode == -1;
            }
        }


        /// <summary>
        /// Retrieves Dataset
        /// </summary>
        /// <param name="connection">Connection to carryout query</param>
        /// <param name="command">Sql query</param>
        /// <returns>DataSet</returns>
        public static DataSet GetDataSet(this SqlCeConnection connection, string command)
        {
            // This returns null when the query fails, because the exception is logged and
            // swallowed. Callers must check for null.
            DataSet retset = null;
            try
            {
                using (var mycommand = connection.CreateCommand())
                {
                    using (SqlCeDataAdapter adapter = new SqlCeDataAdapter(mycommand))
                    {
                        mycommand.CommandText = command;
                        retset = new DataSet();
                        adapter.Fill(retset);
                    }
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Critical, e, e.Message);
                retset = null;
            }

            return retset;
        }

        /// <summary>
        /// Run a select command on the db
        /// </summary>
        /// <param name="command">The command to be run on the db</param>
        /// <param name="propertiesToReturn">The list of properties to be read from db</param>
        /// <returns>bool to represent success of command</returns>
        public static bool RunSelectCommand(this SqlCeConnection connectionObject, string command, string[] propertiesToReturn, out Hashtable outProperties)
        {
            // Each row read replaces the table, so only the last row's values are returned. If no
            // rows come back, or every row fails to parse, the result stays null and the method
            // returns false.
            outProperties = null;
            using (SqlCeCommand selectCmd = connectionObject.CreateCommand())
            {
                selectCmd.CommandText = command;
                using (SqlCeDataReader selectReader = selectCmd.ExecuteReader())
                {
                    while (selectReader.Read())
                    {
                        try
                        {
                            Hashtable GetPropertyHashTable = new Hashtable();
                            foreach (string s in propertiesToReturn)
                            {
                                // A missing column or a duplicate property name throws here. That
                                // row is then skipped with only a log entry.
                                GetPropertyHashTable.Add(s, selectReader[s].ToString());
                            }
                            outProperties = GetPropertyHashTable;
                        }
                        catch
                        {
                            Log.Error("RunSelectCommand: Unable to parse retrieved results");
                        }
                    }
                }
            }
            return outProperties != null;
        }
    }

}
