namespace daldaTia.Utilities
{
    /// <summary>
    /// The level a trace line is meant for: debugging only, or production logs too.
    /// </summary>
    public enum LogLevel
    {
        DEBUG,
        PROD,
        PROD_TRACE,
    }
}
