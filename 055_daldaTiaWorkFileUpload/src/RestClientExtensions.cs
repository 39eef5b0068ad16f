using System.Threading.Tasks;
using daldaTia.Share.Rest;

namespace daldaTia.Work.FileUpload
{
    /// <summary>
    /// Removes an uploaded file from Share through the client's calls: an email attachment from
    /// its email, a plain document by deleting it. Returns the number of files removed.
    /// </summary>
    public static class RestClientExtensions
    {
        public static async Task<int> RemoveAttachment(this IRestClient restClient, Document doc)
        {
            if (doc == null)
            {
                return 0;
            }
            if (doc is Attachment)
            {
                await restClient.DeleteAttachmentAsync(doc.ParentID, doc.ID);
            }
            else
            {
                restClient.DeleteDocument(doc.ID);
            }
            return 1;
        }
    }
}
