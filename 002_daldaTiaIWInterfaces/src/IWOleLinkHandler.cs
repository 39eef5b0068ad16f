/*
 * Declares COM-visible OLE link operations on a document. It adds links to an IWDocument or a
 * local file, breaks, selects or retargets a link identified by an IWOleLink plus a link ID,
 * extracts links and the IWOleLinkMap, and writes the map back. UpdateOrChangeLinkSource returns
 * the new link ID through an out parameter.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("FB16146E-8E17-4579-A0EF-AB5ACA0FE459")]
    public interface IWOleLinkHandler
    {
        bool AddOleLink(IWDocument wLinkSourceFile, bool displayAsIcon);
        bool AddLocalLink(string linkSourceFile, bool displayAsIcon);
        bool BreakOleLink(IWOleLink oleLink, string linkId);
        bool SelOleLinkObject(IWOleLink oleLink, string linkId);
        IWOleLink[] ExtractOleLinksFromDocument(IWDocument wdoc);
        IWOleLinkMap ExtractLinkMapFromDocument();
        void WriteLinkMapToDocument(IWOleLinkMap map);
        bool CanUpdateOleLinks();
        bool ContainsOleLink(IWDocument wdoc, out IWOleLinkCounts counts);

        bool UpdateOrChangeLinkSource(IWOleLink oleLink, string linkId, IWDocument newLinkSourceFile, string newLinkSourcePath, out string newLinkId);
    }
}
