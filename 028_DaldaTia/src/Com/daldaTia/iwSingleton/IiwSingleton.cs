/*
 * Declares a COM interface implemented outside .NET, together with the login-type enum it exposes,
 * so managed code can call an authentication component through a runtime-callable wrapper. Strings
 * cross the boundary as BSTRs and the enum as its integer value. No member uses PreserveSig, so a
 * failing HRESULT surfaces as a managed exception rather than a return code. Properties that have
 * only a setter cannot be read from managed code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Com.daldaTia.iwSingleton
{
  /// <summary>
  /// ComImport with this GUID ties the declaration to the component's interface identifier. No
  /// InterfaceType is given, so the interface is treated as dual, and the declared member order
  /// must match the component's vtable layout: members cannot be reordered or inserted.
  /// </summary>
  [ComImport, Guid("37ADCE85-F0A2-438F-93A5-0AA515CC92E0")]
  public interface ICommonAuth2
    {
    /// <summary>
    /// The MethodImpl attributes mark the body as supplied by the runtime's COM interop, and the
    /// returned BSTR is converted to a managed string.
    /// </summary>
    [DispId(1)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string Execute([In] int callingProcId);

    /// <summary>
    /// Same signature as Execute. Late-bound callers locate each member by its DispId, so every
    /// DispId must stay as the component defines it.
    /// </summary>
    [DispId(2)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string SilentExecute(
      [In] int callingProcId
      );

    /// <summary>
    /// A property with both a getter and a setter takes two vtable slots, and both accessors carry
    /// the same DispId.
    /// </summary>
    [DispId(3)]
    string HostUri
    {
      [DispId(3)]
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;

      [DispId(3)]
      [param: In]
      [param: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      set;
    }

    /// <summary>
    /// Setter only: there is no getter, so managed code can assign this property but cannot read it
    /// back.
    /// </summary>
    [DispId(5)]
    string RegisteredExtensionID
    {
      [DispId(5)]
      [param: In]
      [param: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      set;
    }

    /// <summary>
    /// The enum crosses the boundary as its int value, so the LOGINTYPE members must keep their
    /// numbers.
    /// </summary>
    [DispId(6)]
    LOGINTYPE LOGINTYPE
    {
      [DispId(6)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;

      [DispId(6)]
      [param: In]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      set;
    }

    [DispId(7)]
    string AppCookie
    {
      [DispId(7)]
      [param: In]
      [param: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      set;
    }

    [DispId(8)]
    string RestApiBaseUri
    {
      [DispId(8)]
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    [DispId(9)]
    string CustomerRestEndPoint
    {
      [DispId(9)]
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    [DispId(10)]
    string UserId
    {
      [DispId(10)]
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    [DispId(11)]
    string UserEmail
    {
      [DispId(11)]
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    [DispId(12)]
    string PreferredLibrary
    {
      [DispId(12)]
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    [DispId(13)]
    int LastErrorCode
    {
      [DispId(13)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    [DispId(14)]
    string LastError
    {
      [DispId(14)]
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    /// <summary>
    /// Inside a COM interface, a bool is marshalled by default as a VARIANT_BOOL.
    /// </summary>
    [DispId(15)]
    bool LoginCancelled
    {
      [DispId(15)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    /// <summary>
    /// Returns nothing; a failing HRESULT from the call is raised as a COMException or a mapped
    /// exception type.
    /// </summary>
    [DispId(16)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void LogoutApplicationAsync(
      [In] int callingProcId,
      [In] [MarshalAs(UnmanagedType.BStr)] string appToken
      );

    [DispId(17)]
    string AppBaseUri
    {
      [DispId(17)]
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    [DispId(18)]
    string RestApiVersion
    {
      [DispId(18)]
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    [DispId(19)]
    string RestApiJsonData
    {
      [DispId(19)]
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    [DispId(20)]
    string RestUserMeJsonData
    {
      [DispId(20)]
      [return: MarshalAs(UnmanagedType.BStr)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      get;
    }

    [DispId(21)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void SilentAuth([In] int callingProcId);

    /// <summary>
    /// Setter only, like RegisteredExtensionID and AppCookie.
    /// </summary>
    [DispId(22)]
    bool EnableAnalytics
    {
      [DispId(22)]
      [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
      set;
    }
  }

  /// <summary>
  /// The values are explicit, so each member keeps the number the component expects; Undefined = 0
  /// is also the value of an unassigned LOGINTYPE field.
  /// </summary>
  [Guid("B923447D-8D1F-4DE0-8664-7936F4767904")]
  public enum LOGINTYPE
  {
    Undefined = 0,
    Virtual = 1,
    Network = 2,
    Kerberos = 3,
    Saml = 4,
    Trusted = 5,
    NonTrusted = 6,
    Auto = 7,
    OAuth2 = 8,
  }
}
