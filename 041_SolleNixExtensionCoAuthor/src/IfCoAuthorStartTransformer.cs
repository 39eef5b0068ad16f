namespace SolleNix.Extension.CoAuthor
{
    public interface IfCoAuthorStartTransformer
    {
        /// <summary>
        /// The NRL link for the co-authoring session
        /// </summary>
        string CoAuthoringLink { get; set; }
        /// <summary>
        /// Free text from the sender that is placed into the start notification.
        /// </summary>
        string PersonalMessage { get; set; }
    }
}
