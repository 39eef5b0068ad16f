/*
 * Exposes only the file version string, which is what IfIWorkProcessModule.FileVersionInfo
 * returns.
 */
namespace daldaTia.Utilities
{
    public interface IfIWorkFileVersionInfo
    {
        string FileVersion { get; }
    }
}
