using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using daldaTia.Share.Rest;

namespace daldaTia.Work.FileUpload
{
    /// <summary>
    /// Uploads files as secure attachments of one Share email and shows them in a panel.
    /// </summary>
    public interface IUploader : IDisposable
    {
        UserControl Control { get; }
        string ParentID { get; set; }
        IUploadTasks Tasks { get; }
        TaskStatus Status { get; }
        event EventHandler<FileUploadEventArgs> TasksUpdated;

        Task AddAttachments(ICollection<string> files);
        Task AddFiles(ICollection<string> files);
        Task<Document> Retry(string id);
        Task<int> RemoveAttachment(string id);
        string CreateSecureMessage(string emailId, string subject, string to, string cc, string bcc, string body);
        string CreateHtmlFile(string sender, string template, string linkTemplate, string directory);
    }
}
