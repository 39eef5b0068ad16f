/*
 * Declares a dispatch-only view of an Excel Shape with three read-only members: its numeric ID and
 * the Range under its top-left and bottom-right corners.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, Guid("00024439-0000-0000-C000-000000000046"), InterfaceType(2)]
    public partial interface Shape
    {
        [DispId(570)]
        int ID { [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(570)] get; }
        /// <summary>
        /// Both corner cells come back as Range interface pointers that the caller then holds.
        /// </summary>
        [DispId(615)]
        Range BottomRightCell { [DispId(615), MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(620)]
        Range TopLeftCell { [DispId(620), MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
