/*
 * Declares the settings of a local file-open dialog: existence checks, start folder, title,
 * multiple selection and the chosen file name.
 */
namespace daldaTia.IWInterfaces
{
    public interface IfiwLocalOpenFileDialog : IfiwForm
    {
        bool CheckFileExists { get; set; }
        bool CheckPathExists { get; set; }
        string InitialDirectory { get; set; }
        string Title { get; set; }
        bool Multiselect { get; set; }
        string FileName { get; set; }
    }
}
