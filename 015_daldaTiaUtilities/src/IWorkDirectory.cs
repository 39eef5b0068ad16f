/*
 * Runs static System.IO.Directory operations through delegate members, most of them settable
 * properties that can be reassigned; Delete is a readonly field. Exists rejects a null or empty
 * path before it reaches the file system. CreateDirectory and GetAccessControl return this
 * library's wrapper objects rather than the framework types, and CopyDirectory hands the copy to
 * FileUtil.CopyFolder.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    // https://docs.microsoft.com/en-us/dotnet/api/system.io.directory?view=netframework-4.7.2
    public static class IWorkDirectory
    {
        public static Func<string, bool> Exists { get; set; } = (string path) =>
        {
            // A null or empty path gives false without calling Directory.Exists.
            return !String.IsNullOrEmpty(path) && Directory.Exists(path);
        };

        public static readonly Action<string> Delete = (path) =>
        {
            // Directory.Delete without the recursive flag throws on a directory that still has
            // contents; RecursiveDelete below removes the contents as well.
            Directory.Delete(path);
        };

        public static Action<string> RecursiveDelete { get; set; } = (path) =>
        {
            Directory.Delete(path, true);
        };

        /// <summary>
        /// The new DirectoryInfo is wrapped, so callers work through IfIWorkDirectoryInfo.
        /// </summary>
        public static Func<string, IfIWorkDirectoryInfo> CreateDirectory { get; set; } = (path) =>
        {
            return new IWorkDirectoryInfo(Directory.CreateDirectory(path));
        };

        /// <summary>
        /// Copy the contents of a folder to another folder.
        /// </summary>
        public static Action<string, string, bool> CopyDirectory { get; set; } = (source, destination, copysubfolder) =>
        {
            FileUtil.CopyFolder(source, destination, copysubfolder);
        };

        public static Func<string, IfIWorkDirectorySecurity> GetAccessControl { get; set; } = (path) =>
        {  
            return new WorkDirectorySecurity(path);  
        };
    }
}
