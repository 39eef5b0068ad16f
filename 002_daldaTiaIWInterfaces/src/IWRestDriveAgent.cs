using System;
using System.Threading.Tasks;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Access to the drive service that syncs documents to local paths.
    /// </summary>
    public interface IWRestDriveAgent : System.IDisposable
    {
        bool TakeOffline(string docDrivePath);
        IWRestDriveSettings GetDriveSettings();

        IWDriveDocument GetDocument(string docDrivePath);
        IWDriveDocument[] GetDocument(IWObject wObj);

        bool IsIntegratedOleLinkingFeatureSupported { get; }
        /// <summary>
        /// Async form of the flag above, so the UI thread is not blocked on the server round trip.
        /// </summary>
        Task<bool> IsIntegratedOleLinkingFeatureSupportedAsync();

        /// <summary>
        /// syncId is later passed to GetDocumentSyncStatus to poll the result.
        /// </summary>
        EnumDriveSyncResultCode SyncDocument(IWDocument wDoc, out string syncId);
        EnumDriveSyncResultCode SyncDocument(IWDocument wDoc, Boolean prompt, out string syncId);

        //Returns false means failure to connect to drive server or timeout. When return true please assume sync process complete and check syncedDriveDocs or wDocPath to determine sync result.
        Boolean GetDocumentSyncStatus(string syncId, out IWDriveDocument[] syncedDriveDocs);

        bool UpdateDocumentContentType(string docDrivePath, string contentType);
        bool UpdateDocumentContentType(IWObject wObj, string contentType);
    }
}
