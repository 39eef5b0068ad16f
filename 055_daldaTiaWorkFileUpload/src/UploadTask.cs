using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using daldaTia.Share.Rest;

namespace daldaTia.Work.FileUpload
{
    /// <summary>
    /// One file uploaded as an attachment of the email ParentID.
    /// </summary>
    public interface IUploadTask
    {
        string ParentID { get; set; }
        string File { get; }
        string FileName { get; }
        long FileSize { get; }
        Document Result { get; }
        TaskStatus Status { get; }
        Task<Document> StartAsync(IRestClient restClient, IProgress<FileUploadEventArgs> progress);
    }

    public class UploadTask : IUploadTask
    {
        private Task<Document> task;

        public string ParentID { get; set; }
        public string File { get; set; }
        public string FileName => Path.GetFileName(File);
        public long FileSize => new FileInfo(File).Length;
        public Document Result { get; private set; }
        public TaskStatus Status => task?.Status ?? TaskStatus.Created;

        /// <summary>
        /// Uploads the file again from the start; the result of an earlier run is dropped first.
        /// </summary>
        public async Task<Document> StartAsync(IRestClient restClient, IProgress<FileUploadEventArgs> progress)
        {
            Result = null;
            task = UploadAsync(restClient, progress);
            Result = await task;
            return Result;
        }

        private async Task<Document> UploadAsync(IRestClient restClient, IProgress<FileUploadEventArgs> progress)
        {
            return await restClient.UploadAttachmentAsync(ParentID, File, progress, CancellationToken.None);
        }
    }
}
