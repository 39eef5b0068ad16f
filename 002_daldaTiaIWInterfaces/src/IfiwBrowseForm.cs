/*
 * Browse form that adds a settable multi-select flag.
 */
namespace daldaTia.IWInterfaces
{
    public interface IfiwBrowseForm : IfiwForm
    {
        bool Multiselect { get; set; }
    }
}
