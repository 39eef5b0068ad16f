using daldaTia.Utilities;
namespace iwZipHttpServer
{
    /// <summary>
    /// DI wrapper for logging
    /// </summary>
    public interface ILogWrapper
    {
        /// <summary>
        /// Only trace, debug, warn and info go through this interface; errors are logged by calling
        /// Log directly.
        /// </summary>
        void TraceEnter();
        void TraceExit();
        void Debug(string message);
        void Warn(string message);
        void Info(string message);
    }

    /// <summary>
    /// An implementaion that wraps daldaTia Log functions.
    /// </summary>
    public class LogWrapper : ILogWrapper
    {
        /// <summary>
        /// calls <seealso cref="daldaTia.Utilities.Log.TraceEnter(int) "/>
        /// </summary>
        public void TraceEnter()
        {
            // Calls the overload with no argument, whereas FileUtils passes 0 explicitly.
            Log.TraceEnter();
        }
        /// <summary>
        /// calls <seealso cref="daldaTia.Utilities.Log.TraceExit(int) "/>
        /// </summary>
        public void TraceExit()
        {
            Log.TraceExit();
        }

        /// <summary>
        /// Calls <seealso cref="daldaTia.Utilities.Log.Debug(string, int)"/>
        /// </summary>
        /// <param name="message">the message to log.</param>
        public void Debug(string message)
        {
            Log.Debug(message);
        }

        /// <summary>
        /// Calls <seealso cref="daldaTia.Utilities.Log.Warn(string, int)"/>
        /// </summary>
        /// <param name="message">the message to log.</param>
        public void Warn(string message)
        {
            Log.Warn(message);
        }

        /// <summary>
        /// Calls <seealso cref="daldaTia.Utilities.Log.Info(string, int)"/>
        /// </summary>
        /// <param name="message">the message to log.</param>
        public void Info(string message)
        {
            Log.Info(message);
        }
    }
}
