using daldaTia.Utilities;
using mibeRex;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace jalvoTra
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    [SuppressMessage("ReSharper", "UnusedMemberHierarchy.Global")]
    public static class WUtility
    {
        /// <summary>
        /// Replace any invalid file name characters in the file name with either an underscore or the character 
        /// specified in "repChar"
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="replaceBlankspace">true to remove the blank space character. If you pass true to this of argument, 
        /// is called "Replace any invalid file name characters in a string with either an underscore or 
        /// the character specified in "repChar" and remove all blank space.
        /// So, The invalid character and blankspace are replaced by "_".
        /// If you only want to remove the invalid file name character, you should pass false to this of argument.</param>
        /// <returns>returns the new file name that contains no invalid file name characters or Empty string.</returns>

        public static string GetReplacedString(string FileName, bool replaceBlankspace)
        {
            return (GetReplacedString(FileName, replaceBlankspace, @"_"));
        }

        /// <summary>
        /// Replace any invalid file name characters in a string with either an underscore or the character "repChar" and 
        /// remove the space character(" ") according to the parameter "replaceBlankspace"
        /// </summary>
        /// <param name="strFullFileName">string to replace theinvalid chars</param>
        /// <param name="replaceBlankspace">if it is true then replace all the space chars else don't remove the space char</param>
        /// <param name="repChar">char to replace the invalid characters</param>
        /// <returns>this string doesn't contains any invalid characters</returns>
        public static string GetReplacedString(string strFullFileName, bool replaceBlankspace, string repChar)
        {
            // Returns null, empty, or a string equal to repChar unchanged.
            if (string.IsNullOrEmpty(strFullFileName) || !string.IsNullOrEmpty(repChar) && strFullFileName == repChar)
                return strFullFileName;

            // Tabs are always replaced, and spaces only when replaceBlankspace is true.
            var charArrayList = new List<char> { '\t' };
            if (replaceBlankspace)
                charArrayList.Add(' ');
            var whiteSpaceArray = charArrayList.ToArray();

            var invalidCharArray = Path.GetInvalidFileNameChars();
            // A repChar that is itself invalid or whitespace becomes "_", which keeps the replace
            // loop from running forever.
            repChar = VerifyCharArray(repChar, whiteSpaceArray, invalidCharArray);

            var ret = strFullFileName;
            GetReplacedString(repChar, whiteSpaceArray, ref ret);
            GetReplacedString(repChar, invalidCharArray, ref ret);

            return ret;
        }

        /// <summary>
        /// Only the first character of repChar is used. Each pass replaces every copy of the found
        /// character, so a run of tabs takes one pass; an empty repChar removes characters one at a
        /// time.
        /// </summary>
        private static void GetReplacedString(string repChar, char[] charArray, ref string ret)
        {
            int index;
            while ((index = ret.IndexOfAny(charArray)) != -1)
            {
                if (string.IsNullOrEmpty(repChar))
                    ret = ret.Remove(index, 1);
                else
                    ret = ret.Replace(ret[index], repChar[0]);
            }
        }

        private static string VerifyCharArray(string repChar, IEnumerable<char> charArray, char[] invalidChars)
        {
            if (!string.IsNullOrEmpty(repChar))
                // Check if the replacement char contains any invalid file name characters and space
                if (repChar.IndexOfAny(charArray.ToArray()) != -1 || repChar.IndexOfAny(invalidChars) != -1)
                    // If the replacement char contains invalid char, then replace it with the "_".
                    repChar = "_";
            return repChar;
        }

        /// <summary>
        /// For a quoted command the first quoted text is the path; for example, "C:\a b\x.exe" /u
        /// gives C:\a b\x.exe. Unquoted input is split at the first whitespace followed by / or,
        /// failing that, by -.
        /// </summary>
        public static string GetFilePathWithoutParameter(string sPath)
        {
            if (string.IsNullOrEmpty(sPath))
                return string.Empty;

            var regex = new Regex("(?<=\")[^\"]+", RegexOptions.None, TimeSpan.FromMilliseconds(100));
            var pathAndParamsList =
                regex.Matches(sPath).Cast<Match>().Select(m => m.Value).ToArray();
            if (pathAndParamsList.Length > 0)
                return pathAndParamsList[0].Trim();

            pathAndParamsList = Regex.Split(sPath, @"(\s+/)", RegexOptions.None, TimeSpan.FromMilliseconds(100));
            if (pathAndParamsList.Length == 1)
                pathAndParamsList = Regex.Split(sPath, @"(\s+-)", RegexOptions.None, TimeSpan.FromMilliseconds(100));

            return pathAndParamsList.Length > 1 ? pathAndParamsList[0].Trim() : sPath;
        }

        public static string GetFilePathAndParameters(string sPath, out string parameters)
        {
            parameters = string.Empty;
            if (string.IsNullOrEmpty(sPath))
                return string.Empty;

            var regex = new Regex("(?<=\")[^\"]+", RegexOptions.None, TimeSpan.FromMilliseconds(100));
            var pathAndParamsList = regex.Matches(sPath).Cast<Match>().Select(m => m.Value)
                .ToArray();
            if (pathAndParamsList.Length > 0)
            {
                // With quotes, parameters is the last piece between quote marks. That is the path
                // itself when only the path is quoted.
                parameters = pathAndParamsList.GetValue(pathAndParamsList.Length - 1).ToString().Trim();
                return pathAndParamsList[0].Trim();
            }

            pathAndParamsList = Regex.Split(sPath, @"(\s+/)", RegexOptions.None, TimeSpan.FromMilliseconds(100));
            if (pathAndParamsList.Length == 1)
                pathAndParamsList = Regex.Split(sPath, @"(\s+-)", RegexOptions.None, TimeSpan.FromMilliseconds(100));

            if (pathAndParamsList.Length <= 1)
                return sPath;

            var fString = pathAndParamsList[0];
            // The parameters keep their leading / or - because the split captures the separator.
            parameters = sPath.Substring(fString.Length).Trim();
            return fString;
        }

        /// <summary>
        /// Resolves the cleanup executable that sits beside this assembly.
        /// </summary>
        public static string GetCleanupExecutableFullName()
        {
            var fPath = Path.GetDirectoryName(new Uri(WorkAssembly.GetExecutingAssembly.Invoke().CodeBase).LocalPath);
            return Path.Combine(fPath, @"imInstallerCleanup.exe");
        }

        /// <summary>
        /// True when the file was there and is deleted.
        /// </summary>
        public static bool DeleteFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !IWorkFile.Exists.Invoke(fileName)) return false;
            IWorkFile.Delete.Invoke(fileName);
            return true;
        }

        #region Func
        /// <summary>
        /// Deletes the folder along with all its contents. The Folder root path should be exactly equal to the arguement passed(case-insensitive).
        /// Reason : Windows supports relative paths where current folder is .. ( two dots). Hence the Directory.Exists funciton returns true
        /// even if you specify ..\ while deleting a folder.
        /// </summary>
        public static Func<string, bool> DeleteFolderAndFiles { get; } = path =>
        {
            if (string.IsNullOrEmpty(path))
                return false;

            WLogger.Info($"Attempt to delete {path}.");
            if (!IWorkDirectory.Exists.Invoke(path))
                return true;
            var tempPath = path.TrimEnd('\\') + @"_temp";
            // A leftover path_temp from an earlier run would block the rename, so it is removed
            // first.
            if (Directory.Exists(tempPath))
                Directory.Delete(tempPath, true);
            WLogger.Info($"Attempt to rename to {tempPath}.");

            // The permission object is built but never demanded or asserted here.
            var fSecurity = new FileIOPermission(PermissionState.Unrestricted);
            fSecurity.AddPathList(FileIOPermissionAccess.AllAccess, tempPath);
            fSecurity.AddPathList(FileIOPermissionAccess.AllAccess, path);
            fSecurity.AllFiles = FileIOPermissionAccess.AllAccess;

            var folder = new DirectoryInfo(path);
            folder.MoveTo(tempPath);

            if (Directory.Exists(tempPath))
                Directory.Delete(tempPath, true);

            if (Directory.Exists(tempPath))
            {
                var oldfolder2 = new DirectoryInfo(tempPath);
                oldfolder2.MoveTo(path);
            }

            return true;
        };
        #endregion
    }
}
