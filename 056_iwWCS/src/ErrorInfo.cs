using System;

namespace iwWCS
{
    /// <summary>The inbox filer's record of a message that failed to file: its error, tries and last try.</summary>
    public class ErrorInfo
    {
        public int Retry { get; set; }
        public string Error { get; set; }
        public DateTime LastModified { get; set; } = DateTime.Now;
    }
}
