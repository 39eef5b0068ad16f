using System;
using System.Diagnostics.CodeAnalysis;

namespace telveTo
{
    /// <summary>
    /// Event args for action completion.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ActionEventArgs : EventArgs
    {
        /// <summary>
        /// Log file path.
        /// </summary>
        public string LogFile {get; set;}

        /// <summary>
        /// Error detail information.
        /// </summary>
        public string ErrorDetail {get; set;}

        /// <summary>
        /// Event Constructor.
        /// </summary>
        public ActionEventArgs(string logFile, string errorDetail)
        {
            // Both values are stored unchecked and may be null.
            LogFile = logFile;
            ErrorDetail = errorDetail;
        }
    }
}
