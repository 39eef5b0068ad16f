/*
 * Exposes two settable document references, one new and one original.
 */
namespace SolleNix.Extension.CoAuthor
{
    public interface IfCoAuthorFinishTransformer
    {
        IfIWorkDocument NewDocumentOjbect { get; set; }
        IfIWorkDocument OriginalDocumentObject { get; set; }
    }
}
