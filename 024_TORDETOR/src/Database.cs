/*
 * Base for password-protected SQLite database files: subclasses supply the directory, file name,
 * type and Initialize logic, while this class builds the connection string, opens connections and
 * drops a hidden lock file beside the database. Setting bIsReadOnly before opening appends
 * read-only mode to the connection string. Dispose releases whatever connection a subclass has
 * stored in m_oConnection.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using TORVARO.Common;

namespace TORDETOR
{
    public abstract class Database : IDisposable
    {
        protected const string SUGGESTION_DB_NAME = "torvaRoDB3.DB";
        protected const string WCS_DB_NAME = "imanWCSDB.DB";
        protected bool m_bInitialized = false;
        protected SQLiteConnection m_oConnection = null;
        protected bool bDisposed = false;
        protected bool bIsReadOnly = false;
        public abstract bool Initialize();
        public abstract DatabaseType DbType { get; }
        protected abstract string DBDir { get; }
        protected abstract string DBFileName { get; }

        /// <summary>
        /// Returns a new instance on every call; callers own it and must dispose it.
        /// </summary>
        public static Database GetSuggestionDatabase()
        {
            return new SuggestionDatabase();
        }

        public virtual WQueryAgentBase Agent { get; }

        /// <summary>
        /// Combines the subclass-provided DBDir and DBFileName, so both must be set before any
        /// connection is opened.
        /// </summary>
        public string DBFilePath => Path.Combine(DBDir, DBFileName);

        protected SQLiteConnection CreateNewDatabase(string password)
        {
            return OpenDatabase(password);
        }

        protected SQLiteConnection OpenDatabase(string password)
        {
            SQLiteConnection oConnection = new SQLiteConnection(
                 $"Data Source={DBFilePath}; Version = 3; DateTimeKind = Utc; " +
                        $"Password = {password}" + (bIsReadOnly ? "; mode=ro" : ""), true);
            // The password is applied through SetPassword as well as through the Password key in
            // the connection string, before Open is called.
            oConnection.SetPassword(password);
            oConnection.Open();
            return oConnection;
        }

        protected void CreateLockFile(string sDBFilePath)
        {
            // The lock file sits beside the database, e.g. torvaRoDB3.DB gives torvaRoDB3.lock.
            string sLockPath = Path.ChangeExtension(sDBFilePath, "lock");

            // An existing lock file is left untouched, so its content is written only when the
            // file is first created.
            if (!File.Exists(sLockPath))
            {
                using (StreamWriter oStreamWriter = new StreamWriter(sLockPath))
                {
                    oStreamWriter.Write("version=3.0");
                }

                File.SetAttributes(sLockPath, FileAttributes.Hidden);
            }
        }

        public bool Initialized => m_bInitialized;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool bDispose)
        {
            if (bDispose && !bDisposed)
            {
                try
                {
                    // Exceptions thrown while disposing the connection are swallowed, so Dispose
                    // never propagates them to the caller.
                    m_oConnection?.Dispose();
                }
                catch { }
            }
        }
    }
}
