using System.Runtime.InteropServices;

namespace daldaTia.Work.RestServices
{
    #region COM Visible Definitions
    ///
    /// Keep in mind for correct operation of this document parsing engine
    /// the following rules need to be followed
    /// Create one interface for every class.. example 
    /// public ICommonAuth as COM interface listing all properties /methods
    /// public class CommonAuth : ICommonAuth
    /// {
    ///     implement ICommonAuth here
    /// }
    /// Running RegAsm on this DLL now would export all interfaces, classes and enums
    /// we do not want this to happen because RegAsm exported types end up in the
    /// TLB file which in turn influences the ODL file, as such always use interfaces
    ///

    [Guid("37ADCE85-F0A2-438F-93A5-0AA515CC92E0")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface ICommonAuth2
    {
        /// <summary>
        /// DispId values are the dispatch numbers COM late-bound callers bind to, so changing or
        /// reusing one breaks existing clients; add new members with new numbers.
        /// </summary>
        [DispId(1)]
        string Execute(int callingProcId);
        [DispId(2)]
        string SilentExecute(int callingProcId);
        [DispId(3)]
        string HostUri { set;  get; }

        /// <summary>
        /// Write-only over COM: the interface gives callers no getter, so the value cannot be read
        /// back through it.
        /// </summary>
        [DispId(4)]
        string Reserved { set; }

        [DispId(5)]
        string RegisteredExtensionID { set; }

        /// <summary>
        /// The interface type is named LOGINTYPE, like its enum, so COM callers see that name.
        /// </summary>
        [DispId(6)]
        LOGINTYPE LOGINTYPE { get; set; }

        [DispId(7)]
        string AppCookie { set; }

        [DispId(8)]
        string RestApiBaseUri { get; }

        [DispId(9)]
        string CustomerRestEndPoint { get; }

        [DispId(10)]
        string UserId { get; }

        [DispId(11)]
        string UserEmail { get; }

        [DispId(12)]
        string PreferredLibrary { get; }

        [DispId(13)]
        int LastErrorCode { get; }

        [DispId(14)]
        string LastError { get; }

        [DispId(15)]
        bool LoginCancelled { get; }

        [DispId(16)]
        void LogoutApplicationAsync(int callingProcId, string appToken);

        [DispId(17)]
        string AppBaseUri { get; }

        [DispId(18)]
        string RestApiVersion { get; }

        [DispId(19)]
        string RestApiJsonData { get; }

        [DispId(20)]
        string RestUserMeJsonData { get; }
    };

    /// <summary>
    /// The fixed Guid keeps the enum's type library identity stable across rebuilds.
    /// </summary>
    [Guid("B923447D-8D1F-4DE0-8664-7936F4767904")]
    public enum LOGINTYPE
    {
        /// <summary>
        /// Numeric values cross the COM boundary as integers, so existing members must keep their
        /// numbers.
        /// </summary>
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

    #endregion COM Visible Definitions
}
