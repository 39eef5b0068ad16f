/*
 * Error outcome of a sign-out attempt. It uses the same codes as LoginResult, where 0 means no
 * error.
 */
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Work.RestServices
{
    [ExcludeFromCodeCoverage]
    public class LogoutResult
    {
        public LogoutResult()
        {
            // It stays 0 only if the component itself reports 0 after LogoutApplicationAsync.
            LastErrorCode = 0;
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
