/*
 * Interface over System.IO.DirectoryInfo. Object exposes the wrapped instance, and Parent,
 * GetFiles and GetDirectories return work interfaces, so callers can walk folders without raw IO
 * types.
 */
using System.IO;

namespace jalvoTra
{
    public interface IfIWorkDirectoryInfo
    {
        DirectoryInfo Object
        {
            get;
        }
        bool Exists { get; }

        void Refresh();
        string Name { get; }

        string FullName { get; }
        System.DateTime CreationTime { get; }
        
        IfIWorkDirectoryInfo Parent { get; }
        void MoveTo(string path);
        
        IfIWorkFileInfo[] GetFiles();
        /// <summary>
        /// SearchOption picks the top folder alone or every subfolder.
        /// </summary>
        IfIWorkFileInfo[] GetFiles(string searchPattern, SearchOption searchOption);
        IfIWorkDirectoryInfo[] GetDirectories(string searchPattern,SearchOption searchOption);
    }
}
