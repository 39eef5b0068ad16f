using System;

namespace daldaTia.Share.Rest
{
    /// <summary>
    /// Event argument for signalling progrees of uploading a file
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class FileUploadEventArgs : EventArgs
    {
        public string File { get; }
        public int ProgressPercentage { get; }
        /// <summary>
        /// Stores the values as given; the percentage is not checked or clamped, so callers decide
        /// its range.
        /// </summary>
        public FileUploadEventArgs(string file, int percentage)
        {
            File = file;
            ProgressPercentage = percentage;
        }
    }
}
