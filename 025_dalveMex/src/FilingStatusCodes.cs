namespace dalveMex
{
    /// <summary>
    /// Status of the filing done by daldaTia CE Server
    /// </summary>
    public enum FilingStatusCodes
    {
        /// <summary>
        /// StatusError is negative so it sorts below every real state; StatusNone is the default of
        /// zero.
        /// </summary>
        StatusError = -1,
        StatusNone = 0,
        StatusQueued = 1,
        StatusFiled = 2,
        StatusSent = 3
    }
}
