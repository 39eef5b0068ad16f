/*
 * Declares managed views of COM interfaces for a document-management object model, so .NET code
 * can call them through their IUnknown vtables. IManDMS creates profile search parameters, which
 * IManDatabase.SearchDocuments takes to return an IManContents that callers enumerate. A database
 * also exposes its attribute definitions, looked up by index or by ID. With InterfaceIsIUnknown,
 * declaration order maps to vtable slots, so reordering or inserting members would call the wrong
 * native method.
 */
using imProfileAttributeID = daldaTia.IWInterfaces.WSProfileAttributeID;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Com.Jaldenex.WorkSite.daldaTia
{
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("9597F75C-ACA5-4A5D-9407-71D6C1AD2870")]
  [TypeIdentifier]
  public interface IManAttributeDefinition : IManObject
  {
    /// <summary>
    /// The getter and setter both marshal the caption as a BSTR.
    /// </summary>
    [DispId(1610743808)]
    string Caption { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
  }

  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [DefaultMember("Item")]
  [Guid("38AFB5A8-B589-446D-A0AE-DFADF18CB229")]
  [ComImport]
  [TypeIdentifier]
  public interface IManAttributeDefinitions : IManObject
  {
    /// <summary>
    /// The index is marshalled as a VARIANT, so any value the COM side accepts as a key can be
    /// passed; DefaultMember makes Item the indexer-style default member.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IManAttributeDefinition Item([In] [MarshalAs(UnmanagedType.Struct)] object Index);

    /// <summary>
    /// Takes the profile attribute ID enum aliased at the top of the file rather than a VARIANT
    /// index.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IManAttributeDefinition ItemByID([In] imProfileAttributeID val);
  }

  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("DD251D9B-53F3-4461-86ED-9481BBF36EE9")]
  [TypeIdentifier]
  public interface IManContentShortcut : IManContent, IManObject
  {
    /// <summary>
    /// A shortcut is itself an IManContent; Resolve returns another IManContent object.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IManContent Resolve();

    [DispId(1610809350)]
    IManObjectType TargetType { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    [DispId(1610809352)]
    bool Offline { [MethodImpl(MethodImplOptions.InternalCall)] get; }
  }

  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("3D98E148-806A-432C-ABA1-2837B0B44715")]
  [TypeIdentifier]
  public interface IManContents : IManObject
  {
    /// <summary>
    /// The custom marshaler wraps the native enumerator as an IEnumerator, so foreach works; each
    /// element arrives as object and must be cast to the interface needed.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    IEnumerator GetEnumerator();
  }

  [ComImport]
  [Guid("F94677CE-B268-4D65-8BC9-D8FDAB4AD714")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeIdentifier]
  public interface IManDMS : IManObject
  {
    /// <summary>
    /// Produces the parameter object that IManDatabase.SearchDocuments consumes.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IManProfileSearchParameters CreateProfileSearchParameters();

    [DispId(1610743815)]
    IManSessions Sessions { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }

  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [ComImport]
  [Guid("1E458DD7-B14D-4539-B1B7-BD2AD0C5E51C")]
  [TypeIdentifier]
  public interface IManDatabase : IManObject
  {
    [DispId(1610743808)]
    string Name { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

    [DispId(1610743810)]
    IManSession Session { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    /// <summary>
    /// The bool is marshalled with the default rules for an IUnknown interface parameter.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IManContents SearchDocuments([In] [MarshalAs(UnmanagedType.Interface)] IManProfileSearchParameters profparams, [In] bool searchtree);

    [DispId(1610743820)]
    IManAttributeDefinitions AttributeDefinitions { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    [MethodImpl(MethodImplOptions.InternalCall)]
    bool IsOperationAllowed([In] imDatabaseOperation TheOperation);

    /// <summary>
    /// The criteria string goes across as a BSTR; the three enum and bool arguments follow it in
    /// this fixed order.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IManUsers SearchUsersEx([In] [MarshalAs(UnmanagedType.BStr)] string SearchCriteria, [In] imSearchAttributeType searchType, [In] bool SearchAtBegin, [In] imNOSType sVal);
  }
}
