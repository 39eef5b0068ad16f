using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace daldaTia.Utilities
{
    /// <summary>
    /// File and file name helpers. None of them throws: failures are logged and give the
    /// "not found"/empty answer. Callers also hold an instance for IsdaldaTiaTempFile.
    /// </summary>
    public class FileUtil
    {
        /// <summary>
        /// The answers of FileExists.
        /// </summary>
        public static class FileExistResult
        {
            public const int invalidPath = -1;
            public const int fileNotExisted = 0;
            public const int fileExisted = 1;
            public const int directoryExisted = 2;
        }

        private static readonly string[] ReservedNames =
            { "CON", "PRN", "AUX", "NUL", "COM1", "COM2", "COM3", "COM4", "COM5", "COM6", "COM7", "COM8", "COM9",
              "LPT1", "LPT2", "LPT3", "LPT4", "LPT5", "LPT6", "LPT7", "LPT8", "LPT9" };

        /// <summary>
        /// FileExistResult.fileExisted (1) for a file, directoryExisted for a folder, fileNotExisted
        /// when nothing is there, invalidPath for an empty or malformed path.
        /// </summary>
        public static int FileExists(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                return FileExistResult.invalidPath;
            if (File.Exists(path))
                return FileExistResult.fileExisted;
            return Directory.Exists(path) ? FileExistResult.directoryExisted : FileExistResult.fileNotExisted;
        }

        /// <summary>
        /// Deletes the file, read-only or not; true when no file is left.
        /// </summary>
        public static bool DeleteFile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                    File.Delete(path);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Warn("File not deleted: " + path, ex);
                return false;
            }
        }

        /// <summary>
        /// True for a whole number, e.g. "42" (not "4-2", "4.2" or "").
        /// </summary>
        public static bool IsNumeric(string value)
        {
            return !string.IsNullOrWhiteSpace(value) && long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
        }

        /// <summary>
        /// True when the file exists and another handle keeps it from being opened exclusively.
        /// </summary>
        public static bool IsInUse(string path)
        {
            if (!File.Exists(path))
                return false;
            try
            {
                using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public static bool IsReadOnly(string path)
        {
            try
            {
                return File.Exists(path) && (File.GetAttributes(path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds the attribute to the file's attributes.
        /// </summary>
        public static bool ChangeFileAttribute(string path, FileAttributes attribute)
        {
            try
            {
                File.SetAttributes(path, File.GetAttributes(path) | attribute);
                return true;
            }
            catch (Exception ex)
            {
                Log.Warn("File attribute not set: " + path, ex);
                return false;
            }
        }

        /// <summary>
        /// The size in bytes; -1 when the file is not there.
        /// </summary>
        public static long FileSize(string path)
        {
            try
            {
                return File.Exists(path) ? new FileInfo(path).Length : -1;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// e.g. 512 B, 12 KB, 1.5 MB.
        /// </summary>
        public static string GetFormattedFileSize(long size)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double value = size;
            int unit = 0;
            while (value >= 1024 && unit < units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            return (unit == 0 ? value.ToString("0", CultureInfo.CurrentCulture) : value.ToString("0.#", CultureInfo.CurrentCulture)) + " " + units[unit];
        }

        /// <summary>
        /// Copies the file, creating the target folder; a read-only target is replaced when overwrite is set.
        /// </summary>
        public static bool FileCopy(string source, string target, bool overwrite)
        {
            try
            {
                EnsureDirectoryExists(target, true);
                if (overwrite && File.Exists(target))
                    File.SetAttributes(target, FileAttributes.Normal);
                File.Copy(source, target, overwrite);
                return true;
            }
            catch (Exception ex)
            {
                Log.Warn("File not copied: " + source + " -> " + target, ex);
                return false;
            }
        }

        /// <summary>
        /// Copies the files of a folder into another, and its subfolders too when copySubFolders is set.
        /// </summary>
        public static void CopyFolder(string source, string target, bool copySubFolders)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
                FileCopy(file, Path.Combine(target, Path.GetFileName(file)), true);
            if (copySubFolders)
            {
                foreach (string folder in Directory.GetDirectories(source))
                    CopyFolder(folder, Path.Combine(target, Path.GetFileName(folder)), true);
            }
        }

        /// <summary>
        /// Creates the folder; with isFilePath the path names a file and its folder is created.
        /// </summary>
        public static bool EnsureDirectoryExists(string path, bool isFilePath)
        {
            try
            {
                string folder = isFilePath ? Path.GetDirectoryName(path) : path;
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                return true;
            }
            catch (Exception ex)
            {
                Log.Warn("Folder not created for: " + path, ex);
                return false;
            }
        }

        public static string GetFileDirectory(string path)
        {
            return string.IsNullOrEmpty(path) ? string.Empty : Path.GetDirectoryName(Path.GetFullPath(path));
        }

        public static string GetExtension(string path)
        {
            try { return Path.GetExtension(path) ?? string.Empty; }
            catch { return string.Empty; }
        }

        public static string GetFileNameWithoutExtension(string path)
        {
            try { return Path.GetFileNameWithoutExtension(path) ?? string.Empty; }
            catch { return string.Empty; }
        }

        public static string GetPathRoot(string path)
        {
            try { return Path.GetPathRoot(path) ?? string.Empty; }
            catch { return string.Empty; }
        }

        /// <summary>
        /// A new empty file in the temp folder.
        /// </summary>
        public static string GetTempFileName()
        {
            return Path.GetTempFileName();
        }

        /// <summary>
        /// Office owner files (~$x.docx), other ~ files and .tmp files.
        /// </summary>
        public static bool IsTempFile(string path)
        {
            string name = Path.GetFileName(path ?? string.Empty);
            return name.StartsWith("~") || string.Equals(GetExtension(name), ".tmp", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True for a file in the client's temp work folder (temp\daldaTia\Work), where copies of
        /// open documents are made.
        /// </summary>
        public bool IsdaldaTiaTempFile(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;
            string folder = Path.Combine(Path.GetTempPath(), "daldaTia", "Work").Replace('\\', '/').TrimEnd('/') + "/";
            return path.Replace('\\', '/').StartsWith(folder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True when text contains value, ignoring case; false when either is empty.
        /// </summary>
        public static bool StringExists(string value, string text)
        {
            return !string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(text)
                && text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// The MD5 of the file's content as lower-case hex; empty when the file can't be read.
        /// </summary>
        public static string GetFileChecksum(string path)
        {
            try
            {
                using (var md5 = MD5.Create())
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    return string.Concat(md5.ComputeHash(stream).Select(b => b.ToString("x2")));
                }
            }
            catch (Exception ex)
            {
                Log.Debug("No checksum for " + path + ": " + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// A file of the recent list: not hidden or system, not a temp file (when skipTempFiles),
        /// of an extension in includeFilter (".docx", "*.docx" or "docx"; none given: any), and
        /// created or written in the last numberOfDays days before now.
        /// </summary>
        public static bool ShouldHandleLocalFile(FileInfo file, bool skipTempFiles, List<string> includeFilter, long numberOfDays, DateTime now)
        {
            if (file == null || !file.Exists || (file.Attributes & (FileAttributes.Hidden | FileAttributes.System)) != 0)
                return false;
            if (skipTempFiles && IsTempFile(file.Name))
                return false;
            if (includeFilter != null && includeFilter.Count > 0
                && !includeFilter.Any(f => string.Equals("." + (f ?? string.Empty).TrimStart('*', '.'), file.Extension, StringComparison.OrdinalIgnoreCase)))
                return false;

            DateTime latest = file.LastWriteTime > file.CreationTime ? file.LastWriteTime : file.CreationTime;
            return numberOfDays <= 0 || latest >= now.AddDays(-numberOfDays);
        }

        /// <summary>
        /// Replaces the characters a file name may not hold, and tabs, by replacement (empty:
        /// removes them).
        /// </summary>
        public static string GetReplacedString(string value, string replacement)
        {
            return Replace(value, Path.GetInvalidFileNameChars().Union(new[] { '\t', '\\', '/', ':', '*', '?', '"', '<', '>', '|' }), replacement);
        }

        /// <summary>
        /// A valid file name: invalid characters and tabs become '_'; with replaceBlankspace spaces
        /// too; with trimEnd trailing dots and spaces go, as Windows drops them from names.
        /// </summary>
        public static string GetReplacedString(string value, bool replaceBlankspace = true, bool trimEnd = true)
        {
            string result = GetReplacedString(value, "_");
            if (replaceBlankspace)
                result = result.Replace(' ', '_');
            return trimEnd ? result.TrimEnd('.', ' ') : result;
        }

        private static string Replace(string value, IEnumerable<char> chars, string replacement)
        {
            if (string.IsNullOrEmpty(value))
                return value ?? string.Empty;
            var builder = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (chars.Contains(c))
                    builder.Append(replacement);
                else
                    builder.Append(c);
            }
            return builder.ToString();
        }

        /// <summary>
        /// A workspace name usable as a folder name: trimmed, and prefixed with '_' when it is a
        /// reserved device name (CON, NUL, COM1, ...). Empty for no name.
        /// </summary>
        public static string WorkspaceReservedPrefixes(string workspaceName)
        {
            string name = (workspaceName ?? string.Empty).Trim();
            if (name.Length == 0)
                return string.Empty;
            string stem = name.Split('.')[0].Trim();
            return ReservedNames.Contains(stem, StringComparer.OrdinalIgnoreCase) ? "_" + name : name;
        }

        /// <summary>
        /// A valid folder name of at most maxLength characters.
        /// </summary>
        public static string GetValidDirectoryName(string name, int maxLength)
        {
            string result = GetReplacedString(name, false, true);
            if (maxLength > 0 && result.Length > maxLength)
                result = result.Substring(0, maxLength).TrimEnd('.', ' ');
            return result;
        }

        /// <summary>
        /// The path itself when no file is there, else "name(n).ext" with the first free n.
        /// </summary>
        public static string GetUniqueFileName(string path)
        {
            if (!File.Exists(path))
                return path;
            string folder = Path.GetDirectoryName(path) ?? string.Empty;
            string name = Path.GetFileNameWithoutExtension(path);
            string ext = Path.GetExtension(path);
            for (int n = 1; ; n++)
            {
                string candidate = Path.Combine(folder, name + "(" + n + ")" + ext);
                if (!File.Exists(candidate))
                    return candidate;
            }
        }

        /// <summary>
        /// The file of an OLE link id "file!item": the part before the first '!' after the folder.
        /// </summary>
        public static string JustFileOfLink(string linkId)
        {
            if (string.IsNullOrEmpty(linkId))
                return string.Empty;
            string link = linkId.Trim().Trim('"');
            int folderEnd = Math.Max(link.LastIndexOf('\\'), link.LastIndexOf('/'));
            int bang = link.IndexOf('!', folderEnd + 1);
            return bang < 0 ? link : link.Substring(0, bang);
        }

        /// <summary>
        /// The local time of a UTC time (a time already local is kept). A property so tests can replace it.
        /// </summary>
        public static Func<DateTime, DateTime> LocalTimeFromUtc { get; set; } = utc =>
            utc.Kind == DateTimeKind.Local || utc == DateTime.MinValue || utc == DateTime.MaxValue
                ? utc
                : DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime();

        /// <summary>
        /// When the file is open elsewhere (or useTempFolder is set and it is in use), a copy in a
        /// fresh temp folder that can be imported; else the file itself.
        /// </summary>
        public static string GetValidImportableFile(string path, bool useTempFolder = false)
        {
            if (!useTempFolder && !IsInUse(path))
                return path;
            string target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), Path.GetFileName(path));
            return FileCopy(path, target, true) ? target : path;
        }

        #region file associations (HKEY_CLASSES_ROOT)

        /// <summary>
        /// The program type (ProgID) registered for the file's extension, e.g. Excel.Sheet.12; empty when none.
        /// </summary>
        public static string GetFileTypeByExt(string path)
        {
            string ext = GetExtension(path);
            if (string.IsNullOrEmpty(ext))
                return string.Empty;
            return RegistryHandler.GetStringValue(Registry.ClassesRoot, ext, string.Empty, string.Empty);
        }

        /// <summary>
        /// The command of the verb for files of the extension; with exeOnly just the program's path.
        /// Empty when no program is registered.
        /// </summary>
        public static string GetExecFileAssociatedToExtension(string extension, string verb, bool exeOnly)
        {
            string progId = GetFileTypeByExt("x" + extension);
            if (string.IsNullOrEmpty(progId))
                return string.Empty;
            string command = RegistryHandler.GetStringValue(Registry.ClassesRoot, progId + @"\shell\" + verb + @"\command", string.Empty, string.Empty);
            return exeOnly ? ExeOfCommand(command) : command;
        }

        /// <summary>
        /// The icon file and index registered for the file's type (DefaultIcon "file,index").
        /// </summary>
        public static bool GetIconPath(string fileName, out string iconPath, out int iconIndex)
        {
            iconPath = string.Empty;
            iconIndex = 0;
            string progId = GetFileTypeByExt(fileName);
            if (string.IsNullOrEmpty(progId))
                return false;
            string icon = RegistryHandler.GetStringValue(Registry.ClassesRoot, progId + @"\DefaultIcon", string.Empty, string.Empty);
            if (string.IsNullOrEmpty(icon))
                return false;
            int comma = icon.LastIndexOf(',');
            if (comma > 0 && int.TryParse(icon.Substring(comma + 1), out int index))
            {
                iconIndex = index;
                icon = icon.Substring(0, comma);
            }
            iconPath = Environment.ExpandEnvironmentVariables(icon.Trim().Trim('"'));
            return true;
        }

        /// <summary>
        /// Whether the application opens files of the extension: its registered program's name
        /// holds the application's name (e.g. "excel" for EXCEL.EXE). The answer is also put in
        /// isSupported.
        /// </summary>
        public static bool IsFileTypeSupported(string applicationName, string extension, ref bool isSupported)
        {
            string exe = GetExecFileAssociatedToExtension(extension, "open", true);
            isSupported = !string.IsNullOrEmpty(exe) && !string.IsNullOrEmpty(applicationName)
                && Path.GetFileNameWithoutExtension(exe).IndexOf(applicationName, StringComparison.OrdinalIgnoreCase) >= 0;
            return isSupported;
        }

        private static string ExeOfCommand(string command)
        {
            command = Environment.ExpandEnvironmentVariables(command ?? string.Empty).Trim();
            if (command.StartsWith("\""))
            {
                int end = command.IndexOf('"', 1);
                return end > 0 ? command.Substring(1, end - 1) : command.Trim('"');
            }
            int exe = command.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            return exe > 0 ? command.Substring(0, exe + 4) : command.Split(' ')[0];
        }

        #endregion
    }
}
