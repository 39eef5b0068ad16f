/*
 * Provides a COM-visible add-in command that lets the user pick an image file from a document
 * server and hands the chosen local paths to the host as SelectedFiles. Execute first rejects a
 * call when there is no active file, no host application, a host other than Word, PowerPoint or
 * Visio, or an embedded Office host. Otherwise it fills ContextItems with a command list, a dialog
 * caption and image filters, then runs an inner WFileOpenCmd. That inner command's events arrive
 * in the FileOpenCmd_ handlers, which copy its ContextItems back, set this command's status and
 * re-raise the event so the host can answer through ref arguments. When the online run ends with a
 * server-unavailable status, PortableExecute repeats the flow with a WPortableFileOpenCmd, an
 * offline caption and a parallel set of handlers.
 */
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using static daldaTia.Common.Properties.LocalizableResources;
using iwo = daldaTia.iwObjects;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Sample code for integrating CWA into adddin.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("F0F8C272-6124-4167-A419-6807246E89CF")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinInsertPicture")]
    [DefaultMember("Name")]
    public class WAddinInsertPicture : WAddinBaseCommand, IWAddinFilesHandler, IWAddinBaseInterface3
    {
        /// <summary>
        /// Inner open command driven by Execute. It is created and wired once in the constructor,
        /// so its handlers stay attached for every later run.
        /// </summary>
        private WFileOpenCmd _FileOpenCmd;

        /// <summary>
        /// Helper shared by Enabled, Execute and both success handlers: it checks the host, updates
        /// status after a run and reads back the operation the user chose.
        /// </summary>
        private readonly MiscUtil _miscUtil;

        /// <summary>
        /// Inner command for the offline path. It is used only by PortableExecute, after the online
        /// run reports the server unavailable.
        /// </summary>
        protected WPortableFileOpenCmd _PortableFileOpenCmd;

        public WAddinInsertPicture()
        {
            _miscUtil = new MiscUtil();

            /// Initializes the Name property. If the Name property is not initialized and no value is defined 
            /// in the configuration file then an daldaTia.Exceptions.CommandException is raised when the object 
            /// is initialized.
            Name = "Com.daldaTia.iwAddinExtension.WAddinInsertPicture";
            CommandType = IWCommandType.IWEnumProgIDCommand;

            /// The Label property will be updated with the default label if not specified in the addin 
            /// configuration file. The default label is loaded from the WAddinFileOpen Name string: 
            /// Com.daldaTia.iwAddinObjects.Properties.Resources.LABEL_INSERTPICTURE.
            Label = LABEL_INSERTPICTURE;
            Screentip = "";
            
            /// The Description and Supertip properties will be updated with default strings if not defined 
            /// in the configuration file. 
            Description = Supertip = SUPERTIP_INSERTWSPICTURE;

            /// Use only the AttemptFileOperation enumeration provided by the command implementation. Other enumerations
            /// such as constants provided by the framework can be omitted.
            AttemptFileOperation = IWEnumAttemptFileOperation.IWEnumAttemptFileOperationOpenFile;

            /// The SelectionType requirement Enumeration can only be defined in code since the command 
            /// is embedded in a composite command currently.
            SelectionType = IWEnumSelectionType.IWEnumSelectOne;

            // Each handler below forwards one inner event to this command's own event of the same
            // kind, so a host listening here sees the inner dialog's progress.
            _FileOpenCmd = new WFileOpenCmd();
            _FileOpenCmd.OnInitializeUI += new OnInitUICallbackHandler(FileOpenCmd_OnInitializeUI);
            _FileOpenCmd.PreExecute += new PreExecuteCallbackHandler(FileOpenCmd_PreExecute);
            _FileOpenCmd.ExecuteSucceeded += new ExecuteSucceededCallbackHandler(FileOpenCmd_ExecuteSucceeded);
            _FileOpenCmd.ExecuteFailed += new ExecuteFailedCallbackHandler(FileOpenCmd_ExecuteFailed);
            _FileOpenCmd.OnCancel += new EventHandler(FileOpenCmd_OnCancel);
            _FileOpenCmd.OnRefresh += new EventHandler(FileOpenCmd_OnRefresh);

            // The portable command gets the same six handlers, routed to the PortableFileOpenCmd_
            // methods.
            _PortableFileOpenCmd = new WPortableFileOpenCmd();
            _PortableFileOpenCmd.OnInitializeUI += new OnInitUICallbackHandler(PortableFileOpenCmd_OnInitializeUI);
            _PortableFileOpenCmd.PreExecute += new PreExecuteCallbackHandler(PortableFileOpenCmd_PreExecute);
            _PortableFileOpenCmd.ExecuteSucceeded += new ExecuteSucceededCallbackHandler(PortableFileOpenCmd_ExecuteSucceeded);
            _PortableFileOpenCmd.ExecuteFailed += new ExecuteFailedCallbackHandler(PortableFileOpenCmd_ExecuteFailed);
            _PortableFileOpenCmd.OnCancel += new EventHandler(PortableFileOpenCmd_OnCancel);
            _PortableFileOpenCmd.OnRefresh += new EventHandler(PortableFileOpenCmd_OnRefresh);
        }

        /// <summary>
        /// Each check can only turn the command off: no active file, an unsupported host, or an
        /// Office host whose active document is hidden all give false. Only when every check passes
        /// does the base class decide.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if (ActiveFile == null)
                {
                    return false;
                }

                if (!_miscUtil.IsSupportedOfficeAddin(ApplicationObject))
                {
                    return false;
                }

                if (IntegratedApplication is IWOfficeApplication officeApp)
                {
                    IWOfficeDocument activeDoc = officeApp.ActiveDocument;
                    // A null active document does not disable the command here; only a document
                    // that exists but is not visible does.
                    if (activeDoc != null && !activeDoc.IsVisible)
                    {
                        /// When there is no open and visible msoffice document, return false.
                        return false;
                    }
                }

                return base.Enabled;
            }
        }

        //IWAddinFilesHandler
        public IWAddinFile ActiveFile
        {
            // A null value makes Enabled false and makes Execute stop with an invalid-context
            // status and -1.
            get;
            set;
        }

        //IWAddinFilesHandler
        public IWEnumAttemptFileOperation AttemptFileOperation
        {
            // Execute and PortableExecute treat None as OpenFile. The success handlers overwrite
            // this value with the operation the user picked.
            get;
            set;
        }

        //IWAddinFilesHandler
        public IWAddinFiles SelectedFiles
        {
            // Cleared at the start of each Execute and filled only by the success handlers, so
            // after a run it holds just the existing files chosen in that run. It stays null until
            // a first file is added.
            get;
            private set;
        }

        /// <summary>
        /// Gets the selected command state idenitiying which list item was used.  
        /// This is also the position of the matchingO of the command 
        /// in the list of AttemptFileOperations.
        /// </summary>
        public int SelectedCommandIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// Execute underlying daldaTia command
        /// </summary>
        /// <returns>A <see cref="long"/> indicating the successful or failed execution of the command.</returns>
        public override long Execute()
        {
            Log.TraceEnter();
            // Null-conditional because the collection is created only when a first file is
            // selected.
            SelectedFiles?.Clear();

            // Each guard below sets a status, shows a warning only when UI is visible, logs and
            // returns -1, so the inner command never runs.
            if (ActiveFile == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWEnumStatusInvalidContext;
                // Message boxes are suppressed when the "daldaTia.UnitTest" context item is
                // present. This lets tests exercise each rejection path without a modal dialog.
                if (IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                {
                    iwMessageBox.Show(IDS_NO_AVAILABLE_DOCUMENT, _WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                Log.TraceExit("There is no available document for this operation.");
                return -1;
            }

            if (string.IsNullOrEmpty(ApplicationName) || ApplicationObject == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWEnumStatusInvalidContext;
                if (IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                {
                    iwMessageBox.Show(string.Format(E_OP_MISSING_APPLICATION_NAME, nameof(WAddinInsertPicture)),
                        _WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                Log.TraceExit("WAddinInsertPicture command requires the host application name");
                return -1;
            }

            // Matching is a case-insensitive substring test. A name such as "Microsoft Word"
            // passes, while "Excel" is rejected with UnableToExecute rather than InvalidContext.
            if (!ApplicationName.ToLowerInvariant().Contains("word") &&
                !ApplicationName.ToLowerInvariant().Contains("powerpoint")&&
                !ApplicationName.ToLowerInvariant().Contains("visio") )
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWEnumStatusUnableToExecute;
                if (IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                {
                    iwMessageBox.Show(string.Format(W_OP_NOT_SUPPORT_APP, I_OP_INSERT_PICTURE, ApplicationName),
                        _WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                Log.TraceExit(string.Format("Inserting daldaTia pictures will not be supported when calling from the application {0}",
                    ApplicationName));
                return -1;
            }

            // IsOperatingInsideOtherContainer is consulted only for Office hosts; other integrated
            // applications skip this guard.
            if (IntegratedApplication is IWOfficeApplication officeApp && officeApp.IsOperatingInsideOtherContainer())
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWEnumStatusUnableToExecute;
                if (IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                {
                    iwMessageBox.Show(string.Format(W_OP_NOT_SUPPORT_CONTAINER_APP, I_OP_INSERT_PICTURE, ApplicationName),
                        _WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                Log.TraceExit(string.Format("Inserting daldaTia pictures is not supported when the host application {0} is embedded.",
                    ApplicationName));
                return -1;
            }

            // Ensures the command list entry below carries a real operation.
            if (AttemptFileOperation == IWEnumAttemptFileOperation.IWEnumAttemptFileOperationNone)
                AttemptFileOperation = IWEnumAttemptFileOperation.IWEnumAttemptFileOperationOpenFile;

            // The single option is the command caption, an @ sign, then the integer value of the
            // file operation enum. It is passed to the inner command through the
            // daldaTia.CommandList context item.
            ArrayList commandOptions = new ArrayList
                {
                    string.Format("{0}@{1}", IDS_INSERT_CMD, (int)AttemptFileOperation)
                };

            ContextItems.Add("daldaTia.CommandList", commandOptions);

            ContextItems.Add("daldaTia.Browse.Caption", IDS_INSERT_PICTURE_DIALOG_CAPTION);

            /// Insert command filter the file search only to image file times like BMP.
            List<string> filters = null;
            // Visio hosts get their own filter set, while Word and PowerPoint share the general
            // picture filters. The filters variable starts null and is replaced by the filter
            // object's FilterList.
            if (ApplicationName.ToLowerInvariant().Contains("visio") )
            {
                VisioPictureInsertFilters pictureFilters = new VisioPictureInsertFilters(null, Options, filters, true);
                filters = pictureFilters.FilterList;
            }
            else
            {
                PictureInsertFilters pictureFilters = new PictureInsertFilters(null, Options, filters, true);
                filters = pictureFilters.FilterList;
            }

            ContextItems.Add("daldaTia.Browse.FilterTypes", filters);
            ContextItems.Add("daldaTia.Browse.TypesIndex", "1"); //1 is file search type
            // Reads the base class's connection mode, not this class's override, before the inner
            // command runs. The value is handed to the post-run update together with the inner
            // command.
            IWEnumConnectionMode connectionModeProbed = base.ConnectionMode;
            // Initialize receives the context items prepared above. The remaining settings are
            // copied from this command so the inner dialog uses the same UI visibility, selection
            // type, options and operation.
            _FileOpenCmd.Initialize(ContextItems);
            _FileOpenCmd.IsUIVisible = IsUIVisible;
            _FileOpenCmd.SelectionType = SelectionType;
            _FileOpenCmd.Options = Options;
            _FileOpenCmd.FileOperation = AttemptFileOperation;
            // During this call the inner command raises its events. They land in the FileOpenCmd_
            // handlers and may already change CommandExecuteStatus and ContextItems.
            _FileOpenCmd.Execute();

            // Empties the option list after the inner run. The daldaTia.CommandList entry itself
            // is removed further down, on the online path only.
            commandOptions.Clear();

            //Updates this command's CommandExecuteStatus, ContextItems, and logs according to _FileOpenCmd's state and executed results.
            _miscUtil.UpdateCommandCommonPropertiesPostExecute(this, _FileOpenCmd, connectionModeProbed);

            // A cancel returns 1 before the cleanup below, so the caption and command list entries
            // stay in ContextItems on this path.
            if (CommandExecuteStatus == IWCommandExecuteStatus.IWEnumStatusCanceled)
            {
                return 1; // close the client UI
            }
            //should be WEnumStatusUnableToExecute but that doesn't work.
            if (CommandExecuteStatus == IWCommandExecuteStatus.IWEnumStatusServerUnavailable)
            {
                Log.TraceExit();
                return PortableExecute();
            }

            // Reached only on the online path that was neither canceled nor redirected to the
            // portable flow.
            ContextItems.RemoveByName("daldaTia.Browse.Caption");
            ContextItems.RemoveByName("daldaTia.CommandList");

            Log.TraceExit();
            // Maps the final status to the return code: 1 for canceled, -1 for failed, and 0 for
            // every other status, including success with a task.
            if (CommandExecuteStatus == IWCommandExecuteStatus.IWEnumStatusCanceled)
            {
                return 1; // close the client UI
            }
            else if (CommandExecuteStatus != IWCommandExecuteStatus.IWEnumStatusFailed)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Chooses a server in this order: the inner command's "daldaTia.DocServer" item, then the
        /// cached document's server, then the preferred server. Connected means online, a canceled
        /// login means unavailable, and a last reachable status of 0 means offline.
        /// </summary>
        public override IWEnumConnectionMode ConnectionMode
        {
            get
            {
                // use the preferred server instead if we don't have CachedWDocument (ex. host office application is CL, Outlook or unsaved Office File.)
                IWDaldaTiaServer daldaTiaRelatedServer = _FileOpenCmd.ContextItems?.ObjectByName("daldaTia.DocServer") as IWDaldaTiaServer;

                // ActiveFile yields a document only when it is an IWAddinFileCache holding a
                // cached document. In that case the document's server overrides the one found in
                // the inner command's context.
                IWDocument activeIWDocument = (((ActiveFile) as IWAddinFileCache)?.CachedWDocument);
                if (activeIWDocument != null)
                {
                    daldaTiaRelatedServer = activeIWDocument.Server;
                }

                daldaTiaRelatedServer ??= WServerMgr.Instance.PreferredServer;

                // The checks are ordered, so a connected server counts as online even if a login
                // was canceled. With no server at all, every check fails and the base class
                // decides.
                if (daldaTiaRelatedServer != null && daldaTiaRelatedServer.Connected)
                {
                    return IWEnumConnectionMode.IWOnlineMode;
                }

                if (daldaTiaRelatedServer != null && daldaTiaRelatedServer.LoginCanceled)
                {
                    return IWEnumConnectionMode.IWUnavailableMode;
                }

                if (daldaTiaRelatedServer != null && daldaTiaRelatedServer.LastReachableStatus == IWServerReachableStatus.NotReachable)
                {
                    return IWEnumConnectionMode.IWOfflineMode;
                }

                return base.ConnectionMode;
            }
        }

        #region FileOpenCmd wrapper functions
        /// <summary>
        /// Copies the inner command's context items over this one's and re-raises the refresh,
        /// without changing the status.
        /// </summary>
        private void FileOpenCmd_OnRefresh(object sender, EventArgs e)
        {
            WFileOpenCmd cmd = sender as WFileOpenCmd;
            if (cmd != null)
            {
                this.ContextItems.Replace(cmd.ContextItems);
                this.Fire_OnRefresh();
            }
        }

        /// <summary>
        /// The status is set to PreExecute before the host is notified, and the callback status
        /// starts at None. Whatever the host leaves in uI and cStatus is what the inner command
        /// receives back.
        /// </summary>
        private void FileOpenCmd_PreExecute(object sender, WCommandCallbackEventArgs e)
        {
            WFileOpenCmd cmd = sender as WFileOpenCmd;
            if (cmd != null)
            {
                this.ContextItems.Replace(cmd.ContextItems);
                this.CommandExecuteStatus = IWCommandExecuteStatus.IWEnumStatusPreExecute;
                object uI = e.UI;
                IWEnumCallbackStatusType cStatus = IWEnumCallbackStatusType.IWEnumCallbackStatusNone;
                this.Fire_PreExecute(ref uI, ref cStatus);
                e.CommandCallbackStatus = cStatus;
                e.UI = uI;
            }
        }

        /// <summary>
        /// Same pattern as PreExecute, but marks this command as executing while the inner dialog
        /// initializes its UI.
        /// </summary>
        private void FileOpenCmd_OnInitializeUI(object sender, WCommandCallbackEventArgs e)
        {
            WFileOpenCmd cmd = sender as WFileOpenCmd;
            if (cmd != null)
            {
                this.ContextItems.Replace(cmd.ContextItems);
                object uI = e.UI;
                IWEnumCallbackStatusType cStatus = IWEnumCallbackStatusType.IWEnumCallbackStatusNone;
                //Status is executing
                this.CommandExecuteStatus = IWCommandExecuteStatus.IWEnumStatusExecuting;
                this.Fire_OnInitilizeUI(ref uI, ref cStatus);
                e.CommandCallbackStatus = cStatus;
                e.UI = uI;
            }
        }

        /// <summary>
        /// Sets the canceled status before re-raising OnCancel; Execute tests for this status after
        /// the post-run update.
        /// </summary>
        private void FileOpenCmd_OnCancel(object sender, EventArgs e)
        {
            WFileOpenCmd cmd = sender as WFileOpenCmd;
            if (cmd != null)
            {
                this.ContextItems.Replace(cmd.ContextItems);
                this.CommandExecuteStatus = IWCommandExecuteStatus.IWEnumStatusCanceled;
                this.Fire_OnCancel();
            }
        }

        /// <summary>
        /// Unlike the other forwarding handlers, the host starts from the inner command's own
        /// callback status rather than None, and the error object is passed through as received.
        /// </summary>
        private void FileOpenCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            WFileOpenCmd cmd = sender as WFileOpenCmd;
            if (cmd != null)
            {
                this.ContextItems.Replace(cmd.ContextItems);
                this.CommandExecuteStatus = IWCommandExecuteStatus.IWEnumStatusFailed;
                object uI = e.UI;
                IWEnumCallbackStatusType cStatus = e.CommandCallbackStatus;
                this.Fire_ExecuteFailed(e.Error, ref uI, ref cStatus);
                e.UI = uI;
                e.CommandCallbackStatus = cStatus;
            }
        }

        /// <summary>
        /// Handles a finished selection: it adopts the operation the user chose, turns the
        /// downloaded paths into SelectedFiles, then asks the host for follow-up work.
        /// </summary>
        private void FileOpenCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            WFileOpenCmd cmd = sender as WFileOpenCmd;
            if (cmd != null)
            {
                this.ContextItems.Replace(cmd.ContextItems);
                // A None result keeps the current AttemptFileOperation.
                IWEnumAttemptFileOperation command = _miscUtil.GetSelectedCommandID(cmd.ContextItems, out string id);
                if (command != IWEnumAttemptFileOperation.IWEnumAttemptFileOperationNone)
                {
                    AttemptFileOperation = command;
                }

                // The list is read from this command's ContextItems, which were just replaced by
                // the inner command's, so it reflects the inner run. If the list is missing, the
                // status does not change and no success event is raised.
                ArrayList downloadedFileFullname = this.ContextItems.ObjectByName("daldaTia.Open.DownloadedFileFullNames") as ArrayList;
                if (downloadedFileFullname != null)
                {
                    /// Update selected local files based on FileOpenCmd.ContextItems.
                    /// WAddinFileOpen command will insert selected files into ContextItems. It can
                    /// support multiple files selected if the command Selection type is based
                    /// on the implementation.
                    foreach (string curFullname in downloadedFileFullname)
                    {
                        // Paths that do not exist on disk are skipped. For example, two downloaded
                        // names with one missing file give a SelectedFiles count of one.
                        if (File.Exists(curFullname))
                        {
                            WAddinFile pWAddinFile = new WAddinFile() { FullName = curFullname, ReadOnly = FileUtil.IsReadOnly(curFullname) };

                            if (null == SelectedFiles)
                                this.SelectedFiles = new WAddinFiles();

                            this.SelectedFiles.Add(pWAddinFile);
                        }
                    }

                    //When CommandExecuteStatus is changed , will notify customer host with IWCWAddinClientUI event
                    this.CommandExecuteStatus = IWCommandExecuteStatus.IWEnumStatusSuccessWithTask;
                    // The three overloads each ask the host for one kind of follow-up: a task
                    // list, a task command and a task config file. They share the same uI and
                    // callback status, and the results are then written into the inner command's
                    // event args.
                    object uI = null;
                    IWEnumCallbackStatusType callbackStatus = IWEnumCallbackStatusType.IWEnumCallbackStatusNone;
                    this.Fire_ExecuteSucceeded(ref uI, ref callbackStatus, out ArrayList taskList);
                    this.Fire_ExecuteSucceeded(ref uI, ref callbackStatus, out IWCommand taskCommand);
                    this.Fire_ExecuteSucceeded(ref uI, ref callbackStatus, out string taskConfigFile);

                    e.AddToTaskList(taskList);
                    e.TaskConfigFile = taskConfigFile;
                    e.TaskCommand = taskCommand;
                    e.CommandCallbackStatus = callbackStatus;
                }
            }
        }
        #endregion


        #region ExtendedFileOpenCmd daldaTia.work portable
        /// <summary>
        /// Offline counterpart of Execute. It rebuilds the command list, adds a caption tagged with
        /// the offline product mode, runs the portable command and removes both entries afterwards,
        /// but it adds no picture filters of its own.
        /// </summary>
        protected long PortableExecute()
        {
            ArrayList commandOptions = new ArrayList();

            if (AttemptFileOperation == IWEnumAttemptFileOperation.IWEnumAttemptFileOperationNone)
                AttemptFileOperation = IWEnumAttemptFileOperation.IWEnumAttemptFileOperationOpenFile;

            commandOptions.Add(string.Format("{0}@{1}", IDS_INSERT_CMD, (int)AttemptFileOperation));
            ContextItems.Add("daldaTia.CommandList", commandOptions);

            ContextItems.Add("daldaTia.Browse.Caption", string.Format("{0} [{1}]",
                IDS_INSERT_PICTURE_DIALOG_CAPTION, KEY_PRODUCT_MODE_OFFLINE));
            
            _PortableFileOpenCmd.Initialize(ContextItems);
            _PortableFileOpenCmd.IsUIVisible = IsUIVisible;
            _PortableFileOpenCmd.SelectionType = SelectionType;
            _PortableFileOpenCmd.FileOperation = AttemptFileOperation;            
            _PortableFileOpenCmd.Options = Options;
            // Events raised during this call reach the PortableFileOpenCmd_ handlers, in the same
            // way the online events reach the FileOpenCmd_ handlers.
            _PortableFileOpenCmd.Execute();

            //Status and logs are updated according to _PortableFileOpenCmd's results, no connection information if only work portable file command. 
            _miscUtil.UpdateCommandCommonPropertiesPostExecute(this, _PortableFileOpenCmd);

            ContextItems.RemoveByName("daldaTia.Browse.Caption");
            ContextItems.RemoveByName("daldaTia.CommandList");

            /// Search command generates open command and which might generate a task
            /// List, the insert command is no implicit download option, so will 
            /// stop the command after CmdID has been returned.
            if (CommandExecuteStatus != IWCommandExecuteStatus.IWEnumStatusSuccessWithTask)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWEnumStatusCanceled;
                return 1; // close the client UI
            }

            return 0;
        }

        #region ExtendedFileOpenCmd wrapper functions

        /// <summary>
        /// Mirrors FileOpenCmd_OnInitializeUI for the portable command.
        /// </summary>
        private void PortableFileOpenCmd_OnInitializeUI(object sender, WCommandCallbackEventArgs e)
        {
            WPortableFileOpenCmd cmd = sender as WPortableFileOpenCmd;
            if (cmd != null)
            {
                this.ContextItems.Replace(cmd.ContextItems);
                this.CommandExecuteStatus = IWCommandExecuteStatus.IWEnumStatusExecuting;
                object uI = e.UI;
                IWEnumCallbackStatusType cStatus = IWEnumCallbackStatusType.IWEnumCallbackStatusNone;
                this.Fire_OnInitilizeUI(ref uI, ref cStatus);
                e.CommandCallbackStatus = cStatus;
                e.UI = uI;
            }
        }

        /// <summary>
        /// Mirrors FileOpenCmd_PreExecute for the portable command.
        /// </summary>
        private void PortableFileOpenCmd_PreExecute(object sender, WCommandCallbackEventArgs e)
        {
            WPortableFileOpenCmd cmd = sender as WPortableFileOpenCmd;
            if (cmd != null)
            {
                this.ContextItems.Replace(cmd.ContextItems);
                this.CommandExecuteStatus = IWCommandExecuteStatus.IWEnumStatusPreExecute;
                object uI = e.UI;
                IWEnumCallbackStatusType cStatus = IWEnumCallbackStatusType.IWEnumCallbackStatusNone;
                this.Fire_PreExecute(ref uI, ref cStatus);
                e.CommandCallbackStatus = cStatus;
                e.UI = uI;
            }
        }

        private void PortableFileOpenCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            // Returns early when the sender is not the portable command.
            if (sender is not WPortableFileOpenCmd cmd) return;
            /// No execution for work portable command, only add the command 
            /// info into the WAddinInsertPicture ContextItems.
            /// 
            this.ContextItems?.Append(cmd.ContextItems);
            IWEnumAttemptFileOperation command = _miscUtil.GetSelectedCommandID(cmd.ContextItems, out string id);
            if (command != IWEnumAttemptFileOperation.IWEnumAttemptFileOperationNone)
            {
                AttemptFileOperation = command;
            }

            ArrayList downloadedFileFullname = this.ContextItems?.ObjectByName("daldaTia.Open.DownloadedFileFullNames") as ArrayList;
            if (downloadedFileFullname != null)
            {
                /// Update selected local files based on FileOpenCmd.ContextItems.
                /// WAddinFileOpen command will insert selected files into ContextItems. It can
                /// support multiple files selected if the command Selection type is based
                /// on the implementation.
                foreach (string curFullname in downloadedFileFullname)
                {
                    // Same filtering as the online handler: only existing files become WAddinFile
                    // entries, with ReadOnly taken from the file on disk.
                    if (File.Exists(curFullname))
                    {
                        WAddinFile pWAddinFile = new WAddinFile() { FullName = curFullname, ReadOnly = FileUtil.IsReadOnly(curFullname) };

                        if (null == SelectedFiles)
                            this.SelectedFiles = new WAddinFiles();

                        this.SelectedFiles.Add(pWAddinFile);
                    }
                }

                //When CommandExecuteStatus is changed , will notify customer host with IWCWAddinClientUI event
                this.CommandExecuteStatus = IWCommandExecuteStatus.IWEnumStatusSuccessWithTask;
                // Same three-step request to the host as in FileOpenCmd_ExecuteSucceeded. The
                // SuccessWithTask status set just above is what lets PortableExecute return 0.
                object uI = null;
                IWEnumCallbackStatusType callbackStatus = IWEnumCallbackStatusType.IWEnumCallbackStatusNone;
                this.Fire_ExecuteSucceeded(ref uI, ref callbackStatus, out ArrayList taskList);
                this.Fire_ExecuteSucceeded(ref uI, ref callbackStatus, out IWCommand taskCommand);
                this.Fire_ExecuteSucceeded(ref uI, ref callbackStatus, out string taskConfigFile);

                e.AddToTaskList(taskList);
                e.TaskConfigFile = taskConfigFile;
                e.TaskCommand = taskCommand;
                e.CommandCallbackStatus = callbackStatus;
            }
        }

        /// <summary>
        /// Mirrors FileOpenCmd_ExecuteFailed. The Failed status set here makes PortableExecute
        /// report a cancel and return 1.
        /// </summary>
        private void PortableFileOpenCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            WPortableFileOpenCmd cmd = sender as WPortableFileOpenCmd;
            if (cmd != null)
            {
                this.ContextItems.Replace(cmd.ContextItems);
                this.CommandExecuteStatus = IWCommandExecuteStatus.IWEnumStatusFailed;
                object uI = e.UI;
                IWEnumCallbackStatusType cStatus = e.CommandCallbackStatus;
                this.Fire_ExecuteFailed(e.Error, ref uI, ref cStatus);
                e.UI = uI;
                e.CommandCallbackStatus = cStatus;
            }
        }

        /// <summary>
        /// Mirrors FileOpenCmd_OnCancel for the portable command.
        /// </summary>
        private void PortableFileOpenCmd_OnCancel(object sender, EventArgs e)
        {
            WPortableFileOpenCmd cmd = sender as WPortableFileOpenCmd;
            if (cmd != null)
            {
                this.ContextItems.Replace(cmd.ContextItems);
                this.CommandExecuteStatus = IWCommandExecuteStatus.IWEnumStatusCanceled;
                this.Fire_OnCancel();
            }
        }

        /// <summary>
        /// Mirrors FileOpenCmd_OnRefresh for the portable command.
        /// </summary>
        private void PortableFileOpenCmd_OnRefresh(object sender, EventArgs e)
        {
            WPortableFileOpenCmd cmd = sender as WPortableFileOpenCmd;
            if (cmd != null)
            {
                this.ContextItems.Replace(cmd.ContextItems);
                this.Fire_OnRefresh();
            }
        }
        #endregion
        #endregion
    }
}
