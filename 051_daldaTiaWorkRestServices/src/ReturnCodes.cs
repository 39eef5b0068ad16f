namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// Local result codes of the HTTP requests, set where no HTTP status is at hand. Every other
    /// value of LastReturnCode is the HTTP status of the response.
    /// </summary>
    public enum ReturnCodes
    {
        WREST_CODE_SUCCESS = 0,
        // 1 marks a local exception (or, in WAppToken, a sign-in slot not had in time), as in
        // WAppToken and WRestApiBase.
        WREST_CODE_Exception = 1,
    }

    public enum WRestReturnCode
    {
        Success = ReturnCodes.WREST_CODE_SUCCESS,
        RestUnexpectedError = ReturnCodes.WREST_CODE_Exception,
        // A missing or expired token counts as the server's 401, so WRestApiBase.RetryRequired
        // signs in again and retries.
        AuthTokenInvalid = 401,
    }
}
