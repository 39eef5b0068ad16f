/*
 * Declares .NET views of a COM component's message, session, store, utility, address-book,
 * attachment, cursor and custom-property objects, so managed code can call them through the
 * runtime's COM interop. The ComImport interfaces describe dual dispatch interfaces. The runtime
 * forwards each call to the native object, marshaling strings as BSTR, object as VARIANT and bool
 * as VARIANT_BOOL. A session returns stores through OpenStore or DefaultStore, a store opens
 * messages and folders by entry-ID string, and a message opens attachments and reads or writes
 * properties by tag or by name. The ComImport classes let callers create address-book, attachment,
 * cursor and custom-property objects directly with new.
 */
namespace Interop.MIVONOR
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;
    
    
    /// <summary>
    /// Dual interface of the message object. For a ComImport interface the runtime assigns vtable
    /// slots in declaration order, so members must keep their order, and each DispId must match the
    /// component's type library: early-bound calls go by slot, late-bound calls by DispId. A
    /// failing HRESULT from any member surfaces as a .NET exception, not as a return code.
    /// </summary>
    [Guid("1DAC639B-E9BE-40DB-BC4A-451C478658B3")]
    [ComImport()]
    [TypeLibType((TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable))]
    public interface IMAPIExMessage
    {
        
        /// <summary>
        /// sFileToLoad crosses as a BSTR and bOpenReadWrite as a VARIANT_BOOL, the runtime's
        /// default for bool on COM interface methods.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void LoadFromFile([In()] [MarshalAs(UnmanagedType.BStr)] string sFileToLoad, [In()] bool bOpenReadWrite);
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SaveAs([In()] [MarshalAs(UnmanagedType.BStr)] string FilePath);
        
        /// <summary>
        /// PropTag is uint, so tags at or above 0x80000000 pass without an unchecked cast from int.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetStringProp([In()] uint PropTag);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetStringProp([In()] uint PropTag, [In()] [MarshalAs(UnmanagedType.BStr)] string Value);
        
        /// <summary>
        /// The result is a signed 32-bit value, so an unsigned quantity above int.MaxValue comes
        /// back negative; cast to uint to read it, e.g. 0xFFFFFFFF arrives as -1.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetLongProp([In()] uint PropTag);
        
        /// <summary>
        /// Takes the same signed int that GetLongProp returns, so a value read from a tag can be
        /// written back unchanged.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetLongProp([In()] uint PropTag, [In()] int Value);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SaveChanges();
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Detach();
        
        /// <summary>
        /// Value is an in/out VARIANT: the caller passes a variable holding a boxed value, and the
        /// component's result replaces it after the call. PropType sends the requested
        /// MAPIExDataType as its number, e.g. MAPIExDataType.String sends 12.
        /// </summary>
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetCustomProp([In()] [MarshalAs(UnmanagedType.BStr)] string PropertyName, [In()] PropertySetId PropSetId, [In()] MAPIExDataType PropType, [In()] [Out()] [MarshalAs(UnmanagedType.Struct)] ref object Value);
        
        /// <summary>
        /// Unlike GetCustomProp and DeleteCustomProp, this takes no MAPIExDataType; only the
        /// VARIANT type of the boxed Value goes across, so a C# int arrives as a 4-byte integer and
        /// a long as an 8-byte one.
        /// </summary>
        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetCustomProp([In()] [MarshalAs(UnmanagedType.BStr)] string PropertyName, [In()] PropertySetId PropSetId, [In()] [MarshalAs(UnmanagedType.Struct)] object Value);
        
        /// <summary>
        /// Returns a bare IUnknown with no typed interface. It still occupies a vtable slot, so
        /// removing it would shift every later method onto the wrong slot.
        /// </summary>
        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object Reserved1();
        
        /// <summary>
        /// A System.DateTime with no MarshalAs is converted from the COM DATE type, an OLE
        /// Automation date held as a double.
        /// </summary>
        [DispId(18)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        System.DateTime GetTimeProp([In()] uint PropTag);
        
        /// <summary>
        /// The collection comes back as a VARIANT boxed into object, so callers must cast it at
        /// runtime to the interface they expect; the compiler checks nothing here.
        /// </summary>
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetAttachments();
        
        /// <summary>
        /// Takes the attachment number as uint and returns the MAPIExAttachment interface wrapped
        /// in a runtime callable wrapper, which Marshal.ReleaseComObject can release early.
        /// </summary>
        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MAPIExAttachment OpenAttach([In()] uint AttachmentNum);
        
        /// <summary>
        /// Takes the same name, property-set and type arguments as GetCustomProp.
        /// </summary>
        [DispId(26)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DeleteCustomProp([In()] [MarshalAs(UnmanagedType.BStr)] string PropertyName, [In()] PropertySetId PropSetId, [In()] MAPIExDataType PropType);
        
        /// <summary>
        /// Like GetAttachments, this returns an untyped VARIANT that the caller must cast.
        /// </summary>
        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetRecipients();
        
        /// <summary>
        /// FolderId crosses as a BSTR and the answer returns as a VARIANT_BOOL.
        /// </summary>
        [DispId(41)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool GetFileAsPrivate([In()] [MarshalAs(UnmanagedType.BStr)] string FolderId);
        
        /// <summary>
        /// Addresses the property by the same uint tag used by the Get and Set Prop methods.
        /// </summary>
        [DispId(48)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DeleteProp([In()] uint PropTag);
        
        [DispId(55)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void PrintOut();
        
        /// <summary>
        /// CustomProps is ref with In and Out, so the component may replace the reference the
        /// caller passed; read the variable after the call, not a copy taken before it. A
        /// MAPIExCustomPropsClass made with new fits this parameter.
        /// </summary>
        [DispId(63)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetCustomProps([In()] [Out()] [MarshalAs(UnmanagedType.Interface)] ref MAPIExCustomProps CustomProps);
        
        /// <summary>
        /// Accepts any MAPIExCustomProps, such as one built with MAPIExCustomPropsClass.Add or one
        /// returned by GetCustomProps.
        /// </summary>
        [DispId(64)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetCustomProps([In()] [MarshalAs(UnmanagedType.Interface)] MAPIExCustomProps CustomProps);
        
        /// <summary>
        /// The count is a signed int; the three string arguments cross as BSTRs and the result
        /// returns as a single BSTR.
        /// </summary>
        [DispId(65)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetActors([In()] int nMaxRecipientsToGet, [In()] [MarshalAs(UnmanagedType.BStr)] string sLoggedInUserSMTPAdddress, [In()] [MarshalAs(UnmanagedType.BStr)] string sSubDomains);
        
        /// <summary>
        /// Value goes as a VARIANT whose type follows the boxed CLR type, whereas SetStringProp,
        /// SetLongProp and SetBooleanProp fix the type in their signatures.
        /// </summary>
        [DispId(69)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProperty([In()] uint PropTag, [In()] [MarshalAs(UnmanagedType.Struct)] object Value);
        
        [DispId(70)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetBooleanProp([In()] uint PropTag, [In()] bool Value);
        
        [DispId(72)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RemoveBCC();
        
        /// <summary>
        /// Permanently has no [In] attribute, but a by-value bool is in-only anyway; the result
        /// returns as a VARIANT_BOOL.
        /// </summary>
        [DispId(74)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool Delete(bool Permanently);
        
        [DispId(75)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool IsTransportHeaderExist();
        
        [DispId(76)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool IsCreatorSidExist();

        // Properties, filled in from their callers (the interop listed methods only).
        string EntryId { get; }
        string SearchKey { get; }
        string Subject { get; }
        string ConversationIndex { get; }
        string MessageClass { get; set; }
        int IconIndex { get; set; }
        MAPIExStore Store { get; }
        MAPIExSession Session { get; }
        string FilingLocation { get; set; }
        string FilingLocations { get; set; }
        string FilingFolder { get; set; }
        string FilingDocumentID { get; set; }
        string FilingStatus { get; set; }
        int FilingStatusCode { get; set; }
        DateTime FilingDate { get; set; }
        string FilingOriginalClass { get; set; }
        int FilingOriginalIcon { get; set; }
        string FilingDatabaseGUID { get; set; }
        string MessageId { get; }
        string SenderSMTPAddress { get; set; }
        string SenderName { get; }
        string DisplayTo { get; }
        string DisplayCc { get; }
        string DisplayBcc { get; }
        DateTime MessageDeliveryTime { get; }
        bool Sent { get; }
        /// <summary>PR_SENSITIVITY: 0 normal, 1 personal, 2 private, 3 confidential.</summary>
        int Sensitivity { get; }
        /// <summary>True when the message has attachments other than hidden (inline) ones.</summary>
        bool HasAttachments2 { get; }
        DateTime ClientSubmitTime { get; }
        bool HasAttachments { get; }
        bool HasReadAllProperties { get; }
        bool FileAsPrivate { get; }
        string ProcessInboxFiler { get; set; }
        MAPIExFolder Parent { get; set; }
    }
    
    /// <summary>
    /// Dual interface of the session object; the same slot-order and DispId rules as IMAPIExMessage
    /// apply.
    /// </summary>
    [Guid("BB55EB07-CBE0-411D-8B4D-6F03F65855F0")]
    [ComImport()]
    [TypeLibType((TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable))]
    public interface IMAPIExSession
    {
        
        /// <summary>
        /// ProfileName and Password cross as BSTRs and CachedMode as a VARIANT_BOOL.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Logon([In()] [MarshalAs(UnmanagedType.BStr)] string ProfileName, [In()] [MarshalAs(UnmanagedType.BStr)] string Password, [In()] bool CachedMode);
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Logoff();
        
        /// <summary>
        /// EntryId has no [In] attribute, but a by-value string is in-only by default, so it
        /// behaves like the other BSTR inputs. The same MAPIExStore type also comes from
        /// DefaultStore.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MAPIExStore OpenStore([MarshalAs(UnmanagedType.BStr)] string EntryId);
        
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object Reserved1();
        
        /// <summary>
        /// Takes a store entry ID in the same string form that IMAPIExStore.EntryId returns.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetStoreOwnerSmtpFromEntryId([In()] [MarshalAs(UnmanagedType.BStr)] string sStoreEntryId);
        
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RegisterMessageClassIcons();

        // Properties, filled in from their callers.
        MAPIExAddressBook AddressBook { get; }
        MAPIExStore DefaultStore { get; }
        /// <summary>The profile's stores, a collection of MAPIExStore.</summary>
        object Stores { get; }
        MAPIExAddressEntry CurrentUser { get; }
    }
    
    /// <summary>
    /// Dual interface of a store, from which messages and folders are opened by entry-ID string;
    /// the IMAPIExMessage slot-order rules apply.
    /// </summary>
    [Guid("34114D55-E444-4DE1-B13C-479095568865")]
    [ComImport()]
    [TypeLibType((TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable))]
    public interface IMAPIExStore
    {
        
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object Reserved1();
        
        /// <summary>
        /// The entry ID is a string, the same type as IMAPIExMessage.EntryId.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MAPIExMessage OpenMessage([In()] [MarshalAs(UnmanagedType.BStr)] string EntryId);
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MAPIExFolder OpenFolder([In()] [MarshalAs(UnmanagedType.BStr)] string EntryId);
        
        /// <summary>
        /// Sends the MAPIExDefaultFolders value as its number: NonDefaultFolder sends 0, and Inbox
        /// and olFolderInbox both send 4.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MAPIExFolder GetDefaultFolder([In()] MAPIExDefaultFolders DefaultFolderType);
        
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Detach();
        
        /// <summary>
        /// Same signature as OpenMessage but a separate DispId and slot, so the two calls are
        /// distinct and cannot be swapped.
        /// </summary>
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MAPIExMessage OpenMessageFromOnline([In()] [MarshalAs(UnmanagedType.BStr)] string sEntryID);
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MAPIExFolder OpenFolderFromOnline([In()] [MarshalAs(UnmanagedType.BStr)] string EntryId);

        // Properties, filled in from their callers.
        string EntryId { get; }
        MXStoreTypes StoreType { get; }
        string OwnerSmtpAddress { get; }
    }
    
    /// <summary>
    /// Dual interface whose methods receive other COM objects as object parameters marshaled as
    /// VARIANTs. A runtime callable wrapper passed in is unwrapped to its native interface pointer.
    /// </summary>
    [Guid("49CB3DC2-69F0-4B6D-805D-2A1867AF25E1")]
    [ComImport()]
    [TypeLibType((TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable))]
    public interface IMAPIExUtilities
    {
        
        /// <summary>
        /// oMailItemObject is a VARIANT, so any COM object or boxed value compiles here. The last
        /// parameter shares its name with its enum type, which C# permits.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void InsertAttachment([In()] [MarshalAs(UnmanagedType.Struct)] object oMailItemObject, [In()] [MarshalAs(UnmanagedType.BStr)] string sFilePath, [In()] MXAttachmentType MXAttachmentType);
        
        /// <summary>
        /// Reply, ReplyAll and Forward share one signature and differ only by DispId 2, 3 and 4.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Reply([In()] [MarshalAs(UnmanagedType.Struct)] object oOutlookApp, [In()] [MarshalAs(UnmanagedType.BStr)] string sFilePath);
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ReplyAll([In()] [MarshalAs(UnmanagedType.Struct)] object oOutlookApp, [In()] [MarshalAs(UnmanagedType.BStr)] string sFilePath);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Forward([In()] [MarshalAs(UnmanagedType.Struct)] object oOutlookApp, [In()] [MarshalAs(UnmanagedType.BStr)] string sFilePath);
    }
    
    /// <summary>
    /// Members go to the component as plain integers. Renaming a member is harmless, but
    /// renumbering one changes what GetCustomProp, DeleteCustomProp and MAPIExCustomPropsClass.Add
    /// receive.
    /// </summary>
    public enum MAPIExDataType
    {
        
        Unspecified = 0,
        
        Null = 1,
        
        I2 = 2,
        
        Long = 3,
        
        R4 = 4,
        
        Double = 5,
        
        Currency = 6,
        
        Apptime = 7,
        
        Error = 8,
        
        Boolean = 9,
        
        Object = 10,
        
        I8 = 11,
        
        String = 12,
        
        Systime = 13,
        
        Clsid = 14,
        
        Binary = 15,
        
        Ptr = 16,

        // Names the callers use for the string type.
        mapiString = String,

        /// <summary>
        /// mapiString, PT_STRING8 and SZ_OBJECT_TYPE all equal String (12), so they compare equal
        /// and cannot be separate case labels in one switch; Enum.ToString on 12 may return any of
        /// the four names.
        /// </summary>
        PT_STRING8 = String,

        SZ_OBJECT_TYPE = String,
    }
    

    /// <summary>
    /// Passed to GetDefaultFolder as an integer, so the numbering 0 to 10 must stay fixed.
    /// </summary>
    public enum MAPIExDefaultFolders
    {
        
        NonDefaultFolder = 0,
        
        DeletedItems = 1,
        
        Outbox = 2,
        
        SentMail = 3,
        
        Inbox = 4,
        
        Calendar = 5,
        
        Contacts = 6,
        
        Journal = 7,
        
        Notes = 8,
        
        Tasks = 9,
        
        Drafts = 10,

        /// <summary>
        /// Alias for Inbox with value 4, so a comparison against either name gives the same result.
        /// </summary>
        olFolderInbox = Inbox,
    }

    /// <summary>
    /// Creatable coclass: new MAPIExAddressBookClass() makes the runtime call CoCreateInstance with
    /// this GUID, which throws a COMException if the component is not registered. The extern
    /// methods have no body; the runtime routes each call to the native object through the
    /// implemented interface.
    /// </summary>
    [Guid("0C2A21FB-5554-4778-85E0-DE72CA9B4D93")]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class MAPIExAddressBookClass : IMAPIExAddressBook, MAPIExAddressBook
    {
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object Reserved1();
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Detach();
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MAPIExAddressEntry GetAddressEntryFromID([In()] [MarshalAs(UnmanagedType.BStr)] string EntryId);
        
        /// <summary>
        /// Returns its answer through the ref SmtpAddress BSTR rather than a return value: the
        /// variable's current content is sent in and replaced by what the component writes.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetSmtpAddressFromID([In()] [MarshalAs(UnmanagedType.BStr)] string EntryId, [In()] [Out()] [MarshalAs(UnmanagedType.BStr)] ref string SmtpAddress);
        
        /// <summary>
        /// Takes a display-name string instead of an entry ID but returns the same
        /// MAPIExAddressEntry type as GetAddressEntryFromID.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MAPIExAddressEntry ResolveName([In()] [MarshalAs(UnmanagedType.BStr)] string sDisplayName);
    }

    /// <summary>
    /// Creatable coclass with only SaveAs and Detach declared here. IMAPIExMessage.OpenAttach
    /// returns the MAPIExAttachment interface that this class implements.
    /// </summary>
    [Guid("682DBD31-2D76-4E66-81B9-E443540D8954")]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class MAPIExAttachmentClass : IMAPIExAttachment, MAPIExAttachment
    {
        
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SaveAs([In()] [MarshalAs(UnmanagedType.BStr)] string FilePath);
        
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Detach();
    }

    /// <summary>
    /// Creatable coclass with only Detach declared, at DispId 3.
    /// </summary>
    [Guid("814053D7-6672-4748-A4E4-0D53CBB5D500")]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class MAPIExCursorClass : IMAPIExCursor, MAPIExCursor
    {
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Detach();
    }

    /// <summary>
    /// Creatable collection that can be filled with Add and then handed to
    /// IMAPIExMessage.SetCustomProps. ItemByIndex takes a uint while SetValueByIndex takes an int,
    /// so one index variable needs a cast for one of the two calls.
    /// </summary>
    [Guid("7A184118-768F-40B5-804A-A9E5009B8D80")]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class MAPIExCustomPropsClass : IMAPIExCustomProps, MAPIExCustomProps
    {
        
        /// <summary>
        /// Unlike IMAPIExMessage.SetCustomProp, Add takes an explicit MAPIExDataType alongside the
        /// boxed value.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Add([In()] [MarshalAs(UnmanagedType.BStr)] string PropName, [In()] PropertySetId PropSet, [In()] MAPIExDataType PropType, [In()] [MarshalAs(UnmanagedType.Struct)] object Value);
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Remove([In()] [MarshalAs(UnmanagedType.BStr)] string PropName);
        
        /// <summary>
        /// Returns the stored value as a VARIANT boxed into object; cast it to the CLR type that
        /// matches the entry's MAPIExDataType.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetValue([In()] [MarshalAs(UnmanagedType.BStr)] string PropName);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MAPIExCustomProp ItemByIndex([In()] uint nIndex);
        
        /// <summary>
        /// PropValue is sent as a VARIANT typed by its boxed CLR type; entries are addressed by the
        /// same name string passed to Add.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetValueByName([In()] [MarshalAs(UnmanagedType.BStr)] string PropName, [In()] [MarshalAs(UnmanagedType.Struct)] object PropValue);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetValueByIndex([In()] int nIndex, [In()] [MarshalAs(UnmanagedType.Struct)] object PropValue);
    }
}
