namespace TORVARO
{
    /// <summary>
    /// the log levels this logging library understands
    /// </summary>
    public enum LOG_LEVEL
    {
        /// <summary>
        /// errors
        /// </summary>
        ERROR = 1,
        /// <summary>
        /// warnings (and also errors)
        /// </summary>
        WARN  = 2,
        /// <summary>
        /// informational (and warnings and errors)
        /// </summary>
        INFO,
        /// <summary>
        /// very verbose (and info and warnings and errors)
        /// </summary>
        VERBOSE
    }
}
