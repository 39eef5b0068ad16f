/*
 * Form with a maximum count, an untyped data source and a group-selection flag.
 */
namespace daldaTia.IWInterfaces
{
    public interface IfiwEmailRenameForm : IfiwForm
    {
        int MaxCount { get; set; }
        object DataSource { get; set; }
        bool IsGroupSelected { get; set; }
    }
}
