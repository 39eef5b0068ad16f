namespace daldaTia.iwObjects
{
    /// <summary>
    /// Result codes of the server manager's connect calls (WServerMgr.SnapConnect returns 0 on success).
    /// </summary>
    public static class IManErrors
    {
        public const long IMAN_ERROR_OK = 0;
    }
}
