/*
 * Exposes interop marshalling calls as delegates: COM object lookup, release and checks, unmanaged
 * size queries, global heap allocation and pointer-to-structure copying. Only GetActiveObject and
 * GetLastWin32Error are settable properties; the rest are readonly fields.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;
using System.Security.Policy;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public static class IWorkMarshal
    {
        public static System.Func<string, object> GetActiveObject { get; set; } = ( progID ) => Marshal.GetActiveObject( progID );
        public static readonly System.Func<object, int> ReleaseComObject = ( o ) => Marshal.ReleaseComObject( o );
        public static readonly System.Func<System.Type, int> SizeOfType = ( t ) => Marshal.SizeOf( t );
        /// <summary>
        /// This is the same call as SizeOfType; both take a Type.
        /// </summary>
        public static readonly System.Func<System.Type, int> SizeOf = ( t ) => Marshal.SizeOf( t );
        public static readonly System.Func<object, int> SizeOfObject = ( o ) => Marshal.SizeOf( o );
        /// <summary>
        /// Memory from AllocHGlobal stays allocated until it is passed to FreeHGlobal.
        /// </summary>
        public static readonly System.Func<int, System.IntPtr> AllocHGlobal = ( cb ) => Marshal.AllocHGlobal( cb );
        public static readonly System.Action<System.IntPtr> FreeHGlobal = ( hglobal ) => Marshal.FreeHGlobal( hglobal );
        public static readonly System.Func<System.IntPtr, System.Type, object> PtrToStructure = ( ptr, structureType ) => Marshal.PtrToStructure( ptr, structureType );
        /// <summary>
        /// Returns the error code saved by the last platform invoke call on this thread that set
        /// it, so it must be read before other such calls.
        /// </summary>
        public static System.Func<int> GetLastWin32Error { get; set; } = () => Marshal.GetLastWin32Error();
        public static readonly System.Func<object, bool> IsComObject = ( o ) => Marshal.IsComObject( o );
    }
}
