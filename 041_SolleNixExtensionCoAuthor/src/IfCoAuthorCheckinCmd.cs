namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// This interface provides the Checkin command. It will work in both online and EMM mode
    /// </summary>
    public interface IfCoAuthorCheckinCmd : IfIWorkManagedCommand
    {
        /// <summary>
        /// This event will be triggered when execute the command and user chooses Checkin As New Document
        /// </summary>
        event WCheckinAsNewDocumentNotificationHandler CheckinAsNewDocument;
    }
}
