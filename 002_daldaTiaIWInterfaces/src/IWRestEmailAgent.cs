using System;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Uploads emails and reads their profiles.
    /// </summary>
    public interface IWRestEmailAgent : IDisposable
    {
        // will overwrite existing profile if this is an existing document.
        IWDocument UploadEmail(IWObject wDestinationFolder, IWDocument wProfileDoc, string uploadFilePath);

        // Upload email for WCS "BulkUploadEmail" method,  The content of uploaded file will be kept.
        IWDocument WcsBulkUploadEmail(IWObject wDestinationFolder, IWDocument wProfileDoc, string uploadFilePath);

        IWEmailProfile GetEmailProfile(IWObject wObj);
        /// <summary>
        /// Null bounds leave that side of the date range open; overflow is true when more than
        /// limit matches exist.
        /// </summary>
        IWEmailProfile[] GetMailboxSyncCandidates(string database, DateTime? after, DateTime? before, string recicipints, int limit, out Boolean overflow);
    }
}
