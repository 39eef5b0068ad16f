/*
 * Declares file counting, comparing and closing, with CanCompare taking the same original and
 * revised paths as Compare.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWPowerPointApplication
    {
        int GetFileCount(bool includeProtectedFile);
        bool CanCompare(string filePathOriginal, string filePathRevised);
        bool Compare(string filePathOriginal, string filePathRevised);
        bool CloseFile(string fileName);
    }
}
