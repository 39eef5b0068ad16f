/*
 * Save form seeded with a starting document, profile and folder type; it reports the saved file
 * name.
 */
namespace daldaTia.IWInterfaces
{
    public interface IfiwFileSaveForm : IfiwForm
    {
        string SavedFileName { get; set; }
        string StartingDoc { get; set; }
        string StartingProfile { get; set; }
        string FolderType { get; set; }
    }
}
