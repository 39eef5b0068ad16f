/*
 * Copies every row of each table in a fixed table list from a SQL Server Compact database into a
 * SQLite database inside one SQLite transaction. MigrateData picks the table list by database kind
 * and calls ProcessTable for each table in turn, stopping at the first table that fails, and
 * commits only when all of them succeeded. ProcessTable reads each source row into a typed DataRow
 * and hands it to InsertRow, which binds it to a prepared INSERT OR IGNORE command from
 * GetInsertCommand. Those commands are cached per table name in a static dictionary that every
 * MigrateData call disposes and empties before returning.
 */
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlServerCe;
using System.Diagnostics;

namespace MigrateDb
{
    public static class DataMigrator
    {
        /// <summary>
        /// Keyed by table name, one prepared command per table, each bound to the destination
        /// connection of the current MigrateData call; the entries must not outlive that
        /// connection.
        /// </summary>
        private static readonly Dictionary<string, SQLiteCommand> CachedInsertCommands = new Dictionary<string, SQLiteCommand>();

        public static bool MigrateData(SqlCeConnection source, SQLiteConnection destination, DbType dbType)
        {
            Log.TraceEnter();
            // When either connection is null no table is processed and this initial true is what
            // gets returned.
            bool bRoot = true;

            if (source != null && destination != null)
            {
                var tables = dbType == DbType.SuggestionDb ? SuggestionDatabase.Tables : WCSDatabase.Tables;

                var stopWatch = new Stopwatch();
                stopWatch.Start();

                // If any table fails, Commit is skipped and disposing the transaction rolls it
                // back, so the destination keeps none of the copied rows.
                using (var transaction = destination.BeginTransaction())
                {
                    foreach (var table in tables)
                    {
                        Log.Info("Processing Table " + table.Name);
                        // ProcessTable catches its own exceptions and reports them as false; the
                        // break leaves all remaining tables unprocessed.
                        bRoot = ProcessTable(table, source, destination);

                        if (!bRoot)
                        {
                            break;
                        }
                    }

                    if (bRoot)
                    {
                        transaction.Commit();
                    }
                }
                stopWatch.Stop();
                Log.Info(string.Format("Time to complete: {0} ms", stopWatch.ElapsedMilliseconds));
            }

            // Let go of all the cached commands and clear the Dictionary
            foreach (var cachedCommand in CachedInsertCommands)
            {
                // Runs whether or not the copy succeeded, because the cached commands belong to a
                // connection the caller is about to close.
                cachedCommand.Value.Dispose();
            }
            CachedInsertCommands.Clear();

            Log.TraceExit();
            return bRoot;
        }

        /// <summary>
        /// Returns true also for an empty source table; returns false only when an exception is
        /// caught, for example when a column named in the table definition is missing from the
        /// source. The DataTable serves only to create rows with the defined column types; rows are
        /// never added to it.
        /// </summary>
        private static bool ProcessTable(Table tb, SqlCeConnection source, SQLiteConnection destination)
        {
            Log.TraceEnter();
            var bRetValue = false;
            try
            {
                var sourceTable = new DataTable();
                foreach (var column in tb.Columns)
                {
                    sourceTable.Columns.Add(column.Name, column.Type);
                }

                using (var command = source.CreateCommand())
                {
                    command.CommandText = $"SELECT * FROM {tb.Name}";
                    Log.Debug(command.CommandText);
                    using (var reader = command.ExecuteResultSet(ResultSetOptions.Scrollable))
                    {
                        if (reader.HasRows)
                        {
                            // Fetched only when rows exist, so empty tables never get an insert
                            // command built or cached.
                            var insertCommand = GetInsertCommand(destination, tb);

                            while (reader.Read())
                            {
                                var sourceRow = sourceTable.NewRow();

                                foreach (var column in tb.Columns)
                                {
                                    // Columns are matched by name, not position, so the source
                                    // column order does not matter; the typed DataColumn converts
                                    // the value on assignment.
                                    sourceRow[column.Name] = reader[column.Name];
                                }
                                InsertRow(insertCommand, sourceRow, tb);
                            }
                        }
                    }
                }
                bRetValue = true;
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Critical, ex, ex.Message);
            }
            Log.TraceExit();
            return bRetValue;
        }

        private static void InsertRow(SQLiteCommand command, DataRow oRow, Table tb)
        {
            Log.TraceEnter();

            var rowsAffected = -1;

            foreach (var column in tb.Columns)
            {
                var parameterName = "@p" + column.Name;
                if (command.Parameters.Contains(parameterName))
                {
                    command.Parameters[parameterName].Value = oRow[column.Name];
                }
                else
                {
                    command.Parameters.Add(parameterName, column.DataType).Value = oRow[column.Name];
                }
            }

            Log.Debug(command.CommandText);

            rowsAffected = command.ExecuteNonQuery();

            if (rowsAffected != 1)
            {
                Log.Error($"{rowsAffected} returned");
            }

            Log.TraceExit();
        }

        private static SQLiteCommand GetInsertCommand(SQLiteConnection connection, Table tb)
        {
            Log.TraceEnter();

            SQLiteCommand command = null;

            if (CachedInsertCommands.ContainsKey(tb.Name))
            {
                command = CachedInsertCommands[tb.Name];
            }
            else
            {
                command = connection.CreateCommand();
                var columnDefinitions = tb.Columns;
                List<string> columnNames = new List<string>();
                List<string> columnParameterNames = new List<string>();

                foreach (var column in columnDefinitions)
                {
                    columnNames.Add(column.Name);
                    var parameterName = "@p" + column.Name;
                    columnParameterNames.Add(parameterName);
                    command.Parameters.Add(parameterName, column.DataType);
                }

                // See https://www.sqlite.org/c3ref/stmt.html and
                // https://stackoverflow.com/questions/11002534/sqlite-insert-if-not-exists-with-unique-on-multiple-columns
                string commandString = "INSERT OR IGNORE INTO " + tb.Name + "(" + string.Join(",", columnNames) + ") VALUES (" + string.Join(",", columnParameterNames) + ");";

                command.CommandText = commandString;
                command.Prepare();

                CachedInsertCommands.Add(tb.Name, command);
            }

            Log.TraceExit();
            return command;
        }
    }
}
