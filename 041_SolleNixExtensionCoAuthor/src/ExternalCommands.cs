/*
 * Declares four event handler delegates, each taking a sender and one notification argument class.
 * The command interfaces expose events of three of these types.
 */
namespace SolleNix.Extension.CoAuthor
{
    public delegate void WUserLookupNotificationHandler(object sender, WUserLookupNotificationArgs e);
    public delegate void WFileCompareNotificationHandler(object sender, WFileCompareNotificationArgs e);
    public delegate void WCheckinAsNewDocumentNotificationHandler(object sender, WCheckinAsNewDocumentNotificationArgs e);
    public delegate void WDocumentNotificationHandler(object sender, WDocumentNotificationArgs e);
}
