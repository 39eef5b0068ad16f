// The revisions of one co-authored online file, as the worklist's history list shows them.
namespace SolleNix.Extension.CoAuthor
{
    public class OneDriveFileRevisions
    {
        public OneDriveFileRevisions(string localFilePath, OneDriveFileVersion[] versions)
        {
            LocalFilePath = localFilePath;
            Versions = versions ?? new OneDriveFileVersion[0];
        }

        public string LocalFilePath { get; }

        public OneDriveFileVersion[] Versions { get; }
    }
}
