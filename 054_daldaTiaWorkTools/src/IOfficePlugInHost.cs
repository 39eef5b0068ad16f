/*
 * Declares Office host events for sending and sharing, plus a method that opens a document from a
 * link string.
 */
namespace daldaTia.Work.Tools
{
    public interface IOfficePlugInHost
    {
        event WSendAttachmentEventHandler SendAsAttachment;
        event WOfficeEventHandler SendAsLink;
        event WOfficeEventHandler SendAsPdf;
        event WOfficeEventHandler CoauthoringShare;

        void OpenDocumentFromLink(string iwl);
    }
}
