/*
 * Routes a message to the daldaTia.Utilities.Log call that matches its LOG_LEVEL.
 */
namespace TORVARO
{
    public static class DbAccessLog
    {
        /// <summary>
        /// writes all log|message to the log file
        /// </summary>
        /// <param name="logLevel">the level of error</param>
        /// <param name="log">log the error|message</param>
        public static void Write(LOG_LEVEL logLevel, string log)
        {
            switch (logLevel)
            {
                case LOG_LEVEL.VERBOSE:
                    // VERBOSE maps to Debug, the only call given a second argument, 0.
                    daldaTia.Utilities.Log.Debug(log, 0);
                    break;
                case LOG_LEVEL.INFO:
                    daldaTia.Utilities.Log.Info(log);
                    break;
                case LOG_LEVEL.WARN:
                    daldaTia.Utilities.Log.Warn(log);
                    break;
                case LOG_LEVEL.ERROR:
                    daldaTia.Utilities.Log.Error(log);
                    break;
                // Any level not matched above, including values outside the named ones, is logged
                // as Fatal rather than dropped.
                default:
                    daldaTia.Utilities.Log.Fatal(log);
                    break;
            }
        }
    }
}
