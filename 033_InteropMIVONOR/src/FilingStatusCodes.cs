/*
 * Four numbered filing states: none, queued, filed and sent.
 */
namespace Interop.MIVONOR
{
    public enum FilingStatusCodes
    {
        StatusCodeNone = 0,
        StatusCodeQueued = 1,
        StatusCodeFiled = 2,
        StatusCodeSent = 3
    }
}
