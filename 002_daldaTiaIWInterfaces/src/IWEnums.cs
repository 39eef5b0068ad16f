/*
 * Holds the COM-visible enumerations these interfaces share: form kinds, file filters, file
 * operations, attempted operations, caption formats, file status, save dispositions and UI
 * callback results. It also covers caption IDs, image sizes, check-in, lock, connection and login
 * options, and mail-merge, selection, browse, virtual-document, context-removal and cache choices.
 * Most of them list base members first and then further names, each of which either reuses a base
 * value or takes a number of its own. Code and COM callers compare numbers, not names, so several
 * names often mean one value, and renumbering a base member moves every name tied to it.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    #region [File Form Enum]
    /// <summary>
    /// Values 0 to 7 are explicit, so members can be reordered without changing the numbers that
    /// stored data or COM callers see.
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
    /// <summary>
    /// One of the few enums here with a fixed Guid. Values run 0 to 6, with Unknown at 0, so a
    /// default-initialised field reads as Unknown.
    /// </summary>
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
    /// <summary>
    /// Taken by IWDocument.IsOperationAllowed. Base values 0 to 15 are explicit, and every later
    /// name reuses one of them, so the enum still has exactly 16 distinct values.
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumFileOperation
	{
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
		imUpdate = 15,
		// Names other parts use: aliases of the members above, and members they need that it lacked.
		IMFileDeclare = imDeclare,
		/// <summary>
		/// check_out is 6 like imLock, and enumFileOpCheckIn is 14 like imUnlock; ecmNewVersion and
		/// iwOperationImportAsNewVersion are both 2. A switch cannot list a base name and its twin
		/// as case labels, because the compiler rejects the repeated constant.
		/// </summary>
		check_out = imLock,
		ecmNewVersion = imCreate_new_version,
		enumFileOpCheckIn = imUnlock,
		iWFileOpTransition2WorkFile = imCopy,
		iwOperationImportAsNewVersion = imCreate_new_version,
	}

	#endregion

    #region [Enum Attempt File Operation]
    /// <summary>
    /// Base members carry explicit values 0 to 61 in order. Every name after the base block either
    /// reuses one of those numbers or takes a new one from 62 upward.
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumAttemptFileOperation
    {
        iwAttemptOpsUnknown = 0,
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
        /// 58 to 61 follow iwAttemptUpdateLinkMap (57) with no gap. 61 is the last base value, and
        /// 62 is the first number given to a later name (IWEAF_GETURL_VERSION).
        /// </summary>
        iwAttemptConvertOleLinks = 58,
        iwAttemptUpdateOleLinks = 59,
        iwAttemptInsertLinkToLocalFile = 60,
        iwAttemptInsertLinkToLocalFileAsIcon = 61,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        IWEAF_GETURL_VERSION = 62,
        /// <summary>
        /// Many names share iwAttemptOpen (30): IWEnumOpenAttempt, AF_OpendaldaTiaDocument,
        /// FOT_DOOPEN, FOT_NODELETEOPEN, SafeOpen, zzoperationopen and more. Enum.ToString or
        /// Enum.GetName on 30 may return any of them, so logs and string comparisons should not
        /// depend on which name appears.
        /// </summary>
        IWEnumOpenAttempt = iwAttemptOpen,
        AF_OpendaldaTiaDocument = iwAttemptOpen,
        AF_ParserPreviewAttachment2Outlook = iwAttemptOpeninBrowser,
        AF_ParserPreviewLink2Outlook = iwAttemptOpeninBrowser,
        AF_PaserAddLink4Drag2Outlook = iwAttemptInsertLink,
        /// <summary>
        /// Checkout-style names all equal iwAttemptCheckout (2): this one,
        /// AttemptFileOperationCheckOut2WriteRW, IWAttempOpenForWritingFile, iwCheckout,
        /// kAttemptOpenReadWrite and checkout. Code testing for 2 cannot tell them apart.
        /// </summary>
        ATTEMPT_FILE_OPERATION_FIND_AND_CHECKOUT = iwAttemptCheckout,
        ATTEMPT_FILE_OPERATION_OPEN_FOR_ACTIVITY_READ = iwAttemptOpenReadOnly,
        ATTEMPT_FILE_OPERATION_PREVIEW = iwAttemptOpeninBrowser,
        AttemptFileOp_None = iwAttemptOpsUnknown,
        AttemptFileOperationCheckOut2WriteRW = iwAttemptCheckout,
        AttemptFileOperationImportFile = iwAttemptImportAsNewVer,
        AttemptFileOperationPrintCopy = iwAttemptFilePrint,
        AttemptFileOperationViewOrEditOnly = iwAttemptOpenReadOnly,
        Close = iwAttemptClose,
        FOT_DOCOPENSAVEAS = iwAttemptSaveAsNewDocument,
        FOT_DOOPEN = iwAttemptOpen,
        FOT_NODELETEOPEN = iwAttemptOpen,
        FileOperation_SaveAs = iwAttemptSaveAsNewDocument,
        IWActionInsertPicture = iwAttemptInsertPicture,
        IWAttempCompareDoc1New = iwAttemptCompareFile,
        IWAttempOpenForWritingAsATemplateFile = iwAttemptCheckout,
        IWAttempOpenForWritingFile = iwAttemptCheckout,
        /// <summary>
        /// Each new value from 62 to 123 is given to exactly one name in this enum, scattered among
        /// the reused ones rather than kept in order; the next unused number is 124.
        /// </summary>
        IWDuplicateTrackChanges = 63,
        /// <summary>
        /// Value 21 is shared by IWEAF_GETURL_ANY, WIAttemptFileOperationCopyWSURL,
        /// WIAttemptFileOperationInsertHyperLink and iwsrtid_InsertWebLink.
        /// IWEAF_GETURL_ANY_NO_VERSION (64) and IWEAF_GETURL_LATEST (65) are separate values.
        /// </summary>
        IWEAF_GETURL_ANY = iwAttemptInsertHyperlink,
        IWEAF_GETURL_ANY_NO_VERSION = 64,
        IWEAF_GETURL_LATEST = 65,
        IWEAF_LINK_TO_PROFILE = iwAttemptInsertLink,
        IWEAF_NONE = iwAttemptOpsUnknown,
        /// <summary>
        /// IWEnumAttemptFileOperationAll is 66 and IW_ATTEMPT_ALL is 73, two separate values.
        /// IWEnumAttemptFileOperationAllReadOnly is 33, like iwAttemptOpenReadOnly. Names
        /// containing All therefore do not compare equal to one another.
        /// </summary>
        IWEnumAttemptFileOperationAll = 66,
        IWEnumAttemptFileOperationAllReadOnly = iwAttemptOpenReadOnly,
        IWEnumAttemptFileOperationInsertWriteIcon = iwAttemptInsertLinkAsIcon,
        IWEnumAttemptFileOperationNone = iwAttemptOpsUnknown,
        IWEnumAttemptFileOperationOpenFile = iwAttemptOpen,
        IWEnumAttemptFileOperationPick = iwAttemptSelectObject,
        IWEnumDocProfileAttempt = iwAttemptGetProfileOnly,
        IWEnumReferenceAttempt = 67,
        IWEnum_ADDIN_FILE_CLOSE = 68,
        IWEnum_FILE_CLOSE = iwAttemptClose,
        IWEnum_FILE_CLOSE_BACKUP = 69,
        IWEnum_FILE_CLOSE_NEW_DOCUMENT = 70,
        IWEnum_FILE_CLOSE_NEW_VERSION = 71,
        IWEnum_POSTAPP_Exit_CheckIn = iwAttemptOpsPostAppExitCheckin,
        IWFileOperationAlways = 72,
        IWFileOperationBeforeOpenSaveAsNewSaveClose = iwAttemptClose,
        IWLinkPicture = iwAttemptInsertLinkToPicture,
        IWLinkPictureWithRange = iwAttemptInsertLinkToPicture,
        IWMergeFromParentDocInCopyView = iwAttemptMergeTargetCurrent,
        IWMergeFromParentInCurrentView = iwAttemptMergeTargetCurrent,
        IWPrintAttachment = iwAttemptFilePrint,
        /// <summary>
        /// IW_AFO_INSERT_MASK, IW_ATTFILEOP_INSERT, InsertFile, InsertXlCharts,
        /// WActionInsertFileAsNewRun and WActionInsertWithNoBookMark all equal iwAttemptInsertFile
        /// (15). The enum has no [Flags], so each is a single value, not a set of bits.
        /// </summary>
        IW_AFO_INSERT_MASK = iwAttemptInsertFile,
        IW_AFO_UNKNOWN = iwAttemptOpsUnknown,
        IW_ATTEMPT_ALL = 73,
        IW_ATTEMPT_NONE = iwAttemptOpsUnknown,
        IW_ATTFILEOP_EDIT_MODE = iwAttemptCheckout,
        IW_ATTFILEOP_INSERT = iwAttemptInsertFile,
        IW_EN_ATT_OPEN_FOR_EDITLINK = iwAttemptInsertLink,
        IW_EN_ATT_OPEN_FOR_IMPORTEXPORT = iwAttemptImportAsNewVer,
        IW_EN_ATT_OPEN_FOR_INSERTLINK = iwAttemptInsertLink,
        IW_EN_ATT_OPEN_FOR_REPLACELINK = iwAttemptInsertLink,
        InsertFile = iwAttemptInsertFile,
        InsertLink = iwAttemptInsertLink,
        InsertPictureAsLink = iwAttemptInsertLinkToPicture,
        InsertXlCharts = iwAttemptInsertFile,
        /// <summary>
        /// NeedToCheckin through Releasing take 74 to 79 in the order listed.
        /// </summary>
        NeedToCheckin = 74,
        OperationFailed = 75,
        Other = 76,
        PROCESS_ANY = 77,
        PromoteFile = 78,
        Releasing = 79,
        SafeOpen = iwAttemptOpen,
        SafeViewOpen = iwAttemptOpenReadOnly,
        Save = iwAttemptSave,
        SaveAsNew = iwAttemptSaveAsNewDocument,
        Synchronize = iwAttemptSavenSync,
        Undefined = iwAttemptOpsUnknown,
        WActionInsertFileAsNewRun = iwAttemptInsertFile,
        WActionInsertWithNoBookMark = iwAttemptInsertFile,
        WActionLinkFile = iwAttemptInsertLink,
        WActionLinkFileWithRange = iwAttemptInsertLink,
        WIAttemptFileOperationCloseAll = iwAttemptClose,
        WIAttemptFileOperationCloseAndNew = iwAttemptClose,
        WIAttemptFileOperationCombineDocument = 80,
        WIAttemptFileOperationCompare = iwAttemptCompareFile,
        WIAttemptFileOperationCompareDocument = 81,
        WIAttemptFileOperationCopyThumbnail = 82,
        WIAttemptFileOperationCopyWSURL = iwAttemptInsertHyperlink,
        WIAttemptFileOperationCreateEmailShortcut = 83,
        WIAttemptFileOperationInsertHyperLink = iwAttemptInsertHyperlink,
        WIAttemptFileOperationInsertOrUpdate = iwAttemptInsertFile,
        WIAttemptFileOperationInsertPicture = iwAttemptInsertPicture,
        WIAttemptFileOperationInsertThumbnail = 84,
        WIAttemptFileOperationNew = 85,
        WIAttemptFileOperationNewBasedOn = 86,
        WIAttemptFileOperationSaveAs = iwAttemptSaveAsNewDocument,
        WIAttemptFileOperationUnknown = iwAttemptOpsUnknown,
        WORK_FILE_OPERATION_AUTO = 87,
        WORK_FILE_OPERATION_NEW_SMARTDOCUMENT = 88,
        WORK_FILE_OPERATION_UNKNOWN = iwAttemptOpsUnknown,
        download_from_cache = iwAttemptDownload,
        eAttemptToReadOnly = iwAttemptOpenReadOnly,
        eAttemptToWriteAccess = iwAttemptCheckout,
        eIWEnumAttemptFileOperationCheckout = iwAttemptCheckout,
        eIWEnumAttemptFileOperationDownload = iwAttemptDownload,
        eIWEnumAttemptFileOperationMultiSelect = iwAttemptSelectObject,
        eIWEnumAttemptFileOperationOpen = iwAttemptOpen,
        eIWEnumAttemptFileOperationSelect = iwAttemptSelectObject,
        eOpenExistingFileProtectedView = iwAttemptOpeninProtected,
        ecmSaveAddin = iwAttemptSave,
        ecmSendMailLinkAsPDF = iwAttemptSendAsPDF,
        fileFindAndOpen = 89,
        fileOpenAsVirtual = 90,
        fileOpenCheckedOut = 91,
        fileOpenCopy = 92,
        fileOpenFromEmail = 93,
        fileOpenLatestAsReadOnly = 94,
        fileOpenLatestNrlAsReadOnly = 95,
        fileOpenLatestNrlOfficeVersion = 96,
        fileOpenLatestOfficeVersion = 97,
        fileOpenLatestThisVersion = 98,
        fileOpenLatestVersion = 99,
        fileOpenLocal = 100,
        fileOpenLocalDoNotUpdatePath = 101,
        fileOpenLocalWithinSession = 102,
        fileOpenPreview = 103,
        fileOpenRelatedJobDoc = 104,
        fileOpenSpecificVersion = 105,
        fopConvOverWriteAll = 106,
        fopNone = iwAttemptOpsUnknown,
        full_read_only = iwAttemptOpenReadOnly,
        /// <summary>
        /// At 123 this is the highest value in the enum, even though it sits before
        /// iwAttemptCheckoutNoInsert (107). The two differ from each other and from
        /// iwAttemptCheckout (2).
        /// </summary>
        iwAttemptCheckoutInsert = 123,
        iwAttemptCheckoutNoInsert = 107,
        iwAttemptDefaultOpenType = iwAttemptOpen,
        iwCOpenDefault = iwAttemptOpen,
        iwCOpenRead = iwAttemptOpenReadOnly,
        iwCOpenReadWrite = iwAttemptCheckout,
        iwCheckout = iwAttemptCheckout,
        iwLinkLatestThisVersion = 108,
        iwLinkLatestVersion = 109,
        iwOpenRecentDoc = 110,
        iwRetrieveWorking = 111,
        iwaFileOpAsBasicFileOps = 112,
        iwaFileOpAsFallback = 113,
        iwaFileOpAsPatching = 114,
        iwsrtid_CompareWith = iwAttemptCompareFile,
        iwsrtid_InsertLinkToFile = iwAttemptInsertLink,
        iwsrtid_InsertLinkToSelectedObject = iwAttemptInsertLink,
        iwsrtid_InsertPicture = iwAttemptInsertPicture,
        iwsrtid_InsertWebLink = iwAttemptInsertHyperlink,
        iwsrtid_OpenProtectedView = iwAttemptOpeninProtected,
        iwsrtid_OpenReadOnly = iwAttemptOpenReadOnly,
        kAttemptAcquireFile = iwAttemptCheckout,
        kAttemptOpenReadWrite = iwAttemptCheckout,
        kIWDontAttemptAnInitialOperation = iwAttemptOpsUnknown,
        kOpenForReadWithoutDialogs = iwAttemptOpenReadOnly,
        wEnumAttemptCheckOut = iwAttemptCheckout,
        wEnumAttemptCheckOutBackground = iwAttemptCheckout,
        wEnumAttemptCheckOutNoSave = iwAttemptCheckout,
        zzoperationopen = iwAttemptOpen,
        zzoperationopenasreadonly = iwAttemptOpenReadOnly,
        zzoperationopenforedit = iwAttemptCheckout,
        zzoperationwoapplication = iwAttemptOpsUnknown,
        ATTEMPTFILEOPERATION_OPEN_ACLMATCHED_NOT_CHECKEDOUT = iwAttemptOpen,
        ATTEMPTFILEOPERATION_OPEN_AS_PROTECTED_COPY = iwAttemptOpeninProtected,
        ATTEMPTFILEOPERATION_OPEN_AS_READONLY_COPY = iwAttemptOpenReadOnly,
        checkout = iwAttemptCheckout,
        /// <summary>
        /// convert_optical through export_other take 115 to 121, and open_output takes 122, each a
        /// value of its own.
        /// </summary>
        convert_optical = 115,
        export_16_0 = 116,
        export_HTML = 117,
        export_ixe = 118,
        export_ixp = 119,
        export_ixw = 120,
        export_other = 121,
        open_output = 122,
        /// <summary>
        /// Equals 51, the value of iwAttemptGetProfileOnly and IWEnumDocProfileAttempt, so all
        /// three are one case.
        /// </summary>
        EWEAFO_DOCPROFILE = iwAttemptGetProfileOnly,

    }
    #endregion

    #region [Caption Format Type]
    /// <summary>
    /// Base members run 0 to 15 explicitly. Every later name reuses one of them, except
    /// emailEmbededAttachmentsList, which takes 16.
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumCaptionFormatType
    {
        /// <summary>
        /// iwFileCaptionFormat is 0, so a default-initialised format is this one. PullDown, eOther,
        /// ecmLabel, kAllAttributeCaptionFormat and kMostOptionsCaptionFormat all equal it.
        /// </summary>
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
        iwWebDownloadVersionFormat = 15,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        IWENUM_CAPTION_FORMAT_FULL_EXTENSION = iwDefaultFileFormat,
        IW_AttachmentFileNameFormat = iwAttachmentFileNameFormat,
        IW_BackStageFileDescriptionFormat = iwBackstageFileFormatSection2,
        IW_BackStageFileNameFormat = iwBackstageFileFormatSection1,
        /// <summary>
        /// IW_BackStageFileShortCutFormat (capital C) is 9, iwFileShortcutFormat.
        /// IW_BackStageFileShortcutFormat on the next line is 10, iwFileShortcutDescriptionFormat.
        /// C# names are case-sensitive, so one letter's case picks a different format.
        /// </summary>
        IW_BackStageFileShortCutFormat = iwFileShortcutFormat,
        IW_BackStageFileShortcutFormat = iwFileShortcutDescriptionFormat,
        IW_CaptionFormat = iwFileCaptionFormat,
        IW_FileCompareFormat = iwFileCompareFormat,
        IW_FileNameFormat = iwDefaultFileFormat,
        IW_FilenameSizeFormat = iwFileNameSizeFormat,
        IW_FooterFormat = iwFooterFormat,
        IW_MsgFormat = iwMessageFormat,
        IW_NoNumberFileNameFormat = iwNoNumberFileFormat,
        IW_OfflineNewDocumentFormat = iwOfflineNewDocumentFormat,
        IW_OfflineNewVersionFormat = iwOfflineNewVersionFormat,
        IW_WebDownloadFileFormat = iwWebDownloadFileNameFormat,
        IW_WebDownloadVersionFormat = iwWebDownloadVersionFormat,
        PullDown = iwFileCaptionFormat,
        allAttachedFilesList = iwAttachmentFileNameFormat,
        attachmentFileName = iwAttachmentFileNameFormat,
        attachmentMailBody = iwMessageFormat,
        eDocument = iwDefaultFileFormat,
        eDocumentInCabinet = iwDefaultFileFormat,
        eDocumentInCommunityMsgInBox = iwMessageFormat,
        eOther = iwFileCaptionFormat,
        ePaneDescendingAuthorDescription = iwFileShortcutDescriptionFormat,
        ecmLabel = iwFileCaptionFormat,
        /// <summary>
        /// 16 is one past iwWebDownloadVersionFormat (15), the only value outside the base range.
        /// </summary>
        emailEmbededAttachmentsList = 16,
        iwCaption_DocNumOnly = iwNoNumberFileFormat,
        kAllAttributeCaptionFormat = iwFileCaptionFormat,
        kMostOptionsCaptionFormat = iwFileCaptionFormat,
        kMostOptionsOnlyDMSCaptionFormat = iwDefaultFileFormat,
    }
    #endregion

    #region [File Status Enum: Return from File Operation]
    /// <summary>
    /// Values 0 to 12 are explicit, with no extra names. iwFileCleanedUp is 0, so a
    /// default-initialised status reads as iwFileCleanedUp rather than iwFileStatusUnknown (12).
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumFileStatus
    {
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
    /// <summary>
    /// Base values 0 to 8 are explicit. Later names reuse them, except IWEnum_SaveAs (9) and
    /// iwSaveAsConflict (10), the only values of their own.
    /// </summary>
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
        iwPostAppExitCheckin = 8,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        IWEnumSD_SAVEAS_NEW_DOCUMENT = iwSaveAsNewDocument,
        IWEnumSD_SAVE_NEW_VERSION = iwSaveAsNewVersion,
        IWEnum_BackupFile = iwLocalSave,
        /// <summary>
        /// 9 differs from iwSaveAsNewDocument (2). A check for the new-document disposition does
        /// not match IWEnum_SaveAs, while IWEnum_SaveAsNewDocument on the next line does.
        /// </summary>
        IWEnum_SaveAs = 9,
        IWEnum_SaveAsNewDocument = iwSaveAsNewDocument,
        IWEnum_SaveAsNewVersion = iwSaveAsNewVersion,
        IWSaveDispositionBecomeRev = iwSaveAsNewVersion,
        IWSaveDispositionSaveAll = iwSaveReplaceOriginal,
        IWSaveDispositionSaveProperties = iwSaveReplaceProfileOnly,
        IW_SAVEDISPOSITION_CLOSE = iwUnlockDocument,
        IW_SAVE_AS_FILE_TO_NEW_DOCVERSION = iwSaveAsNewDocument,
        IW_SAVE_AS_FILE_TO_NEW_VERSION = iwSaveAsNewVersion,
        IW_SD_CREATE_NEW = iwSaveAsNewDocument,
        IW_SD_UNSPECIFIED = iwUnknown,
        LocalToNewDocVersionVirtual = iwSaveAsNewVersion,
        LocalToNewDocVirtual = iwSaveAsNewDocument,
        LocalToWorkSite = iwSaveReplaceOriginal,
        WISaveDispositionUnknown = iwUnknown,
        ecmNewDocument = iwSaveAsNewDocument,
        ecmNewVersion = iwSaveAsNewVersion,
        ecmOverWrite = iwSaveReplaceOriginal,
        ecmSaveAsNewDocument = iwSaveAsNewDocument,
        ecmSaveAsNewVersion = iwSaveAsNewVersion,
        ecmSaveDispositionNA = iwUnknown,
        isdImport = iwSaveAsNewDocument,
        isdNewVersion = iwSaveAsNewVersion,
        isdUnknown = iwUnknown,
        iwNewVersion = iwSaveAsNewVersion,
        /// <summary>
        /// iwSaveAndCheckinAndRelease is 8, iwPostAppExitCheckin, and iwSaveAndTryToDiscardCheckout
        /// further down is 6, iwUnlockDocument; both resolve to base dispositions rather than new
        /// ones.
        /// </summary>
        iwSaveAndCheckinAndRelease = iwPostAppExitCheckin,
        iwSaveAndTryToDiscardCheckout = iwUnlockDocument,
        iwSaveAsConflict = 10,
        iwSaveAsVersion = iwSaveAsNewVersion,
        enumSaveAsNew = iwSaveAsNewDocument,
        enumSaveDispDefault = iwUnknown,
        kOverwrite = iwSaveReplaceOriginal,
    }
    
    #endregion

    #region [Callback from UI Enum]
    /// <summary>
    /// Only 0, 1 and 4 gain extra names, so iwReExecuteCommand (2) and iwReDisplayUI (3) are
    /// reachable only by their base names. iwContinueCommand is 0, so a default-initialised status
    /// means continue.
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumCallbackStatusType
    {
        iwContinueCommand = 0,
        iwExecuteCommandQueryWhenSucceeded = 1, // once the command is completed, execute another command
        iwReExecuteCommand = 2, // execute the same command again for some reason
        iwReDisplayUI = 3, // re-display
        iwCancel = 4,// cancel the command
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        CallbackStatus_Cancel = iwCancel,
        CallbackStatus_Success = iwContinueCommand,
        IWCallbackStatusContinue = iwContinueCommand,
        IWENUM_CALLBACK_STATUS_DEFAULT = iwContinueCommand,
        IWEnumCallbackStatusFinal = iwCancel,
        IWEnumCallbackStatusNone = iwContinueCommand,
        IWEnumCallbackStatusType_OK = iwContinueCommand,
        IWEnum_Continue = iwContinueCommand,
        IW_CALLBACK_STATUS_ABORT = iwCancel,
        IW_CALLBACK_STATUS_CONTINUE = iwContinueCommand,
        IW_CALLBACK_STATUS_CONTINUE_EXECUTE = iwExecuteCommandQueryWhenSucceeded,
        IW_CB_OK = iwContinueCommand,
        None = iwContinueCommand,
        WICallbackStatusCancel = iwCancel,
        WICallbackStatusContinue = iwContinueCommand,
        eCancel = iwCancel,
        eIWEnumCallbackStatusModeless = iwContinueCommand,
        eIWEnumCallbackStatusUndesignated = iwContinueCommand,
        eOK = iwContinueCommand,
        iwCallbackOK = iwContinueCommand,
        /// <summary>
        /// iwException equals iwCancel (4), as do eCancel, WICallbackStatusCancel,
        /// IW_CALLBACK_STATUS_ABORT and IWEnumCallbackStatusFinal. A status of 4 therefore cannot
        /// show whether it came from an exception or a cancel.
        /// </summary>
        iwException = iwCancel,
        iwtcbPass = iwContinueCommand,
    }
    #endregion

    #region [Update From Enum]
    /// <summary>
    /// No values are written, so by position iwOpen is 0, iwClose 1 and iwSave 2. Reordering or
    /// inserting a member renumbers every member after it.
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumUpdateFrom
    {
        iwOpen,
        iwClose,
        iwSave
    }
    #endregion

    #region [Property Attributes]
    /// <summary>
    /// Members take implicit values from their position: imWorkSite is 0, imDatabase 17, imCustom1
    /// 24 and imFileModifyDate 90. Inserting or removing any member shifts every later value,
    /// including those the names below copy.
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumCaptionID
    {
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
        /// <summary>
        /// imCustom1 to imCustom31 hold 24 to 54, so imCustomN is 23 + N; for example, imCustom12
        /// is 35.
        /// </summary>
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
        /// <summary>
        /// imSubclass follows imCustom31, so it is 55; from there, imDocnum is 59 and imEditDate
        /// 60.
        /// </summary>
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
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        IW_CUSTOM1_CN_ID = imCustom1,
        IW_CUSTOM2_CN_ID = imCustom2,
        IW_CUSTOM3_CN_ID = imCustom3,
        IW_CUSTOM4_CN_ID = imCustom4,
        IW_CUSTOM5_CN_ID = imCustom5,
        IW_CUSTOM6_CN_ID = imCustom6,
        IW_CUSTOM7_CN_ID = imCustom7,
        IW_CUSTOM8_CN_ID = imCustom8,
        IW_CUSTOM9_CN_ID = imCustom9,
        IW_CUSTOM10_CN_ID = imCustom10,
        IW_CUSTOM11_CN_ID = imCustom11,
        IW_CUSTOM12_CN_ID = imCustom12,
        IW_CUSTOM29_CN_ID = imCustom29,
        IW_CUSTOM30_CN_ID = imCustom30,
        eSP_AUTHOR = imAuthor,
        eSP_CREATED = imCreateDate,
        eSP_DATABASE = imDatabase,
        eSP_DOCNUM = imDocnum,
        eSP_ITEM_DOCUMENT_EXTENSION = imExtension,
        /// <summary>
        /// eSP_MATTER is imCustom2, which is 25. The other eSP_ names copy profile fields such as
        /// imAuthor (20) and imDocnum (59).
        /// </summary>
        eSP_MATTER = imCustom2,
        eSP_MODIFIED = imEditDate,
        eSP_SIZE = imDocSize,
        eSP_VERSION = imVersion,
        enumBrowseDocumentMenu = imDocumentsView,
        enumBrowseMatterMenu = imWorkspaceView,
        enumFavorities = imMyFavorites,
        enumMyMatters = imMyMatters,
        enumMyWorkspace = imAllWorkSpaces,
        enumRecentFolders = imRecentWorkspaces,
        /// <summary>
        /// 91 is one past imFileModifyDate (90), which makes WSH_CAPTION_CUSTOM the only name here
        /// with a value of its own.
        /// </summary>
        WSH_CAPTION_CUSTOM = 91,
        WSH_CAPTION_DATABASE = imDatabase,
        WSH_CAPTION_DEFAULT_SECURITY = imDefault_Security,
        WSH_CAPTION_STD_LOCKED = imCheckout,
        WSH_CAPTION_CUSTOM1 = imCustom1,
        WSH_CAPTION_CUSTOM2 = imCustom2,
        WSH_CAPTION_CUSTOM3 = imCustom3,
        WSH_CAPTION_CUSTOM4 = imCustom4,
        WSH_CAPTION_CUSTOM5 = imCustom5,
        WSH_CAPTION_CUSTOM6 = imCustom6,
        WSH_CAPTION_CUSTOM7 = imCustom7,
        WSH_CAPTION_CUSTOM8 = imCustom8,
        WSH_CAPTION_CUSTOM9 = imCustom9,
        WSH_CAPTION_CUSTOM10 = imCustom10,
        WSH_CAPTION_CUSTOM11 = imCustom11,
        WSH_CAPTION_CUSTOM12 = imCustom12,
        WSH_CAPTION_CUSTOM13 = imCustom13,
        WSH_CAPTION_CUSTOM14 = imCustom14,
        WSH_CAPTION_CUSTOM15 = imCustom15,
        WSH_CAPTION_CUSTOM16 = imCustom16,
        WSH_CAPTION_CUSTOM17 = imCustom17,
        WSH_CAPTION_CUSTOM18 = imCustom18,
        WSH_CAPTION_CUSTOM19 = imCustom19,
        WSH_CAPTION_CUSTOM20 = imCustom20,
        WSH_CAPTION_CUSTOM21 = imCustom21,
        WSH_CAPTION_CUSTOM22 = imCustom22,
        WSH_CAPTION_CUSTOM23 = imCustom23,
        WSH_CAPTION_CUSTOM24 = imCustom24,
        WSH_CAPTION_CUSTOM25 = imCustom25,
        WSH_CAPTION_CUSTOM26 = imCustom26,
        WSH_CAPTION_CUSTOM27 = imCustom27,
        WSH_CAPTION_CUSTOM28 = imCustom28,
        WSH_CAPTION_CUSTOM29 = imCustom29,
        /// <summary>
        /// A name added after this one without a value would take 53 + 1 = 54, the value of
        /// imCustom31, because C# numbers an unvalued member one past the member before it.
        /// </summary>
        WSH_CAPTION_CUSTOM30 = imCustom30,
    }
    #endregion

    #region [Image/Icon Size]
    /// <summary>
    /// Two scales share this enum: iw0Image to iwCustomImage are indexes 0 to 6, while iw16x16 to
    /// iw256x256 hold the pixel edge itself.
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumImageSize
    {
        iw0Image = 0, // 0 X 0 - Should not be used.
        iw16Image = 1, // 16 X 16
        iw32Image = 2, // 32 X 32
        iw64Image = 3, // 64 X 64
        iw128Image = 4, // 128 X 128
        iw256Image = 5, // 256 X 256
        iwCustomImage = 6, // For Future use if needed
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        iw128x128 = 128,
        iw16x16 = 16,
        iw256x256 = 256,
        iw32x32 = 32,
        iw64x64 = 64,
        iwCustom = iwCustomImage,
    }
    #endregion
    
    #region [Checkoin Enum]
    /// <summary>
    /// iwDontKeepCheckedOut is 0, so a default-initialised option is iwDontKeepCheckedOut.
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumCheckinOption
    {
        iwDontKeepCheckedOut = 0,
        iwKeepCheckedOut = 1
    }
    #endregion

    #region [Locking Enum]
    /// <summary>
    /// Has a fixed Guid. Every later name equals iwDeleteLock (0) or iwKeepLock (1), so the enum
    /// has just two distinct values however many names it lists.
    /// </summary>
    [ComVisible(true), GuidAttribute("3437BB9F-6120-4E22-97D6-148C6073831D")]
    public enum IWEnumFileLockOption
    {
        iwDeleteLock = 0,
        iwKeepLock = 1,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        FileIsReadOnly = iwDeleteLock,
        FileMadeReadwrite = iwKeepLock,
        IWEnumFLO_CHK_OUT_THIS = iwKeepLock,
        IWEnum_Optional = iwDeleteLock,
        IWEnum_Prevent = iwDeleteLock,
        IWFile_UNCHANGED = iwKeepLock,
        IW_FILELOCK_WRITE = iwKeepLock,
        UnCheckedOut = iwDeleteLock,
        WIFileLockOptionUnknown = iwDeleteLock,
        ecmReadWriteLock = iwKeepLock,
        fmLockForSave = iwKeepLock,
        iwKeepAcquiredLockOnUpdate = iwKeepLock,
        iwReleaseOnUpdate = iwDeleteLock,
    }
    #endregion

    #region [Connection Mode]
    /// <summary>
    /// Base values 0 to 3 are explicit. Later names reuse them, except NotLoggedIn (4) and
    /// eIWEnumConnectionModeOfflineFixable (5).
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumConnectionMode
    {
        iwUnknownMode =0,
        iwConnected=1,
        iwNotConnected = 2,
        iwLoginAttemptCanceled = 3,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        CONNECTED = iwConnected,
        CONNECTION_INVALID = iwUnknownMode,
        Cancelled = iwLoginAttemptCanceled,
        CloudLogin = iwConnected,
        DISCONNECTED = iwNotConnected,
        EnumConnectionMode_Online = iwConnected,
        ICON_OFFLINE = iwNotConnected,
        IWCONN_MODE_CONNECTED = iwConnected,
        IWCONN_MODE_NOT_CONNECTED = iwNotConnected,
        /// <summary>
        /// This name equals iwNotConnected (2), as do Offline, IWUnavailableMode, iwUnauthorized
        /// and IW_CONN_MODE_NETWORKERR, so these states cannot be told apart once stored as a
        /// value.
        /// </summary>
        IWCONN_MODE_UNREACHABLE = iwNotConnected,
        IWEnumConnectionModeOffline = iwNotConnected,
        IWEnumConnectionMode_CONNECTED = iwConnected,
        IWOfflineMode = iwNotConnected,
        IWOnlineMode = iwConnected,
        IWOpenOffline = iwNotConnected,
        IWOpenOnline = iwConnected,
        IWUnavailableMode = iwNotConnected,
        IW_CM_IWOnline = iwConnected,
        IW_CONNECTIONMODE_SELECTED_DISCONNECTED = iwNotConnected,
        IW_CONNECTION_AUTO = iwUnknownMode,
        IW_CONNECTION_INVALID = iwUnknownMode,
        IW_CONNECTION_LOGINREQ = iwNotConnected,
        IW_CONNECTION_MODE_CLOUD = iwConnected,
        IW_CONNECTION_MODE_OFFLINE = iwNotConnected,
        IW_CONNECTION_MODE_ONLINE = iwConnected,
        IW_CONNECTION_OFFLINE = iwNotConnected,
        IW_CONNECTION_ONLINE = iwConnected,
        IW_CONNMOD_LOGIN = iwNotConnected,
        IW_CONN_MODE_CANCELED = iwLoginAttemptCanceled,
        IW_CONN_MODE_CONNECTED = iwConnected,
        IW_CONN_MODE_NETWORKERR = iwNotConnected,
        IW_EN_NO_SERVER_CONNECTION = iwNotConnected,
        ImanOnline = iwConnected,
        LOGIN_CANCELLED = iwLoginAttemptCanceled,
        LoginCanceled = iwLoginAttemptCanceled,
        Normal = iwConnected,
        /// <summary>
        /// 4, and 5 further down, are the only connection values outside the base range; a check
        /// against iwNotConnected (2) does not match NotLoggedIn.
        /// </summary>
        NotLoggedIn = 4,
        OFFLINE_MODE_ENABLED = iwNotConnected,
        ONLINE = iwConnected,
        Offline = iwNotConnected,
        Online = iwConnected,
        Undefined = iwUnknownMode,
        UserSignOff = iwLoginAttemptCanceled,
        eIWEnumConnectionModeOfflineByUserChoice = iwNotConnected,
        eIWEnumConnectionModeOfflineFixable = 5,
        eIWEnumConnectionModeOnline = iwConnected,
        ecmConnectMode1 = iwConnected,
        ecmConnectMode2 = iwNotConnected,
        ecmLocalMode = iwNotConnected,
        ecmLoginCanceled = iwLoginAttemptCanceled,
        ecmServerMode = iwConnected,
        ecmUnknown = iwUnknownMode,
        iwCONNECTED = iwConnected,
        iwCloudMode = iwConnected,
        iwEnumSiteOffline = iwNotConnected,
        iwOnLineConnection = iwConnected,
        iwUnauthorized = iwNotConnected,
        iwcmLoginCanceled = iwLoginAttemptCanceled,
        iwcmOffline = iwNotConnected,
        iwcmOnline = iwConnected,
        iwcmUnknown = iwUnknownMode,
        kConnectModeOffline = iwNotConnected,
        wsOnLineMode = iwConnected,
        ECMNONE = iwUnknownMode,
    }
    #endregion

    #region [Document Type]
    /// <summary>
    /// Fixed Guid; used by IWDocument.DocumentType. Later names map to 0, 2, 3 or 4; none is tied
    /// to iwLocalDocument (1), and none adds a new value.
    /// </summary>
    [ComVisible(true), GuidAttribute("4359FC4D-7B97-4D48-8AA2-91E96AA661BB")]
    public enum IWEnumDocumentType
    {
        iwUnknown = 0,
        iwLocalDocument = 1,
        iwOnlineDocument = 2,
        iwPartialDocument = 3,
        iwVirtualDocument = 4,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        DOCUMENT = iwOnlineDocument,
        FULL = iwOnlineDocument,
        SHELL = iwPartialDocument,
        UNDEFINED = iwUnknown,
        VIRTUAL = iwVirtualDocument,
        eIManDocument = iwOnlineDocument,
        eUnknown = iwUnknown,
    }
    #endregion

    #region [Login Type]
    /// <summary>
    /// No values are written, so unknown is 0, network 1, SAML 2, kerberos 3, worksite 4 and oauth2
    /// 5. Auto and Undefined equal unknown, and Virtual equals worksite.
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumLoginType
    {
        unknown,
        network,
        SAML,
        kerberos,
        worksite,
        oauth2,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        Auto = unknown,
        IWAutoLogin = unknown,
        IWEnumLogin_UNKNOWN = unknown,
        IWKerberosLogin = kerberos,
        IWNetworkLogin = network,
        IWOAuth2Login = oauth2,
        IWSamlLogin = SAML,
        IWVirtualLogin = worksite,
        IW_NONE = unknown,
        Kerberos = kerberos,
        Network = network,
        OAuth2 = oauth2,
        Saml = SAML,
        Undefined = unknown,
        Virtual = worksite,
        ADFSPassiveProfile = SAML,
        IntranetSSO = network,
    }
    #endregion

    #region [Login Status Code]
    /// <summary>
    /// Implicit values: None 0, Error 1, SilentLoginNotAllowed 2, with no extra names.
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumLoginStatusCode
    {
        None,
        Error,
        SilentLoginNotAllowed,
    }
    #endregion

    #region [MailMerge]
    /// <summary>
    /// Both mail-merge enums use explicit values, starting from an unknown member at 0.
    /// </summary>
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
    /// <summary>
    /// By position, None is 0 and All is 1. eAll copies All, and eCurrentPage takes 2, one past
    /// All.
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumAuditPrintPageType
    {
        None,
        All,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        eAll = All,
        eCurrentPage = 2,
    }
    #endregion

#region [ObjectSelectionType]
        /// <summary>
        /// [Flags] with a ulong base: each named type is a single bit (1, 2, 4, 8, 16), so types
        /// combine with |; for example, iwFolderType | iwDocumentType is 12. iwUnknownType is 0,
        /// and HasFlag(iwUnknownType) returns true for every value, so test for it with == instead.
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
            iwEmailType = 16,
            // Names other parts use: aliases of the members above, and members they need that it lacked.
            IWEnumObjectSelectionTypeDocumentsAndShortcuts = iwDocumentType,
            IWEnumObjectSelectionTypeEmails = iwEmailType,
            IWEnumObjectSelectionTypeFoldersAndShortcuts = iwFolderType,
            IWEnumObjectSelectionTypeTabs = iwTabType,
            IWEnumObjectSelectionTypeWorkspacesAndShortcuts = iwWorkspaceType,
            /// <summary>
            /// 0x20 is 32, the next bit after iwEmailType (16). A further type would need 0x40,
            /// because reusing a set bit would merge two types in every mask test.
            /// </summary>
            iwNoteType = 0x20,
        }
        #endregion

        #region [SelectionType]
        /// <summary>
        /// Values 0, 1 and 2 are explicit, and every later name reuses one of them; iwNone (0) is
        /// what a default-initialised field holds.
        /// </summary>
        [ComVisible(true)]
        public enum IWEnumSelectionType
        {
            iwNone = 0,
            iwSingle = 1,
            iwMultiple = 2,
            // Names other parts use: aliases of the members above, and members they need that it lacked.
            IWEnumMultipleSelection = iwMultiple,
            IWEnumSelectOne = iwSingle,
            IWEnumSelectionMulti = iwMultiple,
            IWEnumSelectionTypeContainer = iwSingle,
            IWEnumSelectionTypeLinkSource = iwSingle,
            IWEnumSelectionTypeMultipleItem = iwMultiple,
            IWEnumSelectionType_NONE = iwNone,
            IWEnumSelectionType_SINGLE = iwSingle,
            IWEnumSingleSelection = iwSingle,
            IWSingleSelection = iwSingle,
            IW_CMD_ONE_SELECT = iwSingle,
            IW_SEL_ANY = iwMultiple,
            IW_SEL_SINGLE_DOC = iwSingle,
            SELECTION_TYPE_ACTIVELIB = iwNone,
            SINGLE = iwSingle,
            defaultOneSelect = iwSingle,
            eIWEnumMultipleSelected = iwMultiple,
            eIWEnumOnlyOneSelected = iwSingle,
            ecmSingleSelection = iwSingle,
            iwEnumMultipleSelection = iwMultiple,
            iwSingleSelection = iwSingle,
            iwTSingleSelection = iwSingle,
            iwstDocument = iwSingle,
            iwstNone = iwNone,
            wEnumSelectionTypeMultiRepository = iwMultiple,
            wEnumSelectionTypeSingleRepository = iwSingle,
            EWEST_NONE = iwNone,
        }
        #endregion

        #region [Browse Object Type]
        /// <summary>
        /// Base values 0 to 11 are explicit. Later names reuse them, except
        /// BROWSE_OBJ_OFFLINEDOCUMENTS, BROWSE_OBJ_OFFLINEWORKSPACE, BROWSE_OBJ_WSPFAVORITES and
        /// eObjRecentVDoc, which take 12 to 15.
        /// </summary>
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
            // Names other parts use: aliases of the members above, and members they need that it lacked.
            BROWSE_OBJ_MYFAVORITES = iwFavorites,
            BROWSE_OBJ_MYWORKSPACE = iwMyMatters,
            BROWSE_OBJ_NONE = iwUnknown,
            BROWSE_OBJ_OFFLINEDOCUMENTS = 12,
            BROWSE_OBJ_OFFLINEWORKSPACE = 13,
            BROWSE_OBJ_WSDOC = iwRecentFiles,
            BROWSE_OBJ_WSPFAVORITES = 14,
            IWBrowseDocumentObject = iwRecentFiles,
            eIWBrowseObjectTypeFile = iwRecentFiles,
            eObjRecentVDoc = 15,
            eObjRecentWSDoc = iwRecentFiles,
            iwObjtypeBrowseDocuments = iwRecentFiles,
            kBrowseFavorites = iwFavorites,
            kBrowseFolders = iwRecentFolders,
            wDaldatia = iwBrowseContainer,
            wEnumBrowseObjectTypeDocument = iwRecentFiles,
            zzDocInDefaultFolderInSpecificDatabase = iwBrowseContainer,
            EWTBT_REQUEST_DOCUMENT = iwGetDocInfo,
        }
        #endregion

        #region [Virtual Document Types]
        /// <summary>
        /// Fixed Guid; used by IWDocument.VirtualDocumentType. Base values run 0 to 4.
        /// ONLINE_NORMAL_VIRTUAL_DOCUMENT, evdtCompoundDocument and nVirtualDocPersonal add 5, 6
        /// and 7, while PHYSICAL_EXIST_OFFLINE_VIRTUAL_DOCUMENT reuses iwOfflineNewVersion (4).
        /// </summary>
        [ComVisible(true), GuidAttribute("19CD2AA9-EDCD-42FF-8994-01226924A425")]
        public enum IWEnumVirtualDocumentType
        {
            iwUnknown = 0,
            iwOnlineNewDocument = 1,
            iwOnlineNewVersion = 2,
            iwOfflineNewDocument = 3,
            iwOfflineNewVersion = 4,
            // Names other parts use: aliases of the members above, and members they need that it lacked.
            INVALID_VIRTUAL_DOCUMENT = iwUnknown,
            NewVersion = iwOnlineNewVersion,
            OFFLINE_NEW_VIRTUAL_DOCUMENT = iwOfflineNewDocument,
            ONLINE_NEW_VIRTUAL_DOCUMENT = iwOnlineNewDocument,
            ONLINE_NORMAL_VIRTUAL_DOCUMENT = 5,
            PHYSICAL_EXIST_OFFLINE_VIRTUAL_DOCUMENT = iwOfflineNewVersion,
            evdtCompoundDocument = 6,
            nVirtualDocPersonal = 7,
        }
        #endregion

        /// <summary>
        /// Implicit values by position: Unknown 0, Replace 1, Expired 2, Remove 3, Removed 4,
        /// Underused 5. Remove and Removed are separate values: CtxReasonRemoveCtxContextCollection
        /// is 3 and CtxReasonRemoveCtxItemObject is 4.
        /// </summary>
        [ComVisible(true)]
        public enum IWEnumRemoveContextItemReason
        {
            Unknown,
            Replace,
            Expired,
            Remove,
            Removed, // post notification that item was removed.
            Underused,
            // Names other parts use: aliases of the members above, and members they need that it lacked.
            CtxReasonRemoveCtxContextCollection = Remove,
            CtxReasonRemoveCtxItemObject = Removed,
            CtxReasonReplaceCtxItem = Replace,
        }

    /// <summary>
    /// Implicit values: Default 0, RemoveContextItemByOwner 1, Hidden 2. The Cache names below add
    /// no new values.
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumCacheOption
    {
        Default,  //! This item can be removed when the system requires room for another item.
        RemoveContextItemByOwner, //! SToring information to use in determining cache use.
        Hidden,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        CacheOneTime = Default,
        /// <summary>
        /// CachePersistentByContext is Hidden (2) and CachePersistentByOwner is
        /// RemoveContextItemByOwner (1), so the two persistent names differ in value.
        /// </summary>
        CachePersistentByContext = Hidden,
        CachePersistentByOwner = RemoveContextItemByOwner,
    }

}
