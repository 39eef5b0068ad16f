/*
 * Save-form properties added to IWBaseSaveFormProperties: local and save file names, a NewButton
 * string and a folder type.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWSaveFormProperties : IWBaseSaveFormProperties
    {
        string LocalFileName { get; set; }
        string SaveFileName { get; set; }
        string NewButton { get; set; }
        string FolderType { get; set; }
    }
}
