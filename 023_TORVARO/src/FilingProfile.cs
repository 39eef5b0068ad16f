/*
 * Stores a filing request's profile as (REQUEST_ID, FIELD_ID, VALUE) rows in FILING_PROFILE and
 * reads it back. InsertProfile filters the profile entries through IsAllowed, turns each value
 * into text according to the kind GetValueType assigns to its attribute, and writes each non-empty
 * result as its own row. GetProfile loads all rows of a request into a WEmailProfile, and Delete
 * removes the rows of a set of requests. The stored text forms are "1"/"0" for booleans, UTC
 * timestamps with milliseconds and a Z suffix for dates, a single letter for default security, and
 * a digit string for longs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using daldaTia;
using System.Collections;
using daldaTia.IWInterfaces;

namespace TORVARO
{
    public static partial class Table
    {
        /// <summary>
        /// Lists the kinds of stored value. GetValueType picks one kind per attribute, and GetValue
        /// converts the value according to it.
        /// </summary>
        public enum ValueType
        {
            String = 0,
            DateTime = 1,
            Bool = 2,
            Long = 3,
            DefaultSecurity = 4,
        }

        public static class FilingProfile
        {
            /// <summary>
            /// Returns the profile of one request. A null connection, a non-positive ID or a
            /// database error all yield an empty WEmailProfile, so callers never receive null.
            /// </summary>
            public static IWEnumerableProfile GetProfile(SqlCeConnection connection, int nFilingRequestID)
            {
                IWEnumerableProfile retVal = null;

                try
                {
                    if ((connection != null) && (0 < nFilingRequestID))
                    {
                        using (SqlCeCommand command = connection.CreateCommand())
                        {
                            command.CommandText = "SELECT FIELD_ID, VALUE FROM FILING_PROFILE WHERE REQUEST_ID=@requestID;";
                            command.AddParameter("@requestID", SqlDbType.Int, nFilingRequestID);

                            using (SqlCeDataAdapter adapter = new SqlCeDataAdapter(command))
                            {
                                using (DataSet dataset = new DataSet())
                                {
                                    adapter.Fill(dataset);

                                    // Only the first table of the filled data set is used; the
                                    // single SELECT produces exactly one.
                                    retVal = new WEmailProfile(dataset?.Tables[0].Rows);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DbAccessLog.Write(LOG_LEVEL.ERROR, "Table.FilingProfile.GetProfile: " + ex.Message);
                }

                return retVal ?? (new WEmailProfile());
            }

            // return the number of rows deleted
            public static int Delete(SqlCeConnection connection, List<int> requestIDs)
            {
                // -1 means nothing ran or the delete threw. 0 means the delete ran but no rows
                // matched.
                int retVal = -1;

                if (connection != null && requestIDs != null && requestIDs.Count > 0)
                {
                    using (SqlCeCommand command = connection.CreateCommand())
                    {
                        // ToDelimitedString joins the IDs with commas, and the result is spliced
                        // into the IN clause as text rather than bound as parameters.
                        string sIDs = requestIDs.ToDelimitedString(",");
                        command.CommandText = "DELETE FROM FILING_PROFILE WHERE REQUEST_ID in (" + sIDs + ");";
                        DbAccessLog.Write(LOG_LEVEL.INFO, command.CommandText);
                        try
                        {
                            retVal = command.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            DbAccessLog.Write(LOG_LEVEL.ERROR, "Table.FilingProfile.DeleteProfile: " + ex.Message);
                        }
                    }
                }

                return retVal;
            }

            /// <summary>
            /// Writes one row for each allowed attribute whose converted value is non-empty; keys
            /// that are not WSProfileAttributeID are skipped. Existing rows for the request are not
            /// removed first, and there is no transaction, so a failure partway leaves the rows
            /// already written in place.
            /// </summary>
            public static void InsertProfile(SqlCeConnection connection, int nFilingRequestID, IWEnumerableProfile profile)
            {
                if (connection != null && nFilingRequestID > 0 && profile != null)
                {
                    foreach (DictionaryEntry entry in profile)
                    {
                        var key = entry.Key;
                        if (key is WSProfileAttributeID field_ID)
                        {
                            if (IsAllowed(field_ID))
                            {
                                var strValue = GetValue(field_ID, entry.Value);
                                // Empty results are dropped rather than stored as blanks. Examples
                                // are an unparseable bool, a date that is not a DateTime, and an
                                // unknown security letter.
                                if (!string.IsNullOrEmpty(strValue))
                                {
                                    Insert(connection, nFilingRequestID, field_ID, strValue);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Inserts a single row and passes the value's own length as the parameter size.
            /// Failures are logged and swallowed, so InsertProfile carries on with the next entry.
            /// </summary>
            private static void Insert(SqlCeConnection connection, int nFilingRequestID, WSProfileAttributeID field_ID, string sValue)
            {
                using (SqlCeCommand command = connection.CreateCommand())
                {
                    command.CommandText = "INSERT INTO FILING_PROFILE (REQUEST_ID, FIELD_ID, VALUE) VALUES (@requestID, @fieldID, @value);";
                    command.AddParameter("@requestID", SqlDbType.Int, nFilingRequestID);
                    command.AddParameter("@fieldID", SqlDbType.Int, (int)field_ID);
                    command.AddParameter("@value", sValue, sValue.Length);

                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        DbAccessLog.Write(LOG_LEVEL.ERROR, "Table.FilingProfile.Insert: " + ex.Message);
                    }
                }
            }

            /// <summary>
            /// Chooses the converter from the attribute's value kind. A null value throws in every
            /// branch except the date branch, which returns an empty string.
            /// </summary>
            private static string GetValue(WSProfileAttributeID field_ID, object oValue)
            {
                switch ( GetValueType( field_ID ) )
                {
                    case ValueType.Bool:
                        return ConvertBool( oValue );

                    case ValueType.DateTime:
                        return ConvertDateTime( oValue );

                    case ValueType.DefaultSecurity:
                        return ConvertDefaultSecurity( oValue );

                    case ValueType.Long:
                        return ConvertLong( oValue );

                    default:
                        // Plain strings are cut to 2048 characters by Truncate.
                        return oValue.ToString().Truncate( 2048 );
                }
            }

            /// <summary>
            /// Example: 42L gives "42", and the string "17" gives "17". The string "abc" fails
            /// TryParse, which leaves lVal at 0, so "0" is stored instead of being dropped.
            /// </summary>
            private static string ConvertLong(object oValue)
            {
                if (oValue is long lValue)
                {
                    return lValue.ToString();
                }

                long.TryParse( oValue.ToString(), out long lVal );
                return lVal.ToString();
            }

            /// <summary>
            /// Accepts a WSecurityType or its text forms in any letter case, with spaces trimmed:
            /// "public"/"p", "view"/"v" and "private"/"x". Anything else returns an empty string,
            /// so the attribute is not stored.
            /// </summary>
            private static string ConvertDefaultSecurity(object oValue)
            {
                if ( oValue is WSecurityType securityType )
                {
                    return DefaultSecurityTypeToString( securityType );
                }

                switch ( oValue.ToString().ToLowerInvariant().Trim() )
                {
                    case "public":
                    case "p":
                        return DefaultSecurityTypeToString( WSecurityType.ACL_RIGHT_PUBLIC );

                    case "view":
                    case "v":
                        return DefaultSecurityTypeToString( WSecurityType.ACL_RIGHT_VIEW );

                    case "private":
                    case "x":
                        return DefaultSecurityTypeToString( WSecurityType.ACL_RIGHT_PRIVATE );
                }

                return "";
            }

            /// <summary>
            /// Maps the three known rights to "P", "V" and "X". Any other WSecurityType falls back
            /// to "P".
            /// </summary>
            private static string DefaultSecurityTypeToString(WSecurityType type)
            {
                switch ( type )
                {
                    case WSecurityType.ACL_RIGHT_PUBLIC:
                        return "P";

                    case WSecurityType.ACL_RIGHT_VIEW:
                        return "V";

                    case WSecurityType.ACL_RIGHT_PRIVATE:
                        return "X";
                }

                return "P";
            }

            /// <summary>
            /// Builds year-month-day, then T, then hours:minutes:seconds.milliseconds and Z, from
            /// the separate fields of the UTC time. The output therefore does not depend on the
            /// current culture's date format. A date held as a string is not converted and comes
            /// back empty.
            /// </summary>
            private static string ConvertDateTime(object oValue)
            {
                if (oValue is DateTime dateTime)
                {
                    var curTime = dateTime.ToUniversalTime();
                    return string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}.{6:000}Z", curTime.Year, curTime.Month, curTime.Day, curTime.Hour, curTime.Minute, curTime.Second, curTime.Millisecond);
                }

                return string.Empty;
            }

            /// <summary>
            /// True gives "1" and false gives "0". Strings go through bool.TryParse, which accepts
            /// only "true" or "false" in any case, so "1" or "yes" come back empty and are not
            /// stored.
            /// </summary>
            private static string ConvertBool(object oValue)
            {
                if ( oValue is bool value )
                {
                    return value ? "1" : "0";
                }

                if ( bool.TryParse( oValue.ToString(), out value ) )
                {
                    return value ? "1" : "0";
                }

                return string.Empty;
            }

            /// <summary>
            /// Lists the only attributes InsertProfile stores. Any other attribute is skipped,
            /// including the description halves of the custom pairs and PROF_ATTR_CLIENT.
            /// </summary>
            private static bool IsAllowed(WSProfileAttributeID field_ID)
            {
                switch (field_ID)
                {
                    case WSProfileAttributeID.PROF_ATTR_DESCR:
                    case WSProfileAttributeID.PROF_ATTR_TITLE:
                    case WSProfileAttributeID.PROF_ATTR_AUTHOR:
                    case WSProfileAttributeID.PROF_ATTR_OPERATOR:
                    case WSProfileAttributeID.PROF_ATTR_CLASS:
                    case WSProfileAttributeID.PROF_ATTR_SUBCLASSIFICATION:
                    case WSProfileAttributeID.PROF_ATTR_DEFAULT_SECURITY:
                    case WSProfileAttributeID.PROF_ATTR_COMMENT:

                    case WSProfileAttributeID.PROF_ATTR_CUSTOM1:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM2:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM3:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM4:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM5:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM6:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM7:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM8:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM9:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM10:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM11:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM12:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM13:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM14:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM15:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM16:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM17:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM18:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM19:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM20:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM21:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM22:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM23:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM24:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM25:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM26:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM27:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM28:
                    case WSProfileAttributeID.PROF_ATTR_EXT_CUSTOM29:
                    case WSProfileAttributeID.PROF_ATTR_EXT_CUSTOM30:

                    case WSProfileAttributeID.PROF_ATTR_SENT_DATE:
                    case WSProfileAttributeID.PROF_ATTR_RECEIVED_DATE:
                    {
                        return true; // we will save these things only
                    }
                }

                return false;
            }

            /// <summary>
            /// Custom 17–20 are longs. Custom 21–24, the sent date and the received date are dates.
            /// Custom 25–28 are booleans, and default security has its own kind. Every other
            /// attribute, including custom 1–16 and 29–30, is a plain string.
            /// </summary>
            public static ValueType GetValueType( WSProfileAttributeID field_ID )
            {
                switch (field_ID)
                {
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM17:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM18:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM19:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM20:
                    {
                        return ValueType.Long;
                    }

                    case WSProfileAttributeID.PROF_ATTR_CUSTOM21:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM22:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM23:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM24:
                    case WSProfileAttributeID.PROF_ATTR_SENT_DATE:
                    case WSProfileAttributeID.PROF_ATTR_RECEIVED_DATE:
                    {
                        return ValueType.DateTime;
                    }

                    case WSProfileAttributeID.PROF_ATTR_CUSTOM25:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM26:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM27:
                    case WSProfileAttributeID.PROF_ATTR_CUSTOM28:
                    {
                        return ValueType.Bool;
                    }

                    case WSProfileAttributeID.PROF_ATTR_DEFAULT_SECURITY:
                    {
                        return ValueType.DefaultSecurity;
                    }
                }

                return ValueType.String;
            }
        }
    }
}
