/*
 * Adds SQLite command helpers and small string and collection helpers as extension methods. Each
 * ExecuteNonQuery overload builds a command and logs its text, then runs it through
 * SafeExecuteNonQuery, which reports any exception and returns -1. ExecuteNonQueryMultiple runs
 * statements in order and checks each result against a rule chosen by the statement's leading
 * verb. The other helpers return a fallback instead of throwing: the input string, an empty result
 * or a skipped entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace TORDETOR
{
    //----------------------------------------------------------------------------------------------
    //
    //----------------------------------------------------------------------------------------------
    public static class ExtensionMethods
    {
        //------------------------------------------------------------------------------------------
        public static int ExecuteNonQuery(this SQLiteConnection connectionObject, string sCommandText)
        {
            // A null parameter builder means no parameters are added.
            return connectionObject.ExecuteNonQuery(sCommandText, null);
        }

        //------------------------------------------------------------------------------------------
        public static int ExecuteNonQuery(this SQLiteConnection connectionObject, string sCommandText,
                                          ParametersBuilder parameters)
        {
            using (SQLiteCommand commandObject = connectionObject.CreateCommand())
            {
                // The connection is assigned again explicitly before the text is set and
                // parameters are attached.
                commandObject.Connection = connectionObject;
                commandObject.CommandText = sCommandText;

                if (parameters != null)
                {
                    // Every parameter from the builder is added in its enumeration order.
                    foreach (SQLiteParameter p in parameters)
                    {
                        commandObject.Parameters.Add(p);
                    }
                }

                // Only the command text is logged; parameter values are not.
                Log.Debug(sCommandText);
                return commandObject.SafeExecuteNonQuery();
            }
        }

        //------------------------------------------------------------------------------------------
        private static int SafeExecuteNonQuery(this SQLiteCommand commandObject)
        {
            // -1 stays the result when execution throws, so callers cannot tell a failure from a
            // statement that reports -1 itself.
            int nRetCode = -1;

            try
            {
                nRetCode = commandObject.ExecuteNonQuery();
            }
            catch (System.Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Exception_Unexpected_General_Error, ex, ex.Message);
            }

            return nRetCode;
        }

        //------------------------------------------------------------------------------------------
        public static bool ExecuteNonQueryMultiple(this SQLiteConnection connectionObject, string[] commands)
        {
            // An empty command array never enters the loop, so the result is false.
            bool bRetCode = false;

            foreach (string sCommand in commands)
            {
                int nRetCode = connectionObject.ExecuteNonQuery(sCommand);
                // The first statement whose result breaks its rule stops the run, and later
                // statements are not executed.
                bRetCode = IsExpectedOutcome(sCommand, nRetCode);

                if (!bRetCode)
                {
                    break;
                }
            }

            return bRetCode;
        }

        //------------------------------------------------------------------------------------------
        private static bool IsExpectedOutcome(string command, int returnCode)
        {
            // Classifies the statement by its first six characters after leading white space,
            // e.g. "ALTER TABLE" gives "ALTER " which Trim turns into "ALTER". Text of five
            // characters or fewer classifies as empty and takes the default branch.
            string text = command?.Trim() ?? string.Empty;
            string sCommand = text.Length <= 5
                                  ? string.Empty
                                  : text.Substring(0, 6).ToUpperInvariant().Trim();

            // "CREATE TABLE t" gives "CREATE" and must return exactly 0. "INSERT INTO t" only
            // needs a result of 0 or more. "DROP TABLE t" gives "DROP T", which matches no case.
            switch (sCommand)
            {
                case "UPDATE":
                case "INSERT":
                case "DELETE":
                case "ALTER":
                    return (returnCode >= 0);
                case "CREATE":
                    return (returnCode == 0);
                default:
                    // Any other statement, or text of five characters or fewer, counts as expected
                    // only when the result is -1.
                    return (returnCode == -1);
            }
        }

        //------------------------------------------------------------------------------------------
        public static string Truncate(this string sValue, int maxLength)
        {
            // A negative maxLength returns the string unchanged. A maxLength of 0 returns an empty
            // string.
            if (string.IsNullOrEmpty(sValue) || sValue.Length <= maxLength || maxLength < 0)
            {
                return sValue;
            }
            else
            {
                return sValue.Substring(0, maxLength);
            }
        }

        //------------------------------------------------------------------------------------------
        public static string ToDelimitedString(this List<int> idList, string sDelimiter)
        {            
            StringBuilder bldr = new StringBuilder();

            foreach (int id in idList)
            {
                // Each id appends at least one digit, so a non-empty builder means a delimiter is
                // needed first, e.g. [1, 2, 3] with "," gives "1,2,3".
                if (bldr.Length > 0)
                {
                    bldr.Append(sDelimiter);
                }                

                bldr.Append(id.ToString());
            }

            return bldr.ToString();
        }

        //------------------------------------------------------------------------------------------
        public static object SafeGetValue(this Hashtable ht, string sPropertyName)
        {
            object oValue = null;

            try
            {
                // A Hashtable returns null for an absent key. The catch turns the exception thrown
                // for a null key into null as well.
                oValue = ht[sPropertyName];
            }
            catch { }

            return oValue;
        }

        //------------------------------------------------------------------------------------------
        public static Dictionary<string, int> ToDictionaryOfIndexes(this string[] sValues)
        {
            Dictionary<string, int> valuesMap = new Dictionary<string, int>();

            for (int i = 0; i < sValues.Length; i++)
            {
                try
                {
                    // Keys are lowercased, so for {"A", "a"} the first index 0 is kept and the
                    // duplicate's Add exception is swallowed. A null element is skipped the same
                    // way.
                    valuesMap.Add(sValues[i].ToLowerInvariant(), i);
                }
                catch { }
            }

            return valuesMap;
        }
    }
}
