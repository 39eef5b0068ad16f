/*
 * Declares the folder COM dual interface. Each member is reached through IDispatch by its DispId
 * or through the vtable, whose slots follow declaration order, so reordering or inserting members
 * here shifts every later slot. The runtime supplies the bodies: strings marshal as BSTRs, bool as
 * VARIANT_BOOL, and returned object values as VARIANTs whose contents the caller must unpack.
 * Several methods hand back other interface pointers, such as a message or a folder. Two batch
 * methods carry a cursor between calls through a ref parameter.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System;

namespace Interop.MIVONOR
{
    [Guid("330ADD4D-A55E-4D58-988C-5EA3AC0CD8B3")]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IMAPIExFolder
    {
        /// <summary>
        /// Returns a raw IUnknown rather than a typed interface, so the caller must cast it itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object Reserved1();

        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MAPIExMessage CreateAssociatedMessage([MarshalAs(UnmanagedType.BStr), In] string MessageClass);
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MAPIExMessage FindAssociatedMessage([MarshalAs(UnmanagedType.BStr), In] string MessageClass, [In] bool PurgeOldMessages);

        /// <summary>
        /// The dispatch ids skip 4 here and leave other gaps below. Each id must match the COM type
        /// library, whatever the member's position in this file.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Detach();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        void DeleteMessage([MarshalAs(UnmanagedType.BStr), In] string EntryId, [In] bool Permanently);

        /// <summary>
        /// CutoffTime is a DateTime, which COM interop marshals as an OLE Automation DATE. The
        /// result comes back as a single VARIANT.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object FindItemsByCutoffTime([In] DateTime CutoffTime);

        /// <summary>
        /// FilterValue is an object marshalled as a VARIANT, so any automation-compatible value can
        /// accompany the tag named in FilterTag. ItemsToFetch travels as a 32-bit int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetItems([MarshalAs(UnmanagedType.BStr), In] string FilterTag, [MarshalAs(UnmanagedType.Struct), In] object FilterValue, [In] int ItemsToFetch);
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RegisterForEvents();

        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reserved2([MarshalAs(UnmanagedType.BStr), In] string ItemEntryId);
        
        [DispId(18)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MAPIExFolder CreateFolder([MarshalAs(UnmanagedType.BStr), In] string FolderName, [In] int FolderType);
        
        /// <summary>
        /// EnableFiler is an int while ProcessInboxFiler is a bool, so the two cross as different
        /// COM types. The bool return value is the only result reported back.
        /// </summary>
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetInboxFilerSearchCriteria([MarshalAs(UnmanagedType.BStr), In] string FirmId, [MarshalAs(UnmanagedType.BStr), In] string SubDomain, [In] int RegressNumDays, [MarshalAs(UnmanagedType.BStr), In] string ScopeFolderEntryId, [In] bool ProcessInboxFiler, [In] int EnableFiler);
        
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MAPIExFolder GetParentFolder();
        
        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetItemsFromInboxFilerSearchFolder([In] int ItemsToFetch);
        
        /// <summary>
        /// Cursor is a ref interface parameter. A caller may pass null or an existing cursor, and
        /// afterwards holds whatever cursor the callee left there. A loop that reuses the same
        /// variable therefore carries that state from one batch of at most BatchSize into the next.
        /// </summary>
        [DispId(22)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetUnfiledItems(
            [MarshalAs(UnmanagedType.BStr), In] string FilingFolderPath, 
            [MarshalAs(UnmanagedType.BStr), In] string FilingFolderId, 
            [MarshalAs(UnmanagedType.BStr), In] string FilingFolderMoniker, 
            [MarshalAs(UnmanagedType.BStr), In] string ExcludedMessageClasses, 
            [In] int BatchSize,
            [In, Out, MarshalAs(UnmanagedType.Interface)] ref MAPIExCursor Cursor,
            [In] bool bCacheMode);

        /// <summary>
        /// Uses the same ref-cursor pattern as GetUnfiledItems, taking only the batch size and the
        /// cursor as inputs.
        /// </summary>
        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetEntryIds([In] int BatchSize, 
            [In, Out, MarshalAs(UnmanagedType.Interface)] ref MAPIExCursor Cursor);

        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DeleteFolder();
        
        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetMailboxSyncSearchCriteria([In] int RegressNumDays, [MarshalAs(UnmanagedType.BStr), In] string ScopeFolderEntryId);
        
        /// <summary>
        /// Passing a managed array as this object wraps it as a SAFEARRAY inside the VARIANT, so
        /// its element type must be one the COM side accepts.
        /// </summary>
        [DispId(26)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetItemsFromMBSSearchFoldBasedOnMSGID([MarshalAs(UnmanagedType.Struct), In] object vtMSGIdArray);

        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetItemsFromMBSSearchFoldBasedOnSubAndSender([MarshalAs(UnmanagedType.Struct), In] object vtSubSenderArray);

        /// <summary>
        /// Takes one bool and returns nothing, so it only pushes a value to the COM side.
        /// </summary>
        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ParentMailboxType([In] bool bMailboxType);

        [DispId(29)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetAllAssociatedMessages([MarshalAs(UnmanagedType.BStr), In] string MessageClass);

        [DispId(33)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetQueuedMessageSearchCriteria([MarshalAs(UnmanagedType.BStr), In] string ScopeFolderEntryId);
        
        /// <summary>
        /// Takes the same scope argument as SetQueuedMessageSearchCriteria plus FilingDBGuid, which
        /// crosses as text rather than as a Guid.
        /// </summary>
        [DispId(34)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetQueuedMessageSearchCriteriaWithDbGuid([MarshalAs(UnmanagedType.BStr), In] string ScopeFolderEntryId, [MarshalAs(UnmanagedType.BStr), In] string FilingDBGuid);
       
        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetNextItemsFromInboxFilerSearchFolder([In] int ItemsToFetch);
       
        [DispId(36)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetRetryFilingSearchCriteria([MarshalAs(UnmanagedType.BStr), In] string ScopeFolderEntryId);
        
        [DispId(37)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetItemsForRetryFiling([In] int ItemsToFetch);
    
        // Properties, filled in from their callers.
        string EntryId { get; }
        /// <summary>
        /// Unlike the methods above, these getters carry no DispId or MethodImpl attributes. They
        /// still occupy vtable slots after GetItemsForRetryFiling, in this order.
        /// </summary>
        bool IsSearchCriteriaEmpty { get; }
        string FullFolderPath { get; }
        MAPIExStore Store { get; }
        int ContentCountFromOnline { get; }
    }
}
