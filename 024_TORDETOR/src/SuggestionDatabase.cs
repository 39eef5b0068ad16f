/*
 * Opens or creates the suggestion database and hands out a query agent bound to its connection.
 * Initialize runs under a per-instance lock and calls the migration helper. It then either creates
 * a new file with its tables and a lock file, or backs up the existing file, opens it and upgrades
 * its schema. Failures are logged, so the instance stays uninitialized and the next Agent access
 * tries again. Dispose releases the agent before the connection.
 */
using System;
using System.IO;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using TORVARO.Common;

namespace TORDETOR
{
    public class SuggestionDatabase : Database
    {
        /// <summary>
        /// Built lazily by GetQueryAgent; Agent disposes and clears it after a later successful
        /// initialization so it is rebuilt.
        /// </summary>
        private WQueryAgent m_oQueryAgent;

        /// <summary>
        /// Lets only one thread at a time create or open this instance's file.
        /// </summary>
        private readonly object InstanceLock = new object();

        public SuggestionDatabase() : base() { }

        public SuggestionDatabase(bool isReadOnly) : base()
        {
            bIsReadOnly = isReadOnly;
        }

        public override bool Initialize()
        {
            string dbFilePath = DBFilePath;

            try
            {
                lock (InstanceLock)
                {
                    // A second caller that waited on the lock returns here instead of reopening a
                    // database the first caller has already set up.
                    if (m_bInitialized) return m_bInitialized;
                    
                    MigrationHelper.MigrateDatabaseIfNeeded(
                        TORVARO.Common.DatabaseType.Suggestion, 
                        true);
                    
                    IPasswordManager pwdMgr = PasswordManager.CreateInstance(this);

                    if (!File.Exists(dbFilePath))
                    {
                        // The connection must exist before the tables can be created on it, and
                        // the lock file is written only after both steps succeed.
                        m_oConnection = CreateNewDatabase(pwdMgr.Password);
                        SchemaManager.CreateSuggestionDbTables(m_oConnection);
                        CreateLockFile(dbFilePath);
                    }
                    else
                    {
                        // Backup before opening database
                        BackupManager.CreateBackUp(DBFilePath);
                        
                        // Open existing database
                        m_oConnection = OpenDatabase(pwdMgr.Password);

                        // Upgrade tables to new schema
                        SchemaManager.UpgradeSchemaSuggestionDb(m_oConnection);
                    }

                    // Reached only if nothing above threw, so a failure leaves this false and
                    // Initialize returns false.
                    m_bInitialized = true;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so callers see only the false result.
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "failed to initialize suggestion database");
            }

            return m_bInitialized;
        }

        protected override string DBDir
        {
            get
            {
                string dbDir = TORVARO.Common.Preferences.CustomSuggestionDBPath;

                // A null or empty custom path falls back to a SuggestionDb folder under
                // SysWorkFolder.Root.
                if (string.IsNullOrEmpty(dbDir))
                {
                    dbDir = Path.Combine(
                        SysWorkFolder.Root,
                        "SuggestionDb");
                }

                // 确保目录存在
                if (!Directory.Exists(dbDir))
                {
                    // Every read of this property creates the folder if it is missing.
                    Directory.CreateDirectory(dbDir);
                }

                return dbDir;
            }
        }

        protected override string DBFileName => SUGGESTION_DB_NAME;

        public override TORVARO.Common.DatabaseType DbType => TORVARO.Common.DatabaseType.Suggestion;

        private WQueryAgent GetQueryAgent()
        {
            // Created once and bound to the connection as it stands on first call; Agent drops it
            // when a later initialization succeeds.
            if (m_oQueryAgent == null)
            {
                m_oQueryAgent = WQueryAgent.GetInstance(m_oConnection);
            }
            return m_oQueryAgent;
        }

        public override WQueryAgentBase Agent
        {
            get
            {
                if (!m_bInitialized)
                {
                    m_bInitialized = Initialize();
                    // An agent created before this initialization is bound to the old connection,
                    // so it is dropped to make GetQueryAgent bind a new one.
                    if (m_bInitialized && m_oQueryAgent != null)
                    {
                        m_oQueryAgent.Dispose();
                        m_oQueryAgent = null;
                    }
                }

                return GetQueryAgent();
            }
        }

        protected override void Dispose(bool bDispose)
        {
            // The bDisposed check keeps the agent and connection from being disposed twice.
            if (bDispose && !bDisposed)
            {
                try
                {
                    // Disposing of query agent
                    m_oQueryAgent?.Dispose();

                    // Disposing of SQLite connection
                    m_oConnection?.Dispose();
                }
                catch
                {

                }
            }

            // Any error from the disposals above is ignored, so the base cleanup still runs.
            base.Dispose(bDispose);
            bDisposed = true;
        }
    }
}
