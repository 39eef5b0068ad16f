/*
 * Notification arguments that also carry a transferred file's path.
 */
namespace daldaTia.Work.Tools
{
    public class WFileTransferNotificationArgs : WNotificationArgs
    {
        /// <summary>
        /// Null until the sender assigns it.
        /// </summary>
        public string FilePath { get; set; }
    }
}
