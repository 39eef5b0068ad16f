namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// The stack-frame offsets the add-in extension's code hands to Log.TraceEnter/TraceExit/Debug
    /// (their callerStackFramePlus): FUNCTION names the calling function itself.
    /// </summary>
    internal static class TraceLevel
    {
        public const int FUNCTION = 0;
    }
}
