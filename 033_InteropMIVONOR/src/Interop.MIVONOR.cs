namespace Interop.MIVONOR {
    
    
    /// <summary>
    /// Enum MXAttachmentType
    /// </summary>
    public enum MXAttachmentType
    {
        
        /// <summary>
        /// The numbers are explicit and leave gaps (2 and 3 are unused), so values crossing the COM
        /// boundary keep their meaning; renumbering or inserting members would change what callers
        /// receive.
        /// </summary>
        mxByValue = 1,
        
        mxByReference = 4,
        
        mxEmbeddeditem = 5,
        
        mxOLE = 6,
    }
    
    /// <summary>
    /// Enum MXCustomPropKind
    /// </summary>
    public enum MXCustomPropKind
    {
        
        /// <summary>
        /// Zero is the default of this enum, so an unset kind reads as an id-based property rather
        /// than a string-named one.
        /// </summary>
        mxPropKindId = 0,
        
        mxPropKindString = 1,
    }
    
    /// <summary>
    /// Enum MXMailRecipientType
    /// </summary>
    public enum MXMailRecipientType
    {
        
        mxOriginator = 0,
        
        mxTo = 1,
        
        mxCC = 2,
        
        mxBCC = 3,
        
        /// <summary>
        /// Unknown comes last rather than at zero, so a default-initialised recipient reads as the
        /// originator.
        /// </summary>
        mxUnknown = 4,
    }
    
    /// <summary>
    /// Enum MXObjectType
    /// </summary>
    public enum MXObjectType
    {
        
        mxStore = 0,
        
        mxAddrBook = 1,
        
        mxFolder = 2,
        
        mxAddrBookCont = 3,
        
        mxMessage = 4,
        
        mxMailUser = 5,
        
        mxAttachment = 6,
        
        mxDistList = 7,
        
        mxProfileSection = 8,
        
        mxStatus = 9,
        
        mxSession = 10,
        
        mxFormInfo = 11,
    }
    
    /// <summary>
    /// Enum MXStoreTypes
    /// </summary>
    public enum MXStoreTypes
    {
        
        /// <summary>
        /// Zero marks an unrecognised store, so a default value never claims a store kind.
        /// </summary>
        mxUnknownStore = 0,
        
        mxPstAnsi = 1,
        
        mxPstUnicode = 2,
        
        mxPrimaryExchangeMailbox = 3,
        
        mxDelegateExchangeMailbox = 4,

        mxFileSiteStore = 5,

        // Names the callers use.
        MXExchangeMailboxStore = mxPrimaryExchangeMailbox,

        MXExchangeACPMailbox = mxDelegateExchangeMailbox,
    }
    
    /// <summary>
    /// Enum PropertySetId
    /// </summary>
    public enum PropertySetId
    {
        
        /// <summary>
        /// The order is fixed by explicit numbers; append new sets after the highest value.
        /// </summary>
        PSETIDCommon = 0,
        
        PSETIDPublicStrings = 1,
        
        PSETIDAddress = 2,
        
        PSETIDInternetHeaders = 3,
        
        PSETIDAppointment = 4,
        
        PSETIDMeeting = 5,
        
        PSETIDLog = 6,
        
        PSETIDMessaging = 7,
        
        PSETIDNote = 8,
        
        PSETIDPostRss = 9,
        
        PSETIDTask = 10,
        
        PSETIDUnifiedMessaging = 11,
        
        PSETIDMapi = 12,
        
        PSETIDAirSync = 13,
        
        PSETIDSharing = 14,

        PSETIDXmlExtractedEntities = 15,

        /// <summary>The set the product's own named properties (retry-filing marks) are stored in.</summary>
        PSETID_ArtifactStore = 16,

        // Names the callers use: content-type is an internet header; MAPI_EX_PS_MAPI is PS_MAPI.
        MISC_PROPSET_ID = PSETIDInternetHeaders,

        MAPI_EX_PS_MAPI = PSETIDMapi,

        /// <summary>Outlook's user properties are named properties of PS_PUBLIC_STRINGS.</summary>
        PS_UserProperties = PSETIDPublicStrings,
    }
}
