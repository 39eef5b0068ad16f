/*
 * Host application hooks that count open files, optionally including protected ones, and close a
 * file by name.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWVisioApplication
    {
        int GetFileCount(bool includeProtectedFile);
        bool CloseFile(string fileName);
    }
}
