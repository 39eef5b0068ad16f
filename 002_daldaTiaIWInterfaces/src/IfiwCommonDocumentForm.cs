/*
 * Form that returns its document output parameters as a read-only string.
 */
namespace daldaTia.IWInterfaces
{
    public interface IfiwCommonDocumentForm : IfiwForm
    {
        string DocumentOutputParameters { get; }
    }
}
