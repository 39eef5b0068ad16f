namespace dalveMex
{
    /// <summary>Values for Log.TraceEnter/TraceExit's caller stack frame offset.</summary>
    public static class EnterLogProperty
    {
        /// <summary>Logs the calling method itself, no frame further up.</summary>
        public const int DoNotLogStackFrame = 0;
    }
}
