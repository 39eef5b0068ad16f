/*
 * Declares an attachment COM dual interface with two methods: SaveAs, which takes a file path as a
 * BSTR, and Detach, which takes no arguments.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace Interop.MIVONOR
{
    [ComImport]
    [Guid("AC1BD966-A9B1-4859-972C-2B2A6D8A3620")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IMAPIExAttachment
    {
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SaveAs([MarshalAs(UnmanagedType.BStr), In] string FilePath);

        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Detach();
    }
}
