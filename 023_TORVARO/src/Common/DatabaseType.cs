namespace TORVARO.Common
{
    /// <summary>
    /// The two local databases: suggestions (filing history, requests and tasks) and WCS (marking
    /// requests, mailbox sync). The value picks the credential of each database.
    /// </summary>
    public enum DatabaseType
    {
        Suggestion = 0,
        WCSdb = 1,
        Suggestions = Suggestion,
        Suggest = Suggestion,
        WCS = WCSdb
    }
}
