/*
 * Declares a map of link sources with a Saved flag, add-or-update and converted-link adds, stale
 * or full removal, JSON output and Any. FillupLink takes its IWOleLink by ref, so it may replace
 * the caller's reference.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWOleLinkMap
    {
        bool Saved { get; set; }

        bool AddOrUpdateLink(string sourceFullName, IWDocument wdocSource, bool? linkToLatest);

        bool AddConvertedLink(string sourceFullName, IWDocument wdocSource, bool? linkToLatest);

        bool FillupLink(ref IWOleLink link);

        void RemoveStaleLinks(IWOleLink[] activeLinks);

        void RemoveAllLinks();

        string ToJsonString();

        bool Any();
    }
}
