/*
 * Read-only search view column: a profile attribute and an int width, returned in arrays by
 * GetWorkspaceSearchViewSetting.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWViewColumn
    {
        WSProfileAttributeID AttributeID { get; }
        int Width { get; }
    }
}
