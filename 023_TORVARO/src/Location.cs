/*
 * Keeps rows of the LOCATIONS table, keyed by database name and numeric folder ID. Before an
 * insert or update, it makes sure the related WORKSPACE row and the owner's alias row exist,
 * through Workspace.InsertOrUpdate and CustomData.InsertOrUpdate, and stores their SIDs in
 * WORKSPACE_SID and OWNER_SID. TryGetLocation is the one lookup behind GetSID and
 * UpdateLocationIfExists. AsText and AsNumber prepare parameter values, turning null into an empty
 * string and non-numeric text into DBNull.
 */
using System.Collections;
using System.Data.SqlServerCe;
using daldaTia;
using System.Data;
using System;
using daldaTia.IWInterfaces;

namespace TORVARO
{
    public static partial class Table
    {
        public static class Location
        {
            /// <summary>
            /// Inserts a new location and returns its SID, read back by database name and folder
            /// ID, or null when no row can be found. An insert failure is only logged; the lookup
            /// afterwards decides the result either way.
            /// </summary>
            public static string InsertRow(SqlCeConnection connection, CLocation loc)
            {
                // Both helpers run before the insert because their SIDs fill WORKSPACE_SID and
                // OWNER_SID. Workspace returns the text "null" when it has no row and CustomData
                // returns null; AsNumber turns both into DBNull.
                string WorkspaceSID = Table.Workspace.InsertOrUpdate(connection, loc);
                string OwnerSID = Table.CustomData.InsertOrUpdate(connection, WSProfileAttributeID.PROF_ATTR_CLIENT,
                    loc.Database, loc.Owner, loc.OwnerDescription);

                using (SqlCeCommand command = connection.CreateCommand())
                {
                    // Accessed starts at 0 for a new row, and UpdateLocation adds one on each
                    // update.
                    command.CommandText = "INSERT INTO " +
                        "LOCATIONS(FolderName, FolderPath, WSName, DBName, Moniker, Accessed, Luggage, " +
                        "FolderId, FiledTime, WorkspaceID, WORKSPACE_SID, OWNER_SID, DefaultSecurity) " +
                        "VALUES (@folderName, @folderPath, @wsName, @dbName, @moniker, 0, @luggage, " +
                        "@folderId, @filedTime, @workspaceId, @workspaceSID, @ownerSID, @defSecurity);";

                    command.AddParameter("@folderName", SqlDbType.NVarChar, AsText(loc.FolderName));
                    command.AddParameter("@folderPath", SqlDbType.NVarChar, AsText(loc.FolderPath));
                    command.AddParameter("@wsName", SqlDbType.NVarChar, AsText(loc.WorkspaceName));
                    command.AddParameter("@dbName", SqlDbType.NVarChar, AsText(loc.Database));
                    command.AddParameter("@moniker", SqlDbType.NVarChar, AsText(loc.Moniker));
                    command.AddParameter("@luggage", SqlDbType.NVarChar, AsText(loc.LuggageTag));
                    // FolderID is stored as BigInt. An empty or non-numeric folder ID becomes
                    // NULL, and the read-back lookup then compares FolderId with NULL, which
                    // matches no row in SQL, so null is returned.
                    command.AddParameter("@folderId", SqlDbType.BigInt, AsNumber(loc.FolderID));
                    command.AddParameter("@filedTime", SqlDbType.NVarChar, AsText(loc.FiledTime));
                    command.AddParameter("@workspaceId", SqlDbType.NVarChar, AsText(loc.WorkspaceID));
                    command.AddParameter("@workspaceSID", SqlDbType.BigInt, AsNumber(WorkspaceSID));
                    command.AddParameter("@ownerSID", SqlDbType.BigInt, AsNumber(OwnerSID));
                    command.AddParameter("@defSecurity", SqlDbType.NVarChar, AsText(loc.DefaultSecurity));

                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        DbAccessLog.Write(LOG_LEVEL.ERROR, "Table.Location.InsertRow: " + ex.Message);
                    }
                }

                return Table.Location.GetSID(connection, loc.Database, loc.FolderID);
            }

            /// <summary>
            /// Null becomes an empty string, so text columns receive '' rather than NULL.
            /// </summary>
            private static object AsText(object value)
            {
                return value?.ToString() ?? string.Empty;
            }

            /// <summary>
            /// Example: "123" gives 123L, while "null", "" or null give DBNull.Value.
            /// </summary>
            private static object AsNumber(object value)
            {
                return long.TryParse(value?.ToString(), out long number) ? number : DBNull.Value;
            }

            /// <summary>
            /// searches the SID in database for given params pair
            /// </summary>
            /// <param name="inputDB"> inputDB </param>
            /// <param name="inputFolderId"> inputFolderId </param>
            public static string GetSID(SqlCeConnection connection, string inputDB, string inputFolderId)
            {
                string retVal = null;
                // Only one row is considered, because TryGetLocation reads just the first match.
                if (TryGetLocation(connection, inputDB, inputFolderId, out Hashtable locTable))
                {
                    try
                    {
                        retVal = locTable["SID"].ToString();
                    }
                    catch
                    {
                        // ignore, since this is not a descent programing techinque 
                        // but disturbance is avoided with unrecognizable database entries such as SID 
                    }
                }
                return retVal;
            }

            /// <summary>
            /// Reads SID, FolderName and WSName from the first row that matches the database name
            /// and folder ID, into a Hashtable keyed by column name. Returns false with outProps
            /// null when no row matches or anything throws. A null connection counts as throwing,
            /// because CreateCommand runs inside the try.
            /// </summary>
            public static bool TryGetLocation(SqlCeConnection connection, string inputDB, string inputFolderId, out Hashtable outProps)
            {
                string sqlCommand = "SELECT SID, FolderName, WSName FROM LOCATIONS  with (nolock) " +
                    "WHERE DBName = @dbName and FolderId = @folderId";
                string[] colNamesArray = { "SID", "FolderName", "WSName" };
                outProps = null;
                try
                {
                    using (SqlCeCommand command = connection.CreateCommand())
                    {
                        command.CommandText = sqlCommand;
                        command.AddParameter("@dbName", SqlDbType.NVarChar, AsText(inputDB));
                        // The folder ID is compared as a number, the same way InsertRow stored it.
                        command.AddParameter("@folderId", SqlDbType.BigInt, AsNumber(inputFolderId));

                        using (SqlCeDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                Hashtable props = new Hashtable();
                                foreach (string colName in colNamesArray)
                                {
                                    props[colName] = reader[colName];
                                }
                                outProps = props;
                            }
                        }
                    }
                }
                catch
                {
                    DbAccessLog.Write(LOG_LEVEL.ERROR, "Unable to parse retrieved results");
                }

                return outProps != null;
            }

            /// <summary>
            /// Updates an existing location row by SID: it adds one to Accessed and refreshes the
            /// names, path, workspace, owner and security. Returns true when at least one row
            /// changed. Returns false for a null or empty SID, a null loc, no matching row, or an
            /// error, which is logged.
            /// </summary>
            public static bool UpdateLocation(SqlCeConnection connection, string sID, CLocation loc)
            {
                bool retVal = false;
                int rowAffected = 0;
                // Guarding against invalid input
                if (sID != null && !string.IsNullOrEmpty(sID) && loc != null)
                {
                    // As in InsertRow, the workspace and owner rows are stored first so that their
                    // current SIDs go into the update.
                    string WorkspaceSID = Table.Workspace.InsertOrUpdate(connection, loc);
                    string OwnerSID = Table.CustomData.InsertOrUpdate(connection, WSProfileAttributeID.PROF_ATTR_CLIENT,
                        loc.Database, loc.Owner, loc.OwnerDescription);

                    string strLuggageCommand = loc.LuggageTag;

                    // Luggage is overwritten only when the new tag is non-empty, so an update
                    // without a tag keeps the stored one. A null LuggageTag throws here, because
                    // Length is read directly.
                    string strLuggage = (strLuggageCommand.Length > 0) ? "Luggage = @luggage, " : "";

                    using (SqlCeCommand command = connection.CreateCommand())
                    {
                        System.Text.StringBuilder queryBuilder = new System.Text.StringBuilder();
                        queryBuilder.Append("UPDATE LOCATIONS set Accessed = Accessed+1, ").
                            Append(strLuggage).
                            Append("FILEDTIME = @filedTime").
                            Append(", FolderName = @folderName").
                            Append(", WSName = @wsName").
                            Append(", FolderPath = @folderPath").
                            Append(", WorkspaceID = @workspaceId").
                            Append(", WORKSPACE_SID = @workspaceSID").
                            Append(", OWNER_SID = @ownerSID").
                            Append(", DefaultSecurity = @defSecurity where SID = @sid");
                        command.CommandText = queryBuilder.ToString();

                        // The @luggage parameter is added only when the SET clause names it, so
                        // the text and the parameters stay in step.
                        if (strLuggage.Length > 0)
                        {
                            command.AddParameter("@luggage", SqlDbType.NVarChar, strLuggageCommand);
                        }
                        command.AddParameter("@filedTime", SqlDbType.NVarChar, AsText(loc.FiledTime));
                        command.AddParameter("@folderName", SqlDbType.NVarChar, AsText(loc.FolderName));
                        command.AddParameter("@wsName", SqlDbType.NVarChar, AsText(loc.WorkspaceName));
                        command.AddParameter("@folderPath", SqlDbType.NVarChar, AsText(loc.FolderPath));
                        command.AddParameter("@workspaceId", SqlDbType.NVarChar, AsText(loc.WorkspaceID));
                        command.AddParameter("@workspaceSID", SqlDbType.BigInt, AsNumber(WorkspaceSID));
                        command.AddParameter("@ownerSID", SqlDbType.BigInt, AsNumber(OwnerSID));
                        // Unlike InsertRow, a null DefaultSecurity is written as NULL rather than
                        // as an empty string.
                        command.AddParameter("@defSecurity", SqlDbType.NVarChar, (object)loc.DefaultSecurity ?? DBNull.Value);
                        // A non-numeric SID becomes DBNull, so the WHERE clause matches nothing
                        // and the method returns false.
                        command.AddParameter("@sid", SqlDbType.BigInt, AsNumber(sID));

                        try
                        {
                            rowAffected = command.ExecuteNonQuery();
                            retVal = rowAffected > 0;
                        }
                        catch (Exception ex)
                        {
                            DbAccessLog.Write(LOG_LEVEL.ERROR, "UpdateLocation error: " + ex.Message + " : " + rowAffected);
                        }
                    }
                }


                return retVal;
            }

            /// <summary>
            /// Builds a CLocation from the input table. If a row exists for its database name and
            /// folder ID, the method returns true, outputs the SID and applies UpdateLocation. The
            /// result only reports that the row exists: it stays true even when the SID cannot be
            /// read or the update fails. False means no row was found.
            /// </summary>
            public static bool UpdateLocationIfExists(SqlCeConnection connection, Hashtable htInputParams, out string sLocationID)
            {
                bool retVal = false;
                sLocationID = null;
                CLocation loc = new CLocation(htInputParams);
                if (Table.Location.TryGetLocation(connection, loc.Database, loc.FolderID, out Hashtable htLocationProps))
                {
                    retVal = true;
                    try
                    {
                        sLocationID = htLocationProps["SID"].ToString();
                    }
                    catch
                    {
                        // ignore, since this is not a descent programing techinque 
                        // but disturbance is avoided with unrecognizable database entries such as SID 
                    }

                    // The update is skipped when the SID came back null or empty.
                    if (!string.IsNullOrEmpty(sLocationID))
                    {
                        Table.Location.UpdateLocation(connection, sLocationID, loc);
                    }
                }

                return retVal;
            }
        }
    }
}
