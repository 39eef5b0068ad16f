/*
 * Disposable agent for document work against a REST server. It reads documents, profiles, security
 * and checkout info keyed by an IWObject, and it checks out, downloads, checks in, versions and
 * unlocks them. Calls that change server state report a bool, while create, copy and check-in
 * calls return an IWDocument for the result.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWRestDocumentAgent : IDisposable
    {
        IWDocument GetDocument(IWObject wObj);
        /// <summary>
        /// The two flags ask for operations and checkout info to be included; the one-argument
        /// overload has no way to request them.
        /// </summary>
        IWDocument GetDocument(IWObject wObj, bool alwaysIncludeOperations, bool alwaysIncludeCheckoutInfo);
        IWDocument GetDocumentProfile(IWObject wObj);
        /// <summary>
        /// Query parameters come from an IWRestQuery, which enumerates name/value string pairs.
        /// </summary>
        IWDocument[] GetDocuments(string database, IWRestQuery query);

        IWCheckoutInfo GetDocumentCheckoutInfo(IWObject wObj);
        bool UpdateDocumentCheckoutInfo(IWDocument wDoc);

        IWDocumentSecurity GetDocumentSecurity(IWObject wObj);

        bool UpdateDocumentCheckoutPath(IWDocument wDoc, string newCheckoutPath);

        bool UpdateDocumentHistory(IWDocument wDoc, IWDocumentHistory history);
        /// <summary>
        /// The array overload sends several history entries in one call.
        /// </summary>
        bool UpdateDocumentHistory(IWDocument wDoc, IWDocumentHistory[] histories);

        IWDocument CreateNewVersion(IWDocument wDoc, string uploadFilePath, string auditComments, Boolean keepLocked); // CreateNewVersion can't be used to create daldatia email
        /// <summary>
        /// Takes the original object and a separate profile document, unlike the overload above,
        /// which uses one IWDocument for both.
        /// </summary>
        IWDocument CreateNewVersion(IWObject wOriginal, IWDocument wDocProfile, string uploadFilePath, string auditComments, Boolean keepLocked);

        // if the retrieved document is not checked out when CheckoutDocument is attempted, the agent may invoke "Save As function"
        bool CheckoutDocument(IWDocument wDoc, IWCheckoutInfo wDocCheckoutInfo);

        IWDocument CheckinDocument(IWDocument wDoc, string uploadFilePath, Boolean keepLocked);
        IWDocument CheckinDocument(IWDocument wDoc, string uploadFilePath, string checkinComments, Boolean keepLocked);

        bool UnlockDocument(IWDocument wDoc);
        
        bool DownloadDocument(IWDocument wDoc, string downloadFilePath, IWEnumAttemptFileOperation op);
        /// <summary>
        /// Checkout info is passed by ref, so the caller's variable can be replaced by what the
        /// call produces.
        /// </summary>
        bool CheckoutAndDownloadDocument(IWDocument wDoc, ref IWCheckoutInfo wDocCheckoutInfo);

        IWOptionKeys GetDocumentOperations(IWObject wObj);
        void EnableCaching(bool enable);
        bool UpdateDocumentProfile(IWDocument wDoc);

        IWDocument CreateDocumentCopy(IWObject wDestinationFolder, IWDocument wOriginalDoc);
        IWDocument CreateNewDocument(IWObject wDestinationFolder, IWDocument wProfileDoc, string uploadFilePath, string auditComments, Boolean keepLocked);
        bool RelateFixedFormatDocument(IWDocument wSourceDoc, IWDocument wDestinationDoc);

        string GetVirtualDocument(string database);
        string GetVirtualVersion(IWObject wObj);
        object[] GetDocumentPath(IWObject wObj);
        string GetLatestVersionId(IWObject wObj);
    }
}
