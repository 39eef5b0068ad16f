/*
 * Declares the address-book COM dual interface. Each member can be reached through IDispatch by
 * its DispId or through the vtable, whose slots follow declaration order. The runtime supplies
 * every body, and strings cross as BSTRs.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace Interop.MIVONOR
{
    [ComImport]
    [Guid("366F3967-C210-4108-9E67-F943441AF90C")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IMAPIExAddressBook
    {
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object Reserved1();

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Detach();

        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MAPIExAddressEntry GetAddressEntryFromID([MarshalAs(UnmanagedType.BStr), In] string EntryId);

        /// <summary>
        /// SmtpAddress is passed in and out by reference, so the callee can overwrite the caller's
        /// string with its result. The method returns nothing else.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSmtpAddressFromID([MarshalAs(UnmanagedType.BStr), In] string EntryId, [MarshalAs(UnmanagedType.BStr), In, Out] ref string SmtpAddress);

        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MAPIExAddressEntry ResolveName([MarshalAs(UnmanagedType.BStr), In] string sDisplayName);
    }
}
