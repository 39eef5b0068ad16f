using System;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// Describes the Authentication required event that IW fires when the authentication token is required.
    /// </summary>
    public class WAuthRequiredEventArgs : WEventArgs
    {
        /// <summary>
        /// Get and Set the Authentication Token.
        /// </summary>
        /// <value>The Authentication Access Token</value>
        public string AuthToken { get; set;}
    }

    /// <summary>
    /// This detail is provided when SendAttachmentNotification is fired.
    /// </summary>
    public class WSendAttachmentEventArgs : WOfficeEventArgs
    {
        /// <summary>
        /// get and set the full path of the attachment that is available.
        /// </summary>
        /// <value>full path of the attachment file path</value>
        public string AttachmentFilePath { get; set; }
    }

    /// <summary>
    /// This detail is provided when SendAttachmentNotification with the document specifics, user can set the cancel property to stop the upload and processing further.
    /// </summary>
    public class WEMailUploadNotificationArgs : WNotificationArgs
    {
        /// <summary>
        /// Full name of the Email File.
        /// </summary>
        /// <value>Full name of the Email File.</value>
        public String FilePath { get; }

        /// <summary>
        /// This is used to prevent the upload of the Email attachment.
        /// </summary>
        /// <value>false - upload the Email Attchment; true - prevent the upload</value>
        public Boolean Cancel { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public WEMailUploadNotificationArgs(string sFilePath)
        {
            // FilePath is get-only, so this constructor is the only place it is set; a handler can
            // change Cancel but never the path it refers to.
            this.FilePath = sFilePath;
        }
    }

    /// <summary>
    /// Describes the information that IW provides for a WBAfterSaveEvent.
    /// </summary>
    public class WWorkbookAfterSaveEventArgs : WOfficeEventArgs
    {
        /// <summary>
        /// Get and Set the Save completion status.
        /// </summary>
        /// <value>true - Save comleted successfully, otherwise false</value>
        public bool Success { get; set; }
    }

    /// <summary>
    /// Event handler arguments that contain a Microsoft Office Document object.
    /// </summary>
    public class WOfficeEventArgs : WDocumentEventArgs
    {
        /// <summary>
        /// Get / Set the Office document (Word/Excel/PowerPoint).
        /// </summary>
        /// <value>The document.</value>
        /// <remarks>
        /// The document will be either <c>Microsoft.Office.Interop.Word.Document</c>,
        /// <c>Microsoft.Office.Interop.Excel.Workbook</c>, or
        /// <c>Microsoft.Office.Interop.PowerPoint.Presentation</c>.
        /// <para>
        /// <para/> To compile against these object types, the Microsoft Office Primary Interop Assemblies must be added to the project.
        /// </para>
        /// </remarks>
        public object OfficeDocument { get; set; }
    }
}
