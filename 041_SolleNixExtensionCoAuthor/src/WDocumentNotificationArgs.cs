/*
 * Event data holding one settable document reference, passed to WDocumentNotificationHandler
 * subscribers by the co-authoring command events.
 */
using System;
using System.Diagnostics.CodeAnalysis;
namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public class WDocumentNotificationArgs : EventArgs
    {
        /// <summary>
        /// The docment object.
        /// </summary>
        public IfIWorkDocument Document { get; set; }
    }
}
