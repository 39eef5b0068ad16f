namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Provides the Co-authoring Unlock History command. It works in online worklist tile 
    /// </summary>
    public interface IfCoAuthorWorklistCmd : IfIWorkManagedCommand
    {
        /// <summary>
        /// This event will be triggered when executing Unlock after saving as a new document command on the online Worklist tile
        /// </summary>
        event WDocumentNotificationHandler CoauthorOpen;

        /// <summary>
        /// This event will be triggered when executing Unlock without saving as a new document command on the online Worklist tile
        /// </summary>
        event WDocumentNotificationHandler CoauthorUnlock;

        /// <summary>
        /// This event will be triggered when executing Unlock by keeping a local copy without saving as a new document command on the online Worklist tile
        /// </summary>
        event WDocumentNotificationHandler CoauthorStop;

        /// <summary>
        /// This event will be triggered when executing Unlock by keeping a local copy without saving as a new document command on the online history tile
        /// </summary>
        event WDocumentNotificationHandler CoauthorShare;

        /// <summary>
        /// This event will be triggered when executing Unlock by keeping a local copy without saving as a new document command on the online history tile
        /// </summary>
        event WDocumentNotificationHandler CoauthorSync;

        /// <summary>
        /// This event will be triggered when executing Revision Compare command on the online history tile
        /// </summary>
        event WFileCompareNotificationHandler RevisionCompare;
    }
}
