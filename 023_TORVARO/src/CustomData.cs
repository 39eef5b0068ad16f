/*
 * Keeps lookup tables of custom profile values, where each row holds a database name, an alias and
 * a description and is identified by an integer SID. StoreProfile walks the paired
 * alias/description attributes of a location's profile and calls InsertOrUpdate for each one.
 * InsertOrUpdate finds the row with GetSID and either changes its description through
 * UpdateDescription or inserts a new row and reads its SID back. The resulting map from attribute
 * ID to SID text is what Workspace stores in place of the text values. Every method gets its table
 * name from AttributeIDTableMap, so each attribute passed in needs an entry there.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using daldaTia;
using daldaTia.IWInterfaces;

namespace TORVARO
{
    public static partial class Table
    {
        public static class CustomData
        {
            /// <summary>
            /// Maps each supported attribute ID to the table that holds its alias rows. Indexing it
            /// with an unlisted ID throws KeyNotFoundException. PROF_ATTR_CLIENT appears here but
            /// not in PairedFieldMap, so its rows are written only when a caller passes that ID to
            /// InsertOrUpdate directly, as Location does for the owner.
            /// </summary>
            private static readonly Dictionary<WSProfileAttributeID, string> AttributeIDTableMap = new Dictionary<WSProfileAttributeID, string>()
            {
                // Custom1...12
                { WSProfileAttributeID.PROF_ATTR_CUSTOM1, "CUSTOM_DATA1" },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM2, "CUSTOM_DATA2" },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM3, "CUSTOM_DATA3" },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM4, "CUSTOM_DATA4" },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM5, "CUSTOM_DATA5" },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM6, "CUSTOM_DATA6" },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM7, "CUSTOM_DATA7" },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM8, "CUSTOM_DATA8" },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM9, "CUSTOM_DATA9" },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM10, "CUSTOM_DATA10" },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM11, "CUSTOM_DATA11" },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM12, "CUSTOM_DATA12" },
                // Extended Custom29+30
                { WSProfileAttributeID.PROF_ATTR_EXT_CUSTOM29, "CUSTOM_DATA29" },
                { WSProfileAttributeID.PROF_ATTR_EXT_CUSTOM30, "CUSTOM_DATA30" },
                // document subclass
                { WSProfileAttributeID.PROF_ATTR_SUBCLASSIFICATION, "SUBCLASS_DATA" },
                { WSProfileAttributeID.PROF_ATTR_CLIENT, "OWNER_DATA" },
            };

            /// <summary>
            /// Pairs each alias attribute with the attribute that holds its description. The key
            /// also selects the table through AttributeIDTableMap, so every key here must be a key
            /// there too. They are the same fifteen attributes that Workspace maps to SID columns.
            /// </summary>
            private static readonly Dictionary<WSProfileAttributeID, WSProfileAttributeID> PairedFieldMap = new Dictionary<WSProfileAttributeID, WSProfileAttributeID>
            {
                { WSProfileAttributeID.PROF_ATTR_CUSTOM1, WSProfileAttributeID.PROF_ATTR_CUSTOM1_DESC},
                { WSProfileAttributeID.PROF_ATTR_CUSTOM2, WSProfileAttributeID.PROF_ATTR_CUSTOM2_DESC },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM3, WSProfileAttributeID.PROF_ATTR_CUSTOM3_DESC },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM4, WSProfileAttributeID.PROF_ATTR_CUSTOM4_DESC },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM5, WSProfileAttributeID.PROF_ATTR_CUSTOM5_DESC },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM6, WSProfileAttributeID.PROF_ATTR_CUSTOM6_DESC },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM7, WSProfileAttributeID.PROF_ATTR_CUSTOM7_DESC },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM8, WSProfileAttributeID.PROF_ATTR_CUSTOM8_DESC },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM9, WSProfileAttributeID.PROF_ATTR_CUSTOM9_DESC },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM10, WSProfileAttributeID.PROF_ATTR_CUSTOM10_DESC },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM11, WSProfileAttributeID.PROF_ATTR_CUSTOM11_DESC },
                { WSProfileAttributeID.PROF_ATTR_CUSTOM12, WSProfileAttributeID.PROF_ATTR_CUSTOM12_DESC },
                { WSProfileAttributeID.PROF_ATTR_EXT_CUSTOM29, WSProfileAttributeID.PROF_ATTR_EXT_CUSTOM29_DESC },
                { WSProfileAttributeID.PROF_ATTR_EXT_CUSTOM30, WSProfileAttributeID.PROF_ATTR_EXT_CUSTOM30_DESC },
                { WSProfileAttributeID.PROF_ATTR_SUBCLASSIFICATION, WSProfileAttributeID.PROF_ATTR_SUBCLASS_DESCR }
            };

            /// <summary>
            /// Returns one entry for every PairedFieldMap key. The value is the row's SID as text,
            /// or null when nothing was stored. For example, a null Profile makes every alias null,
            /// so InsertOrUpdate skips the write and each value is null. loc itself must not be
            /// null, because its Profile and Database are read directly.
            /// </summary>
            public static Dictionary<WSProfileAttributeID, string> StoreProfile(SqlCeConnection connection, CLocation loc)
            {
                var CustomTableSIDS = new Dictionary<WSProfileAttributeID, string>();

                var profile = loc.Profile;

                foreach (KeyValuePair<WSProfileAttributeID, WSProfileAttributeID> PairedAttributeID in PairedFieldMap)
                {
                    // A missing alias stays null, while a missing description becomes an empty
                    // string below. InsertOrUpdate rejects a null or empty alias but accepts an
                    // empty description.
                    string Alias = profile?.GetAttributeValueByID(PairedAttributeID.Key)?.ToString();
                    string Description =
                        profile?.GetAttributeValueByID(PairedAttributeID.Value)
                            ?.ToString() ?? string.Empty;

                    string SID = InsertOrUpdate(connection, PairedAttributeID.Key, loc.Database, Alias, Description);
                    // Add cannot meet a duplicate key, because the keys are enumerated from a
                    // dictionary.
                    CustomTableSIDS.Add(PairedAttributeID.Key, SID);
                }

                return CustomTableSIDS;
            }

            /// <summary>
            /// Upserts one alias row keyed by database name and alias, and returns its SID as text.
            /// It returns null when the guard fails or no positive SID can be read back. Example:
            /// the first call for a given database and alias finds no row (-1), inserts one and
            /// reads back its SID, say 7, returning "7". A later call with a new description finds
            /// 7 and only updates the description.
            /// </summary>
            public static string InsertOrUpdate(SqlCeConnection connection, WSProfileAttributeID attributeID, string DBName, string Alias, string Description)
            {
                int SID = -1;
                // A connection, a database name and an alias are required. Description may be
                // empty but not null. Failing any of these skips all database work and returns
                // null.
                if (null != connection && !string.IsNullOrEmpty(DBName) && !string.IsNullOrEmpty(Alias) && null != Description)
                {
                    // The table name comes from the fixed map, never from the arguments. It is
                    // concatenated into the statement text because a table name cannot be a
                    // parameter.
                    string TableName = AttributeIDTableMap[attributeID];
                    SID = GetSID(connection, attributeID, DBName, Alias);
                    if (SID != -1)
                    {
                        // For an existing row only Description changes, and the SID already found
                        // is the one returned.
                        UpdateDescription(connection, attributeID, SID, DBName, Alias, Description);
                    }
                    else
                    {
                        using (SqlCeCommand command = connection.CreateCommand())
                        {
                            string insertStatement =
                                "INSERT INTO " + TableName + "(DBName, Alias, Description) " +
                                "VALUES (@dbName, @customAlias, @customDescr);";

                            command.CommandText = insertStatement;
                            // The sizes 32 and 254 match those GetSID and UpdateDescription use
                            // for the same values.
                            command.AddParameter("@dbName", DBName, 32);
                            command.AddParameter("@customAlias", Alias, 254);
                            command.AddParameter("@customDescr", Description, 254);

                            command.Prepare();

                            try
                            {
                                command.ExecuteNonQuery();
                            }
                            catch ( Exception ex )
                            {
                                // An insert failure is only logged. The GetSID call below still
                                // decides the result, so a row that already exists under the same
                                // keys is returned anyway.
                                DbAccessLog.Write(LOG_LEVEL.ERROR, "Table.CustomData.Insert: " + ex.Message);
                            }

                            // The SID is read back because ExecuteNonQuery reports only a row
                            // count, not the key the database assigned.
                            SID = GetSID(connection, attributeID, DBName, Alias);
                        }
                    }
                }

                // Only positive SIDs count; both -1 and 0 turn into null.
                return SID > 0 ? SID.ToString() : null;
            }

            /// <summary>
            /// Rewrites Description on the row that matches the SID, database name and alias.
            /// Errors are logged rather than thrown, and nothing is returned to the caller.
            /// </summary>
            private static void UpdateDescription(SqlCeConnection connection, WSProfileAttributeID attributeID, int SID, string DBName, string Alias, string Description)
            {
                using (SqlCeCommand command = connection.CreateCommand())
                {
                    int informationAffected = 0;
                    string TableName = AttributeIDTableMap[attributeID];

                    // The SID is formatted into the text as a quoted literal, while the
                    // description, database name and alias are bound as parameters.
                    string updateStatement = string.Format(
                        "UPDATE " + TableName + " SET Description=@customDescr " +
                        "WHERE SID='{0}' AND DBName=@dbName AND Alias=@customAlias;", SID);

                    command.AddParameter("@customDescr", Description, 254);
                    command.AddParameter("@dbName", DBName, 32);
                    command.AddParameter("@customAlias", Alias, 254);

                    command.CommandText = updateStatement;
                    command.Prepare();

                    try
                    {
                        informationAffected = command.ExecuteNonQuery();
                    }
                    catch ( Exception ex )
                    {
                        DbAccessLog.Write(LOG_LEVEL.ERROR, "Table.CustomData.UpdateDescription: " + ex.Message);
                    }

                    // informationAffected stays 0 when the command throws, so a failure is logged
                    // twice: once with the exception and once with the count. A count above one is
                    // logged the same way.
                    if (informationAffected != 1)
                    {
                        DbAccessLog.Write(LOG_LEVEL.ERROR, command + " returned " + informationAffected);
                    }
                }
            }

            /// <summary>
            /// Returns the SID of the row that matches the database name and alias in the
            /// attribute's table. It returns -1 when the connection is null, no row matches, the
            /// value does not parse as an int, or the query throws. Null names are searched as
            /// empty strings.
            /// </summary>
            public static int GetSID(SqlCeConnection connection, WSProfileAttributeID attributeID, string DBName, string Alias)
            {
                int SID = -1;

                // The map lookup sits outside the try, so an attribute missing from
                // AttributeIDTableMap throws KeyNotFoundException to the caller instead of
                // returning -1.
                string TableName = AttributeIDTableMap[attributeID];

                if (connection != null)
                {
                    try
                    {
                        using (SqlCeCommand command = connection.CreateCommand())
                        {
                            command.CommandText = "SELECT SID FROM " + TableName + " WHERE DBName=@dbName AND Alias=@customAlias;";
                            command.AddParameter("@dbName", DBName ?? string.Empty, 32);
                            command.AddParameter("@customAlias", Alias ?? string.Empty, 254);

                            using (SqlCeDataReader reader = command.ExecuteReader())
                            {
                                // Only the first row is read. If several rows share the database
                                // name and alias, whichever the reader yields first wins.
                                if (reader.Read())
                                {
                                    // The value is read through ToString, so any numeric column
                                    // type parses. TryParse sets SID to 0 when it fails, which is
                                    // why it is reset to -1 here.
                                    if (!int.TryParse(reader["SID"].ToString(), out SID))
                                    {
                                        SID = -1;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DbAccessLog.Write(LOG_LEVEL.ERROR, "Table.CustomData.GetSID: " + ex.Message);
                        SID = -1;
                    }
                }

                return SID;
            }
        }
    }
}
