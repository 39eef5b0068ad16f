using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    #region [File Form Enum]
    /// <summary>
    /// Values are passed across COM as integers, so the existing numbers must stay fixed.
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumFormType
    {
        iwUnknown = 0,
        iwBrowseForm = 1,
        iwFileOpenForm = 2,
        iwFileSaveForm = 3,
        iwPortableFileOpenForm =4,
        iwPortableFileSaveForm = 5,
        iwNewVersionForm = 6,
        iwPortableNewVersionForm = 7
    }
    #endregion

    #region [File Filter Enum]
    [ComVisible(true)]
    [GuidAttribute("9DC9AF54-B96B-47CE-B92C-94FBC413088D")]
    public enum IWEnumFileFilterType
    {
        Unknown = 0,
        Winword = 1,
        Excel = 2,
        PowerPoint = 3,
        Visio = 4,
        Project = 5,
        PDF = 6
    }

    #endregion

    #region [File Operation Enum]
    [ComVisible(true)]
    public enum IWEnumFileOperation
	{
		/// <summary>
		/// These codes are what IWDocument.IsOperationAllowed checks against the document security.
		/// </summary>
		imArchive = 0, 			
		imCopy = 1, 			
		imCreate_new_version = 2,		
		imDeclare = 3, 			
		imDelete = 4, 			
		imFreeze = 5, 			
		imLock = 6, 			
		imMove = 7, 			
		imRelate = 8, 			
		imReplace = 9, 		
		imRestore = 10, 		
		imSet_Security = 11, 		
		imUndeclare = 12, 		
		imUnFreeze = 13, 		
		imUnlock = 14, 		
		imUpdate = 15
	}

	#endregion

    #region [Enum Attempt File Operation]
    [ComVisible(true)]
    public enum IWEnumAttemptFileOperation
    {
        iwAttemptOpsUnknown = 0,
        /// <summary>
        /// Values are exchanged with other components; append new operations rather than renumber
        /// existing ones.
        /// </summary>
        iwAttemptSaveAsAutoVersion = 1,									// new version of the document or new document profile
        iwAttemptCheckout = 2,
        iwAttemptClose = 3,
        iwAttemptCompareFile = 4,
        iwAttemptDownload = 5,
        iwAttemptDownloadLatestVersion = 6,
        iwAttemptDownloadThisVersion = 7,
        iwAttemptImportLinks = 8,
        iwAttemptEditLinks = 9,
        iwAttemptChangeLinkSource = 10,
        iwAttemptEditProfile = 11,
        iwAttemptFilePrint = 12,
        iwAttemptInsertText = 13,
        iwAttemptInsertField = 14,
        iwAttemptInsertFile = 15,
        iwAttemptInsertFooter = 16,
        iwAttemptInsertLink = 17,
        iwAttemptInsertLink2ThisVersion = 18,
        iwAttemptInsertLink2Latest = 19,
        iwAttemptInsertLinkAsIcon = 20,
        iwAttemptInsertHyperlink = 21,
        iwAttemptInsertBoth = 22,
        iwAttemptInsertWRLink = 23,
        iwAttemptInsertLinkToPicture = 24,
        iwAttemptInsertAndLinkToPicture = 25,
        iwAttemptInsertPicture = 26,
        iwAttemptMergeTargetCurrent = 27,
        iwAttemptMergeTargetNew = 28,
        iwAttemptMergeTargetSelected = 29,
        iwAttemptOpen = 30,
        iwAttemptOpenasCopy = 31,
        iwAttemptOpenNewVersion = 32,
        iwAttemptOpenReadOnly = 33,
        iwAttemptOpeninBrowser = 34,
        iwAttemptOpenwithTransform = 35,
        iwAttemptOpeninProtected = 36,
        iwAttemptOpenNRepair = 37,
        iwAttemptSave = 38,
        iwAttemptSaveAsNewDocument = 39,					// should open edit form and save as disposition new document
        iwAttemptSaveAsNewVersion = 40,						// new version of the document or new document profile
        iwAttemptSendAsPDF = 41,
        iwAttemptSavenSync = 42,
        iwAttemptSelectObject = 43,
        iwAttemptSendWorkSiteCopy = 44,
        iwAttemptSendMail = 45,
        iwAttemptSendWorkSiteLink = 46,
        iwAttemptShowVersions = 47,
        iwAttemptUnlockDocument = 48,
        iwAttemptWebDownload = 49,
        iwAttemptGetDocInfo = 50,
        iwAttemptGetProfileOnly = 51,
        iwAttemptImportAsNewVer = 52,
        iwAttemptOpsCanceled = 53,
        iwAttemptOpsPostAppExitCheckin = 54,
        iwAttemptLocalOpen = 55,
        iwAttemptEditLinksToFiles = 56,
        iwAttemptUpdateLinkMap = 57,

        /// <summary>
        /// The values after 57 were appended later and continue the numbering without gaps.
        /// </summary>
        iwAttemptConvertOleLinks = 58,
        iwAttemptUpdateOleLinks = 59,
        iwAttemptInsertLinkToLocalFile = 60,
        iwAttemptInsertLinkToLocalFileAsIcon = 61

    }
    #endregion

    #region [Caption Format Type]
    [ComVisible(true)]
    public enum IWEnumCaptionFormatType
    {
        iwFileCaptionFormat = 0,
        iwDefaultFileFormat = 1,
        iwNoNumberFileFormat = 2,
        iwFooterFormat = 3,
        iwFileNameSizeFormat = 4,
        iwFileCompareFormat = 5,
        iwMessageFormat = 6,
        iwOfflineNewDocumentFormat = 7,
        iwOfflineNewVersionFormat = 8,
        iwFileShortcutFormat = 9,
        iwFileShortcutDescriptionFormat = 10,
        iwBackstageFileFormatSection1 = 11,
        iwBackstageFileFormatSection2 = 12,
        iwAttachmentFileNameFormat = 13,
        iwWebDownloadFileNameFormat = 14,
        iwWebDownloadVersionFormat = 15
    }
    #endregion

    #region [File Status Enum: Return from File Operation]
    [ComVisible(true)]
    public enum IWEnumFileStatus
    {
        /// <summary>
        /// Status codes returned from file operations; zero means the local file was cleaned up.
        /// </summary>
        iwFileCleanedUp = 0,
        iwFileIsCheckedOut = 1,
        iwFileIsInUse = 2,
        iwFileDeclaredRecord = 3,
        iwFileIsNotCheckedOut = 4,
        iwFileIsNotCheckedOutButModified = 5,
        iwFileIsNotCheckedOutByMe = 6,
        iwFileIsNotInWorkSite = 7,
        iwFileDoesNotExist = 8,
        iwEcho = 9,
        iwFileWSSameType = 10,
        iwFileWSDiffType = 11,
        iwFileStatusUnknown = 12,
    }

    #endregion

    #region [Save Disposition Enum]
    [ComVisible(true)]
    public enum IWEnumSaveDisposition
    {
        iwUnknown = 0,
        iwSaveAsNewVersion = 1,
        iwSaveAsNewDocument = 2,
        iwSaveReplaceOriginal = 3,
        iwSaveReplaceDocumentOnly = 4,
        iwSaveReplaceProfileOnly = 5,
        iwUnlockDocument = 6,
        iwLocalSave = 7,
        iwPostAppExitCheckin = 8
    }
    
    #endregion

    #region [Callback from UI Enum]
    [ComVisible(true)]
    public enum IWEnumCallbackStatusType
    {
        /// <summary>
        /// Tells the command runner what to do after a UI callback returns; zero simply continues.
        /// </summary>
        iwContinueCommand = 0,
        iwExecuteCommandQueryWhenSucceeded = 1, // once the command is completed, execute another command
        iwReExecuteCommand = 2, // execute the same command again for some reason
        iwReDisplayUI = 3, // re-display
        iwCancel = 4// cancel the command
    }
    #endregion

    #region [Update From Enum]
    [ComVisible(true)]
    public enum IWEnumUpdateFrom
    {
        /// <summary>
        /// No explicit values, so the members take 0, 1 and 2 in the order written; reordering them
        /// changes what is sent over COM.
        /// </summary>
        iwOpen,
        iwClose,
        iwSave
    }
    #endregion

    #region [Property Attributes]
    [ComVisible(true)]
    public enum IWEnumCaptionID
    {
        /// <summary>
        /// Implicitly numbered from zero in this order; inserting a member shifts every value that
        /// follows it.
        /// </summary>
        imWorkSite,
        imCheckedoutDocs,
        imDocumentWorklist,
        imRecentSearches,
        imMatterWorklist,
        imMyMatters,
        imMyFavorites,
        imRecentFiledEmails,
        imRecentCustom1,
        imRecentDocuments,
        imRecentWorkspaces,
        imEmailView,
        imCustom1View,
        imDocumentsView,
        imWorkspaceView,
        imAllCustom1,
        imAllWorkSpaces,
        imDatabase,
        imDescription,
        imName,
        imAuthor,
        imOperator,
        imClass,
        imType,
        imCustom1,
        imCustom2,
        imCustom3,
        imCustom4,
        imCustom5,
        imCustom6,
        imCustom7,
        imCustom8,
        imCustom9,
        imCustom10,
        imCustom11,
        imCustom12,
        imCustom13,
        imCustom14,
        imCustom15,
        imCustom16,
        imCustom17,
        imCustom18,
        imCustom19,
        imCustom20,
        imCustom21,
        imCustom22,
        imCustom23,
        imCustom24,
        imCustom25,
        imCustom26,
        imCustom27,
        imCustom28,
        imCustom29,
        imCustom30,
        imCustom31,
        imSubclass,
        imFullText,
        imComments,
        imCreateDate,
        imDocnum,
        imEditDate,
        imVersion,
        imDocSize,
        imHas_Attachment,
        imRetain_Days,
        imDefault_Security,
        imIndexable,
        imIs_Related,
        imLocation,
        imLast_User,
        imIn_Use_By,
        imNetNode,
        imIn_Use,
        imCheckout,
        imArchived,
        imEditTime,
        imExtension,
        imSubType,
        imEdit_Profile_Time,
        imContainerID,
        imMarkedForArchive,
        imAccessTime,
        imMessageUniquedID,
        imIsExternal,
        imCheckoutPath,
        imCheckoutDueDate,
        imCheckoutComment,
        imCheckoutWhen,
        imDeclareDate,
        imFileCreateDate,
        imFileModifyDate,
    }
    #endregion

    #region [Image/Icon Size]
    [ComVisible(true)]
    public enum IWEnumImageSize
    {
        /// <summary>
        /// The member names the pixel size while the value is only an index, so iw32Image has the
        /// value 2, not 32.
        /// </summary>
        iw0Image = 0, // 0 X 0 - Should not be used.
        iw16Image = 1, // 16 X 16
        iw32Image = 2, // 32 X 32
        iw64Image = 3, // 64 X 64
        iw128Image = 4, // 128 X 128
        iw256Image = 5, // 256 X 256
        iwCustomImage = 6 // For Future use if needed
    }
    #endregion
    
    #region [Checkoin Enum]
    [ComVisible(true)]
    public enum IWEnumCheckinOption
    {
        /// <summary>
        /// Zero releases the checkout on checkin, while one keeps the document checked out
        /// afterwards.
        /// </summary>
        iwDontKeepCheckedOut = 0,
        iwKeepCheckedOut = 1
    }
    #endregion

    #region [Locking Enum]
    [ComVisible(true), GuidAttribute("3437BB9F-6120-4E22-97D6-148C6073831D")]
    public enum IWEnumFileLockOption
    {
        iwDeleteLock = 0,
        iwKeepLock = 1,
    }
    #endregion

    #region [Connection Mode]
    [ComVisible(true)]
    public enum IWEnumConnectionMode
    {
        /// <summary>
        /// iwLoginAttemptCanceled is separate from iwNotConnected so a user cancel can be told
        /// apart from a failed connection.
        /// </summary>
        iwUnknownMode =0,
        iwConnected=1,
        iwNotConnected = 2,
        iwLoginAttemptCanceled = 3
    }
    #endregion

    #region [Document Type]
    [ComVisible(true), GuidAttribute("4359FC4D-7B97-4D48-8AA2-91E96AA661BB")]
    public enum IWEnumDocumentType
    {
        /// <summary>
        /// Records whether the profile is a local copy, lives on the server, is only partly loaded,
        /// or is not yet checked in.
        /// </summary>
        iwUnknown = 0,
        iwLocalDocument = 1,
        iwOnlineDocument = 2,
        iwPartialDocument = 3,
        iwVirtualDocument = 4
    }
    #endregion

    #region [Login Type]
    [ComVisible(true)]
    public enum IWEnumLoginType
    {
        /// <summary>
        /// Implicitly numbered from zero; the order of the members fixes their values.
        /// </summary>
        unknown,
        network,
        SAML,
        kerberos,
        worksite,
        oauth2
    }
    #endregion

    #region [Login Status Code]
    [ComVisible(true)]
    public enum IWEnumLoginStatusCode
    {
        None,
        Error,
        SilentLoginNotAllowed,
    }
    #endregion

    #region [MailMerge]
    [ComVisible(true)]
    public enum IWEnumMMSelection
    {
        iwMMUnknown = 0,
        iwMMMainDoc = 1,
        iwMMDataSource = 2,
        iwMMHeaderSource = 3
    }

    [ComVisible(true)]
    public enum IWEnumMMMainDocumentSelection
    {
        iwMMMainUnknown = 0,
        iwMMActiveDocument = 1,
        iwMMPortableDocument = 2,
        iwMMWorkSiteDocument = 3
    }
    #endregion	

    #region [Audit Trail Print Page Type]
    [ComVisible(true)]
    public enum IWEnumAuditPrintPageType
    {
        None,
        All
    }
    #endregion

#region [ObjectSelectionType]
        /// <summary>
        /// Flags backed by ulong, so kinds can be combined; for example, workspace plus document is
        /// 1 | 8 = 9, and each new kind must take the next power of two.
        /// </summary>
        [ComVisible(true)]
        [Flags]
        public enum IWEnumObjectSelectionType:ulong
        {
            iwUnknownType = 0,
            iwWorkspaceType = 1,
            iwTabType = 2,
            iwFolderType = 4,
            iwDocumentType = 8,
            iwEmailType = 16
        }
        #endregion

        #region [SelectionType]
        [ComVisible(true)]
        public enum IWEnumSelectionType
        {
            iwNone = 0,
            iwSingle = 1,
            iwMultiple = 2
        }
        #endregion

        #region [Browse Object Type]
        [ComVisible(true)]
        public enum IWEnumBrowseObjectType
        {

            iwUnknown = 0,
            iwRecentFiles = 1,
            iwRecentMatters = 2,
            iwRecentClients = 3,
            iwRecentFolders = 4,
            iwRecentEmails = 5,
            iwGetDocInfo = 6,
            iwGetDocProfileOnly = 7,
            iwMyMatters = 8,
            iwCheckedoutDocs = 9,
            iwFavorites = 10,
            iwBrowseContainer = 11,
        }
        #endregion

        #region [Virtual Document Types]
        [ComVisible(true), GuidAttribute("19CD2AA9-EDCD-42FF-8994-01226924A425")]
        public enum IWEnumVirtualDocumentType
        {
            /// <summary>
            /// iwUnknown is zero, which is also the value of an uninitialised field of this type.
            /// </summary>
            iwUnknown = 0,
            iwOnlineNewDocument = 1,
            iwOnlineNewVersion = 2,
            iwOfflineNewDocument = 3,
            iwOfflineNewVersion = 4
        }
        #endregion

        [ComVisible(true)]
        public enum IWEnumRemoveContextItemReason
        {
            /// <summary>
            /// Removed is reported after the item has gone, while the other reasons are given while
            /// it is being removed.
            /// </summary>
            Unknown,
            Replace,
            Expired,
            Remove,
            Removed, // post notification that item was removed.
            Underused
        }

    [ComVisible(true)]
    public enum IWEnumCacheOption
    {
        /// <summary>
        /// Default marks an item the cache may evict when it needs room for another.
        /// </summary>
        Default,  //! This item can be removed when the system requires room for another item.
        RemoveContextItemByOwner, //! SToring information to use in determining cache use.
        Hidden
    }

}
