/*
 * Implements IFileSystem over the real disk; File.Exists yields false rather than throwing for
 * null, empty or inaccessible paths.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace iwZipHttpServer
{
    [ExcludeFromCodeCoverage]
    public class FileSystem : IFileSystem
    {
        public bool FileExists(string filename)
        {
            return File.Exists(filename);
        }
    }
}
