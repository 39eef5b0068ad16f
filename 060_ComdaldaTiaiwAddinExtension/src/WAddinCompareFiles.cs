/*
 * Runs a document-compare command inside an Office host. It takes one of two paths. In Word it
 * shows a compare dialog and records the chosen documents and options. In PowerPoint it hands file
 * picking to a wrapped file-open command. Execute first clears SelectedFiles, makes sure an
 * integrated application wrapper exists, refreshes ActiveFile and prepares the browse caption and
 * filter context items, then picks the path from the host name. The Word path puts the original
 * and revised files into SelectedFiles and copies the dialog flags into the compare-option
 * properties. Its form-closing handler downloads the documents and refuses to compare a document
 * with itself. The PowerPoint path relays the wrapped command's events as this command's own. Both
 * paths return 0 on success, 1 on cancel and -1 on failure, and on success switch
 * AttemptFileOperation to a compare value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using Com.daldaTia.iwAddinObjects;
using daldaTia.Work.Integration.Objects;
using daldaTia.iwCommands;
using daldaTia.iwObjects;

using IWAddinInterfaces = Com.daldaTia.IWAddinInterfaces;
using IWAddinObjects = Com.daldaTia.iwAddinObjects;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary> Compare two documents (Word or PowerPoint) and visually indicate the differences. </summary>
    [
    ClassInterface(ClassInterfaceType.None),
    ComVisible(true),
    DefaultMember("Name"),
    Guid("1AC50856-714E-413F-B5C2-DA03B1B246E3"),
    ProgId("Com.daldaTia.iwAddinExtension.WAddinCompareFiles"),
    ]
    public class WAddinCompareFiles : IWAddinObjects.WAddinBaseCommand, IWAddinInterfaces.IWAddinFilesHandler, IWAddinInterfaces.IWAddinCompareOptions
    {
        #region Private member variables...

        /// <summary>
        /// Backing store for OriginalDocument; it is filled from the dialog's result when the user
        /// confirms with OK. The public setter casts with as, so a value that is not a WAddinFile
        /// is stored as null.
        /// </summary>
        private IWAddinObjects.WAddinFile _OriginalDocument;
        /// <summary>
        /// Backing store for RevisedDocument, filled and cast in the same way as the original
        /// document field.
        /// </summary>
        private IWAddinObjects.WAddinFile _RevisedDocument;
        /// <summary>
        /// Wrapped command that the PowerPoint path runs to pick and open a file. It is created
        /// once and reused on every run. The icon, picture, help and tag properties forward to it,
        /// so it must exist before any of them is read.
        /// </summary>
        private readonly WFileOpenCmd _FileOpenCmd;
        private readonly MiscUtil _miscUtil;
        /// <summary>
        /// Shared singleton server manager; Execute reads its preferred server to build the browse
        /// filter list.
        /// </summary>
        private readonly WServerMgr _serverMgr;

        #endregion Private member variables...
        
        #region Constructor...

        /// <summary> Constructor. </summary>
        public WAddinCompareFiles()
        {
            // Default state for a new command: it downloads files, allows multiple selection,
            // compares at word granularity and starts at command index 0.
            Name = typeof(WAddinCompareFiles).FullName;
            CommandType = IWCommandType.eIWCommandTypeLocal;
            IsUIVisible = true;
            AttemptFileOperation = IWEnumAttemptFileOperation.eIWEnumAttemptFileOperationDownload;

            _FileOpenCmd = new WFileOpenCmd();

            CommandType               = IWCommandType.eIWCommandTypeLocal;
            // The chained assignment gives Description and Supertip the same localized string.
            Description               = Supertip = LocalizableResources.SUPERTIP_COMPAREWDDOC;
            MenuText                  = LocalizableResources.Jaldenex_WorkSiteCompareDocuments;
            Label                     = LocalizableResources.LABEL_COMPARE;
            Screentip                 = string.Empty;
            SelectionType             = IWEnumSelectionType.eIWEnumMultipleSelected;
            // Starts empty so that Execute can clear it and the success handlers can add to it
            // without a null check.
            SelectedFiles             = new IWAddinObjects.WAddinFiles();
            GranularityLevel          = IWAddinInterfaces.WordGranularity.WdGranularityWord;
            ImageName                 = @"compare.bmp";
            SelectedCommandIndex      = 0;

            _miscUtil = new MiscUtil();
            _serverMgr = WServerMgr.Instance;
        }

        #endregion

        /// <summary>
        /// Dialog logic for the current Word run. It is created in WordCompare and read later by
        /// the form-closing handler and GetActualDocument. It stays null until the first Word run,
        /// which is why the closing handler reads it through null-conditionals.
        /// </summary>
        private WAddinCompareFormFunctionality CompareFormFunctionality { get; set; }
        #region Overrided properties and functions...

        ///<summary> Gets the command's parameters keys that are returned by the caller. The caller sets these parameters through ContextItems. </summary>
        public override ArrayList AcceptedContextItems
        {
            // The accepted and returned context-item keys are those of the wrapped file-open
            // command, because the PowerPoint path passes its context items straight through.
            get { return _FileOpenCmd.AcceptedContextItems; }
        }

        ///<summary> Gets the command's parameters keys that are set and returned to the caller through ContextItems. </summary>
        public override ArrayList ReturnedContextItems
        {
            get { return _FileOpenCmd.ReturnedContextItems; }
        }

        /// <summary> Gets the command's connection mode. </summary>
        public override IWEnumConnectionMode ConnectionMode
        {
            // Finds a server in a fixed order. First it checks the wrapped command's context. Next
            // it uses the first downloaded file that still exists and has a cached document with a
            // server. When there is no downloaded-file list, it tries the revised compare
            // document, then the original. Last comes the preferred server. The server's state
            // then picks the mode.
            get
            {
                IWDaldaTiaServer server = _FileOpenCmd.ContextItems?.ObjectByName("daldaTia.DocServer") as IWDaldaTiaServer;
                if (server == null)
                {
                    // When a downloaded-file list is present but none of its files yields a
                    // server, the compare documents are not consulted; resolution goes straight to
                    // the preferred server.
                    var copiedFullNames = ContextItems?.ObjectByName("daldaTia.Open.DownloadedFileFullNames") as ArrayList;
                    if (copiedFullNames != null)
                    {
                        foreach (string file in copiedFullNames)
                        {
                            if (File.Exists(file))
                            {
                                WAddinFile addinObject = new WAddinFile();
                                // Fills addinObject in place from the file path; only a file whose
                                // cached document is set can supply a server.
                                MiscUtil.GetAddinFileFromPath(ApplicationObject, Options, addinObject, file);
                                if (addinObject != null && addinObject.CachedWDocument != null)
                                {
                                    server = addinObject.CachedWDocument?.Server;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        server = (ContextItems?.ObjectByName("daldaTia.Compare.RevisedDocument") as WDocument)?.Server;
                        if (server == null)
                        {
                            server = (ContextItems?.ObjectByName("daldaTia.Compare.OriginalDocument") as WDocument)?.Server;
                        }
                    }
                }

                if (server == null)
                {
                    server = WServerMgr.Instance.PreferredServer;
                }

                // Order matters here: a connected server reports Online even if its login-canceled
                // or unreachable flags are also set. For example, a disconnected server whose
                // login was not canceled and whose last status is unreachable gives
                // OfflineFixable, and Enabled then disables the command.
                if (server != null && server.Connected)
                {
                    return IWEnumConnectionMode.eIWEnumConnectionModeOnline;
                }
                if (server != null && server.LoginCanceled)
                {
                    return IWEnumConnectionMode.eIWEnumConnectionModeOfflineByUserChoice;
                }
                if (server != null && server.LastReachableStatus == IWEnumServerStatus.eIWServerStatusUnreachable)
                {
                    return IWEnumConnectionMode.eIWEnumConnectionModeOfflineFixable;
                }

                // With no server at all, or a server that matches none of the three states, the
                // base class decides the mode.
                return base.ConnectionMode;
            }
        }

        /// <summary> Gets or sets the icon associated with this command. </summary>
        public override object Icon
        {
            get { return _FileOpenCmd.Icon; }
            // The as cast means a value that is not an Icon clears the wrapped command's icon
            // instead of throwing.
            set { _FileOpenCmd.Icon = value as Icon; }
        }

        /// <summary> Gets or sets the command image (size, for example). </summary>
        public override IWEnumImageSize iMageSize
        {
            get { return _FileOpenCmd.iMageSize; }
            set { _FileOpenCmd.iMageSize = value; }
        }

        /// <summary> Gets or sets the location of the help file associated with this command. </summary>
        public override string HelpFile
        {
            get { return _FileOpenCmd.HelpFile; }
            set { _FileOpenCmd.HelpFile = value; }
        }

        /// <summary> Gets or sets the context sensitive help id. This ID, when plugged in the help documentation, will produce the corresponding help document. </summary>
        public override string HelpID
        {
            get { return _FileOpenCmd.HelpID; }
            set { _FileOpenCmd.HelpID = value; }
        }

        /// <summary> Gets or sets the picture associated with this command. </summary>
        public override object Picture
        {
            get { return _FileOpenCmd.Picture; }
            // As with Icon, a value that is not an Image is passed on as null.
            set { _FileOpenCmd.Picture = value as Image; }
        }

        /// <summary> Gets or sets visual-logical info about every control for UI. </summary>
        public override object Tag
        {
            get { return _FileOpenCmd.Tag; }
            set { _FileOpenCmd.Tag = value; }
        }

        #endregion

        #region IWAddinCompareFiles implementation...

        ///<summary> Gets or sets the active document. </summary>
        public IWAddinInterfaces.IWAddinFile ActiveFile { get; set; }

        ///<summary> Gets the selected WorkSite files to compare to the OriginalDocument. </summary>
        public IWAddinInterfaces.IWAddinFiles SelectedFiles { get; private set; }

        /// <summary> Gets or sets the file operation to attempt. </summary>
        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        /// <summary> Gets or sets a value indicating whether the command is enabled. </summary>
        public override bool Enabled
        {
            get
            {
                // The checks run in order and the first failing one disables the command. Note
                // that reading ConnectionMode repeats the full server lookup on every call.
                if (string.IsNullOrEmpty(ApplicationName))
                {
                    return false;
                }

                if (!_miscUtil.IsSupportedOfficeAddin(ApplicationObject))
                {
                    return false;
                }

                if (ConnectionMode == IWEnumConnectionMode.eIWEnumConnectionModeOfflineFixable) // disable command
                {
                    return false;
                }

                // The protected-view check runs only when an active file is known; without one the
                // result falls through to the base class.
                if (ActiveFile != null && BaseOfficeAppPatcher.IsProtectedViewActivated(ApplicationObject, ActiveFile.Object))
                {
                    return false;
                }

                return base.Enabled;
            }
        }

        /// <summary>
        /// Records a user cancel from the wrapped command; PptCompare reads this status after the
        /// command finishes to choose its return value of 1.
        /// </summary>
        private void FileOpenCmd_OnCancel(object sender, EventArgs e)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.eIWCommandExecuteStatusUserCanceled;
        }

        /// <summary>
        /// Copies the wrapped command's context items back, then raises this command's own failure
        /// event. UI and callback status go through ref locals and are written back into the event
        /// args, so subscribers' choices reach the wrapped command.
        /// </summary>
        private void FileOpenCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.eIWCommandExecuteStatusError;
            WFileOpenCmd cmd = sender as WFileOpenCmd;
            if (cmd != null)
            {
                ContextItems.Replace(cmd.ContextItems);
                var UI = e.UI;
                var commandCallbackStatus = e.CommandCallbackStatus;
                Fire_ExecuteFailed(e.Error, ref UI, ref commandCallbackStatus);
                e.UI = UI;
                e.CommandCallbackStatus = commandCallbackStatus;
            }
        }

        /// <summary>
        /// Runs only when the wrapped command reports success. Every downloaded file that still
        /// exists on disk is wrapped and added to SelectedFiles. If no downloaded-file list is
        /// present, the status still becomes complete but no success event is raised.
        /// </summary>
        private void FileOpenCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.eIWCommandExecuteStatusComplete;
            WFileOpenCmd cmd = sender as WFileOpenCmd;
            if (cmd != null)
            {
                ContextItems.Replace(cmd.ContextItems);
                ArrayList copiedFullNames = ContextItems.ObjectByName("daldaTia.Open.DownloadedFileFullNames") as ArrayList;

                if (copiedFullNames != null)
                {
                    foreach (string file in copiedFullNames)
                    {
                        if (File.Exists(file))
                        {
                            WAddinFile addinObject = new WAddinFile();
                            MiscUtil.GetAddinFileFromPath(ApplicationObject, Options, addinObject, file);
                            SelectedFiles.Add(addinObject);
                        }
                    }

                    object UI = null;
                    IWEnumCallbackStatusType commandCallbackStatus = IWEnumCallbackStatusType.eIWEnumCallbackStatusUndesignated;
                    ArrayList copiedFileNames;
                    // ExecuteSucceeded is raised three times through different overloads. Each
                    // call yields one out value: copied file names, task command or task config
                    // file. UI and status flow through all three by ref, and the combined results
                    // are copied into the wrapped command's event args.
                    Fire_ExecuteSucceeded(ref UI, ref commandCallbackStatus, out copiedFileNames);

                    IWCommand taskCommand;
                    Fire_ExecuteSucceeded(ref UI, ref commandCallbackStatus, out taskCommand);

                    string taskConfigFile;
                    Fire_ExecuteSucceeded(ref UI, ref commandCallbackStatus, out taskConfigFile);

                    e.AddToTaskList(copiedFileNames);
                    e.TaskConfigFile = taskConfigFile;
                    e.TaskCommand = taskCommand;
                    e.CommandCallbackStatus = commandCallbackStatus;
                }
            }
        }

        /// <summary>
        /// Relays the pre-execute callback. The status starts undesignated rather than taken from
        /// the event args, so whatever this command's subscribers set replaces the wrapped
        /// command's status.
        /// </summary>
        private void FileOpenCmd_PreExecute(object sender, WCommandCallbackEventArgs e)
        {
            WFileOpenCmd cmd = sender as WFileOpenCmd;
            if (cmd != null)
            {
                ContextItems.Replace(cmd.ContextItems);
                object UI = e.UI;
                IWEnumCallbackStatusType pEnumCallbStatusType = IWEnumCallbackStatusType.eIWEnumCallbackStatusUndesignated;
                Fire_PreExecute(ref UI, ref pEnumCallbStatusType);
                e.CommandCallbackStatus = pEnumCallbStatusType;
                e.UI = UI;
            }
        }

        /// <summary>
        /// Marks the command as in process once the wrapped command starts building its UI, then
        /// relays the callback with the same UI and status round trip as PreExecute.
        /// </summary>
        private void FileOpenCmd_OnInitializeUI(object sender, WCommandCallbackEventArgs e)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.eIWCommandExecuteStatusInProcess;
            WFileOpenCmd cmd = sender as WFileOpenCmd;
            if (cmd != null)
            {
                ContextItems.Replace(cmd.ContextItems);
                object UI = e.UI;
                IWEnumCallbackStatusType pEnumCallbStatusType = IWEnumCallbackStatusType.eIWEnumCallbackStatusUndesignated;
                Fire_OnInitilizeUI(ref UI, ref pEnumCallbStatusType);
                e.CommandCallbackStatus = pEnumCallbStatusType;
                e.UI = UI;
            }
        }

        /// <summary> Executes a command. </summary>
        public override long Execute()
        {
            // Entry point for both hosts. Returns 0 on success and 1 on cancel, as passed back by
            // WordCompare or PptCompare. Returns -1 when the host is missing, embedded in another
            // container or not supported, or when a compare path fails.
            Log.TraceEnter();

            if (SelectedFiles != null)
            {
                // Cleared first because both paths add to SelectedFiles, so files from an earlier
                // run would otherwise remain.
                SelectedFiles.Clear();
            }

            base.Execute();

            if (ApplicationObject == null && IntegratedApplication == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.eIWCommandExecuteStatusUndesignated;
                Log.TraceExit(string.Format("Comparing daldaTia files will not be supported when the host application {0} is not provided.", ApplicationName));
                return -1;
            }

            if (IntegratedApplication == null)
            {
                // An integration wrapper is built from the raw host object only when none was
                // supplied. The check below covers the case where creation still yields null.
                IntegratedApplication = WIntegratedAppFactory.CreateOfficeApplication(ApplicationObject);
            }

            if (IntegratedApplication == null || (IntegratedApplication as IWOfficeApplication)?.IsOperatingInsideOtherContainer() == true)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.eIWCommandExecuteStatusUndesignated;
                // The warning is shown only when UI is enabled and no unit-test marker is in the
                // context, so automated runs just return -1.
                if (IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                {
                    iwMessageBox.Show(string.Format(LocalizableResources.W_OP_NOT_SUPPORT_CONTAINER_APP, LocalizableResources.I_OP_COMPARE_FILE, ApplicationName), LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                Log.TraceExit(string.Format("Comparing daldaTia files will not be supported when the host application {0} is embedded.", ApplicationName));
                return -1;
            }

            IWOfficeApplication officeAddin = IntegratedApplication as IWOfficeApplication;

            // When the host has open files, ActiveFile is refreshed in place from the host,
            // reusing the existing object if there is one. An empty path is passed instead of a
            // file name.
            if (officeAddin != null && officeAddin.GetFileCount(true) > 0)
            {
                IWAddinInterfaces.IWAddinFile activeFile = ActiveFile;
                if (activeFile == null)
                {
                    activeFile = new WAddinFile();
                }
                MiscUtil.GetAddinFileFromPath(ApplicationObject, Options, activeFile, string.Empty);
                ActiveFile = activeFile;
            }

            // Either document may be missing from the context. The PowerPoint path uses only the
            // original, while Word pairs a single given document with the active one.
            IWObject originalDocument = ContextItems.ObjectByName("daldaTia.Compare.OriginalDocument") as IWObject;
            IWObject revisedDocument = ContextItems.ObjectByName("daldaTia.Compare.RevisedDocument") as IWObject;
            ContextItems.Add("daldaTia.Browse.Caption", LocalizableResources.IDS_COMPARE_DOCUMENTS);
            // The old filter entry is removed first so that the fresh list built for the preferred
            // server takes its place.
            ContextItems.RemoveByName("daldaTia.Browse.FilterTypes");
            List<string> filtersByApp = _miscUtil.GetDefaultFilterByApp(_serverMgr.PreferredServer, this, true);
            ContextItems.Add("daldaTia.Browse.FilterTypes", filtersByApp);
            // The browse type index is set to 1 only when more than one filter exists; with zero
            // or one filter the browser's default is left alone.
            if (filtersByApp?.Count > 1)
            {
                ContextItems.Add("daldaTia.Browse.TypesIndex", "1");
            }

            IWEnumCallbackStatusType statusType = IWEnumCallbackStatusType.eIWEnumCallbackStatusUndesignated;
            // Chooses the path by a case-insensitive substring of the host name, testing
            // PowerPoint first. For example, "Microsoft PowerPoint" lowercases to a string
            // containing "powerpoint" and goes to PptCompare. Any name containing neither word
            // falls through to the unsupported warning.
            if (ApplicationName.ToLowerInvariant().Contains("powerpoint"))
            {
                // Tracing ends before the call because the helper's result is returned directly.
                // The status written into statusType is not used further by Execute.
                Log.TraceExit();
                return PptCompare(ref statusType, originalDocument);
            }
            else if (ApplicationName.ToLowerInvariant().Contains("word"))
            {
                Log.TraceExit();
                return WordCompare(ref statusType, originalDocument, revisedDocument);
            }

            CommandExecuteStatus = IWCommandExecuteStatus.eIWCommandExecuteStatusUndesignated;
            if (IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
            {
                iwMessageBox.Show(string.Format(LocalizableResources.W_OP_NOT_SUPPORT_APP, LocalizableResources.I_OP_COMPARE_FILE, ApplicationName), LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Log.TraceExit(string.Format("This operation is not supported when calling from the application {0}", ApplicationName));
            return -1;
        }
        #endregion

        #region Word Compare

        /// <summary>
        /// Shows the Word compare dialog inside a theming scope. It returns 0 after copying the
        /// confirmed documents and options onto this command, and 1 if the user cancels or a
        /// document has an empty full name. On any exception it reports the error, disposes the
        /// form if one was created and returns -1.
        /// </summary>
        private long WordCompare(ref IWEnumCallbackStatusType statusType, IWObject originalDocument = null, IWObject revisedDocument = null)
        {
            CommandExecuteStatus = IWCommandExecuteStatus.eIWCommandExecuteStatusDesignated;
            using (new EnableThemingInScope(true))
            {
                // Reset to download while the dialog is open, because an earlier successful run
                // leaves the compare operation set.
                AttemptFileOperation = IWEnumAttemptFileOperation.eIWEnumAttemptFileOperationDownload;
                IfWAddinCompareForm waddinCompareForm = null;

                try
                {
                    // The closing handler is attached before ShowForm so it can veto an OK close
                    // while the documents are missing or identical.
                    CompareFormFunctionality = WAddinCompareFormFunctionality.CreateInstance(ApplicationObject, ContextItems as WContextItems, ApplicationName, Options as WOptions);
                    waddinCompareForm = WAddinCompareForm.CreateInstance(true, LocalizableResources.IDS_COMPARE_TITLE, CompareFormFunctionality);
                    waddinCompareForm.FormClosing += WAddinCompareForm_FormClosing;

                    // The connection mode is worked out once here and handed to the form.
                    waddinCompareForm.ConnectionMode = ConnectionMode;

                    // When both documents are given they are preset as a pair. When only one is
                    // given it is paired with the active document, and the boolean tells the form
                    // whether the given document is the original (true) or the revised one
                    // (false).
                    if (originalDocument != null && revisedDocument != null)
                    {
                        waddinCompareForm.PredesignateComparisonOperands(originalDocument, revisedDocument);
                    }
                    else if (originalDocument != null)
                    {
                        waddinCompareForm.PredesignateComparisonOperandAgainstActiveDocument(originalDocument, true);
                    }
                    else if (revisedDocument != null)
                    {
                        waddinCompareForm.PredesignateComparisonOperandAgainstActiveDocument(revisedDocument, false);
                    }

                    if (waddinCompareForm.ShowForm() == DialogResult.OK)
                    {
                        _RevisedDocument  = CompareFormFunctionality.RevisedDocument;
                        _OriginalDocument = CompareFormFunctionality.OriginalDocument;

                        // A confirmed dialog that yields an empty full name on either side is
                        // treated as a cancel and returns 1.
                        if (_RevisedDocument.FullName.Length == 0 || _OriginalDocument.FullName.Length == 0)
                        {
                            statusType = IWEnumCallbackStatusType.eIWEnumCallbackStatusModeless;
                            CommandExecuteStatus = IWCommandExecuteStatus.eIWCommandExecuteStatusUserCanceled;
                            return 1;
                        }

                        CommandExecuteStatus = IWCommandExecuteStatus.eIWCommandExecuteStatusComplete;
                        // The host's post-execute step compares the two documents on this operation.
                        AttemptFileOperation = IWEnumAttemptFileOperation.WIAttemptFileOperationCompareDocument;
                        // SelectedFiles receives the original first and the revised second.
                        if (SelectedFiles == null)
                        {
                            SelectedFiles = new IWAddinObjects.WAddinFiles();
                        }

                        SelectedFiles.Add(_OriginalDocument);
                        SelectedFiles.Add(_RevisedDocument);

                        // The dialog's choices are copied onto the IWAddinCompareOptions
                        // properties so that later consumers can read them from this command.
                        destination = CompareFormFunctionality.Destination;
                        GranularityLevel = CompareFormFunctionality.GranularityLevel;

                        CompareFormatting   = CompareFormFunctionality.GetCompareAndCombineFormFlag(CompareAndCombineFlags.Formatting);
                        CompareCaseChanges  = CompareFormFunctionality.GetCompareAndCombineFormFlag(CompareAndCombineFlags.CaseChanges);
                        CompareWhiteSpace   = CompareFormFunctionality.GetCompareAndCombineFormFlag(CompareAndCombineFlags.WhiteSpace);
                        CompareTables       = CompareFormFunctionality.GetCompareAndCombineFormFlag(CompareAndCombineFlags.Tables);
                        CompareHeaders      = CompareFormFunctionality.GetCompareAndCombineFormFlag(CompareAndCombineFlags.Headers);
                        CompareFootnotes    = CompareFormFunctionality.GetCompareAndCombineFormFlag(CompareAndCombineFlags.Footnotes);
                        CompareTextboxes    = CompareFormFunctionality.GetCompareAndCombineFormFlag(CompareAndCombineFlags.Textboxes);
                        CompareFields       = CompareFormFunctionality.GetCompareAndCombineFormFlag(CompareAndCombineFlags.Fields);

                        ignoreAllComparisonWarnings = CompareFormFunctionality.GetCompareAndCombineFormFlag(CompareAndCombineFlags.IgnoreAllComparisonWarnings);
                        RevisedAuthor = waddinCompareForm.RevisedAuthor;
                        waddinCompareForm.DisposeForm();
                        return 0;
                    }
                    else
                    {
                        statusType = IWEnumCallbackStatusType.eIWEnumCallbackStatusModeless;
                        CommandExecuteStatus = IWCommandExecuteStatus.eIWCommandExecuteStatusUserCanceled;
                        waddinCompareForm.DisposeForm();
                        return 1;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from building, showing or reading the form lands here; the
                    // form may not exist yet, hence the null-conditional dispose.
                    CommandExecuteStatus = IWCommandExecuteStatus.eIWCommandExecuteStatusError;
                    WProdCloudLog.PublishException(ExceptionType.eUNEXPECTED, ex, string.Empty);
                    using (new EnableThemingInScope(true))
                    {
                        iwErrorBox.Show(LocalizableResources.ERROR_COMPARE, ex, null, null, true);
                    }
                    waddinCompareForm?.DisposeForm();
                    return -1;
                }
            }
        }

        /// <summary>
        /// Acts only when the form is closing with OK. The close is cancelled while either document
        /// is unset. Both documents are then downloaded if needed. If they share a full name,
        /// ignoring case, and also a document ID, a warning is shown and the close is cancelled.
        /// </summary>
        private void WAddinCompareForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            IfWAddinCompareForm waddinCompareForm = sender as IfWAddinCompareForm;
            if (waddinCompareForm != null && waddinCompareForm.DialogResult == DialogResult.OK)
            {
                if(CompareFormFunctionality?.RevisedDocument == null || CompareFormFunctionality?.OriginalDocument == null)
                {
                    e.Cancel = true;
                    return;
                }

                // Download the documents if they do not already reside on disk.
                GetActualDocument(CompareFormFunctionality.RevisedDocument, IWAddinInterfaces.WordCompareDestination.wdCompareDestinationRevised);
                GetActualDocument(CompareFormFunctionality.OriginalDocument, IWAddinInterfaces.WordCompareDestination.wdCompareDestinationOriginal);

                if (string.Compare(CompareFormFunctionality.RevisedDocument.FullName, CompareFormFunctionality.OriginalDocument.FullName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // string.Compare treats two nulls as equal. So two entries with the same path
                    // and no server document are also rejected, while the same path with different
                    // IDs is allowed.
                    if (string.Compare(CompareFormFunctionality.RevisedDocument.WDocument?.ID, CompareFormFunctionality.OriginalDocument.WDocument?.ID, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        iwMessageBox.Show(LocalizableResources.IDS_DOCUMENT_SAME, LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Skips entries that have no server document, since there is nothing to download. The flag
        /// passed on is true only when this entry's role equals the destination chosen in the form.
        /// For example, with a revised destination the revised call passes true and the original
        /// call passes false.
        /// </summary>
        private void GetActualDocument(WAddinFile wAddinDoc, IWAddinInterfaces.WordCompareDestination wdCompareDestinationRevised)
        {
            if (wAddinDoc == null || wAddinDoc.WDocument == null)
            {
                return;
            }
            CompareFormFunctionality?.DownloadDocument(wAddinDoc, wdCompareDestinationRevised == CompareFormFunctionality.Destination);
        }

        #endregion Word Compare

        #region Ppt Compare
        
        /// <summary> Compare ppt. </summary>
        private long PptCompare(ref IWEnumCallbackStatusType statusType, IWObject originalDocument = null)
        {
            // Asks for select, multi-select, checkout and open while the picker runs; after the
            // picker the operation becomes the compare value.
            CommandExecuteStatus = IWCommandExecuteStatus.eIWCommandExecuteStatusDesignated;
            AttemptFileOperation = IWEnumAttemptFileOperation.eIWEnumAttemptFileOperationSelect |
                                   IWEnumAttemptFileOperation.eIWEnumAttemptFileOperationMultiSelect |
                                   IWEnumAttemptFileOperation.eIWEnumAttemptFileOperationCheckout |
                                   IWEnumAttemptFileOperation.eIWEnumAttemptFileOperationOpen;

            try
            {
                using (IWOfficeApplication app = WIntegratedAppFactory.CreateOfficeApplication(ApplicationObject))
                {
                    using (IWOfficeDocument document = app.ActiveDocument)
                    {
                        IWPowerPointDocument pptDoc = document as IWPowerPointDocument;
                        // Returns 1 as a cancel when the active document is not a presentation or
                        // is already in merge mode.
                        if (pptDoc == null || pptDoc.InMergeMode)
                        {
                            statusType           = IWEnumCallbackStatusType.eIWEnumCallbackStatusModeless;
                            CommandExecuteStatus = IWCommandExecuteStatus.eIWCommandExecuteStatusUserCanceled;
                            return 1;
                        }

                        // The base class's mode is captured before the wrapped command runs, and
                        // is passed to the post-execute update at the end.
                        IWEnumConnectionMode connectionMode = base.ConnectionMode;
                        _FileOpenCmd.ContextItems = ContextItems;
                        _FileOpenCmd.ContextItems.RemoveByName("daldaTia.SelectedWObject");
                        _FileOpenCmd.ContextItems.RemoveByName("daldaTia.SelectedWObjects");
                        // A given original document is preselected; otherwise the browser is set
                        // to show files.
                        if (originalDocument != null)
                        {
                            _FileOpenCmd.ContextItems.Add("daldaTia.SelectedWObject", originalDocument);
                        }
                        else
                        {
                            _FileOpenCmd.ContextItems.Add("daldaTia.Browse.ObjectType", IWEnumBrowseObjectType.eIWBrowseObjectTypeFile);
                        }

                        // The wrapped command is initialized with the current context first, and
                        // its UI visibility, single-selection mode, options and file operation are
                        // set afterward.
                        _FileOpenCmd.Initialize(ContextItems);
                        _FileOpenCmd.IsUIVisible    = IsUIVisible;
                        _FileOpenCmd.SelectionType  = IWEnumSelectionType.eIWEnumOnlyOneSelected;
                        _FileOpenCmd.Options        = Options;
                        _FileOpenCmd.FileOperation  = AttemptFileOperation;
                        // Handlers are attached just for this call and detached right after it, so
                        // the reused wrapped command does not gather duplicate subscriptions
                        // across runs.
                        _FileOpenCmd.OnInitializeUI += FileOpenCmd_OnInitializeUI;
                        _FileOpenCmd.PreExecute     += FileOpenCmd_PreExecute;
                        _FileOpenCmd.ExecuteSucceeded += FileOpenCmd_ExecuteSucceeded;
                        _FileOpenCmd.ExecuteFailed  += FileOpenCmd_ExecuteFailed;
                        _FileOpenCmd.OnCancel       += FileOpenCmd_OnCancel;
                        _FileOpenCmd.Execute();

                        _FileOpenCmd.OnInitializeUI   -= FileOpenCmd_OnInitializeUI;
                        _FileOpenCmd.PreExecute       -= FileOpenCmd_PreExecute;
                        _FileOpenCmd.ExecuteSucceeded -= FileOpenCmd_ExecuteSucceeded;
                        _FileOpenCmd.ExecuteFailed    -= FileOpenCmd_ExecuteFailed;
                        _FileOpenCmd.OnCancel         -= FileOpenCmd_OnCancel;
                        // The host's post-execute step merges the picked presentation into the open one on this operation.
                        AttemptFileOperation = IWEnumAttemptFileOperation.WIAttemptFileOperationCompare;

                        // Copies the wrapped command's results and the connection mode captured
                        // earlier onto this command.
                        _miscUtil.UpdateCommandCommonPropertiesPostExecute(this, _FileOpenCmd, connectionMode);

                        // Returns 1 only when OnCancel has marked the run as cancelled; every
                        // other status gives 0.
                        return CommandExecuteStatus == IWCommandExecuteStatus.eIWCommandExecuteStatusUserCanceled ? 1 : 0;
                    }
                }
            }
            catch (Exception ex)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.eIWCommandExecuteStatusError;
                WProdCloudLog.PublishException(ExceptionType.eUNEXPECTED, ex, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(LocalizableResources.ERROR_COMPARE, ex, null, null, true);
                }
                return -1;
            }
        }

        #endregion Ppt Compare

        #region IWAddinCompareOptions implementation...

        /// <summary> Gets or sets whether to compare case changes. </summary>
        public bool CompareCaseChanges { get; set; }

        /// <summary> Gets or sets whether to show the comments. </summary>
        public bool CompareComments { get; set; }

        /// <summary> Gets or sets whether to compare fields. </summary>
        public bool CompareFields { get; set; }

        /// <summary> Gets or sets whether to compare footnotes. </summary>
        public bool CompareFootnotes { get; set; }

        /// <summary> Gets or sets whether to compare the formatting. </summary>
        public bool CompareFormatting { get; set; }

        /// <summary> Gets or sets whether to include headers and footers. </summary>
        public bool CompareHeaders { get; set; }

        /// <summary> Gets or sets whether to compare moves. </summary>
        public bool CompareMoves { get; set; }

        /// <summary> Gets or sets whether to compare tables. </summary>
        public bool CompareTables { get; set; }

        /// <summary> Gets or sets whether to compare the textboxes. </summary>
        public bool CompareTextboxes { get; set; }

        /// <summary> Gets or sets whether to compare whitespaces. </summary>
        public bool CompareWhiteSpace { get; set; }

        /// <summary> Gets or sets value of destination. </summary>
        public IWAddinInterfaces.WordCompareDestination destination { get; set; }

        /// <summary> Gets or sets the win word merge format from. </summary>
        public IWAddinInterfaces.WordMergeFormatFrom FormatForm { get; set; }

        /// <summary> Gets or sets the value of granularity level. </summary>
        public IWAddinInterfaces.WordGranularity GranularityLevel { get; set; }

        /// <summary> Gets or sets whether to ignore all comparison warnings. </summary>
        public bool ignoreAllComparisonWarnings { get; set; }

        /// <summary> Gets or sets the name of the original author. </summary>
        public string OriginalAuthor { get; set; }

        /// <summary> Gets or sets the original document. </summary>
        public IWAddinInterfaces.IWAddinFile OriginalDocument
        {
            get { return _OriginalDocument; }
            // The as cast means that assigning any implementation other than WAddinFile clears the
            // original document.
            set { _OriginalDocument = value as WAddinFile; }
        }

        /// <summary> Gets or sets the name of the revised author. </summary>
        public string RevisedAuthor { get; set; }

        /// <summary> Gets or sets the revised document. </summary>
        public IWAddinInterfaces.IWAddinFile RevisedDocument
        {
            get { return _RevisedDocument; }
            // As with OriginalDocument, an implementation other than WAddinFile is stored as null.
            set { _RevisedDocument = value as WAddinFile; }
        }

        /// <summary> Gets the index of the selected command. </summary>
        public int SelectedCommandIndex { get; private set; }
        #endregion
    }
}
