using IWINTERFACENAMESPACE = daldaTia.IWInterfaces;

namespace Com.daldaTia.iwCommandUtilities
{
    /// <summary>
    /// Reads the OLE links (legacy and custom XML part) that a stored document holds; WOLELinkManager is its one implementation.
    /// </summary>
    public interface IWOLELinkManager
    {
        IWINTERFACENAMESPACE.IWDocument MainDocument { get; }
        string GetLinksFromFile();
        string GetLinksFromOpenedWordFile();
        string GetLinksFromOpenedExcelFile();
        string GetLinksFromOpenedPowerPointFile();
        IWINTERFACENAMESPACE.IWObjects GetLinkedPartialDocuments(out string links);
        bool ShouldUpdateLinks();
    }
}
