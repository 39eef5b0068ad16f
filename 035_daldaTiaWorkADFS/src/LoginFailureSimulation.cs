/*
 * Lets a per-user registry value force a one-time token-revoked failure for one server: a nonzero
 * RevokeToken value is reset to zero and returned as the return code, together with a canned
 * access-denied JSON error.
 */
using System;

namespace daldaTia.Work.ADFS
{
    // Login Failure Simulation - used for testing purposes
    internal class LoginFailureSimulation
    {
        internal bool SimulateTokenRevoked(string hostUri, ref int retCode, ref string errorResponse)
        {
            bool isSimulated = false;
            // The key is chosen by the host part of hostUri alone, so every scheme, port and path
            // on that host shares one switch; a malformed hostUri makes the Uri constructor throw.
            var currentValueSubKey = @"Software\daldaTia\Work\10.0\ADFS\RegisteredServers\" + new Uri(hostUri).DnsSafeHost;
            using (var key = IWorkRegistry.CurrentUser.Invoke().OpenSubKey(currentValueSubKey, writable: true))
            {
                // Logout due to 'revoked session'
                var revokeToken = key != null ? key.GetValue("RevokeToken", null) : null;
                if (revokeToken != null && (int)revokeToken != 0)
                {
                    // Resetting to zero before returning means each nonzero write triggers exactly
                    // one simulated failure.
                    key.SetValue("RevokeToken", 0);
                    retCode = (int)revokeToken;
                    errorResponse = @"{""error"": {""code"": ""NRC_ACCESS_DENIED"", ""code_message"": ""token revoked via simulation""}}";
                    isSimulated = true;
                }
            }
            return isSimulated;
        }
    }
}
