/*
 * Makes sure a database file is at its current path and then runs an external MigrateDb.exe on it.
 * When the current path has no file, MigrateDatabaseIfNeeded copies a file with a fixed
 * alternative name from the database directory, and starts migration only if a file then exists.
 * Migration is skipped when a lock file exists beside the database; otherwise the executable next
 * to this assembly is launched with 0 for the suggestion database or 1 for the other type,
 * optionally waiting for it to finish.
 */
using TORVARO.Common;
using daldaTia.Utilities;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;


namespace TORDETOR
{
    public static class MigrationHelper
    {

        public static void MigrateDatabaseIfNeeded(DatabaseType type, bool block)
        {
            //check if database exist in new location, other try to find in old location
            string path = DatabaseFile.GetFilePath(type);
            if (!File.Exists(path))
            {
                // The fallback name depends on type: one name for Suggestions, another for every
                // other type.
                string file1 = Path.Combine(DatabaseFile.GetDBDir(type), type == DatabaseType.Suggestions ? "torvaRoDB.sdf" : "pelvevioWCSDB.sdf");
                if (File.Exists(file1))
                {
                    try
                    {
                        // With overwrite off and an empty catch, a failed copy leaves the path
                        // missing, so the check below skips migration.
                        File.Copy(file1, path, false);
                    }
                    catch { }
                }
            }

            if (File.Exists(path))
            {
                if (type == DatabaseType.Suggestions)
                    MigrateSuggestionDatabase(block);
                else
                    MigrateWCSDatabase(block);
            }
        }

        private static void MigrateSuggestionDatabase(bool block)
        {
            using (var suggestionDb = DatabaseFactory.GetSuggestionDatabase())
            {
                var db = suggestionDb.DBFilePath;
                // The lock file shares the database path with the extension changed, so db\s.sdf
                // pairs with db\s.lock.
                var lockFile = Path.ChangeExtension(db, "lock");

                if (File.Exists(db) && File.Exists(lockFile))
                    return;

                StartMigrationProcess(0, block);
            }
        }

        private static void MigrateWCSDatabase(bool block)
        {
            using (var wcsDb = DatabaseFactory.GetWCSDatabase())
            {
                var db = wcsDb.DBFilePath;
                var lockFile = Path.ChangeExtension(db, "lock");

                if (File.Exists(db) && File.Exists(lockFile))
                    return;

                StartMigrationProcess(1, block);
            }
        }

        private static void StartMigrationProcess(int arg, bool block)
        {
            // CodeBase is a URI, so it is unescaped to get this assembly's folder, where
            // MigrateDb.exe is expected.
            var url = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            var sMod = Path.Combine(Path.GetDirectoryName(Uri.UnescapeDataString(url.Path)), "MigrateDb.exe");
            

            IfIWorkProcessStartInfo ifProcessStartInfo = IWorkProcessStartInfo.CreateInstance();
            ifProcessStartInfo.UseShellExecute = false;
            ifProcessStartInfo.FileName = sMod;
            // 0 selects the suggestion database and 1 the other, as passed by the two callers.
            ifProcessStartInfo.Arguments = $"{arg}";
                

            var sw = new Stopwatch();
            sw.Start();

            var process = IWorkProcess.StartWithStartInfo(ifProcessStartInfo);

            // Without blocking, the stopwatch measures only the launch, so the logged time does
            // not cover the migration itself.
            if (block)
                process.WaitForExit();
            
            sw.Stop();
            Log.Info($"total migration time: {sw.ElapsedMilliseconds} ms");
        }
    }
}
