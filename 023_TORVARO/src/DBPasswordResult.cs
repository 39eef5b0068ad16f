using System;

namespace TORVARO
{
    public enum DBPasswordResult
    {
        /// <summary>
        /// Success is the default value of this enum, so a result that was never set reads as
        /// Success.
        /// </summary>
        Success,        // Password sucessfully entered/cahced
        PasswordFail,   // Password Entered Incorrectly
        Error      // Unknown Exception while caching/retrieving password
    }
}
