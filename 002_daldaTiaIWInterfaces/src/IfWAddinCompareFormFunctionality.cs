/*
 * Comparison form operations: set each side from a local path or from the remote copy, resolve
 * documents, and get or set per-form flags keyed by CompareAndCombineFlags.
 */
namespace daldaTia.IWInterfaces
{
    public interface IfWAddinCompareFormFunctionality
    {
        void GetResolvedDocuments(string revised, string original);
        void SetRevisedDocumentLocalPath(string fullPath);
        void SetOriginalDocumentLocalPath(string fullPath);
        void SetRevisedDocumentFromRemote();
        void SetOriginalDocumentFromRemote();

        bool GetCompareAndCombineFormFlag(CompareAndCombineFlags flagIdentifier);
        void SetCompareAndCombineFormFlag(CompareAndCombineFlags flagIdentifier, bool flag);
    }
}
