using System;

namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Wrapper around a stored document. The Checkin methods return the document object that
    /// results, which can differ from this one when a new version is created.
    /// </summary>
    public interface IfIWorkDocument : IfIWorkObject
    {
        /// <summary>
        /// The document object
        /// </summary>
        object DocumentObject { get; }

        /// <summary>
        /// Can checkout the document
        /// </summary>
        bool CanCheckout { get; }

        /// <summary>
        /// Document checked out
        /// </summary>
        bool IsCheckedOut { get; }

        /// <summary>
        /// Document checked out by Co-authoring 
        /// </summary>
        bool IsCoAuthorCheckedOut { get; }

        /// <summary>
        /// Document is checked out by current user
        /// </summary>
        bool IsCheckedOutByMe { get; }

        /// <summary>
        /// Checkout the document to certain local path
        /// </summary>
        /// <param name="localCheckoutPath">the local path to keep the checked out file</param>
        void CheckoutTo(string localCheckoutPath);

        /// <summary>
        /// Checkout the document to certain local path
        /// </summary>
        /// <param name="localCheckoutPath">the local path to keep the checked out file</param>
        /// <param name="checkoutComment">the checkout comment</param>
        void CheckoutTo(string localCheckoutPath, string checkoutComment);

        /// <summary>
        /// Checkout the document to certain local path
        /// </summary>
        /// <param name="localCheckoutPath">the local path to keep the checked out file</param>
        /// <param name="checkoutComment">the checkout comment</param>
        /// <param name="dueDate">the estimated check in date</param>
        void CheckoutTo(string localCheckoutPath, string checkoutComment, DateTime dueDate);

        /// <summary>
        /// Return the checkout path for co-authoring, or empty if not checked out by co-authring.
        /// the value is undefined if not checked out by co-authoring
        /// </summary>
        string CoAuthorCheckoutPath { get; }

        /// <summary>
        /// Return the checkout file name for co-authoring, or empty if not checked out by co-authring.
        /// the value is undefined if not checked out by co-authoring
        /// </summary>
        string CoAuthorCheckoutFileName { get; }

        /// <summary>
        /// To be used by Share command to create before-share-version, 
        /// or source of revision compare, and edit file in running app
        /// </summary>
        string CoAuthorOneDriveCheckoutPath { get; }

        /// <summary>
        /// To be used by Revision Compare to create source of revision compare, and edit file in running app
        /// Get local path to where the co-authoring modified document was checked out to, or empty if not 
        /// checked out. The value is undefined if not checked out.
        /// </summary>
        string IntegratedCheckoutPath { get; }

        /// <summary>
        /// To be used by Revision Compare to create source of revision compare, and edit file in running app
        /// Get checkout file name of the modified document was checked out to, or empty if not 
        /// checked out. The value is undefined if not checked out.
        /// </summary>
        string IntegratedCheckoutFileName { get; }

        /// <summary>
        /// Update the checkout path of a given document if checked out
        /// </summary>
        /// <param name="newCheckoutPath">the new checkout path</param>
        void UpdateCheckoutPath(string newCheckoutPath);

        /// <summary>
        /// The work library object
        /// </summary>
        IfIWorkLibrary Library { get; }

        /// <summary>
        /// Checkin the document as new version.
        /// </summary>
        /// <param name="checkinFilePath">the path to be checked in. Make sure it is different than current checkout path.</param>
        IfIWorkDocument CheckinAsNewVersionFrom(string checkinFilePath);

        /// <summary>
        /// Checkin the document as new version.
        /// </summary>
        /// <param name="checkinFilePath">the path to be checked in. Make sure it is different than current checkout path.</param>
        IfIWorkDocument CheckinAsNewVersionFrom(string checkinFilePath, string checkinComment);

        /// <summary>
        /// Checkin the document as new version.
        /// </summary>
        /// <param name="checkinFilePath">the path to be checked in. Make sure it is different than current checkout path.</param>
        /// <param name="keepCheckedOut">keep the checkout status</param>
        IfIWorkDocument CheckinAsNewVersionFrom(string checkinFilePath, string checkinComment, bool keepCheckedOut);

        /// <summary>
        /// Checkin the document and replace the original
        /// </summary>
        /// <param name="checkinFilePath">the path to be checked in. Make sure it is different than current checkout path.</param>
        IfIWorkDocument CheckinReplaceOriginalFrom(string checkinFilePath);

        /// <summary>
        /// Checkin the document and replace the original
        /// </summary>
        /// <param name="checkinFilePath">the path to be checked in. Make sure it is different than current checkout path.</param>
        /// <param name="checkinComment">the checkin commnet</param>
        IfIWorkDocument CheckinReplaceOriginalFrom(string checkinFilePath, string checkinComment);

        /// <summary>
        /// Checkin the document and replace the original
        /// </summary>
        /// <param name="checkinFilePath">the path to be checked in. Make sure it is different than current checkout path.</param>
        /// <param name="keepCheckedOut">keep the checkout status</param>
        IfIWorkDocument CheckinReplaceOriginalFrom(string checkinFilePath, string checkinComment, bool keepCheckedOut);

        /// <summary>
        /// Get the Co-authoring Owner of the document
        /// </summary>
        IfIWorkUser CoAuthoringOwner { get; }

        /// <summary>
        /// Document's links (NRL, IWL)
        /// </summary>
        IfIWorkDocumentLink DocumentLink { get; }

        /// <summary>
        /// Will unlock and check in the document, if previously locked by the calling instance
        /// </summary>
        bool Unlock();

        /// <summary>
        /// Is this the latest version of the document
        /// </summary>
        bool IsLatestVersion { get; }

        /// <summary>
        /// Get the latest version of the document
        /// </summary>
        IfIWorkDocument LatestVersion { get; }

        /// <summary>
        /// The file extension of the document
        /// </summary>
        string FileExtension { get; }

        /// <summary>
        /// Adds an entry to the document's history to record a co-authoring edit.
        /// </summary>
        void CoAuthorAddVersionHistory(string comment);
        /// <summary>
        /// WhereUsed is the raw host object, and WhereUsedDescription is its text form.
        /// </summary>
        string WhereUsedDescription { get; }
        object WhereUsed { get; }
        /// <summary>
        /// CheckedoutPath and CheckoutPath are separate members. Find out which one a caller needs
        /// before swapping them.
        /// </summary>
        string CheckedoutPath { get; }
        /// <summary>
        /// Copies the document's security settings into the given permissions object, which the
        /// method fills in place.
        /// </summary>
        void ConvertSecurityToPermissions(IfIWorkUserPermissions permissions);
        /// <summary>
        /// Adds an entry to the document's history to record a view.
        /// </summary>
        void CoAuthorAddViewHistory(string comment);
        /// <summary>
        /// Get the Co-authored Document
        /// </summary>
        IfIWorkDocument CoAuthoredVersion { get; }
        /// <summary>
        /// Removes local portable copies of the document.
        /// </summary>
        void CleanupPortable();
        bool CanView { get; }
        bool CanEdit { get; }
        void Refresh();
        string Description { get; }
        /// <summary>
        /// Version and Number together identify one document revision.
        /// </summary>
        long Version { get; }
        long Number { get; }
        long Size { get; }
        DateTime CheckoutTime { get; }
        string CheckoutPath { get; }

        /// <summary>
        /// profileID is a host profile field ID. The caption for it comes from
        /// IfIWorkLibrary.ProfileCaption.
        /// </summary>
        object GetProfileValueByID(int profileID);
    }
}
