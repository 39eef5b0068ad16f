/*
 * Read-only status of the most recent REST request: return code, error text, exception, raw
 * response, a success flag and a rate-limit value.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWRestAgentStatus
    {
        int LastReturnCode { get; }
        string LastRequestError { get; }
        Exception LastRequestException { get; }
        string LastResponse { get; } // raw http respond in string format

        bool Succeeded { get; }

        int XRateLimit { get; }
    }
}
