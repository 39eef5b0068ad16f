/*
 * Static file helpers: create a directory, compare two files' write times, and move or copy a file
 * onto a destination that may already exist. Move and copy share one routine chosen by a flag.
 * That routine first renames any existing destination to a ".bak" backup, then deletes the backup
 * on success. If the destination is still missing afterwards, it retries once and then puts the
 * backup back. Failures in that routine are logged and reported as a false result.
 */
using System;
using System.IO;

namespace iwZipHttpServer
{
    public static class FileUtils
    {
        public static void EnsureDirectoryExists(string path)
        {
            // Directory.CreateDirectory also creates any missing parent folders; the check only
            // skips the call when the path is already there.
            if (!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }
        }

        public static bool IsSourceFileNewer(string sourceFile, string destFile)
        {
            daldaTia.Utilities.Log.TraceEnter(0);

            bool ret = false;

            // When both files exist, the result is true only if the source was written strictly
            // later; equal times give false. Example: source 10:05 and destination 10:00 give
            // Compare > 0, so true. Otherwise the result is whether the source exists: a missing
            // destination counts as older, and a missing source gives false.
            if (File.Exists(sourceFile) && File.Exists(destFile)) {
                var srcFileInfo = FileUtils.GetFileInfo(sourceFile);
                var destFileInfo = FileUtils.GetFileInfo(destFile);

                ret = (DateTime.Compare(srcFileInfo.LastWriteTime, destFileInfo.LastWriteTime) > 0);
            } else {
                // only file exists ?
                ret = File.Exists(sourceFile);
            }

            daldaTia.Utilities.Log.TraceExit(0);
            return ret;
        }

        /// <summary>
        /// Wraps the path in a WFileInfo and returns it as IFileInfo; IsSourceFileNewer reads
        /// LastWriteTime through it.
        /// </summary>
        public static IFileInfo GetFileInfo(string path)
        {
            return new WFileInfo(path);
        }

        /// <summary>
        /// try move file (do NOT allow file overwrite)
        /// </summary>
        /// <param name="sourceFile">file to move</param>
        /// <param name="destFile">destination file (NOT directory)</param>
        /// <returns></returns>
        public static bool TryFileMove(string sourceFile, string destFile)
        {
            // Uses the shared routine with DoMove true, so the source path is gone once it reaches
            // destFile.
            return _TryFileMoveOrCopy(sourceFile, destFile, true);
        }

        public static bool TryFileCopy(string sourceFile, string destFile)
        {
            // Same routine with DoMove false; the source stays where it is.
            return _TryFileMoveOrCopy(sourceFile, destFile, false);
        }

        /// <summary>
        /// Try to move / copy the file safely.
        /// makes a backup ".bak" file before overwrite
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="destFile"></param>
        /// <param name="DoMove"></param>
        /// <returns>return "true" if the operation was successful</returns>
        private static bool _TryFileMoveOrCopy(string sourceFile, string destFile, bool DoMove)
        {
            daldaTia.Utilities.Log.TraceEnter(0);

            bool successful = false;

            // The backup name is the destination plus ".bak", e.g. cache.dat becomes
            // cache.dat.bak. It holds the previous destination only while the operation runs.
            String backupFile = destFile + ".bak";

            // move or copy the file
            if (File.Exists(sourceFile)) {
                try {
                    // In debug builds the assert reports a leftover backup next to an existing
                    // destination. The check below then deletes that backup so the destination can
                    // be renamed onto its name.
                    System.Diagnostics.Debug.Assert(false == (File.Exists(backupFile) && File.Exists(destFile)),
                        "There should be no backup file when there is a destination file");

                    if (File.Exists(backupFile) && File.Exists(destFile)) {
                        File.Delete(backupFile);
                    }

                    // ok to delete existing destFile
                    if (File.Exists(destFile)) {
                        // The old destination is renamed rather than deleted, so it can be
                        // restored. This also frees the path, because File.Move and File.Copy
                        // without overwrite throw when the target exists.
                        File.Move(destFile, backupFile);
                    }

                    // Move the file
                    if (DoMove) {
                        File.Move(sourceFile, destFile);
                    } else {
                        File.Copy(sourceFile, destFile);
                    }

                    // success
                    successful = true;
                }
                catch (Exception e) {
                    // Any exception, including one from renaming the old destination, ends up
                    // here; successful stays false and the finally block handles recovery.
                    daldaTia.Utilities.Log.Error("TryCopyFile file error: ", e);
                }
                finally {
                    // Runs whether or not the try block threw. If destFile exists the backup is no
                    // longer needed and is deleted, with errors only logged; otherwise the
                    // original move or copy is retried, and if that fails the backup is moved back
                    // to destFile.
                    if (File.Exists(destFile)) {
                        // 1) The copied file exists in its desired location - Success! 
                        //    Erase the backup
                        if (File.Exists(backupFile)) {
                            TryFileDelete(backupFile);
                        }


                    } else if ((!_SafeFileMoveOrCopy(sourceFile, destFile, DoMove)) &&
                                 (!_SafeFileMove(backupFile, destFile)))
                    {
                        // 2) The destination file is missing, try safe move or copy one more time
                        System.Diagnostics.Debug.WriteLine("Safe move or copy failed. ");
                        // Reached only when destFile is missing and both the retry and the restore
                        // failed. If either succeeds this block is skipped and successful keeps
                        // its earlier value, which is false when the try block threw.
                        daldaTia.Utilities.Log.Error("Severe Caching error: Unable to recover cache file");
                        successful = false;
                    }
                }
            }

            daldaTia.Utilities.Log.TraceExit(0);
            // When the source does not exist nothing is touched and the result is false.
            return successful;
        }

        /// <summary>
        /// Errors such as a locked file are logged instead of thrown. File.Delete on a path that
        /// does not exist does not throw.
        /// </summary>
        public static void TryFileDelete(string file)
        {
            try {
                File.Delete(file);
            }
            catch (Exception e) {
                daldaTia.Utilities.Log.Error("Delete file error: " + file, e);
            }
        }

        #region internal helpers

        private static bool _SafeFileMoveOrCopy(string sourceFile, string destFile, bool DoMove)
        {
            // Picks the retry helper that matches the original operation.
            return DoMove ? _SafeFileMove(sourceFile, destFile) : _SafeFileCopy(sourceFile, destFile);
        }

        private static bool _SafeFileMove(string sourceFile, string destinationFile)
        {
            bool successful = false;

            try {
                File.Move(sourceFile, destinationFile);
                // Success means the destination now exists, not merely that no exception occurred.
                successful = File.Exists(destinationFile);
            }
            catch (Exception e) {
                daldaTia.Utilities.Log.Error("Move file error: ", e);
            }

            return successful;
        }

        private static bool _SafeFileCopy(string sourceFile, string destinationFile)
        {
            bool successful = false;

            try {
                // File.Copy without the overwrite flag throws when destinationFile exists; that is
                // logged and gives false.
                File.Copy(sourceFile, destinationFile);
                successful = File.Exists(destinationFile);
            }
            catch (Exception e) {
                daldaTia.Utilities.Log.Error("Copy file error: ", e);
            }

            return successful;
        }
        #endregion
    }
}
