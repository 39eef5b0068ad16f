/*
 * Lets the user pick a file through the daldaTia browse command and opens it as the mail merge
 * data source of the active Word document. Execute passes the active file's object to
 * OpenDataSource. OpenDataSource goes on only when that object is a Word Document, and it asks
 * BrowseDownload for a path. BrowseDownload runs a file-open command on a shared context and falls
 * back to a portable variant when the first reports no matching plugin. It then takes the path
 * from either a local Windows file dialog or the downloaded files listed in that context, and may
 * mark a downloaded normal file read-only.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Word;

using daldaTia.Common.Properties;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;

using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;

using daldaTia.Utilities;

using IWFWCommands = daldaTia.iwCommands;

using Com.daldaTia;

using System.Collections;

using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using Com.daldaTia.WorkOfficeAddIn.Patcher; //PV Support

using Com.daldaTia.iwCommandUtilities;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Represents the Word Add-in command for MailMerge Datasource.
    /// </summary>
    [ComVisible(true)]
    [Guid("CE5589A7-0767-43BF-A7BB-BA3B8D9FBE6F")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinMailMergeDatasource")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    public class WAddinMailMergeDatasource : WAddinBaseCommand, IWAddinFileHandler
    {
        #region [ Public members ]

        /// <summary> Gets or sets the active file. </summary>
        public IWAddinFile ActiveFile { get; set; }

        /// <summary>
        /// Added for compatibility with old types based unit tests.
        /// </summary>
        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; } = IWEnumAttemptFileOperation.IWEnumDocProfileAttempt;

        /// <summary>
        /// Constructs an instance of <see cref="WAddinMailMergeDatasource" /> object.
        /// </summary>
        public WAddinMailMergeDatasource()
        {
            Name                = "Com.daldaTia.iwAddinExtension.WAddinMailMergeDatasource";
            Label               = LocalizableResources.IDS_MAILMERGE_RECIPIENTS_FROM_DALDATIA;
            CommandType         = IWCommandType.IWCmdTypeApplication;
            SelectionType       = IWEnumSelectionType.IWEnumSingleSelection;
        }

        /// <summary>
        /// The method is designed to be called from a command button on an daldaTia.Word toolbar with no primary selected item.
        /// </summary>
        /// 
        /// <returns>result code of the command.</returns>
        /// 
        public override long Execute()
        {
            base.Execute();
            // When ActiveFile is null, null is passed on, which fails the Document type check in
            // OpenDataSource and yields 1.
            return (OpenDataSource(ActiveFile?.Object));            
        }

        /// <summary>
        /// Returns True if the command is enabled otherwise returns False.
        /// </summary>
        /// 
        public override bool Enabled => ActiveFile != null && !BaseOfficeAppPatcher.IsProtectedViewActivated(ApplicationObject, ActiveFile);//PV Support

        #endregion [ Public members ]

        #region [ Private members ]

        /// <summary>
        /// This function is used to opens file as a document for the mail merge data source.
        /// </summary>
        private int OpenDataSource(object doc)
        {
            Log.TraceEnter();
            // Result codes: 1 means nothing was opened (no Document or no path), 0 means the data
            // source was opened, and -1 means an exception was caught.
            int ret = 1;
            try
            {
                if (doc is Document activeDoc)
                {
                    string fpath = BrowseDownload();
                    // An empty path means the browse was cancelled or failed, or no file came
                    // back, so the data source is left untouched and 1 is returned.
                    if (!string.IsNullOrEmpty(fpath))
                    {
                        activeDoc.MailMerge.OpenDataSource(fpath);
                        ret = 0;
                    }
                }
            }
            catch (ExternalException ex) when (ex.ErrorCode == -2146824090)
            {
                // A COM error with this one code counts as a user cancel: the status becomes
                // cancel and the return value stays 1, with no cloud log and no error box.
                CommandExecuteStatus = IWCommandExecuteStatus.IWCmdFailureCancel;
            }
            catch (Exception exp)
            {
                // Any other exception is published to the cloud log and shown to the user, and the
                // method returns -1.
                ret = -1;
                CommandExecuteStatus = IWCommandExecuteStatus.IWCmdFailureExceptionOccurred;
                WProdCloudLog.PublishException(ExceptionType.ExtAddinException, exp, string.Empty);
                iwErrorBox.Show(exp);
            }
            Log.TraceExit();
            return ret;
        }

        /// <summary>
        /// return selected file path.
        /// </summary>
        private string BrowseDownload()
        {
            Log.TraceEnter();
            string path = string.Empty;
            IWFWCommands.WFileOpenCmd browseCmd = new IWFWCommands.WFileOpenCmd
            {
                SelectionType = IWEnumSelectionType.IWEnumSingleSelection,
                FileOperation = IWEnumAttemptFileOperation.IWEnumDocProfileAttempt
            };
            WContextItems ctxt = new WContextItems();
            // The filter and the single command entry both use the text@number form, and the
            // command entry carries the numeric value of the document-profile operation.
            List<string> filters = new List<string> { LocalizableResources.ALL_FILTER + "@0" };
            ArrayList commandList = new ArrayList() { $"{LocalizableResources.IDS_SELECT}@{(int)IWEnumAttemptFileOperation.IWEnumDocProfileAttempt}" };
            ctxt.Add("daldaTia.CommandList", commandList);
            ctxt.Add("daldaTia.Browse.Caption", LocalizableResources.IDS_SELECT_FILE);
            ctxt.Add("daldaTia.Browse.FilterTypes", filters);

            browseCmd.Initialize(ctxt);
            browseCmd.Execute();

            bool isNormal = true; //only need to set file read-only for normal files
            // When the standard command reports that no plugin matched, the same context is reused
            // with the portable command, and files picked that way are never marked read-only.
            if (browseCmd.CommandExecuteStatus == IWCommandExecuteStatus.IWCmdFailurePluginCouldNotMatchToRecentCall)
            {
                isNormal = false;
                browseCmd = new IWFWCommands.WPortableFileOpenCmd
                {
                    SelectionType = IWEnumSelectionType.IWEnumSingleSelection,
                    FileOperation = IWEnumAttemptFileOperation.IWEnumDocProfileAttempt
                };
                // The caption entry is added again with the mobile app mode label appended in
                // brackets.
                ctxt.Add("daldaTia.Browse.Caption", $"{LocalizableResources.IDS_SELECT_FILE} [{LocalizableResources.AppMode_Mobile}]");
                browseCmd.Initialize(ctxt);
                browseCmd.Execute();
            }

            // The browse status is copied onto this command, so cancel or failure is visible even
            // when no path comes back.
            CommandExecuteStatus = browseCmd.CommandExecuteStatus;

            if (browseCmd.CommandExecuteStatus == IWCommandExecuteStatus.IWCmdSuccess)
            {
                // The browse command leaves the chosen command in the context, and if it parses to
                // the reference operation, the path comes from a local Windows file dialog instead
                // of a download.
                if (Enum.TryParse(ctxt.ObjectByName("daldaTia.SelectedCommand")?.ToString(), out IWEnumAttemptFileOperation selectedCmd)
                    && selectedCmd == IWEnumAttemptFileOperation.IWEnumReferenceAttempt)
                {
                    // Multiselect follows this command's SelectionType, which the constructor sets
                    // to single, and only the first chosen name is used either way.
                    using (OpenFileDialog openFileDialog = new OpenFileDialog() { Multiselect = SelectionType == IWEnumSelectionType.IWEnumMultipleSelection })
                    {
                        if (openFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            path = openFileDialog.FileNames[0];
                        }
                        else
                        {
                            CommandExecuteStatus = IWCommandExecuteStatus.IWCmdFailureCancel;
                        }
                    }
                }
                else
                {
                    // Otherwise the first downloaded file's full name becomes the result, and an
                    // absent or empty list leaves the path empty.
                    ArrayList downloadedFiles = ctxt.ObjectByName("daldaTia.Open.DownloadedFileFullNames") as ArrayList;
                    if (downloadedFiles != null && downloadedFiles.Count > 0)
                    {
                        path = downloadedFiles[0].ToString();
                        var doc = WDocProfileManager.GetWDocumentFromPath(path);

                        // Read-only is applied only to files from the standard command whose
                        // profile is found, is not virtual and is not coauthored.
                        if (isNormal && doc != null && !doc.IsVirtual && !WCoauthoredDocument.IsCoauthoredDocument(path)) //only need to set file read-only for normal files
                        {
                            // A file checked out to this machine at exactly this path (names
                            // compared ignoring case) stays writable, and any other checkout state
                            // gets the read-only attribute.
                            if (!(doc.IsCheckedOut && string.Equals(doc.checkout_location, Environment.MachineName, StringComparison.OrdinalIgnoreCase) 
                                && string.Equals(doc.checkout_path, path, StringComparison.OrdinalIgnoreCase)))
                            {
                                global::daldaTia.Utilities.FileUtil.ChangeFileAttribute(path, FileAttributes.ReadOnly);
                            }
                        }
                    }
                }
            }

            Log.TraceExit();
            return path;
        }
        #endregion [ Private members ]
    }
}
