using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Definitions for daldaTia iWork Add-in Context items. These are the keys that wd available for use in context.
    /// These context items will may be available in different types, eg., String, Bool, IWObject, IWCollection etcz.
    /// The value type will be clear based on the description.
    /// IMPORTANT NOTE: Add-ins must check for null before use.
    /// </summary>
    [ComVisible(true)]
    [Guid("18BDEC5B-F05F-4BFC-B279-0F027579F583")]
    public static class ContextItemNames
    {
        //Documentum Developer connect context items are expected to be added by VB6 / .NET client. Their values are yet to be reviewed.
        public const string g_No_UI_TEST = "daldaTia.UnitTest";              // Context value to disable UI. This will help during test to proceed without any popups.

        //Documentum Developer connect context items
        public const string g_Connect_AvailableServers = "daldaTia.AvailableServers";        // Context item containing all available servers- Not supported as of 9.2, use g_Connect_DocServer
        /// <summary>
        /// These keys are string-compared, so a spelling change breaks every add-in that reads
        /// them.
        /// </summary>
        public const string g_Connect_Selected_PreferredServer = "daldaTia.Selected.PreferredServer"; // Context item containing preffered server name
        public const string g_Connect_DocServer = "daldaTia.DocServer";    // this variable used to pass Doc server entered by user on the login popup
        public const string g_Connect_AutoLogin = "daldaTia.AutoLogin"; // this variable used to indicate add-in that auto login is going to happen
        public const string g_Connect_Selected_Server = "daldaTia.Selected.Server";        // Context item containing single selected server
        public const string g_Connect_Selected_ServerName = "daldaTia.Selected.ServerName";    // this would be name that would be displayed in UI
        /// <summary>
        /// Value may be missing; add-ins must null-check, as the class note requires.
        /// </summary>
        public const string g_Connect_Selected_ID = "daldaTia.Selected.ID";   // Context item containing single ID NOTE: HIGHLY IN DEBATE!
        public const string g_Connect_Check_IsServerReachable = "daldaTia.Check.IsServerReachable"; // DaldaTia connect use this variable to check whether it is required to check whether the server is reachable at login or not
        public const string g_Connect_IsServerReachable = "daldaTia.IsServerReachable"; // Context item to know whether server is reachable or not
        public const string g_Connect_RetryLogin = "daldaTia.RetryLogin"; // context value set by iw Connect if retry login occurred
        public const string g_Connect_Failed_Server = "daldaTia.Failed.Server";
        public const string g_Connect_Can_Refresh_UI = "daldaTia.CanRefreshUI";
        public const string g_Connect_ServerMgr = "daldaTia.ServerMgr";
        public const string g_Connect_Missing_DB = "daldaTia.DB.NotFound";       // Context item containing single ID NOTE: HIGHLY IN DEBATE!
        public const string g_Connect_Extension_ID = "daldaTia.ExtensionID";     // mobile app ids

        //Documentum Command context items
        public const string g_SingleSelection = "daldaTia.SingleSelection";      // Context value for IWCommand
        public const string g_SelectedIWObjects = "daldaTia.SelectedWObjects";   // IWObjects that are selected for IWCommand operation
        public const string g_SelectedIWObject = "daldaTia.SelectedWObject";     // IWObject that is selected for IWCommand operation
        public const string g_BrowseFormCaption = "daldaTia.Browse.Caption";      // Document Browser form's caption, not supported by plug-in
        public const string g_BrowseObjectType = "daldaTia.Browse.ObjectType";     // using it for browse filing, objecttype: WObjectType.Document, WObjectType.EMail etc.
        public const string g_BrowseNumberofItems = "daldaTia.Browse.NumberofItems";  // number of items to retrieve for each collection
        public const string g_BrowseNumberofDays = "daldaTia.Browse.NumberofDays";   // number of days, Last(X) Days collections
        public const string g_BrowseOffset = "daldaTia.Browse.Offset";         // Not supported.
        public const string g_BrowseCurrentServerOnly = "daldaTia.Browse.CurrentServerOnly";   // Not Supported.
        public const string g_BrowseGetDocIsLatestInfo = "daldaTia.Browse.GetDocIsLatest"; // Not Supported.
        /// <summary>
        /// Type IDs are joined with commas, for example "15,21,14", and must be parsed by the
        /// reader.
        /// </summary>
        public const string g_BrowseFilterTypes = "daldaTia.Browse.FilterTypes"; // Object Type Filters in comma seperated string, Example: "15,21,14", See helper method IWContextHelper.GetObjectTypeFilters in DaldaTiaConnect
        public const string g_BrowseSaveFilterTypes = "daldaTia.Browse.SaveFilterTypes"; // Alwasys this would be Folder object
        public const string g_BrowseFilterTypeExtensions = "daldaTia.Browse.FilterType.Extensions"; // Object type filters extensions to display drop-down.
        public const string g_BrowseSelectedTypesIndex = "daldaTia.Browse.TypesIndex"; // Default selected index in the drop-down
        public const string g_BrowseSelectionType = "daldaTia.Browse.SelectionType"; // See InteroperabilityConstants.BrowseSelectionType.21- chnages to include object type selectors to narrow down the filer view

        public const string g_CommandList = "daldaTia.CommandList"; // Arraylist of commands supported by the host control (Type ID, name, caption, description, tooltip, image, last use, first use etc). See IWInteroperabilityManager.ExecuteTask.
        public const string g_ButtonAction = "daldaTia.CommandButton";
        public const string g_SelectedCommand = "daldaTia.SelectedCommand";
        public const string g_SelectedParentID = "daldaTia.SelectedParentID";
        public const string g_DownloadedFileFullNames = "daldaTia.Open.DownloadedFileFullNames"; // for realtime synchronization. This context value is the download path to sync

        //Documentum Command DSConnect context items
        public const string g_OpenSelectedFiles = "daldaTia.Open.SelectedDocuments";         // Hand over download path 
        public const string g_AllowDownload = "daldaTia.Open.AllowDownload";                 // Context value defines if prompt owner should be displayed for url-assoiated operation
        public const string g_AllowSelectionTypes = "daldaTia.Open.AllowSelectionTypes";     // Context value defines if you want to show non-document type objects in the dialog, default values is false. See similar context value g_SaveCmdSelectionTypesArray for file picker in save attachment operations.
        public const string g_OpenOlderVersionReadOnly = "daldaTia.Open.OlderVersion.ReadOnly"; // Context value defines if non-head versions has to be opened as read only.
        public const string g_AlwaysLatest = "daldaTia.AlwaysLatestVersion";                 // Context value used to get the option selected by end-user for always choose latest document in non-interactive mode
        public const string g_NoVersionPrompts = "daldaTia.NoVersionPrompts";                // Context value advises Core asset to dispaly the prompt asking option for set document as latest or not.
        public const string g_SelectedParent = "daldaTia.SelectedParent";                    // Context value to pass selected parent folder for new folder creation

        //Main context items which are validated during reconcile and other validation operations in Office Integration.
        public const string g_IsOpenedFile = "daldaTia.IsOpenedFile"; // Context value for checking if a document is openned from Desktop.
        public const string g_DriveFiles2Open = "daldaTia.Open.DriveFiles";                // context value for passing the drive files to Office Integration.
        public const string g_LastOpenedIntegratedFile = "daldaTia.LastOpenedIntegratedFile"; //Context value that tells the Offie whether the file opened through integrated Explorer or Desktop. If not sets value to null
        public const string g_Files2CloseAndReopen = "daldaTia.Open.Files2CloseAndReopen";
        public const string g_MailedDocoumentProperties = "daldaTia.MailedDcoumentProperties";       // Context item to set documents properties being sent through email. See InteroperabilityConstants.MailedDocumentProperties for supported properties.
        public const string g_MailedDocoumentXmlProperties = "daldaTia.MailedDcoumentXmlProperties"; // Context item to set documents list prepared using xml. See MailedDocument.xsd and sample xml file ClientTemplate.config.xml in installation directory.
        public const string g_CallFromTaskPanel = "daldaTia.CallFromTaskPanel"; // Context item to be sent when the mail composer is called from task panel (Outlook Only).
        public const string g_CallFromInsertAttchment = "daldaTia.CallFromInsertAttachment"; // Context item to check if email document is called from send with attchment options, used with send with attachment option.

        //Main context items used in document import operations
        public const string g_LocalFileFullName = "daldaTia.Local.FileFullName"; // Context value for passing full name of document being imported.
        public const string g_OriginalDocument = "daldaTia.OriginalDocument"; // context value used for passing original document change version operation, not used as of 9.2 but required for backward compatibility.
        public const string g_LocalFileInUse = "daldaTia.Local.FileInUse"; //context value for knowing whether file being shared is inuse or not, used to prompt the files being modified prior to content import into Work
        /// <summary>
        /// Unlike most keys, this one has no "daldaTia." prefix; keep the exact string.
        /// </summary>
        public const string g_DestinationObject = "DestinationObject"; // context to pass desstination workspace to dynamic drag and drop operation
        public const string g_ImportNewDocument = "daldaTia.NewDocument"; // new document being imported, used in custom import for prompting the user for updating document profile in Desktop.
        public const string g_ImportNewDocuments = "daldaTia.NewDocuments"; //context value used for passing the documents list being imported (content import) in bulk.
        public const string g_ImportDocDescription = "daldaTia.Import.DocDescription"; //used in fetching the the default description in document profile, also from 9.2 Desktop document can be imported without prompting the doc profile with hard coded description to name of the file.
        public const string g_ImportDocExt = "daldaTia.Import.DocExtion";
        public const string g_ImportDocClass = "daldaTia.Import.DocClass";
        public const string g_ImportDocType = "daldaTia.Import.DocType";
        public const string g_ImportDocAuthor = "daldaTia.Import.DocAuthor";
        public const string g_ImportDocSubClass = "daldaTia.Import.DocSubclass";
        public const string g_ImportDeleteLocalFiles = "daldaTia.Import.DeleteLocalFiles"; //context value for getting the user selection of 'Delete files from local drive' option during file import on to Work.
        public const string g_DocOpenLocation = "daldaTia.DocOpenLocation"; // context value about desktop document being opened
        public const string g_FolderLocalPath = "daldaTia.FolderLocalPath"; // folder to be used while bulk import
        public const string g_StartObject = "daldaTia.StartObject"; // start object to be selected when custom folder lookup popup is shown to pick the folder location. Desktop.
        public const string g_ImportFileName = "daldaTia.Import.FileName"; // file name of the document being imported in Email Filing, if not set, the file is named based on the subject of the email.
        public const string g_ImportCustom13 = "daldaTia.Import.Custom13"; // custom attributes for importing files on to Work.
        public const string g_ImportCustom14 = "daldaTia.Import.Custom14";
        public const string g_ImportCustom15 = "daldaTia.Import.Custom15";
        public const string g_ImportCustom16 = "daldaTia.Import.Custom16";
        public const string g_ImportCustom21 = "daldaTia.Import.Custom21";
        public const string g_ImportCustom22 = "daldaTia.Import.Custom22";
        public const string g_ImportMessageID = "daldaTia.Import.MessageID"; // hard coded custom attributes in use in email filling
        public const string g_ImportHasAttachment = "daldaTia.Import.HasAttachment";
        public const string g_FileAsPrivate = "daldaTia.FileAsPrivate"; // flag instructing the document to be saved private in desktop.
        /// <summary>
        /// Set by the host as an out value after import; read it only after the import call
        /// returns.
        /// </summary>
        public const string g_ImportedDocument = "ImportedDocument"; // Out context value set by the desktop which indicates that a particular document was successfully imported or not.
        public const string g_PR_CUSTOM25 = "daldaTia.Import.Custom25"; // custom attribute of restricted access document.
        public const string g_PreImportDocProf = "daldaTia.PreImport.DocProf"; // for setting defaults in Document Profile while email and file save in desktop
        public const string g_CustomProfile = "daldaTia.Import.CustomProfile"; // for syncing the custom attribute of an already saved document

        //context items used by SetApplicationInfo API.
        public const string g_ApplicationObject = "ApplicationObject";
        public const string g_IntegratedApplication = "IntegratedApplication";
        public const string g_ApplicationName = "ApplicationName";
        public const string g_ActiveWindowHWnd = "ActiveWindowHWnd";

        // pdf convertor
        public const string g_AcrobatActiveDocumentDefaultDescription = "daldaTia.AcrobatActiveDocumentDefaultDescription";

        // Context items requied.
        public const string g_OfficeDocument = "Office.Document"; // Context item to pass docInfo, to be set whenever the document is sync'ed from realtime drive.
        public const string g_WindowLocation = "daldaTia.Window.Location"; // Window.location of the right WPF pane, NOT supported.

        // context items required by document save from work
        public const string g_SaveVirtualDocument = "daldaTia.Save.VirtualDocument"; // Context item retured by Desktop document save 
        public const string g_SaveCmdSelectionTypesArray = "daldaTia.Select.TypesArray";
        public const string g_SaveCmdSaveAsDefaultFileName = "daldaTia.Save.FileName";
        /// <summary>
        /// This key's prefix differs from the others; keep it as is, since readers match the exact
        /// text.
        /// </summary>
        public const string g_SaveCmdNewVersionFileExtension = "iMaange.Save.NewVersionFileExtension";
        public const string g_SaveCmdProfile = "daldaTia.Save.NewProfile";
        public const string g_SaveCmdSaveAsOption = "daldaTia.Save.SaveAsOption";
        public const string g_SaveCmdSaveDisposition = "daldaTia.Save.SaveDisposition";
        /// <summary>
        /// Add-ins may replace this value, and the replacement is what gets saved as the version.
        /// </summary>
        public const string g_UpdatedDocument = "daldaTia.UpdatedDocument"; // updated document after save. add-ins can update this value so that it will be saved as version.

        // context items required by BeforeNewVersion callback
        public const string g_NewVersionDocument = "daldaTia.NewVersion.Document"; // WDocument to which this operation is applied to.
        public const string g_NewVersionComment = "daldaTia.NewVersion.Comment"; // New version comment

        //context item returned by InteroperabilityManager.GetNewDocumentPath API
        public const string g_GetNewFilePath = "daldaTia.GetNewDocumentPath"; // new document save path retured reflects active tasks (Rendition settings from default, document import etc) and settings in default tab of setting >> settings >> general. See Open and save and Temporary file rentention. Changes to default paths in Open/save and temporary file rentention specified in client side configuration.xml will not be effective.

        //context items required by email document operations
        public const string g_ShowDefaultLinkText = "daldaTia.ShowDefaultLinkText"; // context value to determine whether to show the default text when the user inserts a link using the desktop insert link operation.
        public const string g_DefaultLinkText = "daldaTia.DefaultLinkText"; // default link text to display

        // Context items required by IWRender operation
        public const string g_RenderedFileFullNames = "daldaTia.Render.FileFullNames"; //context item paths to rendered file(s)
        public const string g_RenderedFileTokens = "daldaTia.Render.FileTokens"; // context item, not being used as of 9.2.
        public const string g_RenderFilePageNumber = "daldaTia.Render.Page"; // page number of the preview/render operation
        public const string g_RenderImageWidth = "daldaTia.Render.ImageWidth"; // image width to be used by the renderer/converter plugin
        public const string g_RenderImageHeight = "daldaTia.Render.ImageHeight"; // image height to be used by the renderer/converter plugin

        //context items required to send document as attchment
        public const string g_SendLatestVersion = "daldaTia.SendLatestVersion"; // attach latest version of the document when sent as an attachmet
        public const string g_Send_with_MAPI = "daldaTia.SendMailUsingMAPI"; // Host read context item will be set as true if default mail need to be launched with attachment.

        //context items required by audit trail callback
        public const string g_AuditTrailType = "daldaTia.AuditTrailType"; //iw_audit_type_which:1-Occur on Save Version
        public const string g_AuditPrintedPages = "daldaTia.AuditPrintedPages"; //iw_audit_type_which:2-Occur on Close Version
        public const string g_AuditComments = "daldaTia.AuditComments"; //iw_audit_type_when:1-Occur before Save Version
        public const string g_AuditEditDuration = "daldaTia.AuditEditDuration"; //// not used as of 9.2

        // other context items required by document management operation in desktop
        public const string g_IgnoreInUseFile = "daldaTia.IgnoreInUseFile"; // context item to ignore file is Inuse check in document save operation.
        public const string g_IgnoreConflictDetection = "daldaTia.IgnoreConflictDetection"; // context item to ignore conflicts during document save
        public const string g_Offline = "daldaTia.Offline"; // this can be used to de-synchronize the document from Drive, not good practise always use delete active document operation from IWorkInterface.
        public const string g_ParentControl = "ParentControl"; // required for progress bar and other popup controls for setting the owner of the control
        public const string g_OfflineDocumentCount = "daldaTia.OfflineDocumentCount"; // not used as of 9.2

        //Add-In LaunchWindow context items
        public const string g_CustomProperties = "daldaTia.Command.CustomProperties";

        public const string g_InternetShortcutUrl = "InternetShortcut.URL";
        public const string g_IwlParam = "param";

        //context used by Doc Compare Callback Add-Ins
        public const string g_CompareOriginalDocumentID = "daldaTia.Compare.OriginalDocumentID"; // this with 0 indicating original active document for comparison.
        /// <summary>
        /// A value of 0 means the active document is the revised one.
        /// </summary>
        public const string g_CompareRevisedDocumentID = "daldaTia.Compare.RevisedDocumentID"; // for now hardcoded to 0 indicating active document
        public const string g_CompareOriginalDocument = "daldaTia.Compare.OriginalDocument";
        public const string g_CompareRevisedDocument = "daldaTia.Compare.RevisedDocument";

        //other context items
        public const string g_HelpFileName = "daldaTia.HelpFileName";
        public const string g_UpdateFooterBeforeUpload = "daldaTia.Footer.UpdateBeforeUpload";

        //context items for Email
        public const string g_EmailSenderName = "daldaTia.Email.SenderName";
        public const string g_EmailSenderEmailAddress = "daldaTia.Email.SenderEmailAddress";
        public const string g_EmailSentDate = "daldaTia.Email.SentDate";
        public const string g_EmailAttachmentName = "daldaTia.Email.AttachmentName";

        //context item AttachmentCopyPreviousComment is `new version comment' to display in `Insert Attachment as New Version' form
        public const string g_EmailAttachmentCopyPreviousComment = "daldaTia.Email.AttachmentCopyPreviousComment";

        //context item for ConflictResolution, Add-In message
        public const string g_ConflictResolution = "daldaTia.ConflictResolution";
        public const string g_ConflictReason = "daldaTia.ConflictReason";
        public const string g_IgnoreDocumentConflict = "daldaTia.IgnoreDocumentConflict"; // not used from 9.2 onwards
        public const string g_CalledFromIwlnrl = "daldaTia.CalledFromIwlnrl"; // not used from 9.2 onwards
        public const string g_strWebDownloadPath = "daldaTia.WebDownloadPath"; // convert the regular web url to WDA/WDU url required for work integration, see sample implementation in DaldaTiaConnect.

        //document sync operations during co-authoring
        public const string g_ReOpenCoAuthoringSynchronizedDocument = "daldaTia.ReOpenCoAuthoringSynchronizedDocument";

        //Async Download Service context items
        public const string g_ADS_Operation = "daldaTia.ADS.Operation";
        public const string g_ADS_Prf = "daldaTia.ADS.Prf"; // currently not supported by client dlls.
        public const string g_ADS_Mhc = "daldaTia.ADS.Mhc"; // currently not supported by client dlls.

        //Email manage configuration for DMS
        public const string g_Emm_Config_InsertLinkAsAttachmentOnly = "daldaTia.Emm_Config.InsertLinkAsAttachmentOnly";

        public const string g_LogAuditTrail = "daldaTia.LogAuditTrail";

        public const string g_Iwl = "daldaTia.iwl"; // when dropping email attachment to work file, the file is temp stored in client cache and the command will be launched.
        public const string g_Iwl_Body = "daldaTia.iwl.Body";

        //context item for Task Pane Plugin
        public const string g_Task_Cookie = "daldaTia.TaskCookie";
        public const string g_Task_Status = "daldaTia.TaskStatus";

        //context source document created or modified date in save attachment as new version >> file picker form.
        public const string g_SelectAllFilterByDefault = "daldaTia.SaveAttachmentAsNewVersion.SelectAllFilterByDefault";

        // context item to work with Microsoft Office Web Applications for removing items and file url etc.,
        public const string g_FilePickerUrl = "daldaTia.FilePicker.InputUrl";            // input url to raw input context pane launching file picker to open url taken input from raw input context pane, not being used from 9.2 as the file picker is launched with the url filled in beforehand from the desktop.
        public const string g_ParentWindow = "daldaTia.ParentWindow";                    // Fixed Open >> choose existing document from odc. pass the handle of the wpf window. not being used as of 9.2
        public const string g_FormReturnResults = "daldaTia.FilePicker.FormReturnResults";   // return result from the file picker.
        public const string g_DocumentBulkImportSupport = "daldaTia.DocumentBulkImportSupport"; // Not used
        public const string g_IgnorePropertiesChange = "daldaTia.IgnorePropertiesChange";// context variable to indentify set properties request from Iwlnkdotnet.dll.

        /// <summary>
        /// ShowWaitCursor
        /// </summary>
        public const string g_ShowWaitCursor = "ShowWaitCursor";

        /// <summary>
        /// Attach large files context item
        /// </summary>
        public const string g_AttachLargeFiles = "AttachLargeFiles";

        /// <summary>
        /// IsSecureSendEnabled
        /// </summary>
        public const string g_IsSecureSendEnabled = "IsSecureSendEnabled";

        /// <summary>
        /// Current item selected in Outlook.
        /// </summary>
        public const string g_CurrentItem = "CurrentItem";

        /// <summary>
        /// Active inline response word editor for the outlook item.
        /// </summary>
        public const string g_ActiveInlineResponseWordEditor = "ActiveInlineResponseWordEditor";

        /// <summary>
        /// Error message to display when prompt is turned off.
        /// </summary>
        public const string g_No_Prompt_Error_Message = "daldaTia.NoPromptErrorMessage";
    }
}
