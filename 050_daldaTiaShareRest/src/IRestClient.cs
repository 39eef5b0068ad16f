using System;
using System.Threading;
using System.Threading.Tasks;

namespace daldaTia.Share.Rest
{
#pragma warning disable 1591


    /// <summary>
    /// Rest client for daldaTia Secure share Platform integration service.
    /// </summary>
    public interface IRestClient
    {
        /// <summary>
        /// Logs user OAuth via URL, username and password provided.
        /// </summary>
        /// <param name="url">The authentication URL</param>
        /// <param name="user">User name</param>
        /// <param name="password">Password</param>
        /// <exception cref="Exception">on http error or when email and password are incorrect or server could not be reached</exception>
        /// <returns>OAUTH SMAL TOKEN</returns>
        string GetSSOToken(string url, string user, string password);

        /// <summary>
        ///  Gets GetMaxShareExpiryTime time for the given SSO Token. 
        /// </summary>
        ///  <param name="smalToken">OAUTH SMAL TOKEN</param>
        /// <returns>Time in Seconds from 1971, JAN -01-00:00:00</returns>
        string GetMaxShareExpiryTime(string smalToken);
        /// <summary>
        /// Gets authentication token for later calls to server (call this as soon as possible). 
        /// </summary>
        /// <param name="smalToken">OAUTH SMAL TOKEN</param>
        /// <exception cref="Exception">When SSO token is expired / invalid</exception>
        /// <returns>Authentication token</returns>
        string GetAuthToken(string smalToken);
        
        /// <summary>
        /// Downloads a document to a local file directory 
        /// </summary>
        /// <param name="documentID">ID of the document to be downloaded</param>
        /// <param name="path">Full path to download the file to</param>
        /// <param name="progress">A class that implements <see cref="System.IProgress"/> for reporting progress of the download</param>
        void DownloadDocument(string documentID, string path, System.IProgress<FileDownloadEventArgs> progress);

        ///<summary>
        ///Deletes the document on the server
        ///</summary>
        ///<param name="documentID">ID of the document to be deleted</param>
        void DeleteDocument(string documentID);

        /// <summary>
        /// Apply watermark on document
        /// </summary>
        /// <remarks>
        /// This should be called when document is unlocked downloaded or proffessonal watermark settings is changed to Watermark.
        /// When a watermark is added version number will automatically increment by one.
        /// </remarks>
        /// <param name="documentID">ID of the document on which watermark need to be applied</param>
        void AddDocumentWatermark(string documentID);

        /// <summary>
        /// Uploads a file to the workspace
        /// </summary>
        /// <param name="folderID">The folder id where the file would be uploaded</param>
        /// <param name="file">The full path to the local file on disk</param>
        /// <param name="progress">A class that implements <see cref="System.IProgress"/> for reporting progress of the upload</param>
        /// <returns><see cref="Document"/></returns>
        T UploadFile<T>(string folderID, string file, System.IProgress<FileUploadEventArgs> progress);

        /// <summary>
        /// Publishes and document to be shared out so that it can be share with the someone via link
        /// </summary>
        /// <param name="documentID">ID of the document to be published</param>
        /// <param name="password">Optional password to use</param>
        /// <param name="expirationTime">Expiration time for the document in seconds [0 or GetMaxShareExpiryTime]</param>
        /// <param name="downloadCount">Maximum number of times the file can be downloaded</param>
        /// <returns>Published document link</returns>
        string PublishDocument(string documentID, string password, long expirationTime, int downloadCount);

        /// <summary>
        /// Unpublishes a document
        /// </summary>
        /// <param name="documentID">ID of the document to be removed from shared folder</param>
        void UnpubishDocument(string documentID);

        /// <summary>
        /// Gets email
        /// </summary>
        /// <param name="emailID">ID of the email to get</param>
        /// <returns>Email ID</returns>
        string CreateEmail(string emailID, string subject, string to, string cc, string bcc, string body,
            long expirationTime, bool resharing, bool watermark);

        /// <summary>
        /// Gets authentication token for later calls to server (call this as soon as possible). 
        /// </summary>
        /// <param name="smalToken">OAUTH SMAL TOKEN</param>
        /// <exception cref="Exception">When SSO token is expired / invalid</exception>
        /// <returns>Authentication token</returns>
        Task<string> GetAuthTokenAsync(string smalToken);

        /// <summary>
        /// Uploads a file to the sharefolder asynchronously
        /// </summary>
        /// <param name="folderID">The folder id where the file would be uploaded</param>
        /// <param name="file">The full path to the local file on disk</param>
        /// <param name="progress">A class that implements <see cref="System.IProgress"/> for reporting progress of the upload</param>
        /// <param name="token">Token to cancel async task</param>
        /// <returns>Document</returns>
        Task<Document> UploadFileAsync(string folderID, string file, System.IProgress<FileUploadEventArgs> progress, CancellationToken token);

        /// <summary>
        /// Uploads an attachment to the emailID asynchronously
        /// </summary>
        /// <param name="emailID">The email id where attachment will be uploaded</param>
        /// <param name="file">The full path to the local file on disk</param>
        /// <param name="progress">A class that implements <see cref="System.IProgress"/> for reporting progress of the upload</param>
        /// <param name="token">Token to cancel async task</param>
        /// <returns>Document</returns>
        Task<Attachment> UploadAttachmentAsync(string emailID, string file, System.IProgress<FileUploadEventArgs> progress, CancellationToken token);
        /// <summary>
        /// Gets email
        /// </summary>
        /// <param name="emailID">ID of the email to get</param>
        /// <param name="subject">Subject of the email</param>
        /// <param name="to">To of the email</param>
        /// <param name="cc">Cc of the email</param>
        /// <param name="bcc">Bcc of the email</param>
        /// <param name="body">Body of the email</param>
        /// <param name="expirationTime">Expiration time for documents in the email</param>
        /// <param name="resharing">Flag indicating whether documents in the email can be reshared</param>
        /// <param name="watermark">Flag indicating whether documents in the email need to watermarked while sharing</param>
        /// <param name="progress">Progress callback</param>
        /// <param name="token">Cancellation Token</param>
        /// <returns>Attachments in an email</returns>
        Task<string> CreateEmailAsync(string emailID, string subject, string to, string cc, string bcc, string body,
            long expirationTime, bool resharing, bool watermark,System.IProgress<FileUploadEventArgs> progress, CancellationToken token);
        /// <summary>
        /// Create blank email
        /// </summary>
        /// <returns>Email ID</returns>
        Task<string> CreateDraftEmailAsync();
        /// <summary>
        /// Deletes attachemnt on the server
        /// </summary>
        /// <param name="emailId">ID of the email to be deleted</param>
        /// <param name="attachmentId">ID of the attachment to be deleted</param>
        Task DeleteAttachmentAsync(string emailId, string attachmentId);
        /// <summary>
        /// Downloads an attachment to a local file directory 
        /// </summary>
        /// <param name="emailId">ID of the email attachment associated with</param>
        /// <param name="attachmentId">ID of the attachment to be downloaded</param>
        /// <param name="path">Full path to download the file to</param>
        /// <param name="progress">A class that implements <see cref="System.IProgress"/> for reporting progress of the download</param>
        /// <param name="token">A cancellation token</param>
        Task DownloadAtatchmentAsync(string emailId, string attachmentId, string path,
            System.IProgress<FileDownloadEventArgs> progress,
            CancellationToken token);
        /// <summary>
        /// Get the watermark status of user
        /// </summary>
        /// <returns>Watermark status</returns>
        Task<bool> WaterMarkEnabledAsync();
    }
}
#pragma warning restore 1591
