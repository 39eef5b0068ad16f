/*
 * Describes one document history entry for COM callers: an activity code from
 * IWDocumentHistoryType, plus application, comments, location, pages printed and duration. The
 * user is kept on a separate interface. IWDocumentHistory2 does not inherit IWDocumentHistory, so
 * an object offering both must implement each, and callers reach the user by casting.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Values 0 to 31 are set explicitly, and every later name reuses one of them, so no value
    /// above 31 exists. Example: WorkspaceUploadVersion and IWDHT_CheckInAsNewVersion both hold 7,
    /// so they equal iwHistoryNewVersion and cannot both be case labels in one switch.
    /// </summary>
    [ComVisible(true)]
    public enum IWDocumentHistoryType
    {
        iwHistoryLaunch = 0,
        iwHistoryView = 1,
        iwHistoryCheckOut = 2,
        iwHistoryCheckin = 3,
        iwHistoryEditProfile = 4,
        iwHistoryCloseDoc = 5,
        iwHistoryNewDoc = 6,
        iwHistoryNewVersion = 7,
        iwHistoryChangeSecurity = 8,
        iwHistoryCopyDoc = 9,
        iwHistoryPrint = 10,
        iwHistoryMail = 11,
        iwHistoryEchoSync = 12,
        iwHistoryDeleteDoc = 13,
        iwHistoryPurgeDoc = 14,
        iwHistoryArchiveDoc = 15,
        iwHistoryRestoreDoc = 16,
        iwHistoryReleaseDoc = 17,
        iwHistoryExport = 18,
        iwHistoryModify = 19,
        iwHistoryEditTime = 20,
        iwHistoryShred = 21,
        iwHistoryDeclare = 22,
        iwHistoryMigrate = 23,
        iwHistoryUndeclare = 24,
        iwHistoryReconcile = 25,
        iwHistoryRemoveFromFolder = 26,
        iwHistoryDeleteFolder = 27,
        iwHistoryWorkflowEvent = 28,
        iwHistoryWorkfolowAttach = 29,
        iwHistoryWorkflowDetach = 30,
        iwHistoryViewThumbNail = 31,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        DH_EDIT_COST = iwHistoryEditTime,
        IWDHT_CheckInAsNew = iwHistoryNewDoc,
        IWDHT_CheckInAsNewVersion = iwHistoryNewVersion,
        IW_DH_FILE_PRINT = iwHistoryPrint,
        WorkspaceCheckout = iwHistoryCheckOut,
        WorkspaceCopyVersionTo = iwHistoryCopyDoc,
        WorkspaceModify = iwHistoryModify,
        WorkspaceUploadVersion = iwHistoryNewVersion,
        dhtViewed = iwHistoryView,
        document_desktop_modify = iwHistoryModify,
        document_view = iwHistoryView,
        ecmSendMailHistoryType = iwHistoryMail,
        Export = iwHistoryExport,
        View = iwHistoryView,
        wdhPrint = iwHistoryPrint,
    }

    [ComVisible(true), GuidAttribute("1A9EBDD4-3FF4-45F9-9756-E9986C1AAE42")]
    public interface IWDocumentHistory
    {
        IWDocumentHistoryType activity_code { get; set; }
        string application { get; set; }
        string comments { get; set; }
        string location { get; set; }
        int pages_printed { get; set; }
        /// <summary>
        /// Int64, while the other count, pages_printed, is int; this interface does not fix the
        /// unit of duration.
        /// </summary>
        Int64 duration { get; set; }

    }
    [ComVisible(true), GuidAttribute("30974513-C554-4768-B5EA-EB101878BB40")]
    public interface IWDocumentHistory2
    {
        string user { get; set; }

    }

}
