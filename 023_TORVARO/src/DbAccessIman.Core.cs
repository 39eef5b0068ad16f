using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using PasswordProtection;
using TORDETOR;
using TORVARO.Common;

namespace TORVARO
{
    /// <summary>
    /// The connection, construction and first-use set-up of the SQL CE database (suggestion or
    /// WCS): the file is made with its tables on first use, an existing one gets its schema
    /// brought up to date. Its password comes from the credential store, else from the key file
    /// beside it, else a new random one, and is stored back in both.
    /// </summary>
    public partial class DbAccessIman
    {
        private const int MaxPasswordLength = 32;

        private readonly DatabaseType m_eDatabaseType;
        private readonly Mutex m_oMutex = new Mutex(false);
        private readonly object m_oInitLock = new object();
        private SqlCeConnection _sqlceConnectionObject = null;
        private bool _DatabaseInitialized = false;
        private bool bDisposed = false;

        /// <summary>The order in which suggestion queries are tried; the first with rows wins.</summary>
        private readonly ArrayList _QueryOrder = new ArrayList
        {
            QueryContext.Luggage_Tag, QueryContext.Conversation_Thread, QueryContext.Sender, QueryContext.Subject
        };

        /// <summary>Monikers of the locations the last suggestion search returned.</summary>
        private readonly List<string> listMonikers = new List<string>();

        private static readonly int[] LookupFields = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 29, 30 };

        /// <summary>The {0} most recently filed locations with their details, newest first.</summary>
        private static readonly string RECENT_LOCATIONS_QUERY =
            "SELECT TOP ({0}) LOC.FolderPath, LOC.FolderName, LOC.FiledTime, LOC.SID AS LocationId, LOC.WSName, LOC.Client, LOC.Matter, " +
            "LOC.DBName, LOC.Moniker, LOC.Accessed AS Frequency, LOC.WorkspaceID, LOC.DefaultSecurity, " +
            "CM1.CustomDescription AS ClientDescription, CM2.CustomDescription AS MatterDescription, " +
            string.Concat(LookupFields.Select(n => $"C{n}.Alias AS C{n}ALIAS, C{n}.Description AS C{n}DESC, ")) +
            "WS.CDATA13, WS.CDATA14, WS.CDATA15, WS.CDATA16, WS.CLONG17, WS.CLONG18, WS.CLONG19, WS.CLONG20, " +
            "WS.CDATE21, WS.CDATE22, WS.CDATE23, WS.CDATE24, WS.CBOOL25, WS.CBOOL26, WS.CBOOL27, WS.CBOOL28, " +
            "SB.Alias AS SUBCLASS, SB.Description AS SUBCLASS_DESC, OWN.Alias AS OWNER, OWN.Description AS OWNER_DESC " +
            "FROM LOCATIONS LOC LEFT JOIN CUSTOM_DATA CM1 ON LOC.CLIENT_SID = CM1.SID LEFT JOIN CUSTOM_DATA CM2 ON LOC.MATTER_SID = CM2.SID " +
            "LEFT JOIN WORKSPACE WS ON LOC.WORKSPACE_SID = WS.SID " +
            string.Concat(LookupFields.Select(n => $"LEFT JOIN CUSTOM_DATA{n} C{n} ON WS.CDATA{n} = C{n}.SID ")) +
            "LEFT JOIN SUBCLASS_DATA SB ON WS.SUBCLASS = SB.SID LEFT JOIN OWNER_DATA OWN ON LOC.OWNER_SID = OWN.SID " +
            "ORDER BY LOC.FiledTime DESC";

        /// <summary>DATABASE_VERSION holds the version with a '.' separator.</summary>
        private static readonly IFormatProvider _info = CultureInfo.InvariantCulture;

        public DbAccessIman() : this(DatabaseType.Suggestion)
        {
        }

        public DbAccessIman(DatabaseType databaseType)
        {
            m_eDatabaseType = databaseType;
        }

        public string DBFilePath => DatabaseFile.GetFilePath(m_eDatabaseType);

        public bool Initialize()
        {
            return _DatabaseInitialized || InitializeDb();
        }

        protected bool InitializeDb()
        {
            lock (m_oInitLock)
            {
                if (_DatabaseInitialized)
                    return true;
                try
                {
                    string filePath = DBFilePath;
                    string connectionString = "Data Source=" + filePath + ";encryption mode=platform default;Password=" + GetPassword(filePath);
                    bool bNewDatabase = !File.Exists(filePath);
                    if (bNewDatabase)
                    {
                        using (var engine = new SqlCeEngine(connectionString))
                        {
                            engine.CreateDatabase();
                        }
                    }
                    _sqlceConnectionObject = new SqlCeConnection(connectionString);

                    if (m_eDatabaseType == DatabaseType.WCSdb)
                    {
                        _sqlceConnectionObject.Open();
                        SqlCeSchemaUpdater.UpdateWCSSchema(_sqlceConnectionObject);
                    }
                    else if (bNewDatabase)
                    {
                        CreateDatabaseTables();
                    }
                    else
                    {
                        _sqlceConnectionObject.Open();
                        UpdateDBSchema();
                    }
                    _sqlceConnectionObject.Close();
                    _DatabaseInitialized = true;
                }
                catch (Exception ex)
                {
                    DbAccessLog.Write(LOG_LEVEL.ERROR, ex.Message + " was encountered while initializing the database.");
                    _sqlceConnectionObject?.Dispose();
                    _sqlceConnectionObject = null;
                }
                return _DatabaseInitialized;
            }
        }

        /// <summary>Brings the tables of the open suggestion database up to the current schema.</summary>
        protected void UpdateDBSchema()
        {
            SqlCeSchemaUpdater.UpdateSchema(_sqlceConnectionObject);
        }

        private string GetPassword(string filePath)
        {
            string keyFilePath = Path.ChangeExtension(filePath, ".key");
            string password = CredentialMgr.RetrievePassword(m_eDatabaseType);
            bool overwrite = false;
            if (string.IsNullOrEmpty(password))
            {
                password = KeyFile.DecryptAllText(keyFilePath);
                overwrite = true;
            }
            if (string.IsNullOrEmpty(password))
            {
                password = CryptoPassword.CreateRandomPassword(MaxPasswordLength);
            }
            CredentialMgr.StorePassword(password, m_eDatabaseType, overwrite);
            KeyFile.WriteEncrypted(password, keyFilePath);
            return password;
        }
    }
}
