/*
 * Migrates one or both local databases from SQL Server Compact files to SQLite files. A named
 * local mutex keeps runs apart: a second instance waits until the first releases it. For each
 * database kind, MigrateData skips the work when a lock file already marks it as done. Otherwise
 * it opens the source by trying three password sources in turn, backs up and recreates the SQLite
 * file with a fresh schema, updates the source schema, copies the data through DataMigrator and
 * writes the lock file only after a successful copy. With no argument both kinds are migrated, "0"
 * selects the suggestion database, "1" the WCS database, and any other argument does nothing.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlServerCe;
using System.IO;
using System.Threading;

using TORDETOR;
using TORVARO.Common;

using daldaTia.Utilities;

namespace MigrateDb
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // Created with initial ownership, so a new mutex is already held by this process;
            // otherwise WaitOne acquires it, and either way the ReleaseMutex in finally matches a
            // held mutex.
            using (var mutex = new Mutex(true, @"Local\{2778EE3B-0F75-4B53-A7FA-F7F4B25DA04D}", out var createdNew))
            {
                try
                {
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }

                    if (args.Length == 0)
                    {
                        MigrateData(DbType.SuggestionDb);
                        MigrateData(DbType.WCSDb);
                    }
                    else
                    {
                        // Only the first argument is read; for example "1" migrates WCS only,
                        // while "2" or "abc" leaves both databases untouched.
                        if (int.TryParse(args[0], out var dbTypeInt))
                        {
                            if (dbTypeInt == 0)
                            {
                                MigrateData(DbType.SuggestionDb);
                            }
                            else if (dbTypeInt == 1)
                            {
                                MigrateData(DbType.WCSDb);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.PublishException(ExceptionType.Critical, e, string.Empty);
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// The source is opened before the destination, and the destination is only created when
        /// the source opened, so an existing SQLite file is not backed up and deleted when there is
        /// nothing to copy from. Exceptions are logged here, so one failing database kind does not
        /// stop the next.
        /// </summary>
        private static void MigrateData(DbType dbType)
        {
            try
            {
                if (MigrationRequired(dbType))
                {
                    var migrated = false;

                    using (var source = GetSourceDb(dbType))
                    {
                        using (var destination = source != null ? GetDestinationDb(dbType) : null)
                        {
                            if (source != null && destination != null)
                            {
                                // Schema updates, plus the repair job for the suggestion database,
                                // run on the source before copying, so the copied rows already
                                // carry their effects.
                                if (dbType == DbType.SuggestionDb)
                                {
                                    SqlCeSchemaUpdater.UpdateSchema(source);
                                    RepairJob1.GetInstance(source).Run();
                                }
                                else
                                {
                                    SqlCeSchemaUpdater.UpdateWCSSchema(source);
                                }
                                migrated = DataMigrator.MigrateData(source, destination, dbType);
                            }
                        }
                    }

                    // This runs even when a connection could not be opened. In that case migrated is
                    // false and no lock file is written.
                    PostMigration(migrated, dbType);
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Critical, e, "database migration failed!");
            }
        }

        /// <summary>
        /// An existing SQLite file is backed up and then deleted so that the tables are always
        /// created from scratch. Table creation is committed in its own transaction before any data
        /// is copied.
        /// </summary>
        private static SQLiteConnection GetDestinationDb(DbType type)
        {
            SQLiteConnection connection = null;
            var database = (type == DbType.SuggestionDb ? DatabaseFactory.GetSuggestionDatabase() : (Database)DatabaseFactory.GetWCSDatabase());
            var dbFilePath = database.DBFilePath;

            if (File.Exists(dbFilePath))
            {
                BackupManager.CreateBackUp (dbFilePath);
                // Delete old dbs before migrating data
                File.Delete (dbFilePath);
            }

            connection = OpenSqliteConnection(database);

            using (var transaction = connection.BeginTransaction())
            {
                if (type == DbType.SuggestionDb)
                {
                    SchemaManager.CreateSuggestionDbTables(connection);
                }
                else
                {
                    SchemaManager.CreateWCSDbTables(connection);
                }
                transaction.Commit();
            }

            return connection;
        }

        /// <summary>
        /// Returns null when the source file does not exist or every password attempt fails. The
        /// attempts go in order: the credential manager, then text decrypted from a file with the
        /// same path and a ".key" extension, then a fixed fallback; a failed attempt logs a
        /// critical exception before the next one is tried.
        /// </summary>
        private static SqlCeConnection GetSourceDb(DbType type)
        {
            SqlCeConnection connection = null;
            var filePath = DatabaseFile.GetFilePath(GetDBType(type));
            if (File.Exists(filePath))
            {
                /// First try to get PW from the credential manager
                var password = CredentialMgr.RetrievePassword(GetDBType (type));
                if (!string.IsNullOrEmpty(password))
                {
                    connection = OpenSqlCeConnection(filePath, password);
                }
                /// If that doesn't work, try to get PW from an obfuscated key file
                if (connection == null)
                {
                    password = KeyFile.DecryptAllText(Path.ChangeExtension(filePath, ".key"));
                    if (!string.IsNullOrEmpty(password))
                    {
                        connection = OpenSqlCeConnection(filePath, password);
                    }
                    /// If that doesn't work, try the default password
                    if (connection == null)
                    {
                        connection = OpenSqlCeConnection(filePath, "<default-password>");
                    }
                }
            }
            return connection;
        }

        /// <summary>
        /// The password comes from PasswordManager and is passed both in the connection string and
        /// through SetPassword before opening. Open failures are logged, not thrown, and any
        /// connection that did not reach the Open state is returned as null.
        /// </summary>
        private static SQLiteConnection OpenSqliteConnection(TORDETOR.Database database)
        {
            var pw = PasswordManager.CreateInstance(database).Password;
            var filePath = database.DBFilePath;
            var connection = new SQLiteConnection("Data Source=" + filePath + "; Version = 3; DateTimeKind = Utc; Password = " + pw);
            try
            {
                connection.SetPassword(pw);
                connection.Open();
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Critical, e, e.Message);
            }

            if (connection.State != ConnectionState.Open)
            {
                return null;
            }
            return connection;
        }

        /// <summary>
        /// Opens with the platform default encryption mode; as with SQLite, a failure is logged and
        /// yields null instead of throwing.
        /// </summary>
        private static SqlCeConnection OpenSqlCeConnection(string sFilePath, string sPw)
        {
            var connection = new SqlCeConnection("Data Source=" + sFilePath + ";encryption mode=platform default;Password=" + sPw);
            try
            {
                connection.Open();
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.Critical, e, e.Message);
            }

            if (connection.State != ConnectionState.Open)
            {
                return null;
            }
            return connection;
        }
        private static DatabaseType GetDBType(DbType type)
        {
            return type == DbType.SuggestionDb ? DatabaseType.Suggest : DatabaseType.WCS;
        }

        /// <summary>
        /// Migration is needed unless both the SQLite file and its lock file exist; for "x.db" the
        /// lock file is "x.lock". Removing either file causes the next run to back up and replace
        /// the SQLite file.
        /// </summary>
        private static bool MigrationRequired(DbType type)
        {
            var retVal = true;
            var database = (type == DbType.SuggestionDb ? DatabaseFactory.GetSuggestionDatabase() : (Database)DatabaseFactory.GetWCSDatabase());
            using (database)
            {
                var dbFile = database.DBFilePath;
                var lockFile = Path.ChangeExtension(dbFile, "lock");

                if (File.Exists(dbFile) && File.Exists(lockFile))
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Writes the lock file, hidden, only after a successful migration, so a failed run is
        /// tried again next time. A lock file that already exists is left as it is.
        /// </summary>
        private static void PostMigration(bool migrated, DbType type)
        {
            Log.TraceEnter();
            if (migrated)
            {
                var database = (type == DbType.SuggestionDb ? DatabaseFactory.GetSuggestionDatabase() : (Database)DatabaseFactory.GetWCSDatabase());
                using (database) /// Use "using" to dispose of "database" on exit of the method
                {
                    var lockFile = Path.ChangeExtension(database.DBFilePath, "lock");

                    if (!File.Exists(lockFile))
                    {
                        using (var sw = new StreamWriter(lockFile))
                        {
                            sw.Write("version=3.0");
                        }
                        File.SetAttributes(lockFile, FileAttributes.Hidden);
                    }
                }
            }
            Log.TraceExit();
        }
    }
}
