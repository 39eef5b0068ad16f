/*
 * Carries a file and percentage for download events by passing both unchanged to the upload event
 * arguments.
 */
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Share.Rest
{
    [ExcludeFromCodeCoverage]
    public class FileDownloadEventArgs : FileUploadEventArgs
    {
        public FileDownloadEventArgs(string file, int percentage) : base(file, percentage) { }
    }
}
