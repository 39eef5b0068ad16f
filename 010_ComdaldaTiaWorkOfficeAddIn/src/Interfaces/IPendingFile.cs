/*
 * Describes a file by its full name, with flags for read-only, modify-time sync, autoversion after
 * close, new version and clipboard reset.
 */
namespace Com.daldaTia.WorkOfficeAddIn.Interfaces
{
    internal interface IPendingFile
    {
        string FullName { get; set; }
        bool ReadOnly { get; set; }
        bool SyncFileModifyTime { get; set; }
        bool ForceAutoversionAfterClose { get; set; }
        bool NewVersionOrDocument { get; set; }
        bool ResetClipboard { get; set; }
    }
}
