namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Provides the Co-authoring Unlock History command. It works in Co-authoring history tile and Co-authoring worklist tile
    /// </summary>
    public interface IfCoAuthorHistoryCmd : IfIWorkManagedCommand
    {
        /// <summary>
        /// This event will be triggered when executing Unlock after saving as a new document command on the Co-authoring History tile
        /// </summary>
        event WDocumentNotificationHandler CoauthorOpen;

        /// <summary>
        /// This event will be triggered when executing Unlock without saving as a new document command on the Co-authoring History tile
        /// </summary>
        event WDocumentNotificationHandler CoauthorUnlock;

        /// <summary>
        /// This event will be triggered when executing Unlock by keeping a local copy without saving as a new document command on the Co-authoring History tile
        /// </summary>
        event WDocumentNotificationHandler CoauthorStop;

        /// <summary>
        /// This event will be triggered when executing Unlock by keeping a local copy without saving as a new document command on the Co-authoring History tile
        /// </summary>
        event WDocumentNotificationHandler CoauthorShare;

        /// <summary>
        /// This event will be triggered when executing Unlock by keeping a local copy without saving as a new document command on the Co-authoring History tile
        /// </summary>
        event WDocumentNotificationHandler CoauthorSync;

        /// <summary>
        /// This event will be triggered when executing Revision Compare command the Co-authoring History tile
        /// </summary>
        event WFileCompareNotificationHandler RevisionCompare;
    }
}
