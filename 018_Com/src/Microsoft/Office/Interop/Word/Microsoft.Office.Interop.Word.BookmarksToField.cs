/*
 * Declares COM-imported Word interfaces for bookmark, comment, document and field objects, with
 * each member bound by DispId. Comments and Documents expose GetEnumerator at DispId -4, the
 * standard new-enum id. A custom marshaler turns the host's IEnumVARIANT into an IEnumerator, so
 * foreach over these collections works from C#. Items and method results come back as interface
 * pointers wrapped by the runtime.
 */
namespace Microsoft.Office.Interop.Word
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;
    using System.Runtime.Versioning;
    using System.Security;

    [Guid("00020967-0000-0000-C000-000000000046"), ComImport, DefaultMember("Item")]
    public partial interface Bookmarks : IEnumerable
    {
        [DispId(2)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; }
    }

    [ComImport, Guid("0002093D-0000-0000-C000-000000000046")]
    public partial interface Comment
    {
        [DispId(0x3f4)]
        bool IsInk { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3f4)] get; }
    }

    [DefaultMember("Item"), ComImport, Guid("00020940-0000-0000-C000-000000000046")]
    public partial interface Comments : IEnumerable
    {
        /// <summary>
        /// MarshalType names the marshaler by its full assembly-qualified name, so that assembly
        /// must load at run time for this call to work.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();
    }

    [ComImport, Guid("0002096C-0000-0000-C000-000000000046")]
    public partial interface Documents : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();
        [DispId(2)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; }
        /// <summary>
        /// DispId 0 makes this the collection's default value for late-bound callers. Index is
        /// marshaled as a VARIANT, so any boxed value, such as an int or a string, is passed
        /// through to the host.
        /// </summary>
        [DispId(0)]
        Document this[[MarshalAs(UnmanagedType.Struct), In] object Index] { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// All 16 arguments are ref object marshaled as VARIANT. Only FileName is required. The
        /// other 15 are optional without defaults, so any that is omitted reaches the host as
        /// Missing.Value, a VARIANT marked as not supplied. C# allows ref to be dropped on COM
        /// interop calls like this one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x13)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Document Open([In, MarshalAs(UnmanagedType.Struct)] ref object FileName, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object ConfirmConversions, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object ReadOnly, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object AddToRecentFiles, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object PasswordDocument, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object PasswordTemplate, [Optional, MarshalAs(UnmanagedType.Struct), In] ref object Revert, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object WritePasswordDocument, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object WritePasswordTemplate, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object Format, [MarshalAs(UnmanagedType.Struct), In, Optional] ref object Encoding, [MarshalAs(UnmanagedType.Struct), In, Optional] ref object Visible, [In, MarshalAs(UnmanagedType.Struct), Optional] ref object OpenAndRepair, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object DocumentDirection, [In, MarshalAs(UnmanagedType.Struct), Optional] ref object NoEncodingDialog, [Optional, MarshalAs(UnmanagedType.Struct), In] ref object XMLTransform);
    }

    [Guid("0002092F-0000-0000-C000-000000000046"), DefaultMember("Code"), ComImport]
    public partial interface Field
    {
        /// <summary>
        /// DispId 0 together with DefaultMember("Code") makes Code the default property, and it is
        /// the only member here that can be set.
        /// </summary>
        [DispId(0)]
        Range Code { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: MarshalAs(UnmanagedType.Interface), In] [DispId(0)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(1)]
        WdFieldType Type { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }
        [DispId(10)]
        LinkFormat LinkFormat { [MethodImpl(MethodImplOptions.InternalCall), DispId(10)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
