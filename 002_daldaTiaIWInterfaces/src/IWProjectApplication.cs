/*
 * Declares file counting, optionally including protected files, and closing a file by name.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWProjectApplication
    {
        int GetFileCount(bool includeProtectedFile);
        bool CloseFile(string fileName);
    }
}
