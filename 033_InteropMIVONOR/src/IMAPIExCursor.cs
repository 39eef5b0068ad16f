/*
 * Declares a non-extensible, dispatchable COM dual interface whose one member, Detach, takes no
 * arguments and returns nothing.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Interop.MIVONOR
{
    [ComImport]
    [Guid("46A1DDAA-70FC-4552-A84C-34E96C86402A")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IMAPIExCursor
    {
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Detach();
    }
}
