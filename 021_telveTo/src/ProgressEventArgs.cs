using System;
using System.Diagnostics.CodeAnalysis;

namespace telveTo
{

    /// <summary>
    /// Event arg for progress reporting.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Current progress report.
        /// </summary>
        public ProgressReport Report
        {
            get;
            set;
        }

        /// <summary>
        /// Event Constructor.
        /// </summary>
        public ProgressEventArgs(ProgressReport report)
        {
            // The report is kept by reference, so later changes to it are seen by any handler
            // holding these args.
            Report = report;
        }
    }
}
