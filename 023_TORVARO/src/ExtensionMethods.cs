/*
 * Extension helpers for SQL Server Compact connections and commands, plus small string and list
 * utilities used to build query text. The non-query helpers share one rule, IsExpectedOutcome,
 * that judges a return code by the command's leading keyword: row counts for UPDATE, INSERT and
 * DELETE, and -1 for everything else. ExecuteNonQueryMultiple runs its commands in order through
 * ExecuteNonQuery and stops at the first surprise. ExecuteNonQueryAndLog uses the same rule to
 * decide what to log. RunSelectCommand reads just the first row of a query into a Hashtable of
 * named columns.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlServerCe;

namespace TORVARO
{
    public static class ExtensionMethods
    {
        public static int ExecuteNonQuery(this SqlCeConnection connectionObject, string sCommandText)
        {
            // Use the connectionObject (this) to create command.
            using (SqlCeCommand cmd = connectionObject.CreateCommand())
            {
                // Set the connection.
                cmd.Connection = connectionObject;
                // The command text is logged before it runs, so a failing statement still appears
                // in the log.
                cmd.CommandText = sCommandText;

                // Log the transaction
                DbAccessLog.Write(LOG_LEVEL.INFO, sCommandText);

                // execute sql query
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the code of the last command run, or 0 when the array is empty; a caller cannot
        /// tell which command stopped the loop.
        /// </summary>
        public static int ExecuteNonQueryMultiple(this SqlCeConnection connectionObject, string[] commands)
        {
            int result = 0;
            foreach (string command in commands)
            {
                result = connectionObject.ExecuteNonQuery(command);
                // Stopping here skips the rest of the batch, e.g. a CREATE that returns 0 instead
                // of -1 leaves later commands unrun.
                if (!IsExpectedOutcome(command, result))
                {
                    break;
                }
            }
            return result;
        }

        private static bool IsExpectedOutcome(string command, int returnCode)
        {
            // Commands of five characters or fewer once trimmed, or null, give an empty keyword
            // and are judged as non-DML, so they must return -1 to count as expected.
            string trimmedCommand = command?.Trim() ?? string.Empty;
            // Only the first six characters after trimming are compared, e.g. "  insert into t
            // ..." gives "INSERT" and is checked for a count of zero or more.
            string keyword = trimmedCommand.Length > 5 ? trimmedCommand.Substring(0, 6).ToUpperInvariant() : string.Empty;
            if (keyword == "UPDATE" || keyword == "INSERT" || keyword == "DELETE")
            {
                return returnCode >= 0;
            }
            else
            {
                return returnCode == -1;
            }
        }

        /// <summary>
        /// Returns true only when a first row was read and every requested column was copied. No
        /// rows, a missing column or a repeated name in propertiesToReturn all leave outProperties
        /// null and return false.
        /// </summary>
        public static bool RunSelectCommand(this SqlCeConnection connectionObject, string command, string[] propertiesToReturn, out Hashtable outProperties)
        {
            outProperties = null;

            using (SqlCeCommand cmd = connectionObject.CreateCommand())
            {
                cmd.CommandText = command;

                using (SqlCeDataReader reader = cmd.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        try
                        {

                            Hashtable properties = new Hashtable();
                            foreach (string property in propertiesToReturn)
                            {
                                // A DBNull column becomes an empty string through ToString; a
                                // column name the reader lacks throws and is caught below.
                                properties.Add(property, reader[property].ToString());
                            }
                            outProperties = properties;
                        }
                        catch
                        {
                            DbAccessLog.Write(LOG_LEVEL.ERROR, "Unable to parse retrieved results");
                        }
                        // Breaking after the first row, success or not, keeps later rows from
                        // overwriting or replacing the result.
                        break; // only take the first one
                    }

                }
            } // using, disposes the reader and command

            return outProperties != null;
        }

        public static SqlCeParameter AddParameter(this SqlCeCommand command, string paramName, string paramValue, int size)
        {
            SqlCeParameter parameter = new SqlCeParameter(paramName, SqlDbType.NVarChar, size);
            // A null string is stored as DBNull so the parameter sends SQL NULL rather than
            // failing.
            parameter.Value = paramValue ?? (object)DBNull.Value;
            command.Parameters.Add(parameter);
            return parameter;
        }

        public static SqlCeParameter AddParameter(this SqlCeCommand command, string paramName, SqlDbType type, object value)
        {
            SqlCeParameter parameter = new SqlCeParameter(paramName, type);
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// Returns the raw ExecuteNonQuery result. An unexpected code is logged but not thrown, so
        /// callers must check the value themselves.
        /// </summary>
        public static int ExecuteNonQueryAndLog(this SqlCeCommand command)
        {
            int result = 0;
            try
            {
                result = command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, "ExecuteNonQuery Exception: " + ex.Message);
                // The logged code here is always 0, since the exception happened before a result
                // was assigned.
                Log(command.CommandText, result);
                throw;
            }
            if (!IsExpectedOutcome(command.CommandText, result))
            {
                Log(command.CommandText, result);
            }
            return result;
        }

        private static void Log(string commandText, int errorCode)
        {
            DbAccessLog.Write(LOG_LEVEL.ERROR, "ExecuteNonQuery returned " + errorCode);
            DbAccessLog.Write(LOG_LEVEL.ERROR, "Query: " + commandText);
        }

        /// <summary>
        /// Joins ids with the delimiter only between items, e.g. [1, 2, 3] with "," gives "1,2,3";
        /// an empty list gives "".
        /// </summary>
        public static string ToDelimitedString(this List<int> idList, string sDelimiter)
        {
            StringBuilder sb = new StringBuilder();
            foreach (int Id in idList)
            {
                if (sb.Length > 0)
                    sb.Append(sDelimiter);
                sb.Append(Id.ToString());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Wraps each value in the quote string, e.g. ["a", "b"] with "," and "'" gives "'a','b'",
        /// ready for an SQL IN list.
        /// </summary>
        public static string ToDelimitedQuotedString(this string[] idList, string sDelimiter, string sQuoteChar)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string id in idList)
            {
                if (sb.Length > 0)
                    sb.Append(sDelimiter);
                sb.Append(sQuoteChar).Append(id).Append(sQuoteChar);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Cuts to the first maxLength characters, e.g. "abcdef" with 3 gives "abc"; shorter
        /// strings come back unchanged.
        /// </summary>
        public static string Truncate(this string sValue, int maxLength)
        {
            if (sValue.Length > maxLength)
                return sValue.Substring(0, maxLength);
            return sValue;
        }

        public static string EscapeSingleQuotes(this string sValue)
        {
            // Doubling each single quote keeps it a literal inside an SQL string, e.g. O'Neil
            // becomes O''Neil.
            return sValue.Replace("'", "''");
        }


        /// <summary>
        /// Maps each lower-cased name to its position, e.g. ["Id", "NAME", "id"] gives id→0 and
        /// name→1. The swallowed exception keeps the first index for names that differ only in case
        /// and skips null entries.
        /// </summary>
        public static Dictionary<string, int> ToDictionaryOfIndexes(this string[] sValues)
        {
            Dictionary<string, int> resultDict = new Dictionary<string, int>();

            for (int x = 0; x < sValues.Length; ++x)
            {
                try
                {
                    resultDict.Add(sValues[x].ToLowerInvariant(), x);
                }
                catch { }
            }

            return resultDict;
        }


    }
}
