using System;
using System.IO;

namespace daldaTiaStayExecCommon
{
    /// <summary>
    /// Reads and writes the update mark file, kept in the machine-wide application data folder so
    /// that the writer (telveFen) and the update manager service see the same file.
    /// </summary>
    public static class MarkAccess
    {
        private const string MARK_FILE_NAME = "UpdateMark.txt";

        public static string DataFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "daldaTia", "Work"); }
        }

        public static string MarkFileFullPath
        {
            get { return Path.Combine(DataFolder, MARK_FILE_NAME); }
        }

        /// <summary>
        /// Writes the contents, replacing any earlier mark, and creates the folder when missing.
        /// </summary>
        public static void WriteMarkFile(string markFileFullPath, string markContents)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(markFileFullPath));
            File.WriteAllText(markFileFullPath, markContents);
            Log.Info("Mark file written: " + markFileFullPath);
        }

        /// <summary>
        /// Deletes the mark file; true when no mark file is left.
        /// </summary>
        public static bool EraseMarkFile()
        {
            try
            {
                if (File.Exists(MarkFileFullPath))
                {
                    File.Delete(MarkFileFullPath);
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Error("Mark file not erased: " + e.Message);
                return false;
            }
        }
    }
}
