/*
 * Exposes a single settable string property holding a personal message.
 */
namespace SolleNix.Extension.CoAuthor
{
    public interface IfCoAuthorRequestAccessTransformer
    {
        string PersonalMessage { get; set; }
    }
}
