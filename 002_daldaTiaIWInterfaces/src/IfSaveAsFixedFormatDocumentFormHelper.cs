/*
 * Selects new-version or new-document saving and exposes a description string.
 */
namespace daldaTia.IWInterfaces
{
    public interface IfSaveAsFixedFormatDocumentFormHelper
    {
        void SetSaveAsNewVersion();
        void SetSaveAsNewDocument();        
        string Description { get; }
    }
}
