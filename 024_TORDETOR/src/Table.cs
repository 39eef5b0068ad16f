/*
 * Reads and writes the rows of a local SQL database written in the SQLite dialect (INSERT OR
 * IGNORE, COLLATE NOCASE, LIMIT). Each nested static class covers one table or one linked pair of
 * tables, and each method takes an IConnection and binds its values through ParametersBuilder.
 * Filing work is spread over linked rows: a FILING_REQUEST row owns FILING_TASKS rows, each task
 * points at a FILING_EMAILS row and a FILING_LOCATIONS row, and tracker contexts and jobs hang off
 * those tasks. Location suggestions read LOCATIONS joined to WORKSPACE and the custom tables,
 * which Locations.InsertRow fills in a fixed order: first the workspace (which stores the
 * profile's custom values first), then the owner, then the location row. Many inserts use INSERT
 * OR IGNORE followed by a SID lookup, and most methods return an empty string, null, -1 or false
 * when input is missing, logging exceptions through WProdCloudLog instead of throwing.
 */
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using dalveMexObjects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace TORDETOR
{
    /// <summary>
    /// A stateless container of table accessors. The only shared data are the email pattern, the
    /// const and readonly query strings, and the static attribute maps in CustomData and Workspace.
    /// Every method passes its connection in explicitly, so nothing here holds an open connection
    /// or a transaction between calls.
    /// </summary>
    public static class Table
    {
        /// <summary>
        /// Matches the whole value, anchored at both ends. The parts are: a local part of letters,
        /// digits and . _ % + -; one at sign; a domain of letters, digits, dots and hyphens; and a
        /// final dot followed by at least two letters. IgnoreCase admits upper-case letters. A
        /// value with no dot after the at sign, or with a one-letter ending, fails. Compiled builds
        /// the matcher once for every caller in the process.
        /// </summary>
        private static Regex rgIsEmailAddress = new Regex(@"^[a-z0-9._%+-]+@[a-z0-9.-]+\.[a-z]{2,}$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        #region Actors (Sender/Recipients) DAO...
        /// <summary>
        /// Keeps one ACTORS row per sender or recipient address. The row's SID is what
        /// ActorsLocations stores and what ACTORS_QUERY in Locations joins through when it suggests
        /// locations by address.
        /// </summary>
        public static class Actors
        {
            /// <summary>
            /// Returns the SIDs of the addresses it could store, in input order. Invalid addresses,
            /// and addresses whose SID lookup comes back empty, are dropped, so the result can be
            /// shorter than the input and its positions need not line up with it. A null connection
            /// or a null list gives an empty list, never null.
            /// </summary>
            public static List<string> InsertMultiple(IConnection connection, List<string> listActors)
            {
                var oReturnValues = new List<string>();
                if (connection != null && listActors != null)
                {
                    foreach (var sActor in listActors)
                    {
                        // Filtering here means an invalid entry is skipped without any database
                        // access.
                        if (IsValidEmailAddress(sActor))
                        {
                            // Insert also returns the SID of an address that is already stored. If
                            // the same address appears twice in the list, its SID is added twice,
                            // and ActorsLocations.InsertMultiple then tries the same link twice.
                            var sSid = Insert(connection, sActor);
                            if (!string.IsNullOrEmpty(sSid))
                            {
                                oReturnValues.Add(sSid);
                            }
                        }
                    }
                }
                return oReturnValues;
            }

            /// <summary>
            /// True only for a non-empty value that the shared pattern matches from start to end.
            /// The null test runs first because Regex.Match throws ArgumentNullException for a null
            /// input.
            /// </summary>
            private static bool IsValidEmailAddress(string sValue)
            {
                return (!string.IsNullOrEmpty(sValue) && rgIsEmailAddress.Match(sValue).Success);
            }

            /// <summary>
            /// Compares with COLLATE NOCASE, so an address spelled with different letter case
            /// resolves to the same SID. A null connection or an empty address returns an empty
            /// string without a query. Otherwise the result is whatever GetValue returns for the
            /// SID column, including its value when no row matches.
            /// </summary>
            public static string GetSID(IConnection connection, string sEmailAddress)
            {
                var sSid = string.Empty;
                if (connection != null && !string.IsNullOrEmpty(sEmailAddress))
                {
                    var sqlParameters = ParametersBuilder.CreateInstance().
                        Add("email", sEmailAddress);
                    var sqlQuery = $"SELECT SID FROM ACTORS WHERE Address = @email COLLATE NOCASE;";
                    sSid = connection.GetValue(sqlQuery, sqlParameters, "SID");
                }
                return sSid;
            }

            /// <summary>
            /// Adds the address if it is new and then looks up its SID. The caller therefore gets
            /// the same answer whether this call created the row or found it. An invalid or empty
            /// address, or a null connection, returns an empty string without touching the
            /// database.
            /// </summary>
            public static string Insert(IConnection connection, string sEmailAddress)
            {
                string sActorId = string.Empty;
                if (connection != null && !string.IsNullOrEmpty(sEmailAddress) && IsValidEmailAddress(sEmailAddress))
                {
                    var sqlParameters = ParametersBuilder.CreateInstance().
                        Add("email", sEmailAddress);
                    string sqlQuery = $"INSERT OR IGNORE INTO ACTORS(Address) VALUES (@email);";
                    // The affected-row count is not checked. An insert skipped by OR IGNORE is not
                    // treated as a failure, because the lookup that follows fetches the row that
                    // is already there.
                    connection.ExecuteNonQuery(sqlQuery, sqlParameters);

                    // Reading the SID back after every insert, rather than only after a new row,
                    // is what makes repeated calls for one address return a stable SID.
                    sActorId = GetSID(connection, sEmailAddress);
                }
                return sActorId;
            }

            /// <summary>
            /// Removes every actor and returns the count reported by ExecuteNonQuery; a null
            /// connection returns 0 without a query. Link rows in ACTORS_LOCATIONS are cleared
            /// separately, by ActorsLocations.DeleteAll.
            /// </summary>
            public static int DeleteAll(IConnection connection)
            {
                if (connection == null) { return 0; }
                var sqlQuery = $"DELETE FROM ACTORS;";
                return connection.ExecuteNonQuery(sqlQuery);
            }
        }
        #endregion

        #region ActorsLocations (Sender/Recipients <---> Locations) DAO...
        /// <summary>
        /// Fills the ACTORS_LOCATIONS link table, one row per actor and location pair.
        /// Locations.SelectByActors reads it to find the locations that a given sender or recipient
        /// has been filed to.
        /// </summary>
        public static class ActorsLocations
        {
            /// <summary>
            /// Links every actor SID in the list to one location, skipping null and empty entries.
            /// The list has the shape that Actors.InsertMultiple returns. The per-row results of
            /// InsertRow are discarded, so the caller cannot tell new links from existing ones. A
            /// null connection, a null list or an empty location ID does nothing.
            /// </summary>
            public static void InsertMultiple(IConnection connection, List<string> listActorIds, string sLocationid)
            {
                if (connection != null && listActorIds != null && !string.IsNullOrEmpty(sLocationid))
                {
                    foreach (var sActorId in listActorIds)
                    {
                        if (!string.IsNullOrEmpty(sActorId))
                        {
                            InsertRow(connection, sActorId, sLocationid);
                        }
                    }
                }

            }

            /// <summary>
            /// Returns the ExecuteNonQuery count: 1 for a new link and 0 when OR IGNORE skipped the
            /// pair. It returns -1 when the connection, the actor ID or the location ID is missing,
            /// in which case no statement was run.
            /// </summary>
            public static int InsertRow(IConnection connection, string sActorId, string sLocationid)
            {
                var nRowsAffected = -1;
                if (connection != null && !string.IsNullOrEmpty(sActorId) && !string.IsNullOrEmpty(sLocationid))
                {
                    var sqlParameters = ParametersBuilder.CreateInstance().
                        Add("locationId", sLocationid).
                        Add("actorId", sActorId);
                    var sqlQuery = $"INSERT OR IGNORE INTO ACTORS_LOCATIONS (LocationId, ActorId) VALUES (@locationId, @actorId);";
                    nRowsAffected = connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                }
                return nRowsAffected;
            }

            /// <summary>
            /// Clears every actor-to-location link; a null connection returns 0 without a query.
            /// </summary>
            public static int DeleteAll(IConnection connection)
            {
                if (connection == null) { return 0; }
                var sqlQuery = $"DELETE FROM ACTORS_LOCATIONS;";
                return connection.ExecuteNonQuery(sqlQuery);
            }
        }
        #endregion

        #region ConversationLocations (Conversations <---> Locations) DAO...
        /// <summary>
        /// Links conversation rows to the locations their messages were filed in.
        /// CONVERSATION_THREAD_QUERY follows these links to suggest locations for a thread.
        /// </summary>
        public static class ConversationLocations
        {
            /// <summary>
            /// Returns true only when exactly one row was inserted. A pair that already exists is
            /// skipped by OR IGNORE, gives 0 and is logged as a failure like any other count, so
            /// false does not mean the link is missing. Missing arguments log a separate message
            /// and also return false without a query.
            /// </summary>
            public static bool InsertRow(IConnection connection, string strConversationId, string strLocationId)
            {
                var blnRowInserted = false;
                if (connection != null && !string.IsNullOrEmpty(strConversationId) && !string.IsNullOrEmpty(strLocationId))
                {
                    var sqlParameters = ParametersBuilder.CreateInstance().
                        Add("conversationId", strConversationId).
                        Add("locationId", strLocationId);
                    var sqlQuery = $"INSERT OR IGNORE INTO conversations_locations(ConversationId, LocationId) VALUES (@conversationId, @locationId);";
                    blnRowInserted = (connection.ExecuteNonQuery(sqlQuery, sqlParameters) == 1);
                    if (!blnRowInserted)
                    {
                        Log.Error($"ConversationLocations.InsertRow failed...");
                    }
                }
                else
                {
                    Log.Error($"ConversationLocations.InsertRow - Invalid parameters...");
                }
                return blnRowInserted;
            }

            /// <summary>
            /// Clears the link table. If Conversations.DeleteOrphans runs after this, every
            /// conversation is removed, because none has a link left.
            /// </summary>
            public static int DeleteAll(IConnection connection)
            {
                if (connection == null) { return 0; }
                var sqlQuery = $"DELETE FROM CONVERSATIONS_LOCATIONS;";
                return connection.ExecuteNonQuery(sqlQuery);
            }
        }
        #endregion

        #region Conversations DAO...
        /// <summary>
        /// Keeps one CONVERSATIONS row per conversation thread key, together with the subject given
        /// when the row was created.
        /// </summary>
        public static class Conversations
        {
            /// <summary>
            /// Returns the SID for a thread, creating its row first when none exists. Both the
            /// thread key and the subject must be non-empty, even when the row already exists and
            /// the subject would not be used; otherwise an empty string comes back. The subject of
            /// an existing row is never changed.
            /// </summary>
            public static string GetOrInsert(IConnection connection, string sConversationThread, string sSubject)
            {
                var sSid = string.Empty;
                if (connection != null && !string.IsNullOrEmpty(sConversationThread) && !string.IsNullOrEmpty(sSubject))
                {
                    // The lookup runs first, so a thread that is already known costs one SELECT
                    // and no insert attempt.
                    sSid = GetSID(connection, sConversationThread);
                    if (string.IsNullOrEmpty(sSid))
                    {
                        var sqlParameters = ParametersBuilder.CreateInstance().
                            Add("conversationThread", sConversationThread).
                            Add("subject", sSubject);
                        var sqlQuery = $"INSERT OR IGNORE INTO CONVERSATIONS(Conversation, Subject) VALUES (@conversationThread, @subject);";
                        // Only an insert that affects exactly one row reads the SID back. An
                        // ignored insert leaves the result empty and writes an error to the log.
                        if (connection.ExecuteNonQuery(sqlQuery, sqlParameters) == 1)
                        {
                            sSid = GetSID(connection, sConversationThread);
                        }
                        else
                        {
                            Log.Error($"Conversations.GetOrInsert failed...");
                        }
                    }
                }
                return sSid;
            }

            /// <summary>
            /// Compares the thread key exactly, with no COLLATE NOCASE. Two keys that differ only
            /// in letter case are therefore separate rows, unlike the address, moniker and database
            /// name lookups elsewhere in this class.
            /// </summary>
            public static string GetSID(IConnection connection, string sConversationThread)
            {
                var sSid = string.Empty;
                if (connection != null && !string.IsNullOrEmpty(sConversationThread))
                {
                    var sqlParameters = ParametersBuilder.CreateInstance().
                        Add("conversationThread", sConversationThread);
                    var sqlQuery = $"SELECT SID FROM CONVERSATIONS WHERE Conversation = @conversationThread;";
                    sSid = connection.GetValue(sqlQuery, sqlParameters, "SID");
                }
                return sSid;
            }

            /// <summary>
            /// Deletes every conversation whose SID no longer appears as a ConversationId in
            /// CONVERSATIONS_LOCATIONS. It returns the count, or -1 for a null connection. Because
            /// it looks only at the link table, it is meant to run after link rows or locations
            /// have been removed, so that threads left without a location disappear as well.
            /// </summary>
            public static int DeleteOrphans(IConnection connection)
            {
                var nRowsAffected = -1;
                if (connection != null)
                {
                    // A conversation that keeps at least one link row survives. Example:
                    // conversations 1, 2 and 3, with links only for 1 and 3, leaves 1 and 3 and
                    // deletes 2.
                    string sqlQuery = $"DELETE FROM CONVERSATIONS WHERE SID NOT IN (SELECT ConversationId FROM CONVERSATIONS_LOCATIONS);";
                    nRowsAffected = connection.ExecuteNonQuery(sqlQuery);
                }
                return nRowsAffected;
            }

            /// <summary>
            /// Removes every conversation; a null connection returns 0 without a query.
            /// </summary>
            public static int DeleteAll(IConnection connection)
            {
                if (connection == null) { return 0; }
                var sqlQuery = $"DELETE FROM CONVERSATIONS;";
                return connection.ExecuteNonQuery(sqlQuery);
            }
        }
        #endregion

        #region CustomData1-12, 29-30, Subclass, Owners (Child Data) DAO...
        /// <summary>
        /// Stores custom values that sit under a parent value: CUSTOM_DATA2 under CUSTOM_DATA1 and
        /// CUSTOM_DATA30 under CUSTOM_DATA29, as GetParentID in CustomData maps them. Rows are
        /// found by database name, alias and parent SID, so the same alias under two parents gives
        /// two separate rows and two SIDs. The Locations queries mirror this with an extra
        /// ParentSID condition on their C2 and C30 joins.
        /// </summary>
        public static class CustomChildData
        {
            /// <summary>
            /// Returns, as a string, the SID of the row for this database name, alias and parent.
            /// An existing row gets its description updated; otherwise a new row is inserted. Null
            /// means nothing usable: an argument failed the checks, or the insert affected no rows.
            /// An empty description is accepted, but a null one is not.
            /// </summary>
            public static string InsertOrUpdate(IConnection connection, WSProfileAttributeID attributeID, string DBName, string Alias, int ParentSID, string Description)
            {
                int nSID = -1;
                if ((connection != null) && !string.IsNullOrEmpty(DBName) && !string.IsNullOrEmpty(Alias) && (Description != null))
                {
                    // The dictionary indexer throws KeyNotFoundException for an attribute that has
                    // no table, before any query runs. The table name is joined into the SQL text
                    // because a table name cannot be a bound parameter.
                    var sTableName = CustomData.AttributeIDTableMap[attributeID];
                    var sid = GetSID(connection, attributeID, DBName, Alias, ParentSID);
                    // GetSID reports a missing row as -1, so any other value is taken as a match.
                    if (sid != -1)
                    {
                        // Only the description changes on a match. The database name, alias and
                        // parent were all part of the lookup, so they already agree apart from
                        // letter case under NOCASE.
                        UpdateDescription(connection, attributeID, sid, DBName, Alias, ParentSID, Description);
                        nSID = sid;
                    }
                    else
                    {
                        ParametersBuilder oParams = ParametersBuilder.CreateInstance().
                            Add("@dbName", DBName, 32).
                            Add("@customAlias", Alias, 254).
                            Add("@customDescr", Description, 254).
                            Add("@parentSID", DbType.Int32, ParentSID);
                        // ParentSID is stored with the row, so the Locations queries join a child
                        // value only when its parent matches the workspace's parent column.
                        var query = "INSERT OR IGNORE INTO " + sTableName + "(DBName, Alias, ParentSID, Description) VALUES (@dbName, @customAlias, @parentSID, @customDescr);";
                        // More than zero affected rows means a new row exists, and only then is
                        // its SID read back. If OR IGNORE skipped the insert, nSID stays at -1 and
                        // null is returned.
                        if (connection.ExecuteNonQuery(query, oParams) > 0)
                        {
                            nSID = GetSID(connection, attributeID, DBName, Alias, ParentSID);
                        }
                    }
                }
                // Both -1 (not found) and 0 become null, so only positive SIDs reach callers.
                // Example: a SID of 17 is returned as "17".
                return (nSID <= 0 ? null : nSID.ToString());
            }

            /// <summary>
            /// Overwrites Description on the row whose SID, database name, alias and parent all
            /// match. With no matching row the UPDATE changes nothing and reports no error. A null
            /// connection builds the parameters but runs no statement.
            /// </summary>
            public static void UpdateDescription(IConnection connection, WSProfileAttributeID attributeID, int SID, string DBName, string Alias, int ParentSID, string Description)
            {
                ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                    Add("@customDescr", Description, 254).
                    Add("@dbName", DBName, 32).
                    Add("@customAlias", Alias, 254).
                    Add("@sID", DbType.Int32, SID).
                    Add("@parentSID", DbType.Int32, ParentSID);
                var sTableName = CustomData.AttributeIDTableMap[attributeID];
                var sqlQuery = $"UPDATE " + sTableName + " SET Description=@customDescr WHERE SID=@sID AND DBName=@dbName COLLATE NOCASE AND Alias=@customAlias COLLATE NOCASE AND ParentSID=@parentSID;";
                if (connection != null)
                {
                    connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                }
            }

            /// <summary>
            /// Returns the row's SID, or the GetValueAsInt result for no row, which InsertOrUpdate
            /// compares with -1. A null connection also yields -1. The database name and alias
            /// compare case-insensitively; the parent SID compares exactly.
            /// </summary>
            public static int GetSID(IConnection connection, WSProfileAttributeID attributeID, string DBName, string Alias, int parentSID)
            {
                var sTableName = CustomData.AttributeIDTableMap[attributeID];
                var parameters = ParametersBuilder.CreateInstance().
                    Add("dbName", DBName).
                    Add("alias", Alias).
                    Add("parentSID", DbType.Int64, parentSID);
                var query = $"SELECT SID FROM " + sTableName + " WHERE DBName=@dbName COLLATE NOCASE AND Alias=@alias COLLATE NOCASE AND ParentSID=@parentSID;";
                return (connection == null ? -1 : connection.GetValueAsInt(query, parameters, "SID"));
            }
        }
        #endregion

        #region CustomData1-12, 29-30, Subclass, Owners (Main Data) DAO...
        /// <summary>
        /// Stores top-level custom values (CUSTOM_DATA1 to 12, 29, 30, subclass and owner) as
        /// alias-plus-description rows, one table per attribute. It also turns a location's profile
        /// into the map of row SIDs that Workspace writes into its CDATA and SUBCLASS columns.
        /// </summary>
        public static class CustomData
        {
            /// <summary>
            /// The attribute-to-table map shared with CustomChildData. Every method that builds SQL
            /// from it throws KeyNotFoundException for an attribute that is not listed. WPROF_OWNER
            /// has a table here but no entry in PairedFieldMap, so StoreProfile never writes
            /// owners; Locations.InsertRow and Update store the owner with their own InsertOrUpdate
            /// call.
            /// </summary>
            public static Dictionary<WSProfileAttributeID, string> AttributeIDTableMap { get; private set; } = new Dictionary<WSProfileAttributeID, string>
            {
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR1, "CUSTOM_DATA1" },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR2, "CUSTOM_DATA2" },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR3, "CUSTOM_DATA3" },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR4, "CUSTOM_DATA4" },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR5, "CUSTOM_DATA5" },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR6, "CUSTOM_DATA6" },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR7, "CUSTOM_DATA7" },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR8, "CUSTOM_DATA8" },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR9, "CUSTOM_DATA9" },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR10, "CUSTOM_DATA10" },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR11, "CUSTOM_DATA11" },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR12, "CUSTOM_DATA12" },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR29, "CUSTOM_DATA29" },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR30, "CUSTOM_DATA30" },
                { WSProfileAttributeID.WPROF_SUBCLASS, "SUBCLASS_DATA" },
                { WSProfileAttributeID.WPROF_OWNER, "OWNER_DATA" }
            };

            /// <summary>
            /// For each attribute kept in a custom table, names the attribute whose profile value
            /// becomes the row's Description, while the key's own value becomes the Alias.
            /// StoreProfile looks up a parent's result while it handles the child, and the entries
            /// list DESCR1 before DESCR2 and DESCR29 before DESCR30.
            /// </summary>
            private static readonly Dictionary<WSProfileAttributeID, WSProfileAttributeID> PairedFieldMap = new Dictionary<WSProfileAttributeID, WSProfileAttributeID>
            {
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR1, WSProfileAttributeID.WPROF_CUSTOM1 },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR2, WSProfileAttributeID.WPROF_CUSTOM2 },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR3, WSProfileAttributeID.WPROF_CUSTOM3 },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR4, WSProfileAttributeID.WPROF_CUSTOM4 },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR5, WSProfileAttributeID.WPROF_CUSTOM5 },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR6, WSProfileAttributeID.WPROF_CUSTOM6 },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR7, WSProfileAttributeID.WPROF_CUSTOM7 },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR8, WSProfileAttributeID.WPROF_CUSTOM8 },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR9, WSProfileAttributeID.WPROF_CUSTOM9 },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR10, WSProfileAttributeID.WPROF_CUSTOM10 },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR11, WSProfileAttributeID.WPROF_CUSTOM11 },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR12, WSProfileAttributeID.WPROF_CUSTOM12 },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR29, WSProfileAttributeID.WPROF_CUSTOM29 },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR30, WSProfileAttributeID.WPROF_CUSTOM30 },
                { WSProfileAttributeID.WPROF_SUBCLASS, WSProfileAttributeID.WPROF_DOC_SUBCLASS_DESCR },
            };

            public static Dictionary<WSProfileAttributeID, string> StoreProfile(IConnection connection, InputParserLocations loc)
            {
                var outSIDMap = new Dictionary<WSProfileAttributeID, string>();
                // A null profile is allowed. The ?. lookups below then give a null alias and an
                // empty description, InsertOrUpdate rejects the null alias, and every entry of the
                // result is null.
                var inProfile = loc.Profile;
                foreach (var pair in PairedFieldMap)
                {
                    var sInputUtfValue = "";
                    // Null when the profile lacks the attribute. CustomData and CustomChildData
                    // both refuse a null or empty alias and return null for it.
                    var tempInputUtfValue = inProfile?.GetAttributeValueByID(pair.Key)?.ToString();
                    // Falls back to an empty string rather than null, because both InsertOrUpdate
                    // methods reject a null description but accept an empty one.
                    var inputAsciiValue = inProfile?.GetAttributeValueByID(pair.Value)?.ToString() ?? string.Empty;
                    // A child attribute needs the SID its parent stored in this same map; the
                    // indexer throws KeyNotFoundException if the parent has not been handled yet.
                    // When the parent stored nothing, its entry is null, TryParse fails and the
                    // else branch runs, where InsertOrUpdate refuses DESCR2 and DESCR30 and
                    // returns null. Example: DESCR1 stored as "12" gives DESCR2 a ParentSID of 12.
                    if (IsChildField(pair.Key) && int.TryParse(outSIDMap[GetParentID(pair.Key)], out int ParentSID))
                    {
                        sInputUtfValue = CustomChildData.InsertOrUpdate(connection, pair.Key, loc.Database, tempInputUtfValue, ParentSID, inputAsciiValue);
                    }
                    else
                    {
                        sInputUtfValue = InsertOrUpdate(connection, pair.Key, loc.Database, tempInputUtfValue, inputAsciiValue);
                    }
                    // Add would throw on a repeated key, but every key comes once from
                    // PairedFieldMap, so each attribute appears exactly once, with its SID or with
                    // null.
                    outSIDMap.Add(pair.Key, sInputUtfValue);
                }
                return outSIDMap;
            }

            /// <summary>
            /// The two attributes whose rows carry a ParentSID and are therefore stored through
            /// CustomChildData.
            /// </summary>
            private static bool IsChildField(WSProfileAttributeID id)
            {
                return ((id == WSProfileAttributeID.WPROF_CUSTOM_DESCR2) || (id == WSProfileAttributeID.WPROF_CUSTOM_DESCR30));
            }

            /// <summary>
            /// Maps a child attribute to its parent. Any other input also returns DESCR1, so the
            /// result is only meaningful for the two attributes IsChildField accepts; StoreProfile
            /// calls this only after IsChildField.
            /// </summary>
            private static WSProfileAttributeID GetParentID(WSProfileAttributeID childID)
            {
                if (childID == WSProfileAttributeID.WPROF_CUSTOM_DESCR2)
                {
                    return WSProfileAttributeID.WPROF_CUSTOM_DESCR1;
                }
                else if (childID == WSProfileAttributeID.WPROF_CUSTOM_DESCR30)
                {
                    return WSProfileAttributeID.WPROF_CUSTOM_DESCR29;
                }
                else
                {
                    return WSProfileAttributeID.WPROF_CUSTOM_DESCR1;
                }
            }

            /// <summary>
            /// Follows the same steps as CustomChildData.InsertOrUpdate without a parent: it
            /// updates the description of an existing row or inserts a new one, and returns the SID
            /// as a string or null. DESCR2 and DESCR30 are refused outright, since their rows are
            /// kept with a parent SID by CustomChildData.
            /// </summary>
            public static string InsertOrUpdate(IConnection connection, WSProfileAttributeID attributeID, string DBName, string Alias, string Description)
            {
                int nSID = -1;
                if ((connection != null) && !string.IsNullOrEmpty(DBName) && !string.IsNullOrEmpty(Alias) && (Description != null) && ((attributeID != WSProfileAttributeID.WPROF_CUSTOM_DESCR2) && (attributeID != WSProfileAttributeID.WPROF_CUSTOM_DESCR30)))
                {
                    var sTableName = AttributeIDTableMap[attributeID];
                    var sid = GetSID(connection, attributeID, DBName, Alias);
                    // -1 from GetSID means no row. Any other value, including 0, is taken as
                    // found; a 0 then ends in the null return below.
                    if (sid != -1)
                    {
                        UpdateDescription(connection, attributeID, sid, DBName, Alias, Description);
                        nSID = sid;
                    }
                    else
                    {
                        ParametersBuilder oParams = ParametersBuilder.CreateInstance().
                            Add("@dbName", DBName, 32).
                            Add("@customAlias", Alias, 254).
                            Add("@customDescr", Description, 254);
                        var query = "INSERT OR IGNORE INTO " + sTableName + "(DBName, Alias, Description) VALUES (@dbName, @customAlias, @customDescr);";
                        // Only a new row's SID is read back. An insert skipped by OR IGNORE leaves
                        // -1, which is returned as null.
                        if (connection.ExecuteNonQuery(query, oParams) > 0)
                        {
                            nSID = GetSID(connection, attributeID, DBName, Alias);
                        }
                    }
                }
                // Examples: -1 or 0 returns null, and 5 returns "5".
                return (nSID <= 0 ? null : nSID.ToString());
            }

            /// <summary>
            /// Sets Description on the row matched by SID and by a case-insensitive database name
            /// and alias. It has no null-connection check; InsertOrUpdate has already made that
            /// check before calling it.
            /// </summary>
            private static void UpdateDescription(IConnection connection, WSProfileAttributeID attributeID, int SID, string DBName, string Alias, string Description)
            {
                ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                    Add("@customDescr", Description, 254).
                    Add("@dbName", DBName, 32).
                    Add("@customAlias", Alias, 254).
                    Add("@sID", DbType.Int32, SID);
                var sTableName = AttributeIDTableMap[attributeID];
                var sqlQuery = $"UPDATE " + sTableName + " SET Description=@customDescr WHERE SID=@sID AND DBName=@dbName COLLATE NOCASE AND Alias=@customAlias COLLATE NOCASE;";
                connection.ExecuteNonQuery(sqlQuery, sqlParameters);
            }

            /// <summary>
            /// Looks the row up by database name and alias, both case-insensitive. Unlike the child
            /// version it has no null-connection guard, so the connection passed in must not be
            /// null.
            /// </summary>
            public static int GetSID(IConnection connection, WSProfileAttributeID attributeID, string DBName, string Alias)
            {
                var sTableName = AttributeIDTableMap[attributeID];
                var parameters = ParametersBuilder.CreateInstance().
                    Add("dbName", DBName).
                    Add("alias", Alias);
                var query = $"SELECT SID FROM " + sTableName + " WHERE DBName=@dbName COLLATE NOCASE AND Alias=@alias COLLATE NOCASE;";
                return connection.GetValueAsInt(query, parameters, "SID");
            }
        }
        #endregion

        #region Database Info...
        /// <summary>
        /// Reads identifying data about the database file itself.
        /// </summary>
        public static class DatabaseInfo
        {
            /// <summary>
            /// Get Database GUID
            /// </summary>
            /// <param name="connection"></param>
            /// <returns></returns>
            public static string GetDatabaseGUID(IConnection connection)
            {
                // Empty when the connection is null. Otherwise it returns GetValue's result for
                // the GUID column of DATABASE_VERSION.
                string sDBGuid = string.Empty;
                if (connection != null)
                {
                    sDBGuid = connection.GetValue($"SELECT GUID FROM DATABASE_VERSION;", "GUID");
                }
                return sDBGuid;
            }
        }
        #endregion

        #region FilingEmails DAO...
        /// <summary>
        /// Stores each email queued for filing under its request, together with a search key and a
        /// description. FilingTasks.SelectByEntryIdOrSearchKey later finds tasks through either the
        /// entry ID or that search key.
        /// </summary>
        public static class FilingEmails
        {
            /// <summary>
            /// Insert Row
            /// </summary>
            /// <param name="sRequestId"></param>
            /// <param name="sEmailEntryId"></param>
            /// <param name="sEmailSearchKey"></param>
            /// <param name="sDescription"></param>
            /// <returns>SID of the inserted row</returns>
            public static string InsertRow(IConnection connection, string sRequestId, string sEmailEntryId, string sEmailSearchKey, string sDescription)
            {
                // Returns the new row's SID, or an empty string. Empty also results when OR IGNORE
                // skipped the insert, when the request ID or entry ID is empty, or when an
                // exception was logged. The search key and description may be empty.
                var sRowId = string.Empty;
                try
                {
                    if (connection != null && !string.IsNullOrEmpty(sRequestId) && !string.IsNullOrEmpty(sEmailEntryId))
                    {
                        ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                            Add("RequestID", sRequestId).
                            Add("EmailEntryID", sEmailEntryId).
                            Add("SearchKey", sEmailSearchKey).
                            Add("Description", sDescription);

                        // The entry ID is written to the EMail column. A count of 0 or less takes
                        // the empty branch of the conditional, so no lookup runs. Otherwise the
                        // SID is read back by the same request and entry ID pair that the insert
                        // wrote.
                        sRowId = connection.ExecuteNonQuery(
                            $"INSERT OR IGNORE INTO FILING_EMAILS(RequestID, EMail, SearchKey, Description) VALUES (@RequestID, @EmailEntryID, @SearchKey, @Description);", sqlParameters) <= 0 ? string.Empty : GetSID(connection, sRequestId, sEmailEntryId);
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                }
                return sRowId;
            }
            /// <summary>
            /// Finds the row by request ID and entry ID, with no COLLATE NOCASE on either; an empty
            /// argument or a null connection returns an empty string.
            /// </summary>
            public static string GetSID(IConnection connection, string sRequestID, string sEmailEntryID)
            {
                var sRowId = string.Empty;
                if (connection != null && !string.IsNullOrEmpty(sRequestID) && !string.IsNullOrEmpty(sEmailEntryID))
                {
                    var sqlParameters = ParametersBuilder.CreateInstance().
                        Add("RequestID", sRequestID).
                        Add("EmailEntryID", sEmailEntryID);
                    sRowId = connection.GetValue
                        ($"SELECT SID FROM FILING_EMAILS WHERE RequestID = @RequestID AND EMail= @EmailEntryID;", sqlParameters, "SID");
                }
                return sRowId;
            }
        }
        #endregion

        #region FilingLocations DAO...
        /// <summary>
        /// Keeps one FILING_LOCATIONS row per database name and moniker. Filing tasks and tracker
        /// contexts refer to these rows by SID.
        /// </summary>
        public static class FilingLocations
        {
            /// <summary>
            /// Returns the SID of an existing row found by a case-insensitive lookup, and inserts a
            /// row only when that lookup finds nothing. An empty argument or a null connection
            /// gives an empty string.
            /// </summary>
            public static string GetOrInsertRow(IConnection connection, string sInputDBName, string sInputMoniker)
            {
                var sSID = string.Empty;
                if (connection != null && !string.IsNullOrEmpty(sInputDBName) && !string.IsNullOrEmpty(sInputMoniker))
                {
                    sSID = GetSID(connection, sInputDBName, sInputMoniker);
                    if (string.IsNullOrEmpty(sSID))
                    {
                        sSID = InsertRow(connection, sInputDBName, sInputMoniker);
                    }
                }
                return sSID;
            }

            /// <summary>
            /// Inserts the row and reads back its SID. Returns empty when the insert was skipped or
            /// an exception was logged, and also for empty arguments.
            /// </summary>
            public static string InsertRow(IConnection connection, string sInputDBName, string sInputMoniker)
            {
                string sRowId = string.Empty;
                try
                {
                    if (connection != null && !string.IsNullOrEmpty(sInputDBName) && !string.IsNullOrEmpty(sInputMoniker))
                    {

                        var sqlParameters = ParametersBuilder.CreateInstance().
                            Add("InputDBName", sInputDBName).
                            Add("InputMoniker", sInputMoniker);
                        sRowId = connection.ExecuteNonQuery($"INSERT OR IGNORE INTO FILING_LOCATIONS(DBName, Moniker) VALUES (@InputDBName, @InputMoniker);", sqlParameters) <= 0 ? string.Empty : GetSID(connection, sInputDBName, sInputMoniker);
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                }
                return sRowId;
            }

            /// <summary>
            /// Both key columns compare with COLLATE NOCASE, so a lookup in different letter case
            /// finds the same row.
            /// </summary>
            public static string GetSID(IConnection connection, string sInputDBName, string sInputMoniker)
            {
                var sRowId = string.Empty;
                if (connection != null && !string.IsNullOrEmpty(sInputDBName) && !string.IsNullOrEmpty(sInputMoniker))
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                        Add("InputDbName", sInputDBName).
                        Add("InputMoniker", sInputMoniker);
                    sRowId = connection.GetValue($"SELECT SID FROM FILING_LOCATIONS WHERE DBName = @InputDbName COLLATE NOCASE " +
                        $"AND Moniker = @InputMoniker COLLATE NOCASE;", sqlParameters, "SID");
                }
                return sRowId;
            }
        }
        #endregion

        #region FilingProfile DAO...
        /// <summary>
        /// Keeps a filing request's profile fields as rows of field ID and text value, and reads
        /// them back as an IWEnumerableProfile. InsertProfile decides which fields are kept and how
        /// each value is written as text.
        /// </summary>
        public static class FilingProfile
        {
            /// <summary>
            /// Get Profile values of the given Filing request
            /// </summary>
            /// <param name="nFilingRequestID"></param>
            /// <returns></returns>
            public static IWEnumerableProfile GetProfile(IConnection connection, int nFilingRequestID)
            {
                // Never returns null. A null connection, a request ID of 0 or less, a null data
                // set and any logged exception all end in an empty WEmailProfile.
                IWEnumerableProfile oProfile = null;
                try
                {
                    if (connection != null && nFilingRequestID > 0)
                    {
                        var sqlQuery = $"SELECT FIELD_ID, VALUE FROM FILING_PROFILE WHERE REQUEST_ID=@requestID;";
                        var sqlParameters = ParametersBuilder.CreateInstance();
                        sqlParameters.Add("@requestID", DbType.Int32, nFilingRequestID);
                        // The using block disposes the data set once the profile has been built
                        // from its rows.
                        using (var result = connection.GetDataSet(sqlQuery, sqlParameters))
                        {
                            // If the data set is null, the ?. chain passes null rows to the
                            // WEmailProfile constructor.
                            oProfile = new WEmailProfile(result?.Tables?[0].Rows);
                        }
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                }
                return (oProfile ?? new WEmailProfile());
            }

            /// <summary>
            /// Deletes the stored fields of several requests in one statement. Returns -1 without a
            /// query for a null connection or a null or empty list.
            /// </summary>
            public static int Delete(IConnection connection, List<int> requestIDs)
            {
                int nRowsAffected = -1;
                if ((connection != null) && (requestIDs != null) && (requestIDs.Count > 0))
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance();
                    // AddDynamicTags puts one parameter per ID on this builder and returns the tag
                    // text for the IN list, so this same builder must go to ExecuteNonQuery with
                    // the query.
                    var dynamicSqlTags = sqlParameters.AddDynamicTags(requestIDs);
                    var sqlQuery = $"DELETE FROM FILING_PROFILE WHERE REQUEST_ID in (" + dynamicSqlTags + ");";
                    nRowsAffected = connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                }
                return nRowsAffected;
            }

            /// <summary>
            /// Writes each allowed field of the profile as one row. It skips entries whose key is
            /// not a WSProfileAttributeID, fields that IsAllowed rejects, and values that convert
            /// to an empty string. Nothing is deleted first; Delete clears a request's rows. A null
            /// connection, a null profile or a request ID of 0 or less does nothing.
            /// </summary>
            public static void InsertProfile(IConnection connection, int nFilingRequestID, IWEnumerableProfile profile)
            {
                if (connection != null && nFilingRequestID > 0 && profile != null)
                {
                    // Enumerating through the non-generic IEnumerable yields objects, and the
                    // foreach casts each one to DictionaryEntry; an enumerator that yields
                    // anything else makes that cast throw InvalidCastException.
                    foreach (DictionaryEntry field in (IEnumerable)profile)
                    {
                        WSProfileAttributeID attributeID;

                        // A key of another type is skipped rather than cast.
                        if (field.Key is WSProfileAttributeID)
                        {
                            attributeID = (WSProfileAttributeID)field.Key;
                            if (IsAllowed(attributeID))
                            {
                                // GetValue turns the raw value into the text form chosen by
                                // GetValueType; an empty result means the value could not be used.
                                string value = GetValue(attributeID, field.Value);
                                if (!string.IsNullOrEmpty(value))
                                {
                                    Insert(connection, nFilingRequestID, attributeID, value);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// The declared size of the value parameter equals its length. InsertProfile only calls
            /// this with a non-empty value, so the size is never 0.
            /// </summary>
            private static void Insert(IConnection connection, int nFilingRequestID, WSProfileAttributeID field_ID, string sValue)
            {
                var query = $"INSERT OR IGNORE INTO FILING_PROFILE (REQUEST_ID, FIELD_ID, VALUE) VALUES (@requestID, @fieldID, @value);";
                ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                    .Add("@requestID", DbType.Int32, nFilingRequestID)
                    .Add("@fieldID", DbType.Int32, (int)field_ID)
                    .Add("@value", sValue, sValue.Length);
                connection.ExecuteNonQuery(query, sqlParameters);
            }

            /// <summary>
            /// Picks a converter from the field's value type. String fields go through the Truncate
            /// extension with a limit of 2048. The converters return an empty string for a value
            /// they cannot read, and InsertProfile then drops the field.
            /// </summary>
            private static string GetValue(WSProfileAttributeID field_ID, object oValue)
            {
                switch (GetValueType(field_ID))
                {
                    case ValueType.Bool: return ConvertBool(oValue);
                    case ValueType.DateTime: return ConvertDateTime(oValue);
                    case ValueType.DefaultSecurity: return ConvertDefaultSecurity(oValue);
                    case ValueType.Long: return ConvertLong(oValue);
                    default: return oValue.ToString().Truncate(2048);
                }
            }

            /// <summary>
            /// A boxed long is used as it is; anything else is parsed from its text. Text that does
            /// not parse gives 0, because TryParse sets its output to 0 on failure. Example: "42"
            /// gives "42" and "abc" gives "0". Since "0" is not empty, it is still stored.
            /// </summary>
            private static string ConvertLong(object oValue)
            {
                long value;
                if (oValue is long) { value = (long)oValue; }
                else { long.TryParse(oValue.ToString(), out value); }
                return value.ToString();
            }

            /// <summary>
            /// Turns a security value into one letter. A WSecurityType goes through
            /// DefaultSecurityTypeToString; text is trimmed and lower-cased, then matched against
            /// the full names and the single letters. Example: " Private " gives "X" and "v" gives
            /// "V". Anything unmatched gives "", which drops the field.
            /// </summary>
            private static string ConvertDefaultSecurity(object oValue)
            {
                if (oValue is WSecurityType)
                {
                    WSecurityType security = (WSecurityType)oValue;
                    return DefaultSecurityTypeToString(security);
                }
                else
                {
                    switch (oValue.ToString().ToLowerInvariant().Trim())
                    {
                        case "public":
                        case "p": return DefaultSecurityTypeToString(WSecurityType.WSEC_PUBLIC);
                        case "view":
                        case "v": return DefaultSecurityTypeToString(WSecurityType.WSEC_VIEW);
                        case "private":
                        case "x": return DefaultSecurityTypeToString(WSecurityType.WSEC_PRIVATE);
                        default: return "";
                    }
                }
            }

            /// <summary>
            /// View gives "V" and private gives "X". Every other value, public included, gives "P".
            /// </summary>
            private static string DefaultSecurityTypeToString(WSecurityType type)
            {
                switch (type)
                {
                    case WSecurityType.WSEC_VIEW: return "V";
                    case WSecurityType.WSEC_PRIVATE: return "X";
                    default: return "P";
                }
            }

            /// <summary>
            /// Converts a DateTime to UTC and writes it as yyyy-MM-ddTHH:mm:ss.fffZ with
            /// fixed-width, zero-padded fields. ToUniversalTime treats a DateTime whose Kind is
            /// Unspecified as local time. Any other type, including a date held as text, gives an
            /// empty string and the field is dropped.
            /// </summary>
            private static string ConvertDateTime(object oValue)
            {
                if (oValue is DateTime)
                {
                    DateTime value = (DateTime)oValue;
                    DateTime utc = value.ToUniversalTime();
                    return string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}.{6:000}Z",
                        utc.Year, utc.Month, utc.Day, utc.Hour, utc.Minute, utc.Second, utc.Millisecond);
                }
                else { return string.Empty; }
            }

            /// <summary>
            /// Writes booleans as "1" or "0". Text goes through bool.TryParse, which accepts "true"
            /// and "false" in any letter case; "1" or "yes" gives an empty string, so the field is
            /// dropped.
            /// </summary>
            private static string ConvertBool(object oValue)
            {
                if (oValue is bool)
                {
                    return (((bool)oValue) == false ? "0" : "1");
                }
                else
                {
                    bool value;
                    if (bool.TryParse(oValue.ToString(), out value))
                    {
                        return (value == false ? "0" : "1");
                    }
                    else { return string.Empty; }
                }
            }

            /// <summary>
            /// Only the fields listed here are ever written to FILING_PROFILE: description,
            /// document name, author, operator, class, subclass, default security, comment, custom
            /// descriptions 1 to 30, and the sent and received dates.
            /// </summary>
            private static bool IsAllowed(WSProfileAttributeID field_ID)
            {
                switch (field_ID)
                {
                    case WSProfileAttributeID.WPROF_DESCRIPTION:
                    case WSProfileAttributeID.WPROF_DOCNAME:
                    case WSProfileAttributeID.WPROF_AUTHOR:
                    case WSProfileAttributeID.WPROF_OPERATOR:
                    case WSProfileAttributeID.WPROF_DOCCLASS:
                    case WSProfileAttributeID.WPROF_SUBCLASS:
                    case WSProfileAttributeID.WPROF_DEFSEC:
                    case WSProfileAttributeID.WPROF_COMMENT:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR1:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR2:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR3:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR4:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR5:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR6:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR7:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR8:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR9:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR10:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR11:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR12:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR13:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR14:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR15:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR16:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR17:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR18:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR19:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR20:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR21:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR22:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR23:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR24:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR25:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR26:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR27:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR28:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR29:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR30:
                    case WSProfileAttributeID.WPROF_SENT_DATE:
                    case WSProfileAttributeID.WPROF_RECEIVED_DATE:
                        return true;
                    default:
                        return false;
                }
            }

            /// <summary>
            /// Classifies a field for GetValue. Custom 17 to 20 are Long, custom 25 to 28 are Bool,
            /// default security has its own type, custom 21 to 24 plus the sent and received dates
            /// are DateTime, and everything else is String. The same groups of custom fields appear
            /// in Workspace's typed parameter maps.
            /// </summary>
            public static Table.ValueType GetValueType(WSProfileAttributeID field_ID)
            {
                switch (field_ID)
                {
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR17:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR18:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR19:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR20:
                        return Table.ValueType.Long;
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR25:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR26:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR27:
                    case WSProfileAttributeID.WPROF_CUSTOM_DESCR28:
                        return Table.ValueType.Bool;
                    case WSProfileAttributeID.WPROF_DEFSEC:
                        return Table.ValueType.DefaultSecurity;
                    default:
                        {
                            // Reached only by fields the outer switch did not match. It picks out
                            // the date fields, and its default makes every remaining field a
                            // String.
                            switch (field_ID)
                            {
                                case WSProfileAttributeID.WPROF_CUSTOM_DESCR21:
                                case WSProfileAttributeID.WPROF_CUSTOM_DESCR22:
                                case WSProfileAttributeID.WPROF_CUSTOM_DESCR23:
                                case WSProfileAttributeID.WPROF_CUSTOM_DESCR24:
                                case WSProfileAttributeID.WPROF_SENT_DATE:
                                case WSProfileAttributeID.WPROF_RECEIVED_DATE:
                                    return Table.ValueType.DateTime;
                                default: return Table.ValueType.String;
                            }
                        }
                }
            }
        }
        #endregion

        #region FilingRequests DAO...
        /// <summary>
        /// Manages FILING_REQUEST rows: one per queued folder item, each with a task status, a
        /// retry count and a request time that the cleanup and selection queries filter on.
        /// </summary>
        public static class FilingRequest
        {
            /// <summary>
            /// Deletes the listed requests and returns true only when the number of deleted rows
            /// equals the list length. Example: [3, 3, 5] deletes at most two rows against a count
            /// of three and returns false; so does any ID that no longer exists. Exceptions are
            /// logged and give false.
            /// </summary>
            public static bool Delete(IConnection connection, List<int> listRequestIds)
            {
                var blnRequestDeleted = false;
                try
                {
                    if (connection != null && listRequestIds != null && listRequestIds.Count > 0)
                    {
                        var sqlQuery = $"DELETE FROM FILING_REQUEST WHERE SID in ({listRequestIds.ToDelimitedString(", ")});";
                        blnRequestDeleted = (connection.ExecuteNonQuery(sqlQuery) == listRequestIds.Count);
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                }
                return blnRequestDeleted;
            }

            /// <summary>
            /// Removes finished requests, those with TaskStatus '1', whose RequestTime is earlier
            /// than the given number of days before now. Returns the count, or 0 for a null
            /// connection or a logged exception. Example: a value of 7 removes finished requests
            /// timed more than seven days before the moment of the call.
            /// </summary>
            public static int DeleteOldFilingRequests(IConnection connection, int nNoOfDaysBeforeDelete)
            {
                int nRowsAffected = 0;
                try
                {
                    if (connection != null)
                    {
                        // The count becomes whole days. A negative value moves the cutoff into the
                        // future, so every finished request matches.
                        var timeSpan = new TimeSpan(nNoOfDaysBeforeDelete, 0, 0, 0);
                        var alertDateTimeCutOff = DateTime.Now.Subtract(timeSpan);
                        ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                            .Add("DateParam", DbType.DateTime, alertDateTimeCutOff);
                        var query = $"DELETE FROM FILING_REQUEST WHERE TaskStatus = '1' AND RequestTime < @DateParam";
                        nRowsAffected = connection.ExecuteNonQuery(query, sqlParameters);
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                }
                return nRowsAffected;
            }

            #region Public Methods...
            /// <summary>
            /// Creates a request in its initial state, with TaskStatus "0", RetryCount 0 and
            /// SentItem 0, stamped with the current UTC time. It returns the SID by looking the row
            /// up by that same timestamp. Both entry IDs must be non-empty; otherwise, and after a
            /// skipped insert or a logged exception, the result is empty.
            /// </summary>
            public static string InsertRow(IConnection connection, string sFolderEntryID, string sStoreEntryID, string sFilingOptions, int nFolderInfo_SID, string sServerName)
            {
                var sRowId = string.Empty;
                try
                {
                    if (connection != null && !string.IsNullOrEmpty(sFolderEntryID) && !string.IsNullOrEmpty(sStoreEntryID))
                    {
                        // The time is read once, so that the insert and the GetSID lookup see
                        // exactly the same value.
                        var dtCurrent = System.DateTime.UtcNow;
                        ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                            Add("FolderEntryID", sFolderEntryID).
                            Add("StoreEntryID", sStoreEntryID).
                            Add("RetryCount", DbType.Int32, 0).
                            Add("TaskStatus", "0").
                            Add("DateTime", DbType.DateTime, dtCurrent).
                            Add("SentItem", DbType.Int32, 0).
                            Add("FolderInfo_SID", DbType.Int32, nFolderInfo_SID).
                            Add("FilingOptions", sFilingOptions).
                            Add("ServerName", sServerName);

                        var sqlQuery = $"INSERT OR IGNORE INTO FILING_REQUEST" +
                            $"(FolderEntryID, StoreEntryID , ServerName, FilingOptions, RetryCount, TaskStatus, RequestTime, SentItem, FolderInfo_SID)" +
                            $" VALUES (@FolderEntryID, @StoreEntryID, @ServerName, @FilingOptions, @RetryCount, @TaskStatus, @DateTime, @SentItem, @FolderInfo_SID);";
                        // A count of 0 or less returns empty without a lookup; otherwise GetSID
                        // finds the row by the stored RequestTime.
                        sRowId = connection.ExecuteNonQuery(sqlQuery, sqlParameters) <= 0 ? string.Empty : GetSID(connection, dtCurrent);
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                }
                return sRowId;
            }

            /// <summary>
            /// Finds a request by exact RequestTime. InsertRow uses this to recover the SID of the
            /// row it has just written. A null connection returns an empty string.
            /// </summary>
            public static string GetSID(IConnection connection, DateTime requestTime)
            {
                var sRowId = string.Empty;
                if (connection != null)
                {
                    var sqlParameters = ParametersBuilder.CreateInstance().
                        Add("RequestDateTime", DbType.DateTime, requestTime);
                    sRowId = connection.GetValue($"SELECT SID FROM FILING_REQUEST WHERE RequestTime = @RequestDateTime;", sqlParameters, "SID");
                }
                return sRowId;
            }

            /// <summary>
            /// Reads the highest SID in the table, whatever the row's status; a null connection
            /// returns an empty string.
            /// </summary>
            public static string GetLastRequestID(IConnection connection)
            {
                var sRowId = string.Empty;
                if (connection != null)
                {
                    sRowId = connection.GetValue($"SELECT SID FROM FILING_REQUEST ORDER BY SID DESC LIMIT 1;", "SID");
                }
                return sRowId;
            }

            /// <summary>
            /// Finds the newest request that has a task for this email entry ID and this location
            /// moniker. Returns 0 when nothing is found, when the value is not an integer, or when
            /// an argument is empty. The entry ID must match exactly; the moniker is compared
            /// case-insensitively.
            /// </summary>
            public static int GetRequestID(IConnection connection, string sEmail, string sLocation)
            {
                var nRequestID = 0;
                if (connection != null && !string.IsNullOrEmpty(sEmail) && !string.IsNullOrEmpty(sLocation))
                {
                    var sqlParameters = ParametersBuilder.CreateInstance().
                        Add("@emailID", sEmail).
                        Add("@locationID", sLocation);
                    // The descending order puts the highest RequestID first, and GetValue reads
                    // the RequestID column from the result.
                    var sqlQuery = $"SELECT RequestID FROM FILING_TASKS WHERE EMailID IN " +
                        $" (SELECT SID FROM FILING_EMAILS WHERE EMail = @emailID) AND " +
                        $" LocationID IN (SELECT SID FROM FILING_LOCATIONS WHERE Moniker = @locationID COLLATE NOCASE) " +
                        $"ORDER BY RequestID DESC;";
                    var strReqID = connection.GetValue(sqlQuery, sqlParameters, "RequestID");
                    // If the text is not an integer, TryParse leaves nRequestID at 0, the same
                    // value as "not found".
                    if (!string.IsNullOrEmpty(strReqID)) { int.TryParse(strReqID, out nRequestID); }
                }
                return nRequestID;
            }

            /// <summary>
            /// Adds one to the request's RetryCount. Returns -1 without a query for a null
            /// connection or an ID that is not positive.
            /// </summary>
            public static int IncrementRetryCount(IConnection connection, int nRequestID)
            {
                var nRowsAffected = -1;
                if (connection != null && nRequestID > 0)
                {
                    var sqlParameters = ParametersBuilder.CreateInstance().
                        Add("@requestID", DbType.Int32, nRequestID);
                    var sqlQuery = $"UPDATE FILING_REQUEST SET RetryCount = RetryCount + 1 WHERE SID = @requestID;";
                    nRowsAffected = connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                }
                return nRowsAffected;
            }

            private static string GetDynamicTagsAndParameters(List<int> listRequestIds, ParametersBuilder oParams)
            {
                var sb = new StringBuilder();
                var nCount = 0;
                foreach (var nID in listRequestIds)
                {
                    // Puts a separator before every tag except the first.
                    if (sb.Length > 0) { sb.Append(", "); }
                    var sTag = $"tag" + nCount.ToString();
                    sb.Append($"@" + sTag);
                    oParams.Add(sTag, DbType.Int32, nID);
                    nCount++;
                }
                return sb.ToString();
            }

            /// <summary>
            /// Sets one request's TaskStatus. Returns -1 without a query for a null connection or
            /// an ID that is not positive.
            /// </summary>
            public static int UpdateStatus(IConnection connection, int nRequestID, int nTaskStatus)
            {
                var nRowsAffected = -1;
                if (connection != null && nRequestID > 0)
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                        Add("requestID", DbType.Int32, nRequestID).
                        Add("taskStatus", DbType.Int32, nTaskStatus);
                    var sqlQuery = $"UPDATE FILING_REQUEST SET TaskStatus = @taskStatus " +
                        $" WHERE (SID = @requestID);";
                    nRowsAffected = connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                }
                return nRowsAffected;
            }

            /// <summary>
            /// Sets one status on several requests in a single statement. Returns -1 for a null
            /// connection, for a null or empty list, and when an exception is logged.
            /// </summary>
            public static int UpdateStatus(IConnection connection, List<int> listRequestIDs, int nTaskStatus)
            {
                int nRowsAffected = -1;
                if (connection != null && listRequestIDs != null && listRequestIDs.Count > 0)
                {
                    try
                    {
                        ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                        Add("@taskStatus", DbType.Int32, nTaskStatus);
                        // Adds tag0 to tagN next to @taskStatus on the same builder and returns
                        // their text for the IN list.
                        var sDynamicParameters = GetDynamicTagsAndParameters(listRequestIDs, sqlParameters);
                        // Only the tag list is placed in the format string; the IDs themselves
                        // stay bound parameters.
                        var sqlQuery = string.Format(@"UPDATE FILING_REQUEST SET TaskStatus = @taskStatus WHERE SID IN ({0})", sDynamicParameters);
                        nRowsAffected = connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                    }
                }
                return nRowsAffected;
            }
            #endregion Public Methods
        }
        #endregion

        #region FilingTasks DAO...
        /// <summary>
        /// Manages FILING_TASKS, the units of work for one email at one location within a request.
        /// It also reads tasks back joined with their email, location and request rows, either as
        /// task objects or as hashtables grouped by request.
        /// </summary>
        public static class FilingTasks
        {
            /// <summary>
            /// Finds a task by request SID, email SID and location SID, all passed as text. Any
            /// empty argument or a null connection gives an empty string.
            /// </summary>
            public static string GetSID(IConnection connection, string strRequestId, string strEMailID, string strLocationId)
            {
                var sRowId = string.Empty;
                if (connection != null && !string.IsNullOrEmpty(strRequestId) && !string.IsNullOrEmpty(strEMailID) && !string.IsNullOrEmpty(strLocationId))
                {
                    var sqlQuery = $"SELECT SID FROM FILING_TASKS WHERE RequestID = @requestID AND EMailID=@emailID AND LocationID=@locationID;";
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                        Add("requestID", strRequestId).
                        Add("emailID", strEMailID).
                        Add("locationID", strLocationId);
                    sRowId = connection.GetValue(sqlQuery, sqlParameters, "SID");
                }
                return sRowId;
            }

            /// <summary>
            /// Creates a pending task, with TaskStatus "0" and RetryCount 0, and returns its SID.
            /// Returns empty for missing arguments, for an insert skipped by OR IGNORE, or after a
            /// logged exception.
            /// </summary>
            public static string InsertRow(IConnection connection, string strRequestId, string strEMailID, string strLocationId)
            {
                var sRowId = string.Empty;
                try
                {
                    if (connection != null && !string.IsNullOrEmpty(strRequestId) && !string.IsNullOrEmpty(strEMailID) && !string.IsNullOrEmpty(strLocationId))
                    {
                        ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                            Add("requestID", strRequestId).
                            Add("emailID", strEMailID).
                            Add("locationID", strLocationId).
                            Add("retryCount", DbType.Int32, 0).
                            Add("initialTaskStatus", "0");

                        var sqlQuery = $"INSERT OR IGNORE INTO FILING_TASKS(RequestID, EMailID, LocationID, RetryCount, TaskStatus) VALUES (@requestID, @emailID, @locationID, @retryCount, @initialTaskStatus);";
                        sRowId = connection.ExecuteNonQuery(sqlQuery, sqlParameters) <= 0 ? string.Empty : GetSID(connection, strRequestId, strEMailID, strLocationId);
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                }
                return sRowId;
            }

            /// <summary>
            /// Adds one to RetryCount on every task of the request at once, not on a single task.
            /// </summary>
            public static int IncrementRetryCount(IConnection connection, int nRequestID)
            {
                var nRowsAffected = -1;
                if (connection != null && nRequestID > 0)
                {
                    var sqlParameters = ParametersBuilder.CreateInstance().
                        Add("requestID", DbType.Int32, nRequestID);
                    var sqlQuery = $"UPDATE FILING_TASKS SET RetryCount = RetryCount + 1 " +
                        $" WHERE RequestID = @requestID;";
                    nRowsAffected = connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                }
                return nRowsAffected;
            }

            /// <summary>
            /// True when no task of the request still has TaskStatus '0'. A null connection or an
            /// ID of 0 or less also gives false, so false alone does not prove that work remains.
            /// </summary>
            public static bool AllTasksCompleted(IConnection connection, int nRequestID)
            {
                bool bCompleted = false;
                if (connection != null && nRequestID > 0)
                {
                    var sqlQuery = $"SELECT SID FROM FILING_TASKS WHERE RequestID = @requestID AND TaskStatus = '0';";
                    var sqlParameters = ParametersBuilder.CreateInstance().
                        Add("requestID", DbType.Int32, nRequestID);
                    // AnyRowsReturned answers whether the query yields at least one row;
                    // completion is its negation.
                    bCompleted = !connection.AnyRowsReturned(sqlQuery, sqlParameters);
                }
                return bCompleted;
            }

            /// <summary>
            /// Sets the status of the single task with filingTask.TaskID. A null task, an ID that
            /// is not positive, or a negative status returns -1 without a query.
            /// </summary>
            public static int UpdateStatus(IConnection connection, IFilingTask filingTask, int taskStatus)
            {
                int nRowsAffected = -1;
                if (connection != null && filingTask != null && 0 < filingTask.TaskID && 0 <= taskStatus)
                {
                    // reset the filing task status
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                        Add("@taskStatus", DbType.Int32, taskStatus).
                        Add("@taskId", DbType.Int32, filingTask.TaskID);
                    var sqlQuery = $"UPDATE FILING_TASKS SET TaskStatus = @taskStatus WHERE SID = @taskId;";
                    nRowsAffected = connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                }
                return nRowsAffected;
            }

            /// <summary>
            /// Puts the same status on every task of the request.
            /// </summary>
            public static int UpdateStatus(IConnection connection, int nRequestID, int nTaskStatus)
            {
                int nRowsAffected = -1;
                if (connection != null && nRequestID > 0)
                {
                    var sqlParameters = ParametersBuilder.CreateInstance().
                        Add("taskStatus", DbType.Int32, nTaskStatus).
                        Add("requestID", DbType.Int32, nRequestID);

                    var sqlQuery = $"UPDATE FILING_TASKS SET TaskStatus = @taskStatus " +
                        $" WHERE RequestID = @requestID;";
                    nRowsAffected = connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                }
                return nRowsAffected;
            }

            /// <summary>
            /// Updates only the tasks of the request whose email row, from the same request, has
            /// this entry ID and whose location's moniker matches without regard to case. Example:
            /// one email filed to two monikers has two tasks, and only the task at the named
            /// moniker changes. An empty moniker or email returns -1.
            /// </summary>
            public static int UpdateStatus(IConnection connection, int nRequestID, int nTaskStatus, string sLocation, string sEmail)
            {
                int nRowsAffected = -1;
                if (connection != null && nRequestID > 0 && !string.IsNullOrEmpty(sLocation) && !string.IsNullOrEmpty(sEmail))
                {
                    var sqlParameters = ParametersBuilder.CreateInstance().
                        Add("requestID", DbType.Int32, nRequestID).
                        Add("taskStatus", DbType.Int32, nTaskStatus).
                        Add("location", sLocation).
                        Add("email", sEmail);
                    // @requestID is bound once and used twice: in the outer filter and in the
                    // email subquery.
                    var sqlQuery = $"UPDATE FILING_TASKS SET TaskStatus = @taskStatus WHERE RequestID = @requestID and EMailID in " +
                        $" (SELECT SID FROM FILING_EMAILS WHERE RequestID = @requestID AND EMail = @email) AND " +
                        $" LocationID IN (SELECT SID FROM FILING_LOCATIONS WHERE Moniker = @location COLLATE NOCASE);";
                    nRowsAffected = connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                }
                return nRowsAffected;
            }

            /// <summary>
            /// Removes finished FILING_REQUEST rows, those with TaskStatus 1, older than the given
            /// number of days. These are the rows FilingRequest.DeleteOldFilingRequests also
            /// removes; here there is no exception handler, and a null connection returns -1.
            /// </summary>
            public static int Delete(IConnection connection, int nDaysInAge)
            {
                int nRowsAffected = -1;
                if (connection != null)
                {
                    var timeSpan = new TimeSpan(nDaysInAge, 0, 0, 0);
                    var alertDateTimeCutOff = DateTime.Now.Subtract(timeSpan);
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance();
                    sqlParameters.Add("DateParam", DbType.DateTime, alertDateTimeCutOff);
                    var sqlQuery = $"DELETE FROM FILING_REQUEST WHERE TaskStatus = 1 AND RequestTime < @DateParam;";
                    nRowsAffected = connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                }
                return nRowsAffected;
            }

            /// <summary>
            /// Creates and returns a IFilingTask from a database row
            /// </summary>
            /// <param name="oRow"></param>
            /// <returns></returns>
            private static IFilingTask GetFilingTaskFromRow(DataRow oRow)
            {
                // Returns null after logging when any column is missing or any conversion fails,
                // so one bad row drops only its own task. The row must carry RequestID, SID,
                // EMail, Moniker, SearchKey, RetryCount, FilingOptions, TaskStatus, RequestTime,
                // DBName, Description, StoreEntryID and folderEntryId. SelectByEntryIdOrSearchKey
                // and the list-based Select both return all of these.
                IFilingTask filingTask = null;
                try
                {
                    // The task object comes from the Create.NewFilingTask factory delegate, which
                    // is invoked once per row.
                    var oTask = Create.NewFilingTask.Invoke();
                    oTask.RequestID = Convert.ToInt32(oRow["RequestID"].ToString());
                    oTask.TaskID = Convert.ToInt32(oRow["SID"].ToString());
                    oTask.EMailEntryId = oRow["EMail"].ToString();
                    oTask.LocationMoniker = oRow["Moniker"].ToString();
                    oTask.SearchKey = oRow["SearchKey"].ToString();
                    oTask.RetryCount = Convert.ToInt32(oRow["RetryCount"].ToString());
                    oTask.FilingOptions = Convert.ToInt32(oRow["FilingOptions"].ToString());
                    oTask.TaskStatus = Convert.ToInt32(oRow["TaskStatus"].ToString());
                    // DateTime.Parse reads the text form of the stored value using the current
                    // culture.
                    oTask.RequestTime = DateTime.Parse(oRow["RequestTime"].ToString());
                    oTask.Database = oRow["DBName"].ToString();
                    oTask.Description = oRow["Description"].ToString();
                    oTask.StoreID = oRow["StoreEntryID"].ToString();
                    oTask.FolderID = oRow["folderEntryId"].ToString();
                    filingTask = oTask;
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                }
                return filingTask;
            }

            /// <summary>
            /// Creates and returns a list of IFilingTask from the database
            /// </summary>
            /// <param name="dsObj"></param>
            /// <returns></returns>
            private static dalveMexObjects.FilingTasks GetFilingTasksFromDataSet(DataSet dsObj)
            {
                // Always returns a collection. It is empty when the data set is null, has no rows,
                // or throws; rows that GetFilingTaskFromRow cannot convert are left out.
                var oTasks = new dalveMexObjects.FilingTasks();
                if (dsObj != null)
                {
                    try
                    {
                        // Only the first table of the data set is read.
                        int nRowCount = dsObj.Tables[0].Rows.Count;
                        if (nRowCount > 0)
                        {
                            for (int nRow = 0; nRow < nRowCount; ++nRow)
                            {
                                var oTask = GetFilingTaskFromRow(dsObj.Tables[0].Rows[nRow]);
                                if (oTask != null)
                                {
                                    oTasks.Add(oTask);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                    }
                }
                return oTasks;
            }

            /// <summary>
            /// Finds tasks whose email row matches either the search key or the entry ID, oldest
            /// request first, with at most nMaxRows joined rows. Both arguments must be non-empty;
            /// otherwise, or with a null connection, an empty collection is returned. Unlike the
            /// other Select methods, it does not filter on task status or retries.
            /// </summary>
            public static dalveMexObjects.FilingTasks SelectByEntryIdOrSearchKey(IConnection connection, string sEntryId, string sSearchKey, int nMaxRows)
            {
                dalveMexObjects.FilingTasks oTasks = null;
                if (!string.IsNullOrEmpty(sEntryId) && !string.IsNullOrEmpty(sSearchKey) && connection != null)
                {
                    // Joins tasks to their email, location and request rows through conditions in
                    // the WHERE clause. DISTINCT collapses joined rows that are identical in every
                    // selected column.
                    var sqlQuery = $"SELECT DISTINCT ft.requestId, ft.RetryCount, ft.SID, fe.Email, fe.SearchKey, fe.Description, " +
                    $"fl.moniker, fr.folderEntryId, fr.StoreEntryID, fr.ServerName, fr.FilingOptions, fr.RequestTime, ft.TaskStatus, fl.DBName " +
                        $"FROM " +
                        $" Filing_Tasks ft, Filing_Emails fe, Filing_Locations fl, Filing_Request fr " +
                        $" WHERE (fe.SearchKey = @searchKey OR fe.EMail = @entryId) AND fe.sid = ft.emailId AND fl.sid = ft.locationid AND ft.requestId = fr.sid " +
                        $"ORDER BY ft.RequestID ASC LIMIT @maxRows;";

                    // The row limit is bound as an integer parameter and used in LIMIT.
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                        Add("@maxRows", DbType.Int32, nMaxRows).
                        Add("@searchKey", sSearchKey ?? "").
                        Add("@entryId", sEntryId ?? "");
                    oTasks = GetFilingTasksFromDataSet(connection.GetDataSet(sqlQuery, sqlParameters));
                }
                return (oTasks ?? new dalveMexObjects.FilingTasks());
            }

            /// <summary>
            /// Gets and returns a list of waiting requests from the database. Requests are filtered to include only those that are not too old.
            /// The older requests are ignored and aperiodically removed from the database.
            /// </summary>
            /// <param name="nLastRequestID"></param>
            /// <param name="nRetryCount"></param>
            /// <param name="nMaxRows"></param>
            /// <param name="dtNotOlderThan"></param>
            /// <returns></returns>
            public static Dictionary<int, Hashtable> Select(IConnection connection, int nLastRequestID, int nRetryCount, int nMaxRows, DateTime dtNotOlderThan)
            {
                // Returns pending work grouped by request ID. Only tasks and requests with status
                // 0 are included, tasks within the retry limit, and requests newer than
                // dtNotOlderThan, oldest request first and capped at nMaxRows joined rows. A
                // positive nLastRequestID also restricts the inner request set to SIDs at or below
                // it. Never returns null.
                Dictionary<int, Hashtable> outHashes = null;
                if (connection != null)
                {
                    // The @sid condition and its parameter are added together, and only when
                    // nLastRequestID is positive, so the statement never names a parameter that
                    // was not bound.
                    var sTags = nLastRequestID > 0 ? $" AND SID <= @sid" : "";
                    var sqlQuery = $"SELECT DISTINCT ft.requestId, ft.RetryCount, fe.Email, fe.SearchKey, " +
                        $"fe.Description, fl.moniker, fr.folderEntryId, fr.StoreEntryID, fr.ServerName, fr.FilingOptions, fr.RequestTime " +
                        $"FROM " +
                        $" Filing_Tasks ft, Filing_Emails fe, Filing_Locations fl, Filing_Request fr " +
                        $" WHERE ft.taskstatus = 0 AND ft.RetryCount <= @retryCount AND fr.RequestTime > @notOlderThan AND fe.sid = ft.emailId AND fl.sid = ft.locationid AND ft.requestId = fr.sid AND fr.SID IN " +
                        $"(SELECT DISTINCT SID FROM Filing_Request WHERE TaskStatus = 0{sTags}) " +
                        $"ORDER BY ft.RequestID ASC LIMIT @maxRows;";

                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                        Add("@retryCount", DbType.Int32, nRetryCount).
                        Add("@maxRows", DbType.Int32, nMaxRows).
                        Add("@notOlderThan", DbType.DateTime, dtNotOlderThan);

                    if (nLastRequestID > 0)
                    {
                        sqlParameters.Add("@sid", DbType.Int32, nLastRequestID);
                    }
                    // LIMIT counts joined rows, not requests. A request with several emails or
                    // locations uses several of the nMaxRows rows, so fewer distinct requests may
                    // come back.
                    outHashes = GetResultsFromDataSet(connection.GetDataSet(sqlQuery, sqlParameters));
                }
                return (outHashes ?? new Dictionary<int, Hashtable>());
            }

            /// <summary>
            /// Works like the overload above, but without the RequestTime age filter.
            /// </summary>
            public static Dictionary<int, Hashtable> Select(IConnection connection, int nLastRequestID, int nRetryCount, int nMaxRows)
            {
                Dictionary<int, Hashtable> outHashes = null;
                if (connection != null)
                {
                    var sTags = nLastRequestID > 0 ? $" AND SID <= @sid" : "";
                    var sqlQuery = $"SELECT DISTINCT ft.requestId, ft.RetryCount, fe.Email, fe.SearchKey, " +
                        $"fe.Description, fl.moniker, fr.folderEntryId, fr.StoreEntryID, fr.ServerName, fr.FilingOptions, fr.RequestTime " +
                        $"FROM " +
                        $" Filing_Tasks ft, Filing_Emails fe, Filing_Locations fl, Filing_Request fr " +
                        $" WHERE ft.taskstatus = 0 AND ft.RetryCount <= @retryCount AND fe.sid = ft.emailId AND fl.sid = ft.locationid AND ft.requestId = fr.sid AND fr.SID IN " +
                        $"(SELECT DISTINCT SID FROM Filing_Request WHERE TaskStatus = 0{sTags}) " +
                        $"ORDER BY ft.RequestID ASC LIMIT @maxRows;";

                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                        Add("@retryCount", DbType.Int32, nRetryCount).
                        Add("@maxRows", DbType.Int32, nMaxRows);

                    if (nLastRequestID > 0)
                    {
                        sqlParameters.Add("@sid", DbType.Int32, nLastRequestID);
                    }
                    outHashes = GetResultsFromDataSet(connection.GetDataSet(sqlQuery, sqlParameters));
                }
                return (outHashes ?? new Dictionary<int, Hashtable>());
            }

            /// <summary>
            /// GetTasksByAgeFilter
            /// </summary>
            /// <param name="connection"></param>
            /// <param name="listRequestIds"></param>
            /// <param name="nRetryCount"></param>
            /// <param name="nMaxRows"></param>
            /// <returns></returns>
            public static dalveMexObjects.FilingTasks Select(IConnection connection, List<int> listRequestIds, int nRetryCount, int nMaxRows)
            {
                // Returns pending tasks (status 0, within the retry limit) as task objects for the
                // listed requests. When the list is empty, it covers every request whose own
                // TaskStatus is 0. A null list or connection gives an empty collection.
                dalveMexObjects.FilingTasks oFilingTasks = null;
                if (connection != null && listRequestIds != null)
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                        .Add("@retryCount", DbType.Int32, nRetryCount)
                        .Add("@maxRows", DbType.Int32, nMaxRows);

                    // With IDs, AddDynamicTags adds their parameters to this builder, and its
                    // returned text fills the IN list. Without IDs, a subquery for requests with
                    // status 0 takes its place.
                    var sqlInnerQuery = listRequestIds.Count > 0 ? sqlParameters.AddDynamicTags(listRequestIds) : $"SELECT DISTINCT SID FROM Filing_Request WHERE TaskStatus = 0";

                    var sqlQuery = $"SELECT DISTINCT ft.requestId, ft.SID, ft.RetryCount, fe.Email, fe.SearchKey, fe.Description, " +
                    $"fl.moniker, fr.FilingOptions, fr.folderEntryId, fr.StoreEntryID, fr.RequestTime, ft.TaskStatus, fl.DBName " +
                        $"FROM " +
                        $" Filing_Tasks ft, Filing_Emails fe, Filing_Locations fl, Filing_Request fr " +
                        $" WHERE ft.taskstatus = 0 AND ft.RetryCount <= @retryCount AND fe.sid = ft.emailId AND fl.sid = ft.locationid AND ft.requestId = fr.sid " +
                        $" AND fr.SID IN ({sqlInnerQuery}) order by ft.RequestID ASC LIMIT @maxRows;";

                    oFilingTasks = GetFilingTasksFromDataSet(connection.GetDataSet(sqlQuery, sqlParameters));
                }
                return (oFilingTasks ?? new dalveMexObjects.FilingTasks());
            }

            /// <summary>
            /// Merges a further joined row into a request that has already been seen. It appends
            /// the row's email details to the "EMails" list and adds its moniker only if the list
            /// does not hold it yet. Example: rows (A, m1) and (B, m1) for one request give two
            /// email entries and one moniker.
            /// </summary>
            private static void UpdateHashtableFromRow(DataRow oRow, Hashtable ht)
            {
                if (oRow != null && ht != null)
                {
                    // The lookup finds the list that GetHashtableFromRow stored under "EMails", so
                    // later rows extend that same list object. A new list is made only when none
                    // is found.
                    var listEmails = ht["EMails"] as List<Hashtable> ?? new List<Hashtable>();
                    listEmails.Add
                        (new Hashtable
                        {
                            { "EMail", oRow["EMail"].ToString() },
                            { "SearchKey", oRow["SearchKey"].ToString() },
                            { "Description", oRow["Description"].ToString() },
                            { "RetryCount", oRow["RetryCount"].ToString() },
                            { "RequestTime", oRow["RequestTime"].ToString() }
                        }
                        );
                    var listMonikers = ht["Monikers"] as List<string> ?? new List<string>();
                    var sMoniker = oRow["Moniker"].ToString();
                    // Contains compares the exact text, so two monikers that differ only in letter
                    // case are both kept.
                    if (!listMonikers.Contains(sMoniker)) { listMonikers.Add(sMoniker); }
                    if (!ht.Contains("Emails")) { ht.Add("Emails", listEmails); }
                    if (!ht.Contains("Monikers")) { ht.Add("Monikers", listMonikers); }
                }
            }

            /// <summary>
            /// Starts a request's hashtable from its first joined row: the request-level values,
            /// plus one-element "EMails" and "Monikers" lists that later rows extend. A null row
            /// returns null.
            /// </summary>
            private static Hashtable GetHashtableFromRow(DataRow oRow)
            {
                if (oRow == null) { return null; }
                var ht = new Hashtable
                {
                    { "FolderEntryID", oRow["FolderEntryID"].ToString() },
                    { "StoreEntryID", oRow["StoreEntryID"].ToString() },
                    { "ServerName", oRow["ServerName"].ToString() },
                    { "FilingOptions", oRow["FilingOptions"].ToString() },
                    { "EMails",
                            new List<Hashtable>
                            {
                                new Hashtable
                                    {
                                        { "EMail", oRow["EMail"].ToString() },
                                        { "SearchKey", oRow["SearchKey"].ToString() },
                                        { "Description", oRow["Description"].ToString() },
                                        { "RetryCount", oRow["RetryCount"].ToString() },
                                        { "RequestTime", oRow["RequestTime"].ToString() }
                                    }
                            }
                    },
                    { "Monikers",
                            new List<string>
                            {
                                oRow["Moniker"].ToString()
                            }
                    }
                };
                return ht;
            }

            /// <summary>
            /// Creates and returns a dictionary of filing requests from database
            /// </summary>
            /// <param name="dsObj"></param>
            /// <returns></returns>
            private static Dictionary<int, Hashtable> GetResultsFromDataSet(DataSet dsObj)
            {
                // Groups joined rows by RequestID. The first row of a request creates its
                // hashtable, and later rows are merged into it, so each key maps to one request
                // with all its emails and monikers. A null data set or one with no rows gives an
                // empty dictionary.
                var dict = new Dictionary<int, Hashtable>();
                if (dsObj != null)
                {
                    var nRowCount = dsObj.Tables[0].Rows.Count;
                    if (nRowCount > 0)
                    {
                        for (int nRow = 0; nRow < nRowCount; ++nRow)
                        {
                            var oRow = dsObj.Tables[0].Rows[nRow];
                            var nKey = Convert.ToInt32(oRow["RequestID"].ToString());
                            // ContainsKey decides between merging into an existing entry and
                            // creating a new one.
                            if (dict.ContainsKey(nKey))
                            {
                                UpdateHashtableFromRow(oRow, dict[nKey]);
                            }
                            else
                            {
                                dict.Add(nKey, GetHashtableFromRow(oRow));
                            }
                        }
                    }
                }
                return dict;
            }
        }
        #endregion

        #region FolderInfo DAO...
        /// <summary>
        /// Tracks folder-level filing work in FOLDER_INFO. Each row starts at status 0, is marked 2
        /// once a FILING_REQUEST row that points to it is finished, and is removed by Delete once
        /// it has reached 2 and aged out.
        /// </summary>
        public static class FolderInfo
        {
            /// <summary>
            /// Queues one folder request with status 0, retry count 0 and the current UTC time; the
            /// copy flag is stored as 1 or 0. Returns the affected count, or -1 for a null
            /// connection.
            /// </summary>
            public static int InsertFolderInfo(IConnection connection, CFolderInfo oFolderInfo)
            {
                int nRowsAffected = -1;
                if (connection != null)
                {
                    var strSQLQuery = $"INSERT OR IGNORE INTO FOLDER_INFO" +
                        $"(OutlookFolderID, StoreID, WorkFolderID, Copy, RequestTime, TaskStatus, RetryCount) " +
                        $"VALUES (@OutlookFolderID, @StoreID, @WorkFolderID, @Copy, @RequestTime, @TaskStatus, @RetryCount)";
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                        Add("@OutlookFolderID", oFolderInfo.m_sOutlookFolderEntryID).
                        Add("@StoreID", oFolderInfo.m_sStoreEntryID).
                        Add("@WorkFolderID", oFolderInfo.m_sWorkFolderID).
                        Add("@Copy", DbType.Int32, oFolderInfo.m_bCopy ? 1 : 0).
                        Add("@RequestTime", DbType.DateTime, DateTime.UtcNow).
                        Add("@TaskStatus", DbType.Int32, 0).
                        Add("@RetryCount", DbType.Int32, 0);

                    nRowsAffected = connection.ExecuteNonQuery(strSQLQuery, sqlParameters);
                }
                return nRowsAffected;
            }

            /// <summary>
            /// Returns the folder requests with the given status and at most nRetryCount retries.
            /// Exceptions are logged and the rows read so far are kept, so the list can be partial,
            /// but it is never null.
            /// </summary>
            public static List<CFolderInfo> GetFoldersRequests(IConnection connection, int nTaskStatus, int nRetryCount)
            {
                List<CFolderInfo> listCFolderInfo = new List<CFolderInfo>();
                if (connection != null)
                {
                    try
                    {
                        // RetryCount <= the limit keeps only rows that have not used up their
                        // retries.
                        var strSQLQuery = $"SELECT * FROM FOLDER_INFO WHERE(TaskStatus = @TaskStatus AND RetryCount <= @RetryCount)";
                        ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                            .Add("@TaskStatus", DbType.Int32, nTaskStatus)
                            .Add("@RetryCount", DbType.Int32, nRetryCount);
                        var result = connection.GetDataSet(strSQLQuery, sqlParameters);
                        if (result != null)
                        {
                            // Every table of the data set is read, not just the first.
                            foreach (DataTable testTable in result.Tables)
                            {
                                foreach (DataRow row in testTable.Rows)
                                {
                                    listCFolderInfo.Add
                                        (
                                        new CFolderInfo()
                                        {
                                            m_sOutlookFolderEntryID = row["OutlookFolderID"].ToString(),
                                            m_sStoreEntryID = row["StoreID"].ToString(),
                                            m_sWorkFolderID = row["WorkFolderID"].ToString(),
                                            m_bCopy = ((int)row["Copy"] == 1 ? true : false),
                                            m_nRequestID = Convert.ToInt32(row["SID"].ToString()),
                                            m_nTaskStatus = (int)row["TaskStatus"]
                                        }
                                        );
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                    }
                }
                return listCFolderInfo;
            }

            public static void UpdateTaskStatus(IConnection connection)
            {
                // Marks folder rows finished, with status 2, once a FILING_REQUEST row points to
                // them through FolderInfo_SID and has status 1. Requests with a FolderInfo_SID of
                // 0 or less are ignored, and rows already at 2 or above are left as they are.
                var strSQLQuery = $"UPDATE FOLDER_INFO SET TaskStatus = 2 " +
                    $"WHERE TaskStatus < 2 AND SID IN (SELECT FolderInfo_SID from FILING_REQUEST WHERE (TaskStatus = 1 AND FolderInfo_SID > 0))";
                if (connection != null)
                {
                    connection.ExecuteNonQuery(strSQLQuery);
                }
            }

            /// <summary>
            /// Sets the status of one folder row by SID. The parameters are built even for a null
            /// connection, but no statement runs then.
            /// </summary>
            public static void UpdateTaskStatus(IConnection connection, long lRequestID, int nTaskStatus)
            {
                var strSQLQuery = $"UPDATE FOLDER_INFO SET TaskStatus = @TaskStatus WHERE SID = @SID";
                ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                    .Add("@TaskStatus", DbType.Int32, nTaskStatus)
                    .Add("@SID", DbType.Int64, lRequestID);

                if (connection != null)
                {
                    connection.ExecuteNonQuery(strSQLQuery, sqlParameters);
                }
            }

            /// <summary>
            /// Overwrites RetryCount with the given value instead of adding one to it.
            /// </summary>
            public static void UpdateRetryCount(IConnection connection, long sRequestID, int nRetryCount)
            {
                var strSQLQuery = $"UPDATE FOLDER_INFO SET RetryCount = @RetryCount WHERE SID = @SID";
                ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                    .Add("@RetryCount", DbType.Int32, nRetryCount)
                    .Add("@SID", DbType.Int64, sRequestID);

                if (connection != null)
                {
                    connection.ExecuteNonQuery(strSQLQuery, sqlParameters);
                }
            }

            /// <summary>
            /// Deletes finished folder rows, those with status 2, whose RequestTime is earlier than
            /// the given number of days before now. Returns -1 for a null connection.
            /// </summary>
            public static int Delete(IConnection connection, int nDaysInAge)
            {
                int nRowsAffected = -1;
                if (connection != null)
                {
                    var timeSpan = new TimeSpan(nDaysInAge, 0, 0, 0);
                    var alertDateTimeCutOff = DateTime.Now.Subtract(timeSpan);
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance();
                    sqlParameters.Add("DateParam", DbType.DateTime, alertDateTimeCutOff);
                    var sqlQuery = $"DELETE FROM FOLDER_INFO WHERE TaskStatus = 2 AND RequestTime < @DateParam;";
                    nRowsAffected = connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                }
                return nRowsAffected;
            }
        }
        #endregion

        #region LinkFolders DAO...
        /// <summary>
        /// Stores links from a folder identified by FolderEntryID and StoreEntryID to a folder,
        /// named by FolderID, in a database named by DatabaseName, together with a server SID.
        /// FolderEntryID is the key used by Exists, Update and GetLinkFolder.
        /// </summary>
        public static class LinkFolders
        {

            /// <summary>
            /// True only when exactly one row was inserted. A link skipped by OR IGNORE, or a null
            /// connection, gives false.
            /// </summary>
            public static bool Add(IConnection connection, string sFolderEntryID, string sStoreEntryID, string sFolderName,
                                   string sDatabaseName, string sFolderID, long serverSID)
            {
                // The verbatim string keeps its line breaks and indentation, which SQL reads as
                // plain whitespace between the column names.
                string strFields = @"FolderEntryID, 
                                    StoreEntryID, 
                                    FolderName, 
                                    DatabaseName, 
                                    FolderID, 
                                    ServerSid";

                string strValues = @"@FolderEntryID, 
                                    @StoreEntryID, 
                                    @FolderName, 
                                    @DatabaseName, 
                                    @FolderID, 
                                    @ServerSid";

                string sSQL = "INSERT OR IGNORE INTO LINK_FOLDERS (" + strFields + ") VALUES (" + strValues + ")";
                ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                        Add("@FolderEntryID", sFolderEntryID).Add("@StoreEntryID", sStoreEntryID).
                        Add("@FolderName", sFolderName).Add("@DatabaseName", sDatabaseName).
                        Add("@FolderID", sFolderID).Add("@ServerSid", DbType.Int64, serverSID);
                // A null connection becomes -1, which is not 1, so the result is false.
                return (connection != null ? connection.ExecuteNonQuery(sSQL, sqlParameters) : -1) == 1;
            }

            /// <summary>
            /// True when any link exists for this folder entry ID. The -1 from GetValueAsInt, or
            /// from a null connection, is read as no row.
            /// </summary>
            public static bool Exists(IConnection connection, string sFolderEntryID)
            {
                string sSQL = "SELECT SID FROM LINK_FOLDERS WHERE FolderEntryID=@FolderEntryID";
                ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().Add("@FolderEntryID", sFolderEntryID);
                return ((connection != null ? connection.GetValueAsInt(sSQL, sqlParameters, "SID") : -1) == -1 ? false : true);
            }

            /// <summary>
            /// A narrower check: the folder entry ID must match exactly, while the database name
            /// and folder ID match without regard to case.
            /// </summary>
            public static bool Exists(IConnection connection, string sFolderEntryID, string sDatabaseName, string sFolderID)
            {
                string sSQL = "SELECT SID FROM LINK_FOLDERS WHERE FolderEntryID=@FolderEntryID AND DatabaseName=@DatabaseName COLLATE NOCASE AND FolderID=@FolderID COLLATE NOCASE";
                ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                    .Add("@FolderEntryID", sFolderEntryID)
                    .Add("@DatabaseName", sDatabaseName)
                    .Add("@FolderID", sFolderID);
                return ((connection != null ? connection.GetValueAsInt(sSQL, sqlParameters, "SID") : -1) == -1 ? false : true);
            }

            /// <summary>
            /// Rewrites every other column of the link with this FolderEntryID. An unknown ID
            /// changes nothing and reports no error, and a null connection skips the statement.
            /// </summary>
            public static void Update(IConnection connection, string sFolderEntryID, string sStoreEntryID, string sFolderName, string sFolderID, string sDatabaseName, long serverSID)
            {
                string sSQL = "UPDATE LINK_FOLDERS SET StoreEntryID=@StoreEntryID, FolderName=@FolderName, FolderID=@FolderID, ServerSid=@ServerSid, DatabaseName=@DatabaseName WHERE FolderEntryID=@FolderEntryID";
                ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                        Add("@StoreEntryID", sStoreEntryID).Add("@FolderName", sFolderName).
                        Add("@FolderEntryID", sFolderEntryID).Add("@DatabaseName", sDatabaseName).
                        Add("@FolderID", sFolderID).Add("@ServerSid", DbType.Int64, serverSID);
                if (connection != null)
                    connection.ExecuteNonQuery(sSQL, sqlParameters);
            }

            /// <summary>
            /// Returns every link from every table of the data set; a null connection gives an
            /// empty list.
            /// </summary>
            public static List<CLinkFolder> GetAllLinkFolders(IConnection connection)
            {
                List<CLinkFolder> linkFolders = new List<CLinkFolder>();

                string sSQL = "SELECT * FROM LINK_FOLDERS";
                ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance();
                DataSet result = connection != null ? connection.GetDataSet(sSQL, sqlParameters) : null;
                if (result != null)
                {
                    foreach (DataTable testTable in result.Tables)
                    {
                        foreach (DataRow row in testTable.Rows)
                        {
                            linkFolders.Add(CreateLinkFolderFrom(row));
                        }
                    }
                }
                return linkFolders;
            }

            /// <summary>
            /// Returns the links into one database, matching its name without regard to case.
            /// </summary>
            public static List<CLinkFolder> GetLinkFolders(IConnection connection, string sDatabaseName)
            {
                List<CLinkFolder> linkFolders = new List<CLinkFolder>();

                string sSQL = "SELECT * FROM LINK_FOLDERS WHERE DatabaseName=@DatabaseName COLLATE NOCASE";
                ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().Add("@DatabaseName", sDatabaseName);
                DataSet result = connection == null ? null : connection.GetDataSet(sSQL, sqlParameters);
                if (result != null)
                {
                    foreach (DataTable testTable in result.Tables)
                    {
                        foreach (DataRow row in testTable.Rows)
                        {
                            linkFolders.Add(CreateLinkFolderFrom(row));
                        }
                    }
                }
                return linkFolders;
            }

            /// <summary>
            /// Returns a list of the links with this exact folder entry ID, which is empty when
            /// none match or the connection is null.
            /// </summary>
            public static List<CLinkFolder> GetLinkFolder(IConnection connection, string sFolderEntryID)
            {
                List<CLinkFolder> lLinkFolders = new List<CLinkFolder>();

                string sSQL = "SELECT * FROM LINK_FOLDERS WHERE FolderEntryID=@FolderEntryID";
                ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().Add("@FolderEntryID", sFolderEntryID);
                DataSet result = connection == null ? null : connection.GetDataSet(sSQL, sqlParameters);
                if (result != null)
                {
                    foreach (DataTable testTable in result.Tables)
                    {
                        foreach (DataRow row in testTable.Rows)
                        {
                            lLinkFolders.Add(CreateLinkFolderFrom(row));
                        }
                    }
                }
                return lLinkFolders;
            }

            /// <summary>
            /// Removes every link; no statement runs for a null connection.
            /// </summary>
            public static void DeleteAll(IConnection connection)
            {
                string sSQL = "DELETE FROM LINK_FOLDERS";
                ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance();
                if (connection != null)
                    connection.ExecuteNonQuery(sSQL, sqlParameters);
            }

            /// <summary>
            /// Removes all links into one database, matching its name without regard to case.
            /// </summary>
            public static void Delete(IConnection connection, string sDatabaseName)
            {
                string sSQL = "DELETE FROM LINK_FOLDERS WHERE DatabaseName=@DatabaseName COLLATE NOCASE";
                ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().Add("@DatabaseName", sDatabaseName);
                if (connection != null)
                    connection.ExecuteNonQuery(sSQL, sqlParameters);
            }

            /// <summary>
            /// Removes the links that match the database, folder ID and folder entry ID all at
            /// once.
            /// </summary>
            public static void Delete(IConnection connection, string sDatabaseName, string sFolderID, string strOutlookFolderID)
            {
                string sSQL = "DELETE FROM LINK_FOLDERS WHERE DatabaseName=@DatabaseName COLLATE NOCASE AND FolderID=@FolderID COLLATE NOCASE AND FolderEntryID=@FolderEntryID";
                ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().Add("@DatabaseName", sDatabaseName).
                    Add("@FolderID", sFolderID).Add("@FolderEntryID", strOutlookFolderID);
                if (connection != null)
                    connection.ExecuteNonQuery(sSQL, sqlParameters);
            }

            /// <summary>
            /// Turns a row into a CLinkFolder. ServerSid is unboxed directly to long, so the column
            /// must come back as a 64-bit integer or the cast throws InvalidCastException.
            /// </summary>
            private static CLinkFolder CreateLinkFolderFrom(DataRow row)
            {
                return new CLinkFolder()
                {
                    m_strFolderEntryID = row["FolderEntryID"].ToString(),
                    m_strStoreEntryID = row["StoreEntryID"].ToString(),
                    m_strFolderName = row["FolderName"].ToString(),
                    m_strDatabase = row["DatabaseName"].ToString(),
                    m_strFolderID = row["FolderID"].ToString(),
                    m_iServerSid = (long)row["ServerSid"]
                };
            }

        }
        #endregion

        #region Locations DAO...
        /// <summary>
        /// Stores filing locations (database folders with their workspace, owner and custom
        /// metadata) and answers suggestion queries. These find candidate locations by sender or
        /// recipient address, by conversation thread, by the end of a luggage tag, by recency, or
        /// by moniker. Results are converted to hashtables through LocationResultSet or a plain
        /// column copy.
        /// </summary>
        public static class Locations
        {
            /// <summary>
            /// Appended to ACTORS_QUERY when sorting is wanted, which is why that query has no
            /// closing semicolon of its own.
            /// </summary>
            private const string SORT_BY_FILEDTIME = " ORDER BY LOC.FiledTime DESC;";

            #region Queries...
            /// <summary>
            /// Returns the locations reachable through any of the given addresses; the address
            /// comparison ignores case. {0} is replaced by the list of parameter tags, and the
            /// string holds no other braces, so string.Format accepts it. Each row carries the
            /// location columns, the alias and description from each custom table, the raw
            /// WORKSPACE values of the typed custom fields, and the subclass and owner.
            /// </summary>
            private const string ACTORS_QUERY = "SELECT DISTINCT " +
                                @"'1' AS RECIPIENT_ORDER,
                                ACTORS.Address, 
	                            ACTLOC.locationId,                 
	                            1 AS Count,
                                LOC.FiledTime, 
	                            LOC.FolderPath,
	                            LOC.FolderName, 
	                            LOC.WSName, 
	                            LOC.Client, 
	                            LOC.DBName, 
	                            LOC.Matter, 
	                            LOC.Moniker, 
	                            LOC.WorkspaceID, 
	                            LOC.DefaultSecurity,
	                            CM1.CustomDescription AS ClientDescription, 
	                            CM2.CustomDescription AS MatterDescription,
	                            C1.Alias AS C1ALIAS,
                                C1.Description AS C1DESC,
                                C2.Alias AS C2ALIAS,
                                C2.Description AS C2DESC,
                                C3.Alias AS C3ALIAS,
                                C3.Description AS C3DESC,
                                C4.Alias AS C4ALIAS,
                                C4.Description AS C4DESC,
                                C5.Alias AS C5ALIAS,
                                C5.Description AS C5DESC,
                                C6.Alias AS C6ALIAS,
                                C6.Description AS C6DESC,
                                C7.Alias AS C7ALIAS,
                                C7.Description AS C7DESC,
                                C8.Alias AS C8ALIAS,
                                C8.Description AS C8DESC,
                                C9.Alias AS C9ALIAS,
                                C9.Description AS C9DESC,
                                C10.Alias AS C10ALIAS,
                                C10.Description AS C10DESC,
                                C11.Alias AS C11ALIAS,
                                C11.Description AS C11DESC,
                                C12.Alias AS C12ALIAS,
                                C12.Description AS C12DESC,
                                WS.CDATA13,
                                WS.CDATA14,
                                WS.CDATA15,
                                WS.CDATA16,
                                WS.CLONG17,
                                WS.CLONG18,
                                WS.CLONG19,
                                WS.CLONG20,
                                WS.CDATE21,
                                WS.CDATE22,
                                WS.CDATE23,
                                WS.CDATE24,
                                WS.CBOOL25,
                                WS.CBOOL26,
                                WS.CBOOL27,
                                WS.CBOOL28,
                                C29.Alias AS C29ALIAS,
                                C29.Description AS C29DESC,
                                C30.Alias AS C30ALIAS,
                                C30.Description AS C30DESC,
                                SB.Alias AS SUBCLASS,
                                SB.Description AS SUBCLASS_DESC,
                                OWN.Alias AS OWNER,
                                OWN.Description AS OWNER_DESC
                            FROM ACTORS, ACTORS_LOCATIONS ACTLOC, LOCATIONS LOC
                                LEFT JOIN CUSTOM_DATA CM1 ON LOC.CLIENT_SID = CM1.SID
                                LEFT JOIN CUSTOM_DATA CM2 ON LOC.MATTER_SID = CM2.SID
                                LEFT JOIN WORKSPACE WS ON LOC.WORKSPACE_SID = WS.SID
                                LEFT JOIN CUSTOM_DATA1 C1 ON WS.CDATA1 = C1.SID
                                LEFT JOIN CUSTOM_DATA2 C2 ON WS.CDATA2 = C2.SID AND WS.CDATA1 = C2.ParentSID
                                LEFT JOIN CUSTOM_DATA3 C3 ON WS.CDATA3 = C3.SID
                                LEFT JOIN CUSTOM_DATA4 C4 ON WS.CDATA4 = C4.SID
                                LEFT JOIN CUSTOM_DATA5 C5 ON WS.CDATA5 = C5.SID
                                LEFT JOIN CUSTOM_DATA6 C6 ON WS.CDATA6 = C6.SID
                                LEFT JOIN CUSTOM_DATA7 C7 ON WS.CDATA7 = C7.SID
                                LEFT JOIN CUSTOM_DATA8 C8 ON WS.CDATA8 = C8.SID
                                LEFT JOIN CUSTOM_DATA9 C9 ON WS.CDATA9 = C9.SID
                                LEFT JOIN CUSTOM_DATA10 C10 ON WS.CDATA10 = C10.SID
                                LEFT JOIN CUSTOM_DATA11 C11 ON WS.CDATA11 = C11.SID
                                LEFT JOIN CUSTOM_DATA12 C12 ON WS.CDATA12 = C12.SID
                                LEFT JOIN CUSTOM_DATA29 C29 ON WS.CDATA29 = C29.SID
                                LEFT JOIN CUSTOM_DATA30 C30 ON WS.CDATA30 = C30.SID AND WS.CDATA29 = C30.ParentSID
                                LEFT JOIN SUBCLASS_DATA SB ON WS.SUBCLASS = SB.SID
                                LEFT JOIN OWNER_DATA OWN ON LOC.OWNER_SID = OWN.SID
                            WHERE ACTORS.sid = ACTLOC.actorId
                                AND LOC.sid = ACTLOC.LocationId
                                AND ACTORS.Address COLLATE NOCASE IN ({0})";

            private const string CONVERSATION_THREAD_QUERY = "SELECT DISTINCT " +
                                 @"CONV.Conversation AS Clue_Value, 
	                            CONVLOC.LocationId, 
                                1 AS Count, 
                                'ConvID' AS Clue_Type, 
                                LOC.FiledTime, 
                                LOC.FolderPath,
                                LOC.FolderName, 
                                LOC.WSName, 
                                LOC.Client, 
                                LOC.DBName, 
                                LOC.Matter, 
                                LOC.Moniker, 
                                LOC.WorkspaceID, 
                                LOC.DefaultSecurity,
                                CM1.CustomDescription AS ClientDescription, 
                                CM2.CustomDescription AS MatterDescription,
  	                            C1.Alias AS C1ALIAS,
                                C1.Description AS C1DESC,
                                C2.Alias AS C2ALIAS,
                                C2.Description AS C2DESC,
                                C3.Alias AS C3ALIAS,
                                C3.Description AS C3DESC,
                                C4.Alias AS C4ALIAS,
                                C4.Description AS C4DESC,
                                C5.Alias AS C5ALIAS,
                                C5.Description AS C5DESC,
                                C6.Alias AS C6ALIAS,
                                C6.Description AS C6DESC,
                                C7.Alias AS C7ALIAS,
                                C7.Description AS C7DESC,
                                C8.Alias AS C8ALIAS,
                                C8.Description AS C8DESC,
                                C9.Alias AS C9ALIAS,
                                C9.Description AS C9DESC,
                                C10.Alias AS C10ALIAS,
                                C10.Description AS C10DESC,
                                C11.Alias AS C11ALIAS,
                                C11.Description AS C11DESC,
                                C12.Alias AS C12ALIAS,
                                C12.Description AS C12DESC,
                                WS.CDATA13,
                                WS.CDATA14,
                                WS.CDATA15,
                                WS.CDATA16,
                                WS.CLONG17,
                                WS.CLONG18,
                                WS.CLONG19,
                                WS.CLONG20,
                                WS.CDATE21,
                                WS.CDATE22,
                                WS.CDATE23,
                                WS.CDATE24,
                                WS.CBOOL25,
                                WS.CBOOL26,
                                WS.CBOOL27,
                                WS.CBOOL28,
                                C29.Alias AS C29ALIAS,
                                C29.Description AS C29DESC,
                                C30.Alias AS C30ALIAS,
                                C30.Description AS C30DESC,
                                SB.Alias AS SUBCLASS,
                                SB.Description AS SUBCLASS_DESC,
                                OWN.Alias AS OWNER,
                                OWN.Description AS OWNER_DESC
                            FROM LOCATIONS LOC
                                LEFT JOIN CUSTOM_DATA CM1 ON LOC.CLIENT_SID=CM1.SID 
                                LEFT JOIN CUSTOM_DATA CM2 ON LOC.MATTER_SID=CM2.SID
                                LEFT JOIN WORKSPACE WS ON LOC.WORKSPACE_SID=WS.SID 
	                            LEFT JOIN CUSTOM_DATA1 C1 ON WS.CDATA1=C1.SID 
	                            LEFT JOIN CUSTOM_DATA2 C2 ON WS.CDATA2=C2.SID AND WS.CDATA1 = C2.ParentSID 
	                            LEFT JOIN CUSTOM_DATA3 C3 ON WS.CDATA3=C3.SID 
	                            LEFT JOIN CUSTOM_DATA4 C4 ON WS.CDATA4=C4.SID 
	                            LEFT JOIN CUSTOM_DATA5 C5 ON WS.CDATA5=C5.SID 
	                            LEFT JOIN CUSTOM_DATA6 C6 ON WS.CDATA6=C6.SID 
	                            LEFT JOIN CUSTOM_DATA7 C7 ON WS.CDATA7=C7.SID 
	                            LEFT JOIN CUSTOM_DATA8 C8 ON WS.CDATA8=C8.SID 
	                            LEFT JOIN CUSTOM_DATA9 C9 ON WS.CDATA9=C9.SID 
	                            LEFT JOIN CUSTOM_DATA10 C10 ON WS.CDATA10=C10.SID 
	                            LEFT JOIN CUSTOM_DATA11 C11 ON WS.CDATA11=C11.SID 
	                            LEFT JOIN CUSTOM_DATA12 C12 ON WS.CDATA12=C12.SID 
	                            LEFT JOIN CUSTOM_DATA29 C29 ON WS.CDATA29=C29.SID 
	                            LEFT JOIN CUSTOM_DATA30 C30 ON WS.CDATA30=C30.SID AND WS.CDATA29 = C30.ParentSID
	                            LEFT JOIN SUBCLASS_DATA SB ON WS.SUBCLASS=SB.SID
                                LEFT JOIN OWNER_DATA OWN ON LOC.OWNER_SID = OWN.SID,
                                Conversations CONV, Conversations_locations CONVLOC
                            WHERE 
	                            CONV.SID = CONVLOC.ConversationId 
	                            AND CONVLOC.LocationId = LOC.sid 
	                            AND (CONV.Conversation = @convThread) ORDER BY LOC.FiledTime DESC;";

            private const string LUGGAGE_TAG_QUERY = "SELECT " +
                                @"LOC.Luggage AS Clue_Value,
	                            LOC.SID AS LocationId,
                                1 AS Count,
                                'LuggageTag' AS Clue_Type,
                                LOC.FiledTime, 
                                LOC.FolderPath,
                                LOC.FolderName, 
                                LOC.WSName, 
                                LOC.Client, 
                                LOC.DBName, 
                                LOC.Matter, 
                                LOC.Moniker, 
                                LOC.WorkspaceID, 
                                LOC.DefaultSecurity,
                                CM1.CustomDescription AS ClientDescription, 
                                CM2.CustomDescription AS MatterDescription,
	                            C1.Alias AS C1ALIAS,
                                C1.Description AS C1DESC,
                                C2.Alias AS C2ALIAS,
                                C2.Description AS C2DESC,
                                C3.Alias AS C3ALIAS,
                                C3.Description AS C3DESC,
                                C4.Alias AS C4ALIAS,
                                C4.Description AS C4DESC,
                                C5.Alias AS C5ALIAS,
                                C5.Description AS C5DESC,
                                C6.Alias AS C6ALIAS,
                                C6.Description AS C6DESC,
                                C7.Alias AS C7ALIAS,
                                C7.Description AS C7DESC,
                                C8.Alias AS C8ALIAS,
                                C8.Description AS C8DESC,
                                C9.Alias AS C9ALIAS,
                                C9.Description AS C9DESC,
                                C10.Alias AS C10ALIAS,
                                C10.Description AS C10DESC,
                                C11.Alias AS C11ALIAS,
                                C11.Description AS C11DESC,
                                C12.Alias AS C12ALIAS,
                                C12.Description AS C12DESC,
                                WS.CDATA13,
                                WS.CDATA14,
                                WS.CDATA15,
                                WS.CDATA16,
                                WS.CLONG17,
                                WS.CLONG18,
                                WS.CLONG19,
                                WS.CLONG20,
                                WS.CDATE21,
                                WS.CDATE22,
                                WS.CDATE23,
                                WS.CDATE24,
                                WS.CBOOL25,
                                WS.CBOOL26,
                                WS.CBOOL27,
                                WS.CBOOL28,
                                C29.Alias AS C29ALIAS,
                                C29.Description AS C29DESC,
                                C30.Alias AS C30ALIAS,
                                C30.Description AS C30DESC,
                                SB.Alias AS SUBCLASS,
                                SB.Description AS SUBCLASS_DESC,
                                OWN.Alias AS OWNER,
                                OWN.Description AS OWNER_DESC
                            FROM LOCATIONS LOC
                                LEFT JOIN CUSTOM_DATA CM1 ON LOC.CLIENT_SID = CM1.SID
                                LEFT JOIN CUSTOM_DATA CM2 ON LOC.MATTER_SID = CM2.SID
                                LEFT JOIN WORKSPACE WS ON LOC.WORKSPACE_SID = WS.SID
                                LEFT JOIN CUSTOM_DATA1 C1 ON WS.CDATA1 = C1.SID
                                LEFT JOIN CUSTOM_DATA2 C2 ON WS.CDATA2 = C2.SID AND WS.CDATA1 = C2.ParentSID
                                LEFT JOIN CUSTOM_DATA3 C3 ON WS.CDATA3 = C3.SID
                                LEFT JOIN CUSTOM_DATA4 C4 ON WS.CDATA4 = C4.SID
                                LEFT JOIN CUSTOM_DATA5 C5 ON WS.CDATA5 = C5.SID
                                LEFT JOIN CUSTOM_DATA6 C6 ON WS.CDATA6 = C6.SID
                                LEFT JOIN CUSTOM_DATA7 C7 ON WS.CDATA7 = C7.SID
                                LEFT JOIN CUSTOM_DATA8 C8 ON WS.CDATA8 = C8.SID
                                LEFT JOIN CUSTOM_DATA9 C9 ON WS.CDATA9 = C9.SID
                                LEFT JOIN CUSTOM_DATA10 C10 ON WS.CDATA10 = C10.SID
                                LEFT JOIN CUSTOM_DATA11 C11 ON WS.CDATA11 = C11.SID
                                LEFT JOIN CUSTOM_DATA12 C12 ON WS.CDATA12 = C12.SID
                                LEFT JOIN CUSTOM_DATA29 C29 ON WS.CDATA29 = C29.SID
                                LEFT JOIN CUSTOM_DATA30 C30 ON WS.CDATA30 = C30.SID AND WS.CDATA29 = C30.ParentSID
                                LEFT JOIN SUBCLASS_DATA SB ON WS.SUBCLASS = SB.SID
                                LEFT JOIN OWNER_DATA OWN ON LOC.OWNER_SID = OWN.SID
                            WHERE(LOC.Luggage LIKE '%{0}' COLLATE NOCASE)";

            private const string RECENT_LOCATIONS_QUERY = "SELECT " +
                            @"LOC.FolderPath,
	                        LOC.FolderName, 
	                        LOC.WSName, 
	                        LOC.Client, 
	                        LOC.Matter, 
	                        LOC.DBName, 
	                        LOC.Moniker, 
	                        LOC.ACCESSED as Frequency, 
	                        LOC.WorkspaceID, 
	                        LOC.DefaultSecurity,
	                        CM1.CustomDescription AS ClientDescription, 
	                        CM2.CustomDescription AS MatterDescription,
	                        C1.Alias AS C1ALIAS,
                            C1.Description AS C1DESC,
                            C2.Alias AS C2ALIAS,
                            C2.Description AS C2DESC,
                            C3.Alias AS C3ALIAS,
                            C3.Description AS C3DESC,
                            C4.Alias AS C4ALIAS,
                            C4.Description AS C4DESC,
                            C5.Alias AS C5ALIAS,
                            C5.Description AS C5DESC,
                            C6.Alias AS C6ALIAS,
                            C6.Description AS C6DESC,
                            C7.Alias AS C7ALIAS,
                            C7.Description AS C7DESC,
                            C8.Alias AS C8ALIAS,
                            C8.Description AS C8DESC,
                            C9.Alias AS C9ALIAS,
                            C9.Description AS C9DESC,
                            C10.Alias AS C10ALIAS,
                            C10.Description AS C10DESC,
                            C11.Alias AS C11ALIAS,
                            C11.Description AS C11DESC,
                            C12.Alias AS C12ALIAS,
                            C12.Description AS C12DESC,
                            WS.CDATA13,
                            WS.CDATA14,
                            WS.CDATA15,
                            WS.CDATA16,
                            WS.CLONG17,
                            WS.CLONG18,
                            WS.CLONG19,
                            WS.CLONG20,
                            WS.CDATE21,
                            WS.CDATE22,
                            WS.CDATE23,
                            WS.CDATE24,
                            WS.CBOOL25,
                            WS.CBOOL26,
                            WS.CBOOL27,
                            WS.CBOOL28,
                            C29.Alias AS C29ALIAS,
                            C29.Description AS C29DESC,
                            C30.Alias AS C30ALIAS,
                            C30.Description AS C30DESC,
                            SB.Alias AS SUBCLASS,
                            SB.Description AS SUBCLASS_DESC,
                            OWN.Alias AS OWNER,
                            OWN.Description AS OWNER_DESC
                        FROM LOCATIONS LOC
	                        LEFT JOIN CUSTOM_DATA CM1 ON LOC.CLIENT_SID=CM1.SID 
	                        LEFT JOIN CUSTOM_DATA CM2 ON LOC.MATTER_SID=CM2.SID 
	                        LEFT JOIN WORKSPACE WS ON LOC.WORKSPACE_SID=WS.SID 
	                        LEFT JOIN CUSTOM_DATA1 C1 ON WS.CDATA1=C1.SID 
	                        LEFT JOIN CUSTOM_DATA2 C2 ON WS.CDATA2=C2.SID AND WS.CDATA1 = C2.ParentSID
	                        LEFT JOIN CUSTOM_DATA3 C3 ON WS.CDATA3=C3.SID 
	                        LEFT JOIN CUSTOM_DATA4 C4 ON WS.CDATA4=C4.SID 
	                        LEFT JOIN CUSTOM_DATA5 C5 ON WS.CDATA5=C5.SID 
	                        LEFT JOIN CUSTOM_DATA6 C6 ON WS.CDATA6=C6.SID 
	                        LEFT JOIN CUSTOM_DATA7 C7 ON WS.CDATA7=C7.SID 
	                        LEFT JOIN CUSTOM_DATA8 C8 ON WS.CDATA8=C8.SID 
	                        LEFT JOIN CUSTOM_DATA9 C9 ON WS.CDATA9=C9.SID 
	                        LEFT JOIN CUSTOM_DATA10 C10 ON WS.CDATA10=C10.SID 
	                        LEFT JOIN CUSTOM_DATA11 C11 ON WS.CDATA11=C11.SID 
	                        LEFT JOIN CUSTOM_DATA12 C12 ON WS.CDATA12=C12.SID 
	                        LEFT JOIN CUSTOM_DATA29 C29 ON WS.CDATA29=C29.SID 
	                        LEFT JOIN CUSTOM_DATA30 C30 ON WS.CDATA30=C30.SID AND WS.CDATA29 = C30.ParentSID
	                        LEFT JOIN SUBCLASS_DATA SB ON WS.SUBCLASS=SB.SID
                            LEFT JOIN OWNER_DATA OWN ON LOC.OWNER_SID = OWN.SID
                        ORDER BY FILEDTIME DESC LIMIT @limit;";

            /// <summary>
            /// Returns the location with one moniker, matched without regard to case, with the same
            /// metadata columns plus FiledTime and LocationId.
            /// </summary>
            private const string GET_LOCATION_QUERY = "SELECT " +
                            @"LOC.FolderPath,
	                LOC.FolderName, 
                    LOC.FiledTime, 
                    LOC.SID AS LocationId,
	                LOC.WSName, 
	                LOC.Client, 
	                LOC.Matter, 
	                LOC.DBName, 
	                LOC.Moniker, 
	                LOC.ACCESSED as Frequency, 
	                LOC.WorkspaceID, 
	                LOC.DefaultSecurity,
	                CM1.CustomDescription AS ClientDescription, 
	                CM2.CustomDescription AS MatterDescription,
	                C1.Alias AS C1ALIAS,
                    C1.Description AS C1DESC,
                    C2.Alias AS C2ALIAS,
                    C2.Description AS C2DESC,
                    C3.Alias AS C3ALIAS,
                    C3.Description AS C3DESC,
                    C4.Alias AS C4ALIAS,
                    C4.Description AS C4DESC,
                    C5.Alias AS C5ALIAS,
                    C5.Description AS C5DESC,
                    C6.Alias AS C6ALIAS,
                    C6.Description AS C6DESC,
                    C7.Alias AS C7ALIAS,
                    C7.Description AS C7DESC,
                    C8.Alias AS C8ALIAS,
                    C8.Description AS C8DESC,
                    C9.Alias AS C9ALIAS,
                    C9.Description AS C9DESC,
                    C10.Alias AS C10ALIAS,
                    C10.Description AS C10DESC,
                    C11.Alias AS C11ALIAS,
                    C11.Description AS C11DESC,
                    C12.Alias AS C12ALIAS,
                    C12.Description AS C12DESC,
                    WS.CDATA13,
                    WS.CDATA14,
                    WS.CDATA15,
                    WS.CDATA16,
                    WS.CLONG17,
                    WS.CLONG18,
                    WS.CLONG19,
                    WS.CLONG20,
                    WS.CDATE21,
                    WS.CDATE22,
                    WS.CDATE23,
                    WS.CDATE24,
                    WS.CBOOL25,
                    WS.CBOOL26,
                    WS.CBOOL27,
                    WS.CBOOL28,
                    C29.Alias AS C29ALIAS,
                    C29.Description AS C29DESC,
                    C30.Alias AS C30ALIAS,
                    C30.Description AS C30DESC,
                    SB.Alias AS SUBCLASS,
                    SB.Description AS SUBCLASS_DESC,
                    OWN.Alias AS OWNER,
                    OWN.Description AS OWNER_DESC
                FROM LOCATIONS LOC
	                LEFT JOIN CUSTOM_DATA CM1 ON LOC.CLIENT_SID=CM1.SID 
	                LEFT JOIN CUSTOM_DATA CM2 ON LOC.MATTER_SID=CM2.SID 
	                LEFT JOIN WORKSPACE WS ON LOC.WORKSPACE_SID=WS.SID 
	                LEFT JOIN CUSTOM_DATA1 C1 ON WS.CDATA1=C1.SID 
	                LEFT JOIN CUSTOM_DATA2 C2 ON WS.CDATA2=C2.SID AND WS.CDATA1 = C2.ParentSID
	                LEFT JOIN CUSTOM_DATA3 C3 ON WS.CDATA3=C3.SID 
	                LEFT JOIN CUSTOM_DATA4 C4 ON WS.CDATA4=C4.SID 
	                LEFT JOIN CUSTOM_DATA5 C5 ON WS.CDATA5=C5.SID 
	                LEFT JOIN CUSTOM_DATA6 C6 ON WS.CDATA6=C6.SID 
	                LEFT JOIN CUSTOM_DATA7 C7 ON WS.CDATA7=C7.SID 
	                LEFT JOIN CUSTOM_DATA8 C8 ON WS.CDATA8=C8.SID 
	                LEFT JOIN CUSTOM_DATA9 C9 ON WS.CDATA9=C9.SID 
	                LEFT JOIN CUSTOM_DATA10 C10 ON WS.CDATA10=C10.SID 
	                LEFT JOIN CUSTOM_DATA11 C11 ON WS.CDATA11=C11.SID 
	                LEFT JOIN CUSTOM_DATA12 C12 ON WS.CDATA12=C12.SID 
	                LEFT JOIN CUSTOM_DATA29 C29 ON WS.CDATA29=C29.SID 
	                LEFT JOIN CUSTOM_DATA30 C30 ON WS.CDATA30=C30.SID AND WS.CDATA29 = C30.ParentSID
	                LEFT JOIN SUBCLASS_DATA SB ON WS.SUBCLASS=SB.SID
                    LEFT JOIN OWNER_DATA OWN ON LOC.OWNER_SID = OWN.SID
                WHERE(LOC.Moniker=@moniker COLLATE NOCASE)";
            #endregion

            /// <summary>
            /// Stores a location after the rows it depends on: first the WORKSPACE row (which also
            /// writes the custom profile tables), then the owner's custom row. The LOCATIONS row is
            /// inserted only when both SIDs parse as integers. The method then returns the SID
            /// found by database and folder ID, so an existing row's SID comes back even when
            /// nothing was inserted, and null when no row exists.
            /// </summary>
            public static string InsertRow(IConnection connection, InputParserLocations loc)
            {
                if (connection != null)
                {
                    // The workspace goes first because its SID is a column of the location row.
                    // Storing it also runs CustomData.StoreProfile for the profile's custom
                    // values.
                    var wSID = Table.Workspace.InsertOrUpdate(connection, loc);
                    // The owner is written straight to its own custom table, with the alias and
                    // description from loc; it is not part of the profile map.
                    var oSID = Table.CustomData.InsertOrUpdate(connection, WSProfileAttributeID.WPROF_OWNER, loc.Database, loc.Owner, loc.OwnerDescription);
                    // Workspace.InsertOrUpdate reports failure as the text "null", and
                    // CustomData.InsertOrUpdate reports it as null. TryParse fails for both, so a
                    // location without a workspace ID, or without an owner alias, is never
                    // written.
                    if (int.TryParse(wSID, out int Workspace_SID) && int.TryParse(oSID, out int Owner_SID))
                    {
                        ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                            Add("folderName", loc.FolderName).
                            Add("workspaceName", loc.WorkspaceName).
                            Add("database", loc.Database).
                            Add("moniker", loc.Moniker).
                            Add("frequency", DbType.Int32, 0).
                            Add("luggageTag", loc.LuggageTag).
                            Add("folderID", DbType.Int32, loc.FolderIDAsInt).
                            Add("filedTime", loc.FiledTime).
                            Add("workspaceID", loc.WorkspaceID).
                            Add("workspace_SID", DbType.Int32, Workspace_SID).
                            Add("ownerSID", DbType.Int32, Owner_SID).
                            Add("defaultSecurity", loc.DefaultSecurity).
                            Add("folderPath", loc.FolderPath);

                        var sqlQuery = $"INSERT OR IGNORE INTO LOCATIONS" +
                            $"(FolderName, FolderPath, WSName, DBName, Moniker, Accessed, Luggage, FolderId, FiledTime, WorkspaceID, WORKSPACE_SID, OWNER_SID, DefaultSecurity) VALUES " +
                            $"(@folderName, @folderPath, @workspaceName, @database, @moniker, @frequency, @luggageTag, @folderID, @filedTime, @workspaceID, @workspace_SID, @ownerSID, @defaultSecurity);";

                        // The count is not checked; whether a row exists is decided by the lookup
                        // below.
                        connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                    }
                }
                // Runs even for a null connection. TryGetLocation then finds nothing, and null is
                // returned.
                return GetSID(connection, loc.Database, loc.FolderIDAsInt);
            }

            /// <summary>
            /// Returns, as text, the SID of the location with this database name (case-insensitive)
            /// and this folder ID, or null if there is none.
            /// </summary>
            public static string GetSID(IConnection connection, string inputDB, int inputFolderId)
            {
                string sLocSID = null;
                if (TryGetLocation(connection, inputDB, inputFolderId, out Hashtable outProps))
                {
                    // A Hashtable returns null for a missing key, so ToString would throw here;
                    // the empty catch swallows that, and null is returned.
                    try { sLocSID = outProps["SID"].ToString(); }
                    catch { }// ignore exceptions
                }
                return sLocSID;
            }

            /// <summary>
            /// True when at least one entry is non-empty. Example: { "", null } gives false, which
            /// stops GetFolderPathsByMoniker before it builds a query.
            /// </summary>
            private static bool ContainsValues(string[] sMonikers)
            {
                foreach (var sMoniker in sMonikers)
                {
                    if (!string.IsNullOrEmpty(sMoniker)) { return true; }
                }
                return false;
            }

            /// <summary>
            /// Returns the moniker and folder path of each known moniker. The result goes to
            /// HashtableSort.Sort together with the caller's array, keyed on Moniker. Returns null
            /// when the array has no non-empty entry, when nothing matches, or when an exception is
            /// logged.
            /// </summary>
            public static Hashtable[] GetFolderPathsByMoniker(IConnection connection, string[] sMonikers)
            {
                Hashtable[] hashtables = null;
                if (connection != null && sMonikers != null && sMonikers.Length != 0 && ContainsValues(sMonikers))
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance();
                    // Every entry becomes a tag parameter on this builder, including any empty
                    // ones left in the array.
                    var sqlDynamicTags = sqlParameters.AddDynamicTags(new List<string>(sMonikers));
                    // COLLATE NOCASE on the column makes the IN comparison ignore letter case.
                    var sqlQuery = string.Format(@"SELECT Moniker, FolderPath FROM LOCATIONS WHERE Moniker COLLATE NOCASE in ({0});", sqlDynamicTags);
                    try
                    {
                        // The column array has two names, which passes the converter's requirement
                        // of more than one.
                        hashtables = ConvertDataSetToHashtables(connection.GetDataSet(sqlQuery, sqlParameters), new string[] { "Moniker", "FolderPath" });
                        hashtables = HashtableSort.Sort(hashtables, "Moniker", sMonikers);
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                    }
                }
                return hashtables;
            }

            /// <summary>
            /// Returns the folder path of the location with this moniker, matched without regard to
            /// case. Null for an empty moniker, a null connection or a logged exception.
            /// </summary>
            public static string GetFolderPath(IConnection connection, string sMoniker)
            {
                string sFolderPath = null;
                if (connection != null && !string.IsNullOrEmpty(sMoniker))
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().Add("moniker", sMoniker);
                    var sqlQuery = $"SELECT FolderPath FROM LOCATIONS WHERE Moniker = @moniker COLLATE NOCASE;";
                    try
                    {
                        sFolderPath = connection.GetValue(sqlQuery, sqlParameters, "FolderPath");
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                    }
                }
                return sFolderPath;
            }

            /// <summary>
            /// Reads the SID, FolderName and WSName of the location for a database name and folder
            /// ID into outProps. The result is whether outProps is non-null after RunSelectCommand.
            /// Exceptions are logged and leave outProps null, so the method returns false.
            /// </summary>
            public static bool TryGetLocation(IConnection connection, string inputDB, int inputFolderId, out Hashtable outProps)
            {
                outProps = null;
                if (connection != null)
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().Add("database", inputDB).Add("folderID", DbType.Int32, inputFolderId);
                    var sqlQuery = $"SELECT SID, FolderName, WSName FROM LOCATIONS WHERE DBName = @database COLLATE NOCASE AND FolderId = @folderID;";
                    string[] cols = new[] { "SID", "FolderName", "WSName" };
                    try { connection.RunSelectCommand(sqlQuery, sqlParameters, cols, out outProps); }
                    catch (Exception ex) { WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message); }
                }
                return outProps != null;
            }

            /// <summary>
            /// Refreshes an existing location. It rewrites the workspace and owner rows first, then
            /// updates the LOCATIONS row, adds one to Accessed, and replaces Luggage only when a
            /// tag is given. Returns true when at least one row changed, and false when the ID or
            /// loc is missing or either SID fails to parse.
            /// </summary>
            public static bool Update(IConnection connection, string sID, InputParserLocations loc)
            {
                bool bLocationUpdated = false;
                // There is no connection check here. With a null connection,
                // Workspace.InsertOrUpdate returns "null", TryParse fails, and no update is
                // attempted.
                if (!string.IsNullOrEmpty(sID) && (loc != null))
                {
                    var wSID = Table.Workspace.InsertOrUpdate(connection, loc);
                    var oSID = Table.CustomData.InsertOrUpdate(connection, WSProfileAttributeID.WPROF_OWNER, loc.Database, loc.Owner, loc.OwnerDescription);
                    if (int.TryParse(wSID, out int Workspace_SID) && int.TryParse(oSID, out int Owner_SID))
                    {
                        ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                            .Add("filedTime", loc.FiledTime)
                            .Add("folderName", loc.FolderName)
                            .Add("workspaceName", loc.WorkspaceName)
                            .Add("folderPath", loc.FolderPath)
                            .Add("workspaceID", loc.WorkspaceID)
                            .Add("workspace_SID", DbType.Int32, Workspace_SID)
                            .Add("ownerSID", DbType.Int32, Owner_SID)
                            .Add("defSecurity", DbType.String, (object)loc.DefaultSecurity ?? DBNull.Value)
                            .Add("SID", sID);

                        var sLuggageTag = loc.LuggageTag;
                        // An empty tag keeps the stored one, because the "Luggage =" clause and
                        // its parameter are added together only for a non-empty tag.
                        if (sLuggageTag.Length > 0)
                        {
                            sqlParameters.Add("luggageTag", sLuggageTag);
                        }
                        var sqlLuggageTag = (sLuggageTag.Length > 0 ? $"Luggage = @luggageTag, " : "");
                        var sqlQuery = $"UPDATE LOCATIONS SET Accessed = Accessed+1, {sqlLuggageTag} FILEDTIME = @filedTime, FolderName = @folderName, " +
                            $"WSName = @workspaceName, FolderPath = @folderPath, WorkspaceID = @workspaceID, WORKSPACE_SID = @workspace_SID, OWNER_SID = @ownerSID, DefaultSecurity = @defSecurity " +
                            $"WHERE SID = @SID;";
                        // Any positive count means success, since a location SID names a single
                        // row.
                        bLocationUpdated = (connection.ExecuteNonQuery(sqlQuery, sqlParameters) > 0);
                    }
                }
                return bLocationUpdated;
            }

            /// <summary>
            /// Updates the location for this database and folder ID when it exists, and returns
            /// whether it was found; the result does not say whether Update succeeded. sLocationID
            /// holds the SID text of the found row, or is empty if that row had no SID value, and
            /// stays null when there is no row.
            /// </summary>
            public static bool UpdateIfExists(IConnection connection, InputParserLocations loc, out string sLocationID)
            {
                sLocationID = null;
                var rowExists = TryGetLocation(connection, loc.Database, loc.FolderIDAsInt, out Hashtable outProps);
                if (rowExists && outProps != null)
                {
                    // A missing or null SID value becomes an empty string, which skips the update.
                    sLocationID = (outProps.SafeGetValue("SID") ?? string.Empty).ToString();
                    if (!string.IsNullOrEmpty(sLocationID))
                    {
                        // Update's result is discarded.
                        Update(connection, sLocationID, loc);
                    }
                }
                return rowExists;
            }

            /// <summary>
            /// Returns the newest locations, up to iMaxRows, as hashtables with Frequency added. It
            /// never returns null; an iMaxRows of 0 or less returns an empty array without a query.
            /// </summary>
            public static Hashtable[] SelectRecent(IConnection connection, int iMaxRows)
            {
                Hashtable[] hashtables = null;
                if (connection != null && iMaxRows > 0)
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().Add("@limit", DbType.Int32, iMaxRows);
                    var rows = connection.GetDataSet(RECENT_LOCATIONS_QUERY, sqlParameters);
                    if (rows.Tables[0].Rows.Count > 0)
                    {
                        var list = new LocationResultSet(rows.Tables[0].Rows);
                        // Adds Frequency, the query's alias for ACCESSED, to the fields the result
                        // set exports.
                        list.FieldList.Add("Frequency", "Frequency");
                        hashtables = list.ToHashTableArray();
                    }
                }
                return (hashtables ?? new Hashtable[0]);
            }

            /// <summary>
            /// Converts DataSet.Rows to Hashtables
            /// </summary>
            /// <param name="dsObj"></param>
            /// <param name="sPropertiesToReturn"></param>
            /// <returns></returns>
            private static Hashtable[] ConvertDataSetToHashtables(DataSet dsObj, string[] sPropertiesToReturn)
            {
                // Copies the named columns of each row into a new hashtable. Returns null rather
                // than an empty array when there are no rows, when fewer than two column names are
                // given, or when an exception is logged.
                var listHashtables = new List<Hashtable>();
                try
                {
                    if (dsObj != null && dsObj.Tables[0].Rows.Count > 0 && sPropertiesToReturn != null && sPropertiesToReturn.Length > 1)
                    {
                        foreach (DataRow oRow in dsObj?.Tables[0].Rows)
                        {
                            Hashtable ht = new Hashtable();
                            foreach (var s in sPropertiesToReturn)
                            {
                                // The values are stored as the row's objects, not converted to
                                // text.
                                ht[s] = oRow[s];
                            }
                            listHashtables.Add(ht);
                        }
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                }
                return ((listHashtables.Count > 0) ? listHashtables.ToArray() : null);
            }

            /// <summary>
            /// Wraps the rows in LocationResultSet and adds FiledTime and LocationId to its
            /// exported fields, plus Actor read from Address for sender queries, before converting
            /// them. Returns null when there are no rows.
            /// </summary>
            private static Hashtable[] ConvertDataSetToHashtables(DataSet dsObj, SuggestionsQueryType queryType)
            {
                Hashtable[] hashtables = null;
                if (dsObj != null && dsObj.Tables[0].Rows.Count > 0)
                {
                    var list = new LocationResultSet(dsObj.Tables[0].Rows);
                    list.FieldList.Add("FiledTime", "FiledTime");
                    list.FieldList.Add("LocationId", "LocationId");
                    // Only ACTORS_QUERY selects Address, so only sender queries export Actor.
                    if (queryType == SuggestionsQueryType.Sender)
                    {
                        list.FieldList.Add("Actor", "Address");
                    }
                    hashtables = list.ToHashTableArray();
                }
                return hashtables;
            }

            /// <summary>
            /// Returns only the first matching location, or null. If several rows share the
            /// moniker, the others are ignored.
            /// </summary>
            public static Hashtable GetLocationByMoniker(IConnection connection, string sMoniker)
            {
                Hashtable[] hashtables = null;
                if (connection != null && !string.IsNullOrEmpty(sMoniker))
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().Add("@moniker", sMoniker);
                    // SuggestionsQueryType.None adds only the two fields common to every query.
                    hashtables = ConvertDataSetToHashtables(connection.GetDataSet(GET_LOCATION_QUERY, sqlParameters), SuggestionsQueryType.None);
                }
                return ((hashtables == null || hashtables.Length == 0) ? null : hashtables[0]);
            }

            /// <summary>
            /// Finds the locations whose luggage tag ends with the given tag, ignoring case. The
            /// two query texts are the same except that the one for a message not sent by the
            /// current user sorts newest filing first. Never returns null.
            /// </summary>
            public static Hashtable[] SelectByLuggageTag(IConnection connection, InputParserSuggestions inputParser)
            {
                Hashtable[] hashtables = null;
                if (connection != null && inputParser != null && !string.IsNullOrEmpty(inputParser.LuggageTag))
                {
                    var sqlQueryText = (inputParser.IsSentByCurrentUser ?

                        $"SELECT " +
                                @"LOC.Luggage AS Clue_Value,
	                            LOC.SID AS LocationId,
                                1 AS Count,
                                'LuggageTag' AS Clue_Type,
                                LOC.FiledTime, 
                                LOC.FolderPath,
                                LOC.FolderName, 
                                LOC.WSName, 
                                LOC.Client, 
                                LOC.DBName, 
                                LOC.Matter, 
                                LOC.Moniker, 
                                LOC.WorkspaceID, 
                                LOC.DefaultSecurity,
                                CM1.CustomDescription AS ClientDescription, 
                                CM2.CustomDescription AS MatterDescription,
	                            C1.Alias AS C1ALIAS,
                                C1.Description AS C1DESC,
                                C2.Alias AS C2ALIAS,
                                C2.Description AS C2DESC,
                                C3.Alias AS C3ALIAS,
                                C3.Description AS C3DESC,
                                C4.Alias AS C4ALIAS,
                                C4.Description AS C4DESC,
                                C5.Alias AS C5ALIAS,
                                C5.Description AS C5DESC,
                                C6.Alias AS C6ALIAS,
                                C6.Description AS C6DESC,
                                C7.Alias AS C7ALIAS,
                                C7.Description AS C7DESC,
                                C8.Alias AS C8ALIAS,
                                C8.Description AS C8DESC,
                                C9.Alias AS C9ALIAS,
                                C9.Description AS C9DESC,
                                C10.Alias AS C10ALIAS,
                                C10.Description AS C10DESC,
                                C11.Alias AS C11ALIAS,
                                C11.Description AS C11DESC,
                                C12.Alias AS C12ALIAS,
                                C12.Description AS C12DESC,
                                WS.CDATA13,
                                WS.CDATA14,
                                WS.CDATA15,
                                WS.CDATA16,
                                WS.CLONG17,
                                WS.CLONG18,
                                WS.CLONG19,
                                WS.CLONG20,
                                WS.CDATE21,
                                WS.CDATE22,
                                WS.CDATE23,
                                WS.CDATE24,
                                WS.CBOOL25,
                                WS.CBOOL26,
                                WS.CBOOL27,
                                WS.CBOOL28,
                                C29.Alias AS C29ALIAS,
                                C29.Description AS C29DESC,
                                C30.Alias AS C30ALIAS,
                                C30.Description AS C30DESC,
                                SB.Alias AS SUBCLASS,
                                SB.Description AS SUBCLASS_DESC,
                                OWN.Alias AS OWNER,
                                OWN.Description AS OWNER_DESC
                            FROM LOCATIONS LOC
                                LEFT JOIN CUSTOM_DATA CM1 ON LOC.CLIENT_SID = CM1.SID
                                LEFT JOIN CUSTOM_DATA CM2 ON LOC.MATTER_SID = CM2.SID
                                LEFT JOIN WORKSPACE WS ON LOC.WORKSPACE_SID = WS.SID
                                LEFT JOIN CUSTOM_DATA1 C1 ON WS.CDATA1 = C1.SID
                                LEFT JOIN CUSTOM_DATA2 C2 ON WS.CDATA2 = C2.SID AND WS.CDATA1 = C2.ParentSID
                                LEFT JOIN CUSTOM_DATA3 C3 ON WS.CDATA3 = C3.SID
                                LEFT JOIN CUSTOM_DATA4 C4 ON WS.CDATA4 = C4.SID
                                LEFT JOIN CUSTOM_DATA5 C5 ON WS.CDATA5 = C5.SID
                                LEFT JOIN CUSTOM_DATA6 C6 ON WS.CDATA6 = C6.SID
                                LEFT JOIN CUSTOM_DATA7 C7 ON WS.CDATA7 = C7.SID
                                LEFT JOIN CUSTOM_DATA8 C8 ON WS.CDATA8 = C8.SID
                                LEFT JOIN CUSTOM_DATA9 C9 ON WS.CDATA9 = C9.SID
                                LEFT JOIN CUSTOM_DATA10 C10 ON WS.CDATA10 = C10.SID
                                LEFT JOIN CUSTOM_DATA11 C11 ON WS.CDATA11 = C11.SID
                                LEFT JOIN CUSTOM_DATA12 C12 ON WS.CDATA12 = C12.SID
                                LEFT JOIN CUSTOM_DATA29 C29 ON WS.CDATA29 = C29.SID
                                LEFT JOIN CUSTOM_DATA30 C30 ON WS.CDATA30 = C30.SID AND WS.CDATA29 = C30.ParentSID
                                LEFT JOIN SUBCLASS_DATA SB ON WS.SUBCLASS = SB.SID
                                LEFT JOIN OWNER_DATA OWN ON LOC.OWNER_SID = OWN.SID
                            WHERE(LOC.Luggage LIKE '%' || @luggageTag COLLATE NOCASE);"
                             :

                            "SELECT " +
                                @"LOC.Luggage AS Clue_Value,
	                            LOC.SID AS LocationId,
                                1 AS Count,
                                'LuggageTag' AS Clue_Type,
                                LOC.FiledTime, 
                                LOC.FolderPath,
                                LOC.FolderName, 
                                LOC.WSName, 
                                LOC.Client, 
                                LOC.DBName, 
                                LOC.Matter, 
                                LOC.Moniker, 
                                LOC.WorkspaceID, 
                                LOC.DefaultSecurity,
                                CM1.CustomDescription AS ClientDescription, 
                                CM2.CustomDescription AS MatterDescription,
	                            C1.Alias AS C1ALIAS,
                                C1.Description AS C1DESC,
                                C2.Alias AS C2ALIAS,
                                C2.Description AS C2DESC,
                                C3.Alias AS C3ALIAS,
                                C3.Description AS C3DESC,
                                C4.Alias AS C4ALIAS,
                                C4.Description AS C4DESC,
                                C5.Alias AS C5ALIAS,
                                C5.Description AS C5DESC,
                                C6.Alias AS C6ALIAS,
                                C6.Description AS C6DESC,
                                C7.Alias AS C7ALIAS,
                                C7.Description AS C7DESC,
                                C8.Alias AS C8ALIAS,
                                C8.Description AS C8DESC,
                                C9.Alias AS C9ALIAS,
                                C9.Description AS C9DESC,
                                C10.Alias AS C10ALIAS,
                                C10.Description AS C10DESC,
                                C11.Alias AS C11ALIAS,
                                C11.Description AS C11DESC,
                                C12.Alias AS C12ALIAS,
                                C12.Description AS C12DESC,
                                WS.CDATA13,
                                WS.CDATA14,
                                WS.CDATA15,
                                WS.CDATA16,
                                WS.CLONG17,
                                WS.CLONG18,
                                WS.CLONG19,
                                WS.CLONG20,
                                WS.CDATE21,
                                WS.CDATE22,
                                WS.CDATE23,
                                WS.CDATE24,
                                WS.CBOOL25,
                                WS.CBOOL26,
                                WS.CBOOL27,
                                WS.CBOOL28,
                                C29.Alias AS C29ALIAS,
                                C29.Description AS C29DESC,
                                C30.Alias AS C30ALIAS,
                                C30.Description AS C30DESC,
                                SB.Alias AS SUBCLASS,
                                SB.Description AS SUBCLASS_DESC,
                                OWN.Alias AS OWNER,
                                OWN.Description AS OWNER_DESC
                            FROM LOCATIONS LOC
                                LEFT JOIN CUSTOM_DATA CM1 ON LOC.CLIENT_SID = CM1.SID
                                LEFT JOIN CUSTOM_DATA CM2 ON LOC.MATTER_SID = CM2.SID
                                LEFT JOIN WORKSPACE WS ON LOC.WORKSPACE_SID = WS.SID
                                LEFT JOIN CUSTOM_DATA1 C1 ON WS.CDATA1 = C1.SID
                                LEFT JOIN CUSTOM_DATA2 C2 ON WS.CDATA2 = C2.SID AND WS.CDATA1 = C2.ParentSID
                                LEFT JOIN CUSTOM_DATA3 C3 ON WS.CDATA3 = C3.SID
                                LEFT JOIN CUSTOM_DATA4 C4 ON WS.CDATA4 = C4.SID
                                LEFT JOIN CUSTOM_DATA5 C5 ON WS.CDATA5 = C5.SID
                                LEFT JOIN CUSTOM_DATA6 C6 ON WS.CDATA6 = C6.SID
                                LEFT JOIN CUSTOM_DATA7 C7 ON WS.CDATA7 = C7.SID
                                LEFT JOIN CUSTOM_DATA8 C8 ON WS.CDATA8 = C8.SID
                                LEFT JOIN CUSTOM_DATA9 C9 ON WS.CDATA9 = C9.SID
                                LEFT JOIN CUSTOM_DATA10 C10 ON WS.CDATA10 = C10.SID
                                LEFT JOIN CUSTOM_DATA11 C11 ON WS.CDATA11 = C11.SID
                                LEFT JOIN CUSTOM_DATA12 C12 ON WS.CDATA12 = C12.SID
                                LEFT JOIN CUSTOM_DATA29 C29 ON WS.CDATA29 = C29.SID
                                LEFT JOIN CUSTOM_DATA30 C30 ON WS.CDATA30 = C30.SID AND WS.CDATA29 = C30.ParentSID
                                LEFT JOIN SUBCLASS_DATA SB ON WS.SUBCLASS = SB.SID
                                LEFT JOIN OWNER_DATA OWN ON LOC.OWNER_SID = OWN.SID
                            WHERE(LOC.Luggage LIKE '%' || @luggageTag COLLATE NOCASE) ORDER BY LOC.FiledTime DESC;");

                    var sLuggageTag = inputParser.LuggageTag;
                    // Finds the last dot in the tag, or -1 when there is none.
                    var nLastIndexOfTag = sLuggageTag.LastIndexOfAny(new char[] { '.' });
                    if (nLastIndexOfTag > 1)
                    {
                        // Keeps the part from the last dot onward when that dot lies beyond index
                        // 1. Example: "ab.cd.ef" becomes ".ef", while "a.b" (dot at index 1) and
                        // "abc" are kept whole.
                        sLuggageTag = sLuggageTag.Substring(nLastIndexOfTag);
                    }
                    var sqlQuery = sqlQueryText;
                    // The tag is bound, and the '%' before it stays in the SQL text, so the query
                    // matches any stored tag that ends with it. Example: ".ef" matches "xy.ef".
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().Add("@luggageTag", sLuggageTag);

                    hashtables = ConvertDataSetToHashtables(connection.GetDataSet(sqlQuery, sqlParameters), SuggestionsQueryType.Luggage_Tag);
                }
                return (hashtables ?? new Hashtable[0]);
            }

            /// <summary>
            /// Finds the locations linked to any address in inputParser.Actors, which may be
            /// separated by '|', ';' or spaces, with empty parts dropped. Example: "x;y z" gives
            /// three tags. Results are sorted newest first only when the message was not sent by
            /// the current user, and each row also carries the matching address as Actor. Never
            /// returns null.
            /// </summary>
            public static Hashtable[] SelectByActors(IConnection connection, InputParserSuggestions inputParser)
            {
                Hashtable[] hashtables = null;
                if (connection != null && inputParser != null && !string.IsNullOrEmpty(inputParser.Actors))
                {
                    var actors = inputParser.Actors.Split(new char[] { '|', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    var listOfActors = new List<string>(actors);
                    if (listOfActors.Count > 0)
                    {
                        ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance();
                        var sqlDynamicTags = sqlParameters.AddDynamicTags(listOfActors);

                        // string.Format puts the tag list in place of {0}.
                        var sqlQuery = string.Format(ACTORS_QUERY, sqlDynamicTags);

                        if (!inputParser.IsSentByCurrentUser)
                        {
                            sqlQuery += SORT_BY_FILEDTIME;
                        }
                        hashtables = ConvertDataSetToHashtables(connection.GetDataSet(sqlQuery, sqlParameters), SuggestionsQueryType.Sender);
                    }
                }
                return (hashtables ?? new Hashtable[0]);
            }

            /// <summary>
            /// Returns the locations linked to the conversation thread, newest filing first; never
            /// returns null.
            /// </summary>
            public static Hashtable[] SelectByConversationThread(IConnection connection, InputParserSuggestions inputParser)
            {
                Hashtable[] hashtables = null;
                if (connection != null && inputParser != null && !string.IsNullOrEmpty(inputParser.ConversationThread))
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().Add("@convThread", inputParser.ConversationThread);
                    hashtables = ConvertDataSetToHashtables(connection.GetDataSet(CONVERSATION_THREAD_QUERY, sqlParameters), SuggestionsQueryType.Conversation_Thread);
                }
                return (hashtables ?? (new Hashtable[0]));
            }

            /// <summary>
            /// Deletes every location whose moniker matches without regard to case, and returns -1
            /// when nothing ran. Rows in ACTORS_LOCATIONS and CONVERSATIONS_LOCATIONS are not
            /// touched here.
            /// </summary>
            public static int Delete(IConnection connection, string sFolderMoniker)
            {
                int nRowsAffected = -1;
                if (connection != null && !string.IsNullOrEmpty(sFolderMoniker))
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().Add("@moniker", sFolderMoniker);
                    var sqlQuery = $"DELETE FROM LOCATIONS WHERE SID IN " +
                        $"(SELECT SID FROM LOCATIONS WHERE Moniker = @moniker COLLATE NOCASE);";
                    nRowsAffected = connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                }
                return nRowsAffected;
            }

            /// <summary>
            /// Removes every location; a null connection returns 0 without a query.
            /// </summary>
            public static int DeleteAll(IConnection connection)
            {
                if (connection == null) { return 0; }
                var sqlQuery = $"DELETE FROM LOCATIONS;";
                return connection.ExecuteNonQuery(sqlQuery);
            }

            /// <summary>
            /// Returns the client and matter of the location with this moniker (case-insensitive)
            /// and this exact folder path. Both stay empty unless exactly one row matches, and
            /// exceptions are logged.
            /// </summary>
            public static Tuple<string, string> GetClientMatter(IConnection connection, string sMoniker, string sFolderPath)
            {
                string sClient = string.Empty;
                string sMatter = string.Empty;
                if (connection != null)
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                        Add("@Moniker", sMoniker).Add("@FolderPath", sFolderPath);
                    var sqlQuery = $"SELECT FolderPath, FolderName, WSName, Client, Matter, DBName, Moniker, ACCESSED " +
                        $"FROM LOCATIONS WHERE(Moniker = @Moniker COLLATE NOCASE AND FolderPath = @FolderPath)";
                    try
                    {
                        var rows = connection.GetDataSet(sqlQuery, sqlParameters);
                        // With a null data set the ?. chain gives null, which is not equal to 1,
                        // so the values stay empty.
                        if (rows?.Tables[0].Rows.Count == 1)
                        {
                            sClient = rows?.Tables[0].Rows[0]["Client"].ToString();
                            sMatter = rows?.Tables[0].Rows[0]["Matter"].ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                    }
                }
                return new Tuple<string, string>(sClient, sMatter);
            }

            /// <summary>
            /// True when at least one location has this moniker, matched without regard to case. A
            /// null connection, an empty moniker or a logged exception gives false.
            /// </summary>
            public static bool IsLocationExist(IConnection connection, string sFolderMoniker)
            {
                bool bIsExist = false;
                if (connection != null && !string.IsNullOrEmpty(sFolderMoniker))
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().Add("@Moniker", sFolderMoniker);
                    var sqlQuery = $"SELECT SID FROM LOCATIONS WHERE Moniker = @Moniker COLLATE NOCASE;";
                    try
                    {
                        var rows = connection.GetDataSet(sqlQuery, sqlParameters);
                        // A null data set compares as not >= 1, so the result stays false.
                        if (rows?.Tables[0].Rows.Count >= 1)
                        {
                            bIsExist = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                    }
                }
                return bIsExist;
            }
        }
        #endregion

        #region MarkingRequests DAO...
        /// <summary>
        /// Manages FILING_REQUESTS (plural), keyed by REQUEST_ID. This is a separate table from the
        /// FILING_REQUEST rows handled by FilingRequest.
        /// </summary>
        public static class MarkingRequests
        {
            /// <summary>
            /// Finds a request by its store, folder and message entry IDs, compared exactly, and by
            /// its work server, database and folder ID, compared without regard to case. The result
            /// comes from GetValueAsInt; a null connection or parser gives -1.
            /// </summary>
            public static int GetSID(IConnection connection, InputParserMarkingRequests inputParser)
            {
                int nSID = -1;
                if (connection != null && inputParser != null)
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                        .Add("storeID", inputParser.StoreEntryId)
                        .Add("folderEntryID", inputParser.FolderEntryId)
                        .Add("emailEntryID", inputParser.MessageEntryId)
                        .Add("serverName", inputParser.WorkServerName)
                        .Add("database", inputParser.WorkDatabaseName)
                        .Add("folderID", inputParser.WorkFolderId);

                    var sqlQuery = $"SELECT REQUEST_ID FROM FILING_REQUESTS WHERE StoreEntryId = @storeID AND " +
                        $"FolderEntryId = @folderEntryID AND MessageEntryId = @emailEntryID AND " +
                        $"WorkServerName = @serverName COLLATE NOCASE AND " +
                        $"WorkDatabaseName = @database COLLATE NOCASE AND " +
                        $"WorkFolderId = @folderID COLLATE NOCASE;";
                    nSID = connection.GetValueAsInt(sqlQuery, sqlParameters, "REQUEST_ID");
                }
                return nSID;
            }

            /// <summary>
            /// Inserts one request from the parser's values once Validate accepts it. LastRetryTime
            /// is stamped with the current UTC time as text in the format yyyy-MM-dd HH:mm:ss.fff.
            /// Returns the affected count, or -1 when nothing ran.
            /// </summary>
            public static int Insert(IConnection connection, InputParserMarkingRequests inputParser, int nRetryCount)
            {
                int nRowsAffected = -1;
                // Validate on the parser decides which requests are accepted; a rejected one
                // returns -1 without a query.
                if (connection != null && inputParser != null && inputParser.Validate())
                {
                    var sqlQuery = $"INSERT OR IGNORE INTO FILING_REQUESTS (" +
                        $"StoreEntryId, FolderEntryId, MessageEntryId, " +
                        $"WorkServerName, WorkDatabaseName, WorkFolderId, DocumentId," +
                        $"FilingOptions, FilingDate, FilingLocation, FilingFolder, FilingStatus," +
                        $"FilingStatusCode, DeleteAfterFiling, RetryCount, LastRetryTime, RequestStatus) VALUES " +
                        $"(@storeEntryId, @folderEntryId, @messageEntryId, @serverName, @database, @folderId, @documentId," +
                        $"@filingOptions, @filingDate, @filingLocation, @filingFolder, @filingStatus," +
                        $"@filingStatusCode, @deleteAfterFiling, @retryCount, @lastRetryTime, @requestStatus);";

                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                        .Add("storeEntryId", inputParser.StoreEntryId)
                        .Add("folderEntryId", inputParser.FolderEntryId)
                        .Add("messageEntryId", inputParser.MessageEntryId)
                        .Add("serverName", inputParser.WorkServerName)
                        .Add("database", inputParser.WorkDatabaseName)
                        .Add("folderId", inputParser.WorkFolderId)
                        .Add("documentId", inputParser.DocumentId)
                        .Add("filingOptions", inputParser.FilingOptions)
                        .Add("filingDate", inputParser.FilingDate)
                        .Add("filingLocation", inputParser.FilingLocation)
                        .Add("filingFolder", inputParser.FilingFolder)
                        .Add("filingStatus", inputParser.FilingStatus)
                        .Add("filingStatusCode", DbType.Int32, inputParser.FilingStatusCode)
                        .Add("deleteAfterFiling", DbType.Int32, inputParser.DeleteAfterFiling)
                        .Add("retryCount", DbType.Int32, nRetryCount)
                        .Add("lastRetryTime", System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff"))
                        .Add("requestStatus", DbType.Int32, inputParser.RequestStatus);

                    nRowsAffected = connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                }
                return nRowsAffected;
            }

            /// <summary>
            /// True only for a positive SID, so both "not found" and a null connection read as
            /// false.
            /// </summary>
            public static bool RowExists(IConnection connection, InputParserMarkingRequests inputParser)
            {
                return (GetSID(connection, inputParser) > 0);
            }

            /// <summary>
            /// Adds one retry and records its UTC time as text, in the same format Insert uses.
            /// </summary>
            public static int IncrementRetryCount(IConnection connection, long nRequestID)
            {
                int nRowsAffected = -1;
                if (connection != null && nRequestID > 0)
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                        Add("requestID", DbType.Int32, nRequestID).
                        Add("lastRetryTime", System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                    var sqlQuery = $"UPDATE FILING_REQUESTS SET RetryCount = RetryCount + 1, LastRetryTime = @lastRetryTime WHERE REQUEST_ID = @requestID;";
                    nRowsAffected = connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                }
                return nRowsAffected;
            }

            /// <summary>
            /// Deletes the listed requests one statement at a time inside a single transaction, and
            /// returns the summed counts. A null list or connection returns 0, and an empty list
            /// commits an empty transaction.
            /// </summary>
            public static int Delete(IConnection connection, List<long> listRequestIds)
            {
                int nRowsAffected = 0;
                try
                {
                    if (connection != null && listRequestIds != null)
                    {
                        var sqlQuery = $"DELETE FROM FILING_REQUESTS WHERE REQUEST_ID = @tag0;";
                        var sqlParameters = ParametersBuilder.CreateInstance();

                        // Commit is reached only after every ID has been processed.
                        using (ITransaction transaction = connection.StartTransaction())
                        {
                            foreach (var nID in listRequestIds)
                            {
                                // One builder serves every ID: its @tag0 value is replaced before
                                // each run.
                                sqlParameters.SetParameterValue("@tag0", DbType.Int32, nID);
                                nRowsAffected += connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                            }
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The transaction was rolled back, so no row counts as changed.
                    nRowsAffected = 0;
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                }
                return nRowsAffected;
            }

            /// <summary>
            /// Turns each row of the first table into a hashtable. Text columns go through
            /// ToString, while REQUEST_ID, RetryCount, the status and flag columns and DocumentId
            /// keep their database objects. A row that throws is logged and skipped, and the other
            /// rows are kept.
            /// </summary>
            private static List<Hashtable> ReadDataSet(DataSet dsObj)
            {
                List<Hashtable> list = new List<Hashtable>();
                if (dsObj != null)
                {
                    var nRowCount = dsObj.Tables[0].Rows.Count;
                    for (int nRow = 0; nRow < nRowCount; ++nRow)
                    {
                        try
                        {
                            Hashtable ht = new Hashtable
                                {
                                    { "REQUEST_ID", dsObj.Tables[0].Rows[nRow]["REQUEST_ID"] },
                                    { "MessageEntryId", dsObj.Tables[0].Rows[nRow]["MessageEntryId"].ToString() },
                                    { "WorkFolderId", dsObj.Tables[0].Rows[nRow]["WorkFolderId"].ToString() },
                                    { "FilingOptions", dsObj.Tables[0].Rows[nRow]["FilingOptions"].ToString() },
                                    { "FilingDate", dsObj.Tables[0].Rows[nRow]["FilingDate"].ToString() },
                                    { "RetryCount", dsObj.Tables[0].Rows[nRow]["RetryCount"] },
                                    { "FilingLocation", dsObj.Tables[0].Rows[nRow]["FilingLocation"].ToString() },
                                    { "FilingFolder", dsObj.Tables[0].Rows[nRow]["FilingFolder"].ToString() },
                                    { "FilingStatusCode", dsObj.Tables[0].Rows[nRow]["FilingStatusCode"] },
                                    { "DeleteAfterFiling", dsObj.Tables[0].Rows[nRow]["DeleteAfterFiling"] },
                                    { "DocumentId", dsObj.Tables[0].Rows[nRow]["DocumentId"] },
                                    { "RequestStatus", dsObj.Tables[0].Rows[nRow]["RequestStatus"]}
                                };
                            list.Add(ht);
                        }
                        catch (Exception ex)
                        {
                            WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                        }
                    }
                }
                return list;
            }

            /// <summary>
            /// Returns the requests for one store and folder on one work server and database, with
            /// the server and database names compared without regard to case. Returns an empty list
            /// when an argument is empty, when nothing matches, or when an exception is logged.
            /// </summary>
            public static List<Hashtable> Select(IConnection connection, string sStoreEntryId, string sFolderEntryId, string sWorkServerName, string sWorkDatabaseName)
            {
                List<Hashtable> list = null;
                try
                {
                    if (connection != null && !string.IsNullOrEmpty(sStoreEntryId) && !string.IsNullOrEmpty(sFolderEntryId) &&
                        !string.IsNullOrEmpty(sWorkServerName) && !string.IsNullOrEmpty(sWorkDatabaseName))
                    {
                        ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().
                            Add("storeEntryID", sStoreEntryId).
                            Add("folderEntryID", sFolderEntryId).
                            Add("serverName", sWorkServerName).
                            Add("database", sWorkDatabaseName);
                        var sqlQuery = $"SELECT * FROM FILING_REQUESTS WHERE StoreEntryId = @storeEntryID AND FolderEntryId = @folderEntryID AND WorkServerName = @serverName COLLATE NOCASE AND WorkDatabaseName = @database COLLATE NOCASE;";
                        using (DataSet result = connection.GetDataSet(sqlQuery, sqlParameters))
                        {
                            if (result != null && result.Tables[0].Rows.Count > 0)
                            {
                                list = ReadDataSet(result);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                }
                return (list ?? new List<Hashtable>());
            }


            /// <summary>
            /// Sets RequestStatus to 1 on each listed request inside one transaction and returns
            /// the summed counts. A null or empty list returns 0 without starting a transaction.
            /// </summary>
            public static int MarkForDeletion(IConnection connection, List<long> listRequestIds)
            {
                int nRowsAffected = 0;
                try
                {
                    if (connection != null && listRequestIds != null && listRequestIds.Count > 0)
                    {
                        // The IN list holds the single @tag0, so each run updates at most the one
                        // request whose ID is in @tag0 at that moment.
                        var sqlQuery = $"UPDATE FILING_REQUESTS SET RequestStatus = 1 WHERE REQUEST_ID in (@tag0);";
                        var sqlParameters = ParametersBuilder.CreateInstance();
                        using (ITransaction transaction = connection.StartTransaction())
                        {
                            foreach (var nID in listRequestIds)
                            {
                                sqlParameters.SetParameterValue("@tag0", DbType.Int32, nID);
                                nRowsAffected += connection.ExecuteNonQuery(sqlQuery, sqlParameters);
                            }
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The transaction was rolled back, so no row counts as changed.
                    nRowsAffected = 0;
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                }
                return nRowsAffected;
            }
        }
        #endregion

        #region TrackerContexts DAO...
        /// <summary>
        /// Stores one tracker context per request and location, holding the identifiers and task
        /// links that TrackerJobs reads back through its joins.
        /// </summary>
        public static class TrackerContexts
        {

            /// <summary>
            /// Returns the SID of the context for this request and location, or -1 when either ID
            /// is not positive or the connection is null.
            /// </summary>
            public static int GetSID(IConnection connection, int requestId, int locationId)
            {
                int nSID = -1;
                if (connection != null && requestId > 0 && locationId > 0)
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                        .Add("@requestId", DbType.Int32, requestId)
                        .Add("@locationId", DbType.Int32, locationId);
                    nSID = connection.GetValueAsInt("SELECT DISTINCT SID FROM TRACKER_CONTEXTS WHERE RequestID = @requestId and LocationID = @locationId", sqlParameters, "SID");
                }
                return nSID;
            }

            /// <summary>
            /// Inserts a context from the values in trackerContext, read by name with
            /// InputParser.GetValueByName. Text identifiers are upper-cased, and Level, Options,
            /// ContextType and ParentType are parsed as integers. Returns the new SID, or -1 when
            /// an argument is invalid, the insert was skipped, or an exception was logged.
            /// </summary>
            public static int InsertRow(IConnection connection, int requestId, int locationId, int customerId, Hashtable trackerContext)
            {
                int nSID = -1;
                try
                {
                    if (connection != null && requestId > 0 && locationId > 0 && customerId > 0 && trackerContext != null)
                    {
                        int nLevel = 1;
                        int.TryParse(InputParser.GetValueByName(trackerContext, "Level"), out nLevel);
                        int nOptions = 0;
                        int.TryParse(InputParser.GetValueByName(trackerContext, "Options"), out nOptions);
                        int nContextType = 1;
                        int.TryParse(InputParser.GetValueByName(trackerContext, "ContextType"), out nContextType);
                        int nParentType = 1;
                        int.TryParse(InputParser.GetValueByName(trackerContext, "ParentType"), out nParentType);

                        String strSQLQuery = $"INSERT OR IGNORE INTO TRACKER_CONTEXTS" +
                            $"(RequestId, LocationId, CustomerId, LibraryId, MatterWorkId, TrackerId, ContextType, ParentType, " +
                            $"PreviousTaskId, NextTaskId, ParentTaskId, CreateAt, Level, Options) " +
                            $"VALUES (@requestId, @locationId, @customerId, @libraryId, @matterWorkId, @trackerId, @contextType, @parentType, " +
                            "@previousTaskId, @nextTaskId, @parentTaskId, @createAt, @level, @options);";
                        ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                            .Add("@requestId", DbType.Int32, requestId)
                            .Add("@locationId", DbType.Int32, locationId)
                            .Add("@customerId", DbType.Int32, customerId)
                            .Add("@libraryId", InputParser.GetValueByName(trackerContext, "LibraryId").ToUpperInvariant())
                            .Add("@matterWorkId", InputParser.GetValueByName(trackerContext, "MatterWorkId").ToUpperInvariant())
                            .Add("@trackerId", InputParser.GetValueByName(trackerContext, "TrackerId").ToUpperInvariant())
                            .Add("@contextType", DbType.Int32, nContextType)
                            .Add("@parentType", DbType.Int32, nParentType)
                            .Add("@previousTaskId", InputParser.GetValueByName(trackerContext, "PreviousTaskId").ToUpperInvariant())
                            .Add("@nextTaskId", InputParser.GetValueByName(trackerContext, "NextTaskId").ToUpperInvariant())
                            .Add("@parentTaskId", InputParser.GetValueByName(trackerContext, "ParentTaskId").ToUpperInvariant())
                            .Add("@createAt", InputParser.GetValueByName(trackerContext, "CreateAt").ToUpperInvariant())
                            .Add("@level", DbType.Int32, nLevel)
                            .Add("@options", DbType.Int32, nOptions);
                        // A count of 0 or less gives -1; otherwise the SID is read back by request
                        // and location.
                        nSID = connection.ExecuteNonQuery(strSQLQuery, sqlParameters) <= 0 ? -1 : GetSID(connection, requestId, locationId);
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                }
                return nSID;
            }

            /// <summary>
            /// Get-or-insert on the pair of request and location. An existing context is returned
            /// unchanged, even when trackerContext holds different values. A null trackerContext
            /// passes the checks here, and InsertRow then returns -1 for it.
            /// </summary>
            public static int GetOrInsertRow(IConnection connection, int requestId, int locationId, int customerId, Hashtable trackerContext)
            {
                int nSID = -1;
                if (connection != null && requestId > 0 && locationId > 0 && customerId > 0)
                {
                    nSID = GetSID(connection, requestId, locationId);
                    if (nSID == -1)
                    {
                        nSID = InsertRow(connection, requestId, locationId, customerId, trackerContext);
                    }
                }
                return nSID;
            }
        }
        #endregion


        #region TrackerCustomerIds DAO...
        /// <summary>
        /// Maps a server name to a customer ID in TRACKER_CUSTOMER_IDS, storing both in upper case.
        /// </summary>
        public static class TrackerCustomerIds
        {
            /// <summary>
            /// Trims trailing slashes, then returns the existing SID for the server or inserts a
            /// new row. Example: "srv//" and "SRV" resolve to the same row. An existing row keeps
            /// its customer ID even when a different one is passed in.
            /// </summary>
            public static int GetOrInsertRow(IConnection connection, string sServerName, string sCustomerId)
            {
                int nSID = -1;
                // The trim runs before the empty check, so a name made only of slashes becomes
                // empty and returns -1.
                sServerName = sServerName.TrimEnd(new char[] { '/' });
                if (connection != null && !string.IsNullOrEmpty(sServerName) && !string.IsNullOrEmpty(sCustomerId))
                {
                    nSID = GetSID(connection, sServerName);
                    if (nSID == -1)
                    {
                        nSID = InsertRow(connection, sServerName, sCustomerId);
                    }
                }
                return nSID;
            }

            private static int GetSID(IConnection connection, string sServerName)
            {
                int nSID = -1;
                if (connection != null && !string.IsNullOrEmpty(sServerName))
                {
                    // Upper-casing on write and on lookup, together with COLLATE NOCASE, makes the
                    // server name's letter case irrelevant.
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().Add("@serverName", sServerName.ToUpperInvariant());
                    nSID = connection.GetValueAsInt("SELECT SID FROM TRACKER_CUSTOMER_IDS WHERE ServerName = @serverName COLLATE NOCASE", sqlParameters, "SID");
                }
                return nSID;
            }

            private static int InsertRow(IConnection connection, string sServerName, string sCustomerID)
            {
                int nSID = -1;
                if (connection != null && !string.IsNullOrEmpty(sServerName) && !string.IsNullOrEmpty(sCustomerID))
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                    .Add("@serverName", sServerName.ToUpperInvariant()).Add("@customerId", sCustomerID.ToUpperInvariant());
                    // A count of 0 or less gives -1; otherwise the SID is read back by server
                    // name.
                    nSID = connection.ExecuteNonQuery($"INSERT OR IGNORE INTO TRACKER_CUSTOMER_IDS (ServerName, CustomerId) VALUES (@serverName, @customerId);", sqlParameters) <= 0 ? -1 : GetSID(connection, sServerName);
                }
                return nSID;
            }
        }
        #endregion

        #region TrackerJobs...
        /// <summary>
        /// Stores tracker jobs, one per filing task and tracker context. Each job gets a random
        /// Umid, a document ID once SetDocumentId runs, and the status and retry count that the
        /// selection queries filter on.
        /// </summary>
        public static class TrackerJobs
        {
            /// <summary>
            /// Creates a job with status 0 and retry count 0. Returns true only when a row was
            /// inserted, and false for an ID that is not positive, a null connection, a skipped
            /// insert or a logged exception.
            /// </summary>
            public static bool InsertRow(IConnection connection, int filingTaskSID, int trackerContextSID)
            {
                bool bRowInserted = false;
                try
                {
                    if (connection != null && filingTaskSID > 0 && trackerContextSID > 0)
                    {

                        // The Umid is a new GUID in "N" format, which is 32 hex digits without
                        // hyphens, upper-cased.
                        ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                            .Add("@filingTaskSID", DbType.Int32, filingTaskSID)
                            .Add("@trackerContextSID", DbType.Int32, trackerContextSID)
                            .Add("@umid", System.Guid.NewGuid().ToString("N").ToUpperInvariant())
                            .Add("@retryCount", DbType.Int32, 0)
                            .Add("@initialStatus", DbType.Int32, 0);

                        var sqlQuery = $"INSERT OR IGNORE INTO TRACKER_JOBS (FilingTaskId, TrackerContextId, Umid, RetryCount, Status) " +
                            $"VALUES(@filingTaskSID, @trackerContextSID, @umid, @retryCount, @initialStatus)";
                        bRowInserted = (connection.ExecuteNonQuery(sqlQuery, sqlParameters) > 0);
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                }
                return bRowInserted;
            }

            /// <summary>
            /// True when no job under any task of the request still has status 0. A null
            /// connection, an ID that is not positive, or a logged exception also gives false.
            /// </summary>
            public static bool AllJobsCompleted(IConnection connection, int nRequestID)
            {
                bool bCompleted = false;
                try
                {
                    if (connection != null && nRequestID > 0)
                    {
                        ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                            .Add("requestId", DbType.Int32, nRequestID);
                        // The subquery gathers every task SID of the request. A single job with
                        // status 0 under any of those tasks keeps the result false.
                        var sqlQuery = $"SELECT SID from TRACKER_JOBS WHERE FilingTaskId in " +
                            $"(SELECT DISTINCT SID FROM FILING_TASKS WHERE RequestID = @requestId) AND Status = 0;";
                        bCompleted = !connection.AnyRowsReturned(sqlQuery, sqlParameters);
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                }
                return bCompleted;
            }

            /// <summary>
            /// Returns the jobs of one request whose filing task has TaskStatus 1, whose own status
            /// is not 1, whose retry count is within the limit, and which already have a non-empty
            /// DocumentId. A null connection ends in a logged exception and an empty collection.
            /// </summary>
            public static dalveMexObjects.TrackerJobs GetTrackerJobs(IConnection connection, long nRequestID, int nMaxRetryCount)
            {
                var oTrackerJobs = new dalveMexObjects.TrackerJobs();
                try
                {
                    // The joins are LEFT JOINs, but the WHERE conditions on ft drop any job whose
                    // task row is missing. Jobs without a context, customer or location row still
                    // come through, with nulls in those columns.
                    string strSQLQuery = $"SELECT DISTINCT tj.SID as JobId, tj.DocumentId, tj.Umid, tj.RetryCount, tj.Status,\r\n" +
                        $"tc.RequestId, tc.LibraryId, tc.MatterWorkId, tc.TrackerId, tc.ContextType, tc.ParentType, \r\n" +
                        $"tc.PreviousTaskId, tc.NextTaskId, tc.ParentTaskId, tc.CreateAt, tc.Level, tc.Options,\r\n" +
                        $"tci.CustomerId, fl.Moniker\r\n" +
                        $"From Tracker_Jobs AS tj\r\n" +
                        $"LEFT JOIN Filing_Tasks AS ft ON tj.FilingTaskId = ft.SID\r\n" +
                        $"LEFT JOIN Tracker_Contexts AS tc ON tc.SID = tj.TrackerContextId\r\n" +
                        $"LEFT JOIN Tracker_Customer_IDS AS tci ON tci.SID = tc.CustomerId\r\n" +
                        $"LEFT JOIN Filing_Locations AS fl ON fl.SID = tc.LocationId\r\n" +
                        $"WHERE ft.RequestID = @RequestID AND ft.TaskStatus = 1 AND tj.Status != 1 AND tj.RetryCount <= @RetryCount \r\n" +
                        $"AND tj.DocumentId IS NOT NULL AND tj.DocumentId != @DocumentId COLLATE NOCASE";
                    // @DocumentId is bound to an empty string, so the query can exclude blank
                    // document IDs with a comparison that ignores case.
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                        .Add("@RequestID", DbType.Int64, nRequestID)
                        .Add("@DocumentId", String.Empty)
                        .Add("@RetryCount", DbType.Int32, nMaxRetryCount);
                    var result = connection.GetDataSet(strSQLQuery, sqlParameters);
                    // If GetDataSet returns null, this loop throws; the catch logs it and the
                    // collection stays empty.
                    foreach (DataTable testTable in result.Tables)
                    {
                        foreach (DataRow row in testTable.Rows)
                        {
                            oTrackerJobs.Add(CreateTrackJobFrom(row));
                        }
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                }
                return oTrackerJobs;
            }
            /// <summary>
            /// Returns pending tracker jobs across all requests. A job is included when its request
            /// is not finished (TaskStatus other than 1) and has the 32 bit set in FilingOptions,
            /// and when the job is not at status 1, is within the retry limit and has a non-empty
            /// DocumentId. Example: FilingOptions 33 passes the bit test and 31 does not.
            /// </summary>
            public static dalveMexObjects.TrackerJobs GetPendingTrackerRequestIds(IConnection connection, int nMaxRetryCount)
            {
                var oTrackerJobs = new dalveMexObjects.TrackerJobs();
                try
                {
                    // Plain joins are used here, so a job that lacks its context, customer,
                    // location or request row is left out.
                    var strSQLQuery = $"SELECT DISTINCT fr.SID as RequestId, fr.RequestTime, " +
                        $"tj.SID as JobID, tj.DocumentId, tj.Umid, tj.RetryCount, tj.Status, " +
                        $"tc.LibraryId, tc.MatterWorkId, tc.TrackerId, tc.ContextType, " +
                        $"tc.ParentType, tc.PreviousTaskId, tc.NextTaskId, tc.ParentTaskId, " +
                        $"tc.CreateAt, tc.Level, tc.Options, tci.CustomerId,fl.Moniker " +
                        $"FROM FILING_REQUEST fr, FILING_LOCATIONS fl, TRACKER_JOBS tj, TRACKER_CONTEXTS tc, " +
                        $"TRACKER_CUSTOMER_IDS tci " +
                        $"WHERE fr.TaskStatus != 1 AND " +
                        $"fr.FilingOptions & 32 = 32 AND " +
                        $" tj.Status != 1 AND tj.RetryCount <= @RetryCount AND tj.DocumentId IS NOT NULL AND " +
                        $"tj.DocumentId != @DocumentId COLLATE NOCASE AND tj.TrackerContextId = tc.SID AND " +
                        $"tc.RequestId = fr.SID AND " +
                        $"tc.LocationId = fl.SID AND " +
                        $"tc.CustomerId = tci.SID";

                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                        .Add("@DocumentId", String.Empty)
                        .Add("@RetryCount", DbType.Int32, nMaxRetryCount);

                    var result = connection.GetDataSet(strSQLQuery, sqlParameters);
                    foreach (DataTable testTable in result.Tables)
                    {
                        foreach (DataRow row in testTable.Rows)
                        {
                            oTrackerJobs.Add(CreateTrackJobFrom(row));
                        }
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                }
                return oTrackerJobs;
            }
            /// <summary>
            /// Stores the document ID on every job of this filing task. Returns true when at least
            /// one row changed, and false for invalid input or a logged exception.
            /// </summary>
            public static bool SetDocumentId(IConnection connection, long nFilingTaskId, string sDocumentID)
            {
                bool bDocumentIdSet = false;
                if (connection != null && nFilingTaskId > 0 && !string.IsNullOrEmpty(sDocumentID))
                {
                    try
                    {
                        var query = $"UPDATE TRACKER_JOBS SET DocumentId = @DocumentId WHERE FilingTaskId = @FilingTaskId";
                        ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                            .Add("@DocumentId", sDocumentID).Add("@FilingTaskId", DbType.Int64, nFilingTaskId);
                        // The test is > 0 rather than == 1 because one filing task can have
                        // several jobs, one per tracker context.
                        bDocumentIdSet = connection.ExecuteNonQuery(query, sqlParameters) > 0;
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                    }
                }
                return bDocumentIdSet;
            }

            /// <summary>
            /// Adds one retry to a single job. Returns false for an ID that is not positive, for no
            /// matching row, or for a logged exception.
            /// </summary>
            public static bool IncrementRetryCount(IConnection connection, long nJobID)
            {
                bool bUpdated = false;
                if (connection != null && nJobID > 0)
                {
                    try
                    {
                        var strSQLQuery = $"UPDATE TRACKER_JOBS SET RetryCount = RetryCount + 1 WHERE SID = @SID";
                        ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().Add("@SID", DbType.Int64, nJobID);
                        bUpdated = (connection.ExecuteNonQuery(strSQLQuery, sqlParameters) > 0);
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                    }
                }
                return bUpdated;
            }
            /// <summary>
            /// Sets one job's status, with the same false cases as IncrementRetryCount.
            /// </summary>
            public static bool UpdateStatus(IConnection connection, long nJobID, int nStatus)
            {
                bool bUpdated = false;
                if (connection != null && nJobID > 0)
                {
                    try
                    {
                        var strSQLQuery = $"UPDATE TRACKER_JOBS SET Status = @Status WHERE SID = @SID";
                        ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance().Add("@SID", DbType.Int64, nJobID).Add("@Status", DbType.Int32, nStatus);
                        bUpdated = (connection.ExecuteNonQuery(strSQLQuery, sqlParameters) > 0);
                    }
                    catch (Exception ex)
                    {
                        WProdCloudLog.PublishException(ExceptionType.Error, ex, ex.Message);
                    }
                }
                return bUpdated;
            }
            /// <summary>
            /// Turns a joined row into a TrackerJob. The integer columns go through ToString and
            /// Convert.ToInt32; a DBNull value turns into "", which Convert.ToInt32 rejects with a
            /// FormatException. The calling methods catch and log that, which stops their loop at
            /// that row.
            /// </summary>
            private static TrackerJob CreateTrackJobFrom(DataRow row)
            {
                return new TrackerJob()
                {
                    RequestId = Convert.ToInt32(row["RequestId"].ToString()),
                    JobId = Convert.ToInt32(row["JobId"].ToString()),
                    DocumentId = row["DocumentId"].ToString(),
                    Umid = row["Umid"].ToString(),
                    RetryCount = Convert.ToInt32(row["RetryCount"].ToString()),
                    Status = Convert.ToInt32(row["Status"].ToString()),
                    CustomerId = row["CustomerId"].ToString(),
                    LibraryId = row["LibraryId"].ToString(),
                    MatterWorkId = row["MatterWorkId"].ToString(),
                    TrackerId = row["TrackerId"].ToString(),
                    ContextType = Convert.ToInt32(row["ContextType"].ToString()),
                    ParentType = Convert.ToInt32(row["ParentType"].ToString()),
                    PreviousTaskId = row["PreviousTaskId"]?.ToString(),
                    NextTaskId = row["NextTaskId"]?.ToString(),
                    ParentTaskId = row["ParentTaskId"]?.ToString(),
                    CreateAt = row["CreateAt"]?.ToString(),
                    Level = (row["Level"] != null ? Convert.ToInt32(row["Level"].ToString()) : 0),
                    Options = (row["Options"] != null ? Convert.ToInt32(row["Options"].ToString()) : 0),
                    LocationMoniker = row["Moniker"]?.ToString()
                };
            }
        }
        #endregion

        #region Workspace DAO...
        /// <summary>
        /// Stores one WORKSPACE row per database name and workspace ID. Custom fields 1 to 12, 29,
        /// 30 and the subclass are held as SIDs of custom-table rows, and custom fields 13 to 28 as
        /// the raw typed values.
        /// </summary>
        public static class Workspace
        {
            private static readonly string UPDATE_WORKSPACE = @"UPDATE WORKSPACE SET 
	                CDATA1=@cdata1, CDATA2=@cdata2, CDATA3=@cdata3, CDATA4=@cdata4, CDATA5=@cdata5, CDATA6=@cdata6,
	                CDATA7=@cdata7, CDATA8=@cdata8, CDATA9=@cdata9, CDATA10=@cdata10, CDATA11=@cdata11, CDATA12=@cdata12,
	                CDATA13=@cdata13, CDATA14=@cdata14, CDATA15=@cdata15, CDATA16=@cdata16, CLONG17=@cdata17, CLONG18=@cdata18,
	                CLONG19=@cdata19, CLONG20=@cdata20, CDATE21=@cdata21, CDATE22=@cdata22, CDATE23=@cdata23, CDATE24=@cdata24,
	                CBOOL25=@cdata25, CBOOL26=@cdata26, CBOOL27=@cdata27, CBOOL28=@cdata28, CDATA29=@cdata29, CDATA30=@cdata30,
	                SUBCLASS=@subclass WHERE SID=@sID;";

            private static readonly string INSERT_WORKSPACE = @"INSERT OR IGNORE INTO WORKSPACE 
                                            (DBName, Moniker, CDATA1, CDATA2, CDATA3, CDATA4, CDATA5, 
                                            CDATA6, CDATA7, CDATA8, CDATA9, CDATA10, CDATA11, CDATA12, 
                                            CDATA13, CDATA14, CDATA15, CDATA16, CLONG17, CLONG18, CLONG19, 
                                            CLONG20, CDATE21, CDATE22, CDATE23, CDATE24, CBOOL25, CBOOL26, 
                                            CBOOL27, CBOOL28, CDATA29, CDATA30, SUBCLASS)
                                        VALUES(@dbname, @moniker, @cdata1, @cdata2, @cdata3, @cdata4, @cdata5,
                                            @cdata6,  @cdata7, @cdata8, @cdata9, @cdata10, @cdata11, @cdata12,
                                            @cdata13, @cdata14, @cdata15, @cdata16, @cdata17, @cdata18, @cdata19,
                                            @cdata20, @cdata21, @cdata22, @cdata23, @cdata24, @cdata25, @cdata26,
                                            @cdata27, @cdata28, @cdata29, @cdata30, @subclass);";

            /// <summary>
            /// Attributes whose values live in custom tables. Their parameters carry the row SID
            /// from StoreProfile, not the text.
            /// </summary>
            private static readonly Dictionary<WSProfileAttributeID, string> ValidatedStringAttributeNameMap = new Dictionary<WSProfileAttributeID, string>
            {
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR1, "@cdata1" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR2, "@cdata2" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR3, "@cdata3" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR4, "@cdata4" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR5, "@cdata5" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR6, "@cdata6" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR7, "@cdata7" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR8, "@cdata8" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR9, "@cdata9" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR10, "@cdata10" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR11, "@cdata11" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR12, "@cdata12" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR29, "@cdata29" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR30, "@cdata30" },
            { WSProfileAttributeID.WPROF_SUBCLASS, "@subclass" }
            };

            /// <summary>
            /// Custom fields 13 to 16, stored as text directly in WORKSPACE with a declared size of
            /// 256.
            /// </summary>
            private static readonly Dictionary<WSProfileAttributeID, string> UnvalidatedStringAttributeNameMap = new Dictionary<WSProfileAttributeID, string>
            {
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR13, "@cdata13" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR14, "@cdata14" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR15, "@cdata15" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR16, "@cdata16" }
            };

            /// <summary>
            /// Custom fields 17 to 20, bound as 64-bit integers.
            /// </summary>
            private static readonly Dictionary<WSProfileAttributeID, string> LongAttributeNameMap = new Dictionary<WSProfileAttributeID, string>
            {
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR17, "@cdata17" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR18, "@cdata18" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR19, "@cdata19" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR20, "@cdata20" }
            };

            /// <summary>
            /// Custom fields 21 to 24, bound as DateTime values.
            /// </summary>
            private static readonly Dictionary<WSProfileAttributeID, string> DateAttributeNameMap = new Dictionary<WSProfileAttributeID, string>
            {
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR21, "@cdata21" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR22, "@cdata22" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR23, "@cdata23" },
            { WSProfileAttributeID.WPROF_CUSTOM_DESCR24, "@cdata24" }
            };

            /// <summary>
            /// Custom fields 25 to 28, bound as 1, 0 or NULL.
            /// </summary>
            private static readonly Dictionary<WSProfileAttributeID, string> BoolAttributeNameMap = new Dictionary<WSProfileAttributeID, string>
            {
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR25, "@cdata25" },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR26, "@cdata26" },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR27, "@cdata27" },
                { WSProfileAttributeID.WPROF_CUSTOM_DESCR28, "@cdata28" }
            };

            /// <summary>
            /// Returns the workspace SID as text, updating an existing row or inserting a new one.
            /// In both cases the profile's custom values are stored first, so that their SIDs can
            /// be written into the row. A missing workspace ID, database or connection, or an
            /// insert that affected no rows, returns the text "null", which int.TryParse in
            /// Locations rejects.
            /// </summary>
            public static string InsertOrUpdate(IConnection connection, InputParserLocations loc)
            {
                int nSID = -1;
                if (connection != null && !string.IsNullOrEmpty(loc.WorkspaceID) && !string.IsNullOrEmpty(loc.Database))
                {
                    // The lookup uses the database name and workspace ID, the same pair the insert
                    // writes to DBName and Moniker.
                    var sid = GetSID(connection, loc.Database, loc.WorkspaceID);
                    if (sid != -1)
                    {
                        Update(connection, sid, loc);
                        nSID = sid;
                    }
                    else
                    {
                        // The Moniker column receives loc.WorkspaceID.
                        ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                            .Add("@dbname", loc.Database, 256)
                            .Add("@moniker", loc.WorkspaceID, 256);

                        // This must run before the insert: it creates or updates the custom-table
                        // rows and returns the SIDs bound to @cdata1 and the others.
                        Dictionary<WSProfileAttributeID, string> SIDS = CustomData.StoreProfile(connection, loc);

                        AddProfileParameters(sqlParameters, loc, SIDS);

                        // Only a new row's SID is read back; an insert skipped by OR IGNORE leaves
                        // -1.
                        if (connection.ExecuteNonQuery(INSERT_WORKSPACE, sqlParameters) > 0)
                        {
                            nSID = GetSID(connection, loc.Database, loc.WorkspaceID);
                        }
                    }
                }
                // Example: SID 8 gives "8", while -1 or 0 gives "null", which is a string and not
                // a null reference.
                return (nSID <= 0 ? "null" : nSID.ToString());
            }

            /// <summary>
            /// Binds every profile parameter: custom-table SIDs for the attributes in the first
            /// map, text for fields 13 to 16, and typed values for fields 17 to 28. A typed value
            /// that is missing or fails to parse becomes DBNull.
            /// </summary>
            private static void AddProfileParameters(ParametersBuilder oParams, InputParserLocations loc, Dictionary<WSProfileAttributeID, string> CustomTableSIDS)
            {
                var profile = loc.Profile;
                foreach (var pair in ValidatedStringAttributeNameMap)
                {
                    // A key that is absent binds DBNull. A key that is present with a null value,
                    // meaning nothing was stored, binds that null.
                    var tableSID = CustomTableSIDS.ContainsKey(pair.Key) ? (object)CustomTableSIDS[pair.Key] : DBNull.Value;
                    oParams.Add(pair.Value, DbType.Int32, tableSID);
                }

                foreach (var pair in UnvalidatedStringAttributeNameMap)
                {
                    var sValue = profile?.GetAttributeValueByID(pair.Key)?.ToString();
                    // Null when the profile lacks the attribute.
                    oParams.Add(pair.Value, sValue, 256);
                }

                foreach (var pair in LongAttributeNameMap)
                {
                    // Example: "42" gives 42L, while "4.2" or a missing value gives DBNull.
                    var oValue = long.TryParse(profile?.GetAttributeValueByID(pair.Key)?.ToString(), out long lValue) ? (object)lValue : DBNull.Value;
                    oParams.Add(pair.Value, DbType.Int64, oValue);
                }

                foreach (var pair in DateAttributeNameMap)
                {
                    // DateTime.TryParse uses the current culture, so the text formats it accepts
                    // depend on the machine's settings.
                    object oValue = DateTime.TryParse(profile?.GetAttributeValueByID(pair.Key)?.ToString(), out DateTime dtValue) ? dtValue : DBNull.Value;
                    oParams.Add(pair.Value, DbType.DateTime, oValue);
                }

                foreach (var pair in BoolAttributeNameMap)
                {
                    var sValue = profile?.GetAttributeValueByID(pair.Key)?.ToString();
                    object oValue = DBNull.Value;
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        // Example: "True" gives 1 and "false" gives 0, while "1" or "yes" gives
                        // DBNull, since only text that bool.TryParse accepts counts.
                        oValue = (bool.TryParse(sValue, out bool bValue) ? (bValue ? 1 : 0) : DBNull.Value);
                    }
                    oParams.Add(pair.Value, DbType.Byte, oValue);
                }
            }

            /// <summary>
            /// Rewrites the profile columns of an existing workspace after storing its custom
            /// values. Does nothing for a null connection, a null loc or a SID that is not
            /// positive.
            /// </summary>
            private static void Update(IConnection connection, int SID, InputParserLocations loc)
            {
                if (connection != null && loc != null && SID > 0)
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                        .Add("@dbname", loc.Database, 256)
                        .Add("@moniker", loc.WorkspaceID, 256)
                        .Add("@sID", SID.ToString());

                    Dictionary<WSProfileAttributeID, string> SIDS = CustomData.StoreProfile(connection, loc);
                    AddProfileParameters(sqlParameters, loc, SIDS);
                    // The UPDATE names only @sID and the profile parameters, so @dbname and
                    // @moniker on this builder go unused by the statement.
                    connection.ExecuteNonQuery(UPDATE_WORKSPACE, sqlParameters);
                }
            }

            /// <summary>
            /// Returns the workspace SID for a database name and workspace ID, both compared
            /// without regard to case. Gives -1 when an argument is missing or the connection is
            /// null, and otherwise the result of GetValueAsInt.
            /// </summary>
            public static int GetSID(IConnection connection, string DbName, string Moniker)
            {
                int nSID = -1;
                if (connection != null && !string.IsNullOrEmpty(DbName) && !string.IsNullOrEmpty(Moniker))
                {
                    ParametersBuilder sqlParameters = ParametersBuilder.CreateInstance()
                        .Add("@dbName", DbName, 32)
                        .Add("@moniker", Moniker, 256);

                    var sqlQuery = $"SELECT SID FROM WORKSPACE WHERE DBName=@dbName COLLATE NOCASE AND Moniker=@moniker COLLATE NOCASE;";
                    nSID = connection.GetValueAsInt(sqlQuery, sqlParameters, "SID");
                }
                return nSID;
            }
        }
        #endregion

        /// <summary>
        /// The value kinds that FilingProfile.GetValueType returns. GetValue converts Bool,
        /// DateTime, DefaultSecurity and Long with their own converters, and writes String values
        /// as shortened text.
        /// </summary>
        public enum ValueType { String, DateTime, Bool, Long, DefaultSecurity }
    }
}
