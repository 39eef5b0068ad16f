namespace daldaTia.Utilities
{
    /// <summary>
    /// Tags a caller puts on a Log call in the place of callerStackFramePlus. A tag adds no frame,
    /// so the entry still names the calling method.
    /// </summary>
    public static class LogCategory
    {
        public const int Startup = 0;
    }

    /// <summary>
    /// See LogCategory.
    /// </summary>
    public static class LogSettingsType
    {
        public const int Debug = 0;
    }
}
