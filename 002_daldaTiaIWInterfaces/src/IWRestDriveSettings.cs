/*
 * Read-only drive settings: a native root path, a version string and a single-document sync flag.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWRestDriveSettings
    {
        string NativeRootPath { get; }
        string Version { get; }
        bool SyncSingleDocument { get; }
    }
}
