namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// reviewInEmailClient decides whether the message is shown for review in the mail client or
    /// sent straight away. The transformer supplies the template tokens and the attachments.
    /// </summary>
    public interface IfCoAuthorEmailSender
    {
        /// <summary>
        /// Send the email to editors/viewers for start co-authoring
        /// </summary>
        /// <param name="emailToList"></param>
        /// <param name="transformer"></param>
        void NotifyOnStart(string[] emailToList, IfIWorkEmailTransformer transformer, bool reviewInEmailClient);

        /// <summary>
        /// Send the email to editors/viewers for end of co-authoring
        /// </summary>
        /// <param name="emailToList"></param>
        /// <param name="transformer"></param>
        void NotifyOnFinish(string[] emailToList, IfIWorkEmailTransformer transformer, bool reviewInEmailClient);

        /// <summary>
        /// Send the email to editors/viewers for end of co-authoring
        /// </summary>
        /// <param name="emailToList"></param>
        /// <param name="transformer"></param>
        void NotifyOnFinishAsNewDocument(string[] emailToList, IfIWorkEmailTransformer transformer, bool reviewInEmailClient);

        /// <summary>
        /// Send the email to editors/viewers for cancel of co-authoring
        /// </summary>
        /// <param name="emailToList"></param>
        /// <param name="transformer"></param>
        void NotifyOnCancel(string[] emailToList, IfIWorkEmailTransformer transformer, bool reviewInEmailClient);

        /// <summary>
        /// Send the email to notify 
        /// </summary>
        /// <param name="emailToList"></param>
        /// <param name="transformer"></param>
        void NotifyOnRequestAccess(string[] emailToList, IfIWorkEmailTransformer transformer, bool reviewInEmailClient);
    }
}
