/*
 * Declares a folder shortcut, itself an IWFolder, that stores its target's database, ID, types and
 * workspace type, and yields an IWFolder from Resolve.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWFolderShortcut : IWFolder, IWObject
    {
        IWFolder Resolve();
        string TargetDatabase { get; set; }
        string TargetFolder_Type { get; set; }
        string TargetID { get; set; }
        string TargetSubType { get; set; }
        WSTypes TargetWStype { get; set; }
    }
}
