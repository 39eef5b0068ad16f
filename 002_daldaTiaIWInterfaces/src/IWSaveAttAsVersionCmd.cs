/*
 * Settings for saving a local file as a version of a server document; callers set the inputs and
 * the form flags, then read ReturnedVersion.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWSaveAttAsVersionCmd
    {
        string FileFullName { get; set; }
        IWDocument ServerDocument { get; set; }

        IWDaldaTiaServer CurrentServer { get; set; }

        bool DeleteFilePostNewVersion { get; set; }
        bool ShowBrowseForm { get; set; }
        bool ShowNewVersionForm { get; set; }

        IWDocument ReturnedVersion { get; }
    }
}
