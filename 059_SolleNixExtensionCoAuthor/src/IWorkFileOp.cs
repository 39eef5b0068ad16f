/*
 * Static file helpers for the co-authoring code. Most are exposed as settable delegate properties,
 * so each can be swapped for another implementation. Move and Copy verify the source and create
 * the destination folder through EnsureFolderExistence before acting. The two wait helpers poll
 * once per second until a file length or a folder's file count stops changing or the timeout
 * passes.
 */
using daldaTia.Utilities;
using System;
using System.IO;

namespace SolleNix.Extension.CoAuthor
{
    static public class IWorkFileOp
    {
        /// <summary>
        /// get a user-friendly file size string representation
        /// </summary>
        /// <param name="lenBytes">file size in bytes</param>
        /// <returns>formatted size string</returns>

        public static string GetFormattedFileLength(Int64 lenBytes)
        {
            // Divides by 1024 until the value is below 1024 or the GB step is reached. For
            // example, 1536 gives "1.50 KB", and 1023 gives "1023.00 B".
            float len = lenBytes;

            if (len < 1024.0)
                return String.Format("{0:F2} B", len);
            len /= 1024.0F;

            if (len < 1024.0)
                return String.Format("{0:F2} KB", len);
            len /= 1024.0F;

            if (len < 1024.0)
                return String.Format("{0:F2} MB", len);
            len /= 1024.0F;

            // Values of 1024 GB or more are still shown in GB.
            return String.Format("{0:F2} GB", len);
        }

        /// <summary>
        /// Move file from srcFilePath to destFilePath
        /// </summary>

        public static Action<string, string> Move
        {
            get;
            set;
        } = (srcFilePath, destFilePath) =>
        {
            // Throws ArgumentOutOfRangeException when the source is missing, and
            // InvalidOperationException when the destination folder cannot be created.
            if (!IWorkFile.Exists(srcFilePath))
            {
                throw new ArgumentOutOfRangeException("srcFilePath", "source file does not exist");
            }

            // false, false means the argument is a file path, whose directory is created if absent
            // and is never recreated.
            if (!EnsureFolderExistence(destFilePath, false, false))
            {
                throw new InvalidOperationException("cannot create destination folder path");
            }

            IWorkFile.Move(srcFilePath, destFilePath);

            return;
        };

        /// <summary>
        /// Copy file from srcFilePath to destFilePath
        /// </summary>
        ///
        public static Action<string, string> Copy
        {
            get;
            set;
        } = (srcFilePath, destFilePath) =>
        {
            if (!IWorkFile.Exists(srcFilePath))
            {
                throw new ArgumentOutOfRangeException("srcFilePath", "source file does not exist");
            }

            if (!EnsureFolderExistence(destFilePath, false, false))
            {
                throw new InvalidOperationException("cannot create destination folder path");
            }

            // true allows overwriting an existing destination file.
            IWorkFile.Copy(srcFilePath, destFilePath, true);

            return;
        };

        public static Func<string, bool> InUse
        {
            get;
            set;
        } = (string filePath) =>
        {
            // Tries to open the file for read-write with no sharing. Any IOException counts as in
            // use. FileNotFoundException derives from IOException, so a missing file also yields
            // true, and other exception types propagate.
            IfIWorkFileStream iStream = null;
            try
            {
                /*
                 * open file for reading and writing, allow no sharing
                 */
                iStream = IWorkFileStream.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                /*
                 * if we failed to open it with r/w access and no sharing, it means the file is in use
                 */
                return true;
            }
            finally
            {
                if (iStream != null)
                    iStream.Close();
            }

            return false;
        };

        /// <summary>
        /// Arguments are the path, whether it is already a folder path, and whether an existing
        /// folder is deleted recursively and recreated. It returns false instead of throwing when
        /// any step fails.
        /// </summary>
        public static Func<string, bool, bool, bool> EnsureFolderExistence
        {
            get;
            set;
        } = (fullName, isFolderPath, forceRecreate) =>
        {
            try
            {
                /*
                 * if it's not folder path, indicated that the 'fullName' argument contains the file name
                 * of the folder; then we have to get the containing folder path from the file path
                 */
                string folderPath = isFolderPath ? fullName : Path.GetDirectoryName(fullName);

                bool folderExists = IWorkDirectory.Exists(folderPath);
                if (folderExists)
                {
                    if (forceRecreate)
                    {
                        IWorkDirectory.RecursiveDelete(folderPath);
                        folderExists = false;
                    }
                }

                if (!folderExists)
                {
                    IWorkDirectory.CreateDirectory(folderPath);
                }
                return true;
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
            }

            return false;
        };

        public static Func<string, string> RemoveFileExtension
        {
            get;
            set;
        } = (filePath) =>
        {
            // ChangeExtension with "" leaves a trailing dot, which TrimEnd removes. For example,
            // "C:\a\b.docx" becomes "C:\a\b." and then "C:\a\b".
            return Path.ChangeExtension(filePath, "").TrimEnd(new char[] { '.' });
        };

        /// <summary>
        /// Returns true once two consecutive samples of an existing file report the same length. It
        /// returns false when the timeout passes first.
        /// </summary>
        public static Func<string, int, bool> WaitForFileWritingComplete
        {
            get;
            set;
        } = (fullName, msTimeout) =>
        {
            bool bTimeout = true;

            DateTime strtTime = IWorkDateTime.Now();
            IfIWorkFileInfo iFileInfo = IWorkFileInfo.CreateInstance(fullName);
            // Starting at -1 means the first sample of an existing file can never count as stable,
            // so success takes at least two samples, about two seconds.
            Int64 backupFileLen = -1;
            do
            {
                IWorkThread.Sleep(1000);
                iFileInfo.Refresh();
                if (iFileInfo.Exists)
                {
                    if (iFileInfo.Length == backupFileLen)
                    {
                        bTimeout = false;
                        break;
                    }

                    // A sample where the file is missing keeps the previous length instead of
                    // resetting it.
                    backupFileLen = iFileInfo.Length;
                }
            }
            while ((int)(IWorkDateTime.Now() - strtTime).TotalMilliseconds <= msTimeout);

            // Example: with a 5000 ms timeout, sampling continues about once per second until the
            // elapsed time exceeds 5000 ms.
            return !bTimeout;
        };

        public static Func<string, int, bool> WaitForFolderWritingComplete
        {
            get;
            set;
        } = (folderPath, msTimeout) =>
        {
            bool bTimeout = true;

            DateTime strtTime = IWorkDateTime.Now();
            IfIWorkDirectoryInfo iDirInfo = IWorkDirectoryInfo.CreateInstance(folderPath);
            // Same scheme as WaitForFileWritingComplete, using the folder's file count. A folder
            // that stays empty counts as stable on the second sample.
            int numBackupFiles = -1;
            do
            {
                IWorkThread.Sleep(1000);
                iDirInfo.Refresh();

                IfIWorkFileInfo[] iFilesInfo = iDirInfo.GetFiles();
                if(iFilesInfo.Length == numBackupFiles)
                {
                    bTimeout = false;
                    break;
                }

                numBackupFiles = iFilesInfo.Length;
            }
            while ((int)(IWorkDateTime.Now() - strtTime).TotalMilliseconds <= msTimeout);

            return !bTimeout;
        };

        public static Func<string, bool, IfIWorkIcon> GetShellIcon
        {
            get;
            set;
        } = (fileExt, smallIcon) =>
        {
            NativeMethods.SHFILEINFO shfi;
            // Leading dots are trimmed, so ".docx" and "docx" build the same temporary name
            // "foo.docx".
            string tmpFile = Path.Combine(IWorkPath.GetTempPath(), string.Format("foo.{0}", fileExt.TrimStart(new char[] { '.' })));
            NativeMethods.SHGFI infoFlags = smallIcon ? NativeMethods.SHGFI.SmallIcon : NativeMethods.SHGFI.LargeIcon;

            // UseFileAttributes lets the shell choose an icon from the extension alone, so the
            // temporary file need not exist.
            IWorkNativeMethods.SHGetFileInfo(tmpFile,
                                             0,
                                             out shfi,
                                             (uint) IWorkMarshal.SizeOf(typeof(NativeMethods.SHFILEINFO)),
                                             NativeMethods.SHGFI.Icon | NativeMethods.SHGFI.ShellIconize | infoFlags | NativeMethods.SHGFI.UseFileAttributes
                                            );

            return IWorkIcon.FromHandle(shfi.hIcon);
        };
    }
}
