using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using Com.daldaTia.iwCommandUtilities;
using WOptionsManager = Com.daldaTia.iwCommandUtilities.WOptionsManager;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Com.daldaTia.WorkOfficeAddIn.Patcher;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// The Insert hyperlink command integrates with Microsoft Office Word
    /// to insert a link of the selected version or follow-me ("tmp") of the document.
    /// </summary>
    [Guid("C0B891A3-ED73-45D2-9974-FA9BC2FA144B")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinInsertHyperLink")]
    [DefaultMemberAttribute("Name")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComVisibleAttribute(true)]
    public class WAddinInsertHyperLink : WAddinBaseCommand, IWAddinFilesHandler
    {
        #region Private Fields
        /// <summary>
        /// User setting. If true, the IWL will be inserted as linked text. If false, IWL will be opened for the user to select the text
        /// </summary>
        private bool _showDefaultLinkText;
        /// <summary>
        /// Stores the default displayed hyperlink text
        /// </summary>
        private string _defaultLinkText;
        /// <summary>
        /// Stores the AddinFiles 
        /// </summary>
        private WAddinFiles _aFiles;

        private readonly MiscUtil _miscUtil;
        #endregion Private Fields

        #region Protected Fields

        /// <summary>
        ///     Reference to the File Browse daldaTia underlying command
        /// </summary>
        protected WFileBrowseCmd _FileBrowseCmd;

        /// <summary>
        ///     Reference to the File Portable Open daldaTia underlying command
        /// </summary>
        protected WPortableFileOpenCmd _PortableFileOpenCmd;

        #endregion Protected Fields

        #region Class Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public WAddinInsertHyperLink()
        {
            Name = typeof(WAddinInsertHyperLink).ToString();
            CommandType = IWCommandType.IWClient;
            Label = LocalizableResources.LABEL_INSERTHYPERLINK;
            Screentip = Supertip = Description = LocalizableResources.SUPERTIP_WSINSERTHYPERLINK;
            AttemptFileOperation = IWEnumAttemptFileOperation.IWEAF_GETURL_ANY;
            IsUIVisible = true;
            SelectionType = IWEnumSelectionType.IWEnumSelectionMulti;

            _FileBrowseCmd = new WFileBrowseCmd { FileOperation = AttemptFileOperation };
            _FileBrowseCmd.ExecuteSucceeded += FileBrowseCmd_ExecuteSucceeded;
            _FileBrowseCmd.ExecuteFailed += FileBrowseCmd_ExecuteFailed;

            _PortableFileOpenCmd = new WPortableFileOpenCmd();
            _PortableFileOpenCmd.ExecuteSucceeded += _portableOpenCmd_ExecuteSucceeded;
            _PortableFileOpenCmd.ExecuteFailed += _portableOpenCmd_ExecuteFailed;

            _showDefaultLinkText = true;
            _defaultLinkText = string.Empty;
            AcceptedContextItems = new ArrayList();
            ReturnedContextItems = new ArrayList();
            _miscUtil = new MiscUtil();
            InitContextItemsHelper();
        }

        private void InitContextItemsHelper()
        {
            AcceptedContextItems.Add("daldaTia.DefaultLinkText");
            AcceptedContextItems.Add("daldaTia.ShowDefaultLinkText");
            ReturnedContextItems.Add("daldaTia.SelectedWObjects");
        }
        #endregion Class Constructors

        #region Public Properties

        /// <summary>
        /// Identifies if the server is connected
        /// </summary>
        public override IWEnumConnectionMode ConnectionMode
        {
            get
            {
                // The server is chosen in order of precedence: the server from the browse context,
                // then the server of the cached document behind the active file, which replaces
                // it, then the preferred server. When none of these exists, the base mode is used.
                var docServer = _FileBrowseCmd.ContextItems?.ObjectByName("daldaTia.DocServer") as IWDaldaTiaServer;
                if (ActiveFile is IWAddinFileCache file && file.CachedWDocument != null)
                {
                    docServer = file.CachedWDocument.Server;
                }
                docServer = docServer ?? WServerMgr.Instance.PreferredServer;
                return docServer?.IsConnected ?? base.ConnectionMode;
            }
        }

        /// <summary>
        /// Gets the selected command index from the user select list
        /// </summary>
        public int SelectedCommandIndex { get; private set; }

        public override bool Enabled
        {
            get
            {
                // The command is available only for a supported Office host that can insert links,
                // with an active file that is not in Protected View and, where an active document
                // exists, one that is visible.
                if (ActiveFile is null)
                    return false;
                if (!_miscUtil.IsSupportedOfficeAddin(ApplicationObject))
                    return false;
                if (!BaseOfficeAppPatcher.CanInsertLink(ApplicationObject))
                    return false;
                if (BaseOfficeAppPatcher.IsProtectedViewActivated(ApplicationObject, ActiveFile.Object))
                    return false;

                if(IntegratedApplication is IWOfficeApplication officeApplication)
                {
                    var activeDocument = officeApplication.ActiveDocument;
                    if (activeDocument != null && !activeDocument.IsVisible)
                        return false;
                }

                return base.Enabled;
            }
        }

        /// <summary>
        ///    This property identifies the current active selection (file) in the integrated application
        /// </summary>
        public IWAddinFile ActiveFile { get; set; }

        /// <summary>
        ///     This property identifies the type of Browse/Select command that the user would like to execute from within the
        ///     integrated application in the form of IWEnumAttemptFileOperation.
        /// </summary>
        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        /// <summary>
        /// Interface which contains information about the Addin file that represent the selection from the integrated App.
        /// It provides functionality to get or set information about the Addin File, File name, File path, LinkedTarget.
        /// </summary>
        public IWAddinFiles SelectedFiles
        {
            get
            {
                return _aFiles;
            }
        }

        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Lets the user select documents and collects a hyperlink for each of them
        /// </summary>
        /// <returns></returns>
        public override long Execute()
        {
            // Each run starts from a clean state: earlier results are cleared and the link-text
            // settings go back to their defaults before the context items can override them.
            Log.TraceEnter();
            base.Execute();
            _aFiles?.Clear();
            _showDefaultLinkText = true;
            _defaultLinkText = string.Empty;

            // Without a host application name or object there is nowhere to insert a link, so the
            // command stops here. The "daldaTia.UnitTest" context item suppresses the message box
            // so the command can run without a user present.
            if ((string.IsNullOrEmpty(ApplicationName)) || ApplicationObject == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWCExecuteIncomplete;
                if (IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                {
                    iwMessageBox.Show(string.Format(LocalizableResources.E_OP_MISSING_APPLICATION_NAME, nameof(WAddinInsertHyperLink)),
                        LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                Log.TraceExit("WAddinInsertHyperLink command requires the host application name");
                return (long)IWReturnCode.IW_FAILURE;
            }

            IWOfficeApplication officeApp = IntegratedApplication as IWOfficeApplication;
            // Running inside another container, such as an embedded document, is reported as not
            // supported rather than as a failure status.
            if (officeApp?.IsOperatingInsideOtherContainer() == true)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWCExecuteNotSupported;
                Log.TraceExit($"This command is not supported when calling from the embedded application : {ApplicationName}");
                return (long)IWReturnCode.IW_FAILURE;
            }
            // The filter list is removed before it may be added again below, so that a second run
            // does not add a second "daldaTia.Browse.FilterTypes" entry.
            ContextItems.RemoveByName("daldaTia.Browse.FilterTypes");

            // A caller can override the link-text behaviour through context items.
            // Convert.ChangeType lets the value arrive as a bool or as a convertible string such
            // as "true"; a value that cannot be converted throws.
            object objValue = ContextItems.ObjectByName("daldaTia.ShowDefaultLinkText");
            if (objValue != null)
                _showDefaultLinkText = (bool)Convert.ChangeType(objValue, typeof(bool));
            objValue = ContextItems.ObjectByName("daldaTia.DefaultLinkText");
            if (objValue != null)
                _defaultLinkText = (string)Convert.ChangeType(objValue, typeof(string));

            if (IsUIVisible)
            {
                // There is a single "all" filter with index 0. Entries use the form "text@value",
                // the same form as the command list below.
                ArrayList filterList = new ArrayList { $"{LocalizableResources.ALL_FILTER}@0|" };
                ContextItems.Add("daldaTia.Browse.FilterTypes", filterList);

                // A command list already supplied by the caller is kept as it is. Otherwise it is
                // built from the "documentLinkCommands" option list, or from the two built-in
                // choices (latest version and this version) when that option is absent.
                if (ContextItems.ObjectByName("daldaTia.CommandList") == null)
                {
                    ArrayList commandList = new ArrayList();
                    IWOptionKeys docLinkCommands = WOptionsManager.GetOptionList(Options as WOptions, "documentLinkCommands");
                    if (docLinkCommands != null)
                    {
                        for (int i = 0; i < docLinkCommands.Count; i++)
                        {
                            var selection = docLinkCommands.ItemByIndex(i);
                            IWEnumAttemptFileOperation command = _miscUtil.GetFileLinkTypeFromString(selection.Name);
                            // Each entry is "display text@numeric operation", for example
                            // "Latest@<int of IWEAF_GETURL_LATEST>". The browse command reports
                            // the chosen number back as "daldaTia.SelectedCommand".
                            commandList.Add($"{_miscUtil.GetFileLinkCommandText(command, selection.Object.ToString())}@{(int)command}");
                        }
                    }
                    else
                    {
                        commandList.Add($"{LocalizableResources.IDS_LATEST}@{(int)IWEnumAttemptFileOperation.IWEAF_GETURL_LATEST}");
                        commandList.Add($"{LocalizableResources.IDS_THIS_VERSION}@{(int)IWEnumAttemptFileOperation.IWEAF_GETURL_VERSION}");
                    }
                    ContextItems.Add("daldaTia.CommandList", commandList);
                }
            }
            ContextItems.Add("daldaTia.Browse.Caption", LocalizableResources.IDS_INSERTHYPERLINKEAICAPTION);
            // Only versions and follow-me items may be selected, so every selection yields a
            // document that can be linked.
            ContextItems.Add("daldaTia.Open.AllowSelectionTypes", (int)IWEnumItemTypeFilter.IWEnumVersion | (int)IWEnumItemTypeFilter.IWEnumFollowMe);

            // The connection mode is captured before browsing so the post-execute update can
            // compare it with the mode after browsing.
            IWEnumConnectionMode currentMode = base.ConnectionMode;
            // Initialize must come before the property assignments and Execute. The success and
            // failure handlers run during Execute and set CommandExecuteStatus, which is then read
            // back from the browse command.
            _FileBrowseCmd.Initialize(ContextItems);
            _FileBrowseCmd.IsUIVisible = IsUIVisible;
            _FileBrowseCmd.SelectionType = SelectionType;
            _FileBrowseCmd.Options = Options;
            _FileBrowseCmd.FileOperation = AttemptFileOperation;
            _FileBrowseCmd.Execute();
            CommandExecuteStatus = _FileBrowseCmd.CommandExecuteStatus;
            _miscUtil.UpdateCommandCommonPropertiesPostExecute(this, _FileBrowseCmd, currentMode);

            if (CommandExecuteStatus == IWCommandExecuteStatus.IWCBackToPreviousCommand)
                return (long)IWReturnCode.IW_PREV_COMMAND;
            // The browse command asks to switch to offline mode and retry. The portable path
            // removes its own caption and command list, so the cleanup below is not reached here.
            if (CommandExecuteStatus == IWCommandExecuteStatus.IWCExecuteIncompleteSwitchModeAndRetry)
            {
                Log.TraceExit();
                return PortableExecute();
            }

            // These items only apply to this browse. Removing them keeps them from leaking into
            // the next command that shares the context.
            ContextItems.RemoveByName("daldaTia.CommandList");
            ContextItems.RemoveByName("daldaTia.Browse.Caption");
            ContextItems.RemoveByName("daldaTia.Open.AllowSelectionTypes");

            Log.TraceExit();

            if (CommandExecuteStatus == IWCommandExecuteStatus.IWCBackToPreviousCommand)
                return (long)IWReturnCode.IW_PREV_COMMAND;
            return CommandExecuteStatus == IWCommandExecuteStatus.IWCExecuteFailed ? (long)IWReturnCode.IW_FAILURE : (long)IWReturnCode.IW_SUCCESS;
        }
        #endregion Public Methods

        #region Private & Protected Methods

        /// <summary>
        /// Event handler for the FileBrowseCmd_ExecuteFailed event
        /// The File Browse command is part of the underlying implementation of the Insert Hyperlink command, and this event
        /// is handled to indicate the execution of the Insert Hyperlink command has failed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileBrowseCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.IWCExecuteFailed;
        }

        /// <summary>
        /// Create a hyperlink with a string formed to jump to WSM even though the end user does not have any integration installed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileBrowseCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            // This runs synchronously inside _FileBrowseCmd.Execute. It takes over the browse
            // command's context items so that "daldaTia.SelectedWObjects" and
            // "daldaTia.SelectedCommand" become readable here.
            var fileBrowseCmd = sender as WFileBrowseCmd;
            if (fileBrowseCmd == null)
                return;

            ContextItems.Replace(fileBrowseCmd.ContextItems);
            CommandExecuteStatus = IWCommandExecuteStatus.IWCExecuteSucceeded;

            var selectedWObjects = ContextItems.ObjectByName("daldaTia.SelectedWObjects") as IWObjects;
            if (selectedWObjects == null)
                return;

            // The selected command arrives as a number taken from the "text@value" command list
            // entry and is cast back to the operation enum.
            IWEnumAttemptFileOperation selectedCommand = (IWEnumAttemptFileOperation)Convert.ChangeType(ContextItems.ObjectByName("daldaTia.SelectedCommand"), typeof(int));
            foreach (IWDocument selection in selectedWObjects)
            {
                var doc = selection as WDocument;
                // The loop stops at the first selection that is not a WDocument. Links already
                // collected for earlier selections are kept.
                if (doc == null)
                    break;

                string linkText = _defaultLinkText;
                string webURL = string.Empty;
                string tooltip = string.Empty;
                //OOTB extension
                if (selectedCommand == IWEnumAttemptFileOperation.IWEAF_GETURL_ANY_NO_VERSION)
                {
                    if (doc.Server != null && !string.IsNullOrEmpty(doc.Server.RestHostUrl))
                    {
                        var hasLinkText = true;
                        webURL = doc.HttpLink;
                        // With no default text, the web link becomes the link text offered for
                        // this document only.
                        if (string.IsNullOrEmpty(linkText))
                        {
                            hasLinkText = false;
                            linkText = webURL;
                        }
                        tooltip = hasLinkText ? webURL + "\n" : string.Empty;
                        // The resource stores a literal "\n" sequence, which is replaced here with
                        // a real newline before formatting.
                        tooltip += string.Format(LocalizableResources.IDS_IWL_TOOLTIP_FORMAT_WITH_VERSION.Replace("\\n", Environment.NewLine),
                            doc.DocNum, doc.VersionNumber, doc.Description);
                    }
                    else
                    {
                        Log.Warn($"Unable to get docServer for document {doc.ID}");
                    }
                }
                else
                {
                    // The latest-version flag decides whether the link follows the newest version
                    // or stays on the selected version.
                    webURL = WDocProfileManager.GetIWLFromWDocument(doc, selectedCommand == IWEnumAttemptFileOperation.IWEAF_GETURL_LATEST);
                    tooltip = _miscUtil.FormIWLToolTip(doc, selectedCommand == IWEnumAttemptFileOperation.IWEAF_GETURL_LATEST);
                }
                string textToDisplay = string.Empty;
                var activateSelectionOnHyperLinkInsert = true;
                if (IsUIVisible)
                {
                    var hyperLinkForm = HyperLinkForm.CreateInstance();
                    hyperLinkForm.Hyperlink = webURL;
                    // When the default text is shown, the user confirms or edits it in the form.
                    // Otherwise the form works from the document selection, and the text stays
                    // empty so the existing selection becomes the link text.
                    if (_showDefaultLinkText)
                    {
                        hyperLinkForm.HyperlinkText = linkText;
                        hyperLinkForm.SelectionInDocument = false;
                    }
                    else
                    {
                        hyperLinkForm.SelectionInDocument = true;
                        activateSelectionOnHyperLinkInsert = false;
                    }

                    // Cancelling the form ends the whole handler. Documents not yet processed are
                    // dropped, while links built before the cancel remain in _aFiles.
                    if (hyperLinkForm.ShowForm() == DialogResult.OK)
                    {
                        if (_showDefaultLinkText)
                        {
                            textToDisplay = hyperLinkForm.HyperlinkText;
                        }
                        else if (!string.IsNullOrEmpty(_defaultLinkText))
                            textToDisplay = _defaultLinkText;
                    }
                    else
                        return;
                }

                // An empty display text falls back to the URL, except when the document selection
                // supplies the text.
                if (string.IsNullOrEmpty(textToDisplay) && activateSelectionOnHyperLinkInsert)
                    textToDisplay = webURL;
                // The tooltip is carried in Name and the link target in LinkedTarget.
                // SelectedFiles exposes these to the host for insertion.
                var aFile = new WAddinFile
                {
                    LinkDisplayText = textToDisplay,
                    Name = tooltip,
                    LinkedTarget = webURL
                };
                if (_aFiles == null)
                    _aFiles = new WAddinFiles();
                _aFiles.Add(aFile);
            }
        }

        /// <summary>
        /// Core of Portable Implementation, in Portable we only have the option of using Open Portable
        /// No Protection yet or Pessimistic Locking like scenario to select multiple files from different locations
        /// Initialize will set the File Browse context items, since File Browse will not be invoked 
        /// it sets all the context variables required by the underlying open command.
        /// </summary>
        /// <returns></returns>
        protected long PortableExecute()
        {
            // With no operation set, linking to the profile is used, because the offline open
            // needs a concrete operation.
            if (AttemptFileOperation == IWEnumAttemptFileOperation.IWEAF_NONE)
                AttemptFileOperation = IWEnumAttemptFileOperation.IWEAF_LINK_TO_PROFILE;

            IWEnumConnectionMode currentMode = base.ConnectionMode;
            // The caption is marked as offline so the user can tell cached copies are being
            // offered.
            ContextItems.Add("daldaTia.Browse.Caption",
                String.Format("{0} [{1}]", LocalizableResources.IDS_INSERTHYPERLINKEAICAPTION, LocalizableResources.KEY_PRODUCT_MODE_OFFLINE));

            _PortableFileOpenCmd.Initialize(ContextItems);
            _PortableFileOpenCmd.IsUIVisible = IsUIVisible;
            _PortableFileOpenCmd.SelectionType = SelectionType;
            _PortableFileOpenCmd.FileOperation = AttemptFileOperation;
            _PortableFileOpenCmd.Options = Options;
            _PortableFileOpenCmd.Execute();

            _miscUtil.UpdateCommandCommonPropertiesPostExecute(this, _PortableFileOpenCmd, currentMode);
            ContextItems.RemoveByName("daldaTia.Browse.Caption");
            ContextItems.RemoveByName("daldaTia.CommandList");

            // Anything other than success is reported as going back to the previous command, so
            // the caller returns to the browse step instead of failing.
            if (CommandExecuteStatus != IWCommandExecuteStatus.IWCExecuteSucceeded)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWCBackToPreviousCommand;
                return (long)IWReturnCode.IW_PREV_COMMAND;
            }
            return (long)IWReturnCode.IW_SUCCESS;
        }

        /// <summary>
        /// Event handler for the FileOpenCmd_ExecuteFailed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _portableOpenCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.IWCExecuteFailed;
        }

        /// <summary>
        /// Event handler for the FileOpenCmd_ExecuteSucceeded event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _portableOpenCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            var fileOpenCmd = sender as WPortableFileOpenCmd;
            if (fileOpenCmd == null)
                return;
            // Append, not Replace, keeps the caller's items such as "daldaTia.UnitTest" and the
            // link-text settings, and adds the download results to them.
            ContextItems?.Append(fileOpenCmd.ContextItems);

            string selectedCommandStr;
            IWEnumAttemptFileOperation selectedCommand = _miscUtil.GetSelectedCommandID(fileOpenCmd.ContextItems, out selectedCommandStr);
            // The user's choice in the offline dialog replaces the operation, but only when a
            // choice was made.
            if (selectedCommand != IWEnumAttemptFileOperation.IWEAF_NONE)
                AttemptFileOperation = selectedCommand;

            ArrayList filePaths = ContextItems?.ObjectByName("daldaTia.Open.DownloadedFileFullNames") as ArrayList;
            if (filePaths != null)
            {
                foreach (string filePath in filePaths)
                {
                    // Paths whose files are no longer on disk, or that map to no document, are
                    // skipped silently.
                    if (System.IO.File.Exists(filePath))
                    {
                        IWDocument DocWIntoInsert = WDocumentManager.GetWObjectFromPath(filePath);
                        if (DocWIntoInsert != null)
                        {
                            // A virtual document or version 0 has no server version to link to.
                            // The user is warned and the file is skipped.
                            if (DocWIntoInsert.IsVirtual || DocWIntoInsert.VersionNumber == 0)
                            {
                                if (IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                                {
                                    iwMessageBox.Show(string.Format(LocalizableResources.W_INSERT_OFFLINE_FILE, WDocumentManager.GetFormattedFileName(DocWIntoInsert, Options, IWEnumCaptionFormatType.IWENUM_CAPTION_FORMAT_FULL_EXTENSION)), LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                            }
                            else
                            {
                                string webURL = WDocProfileManager.GetIWLFromWDocument(DocWIntoInsert, selectedCommand == IWEnumAttemptFileOperation.IWEAF_GETURL_LATEST);
                                string tooltip = _miscUtil.FormIWLToolTip(DocWIntoInsert, selectedCommand == IWEnumAttemptFileOperation.IWEAF_GETURL_LATEST);

                                string textToDisplay = string.Empty;
                                var activateSelectionOnHyperLinkInsert = true;

                                // Unlike the online path, the form is also skipped under
                                // "daldaTia.UnitTest", so tests get the URL as the display text.
                                if (IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                                {
                                    var hyperLinkForm = HyperLinkForm.CreateInstance();
                                    hyperLinkForm.Hyperlink = webURL;
                                    if (_showDefaultLinkText)
                                    {
                                        hyperLinkForm.HyperlinkText = _defaultLinkText;
                                        hyperLinkForm.SelectionInDocument = false;
                                    }
                                    else
                                    {
                                        hyperLinkForm.SelectionInDocument = true;
                                        activateSelectionOnHyperLinkInsert = false;
                                    }

                                    if (hyperLinkForm.ShowForm() == DialogResult.OK)
                                    {
                                        if (_showDefaultLinkText)
                                        {
                                            textToDisplay = hyperLinkForm.HyperlinkText;
                                        }
                                        else if (!string.IsNullOrEmpty(_defaultLinkText))
                                            textToDisplay = _defaultLinkText;
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }

                                if (string.IsNullOrEmpty(textToDisplay) && activateSelectionOnHyperLinkInsert)
                                    textToDisplay = webURL;
                                var aFile = new WAddinFile
                                {
                                    LinkDisplayText = textToDisplay,
                                    Name = tooltip,
                                    LinkedTarget = webURL
                                };
                                if (_aFiles == null)
                                    _aFiles = new WAddinFiles();
                                _aFiles.Add(aFile);
                            }
                        }
                    }
                }
            }
            // This command's own success event is raised so that its listeners can supply
            // follow-up tasks. The three calls collect the task list, the task command and the
            // task config, and these are passed back to the offline open command through e.
            CommandExecuteStatus = IWCommandExecuteStatus.IWCExecuteSucceeded;
            object ui = null;
            IWEnumCallbackStatusType status = IWEnumCallbackStatusType.IWEnumCallbackStatusFinal;
            Fire_ExecuteSucceeded(ref ui, ref status, out ArrayList tasks);
            Fire_ExecuteSucceeded(ref ui, ref status, out IWCommand taskCommand);
            Fire_ExecuteSucceeded(ref ui, ref status, out string taskConfig);
            e.AddToTaskList(tasks);
            e.TaskConfigFile = taskConfig;
            e.TaskCommand = taskCommand;
            e.CommandCallbackStatus = status;
        }
        #endregion Private & Protected Methods
    }
}
