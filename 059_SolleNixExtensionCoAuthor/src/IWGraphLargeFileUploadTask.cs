/*
 * Wraps a Graph large-file upload as one awaitable call returning its result.
 */
namespace SolleNix.Extension.CoAuthor
{
    public interface IWGraphLargeFileUploadTask
    {
        System.Threading.Tasks.Task<Microsoft.Graph.UploadResult<Microsoft.Graph.DriveItem>> UploadAsync();
    }
}
