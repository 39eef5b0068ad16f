/*
 * Carries everything one sign-in attempt through WAppToken.GetToken produced. That is the token,
 * the REST endpoints and API data, the user, the login type and the error fields, all copied from
 * the sign-in component after the call. On failure only the error fields are set, and the rest
 * keep their defaults.
 */
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    [ExcludeFromCodeCoverage]
    public class LoginResult
    {
        public LoginResult()
        {
            // Starts as Undefined. When the call throws or the wait times out, GetToken never
            // copies a login type, so Undefined remains.
            LoginType = LOGINTYPE.Undefined;
            // 0 means no error. 1 is set when the call throws or the sign-in slot is not had in
            // time; any other value comes from the component.
            LastErrorCode = 0;
        }

        /// <summary>
        /// Whatever CommonAuth2.Execute or SilentExecute returned. It is null when the component
        /// returned a non-string or the attempt failed.
        /// </summary>
        public string Token
        {
            get;
            set;
        }

        public string RestApiBaseUri
        {
            get;
            set;
        }

        public string CustomerRestEndPoint
        {
            get;
            set;
        }

        public string UserId
        {
            get;
            set;
        }

        public string UserEmail
        {
            get;
            set;
        }

        public string PreferredLibrary
        {
            get;
            set;
        }

        public LOGINTYPE LoginType
        {
            get;
            set;
        }

        public bool LoginCancelled
        {
            get;
            set;
        }

        public string AppBaseUri
        {
            get;
            set;
        }

        public string RestApiVersion
        {
            get;
            set;
        }

        public string RestApiJsonData
        {
            get;
            set;
        }

        public string RestUserMeJsonData
        {
            get;
            set;
        }

        public int LastErrorCode
        {
            get;
            set;
        }

        public string LastError
        {
            get;
            set;
        }
    }
}
