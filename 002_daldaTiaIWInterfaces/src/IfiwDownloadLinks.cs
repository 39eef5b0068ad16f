/*
 * Form over a compound file's source files; the caller sets the available set and reads back the
 * selection.
 */
namespace daldaTia.IWInterfaces
{
    public interface IfiwDownloadLinks : IfiwForm
    {
        string Caption { get; set; }
        IWDocument CompoundFile { get; set; }
        IWObjects AvailableSourceFiles2Download { get; set; }
        IWObjects SelectedFiles4Download { get; }
    }
}
