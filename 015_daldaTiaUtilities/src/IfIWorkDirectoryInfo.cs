/*
 * Two interfaces over directory access. The first mirrors DirectoryInfo and hands back wrapped
 * file and directory objects, so a whole tree can be walked through the interfaces alone. The
 * second holds a DirectorySecurity and reads its access rules.
 */
using System;
using System.IO;
using System.Security.AccessControl;

namespace daldaTia.Utilities
{
    public interface IfIWorkDirectoryInfo
    {
        DirectoryInfo Object { get; }
        bool Exists { get; }
        /// <summary>
        /// DirectoryInfo caches values such as Exists and CreationTime, and Refresh makes it read
        /// them again.
        /// </summary>
        void Refresh();
        IfIWorkFileInfo[] GetFiles();
        IfIWorkFileInfo[] GetFiles(string searchPattern, SearchOption searchOption);
        IfIWorkDirectoryInfo[] GetDirectories();
        IfIWorkDirectoryInfo[] GetDirectories(string searchPattern, SearchOption searchOption);
        string FullName { get; }
        string Name { get; }
        void Delete(bool recursive);
        void Create();
        DateTime CreationTime { get; }
        IfIWorkDirectoryInfo Parent { get; }
        void MoveTo(string destDirName);
    }

    public interface IfIWorkDirectorySecurity
    {
        DirectorySecurity DirSecurity { get; set; }

        AuthorizationRuleCollection GetAccessRules(bool includeExplicit, bool includeInherited);
    }
}
