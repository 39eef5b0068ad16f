/*
 * Stores and reads mail-filing records in a SQL Server Compact database through the shared
 * connection _sqlceConnectionObject. CreateDatabaseTables builds the schema and writes a version
 * row, which GetDBSchemaVersion later reads back as a number. InsertIntoLocationsTable holds
 * m_oMutex while it writes or updates a location row and then adds the conversation, actor and
 * link rows that point at it. Those conversation, actor and link inserts each run in their own
 * serializable transaction, and they ignore unique-constraint error 25016 so that an existing
 * row's SID is looked up instead. InsertInto_SentItemsTable creates one filing request, then
 * resolves a filing location and adds a sent item for each destination. The helper insert methods
 * do not open the connection themselves, so their callers must open it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Data.SqlServerCe;
using daldaTia;

namespace TORVARO
{
    public partial class DbAccessIman : IDisposable
    {
        /// <summary>
        /// Reads the version text from the DATABASE_VERSION row and parses it as a double. Any
        /// failure, such as a missing table or a result with no rows, is logged and gives 0.0, so
        /// 0.0 stands both for a zero version and for a version that could not be read.
        /// </summary>
        private double GetDBSchemaVersion()
        {
            double dDBSchemaVersion = 0.0;
            try
            {
                // Reuses the shared connection and opens it only when it is currently closed.
                if (_sqlceConnectionObject.State == ConnectionState.Closed)
                    _sqlceConnectionObject.Open();

                string cmdStr = "SELECT Version FROM DATABASE_VERSION";
                using (var cmd = _sqlceConnectionObject.CreateCommand())
                {
                    cmd.CommandText = cmdStr;
                    using (SqlCeDataAdapter dataAdapter = new SqlCeDataAdapter(cmd))
                    {
                        using (DataSet dataSet = new DataSet("DATABASE_VERSION"))
                        {
                            dataAdapter.Fill(dataSet);
                            // Fill creates a table when the query succeeds, but Rows[0] assumes at
                            // least one row. An empty table throws into the catch below, and the
                            // result stays 0.0.
                            if (dataSet.Tables.Count > 0)
                            {
                                // The version is stored as text, for example '1.6' written by
                                // CreateDatabaseTables. It is parsed with the _info format
                                // provider rather than the current culture, so '1.6' becomes 1.6.
                                dDBSchemaVersion = Convert.ToDouble(dataSet.Tables[0].Rows[0][0].ToString(), _info);
                            }
                            _sqlceConnectionObject.Close();
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR,
                    String.Format("GetDBSchemaVersion exception - {0}", ex1.Message));
            }
            return dDBSchemaVersion;
        }

        /// <summary>
        /// Builds the full schema on the shared connection and returns how many statements reported
        /// a nonzero ExecuteNonQuery result; the method has seven counted increments. With no
        /// connection it returns 0 and does nothing. Exceptions are logged, not thrown, so a partly
        /// built schema returns the count reached before the failure.
        /// </summary>
        protected int CreateDatabaseTables()
        {
            if (_sqlceConnectionObject == null)
                return 0;

            _sqlceConnectionObject.Open();

            int iResult = 0;
            try
            {
                using (var cmd = _sqlceConnectionObject.CreateCommand())
                {
                    // Address is unique. Inserting a known address therefore raises error 25016,
                    // which InsertIntoActorsTable ignores before it looks the SID up.
                    cmd.CommandText = "CREATE TABLE ACTORS(SID int constraint PK_Actors primary key IDENTITY(1,1) NOT NULL, Address nvarchar(320), constraint UQ_Address unique (Address));";
                    DbAccessLog.Write(LOG_LEVEL.INFO, cmd.CommandText);
                    if (cmd.ExecuteNonQuery() != 0)
                        iResult++;


                    // Conversation is unique, and InsertIntoConversationsTable relies on this to
                    // reuse the SID of an existing conversation.
                    cmd.CommandText = "CREATE TABLE CONVERSATIONS(SID int constraint PK_Conversations primary key IDENTITY(1,1) NOT NULL, Conversation nvarchar(64), Subject nvarchar(256), constraint UQ_Conversation unique (Conversation));";
                    DbAccessLog.Write(LOG_LEVEL.INFO, cmd.CommandText);
                    if (cmd.ExecuteNonQuery() != 0)
                        iResult++;


                    // Moniker and Luggage are each required and unique. FolderId and DBName are
                    // also required.
                    cmd.CommandText = "CREATE TABLE LOCATIONS(SID int constraint PK_locations primary key IDENTITY(1,1) NOT NULL, FolderName nvarchar(256), FolderPath nvarchar(3072), Luggage nvarchar(1024) not null,  Client nvarchar(256), Matter nvarchar(256), Moniker nvarchar(1024) not null, FolderId int not null, DBName nvarchar(32) not null, WSName nvarchar(256), Accessed int, FiledTime datetime, constraint UQ_MONIKER unique (Moniker), constraint UQ_LUGGAGE unique (Luggage));";
                    DbAccessLog.Write(LOG_LEVEL.INFO, cmd.CommandText);
                    if (cmd.ExecuteNonQuery() != 0)
                        iResult++;


                    // Links actors to locations. The cascades remove link rows when either parent
                    // row is deleted. The pair constraint makes a repeated link fail with 25016,
                    // which InsertIntoActorsLocationsTable reports by returning false.
                    cmd.CommandText = "CREATE TABLE ACTORS_LOCATIONS(SID int constraint PK_Contents primary key IDENTITY(1,1) NOT NULL, ActorId int not null, LocationId int not null,  foreign key(ActorId) references ACTORS(SID) on delete cascade,  foreign key (LocationId) references LOCATIONS(SID) on delete cascade, constraint UQ_ACTOR_LOCATION unique (ActorId, LocationId));";
                    DbAccessLog.Write(LOG_LEVEL.INFO, cmd.CommandText);
                    if (cmd.ExecuteNonQuery() != 0)
                        iResult++;


                    // Has the same shape as ACTORS_LOCATIONS, but for conversations. A repeated
                    // pair fails with 25016, and InsertIntoConversationLocations then returns
                    // false.
                    cmd.CommandText = "CREATE TABLE CONVERSATIONS_LOCATIONS(SID int constraint PK_Conversation_Location primary key IDENTITY(1,1) NOT NULL, ConversationId int not null,  LocationId int not null, foreign key(ConversationId) references CONVERSATIONS(SID) on delete cascade, foreign key (LocationId) references LOCATIONS(SID) on delete cascade,  constraint UQ_CONVERSATION_LOCATION unique (ConversationId, LocationId));";
                    DbAccessLog.Write(LOG_LEVEL.INFO, cmd.CommandText);
                    if (cmd.ExecuteNonQuery() != 0)
                        iResult++;

                    // Uniqueness applies to the pair, so one FolderEntryID may appear once for
                    // each DatabaseName.
                    cmd.CommandText = "CREATE TABLE LINK_FOLDERS(SID int constraint PK_Link_Folders primary key IDENTITY(1,1) NOT NULL,  FolderEntryID nvarchar(512), StoreEntryID nvarchar(512), FolderName nvarchar(256), DatabaseName nvarchar(128), FolderID nvarchar(512), ServerSid bigint,  constraint UQ_LF unique(FolderEntryID, DatabaseName));";
                    DbAccessLog.Write(LOG_LEVEL.INFO, cmd.CommandText);
                    if (cmd.ExecuteNonQuery() != 0)
                        iResult++;


                    //Inserting schema change in DATABASE_VERSION table
                    cmd.CommandText = "CREATE TABLE DATABASE_VERSION(Version nvarchar(15), VersionDate datetime, ChangePackage nvarchar(100));";
                    DbAccessLog.Write(LOG_LEVEL.INFO, cmd.CommandText);
                    // The version row is written only when this CREATE reports a nonzero result. A
                    // version row therefore exists only if this statement was also counted.
                    if (cmd.ExecuteNonQuery() != 0)
                    {
                        iResult++;
                        // The executing assembly's file version is recorded only as text inside
                        // ChangePackage. The Version column itself gets the literal '1.6'.
                        string productVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
                        string changePackage = String.Format("Schema created with the build script version {0}", productVersion);
                        cmd.CommandText = String.Format("INSERT INTO DATABASE_VERSION(Version, VersionDate, ChangePackage) " +
                                                       "VALUES ('1.6', @VersionDateParams, '{0}')", changePackage);
                        DbAccessLog.Write(LOG_LEVEL.INFO, cmd.CommandText);
                        // The timestamp is passed as a typed DateTime parameter in UTC, while
                        // Version and ChangePackage are part of the command text itself.
                        cmd.Parameters.Add("VersionDateParams", SqlDbType.DateTime).Value = DateTime.Now.ToUniversalTime();
                        cmd.ExecuteNonQueryAndLog();
                    }

                    // Runs after the base tables and the version row exist. It is still inside the
                    // try, so its exceptions are logged by the same catch blocks.
                    UpdateDBSchema();
                }
            }
            catch (SqlCeException ex1)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex1.Message + " was encountered while creating the database.");
            }
            catch (Exception ex2)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex2.Message + " was encountered while creating the database.");
            }
            return iResult;
        }

        /// <summary>
        /// Returns -1 when the database cannot be initialised, 1 when opening the connection
        /// throws, and 0 otherwise. The finally block closes the connection and releases m_oMutex
        /// on every path, including the early return.
        /// </summary>
        public int DeleteLocation(string folderName, string workSpaceName, string databaseName)
        {
            int iResult = 0;
            // The mutex is acquired before the try, so the ReleaseMutex in finally runs only once
            // the mutex is actually held.
            m_oMutex.WaitOne();
            try
            {
                string verbose = String.Format("Calling DeleteLocation with Folder Name={0}, WorkSpace Name={1}, Database Name={2}", folderName, workSpaceName, databaseName);
                DbAccessLog.Write(LOG_LEVEL.VERBOSE, verbose);
                if (!_DatabaseInitialized && !InitializeDb())
                {
                    return -1;
                }

                if (_sqlceConnectionObject.State == ConnectionState.Closed)
                    _sqlceConnectionObject.Open();

            }
            catch (SqlCeException ex1)
            {
                iResult = 1;
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex1.Message + " was encountered while attempting to delete location.");
            }
            catch (Exception ex2)
            {
                iResult = 1;
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex2.Message + " was encountered while attempting to delete location.");
            }
            finally
            {
                if (_sqlceConnectionObject != null)
                    _sqlceConnectionObject.Close();
                m_oMutex.ReleaseMutex();
            }
            return iResult;
        }

        /// <summary>
        /// Empties the five location-related tables and returns how many of them had at least one
        /// row removed (0 to 5), or -1 if the database cannot be initialised. Errors are logged,
        /// and the count reached so far is returned.
        /// </summary>
        public int DeleteAllContentsFromAllTables()
        {
            // The mutex is held for the whole delete, so insert paths that take the same mutex
            // cannot interleave with it.
            m_oMutex.WaitOne();
            int iResult = 0;
            try
            {
                DbAccessLog.Write(LOG_LEVEL.INFO, "DeleteAllContentsFromAllTables");
                if (!_DatabaseInitialized && !InitializeDb())
                {
                    // Returning from inside the try still runs the finally block, which closes the
                    // connection and releases the mutex.
                    return -1;
                }

                if (_sqlceConnectionObject.State == ConnectionState.Closed)
                    _sqlceConnectionObject.Open();

                using (var cmd = _sqlceConnectionObject.CreateCommand())
                {
                    // Link tables are cleared before the parent rows they reference, so their
                    // foreign keys never block a delete of a parent row.
                    cmd.CommandText = "DELETE FROM CONVERSATIONS_LOCATIONS";
                    // ExecuteNonQuery returns the number of deleted rows. An already empty table
                    // returns 0 and is not counted, so if only LOCATIONS held rows, the result is
                    // 1.
                    if (cmd.ExecuteNonQuery() != 0)
                        iResult++;

                    cmd.CommandText = "DELETE FROM CONVERSATIONS";
                    if (cmd.ExecuteNonQuery() != 0)
                        iResult++;

                    cmd.CommandText = "DELETE FROM ACTORS_LOCATIONS";
                    if (cmd.ExecuteNonQuery() != 0)
                        iResult++;

                    cmd.CommandText = "DELETE FROM ACTORS";
                    if (cmd.ExecuteNonQuery() != 0)
                        iResult++;

                    cmd.CommandText = "DELETE FROM LOCATIONS";
                    if (cmd.ExecuteNonQuery() != 0)
                        iResult++;
                }
            
            }
            catch (SqlCeException ex1)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex1.Message + " was encountered while attempting Delete All entries.");
            }
            catch (Exception ex2)
            {
                if (ex2 != null)
                    DbAccessLog.Write(LOG_LEVEL.ERROR, ex2.Message + " was encountered while Delete All entries.");
            }
            finally
            {
                if (_sqlceConnectionObject != null)
                    _sqlceConnectionObject.Close();
                m_oMutex.ReleaseMutex();
            }
            return iResult;
        }

        public int DeleteAllContentsBeforeDate(DateTime dtDateParam)
        {
            return 0;
        }

        /// <summary>
        /// Writes or updates one location from the input hashtable and attaches its conversation
        /// and actors, all while holding m_oMutex. Returns the location SID as text, or null when
        /// the database cannot be initialised. After an exception it returns whatever SID had been
        /// obtained before the failure, starting from "0".
        /// </summary>
        public string InsertIntoLocationsTable(Hashtable htInputParams, ref int errorcode)
        {
            string strResult = "0";

            if (!_DatabaseInitialized && !InitializeDb())
            {
                return null;
            }

            try
            {
                m_oMutex.WaitOne();
                CLocation loc = new CLocation(htInputParams);

                if (_sqlceConnectionObject.State == ConnectionState.Closed)
                    _sqlceConnectionObject.Open();

                // UpdateLocationIfExists reports whether an existing row was updated and hands
                // back its SID. Only when it returns false is a new row inserted, and InsertRow
                // then returns the new SID.
                if (!Table.Location.UpdateLocationIfExists(_sqlceConnectionObject, htInputParams, out strResult))
                {
                    strResult = Table.Location.InsertRow(_sqlceConnectionObject, loc);
                }

                // The conversation and actor rows are written first because the two link inserts
                // need their SIDs. A null conversation SID or an empty actor array makes the
                // matching link step do nothing. These helpers rely on the connection opened just
                // above.
                string convosID = InsertIntoConversationsTable(loc);
                string[] emails = InsertIntoActorsTable(loc);
                InsertIntoConversationLocations(convosID, strResult);
                InsertIntoActorsLocationsTable(emails, strResult);

            }
            catch (SqlCeException ex1)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex1.Message + " occured on InsertIntoLocationTables.");
            }
            catch (Exception ex2)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex2.Message + " occured on InsertIntoLocationTables.");
            }
            finally
            {
                m_oMutex.ReleaseMutex();
            }
            return strResult;
        }

        /// <summary>
        /// Inserts each valid address from loc.Actors into ACTORS and returns the SIDs of those
        /// addresses, new or already present, in input order. Returns an empty array when no
        /// addresses are given. The caller must have opened the connection.
        /// </summary>
        protected string[] InsertIntoActorsTable(CLocation loc)
        {
            string strAddresses = loc.Actors;
            if (String.IsNullOrEmpty(strAddresses))
            {
                DbAccessLog.Write(LOG_LEVEL.VERBOSE, "ACTORS - NOT PASSED...");
                return new string[0];
            }

            String[] strEmailIDArr = loc.Actors.Split(new char[] { '|', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            bool invalidEmailExists = false;
            List<string> EmailIDs = new List<string>();
            for (int idx = 0; idx < strEmailIDArr.Length; idx++)
            {
                string clientEmail = strEmailIDArr[idx];
                clientEmail = clientEmail.Trim();

                // Trim still matters because the split only removes spaces, and other whitespace
                // such as tabs stays in the pieces.
                if (string.IsNullOrEmpty(clientEmail))
                    continue;

                using (var sqlcmdInsert = _sqlceConnectionObject.CreateCommand())
                {
                    // Each address gets its own serializable transaction, so a failure on one
                    // address does not undo addresses already committed.
                    using (var sqlTransaction = _sqlceConnectionObject.BeginTransaction(IsolationLevel.Serializable))
                    {
                        // Must assign both transaction object and connection 
                        // to Command object for a pending local transaction
                        sqlcmdInsert.Connection = _sqlceConnectionObject;
                        sqlcmdInsert.Transaction = sqlTransaction;
                        // Any entry without '@', or one containing '<', is skipped, so 'Bad' from
                        // the example above is dropped. The whole input string is logged once per
                        // call, however many entries are invalid.
                        if (!clientEmail.Contains("@") || clientEmail.Contains("<"))
                        {
                            if (!invalidEmailExists)
                            {
                                invalidEmailExists = true;
                                DbAccessLog.Write(LOG_LEVEL.ERROR, "Invalid Email id in Actors: " + strAddresses);
                            }

                            // Skipping leaves the using blocks, which disposes the command and the
                            // transaction without committing either.
                            continue;
                        }

                        sqlcmdInsert.CommandText = "INSERT INTO ACTORS(Address) VALUES (@Address); ";
                        sqlcmdInsert.Parameters.AddWithValue("@Address", clientEmail);

                        try
                        {
                            DbAccessLog.Write(LOG_LEVEL.INFO, sqlcmdInsert.CommandText);
                            int iInsertResult = sqlcmdInsert.ExecuteNonQuery();
                            if (iInsertResult < 1)
                            {
                                DbAccessLog.Write(LOG_LEVEL.ERROR,
                                    "InsertIntoActorsTable Error: " +
                                    "INSERT INTO ACTORS returned " + iInsertResult.ToString());
                            }
                        }
                        catch (SqlCeException ex)
                        {
                            //Address value has non-unique value. might return array as a result
                            if (ex.NativeError != 25016) // 25016 unique constraint exception from SQL Server Compact
                            {
                                // Any error other than 25016 rolls back the transaction and is
                                // rethrown to the caller. A duplicate address falls through, so
                                // the SELECT below still finds the SID of the existing row.
                                try
                                {
                                    if (sqlTransaction != null)
                                        sqlTransaction.Rollback();
                                }
                                catch
                                {
                                }
                                throw;
                            }
                        }
                        // The transaction is committed before the lookup, and the lookup reuses
                        // the same command with its @Address parameter.
                        sqlTransaction.Commit();

                        sqlcmdInsert.CommandText = "SELECT SID FROM ACTORS " +
                                                   " with (nolock) WHERE Address = @Address";
                        using (SqlCeDataReader emailReader = sqlcmdInsert.ExecuteReader())
                        {
                            // Address is unique, so at most one SID is added for each address.
                            while (emailReader.Read())
                            {
                                EmailIDs.Add(emailReader["SID"].ToString());
                            }
                            emailReader.Close();
                        }
                    }
                }
            }

            return EmailIDs.ToArray();
        }

        /// <summary>
        /// Links each actor SID to the location. Returns false when there is no location SID or
        /// when any link already existed (error 25016), and true otherwise, including for an empty
        /// array. Other errors roll back that one link and propagate.
        /// </summary>
        protected bool InsertIntoActorsLocationsTable(string[] emailIDs, string strLocationId)
        {
            if (string.IsNullOrEmpty(strLocationId)) return false;

            bool bActorAdded = true;
            foreach (string emailId in emailIDs)
            {
                if (string.IsNullOrEmpty(emailId))
                    continue;


                using (var sqlcmdInsert = _sqlceConnectionObject.CreateCommand())
                {
                    using (var sqlTransaction = _sqlceConnectionObject.BeginTransaction(IsolationLevel.Serializable))
                    {
                        // Must assign both transaction object and connection 
                        // to Command object for a pending local transaction
                        sqlcmdInsert.Connection = _sqlceConnectionObject;
                        sqlcmdInsert.Transaction = sqlTransaction;

                        sqlcmdInsert.CommandText = "INSERT INTO ACTORS_LOCATIONS (LocationId, ActorId) " +
                                                   "VALUES (@LocationId, @ActorId)";
                        sqlcmdInsert.Parameters.AddWithValue("@LocationId", strLocationId);
                        sqlcmdInsert.Parameters.AddWithValue("@ActorId", emailId);
                        try
                        {
                            DbAccessLog.Write(LOG_LEVEL.INFO, sqlcmdInsert.CommandText);
                            sqlcmdInsert.ExecuteNonQueryAndLog();
                        }
                        catch (SqlCeException ex)
                        {
                            if (ex.NativeError != 25016) // 25016 unique constraint exception from SQL Server Compact
                            {
                                try
                                {
                                    if (sqlTransaction != null)
                                        sqlTransaction.Rollback();
                                }
                                catch
                                {

                                }
                                throw;
                            }

                            // A duplicate link only clears the flag. The loop continues, and the
                            // transaction, which made no change, is still committed.
                            bActorAdded = false;
                        }

                        sqlTransaction.Commit();
                    }
                }

            }
            return bActorAdded;
        }

        /// <summary>
        /// Returns the SID of the conversation named by loc.ConversationThread, inserting it first
        /// if it is new, or null when either the thread or the subject is empty. For an existing
        /// conversation the insert fails with 25016 and is ignored, so the stored subject stays
        /// unchanged.
        /// </summary>
        protected string InsertIntoConversationsTable(CLocation loc)
        {
            string strConvosId = null;

            if (!string.IsNullOrEmpty(loc.ConversationThread) && !string.IsNullOrEmpty(loc.Subject))
            {
                using (var sqlcmdInsert = _sqlceConnectionObject.CreateCommand())
                {
                    using (var sqlTransaction = _sqlceConnectionObject.BeginTransaction(IsolationLevel.Serializable))
                    {
                        // Must assign both transaction object and connection 
                        // to Command object for a pending local transaction
                        sqlcmdInsert.Connection = _sqlceConnectionObject;
                        sqlcmdInsert.Transaction = sqlTransaction;

                        sqlcmdInsert.CommandText = "INSERT INTO CONVERSATIONS(Conversation, Subject) VALUES (@Conversation, @Subject)";
                        sqlcmdInsert.Parameters.AddWithValue("@Conversation", loc.ConversationThread);
                        sqlcmdInsert.Parameters.AddWithValue("@Subject", loc.Subject);

                        try
                        {
                            DbAccessLog.Write(LOG_LEVEL.INFO, sqlcmdInsert.CommandText);
                            sqlcmdInsert.ExecuteNonQueryAndLog();
                        }
                        catch (SqlCeException ex)
                        {
                            if (ex.NativeError != 25016) // 25016 unique constraint exception from SQL Server Compact
                            {
                                try
                                {
                                    if (sqlTransaction != null)
                                        sqlTransaction.Rollback();
                                }
                                catch
                                {

                                }
                                throw;
                            }
                        }

                        sqlTransaction.Commit();
                    }
                }

                // The lookup runs after the commit and outside the transaction, so it finds either
                // the row just written or the one that already existed. The last SID read is kept,
                // and the unique Conversation column limits this to one row.
                using (var cmd = _sqlceConnectionObject.CreateCommand())
                {
                    cmd.CommandText = "SELECT SID FROM CONVERSATIONS " +
                                      " with (nolock) WHERE Conversation = @Conversation";
                    cmd.Parameters.AddWithValue("@Conversation", loc.ConversationThread);

                    using (SqlCeDataReader convoReader = cmd.ExecuteReader())
                    {
                        while (convoReader.Read())
                        {
                            strConvosId = convoReader["SID"].ToString();
                        }
                        convoReader.Close();
                    }
                }
            }
            return strConvosId;
        }

        /// <summary>
        /// Links a conversation to a location and returns true only when a row was inserted.
        /// Missing IDs return false at once. An existing pair raises 25016, which leaves result at
        /// 0 and so also returns false. Other errors roll back and propagate.
        /// </summary>
        protected bool InsertIntoConversationLocations(String strConversationId, String strLocationId)
        {
            int result = 0;
            if (string.IsNullOrEmpty(strConversationId) || string.IsNullOrEmpty(strLocationId))
            {
                return false;
            }

            using (var sqlTransaction = _sqlceConnectionObject.BeginTransaction(IsolationLevel.Serializable))
            {
                using (var sqlcmdInsert = _sqlceConnectionObject.CreateCommand())
                {
                    // Must assign both transaction object and connection 
                    // to Command object for a pending local transaction
                    sqlcmdInsert.Connection = _sqlceConnectionObject;
                    sqlcmdInsert.Transaction = sqlTransaction;

                    sqlcmdInsert.CommandText = "INSERT INTO conversations_locations(ConversationId, LocationId) VALUES (@ConversationId, @LocationId)";
                    sqlcmdInsert.Parameters.AddWithValue("@ConversationId", strConversationId);
                    sqlcmdInsert.Parameters.AddWithValue("@LocationId", strLocationId);

                    try
                    {
                        DbAccessLog.Write(LOG_LEVEL.INFO, sqlcmdInsert.CommandText);
                        result = sqlcmdInsert.ExecuteNonQueryAndLog();
                    }
                    catch (SqlCeException ex)
                    {
                        if (ex.NativeError != 25016) // 25016 unique constraint exception from SQL Server Compact
                        {
                            try
                            {
                                if (sqlTransaction != null)
                                    sqlTransaction.Rollback();
                            }
                            catch
                            {

                            }
                            throw;
                        }
                    }

                    sqlTransaction.Commit();
                }
            }
            return (result > 0);
        }

        /// <summary>
        /// Calls AddTo_Filing_Location.
        /// </summary>
        /// <remarks>just to write the table, no reading</remarks>
        private string InsertInto_SentItemsTable(ref Hashtable htInputParams, ref int errorcode)
        {
            // Returns the new filing request SID. It returns an empty string when the parameters
            // are null, when there are no destinations, or when the request insert fails. Errors
            // are logged, not thrown.
            string reqSid = "";

            string inputDestinations = "";
            string inputDBName = "";
            string locSid = "";
            var bOpenedConnection = false;

            try
            {
                if (htInputParams != null)
                {
                    //Get a list of destinations
                    inputDestinations = InputParser.GetValueByName(htInputParams, "Destinations");
                    if (!string.IsNullOrEmpty(inputDestinations))
                    {
                        // Records whether this method opened the connection, so the finally block
                        // closes it only in that case and leaves a connection opened by the caller
                        // alone.
                        if (_sqlceConnectionObject.State == ConnectionState.Closed)
                        {
                            _sqlceConnectionObject.Open();
                            bOpenedConnection = true;
                        }
                        //Create a new filing request, returning the SID
                        reqSid = AddTo_Filing_Request(ref htInputParams, ref errorcode);
                        if (!string.IsNullOrEmpty(reqSid))
                        {
                            // Destinations are split on semicolon and space, and each piece is
                            // passed whole as the moniker.
                            String[] strDestArray = inputDestinations.Split(new char[] { ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            for (int idx = 0; idx < strDestArray.Length; idx++)
                            {
                                inputDBName = "";
                                String strDest = strDestArray[idx];
                                // The database name is the text before the first '!', and it is
                                // taken only when '!' appears after the first character.
                                // 'DB1!folder' gives the name 'DB1' and the moniker 'DB1!folder'.
                                // For '!folder' or 'folder' the name stays empty,
                                // AddTo_Filing_Location logs invalid parameters and returns an
                                // empty SID, and no sent item is created.
                                int n = strDest.IndexOf('!');
                                if (n > 0)
                                {
                                    inputDBName = strDest.Substring(0, n);
                                }
                                locSid = AddTo_Filing_Location(inputDBName, strDest, ref errorcode);

                                //Create a sent item for for the filing location and request
                                if (!String.IsNullOrEmpty(locSid))
                                {
                                    var sentItemSid = AddTo_SentItems(reqSid, locSid, ref htInputParams, ref errorcode);
                                    // The first destination whose sent item cannot be created
                                    // stops the loop, but the request SID is still returned.
                                    if (string.IsNullOrEmpty(sentItemSid))
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " occured on InsertIntoLocationTables.");
            }
            finally
            {
                if (bOpenedConnection)
                    _sqlceConnectionObject.Close();
            }

            return reqSid;

        }

        /// <summary>
        /// Inserts one FILING_REQUEST row from the hashtable and returns its SID, found again
        /// through the request timestamp. errorcode receives the insert's row count. Returns an
        /// empty string when there is no connection, when FolderEntryID or StoreEntryID is missing,
        /// or on any error, which is logged.
        /// </summary>
        protected string AddTo_Filing_Request(ref Hashtable htInputParams, ref int errorcode)
        {
            string sResid = string.Empty;
            try
            {
                if (_sqlceConnectionObject != null)
                {
                    string inputFolderEntryId = InputParser.GetValueByName(htInputParams, "FolderEntryID");
                    string inputStoreEntryId = InputParser.GetValueByName(htInputParams, "StoreEntryID");
                    string inputServerName = InputParser.GetValueByName(htInputParams, "ServerName");
                    string inputFilingOptions = InputParser.GetValueByName(htInputParams, "FilingOptions");
                    //inputSentItem is passed as boolean
                    int inputSentItem = 0;
                    // A missing or non-numeric SentItem leaves inputSentItem at 0, because
                    // TryParse sets its out value to 0 on failure.
                    int.TryParse(InputParser.GetValueByName(htInputParams, "SentItem"), out inputSentItem);
                    int retryCount = 0;
                    string taskStatus = "0";
                    
                    if (!string.IsNullOrEmpty(inputFolderEntryId) && !string.IsNullOrEmpty(inputStoreEntryId))
                    {
                        int FolderInfo_SID = 0;
                        string sSid = InputParser.GetValueByName(htInputParams, "FolderInfo_SID");
                        if (!String.IsNullOrEmpty(sSid))
                        {
                            // Convert.ToInt32 throws on non-numeric text. The outer catch logs the
                            // error, and the method returns an empty SID without inserting
                            // anything.
                            FolderInfo_SID = Convert.ToInt32(sSid);
                        }

                        DateTime dateTime = DateTime.Now.ToUniversalTime();
                        // Builds the UTC time as fixed-width text down to the millisecond, so a
                        // value of 7 ms is written as '007'. The same string is stored in the row
                        // and later used to find it, so the two must match exactly.
                        string requestTime = string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}.{6:D3}",
                            dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute,
                            dateTime.Second, dateTime.Millisecond);

                        using (var sqlcmdInsert = _sqlceConnectionObject.CreateCommand())
                        {
                            using (var sqlTransaction = _sqlceConnectionObject.BeginTransaction(IsolationLevel.Serializable))
                            {
                                // Must assign both transaction object and connection 
                                // to Command object for a pending local transaction
                                sqlcmdInsert.Connection = _sqlceConnectionObject;
                                sqlcmdInsert.Transaction = sqlTransaction;

                                // RetryCount, TaskStatus, SentItem and FolderInfo_SID are integers
                                // placed directly into the text, with RetryCount and TaskStatus
                                // starting at 0. The string inputs go through parameters.
                                sqlcmdInsert.CommandText =
                                        "INSERT INTO FILING_REQUEST(FolderEntryID, StoreEntryID , ServerName, " +
                                        "FilingOptions, RetryCount, TaskStatus, RequestTime, SentItem, FolderInfo_SID) VALUES (" +
                                        "@FolderEntryID,@StoreEntryID," +
                                        "@ServerName,@FilingOptions," + retryCount + "," + taskStatus +
                                        ", @RequestTime, " + inputSentItem + ", " + FolderInfo_SID + ")";
                                sqlcmdInsert.Parameters.AddWithValue("@FolderEntryID", inputFolderEntryId);
                                sqlcmdInsert.Parameters.AddWithValue("@StoreEntryID", inputStoreEntryId);
                                // A null server name or null filing options value is sent as
                                // DBNull, so the column is stored as NULL.
                                sqlcmdInsert.Parameters.AddWithValue("@ServerName", (object)inputServerName ?? DBNull.Value);
                                sqlcmdInsert.Parameters.AddWithValue("@FilingOptions", (object)inputFilingOptions ?? DBNull.Value);
                                sqlcmdInsert.Parameters.AddWithValue("@RequestTime", requestTime);
                                try
                                {
                                    DbAccessLog.Write(LOG_LEVEL.INFO, sqlcmdInsert.CommandText);
                                    errorcode = sqlcmdInsert.ExecuteNonQuery();
                                }
                                catch (SqlCeException ex)
                                {
                                    if (ex.NativeError != 25016) // 25016 unique constraint exception from SQL Server Compact
                                    {
                                        if (sqlTransaction != null)
                                            sqlTransaction.Rollback();
                                        DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " " + sqlcmdInsert.CommandText + " occured on InsertIntoFiling_Request.");
                                        throw;
                                    }

                                }
                                // A duplicate-key error (25016) leaves errorcode unchanged, and
                                // the transaction is still committed.
                                sqlTransaction.Commit();
                            }
                        }

                        using (var sqlcmdReq = _sqlceConnectionObject.CreateCommand())
                        {
                            try
                            {
                                sqlcmdReq.Connection = _sqlceConnectionObject;

                                // Looks the request up by its timestamp text. If several rows
                                // share that millisecond, the SID of the last one read is
                                // returned.
                                sqlcmdReq.CommandText = "SELECT SID FROM FILING_REQUEST" +
                                                        " with (nolock) WHERE RequestTime = @RequestTime";
                                sqlcmdReq.Parameters.AddWithValue("@RequestTime", requestTime);
                                using (SqlCeDataReader sidReader = sqlcmdReq.ExecuteReader())
                                {
                                    while (sidReader.Read())
                                    {
                                        sResid = sidReader["SID"].ToString();
                                    }
                                    sidReader.Close();
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed lookup is logged here and leaves sResid empty.
                                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " " + sqlcmdReq.CommandText + " occured on InsertIntoFiling_Request.");
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.ToString());
            }

            return sResid;

        }

        /// <summary>
        /// Returns the SID of a filing location by database name and message moniker
        /// </summary>
        /// <returns>SID as a string</returns>
        protected string GetFilingLocationSid(string inputDBName, string inputMoniker)
        {
            string result = string.Empty;
            try
            {
                // A missing argument or a null connection returns an empty string without running
                // a query. Errors are logged and also return an empty string.
                if (!string.IsNullOrEmpty(inputDBName) && !string.IsNullOrEmpty(inputMoniker) && _sqlceConnectionObject != null)
                {
                    using (var sqlcmd = _sqlceConnectionObject.CreateCommand())
                    {
                        sqlcmd.Connection = _sqlceConnectionObject;
                        sqlcmd.CommandText = "SELECT SID FROM FILING_LOCATIONS " +
                                                " with (nolock) WHERE DBName = @DBName" +
                                                " and Moniker = @Moniker";
                        sqlcmd.Parameters.AddWithValue("@DBName", inputDBName);
                        sqlcmd.Parameters.AddWithValue("@Moniker", inputMoniker);
                        using (SqlCeDataReader sidReader = sqlcmd.ExecuteReader())
                        {
                            // The last SID read is kept. An unmatched pair leaves the result
                            // empty, which AddTo_Filing_Location takes to mean the pair is not
                            // stored yet.
                            while (sidReader.Read())
                            {
                                result = sidReader["SID"].ToString();
                            }
                            sidReader.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + ". Error occured on GetFilingLocationSid.");
            }

            return result;
        }
        /// <summary>
        /// Returns the FILING_LOCATIONS SID for the database name and moniker, inserting the row
        /// first when the lookup finds none. Returns an empty string for a null connection, an
        /// uninitialised database, empty arguments, or any error, which is logged.
        /// </summary>
        protected string AddTo_Filing_Location(string inputDBName, string inputMoniker, ref int errorcode)
        {
            string sResid = "";
            try
            {
                if (_sqlceConnectionObject != null)
                {
                    if (!_DatabaseInitialized || string.IsNullOrEmpty(inputDBName) || string.IsNullOrEmpty(inputMoniker))
                    {
                        DbAccessLog.Write(LOG_LEVEL.INFO, "cbAccessIman.AddTo_Filing_Location: Invalid parameters");
                    }
                    else
                    {
                        //Get the SID for the database name & moniker
                        sResid = GetFilingLocationSid(inputDBName, inputMoniker);
                        //If SID not returned, insert in locations table
                        if (string.IsNullOrEmpty(sResid))
                        {
                            // The insert runs in a serializable transaction, and the SID is then
                            // read back with the same lookup. Both a newly inserted row and a
                            // duplicate therefore yield the stored SID.
                            using (var sqlcmdInsert = _sqlceConnectionObject.CreateCommand())
                            {
                                using (var sqlTransaction = _sqlceConnectionObject.BeginTransaction(IsolationLevel.Serializable))
                                {
                                    try
                                    {
                                        // Must assign both transaction object and connection 
                                        // to Command object for a pending local transaction
                                        sqlcmdInsert.Connection = _sqlceConnectionObject;
                                        sqlcmdInsert.Transaction = sqlTransaction;

                                        sqlcmdInsert.CommandText =
                                                "INSERT INTO FILING_LOCATIONS(DBName, Moniker) VALUES (@DBName, @Moniker)";
                                        sqlcmdInsert.Parameters.AddWithValue("@DBName", inputDBName);
                                        sqlcmdInsert.Parameters.AddWithValue("@Moniker", inputMoniker);
                                        try
                                        {
                                            DbAccessLog.Write(LOG_LEVEL.INFO, sqlcmdInsert.CommandText);
                                            errorcode = sqlcmdInsert.ExecuteNonQuery();
                                        }
                                        catch (SqlCeException ex)
                                        {
                                            // A 25016 duplicate is ignored and the transaction is
                                            // committed. Any other error reaches the surrounding
                                            // catch, which rolls back, logs the command text and
                                            // rethrows.
                                            if (ex.NativeError != 25016)
                                            {
                                                // 25016 unique constraint exception from SQL Server Compact
                                                throw;
                                            }
                                        }
                                        sqlTransaction.Commit();
                                    }
                                    catch (Exception ex)
                                    {
                                        if (sqlTransaction != null)
                                            sqlTransaction.Rollback();
                                        DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " " + sqlcmdInsert.CommandText + " occured on InsertIntoFiling_Location.");
                                        throw;
                                    }


                                }
                            }
                            //Fetch the newly created DB location SID so that it can be used elsewhere
                            sResid = GetFilingLocationSid(inputDBName, inputMoniker);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrown insert errors end up here and are logged, with sResid still empty from
                // the first lookup.
                DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + ". Error occured on InsertIntoFiling_Location.");
            }
            return sResid;
        }




    }
}
