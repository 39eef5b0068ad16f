/*
 * Fetches a sign-in token and signs out an application through the CommonAuth2 component. A named
 * system semaphore serializes these calls across every process that opens the same name. Each
 * delegate first parses the host URL, then takes the semaphore, waiting up to two minutes. It
 * builds and configures a new component, runs the call with the current process id and copies the
 * component's outputs into a result object. An exception or a timed-out wait becomes error code 1
 * with a message instead of propagating. The semaphore is released in finally.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    [ExcludeFromCodeCoverage]
    public class WAppToken
    {
        /// <summary>
        /// One name for both delegates, so a sign-in and a sign-out never run at the same time in
        /// processes that share this semaphore.
        /// </summary>
        private const string COMMON_AUTH_MUTEX_OBJECT = "5DEB0A5C-E230-478C-B90D-2899D1A18CC0";
        private const string COMMON_AUTH_SEED = "<COMMON_AUTH_SEED>";
        private const int COMMON_AUTH_COOKIE_LIFETIME = 120;

        protected static int _updateWaitInterval = 1000; // wait only 1 second
        protected static int _authWaitInterval = 120000; // wait up to two minutes to prompt authentication
        /// <summary>
        /// A public static delegate field, so it can be replaced. GetTokenEx calls through the
        /// field and follows any replacement.
        /// </summary>
        public static System.Func<LoginInput, LoginResult> GetToken = input =>
        {
            Log.TraceEnter();

            var result = new LoginResult();
            // This runs before the try, so a null or malformed HostUrl throws to the caller
            // instead of producing LastErrorCode 1.
            var uri = new Uri( input.HostUrl );
            Log.Debug( string.Format( "get app token from host: {0}", uri.Host ) );

            // If a semaphore with this name already exists, it is opened with its current count,
            // and the initial count 1 applies only to whichever process creates it first.
            using( Semaphore semaphore = new Semaphore( 1, 5, COMMON_AUTH_MUTEX_OBJECT ) )
            {
                // The zero-timeout wait returns at once when the slot is free. Only when it is
                // taken does the second wait block, for up to _authWaitInterval (120000 ms).
                if( semaphore.WaitOne( 0 ) || semaphore.WaitOne( _authWaitInterval ) )
                {
                    try
                    {
                        Log.Debug( "prepare common authentication" );
                        var commonAuth = CommonAuth2.CreateInstance();
                        commonAuth.AppCookie = MiscUtility.HashString( MiscUtility.RestoreString( COMMON_AUTH_SEED ), COMMON_AUTH_COOKIE_LIFETIME );

                        commonAuth.HostUri = String.Format( "{0}://{1}{2}", uri.Scheme, uri.Host, uri.IsDefaultPort ? "" : String.Format( ":{0}", uri.Port ) );
                        commonAuth.LOGINTYPE = input.LoginType;
                        commonAuth.RegisteredExtensionID = input.RegisteredExtensionID;

                        // uint.MaxValue is the Win32 value meaning any process, which lets the
                        // component's window come to the front.
                        IWorkNativeMethods.AllowSetForegroundWindow( uint.MaxValue );

                        Log.Debug( "execute common authentication" );
                        int procId = System.Diagnostics.Process.GetCurrentProcess().Id;
                        // The silent variant is chosen only by the flag. Everything configured
                        // above is the same for both calls.
                        if( input.SilentLogin )
                        {
                            result.Token = commonAuth.SilentExecute( procId );
                        }
                        else
                        {
                            result.Token = commonAuth.Execute( procId );
                        }
                        // Outputs are read only after Execute or SilentExecute returns. The login
                        // type is read back because it can differ from the one that was set.
                        result.LoginType = commonAuth.LOGINTYPE;
                        result.CustomerRestEndPoint = commonAuth.CustomerRestEndPoint;
                        result.RestApiBaseUri = commonAuth.RestApiBaseUri;
                        result.UserId = commonAuth.UserId;
                        result.UserEmail = commonAuth.UserEmail;
                        result.PreferredLibrary = commonAuth.PreferredLibrary;
                        result.LoginCancelled = commonAuth.LoginCancelled;
                        result.AppBaseUri = commonAuth.AppBaseUri;
                        result.RestApiVersion = commonAuth.RestApiVersion;
                        result.RestApiJsonData = commonAuth.RestApiJsonData;
                        result.RestUserMeJsonData = commonAuth.RestUserMeJsonData;
                        // Copied as the component reports it, so a nonzero value here is the
                        // component's own code, not the 1 used for local failures.
                        result.LastErrorCode = commonAuth.LastErrorCode;
                        result.LastError = commonAuth.LastError;
                    }
                    catch( Exception ex )
                    {
                        Log.PublishException( ExceptionType.Error, ex, "Failed to fetch app token" );
                        result.LastErrorCode = 1;
                        result.LastError = ex.Message;
                    }
                    finally
                    {
                        // Release happens only when the wait succeeded, so only the count this
                        // process took is returned.
                        semaphore.Release();
                    }
                }
                else
                {
                    // 1 also marks a sign-in that never ran because the slot stayed taken.
                    result.LastErrorCode = 1;
                    result.LastError = "Timed out waiting for another sign-in or sign-out";
                }
            }

            // Only the token length is logged. It is 0 for a null or empty token.
            Log.Debug( string.Format( "common authentication returned token length: {0}", string.IsNullOrEmpty( result.Token ) ? 0 : result.Token.Length ) );
            Log.TraceExit();
            return result;
        };

        public static LoginResult GetTokenEx( LoginInput input )
        {
            return GetToken( input );
        }

        private static void UpdateDownloadsAsync( string hostUrl )
        {
        }

        /// <summary>
        /// Same pattern as GetToken: a replaceable field, the Uri parsing outside the try, and the
        /// same semaphore. LOGINTYPE is not set.
        /// </summary>
        public static Func<LogoutInput, LogoutResult> LogoutAppAsync = input =>
        {
            Log.TraceEnter();

            var result = new LogoutResult();
            var uri = new Uri( input.HostUrl );
            Log.Debug( string.Format( "logout app from host: {0}", uri.Host ) );

            using( Semaphore semaphore = new Semaphore( 1, 5, COMMON_AUTH_MUTEX_OBJECT ) )
            {
                if( semaphore.WaitOne( 0 ) || semaphore.WaitOne( _authWaitInterval ) )
                {
                    try
                    {
                        Log.Debug( "prepare common authentication" );
                        var commonAuth = CommonAuth2.CreateInstance();
                        commonAuth.AppCookie = MiscUtility.HashString( MiscUtility.RestoreString( COMMON_AUTH_SEED ), COMMON_AUTH_COOKIE_LIFETIME );

                        commonAuth.HostUri = String.Format( "{0}://{1}{2}", uri.Scheme, uri.Host, uri.IsDefaultPort ? "" : String.Format( ":{0}", uri.Port ) );
                        commonAuth.RegisteredExtensionID = input.RegisteredExtensionID;

                        IWorkNativeMethods.AllowSetForegroundWindow( uint.MaxValue );

                        Log.Debug( "execute common authentication" );
                        int procId = Process.GetCurrentProcess().Id;
                        // Error fields are read as soon as the call returns, from the same
                        // component instance.
                        commonAuth.LogoutApplicationAsync( procId, input.AppToken );
                        result.LastErrorCode = commonAuth.LastErrorCode;
                        result.LastError = commonAuth.LastError;
                    }
                    catch( Exception ex )
                    {
                        Log.PublishException( ExceptionType.Error, ex, "Failed to logout application" );
                        result.LastErrorCode = 1;
                        result.LastError = ex.Message;
                    }
                    finally
                    {
                        semaphore.Release();
                    }
                }
                else
                {
                    // 1 also marks a sign-out that never ran because the slot stayed taken.
                    result.LastErrorCode = 1;
                    result.LastError = "Timed out waiting for another sign-in or sign-out";
                }
            }

            Log.TraceExit();
            return result;
        };
    }
}
