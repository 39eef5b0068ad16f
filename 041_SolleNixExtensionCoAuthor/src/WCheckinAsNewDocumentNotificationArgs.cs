using System;
using System.Diagnostics.CodeAnalysis;
namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// The handler sets NewDocument only when the new document was created. A null value after the
    /// event means the caller has to treat check-in as failed.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WCheckinAsNewDocumentNotificationArgs : EventArgs
    {
        /// <summary>
        /// The current document object
        /// </summary>
        public IfIWorkDocument Document { get; set; }
        /// <summary>
        /// The newly created file name.
        /// </summary>
        public string CheckinFileName { get; set; }
        /// <summary>
        /// Stay checked out for the current document object
        /// </summary>
        public bool KeepCheckedout { get; set; }
        /// <summary>
        /// The newly created document object. The caller need assign this value if sucessfuly created
        /// </summary>
        public IfIWorkDocument NewDocument { get; set; }
    }
}
