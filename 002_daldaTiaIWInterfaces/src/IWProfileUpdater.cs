/*
 * Declares UpdateProfile, which takes a file path and three strings and returns an IWDocument.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWProfileUpdater
    {
        IWDocument UpdateProfile(string filePath, string profile, string checkout_info, string workspace_info);
    }
}
