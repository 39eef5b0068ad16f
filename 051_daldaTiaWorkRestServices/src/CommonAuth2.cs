/*
 * Wraps a sign-in component that is created at run time and reached only by late binding.
 * CreateInstance picks the component's type by assembly-qualified name and, when that lookup
 * yields nothing, by class id, then stores the instance in Auth. Every property and method below
 * forwards to Auth by member name through the private reflection helpers. No member is checked at
 * compile time, so a misspelt or absent member fails only when it is called. Callers set the input
 * properties, then call Execute, SilentExecute or LogoutApplicationAsync, and then read the result
 * properties.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    [ExcludeFromCodeCoverage]
    public class CommonAuth2
    {
        // CommonAuth2
        private const string CLSID_COMMONAUTH2 = "400B4A08-30FA-4D1D-8458-FD4321D91366";

        // The same component as a managed class, found where there is no COM (Mono).
        private const string TYPE_COMMONAUTH2 = "Com.daldaTia.iwSingleton.CommonAuth2, Com.daldaTia.iwSingleton";

        // common auth instance
        private object Auth
        {
            get;
            set;
        }

        /// <summary>
        /// Accepts any object. The members below reach it only by name, so the object decides at
        /// call time which members exist.
        /// </summary>
        public CommonAuth2( object o )
        {
            Auth = o;
        }

        /// <summary>
        /// Creates the sign-in component, as a managed class when its assembly is found, else from
        /// its registered class id, and wraps it. Fails if neither is there.
        /// </summary>
        public static CommonAuth2 CreateInstance()
        {
            // Because of ??, the class id is parsed and tried only when the name lookup returns
            // null.
            var type = IWorkType.GetTypeFromTypeName( TYPE_COMMONAUTH2 ) ?? IWorkType.GetTypeFromCLSID( new System.Guid( CLSID_COMMONAUTH2 ) );
            return new CommonAuth2( IWorkActivator.CreateInstance( type ) );
        }

        /// <summary>
        /// as string yields null instead of throwing when the component returns something other
        /// than a string. WAppToken.GetToken stores that value directly as the token.
        /// </summary>
        public string Execute( int callingProcId )
        {
            return InvokeMethod( Auth, "Execute", new object[] { callingProcId } ) as string;
        }

        /// <summary>
        /// Same call path as Execute. GetToken calls this one instead when LoginInput.SilentLogin
        /// is true.
        /// </summary>
        public string SilentExecute( int callingProcId )
        {
            return InvokeMethod( Auth, "SilentExecute", new object[] { callingProcId } ) as string;
        }

        /// <summary>
        /// Any return value is discarded. The outcome is read afterwards through LastErrorCode and
        /// LastError.
        /// </summary>
        public void LogoutApplicationAsync( int callingProcId, string appToken )
        {
            InvokeMethod( Auth, "LogoutApplicationAsync", new object[] { callingProcId, appToken } );
        }

        // base uri
        public string HostUri
        {
            get
            {
                return GetProperty( Auth, "HostUri" ) as string;
            }

            set
            {
                SetProperty( Auth, "HostUri", value );
            }
        }

        // reserved
        public string Reserved
        {
            set
            {
                SetProperty( Auth, "Reserved", value );
            }
        }

        // ext client id
        public string RegisteredExtensionID
        {
            set
            {
                SetProperty( Auth, "RegisteredExtensionID", value );
            }
        }

        // login type
        public LOGINTYPE LOGINTYPE
        {
            get
            {
                // The cast unboxes the returned value, so a null or a value of another type throws
                // here instead of giving a default login type.
                return ( LOGINTYPE )GetProperty( Auth, "LOGINTYPE" );
            }
            set
            {
                SetProperty( Auth, "LOGINTYPE", value );
            }
        }

        // inform cookie
        public string AppCookie
        {
            set
            {
                SetProperty( Auth, "AppCookie", value );
            }
        }

        // read-only properties

        public string RestApiBaseUri
        {
            get
            {
                // The (string) cast lets a null through but throws InvalidCastException for any
                // other type. Execute uses as instead, which never throws.
                return ( string )GetProperty( Auth, "RestApiBaseUri" );
            }
        }

        public string CustomerRestEndPoint
        {
            get
            {
                return ( string )GetProperty( Auth, "CustomerRestEndPoint" );
            }
        }

        public string UserId
        {
            get
            {
                return ( string )GetProperty( Auth, "UserId" );
            }
        }

        public string UserEmail
        {
            get
            {
                return ( string )GetProperty( Auth, "UserEmail" );
            }
        }

        public string PreferredLibrary
        {
            get
            {
                return ( string )GetProperty( Auth, "PreferredLibrary" );
            }
        }

        public int LastErrorCode
        {
            get
            {
                // Unboxing to int throws when the component returns null. An error code of 0
                // therefore has to come back as an actual value.
                return ( int )GetProperty( Auth, "LastErrorCode" );
            }
        }

        public string LastError
        {
            get
            {
                return ( string )GetProperty( Auth, "LastError" );
            }
        }

        public bool LoginCancelled
        {
            get
            {
                // Same unboxing rule as LastErrorCode: a null or non-bool value throws.
                return ( bool )GetProperty( Auth, "LoginCancelled" );
            }
        }

        public string AppBaseUri
        {
            get
            {
                return ( string )GetProperty( Auth, "AppBaseUri" );
            }
        }

        public string RestApiVersion
        {
            get
            {
                return ( string )GetProperty( Auth, "RestApiVersion" );
            }
        }

        public string RestApiJsonData
        {
            get
            {
                return ( string )GetProperty( Auth, "RestApiJsonData" );
            }
        }

        public string RestUserMeJsonData
        {
            get
            {
                return ( string )GetProperty( Auth, "RestUserMeJsonData" );
            }
        }

        // internal methods

        private void SetProperty( object obj, string sProperty, object oValue )
        {
            DEBUG.ASSERT( obj != null, "parameter obj must not be null." );
            DEBUG.ASSERT( false == string.IsNullOrEmpty( sProperty ), "parameter sProperty must not be null." );

            // Type.InvokeMember binds by name both on a managed type and, late bound, on a COM
            // object. That is why one helper serves both kinds of instance CreateInstance can
            // build.
            obj.GetType().InvokeMember( sProperty, BindingFlags.SetProperty, null, obj, new object[] { oValue } );
        }

        private object GetProperty( object obj, string sProperty, object oValue )
        {
            DEBUG.ASSERT( obj != null, "parameter obj must not be null." );
            DEBUG.ASSERT( false == string.IsNullOrEmpty( sProperty ), "parameter sProperty must not be null." );

            // Passes oValue as an argument to the getter, as for an indexed property.
            return obj.GetType().InvokeMember( sProperty, BindingFlags.GetProperty, null, obj, new object[] { oValue } );
        }

        private object GetProperty( object obj, string sProperty, object oValue1, object oValue2 )
        {
            DEBUG.ASSERT( obj != null, "parameter obj must not be null." );
            DEBUG.ASSERT( false == string.IsNullOrEmpty( sProperty ), "parameter sProperty must not be null." );

            return obj.GetType().InvokeMember( sProperty, BindingFlags.GetProperty, null, obj, new object[] { oValue1, oValue2 } );
        }

        private object GetProperty( object obj, string sProperty )
        {
            DEBUG.ASSERT( obj != null, "parameter obj must not be null." );
            DEBUG.ASSERT( false == string.IsNullOrEmpty( sProperty ), "parameter sProperty must not be null." );

            // A null argument array means the getter is called with no arguments.
            return obj.GetType().InvokeMember( sProperty, BindingFlags.GetProperty, null, obj, null );
        }

        private object InvokeMethod( object obj, string sProperty, object[] oParam )
        {
            DEBUG.ASSERT( obj != null, "parameter obj must not be null." );
            DEBUG.ASSERT( false == string.IsNullOrEmpty( sProperty ), "parameter sProperty must not be null." );

            // When the target is a managed method, exceptions it throws arrive wrapped in
            // TargetInvocationException. Its message is what WAppToken records in LastError.
            return obj.GetType().InvokeMember( sProperty, BindingFlags.InvokeMethod, null, obj, oParam );
        }

        private object InvokeMethod( object obj, string sProperty, object oValue )
        {
            DEBUG.ASSERT( obj != null, "parameter obj must not be null." );
            DEBUG.ASSERT( false == string.IsNullOrEmpty( sProperty ), "parameter sProperty must not be null." );

            // A call passing an object[] binds to the array overload above, not to this one. For
            // example, Execute's new object[] { callingProcId } is spread into separate arguments.
            return obj.GetType().InvokeMember( sProperty, BindingFlags.InvokeMethod, null, obj, new object[] { oValue } );
        }
    }
}
