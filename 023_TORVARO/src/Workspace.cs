/*
 * Keeps one WORKSPACE row for each database name and workspace moniker, holding thirty custom
 * columns and a subclass. InsertOrUpdate finds the row with GetSID and then either rewrites every
 * custom column through Update or inserts a new row. Both paths first call
 * CustomData.StoreProfile, so custom 1–12, 29–30 and the subclass are stored as SIDs of alias
 * rows. Custom 13–16 are stored as text, 17–20 as longs, 21–24 as dates and 25–28 as 0/1.
 * AddProfileParameters fills the same named parameters for both statements from the five attribute
 * maps.
 */
using System.Collections.Generic;
using System.Data.SqlServerCe;
using daldaTia;
using System;
using System.Data;
using daldaTia.IWInterfaces;

namespace TORVARO
{
    public static partial class Table
    {
        public static class Workspace
        {
            #region Query constants

            private static readonly string UPDATE_WORKSPACE = @"UPDATE WORKSPACE
                                                            SET 
	                                                            CDATA1=@cdata1,
	                                                            CDATA2=@cdata2,
	                                                            CDATA3=@cdata3,
	                                                            CDATA4=@cdata4,
	                                                            CDATA5=@cdata5,
	                                                            CDATA6=@cdata6,
	                                                            CDATA7=@cdata7,
	                                                            CDATA8=@cdata8,
	                                                            CDATA9=@cdata9,
	                                                            CDATA10=@cdata10,
	                                                            CDATA11=@cdata11,
	                                                            CDATA12=@cdata12,
	                                                            CDATA13=@cdata13,
	                                                            CDATA14=@cdata14,
	                                                            CDATA15=@cdata15,
	                                                            CDATA16=@cdata16,
	                                                            CLONG17=@cdata17,
	                                                            CLONG18=@cdata18,
	                                                            CLONG19=@cdata19,
	                                                            CLONG20=@cdata20,
	                                                            CDATE21=@cdata21,
	                                                            CDATE22=@cdata22,
	                                                            CDATE23=@cdata23,
	                                                            CDATE24=@cdata24,
	                                                            CBOOL25=@cdata25,
	                                                            CBOOL26=@cdata26,
	                                                            CBOOL27=@cdata27,
	                                                            CBOOL28=@cdata28,
	                                                            CDATA29=@cdata29,
	                                                            CDATA30=@cdata30,
	                                                            SUBCLASS=@subclass
                                                            WHERE SID='{0}';";

            /// <summary>
            /// Inserts DBName, Moniker and the same 31 values as the update, under the same
            /// parameter names. The text has no braces, so the string.Format call in InsertOrUpdate
            /// returns it unchanged.
            /// </summary>
            private static readonly string INSERT_WORKSPACE = @"INSERT INTO WORKSPACE 
                                            (DBName, Moniker, CDATA1, CDATA2, CDATA3, CDATA4, CDATA5, 
                                            CDATA6, CDATA7, CDATA8, CDATA9, CDATA10, CDATA11, CDATA12, 
                                            CDATA13, CDATA14, CDATA15, CDATA16, CLONG17, CLONG18, CLONG19, 
                                            CLONG20, CDATE21, CDATE22, CDATE23, CDATE24, CBOOL25, CBOOL26, 
                                            CBOOL27, CBOOL28, CDATA29, CDATA30, SUBCLASS)
                                        VALUES(@dbname,
                                            @moniker,
                                            @cdata1,
                                            @cdata2,
                                            @cdata3,
                                            @cdata4,
                                            @cdata5,
                                            @cdata6,
                                            @cdata7,
                                            @cdata8,
                                            @cdata9,
                                            @cdata10,
                                            @cdata11,
                                            @cdata12,
                                            @cdata13,
                                            @cdata14,
                                            @cdata15,
                                            @cdata16,
                                            @cdata17,
                                            @cdata18,
                                            @cdata19,
                                            @cdata20,
                                            @cdata21,
                                            @cdata22,
                                            @cdata23,
                                            @cdata24,
                                            @cdata25,
                                            @cdata26,
                                            @cdata27,
                                            @cdata28,
                                            @cdata29,
                                            @cdata30,
                                            @subclass);";

            #endregion

            #region Attribute id to custom data table columns map

            /// <summary>
            /// Lists the attributes whose values live in the custom-data tables. Their parameters
            /// receive the SID from StoreProfile as an Int, not the text itself. The keys are
            /// exactly those of CustomData's PairedFieldMap, so StoreProfile returns an entry for
            /// each.
            /// </summary>
            private static readonly Dictionary<WSProfileAttributeID, string>
                ValidatedStringAttributeNameMap = new Dictionary<WSProfileAttributeID, string>
                {
                    // Custom1...12
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM1, "@cdata1" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM2, "@cdata2" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM3, "@cdata3" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM4, "@cdata4" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM5, "@cdata5" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM6, "@cdata6" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM7, "@cdata7" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM8, "@cdata8" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM9, "@cdata9" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM10, "@cdata10" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM11, "@cdata11" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM12, "@cdata12" },
                    // Extended Custom29+30
                    { WSProfileAttributeID.PROF_ATTR_EXT_CUSTOM29, "@cdata29" },
                    { WSProfileAttributeID.PROF_ATTR_EXT_CUSTOM30, "@cdata30" },
                    // document subclass
                    { WSProfileAttributeID.PROF_ATTR_SUBCLASSIFICATION, "@subclass" },
                };

            /// <summary>
            /// Custom 13–16 are written as text straight from the profile, with no alias row.
            /// </summary>
            private static readonly Dictionary<WSProfileAttributeID, string>
                UnvalidatedStringAttributeNameMap = new Dictionary<WSProfileAttributeID, string>
                {
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM13, "@cdata13" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM14, "@cdata14" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM15, "@cdata15" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM16, "@cdata16" },
                };

            /// <summary>
            /// Custom 17–20 go to the CLONG columns as BigInt, and unparseable text becomes NULL.
            /// </summary>
            private static readonly Dictionary<WSProfileAttributeID, string>
                LongAttributeNameMap = new Dictionary<WSProfileAttributeID, string>
                {
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM17, "@cdata17" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM18, "@cdata18" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM19, "@cdata19" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM20, "@cdata20" }
                };


            /// <summary>
            /// Custom 21–24 go to the CDATE columns, parsed with DateTime.TryParse under the
            /// current culture.
            /// </summary>
            private static readonly Dictionary<WSProfileAttributeID, string>
                DateAttributeNameMap = new Dictionary<WSProfileAttributeID, string>
                {
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM21, "@cdata21" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM22, "@cdata22" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM23, "@cdata23" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM24, "@cdata24" }
                };


            /// <summary>
            /// Custom 25–28 go to the CBOOL columns as TinyInt 1 or 0.
            /// </summary>
            private static readonly Dictionary<WSProfileAttributeID, string>
                BoolAttributeNameMap = new Dictionary<WSProfileAttributeID, string>
                {
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM25, "@cdata25" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM26, "@cdata26" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM27, "@cdata27" },
                    { WSProfileAttributeID.PROF_ATTR_CUSTOM28, "@cdata28" },
                };

            #endregion

            // Returns the SID of the workspace row in table WORKSPACE, or "null" if there is none.
            // The row will be inserted in the table if not already present.
            // CDATA's will be updated depending on what the profile contains.
            public static string InsertOrUpdate(SqlCeConnection connection, CLocation loc)
            {
                int WorkspaceSID = -1;
                // A null connection, or a missing workspace ID or database name, skips all work
                // and returns "null". loc itself must not be null, because its members are read
                // directly.
                if (connection != null && !string.IsNullOrEmpty(loc.WorkspaceID) && !string.IsNullOrEmpty(loc.Database))
                {
                    int SID = GetSID(connection, loc.Database, loc.WorkspaceID);
                    if (SID != -1)
                    {
                        // For an existing row, Update rewrites all custom columns, and the SID
                        // already found is returned without another lookup.
                        Update(connection, SID, loc);
                        WorkspaceSID = SID;
                    }
                    else
                    {
                        using (var command = connection.CreateCommand())
                        {
                            // Alias rows are stored first, because their SIDs are parameter values
                            // of the insert.
                            var CustomTableSIDS = Table.CustomData.StoreProfile(connection, loc);

                            string insertStatement = string.Format(INSERT_WORKSPACE);

                            command.CommandText = insertStatement;

                            AddProfileParameters(command, loc, CustomTableSIDS);
                            command.AddParameter("@dbname", loc.Database, 256);
                            // The workspace ID goes into the Moniker column, which is the column
                            // GetSID searches.
                            command.AddParameter("@moniker", loc.WorkspaceID, 256);

                            command.Prepare();

                            try
                            {
                                command.ExecuteNonQuery();
                            }
                            catch ( Exception ex )
                            {
                                DbAccessLog.Write(LOG_LEVEL.ERROR, "Table.CustomData.Insert: " + ex.Message);
                            }

                            // The new row's SID is read back by database name and moniker, since
                            // the insert returns only a count.
                            WorkspaceSID = GetSID(connection, loc.Database, loc.WorkspaceID);
                        }
                    }
                }

                // Only a positive SID is returned as text; otherwise the literal string "null"
                // comes back. Location's AsNumber turns that string into DBNull.
                return WorkspaceSID > 0 ? WorkspaceSID.ToString() : "null";
            }

            private static void AddProfileParameters(SqlCeCommand command, CLocation loc, Dictionary<WSProfileAttributeID, string> CustomTableSIDS)
            {
                var profile = loc.Profile;

                foreach (KeyValuePair<WSProfileAttributeID, string> attributeIDAndNameMap in ValidatedStringAttributeNameMap)
                {
                    // The SID text is bound to an Int parameter, and a key missing from
                    // CustomTableSIDS gets DBNull.
                    object SID = CustomTableSIDS.ContainsKey(attributeIDAndNameMap.Key) ? CustomTableSIDS[attributeIDAndNameMap.Key] : DBNull.Value;

                    command.AddParameter(attributeIDAndNameMap.Value, SqlDbType.Int, SID);
                }

                foreach (KeyValuePair<WSProfileAttributeID, string> attributeIDAndString in UnvalidatedStringAttributeNameMap)
                {
                    string value = profile.GetAttributeValueByID(attributeIDAndString.Key)?.ToString();
                    command.AddParameter(attributeIDAndString.Value, value, 256);
                }

                foreach (KeyValuePair<WSProfileAttributeID, string> attributeIDAndNameMap in LongAttributeNameMap)
                {
                    var value = profile.GetAttributeValueByID(attributeIDAndNameMap.Key)?.ToString();
                    // Example: "250" gives 250L, while "" or "abc" give DBNull.
                    var SID = long.TryParse( value, out long lValue ) ? lValue : (object)DBNull.Value;

                    command.AddParameter(attributeIDAndNameMap.Value, SqlDbType.BigInt, SID);
                }

                foreach (KeyValuePair<WSProfileAttributeID, string> attributeIDAndNameMap in DateAttributeNameMap)
                {
                    var value = profile.GetAttributeValueByID(attributeIDAndNameMap.Key)?.ToString();
                    // A value that does not parse as a date is stored as NULL.
                    object date = DateTime.TryParse(value, out DateTime dateTime) ? dateTime : DBNull.Value;
                    command.AddParameter(attributeIDAndNameMap.Value, SqlDbType.DateTime, date);
                }

                foreach (KeyValuePair<WSProfileAttributeID, string> attributeIDAndNameMap in BoolAttributeNameMap)
                {
                    var value = profile.GetAttributeValueByID(attributeIDAndNameMap.Key)?.ToString();
                    object boolVal = DBNull.Value;
                    // Example: "True" gives 1 and "false" gives 0. "1" or an empty value give
                    // NULL, because only text that bool.TryParse accepts counts.
                    if ( !string.IsNullOrEmpty( value ) && bool.TryParse( value, out bool bValue ) )
                    {
                        boolVal = bValue ? 1 : 0;
                    }
                    command.AddParameter(attributeIDAndNameMap.Value, SqlDbType.TinyInt, boolVal);
                }
            }

            /// <summary>
            /// Rewrites every custom column of the row with the given SID from the current profile;
            /// no column keeps its stored value. Errors are logged, and any count other than one
            /// affected row is logged as an error too.
            /// </summary>
            private static void Update(SqlCeConnection connection, int SID, CLocation loc)
            {
                if ( null != connection && null != loc)
                {
                    using (var command = connection.CreateCommand())
                    {
                        int informationAffected = 0;

                        var CustomTableSIDS = Table.CustomData.StoreProfile(connection, loc);

                        // The SID is formatted into the WHERE clause as a quoted literal.
                        string updateStatement = string.Format(UPDATE_WORKSPACE, SID);

                        AddProfileParameters(command, loc, CustomTableSIDS);
                        command.AddParameter("@dbname", loc.Database, 256);
                        command.AddParameter("@moniker", loc.WorkspaceID, 256);

                        command.CommandText = updateStatement;
                        command.Prepare();

                        try
                        {
                            informationAffected = command.ExecuteNonQuery();
                        }
                        catch ( Exception ex )
                        {
                            DbAccessLog.Write(LOG_LEVEL.ERROR, "Table.Workspace.Update: " + ex.Message);
                        }

                        // informationAffected stays 0 when the command throws, so a failure is
                        // logged twice.
                        if (informationAffected != 1)
                        {
                            DbAccessLog.Write(LOG_LEVEL.ERROR, command + " returned " + informationAffected);
                        }
                    }
                }
            }

            /// <summary>
            /// Returns the SID of the row that matches the database name and moniker. It returns -1
            /// when the connection is null or either name is empty.
            /// </summary>
            public static int GetSID(SqlCeConnection connection, string DbName, string Moniker)
            {
                int SID = -1;
                if ( null != connection && !string.IsNullOrEmpty( DbName ) && !string.IsNullOrEmpty( Moniker ) )
                {
                    using (var command = connection.CreateCommand())
                    {
                        string selectStatement = "SELECT SID FROM WORKSPACE WHERE DBName=@dbName AND Moniker=@moniker;";

                        command.AddParameter("@dbName", DbName, 32);
                        command.AddParameter("@moniker", Moniker, 256);

                        command.CommandText = selectStatement;
                        command.Prepare();

                        try
                        {
                            SID = command.ExecuteNonQuery();
                        }
                        catch ( Exception ex )
                        {
                            DbAccessLog.Write(LOG_LEVEL.ERROR, "Table.Workspace.GetSID: " + ex.Message);
                        }

                        if (SID != 1)
                        {
                            DbAccessLog.Write(LOG_LEVEL.ERROR, command + " returned " + SID);
                        }


                        // The reader sets SID from each row it reads, so with several matches the
                        // last one wins, and a value that does not parse gives -1.
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                try
                                {
                                    if ( !int.TryParse( reader["SID"].ToString(), out SID ) )
                                    {
                                        SID = -1;
                                    }
                                }
                                catch
                                {
                                    DbAccessLog.Write(LOG_LEVEL.ERROR, "Unable to parse retrieved results");
                                }
                            }
                        }
                    }
                }
                return SID;
            }

        }
    }
}
