/*
 * Declares the managed view of a group of COM interfaces: a session, users, groups, folder and
 * database collections, a folder shortcut and an object-type accessor, with IManObject as the base
 * that most of them extend. Each one is marked as an embedded, type-equivalent interop type, and
 * types are matched by their Guid, so each Guid must stay exactly as written. A caller gets
 * databases through a session's Databases getter and then walks the collection with Count and
 * ItemByIndex or looks an entry up with ItemByName.
 */
namespace Com.Jaldenex.WorkSite.daldaTia {
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  
  
  /// <summary>
  /// Because this interface is IUnknown-only, calls go through vtable slots in the order the
  /// members are declared, so reordering or removing a member changes which native method runs; the
  /// DispId values matter only to late-bound callers.
  /// </summary>
  [ComImport]
  [TypeIdentifierAttribute()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("50034FAA-1B7B-4860-AC19-E67F62280CC7")]
  public interface IManSession : IManObject {
    
    [DispId(1610743812)]
    string UserID {
      // The returned BSTR is marshalled into a managed string.
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }
    
    [DispId(1610743809)]
    string ServerName {
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }
    
    [DispId(1610743815)]
    IManDatabases Databases {
      // The returned interface pointer is wrapped in a runtime callable wrapper.
      [return: MarshalAs(UnmanagedType.Interface)]
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }
    
    [DispId(1610743819)]
    IManDMS DMS {
      [return: MarshalAs(UnmanagedType.Interface)]
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }
  }
  
  [ComImport]
  [TypeIdentifierAttribute()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("D36BDFA4-4381-46A4-A8D4-7E06C966958F")]
  public interface IManUser : IManObject {
    
    [DispId(1610743808)]
    string Name {
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }
    
    [DispId(1610743809)]
    string FullName {
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }
    
    [DispId(1610743816)]
    string Email {
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }
  }
  
  [ComImport]
  [TypeIdentifierAttribute()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("EC265993-786E-4BC9-950E-E605E319CD3E")]
  public interface IManGroup : IManObject {
    
    [DispId(1610743812)]
    IManUsers Users {
      [return: MarshalAs(UnmanagedType.Interface)]
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }
  }
  
  [ComImport]
  [TypeIdentifierAttribute()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("199A4B65-9600-49B8-BECB-29AD3CF56F37")]
  public interface IManFolders : IManObject {
    
    [DispId(1610743809)]
    int Count {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }
    
    /// <summary>
    /// This declaration does not fix the index base, so check the index against Count before
    /// calling.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IManFolder ItemByIndex([In()] int Index);
  }
  
  [ComImport]
  [TypeIdentifierAttribute()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("4E64888A-55F5-4F9D-B4FD-64BC15A157AB")]
  public interface IManFolderShortcut : IManFolder {
    
    [DispId(1610809345)]
    bool Offline {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }
    
    /// <summary>
    /// The shortcut is itself an IManFolder by inheritance, and Resolve also returns an IManFolder,
    /// so callers get a folder either way.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IManFolder Resolve();
  }
  
  [ComImport]
  [TypeIdentifierAttribute()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("0CBC26A0-BA99-403F-A454-B41028821A56")]
  public interface IManDatabases : IManObject {
    
    [DispId(2)]
    int Count {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }
    
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IManDatabase ItemByIndex([In()] int Index);
    
    /// <summary>
    /// The lookup key is passed as a BSTR string, even though the parameter is named Index.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IManDatabase ItemByName([In()] [MarshalAs(UnmanagedType.BStr)] string Index);
  }
  
  /// <summary>
  /// This interface has no InterfaceType attribute, so the runtime treats it as dual, unlike the
  /// others here.
  /// </summary>
  [ComImport]
  [TypeIdentifierAttribute()]
  [Guid("34A9EDB0-ED43-47A9-B511-CB2A2833513F")]
  public interface IManObjectType {
    
    [DispId(1610743808)]
    imObjectType ObjectType {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }
  }
  
  /// <summary>
  /// The base interface that the other interfaces in this file inherit, except IManObjectType.
  /// </summary>
  [ComImport]
  [TypeIdentifierAttribute()]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("3B34D56B-4C64-4042-AA07-F7D5A88E38E4")]
  public interface IManObject {
    
    /// <summary>
    /// This returns the wrapper interface, and that wrapper's own ObjectType returns the
    /// imObjectType value.
    /// </summary>
    [DispId(1610678272)]
    IManObjectType ObjectType {
      [return: MarshalAs(UnmanagedType.Interface)]
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }
    
    /// <summary>
    /// HasObjectID is a separate getter from ObjectID.
    /// </summary>
    [DispId(1610678273)]
    bool HasObjectID {
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }
    
    [DispId(1610678274)]
    string ObjectID {
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }
  }
}
