/*
 * Creates or opens the WCS SQLite database file and hands out a query agent bound to its
 * connection. Initialize runs a migration check and obtains the password, then either creates a
 * new file with its tables and a lock file, or backs up the existing file, opens it and upgrades
 * its schema. The m_bInitialized flag stops these steps from running more than once. Agent calls
 * Initialize on first use and rebuilds the cached agent once initialization succeeds.
 */
using System;
using System.IO;
using TORVARO.Common;
using daldaTia.Utilities;
using daldaTia.iwObjects;

namespace TORDETOR
{
    public class WCSDatabase : Database
    {
        public override DatabaseType DbType { get; } = DatabaseType.WCSdb;

        private WCSQueryAgent m_oQueryAgent = null;

        public WCSDatabase() : base()
        {}

        public override bool Initialize()
        {
            string sDBFilePath = DBFilePath;
            try
            {
                if (!m_bInitialized)
                {
                    // Migration runs before the existence check, so a file produced by migration
                    // is treated as existing and goes through the backup, open and upgrade path.
                    MigrationHelper.MigrateDatabaseIfNeeded(DatabaseType.WCSdb, true);
                    var passwordManager = PasswordManager.CreateInstance(this);

                    if (!File.Exists(sDBFilePath))
                    {	// Create the database
                        m_oConnection = CreateNewDatabase(passwordManager.Password);
                        SchemaManager.CreateWCSDbTables(m_oConnection);
                        CreateLockFile(sDBFilePath);
                    }
                    else
                    {	// Back up the database; open it; and upgrade its schema
                        BackupManager.CreateBackUp(DBFilePath);
                        m_oConnection = OpenDatabase(passwordManager.Password);
                        SchemaManager.UpgradeSchemaWCSDB(m_oConnection);
                    }

                    // Set only after every step has completed; an exception leaves it false so
                    // that a later call tries again, although m_oConnection may already hold a
                    // connection by then.
                    m_bInitialized = true;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Application, ex, "failed to initialize WCS database");
            }
            return m_bInitialized;
        }

        protected override string DBDir
        {
            get
            {
                // A custom folder from preferences takes precedence; otherwise the folder is WCS
                // under the work root, and it is created on any read that finds it missing.
                string sDBFolderPath = Preferences.CustomWCSDBPath;
                if (string.IsNullOrEmpty(sDBFolderPath))
                {
                    sDBFolderPath = Path.Combine(SysWorkFolder.Root, "WCS");
                }

                if (!Directory.Exists(sDBFolderPath))
                {
                    Directory.CreateDirectory(sDBFolderPath);
                }
                return sDBFolderPath;
            }
        }

        protected override string DBFileName
        {
            get { return WCS_DB_NAME; }
        }

        /// <summary>
        /// Builds the agent on first call from whatever m_oConnection holds at that moment and
        /// reuses it after that.
        /// </summary>
        private WCSQueryAgent GetQueryAgent()
        {
            if (m_oQueryAgent == null)
            {
                m_oQueryAgent = WCSQueryAgent.GetInstance(m_oConnection);
            }
            return m_oQueryAgent;
        }

        public override WQueryAgentBase Agent
        {
            get
            {
                // Initialization is lazy; if it fails, the query agent is still built, using
                // whatever m_oConnection holds, and is rebuilt once a later attempt succeeds.
                if (!m_bInitialized)
                {
                    m_bInitialized = Initialize();
                    if (m_bInitialized && m_oQueryAgent != null)
                    {
                        m_oQueryAgent.Dispose();
                        m_oQueryAgent = null;
                    }
                }

                return GetQueryAgent();
            }
        }

        /// <summary>
        /// The agent is disposed before the connection it wraps, and errors from either are ignored
        /// so that base disposal still runs.
        /// </summary>
        protected override void Dispose(bool bDispose)
        {
            if (bDispose && !bDisposed)
            {
                try {
                    m_oQueryAgent?.Dispose();
                    m_oConnection?.Dispose();
                } catch { }
            }
            base.Dispose(bDispose);
            bDisposed = true;
        }

    }
}
