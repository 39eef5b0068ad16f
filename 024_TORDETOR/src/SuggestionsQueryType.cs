/*
 * Kinds of suggestion query; None comes first, so it is the enum's default value 0.
 */
namespace TORDETOR
{
    public enum SuggestionsQueryType
    {
        None,
        Luggage_Tag,
        Conversation_Thread,
        Sender,
        Subject,
        SentByCurrentUser,
        FolderName,
        Receiver
    }
}
