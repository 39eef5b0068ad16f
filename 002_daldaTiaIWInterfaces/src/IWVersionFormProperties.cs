/*
 * Save-form properties extended with a document ID for version forms.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWVersionFormProperties : IWBaseSaveFormProperties
    {
        string DocID { get; set; }
    }
}
