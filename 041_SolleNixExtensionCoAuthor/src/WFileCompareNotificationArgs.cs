using System;
using System.Diagnostics.CodeAnalysis;
namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Carries two file paths to be compared. The handler is expected to open them side by side
    /// under ParentWindow.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WFileCompareNotificationArgs : EventArgs
    {
        /// <summary>
        /// Window handle of the caller
        /// </summary>
        public IntPtr ParentWindow { get; set; }
        /// <summary>
        /// The original file name
        /// </summary>
        public string OriginalFileName { get; set; }
        /// <summary>
        /// The revised file name
        /// </summary>
        public string RevisedFileName { get; set; }
    }
}
