/*
 * A COM-visible add-in command that lets the user pick daldaTia files and hands them back for
 * insertion into the active Word or Visio document. Execute checks the active file and the host
 * application, then fills the shared ContextItems bag with a command list, a dialog caption and
 * extension filters before running an inner file-open command. Each callback of that inner command
 * copies its ContextItems back into this command and relays the event to this command's own
 * listeners. If the inner run reports that workspaces are not registered, PortableExecute repeats
 * the flow with the Portable file-open command. Downloaded files that exist on disk are collected
 * into SelectedFiles.
 */
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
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

namespace Com.daldaTia.iwAddinExtension
{
	[Guid("9CC1CC44-16C9-4A4F-B151-12715C898D87")]
	[ProgId("Com.daldaTia.iwAddinExtension.WAddinInsertFile")]
	[DefaultMember("Name")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class WAddinInsertText : WAddinBaseCommand, IWAddinFilesHandler
	{
		#region member variables
		/// <summary>
		/// Created once in the constructor with all six callbacks wired, and the same instance is
		/// re-initialized on every Execute.
		/// </summary>
		private WFileOpenCmd _FileOpenCmd;			/// look for iw-documents file to insert
		private readonly MiscUtil _miscUtil;
		/// <summary>
		/// Used only by PortableExecute, as the fallback when the server-side open reports
		/// unregistered workspaces.
		/// </summary>
		protected WPortableFileOpenCmd _PortableFileOpenCmd;		/// look for file to insert in PortableTree
		protected IWServerMgr _serverMgr;								/// iwServerMgr: the server manager instance
		/// <summary>
		/// Built lazily on the first Word or Visio run and then cached, so the server and Options
		/// seen on that first run decide the filter list for later runs.
		/// </summary>
		private WordInsertFilters _wdFilters;
		private VisioOpenFilters _visFilters;

		#endregion

		#region constructor
		/**
			<summary>This is the default constructor to create a new instance of the WAddinInsertText class.</summary>
		*/
		public WAddinInsertText()
		{
            Name = "Com.daldaTia.iwAddinExtension.iwAttemptInsertText";
            CommandType = IWCommandType.IWCommandTypeSecondaryTask;

			#region localized strings
			Label = LocalizableResources.LABEL_INSERTFILE;
			Screentip = "";
			Description = Supertip = LocalizableResources.SUPERTIP_WSINSERTFILE;
			#endregion

			// Default operation; a success callback may overwrite it with the command ID the user
			// picked, and that value carries into later runs.
			AttemptFileOperation = IWEnumAttemptFileOperation.IW_AFO_INSERT_MASK;
			_miscUtil = new MiscUtil();

			#region IW_COMMAND_CHARACTERISTICS2
			// The Portable path passes this value on unchanged, while the server path in Execute
			// chooses its own selection type per host.
			SelectionType = IWEnumSelectionType.IWEnumSelectionType_SINGLE;
			SelectedCommandIndex = 0;
			#endregion

			#region callbacks for the member objects
			// Every handler below first checks that the sender is the expected inner command type,
			// so events from other senders are ignored.
			_FileOpenCmd = new WFileOpenCmd();
			_FileOpenCmd.OnInitializeUI += new OnInitUICallbackHandler(FileOpenCmd_OnInitializeUI);
			_FileOpenCmd.PreExecute += new PreExecuteCallbackHandler(FileOpenCmd_PreExecute);
			_FileOpenCmd.ExecuteSucceeded += new ExecuteSucceededCallbackHandler(FileOpenCmd_ExecuteSucceeded);
			_FileOpenCmd.ExecuteFailed += new ExecuteFailedCallbackHandler(FileOpenCmd_ExecuteFailed);
			_FileOpenCmd.OnCancel += new EventHandler(FileOpenCmd_OnCancel);
			_FileOpenCmd.OnRefresh += new EventHandler(FileOpenCmd_OnRefresh);

			_PortableFileOpenCmd = new WPortableFileOpenCmd();
			_PortableFileOpenCmd.OnInitializeUI += new OnInitUICallbackHandler(PortableFileOpenCmd_OnInitializeUI);
			_PortableFileOpenCmd.PreExecute += new PreExecuteCallbackHandler(PortableFileOpenCmd_PreExecute);
			_PortableFileOpenCmd.ExecuteSucceeded += new ExecuteSucceededCallbackHandler(PortableFileOpenCmd_ExecuteSucceeded);
			_PortableFileOpenCmd.ExecuteFailed += new ExecuteFailedCallbackHandler(PortableFileOpenCmd_ExecuteFailed);
			_PortableFileOpenCmd.OnCancel += new EventHandler(PortableFileOpenCmd_OnCancel);
			_PortableFileOpenCmd.OnRefresh += new EventHandler(PortableFileOpenCmd_OnRefresh);
			#endregion

			// Singleton whose PreferredServer is the fallback whenever neither the document nor
			// the context names a server.
			_serverMgr = WServerMgr.Instance;
		}

		#endregion

		#region overrides
		/// <summary>
		/// The server is chosen in order: the daldaTia.DocServer context item of the inner command,
		/// then the cached document's server, then the preferred server. The checks then run
		/// Connected, LoginCanceled, NotReachable. For example, a cached-document server that is
		/// disconnected with LoginCanceled set yields CANCELED, even if the preferred server is
		/// connected. With no server, or none of these states, the base mode is returned.
		/// </summary>
		public override IWEnumConnectionMode ConnectionMode
		{
			get
			{
				IWDaldaTiaServer server = _FileOpenCmd.ContextItems?.ObjectByName("daldaTia.DocServer") as IWDaldaTiaServer;
				if ((((WAddinBaseCommand)this).ActiveFile as IWAddinFileCache)?.CachedWDocument != null)
				{
					server = (((WAddinBaseCommand)this).ActiveFile as IWAddinFileCache).CachedWDocument.Server;
				}
				if (server == null)
				{
					server = _serverMgr.PreferredServer;
				}
				if (server != null && server.Connected)
				{
					return IWEnumConnectionMode.IW_CONN_MODE_CONNECTED;
				}
				else if (server != null && server.LoginCanceled)
				{
					return IWEnumConnectionMode.IW_CONN_MODE_CANCELED;
				}
				else if (server != null && server.LastReachableStatus == IWServerReachableStatus.NotReachable)
				{
					return IWEnumConnectionMode.IW_CONN_MODE_NETWORKERR;
				}
				return base.ConnectionMode;
			}
		}

		/// <summary>
		/// Any host whose lower-cased name contains "visio" is enabled once a file and a name
		/// exist, skipping the Office check and base.Enabled. Other hosts must pass the
		/// supported-Office-add-in check, have no invisible active document, and then defer to
		/// base.Enabled.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				if (((WAddinBaseCommand)this).ActiveFile == null)
				{
					return false;
				}
				if (string.IsNullOrEmpty(ApplicationName))
				{
					return false;
				}
				if ((ApplicationName.ToLowerInvariant()).Contains("visio"))
				{
					return true;
				}
                if (!_miscUtil.IsSupportedOfficeAddin(ApplicationObject))
                {
                    return false;
                }
				if (IntegratedApplication is IWOfficeApplication iWOfficeApplication)
				{
					IWOfficeDocument activeDocument = iWOfficeApplication.ActiveDocument;
					if (activeDocument != null && !activeDocument.IsVisible)
					{
						return false;
					}
				}
				return base.Enabled;
			}
		}
		#endregion

		#region interface IWAddinFilesHandler

		public IWAddinFile ActiveFile { get; set; }

		public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

		public IWAddinFiles SelectedFiles { get; private set; }

		public int SelectedCommandIndex { get; private set; }

		#endregion


		#region IWCommand (or partial overrides) implementation

		/// <summary>
		/// This function is the implemented method that is inherited from the IWCommand interface.
		/// </summary>
		public override long Execute()
		{
			Log.TraceEnter();
			base.Execute();

			// Clears files kept from an earlier run. The collection itself is only created in the
			// success callbacks.
			if (SelectedFiles != null)
			{
				SelectedFiles.Clear();
			}

			IWAddinFile activeFile = ActiveFile;
			if (activeFile == null)
			{
				// A missing document still sets the status to successful, but the method returns
				// -1.
				CommandExecuteStatus = IWCommandExecuteStatus.IWExtensionCmdExecSuccessful;

				#region display error message
				if (IsUIVisible)
				{
					MessageBoxButtons btns = MessageBoxButtons.OK;
					if (ContextItems.ObjectByName("daldaTia.UnitTest") == null)
					{
						// vstest.executionengine treats MessageBox.OK as timeout
						iwMessageBox.Show(LocalizableResources.IDS_NO_AVAILABLE_DOCUMENT, LocalizableResources._WORKSITE, btns, MessageBoxIcon.Exclamation);
					}
				}
				#endregion

				Log.TraceExit("There is no available document for this operation.");
				return -1;
			}
			if (string.IsNullOrEmpty(ApplicationName) || ApplicationObject == null)
			{
				CommandExecuteStatus = IWCommandExecuteStatus.IWExtensionCmdExecSuccessful;
				#region display error message
				if (IsUIVisible)
				{
					MessageBoxButtons btns = MessageBoxButtons.OK;
					if (ContextItems.ObjectByName("daldaTia.UnitTest") == null)
					{
						// vstest.executionengine treats MessageBox.OK as timeout
						iwMessageBox.Show(string.Format(LocalizableResources.E_OP_MISSING_APPLICATION_NAME, "WAddinInsertFile"),
							LocalizableResources._WORKSITE, btns, MessageBoxIcon.Exclamation);
					}
				}
				#endregion
				Log.TraceExit("WAddinInsertFile command requires the host application name");
				return -1;
			}
			// The check is a lower-case substring match, so any host name containing "word" or
			// "visio" passes. Only those two hosts reach the code below.
			if ((!(ApplicationName.ToLowerInvariant()).Contains("word")) && (!(ApplicationName.ToLowerInvariant()).Contains("visio")))
			{
				CommandExecuteStatus = IWCommandExecuteStatus.IWExtensionCmdExecNotSupportedInHostApp;
				Log.TraceExit(string.Format("Inserting daldaTia files will not be supported when calling from the application {0}", ApplicationName));
				#region display error message
				if (IsUIVisible)
				{
					MessageBoxButtons btns = MessageBoxButtons.OK;
					if (ContextItems.ObjectByName("daldaTia.UnitTest") == null)
					{
						// vstest.executionengine treats MessageBox.OK as timeout
						iwMessageBox.Show(string.Format(LocalizableResources.W_OP_NOT_SUPPORT_APP,
							LocalizableResources.I_OP_INSERT_FILE, ApplicationName),
							LocalizableResources._WORKSITE, btns, MessageBoxIcon.Exclamation);
					}
				}
				#endregion
				Log.TraceExit();
				return -1;
			}
			// Embedded Office hosts are rejected with their own message and status.
			if ((IntegratedApplication is IWOfficeApplication officeApp) && officeApp.IsOperatingInsideOtherContainer())
			{
				CommandExecuteStatus = IWCommandExecuteStatus.IWExtensionCmdExecNotSupportedInHostApp;
				#region display error message
				if (IsUIVisible)
				{
					MessageBoxButtons btns = MessageBoxButtons.OK;
					if (ContextItems.ObjectByName("daldaTia.UnitTest") == null)
					{
						// vstest.executionengine treats MessageBox.OK as timeout
						iwMessageBox.Show(string.Format(LocalizableResources.W_OP_NOT_SUPPORT_CONTAINER_APP,
							LocalizableResources.I_OP_INSERT_FILE, ApplicationName),
							LocalizableResources._WORKSITE, btns, MessageBoxIcon.Exclamation);
					}
				}
				#endregion
				Log.TraceExit(string.Format("Inserting daldaTia files will not be supported when the host application {0} is embedded.", ApplicationName));
				return -1;
			}

			string strCaption = "";
			// An unknown operation falls back to the insert mask, so the command list below never
			// carries an unknown value.
			if (AttemptFileOperation == IWEnumAttemptFileOperation.IW_AFO_UNKNOWN)
			{
				AttemptFileOperation = IWEnumAttemptFileOperation.IW_AFO_INSERT_MASK;
			}

			// Each entry has the form label@number, where the number is the integer value of the
			// operation.
			ArrayList cmds = new ArrayList
			{
				string.Format("{0}@{1}", LocalizableResources.IDS_INSERT_CMD, (int)AttemptFileOperation)
			};
			// Word turns picking off by giving the inner command selection type NONE, and Visio
			// keeps SINGLE.
			bool isFilePick = true;  // default to allow file picking
			if ((ApplicationName.ToLowerInvariant()).Contains("word"))
			{
				isFilePick = false;
				strCaption = LocalizableResources.IDS_INSERTWD_DIALOG_CAPTION;
			}
			else if ((ApplicationName.ToLowerInvariant()).Contains("visio"))
			{
				strCaption = LocalizableResources.IDS_INSERTVSO_DIALOG_CAPTION;
			}

			this.ContextItems.Add("daldaTia.CommandList", cmds);
			this.ContextItems.Add("daldaTia.Browse.Caption", strCaption);
			// The active document's server wins, and the preferred server is used only when that
			// chain yields null.
			IWDaldaTiaServer server = ActiveFile?.WDocument?.Server;
			if (server == null)
			{
				server = _serverMgr.PreferredServer;
			}
			// extFilters is still null when it is passed as preferred to either filter
			// constructor. It is only assigned from the cached FilterList.
			List<string> extFilters = null;
			if ((ApplicationName.ToLowerInvariant()).Contains("word"))
			{
				if (_wdFilters == null)
				{
					_wdFilters = new WordInsertFilters(server, Options, preferred: extFilters, all: true);
				}
				extFilters = _wdFilters.FilterList;
			}
			else if ((ApplicationName.ToLowerInvariant()).Contains("visio"))
			{
				if (_visFilters == null)
				{
					 _visFilters = new VisioOpenFilters(server, Options, showPdf: true, preferred: extFilters, all: true, pick: true);
				}
				extFilters = _visFilters.FilterList;
			}
			// The types index "1" is set only when more than one filter exists. The filter list
			// itself is always added, even when null or empty.
			if (extFilters?.Count > 1)
			{
				ContextItems.Add("daldaTia.Browse.TypesIndex", "1");
			}
			ContextItems.Add("daldaTia.Browse.FilterTypes", extFilters);

			// Captured before the inner run, so the post-execute helper gets the mode as it stood
			// before the dialog.
			IWEnumConnectionMode _origstate = base.ConnectionMode;
			// Initialize receives the prepared ContextItems first, and the properties are set
			// after it and before Execute.
			_FileOpenCmd.Initialize(ContextItems);
			_FileOpenCmd.IsUIVisible = IsUIVisible;
			_FileOpenCmd.SelectionType = (isFilePick) ? IWEnumSelectionType.IWEnumSelectionType_SINGLE : IWEnumSelectionType.IWEnumSelectionType_NONE;
			_FileOpenCmd.Options = Options;
			_FileOpenCmd.FileOperation = AttemptFileOperation;
			_FileOpenCmd.Execute();
			// The return value below depends on CommandExecuteStatus as left by the inner
			// command's callbacks and by this helper.
			_miscUtil.UpdateCommandCommonPropertiesPostExecute(this, _FileOpenCmd, _origstate);

			// A cancelled status returns 1. Unregistered workspaces hand the whole result over to
			// PortableExecute.
			if (CommandExecuteStatus == IWCommandExecuteStatus.IWExtensionCmdExecCancelled)
			{
				return 1;
			}
			else if (CommandExecuteStatus == IWCommandExecuteStatus.IWExtensionCmdExecWorkspacesNotRegistered)
			{
				return PortableExecute();
			}
			Log.TraceExit();
			if (CommandExecuteStatus == IWCommandExecuteStatus.IWExtensionCmdExecCancelled)
			{
				return 1;
			}
			// Failed gives -1. Any other status, including successful-with-extended-tasks, gives
			// 0.
			return (CommandExecuteStatus == IWCommandExecuteStatus.IWExtensionCmdExecFailed) ? -1 : 0;
		}

		/// <summary>
		/// Replace copies the inner command's context into this command's bag before relaying, so
		/// listeners see the inner state.
		/// </summary>
		private void FileOpenCmd_OnRefresh(object sender, EventArgs e)
		{
			if (sender is WFileOpenCmd call)
			{
				ContextItems.Replace(call.ContextItems);
				Fire_OnRefresh();
			}
		}

		private void FileOpenCmd_PreExecute(object sender, WCommandCallbackEventArgs e)
		{
			if (sender is WFileOpenCmd call)
			{
				ContextItems.Replace(call.ContextItems);
				// UI and status go to listeners by ref and are written back to e, so the inner
				// command acts on what the listeners decided.
				object UI = e.UI;
				IWEnumCallbackStatusType callbackStatus = IWEnumCallbackStatusType.IWEnumCallbackStatusType_OK;
				// Init marks the command as started before listeners run.
				CommandExecuteStatus = IWCommandExecuteStatus.IWExtensionCmdInit;
				Fire_PreExecute(ref UI, ref callbackStatus);
				e.CommandCallbackStatus = callbackStatus;
				e.UI = UI;
			}
		}

		private void FileOpenCmd_OnInitializeUI(object sender, WCommandCallbackEventArgs e)
		{
			if (sender is WFileOpenCmd call)
			{
				ContextItems.Replace(call.ContextItems);
				// The status is set to UITiemout before the init-UI event. Later callbacks such as
				// PreExecute, cancel, fail or success overwrite it.
				CommandExecuteStatus = IWCommandExecuteStatus.IWExtensionCmdUITiemout;
				object UI = e.UI;
				IWEnumCallbackStatusType callbackStatus = IWEnumCallbackStatusType.IWEnumCallbackStatusType_OK;
				Fire_OnInitilizeUI(ref UI, ref callbackStatus);
				e.CommandCallbackStatus = callbackStatus;
				e.UI = UI;
			}
		}

		private void FileOpenCmd_OnCancel(object sender, EventArgs e)
		{
			if (sender is WFileOpenCmd call)
			{
				ContextItems.Replace(call.ContextItems);
				// Execute checks this status right after the inner run and returns 1.
				CommandExecuteStatus = IWCommandExecuteStatus.IWExtensionCmdExecCancelled;
				Fire_OnCancel();
			}
		}

		private void FileOpenCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
		{
			if (sender is WFileOpenCmd call)
			{
				ContextItems.Replace(call.ContextItems);
				CommandExecuteStatus = IWCommandExecuteStatus.IWExtensionCmdExecFailed;
				object UI = e.UI;
				// Unlike the other handlers, the relayed status starts from the value already in
				// e, not from OK.
				IWEnumCallbackStatusType callbackStatus = e.CommandCallbackStatus;
				Fire_ExecuteFailed(e.Error, ref UI, ref callbackStatus);
				e.UI = UI;
				e.CommandCallbackStatus = callbackStatus;
			}
		}

		private void FileOpenCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
		{
			if (sender is WFileOpenCmd call)
			{
				ContextItems.Replace(call.ContextItems);

				string subId;
				// The picked command ID comes from the inner command's context. An unknown ID
				// leaves the current operation as it was.
				IWEnumAttemptFileOperation opid = _miscUtil.GetSelectedCommandID(call.ContextItems, out subId);
				if (opid != IWEnumAttemptFileOperation.IW_AFO_UNKNOWN)
				{
					AttemptFileOperation = opid;
				}
				// Only an ArrayList under this key counts as a result. Otherwise nothing is
				// collected and the status is left unchanged.
				if (ContextItems.ObjectByName("daldaTia.Open.DownloadedFileFullNames") is ArrayList alDownloadedFullFiles)
				{
					foreach (string fullfilename in alDownloadedFullFiles)
					{
						// Paths that no longer exist are skipped. A path listed twice is added
						// twice.
						if (File.Exists(fullfilename))
						{
							WAddinFile addinFile = new WAddinFile
							{
								FullName = fullfilename,
								ReadOnly = FileUtil.IsReadOnly(fullfilename)
							};
							if (SelectedFiles == null)
							{
								SelectedFiles = new WAddinFiles();
							}
							SelectedFiles.Add(addinFile);
						}
					}
					// This status is set even when none of the listed files existed, and it is the
					// only status PortableExecute treats as success.
					CommandExecuteStatus = IWCommandExecuteStatus.IWExtensionCmdExecSuccessfulExtnedTasks;

					object UI = null;
					IWEnumCallbackStatusType callbackStatus = IWEnumCallbackStatusType.IWEnumCallbackStatusType_OK;
					// Three overloads fire in turn, sharing the same ref UI and status. Their task
					// list, task command and config file are then handed back through e.
					Fire_ExecuteSucceeded(ref UI, ref callbackStatus, out ArrayList tasklist);
					Fire_ExecuteSucceeded(ref UI, ref callbackStatus, out IWCommand taskCommand);
					Fire_ExecuteSucceeded(ref UI, ref callbackStatus, out string taskCfg);

					e.AddToTaskList(tasklist);
					e.TaskConfigFile = taskCfg;
					e.TaskCommand = taskCommand;
					e.CommandCallbackStatus = callbackStatus;
				}
			}
		}

		/**
			<summary>This function is used internally to handle choosing a file from the Portable folder.</summary>
		*/
		protected long PortableExecute()
		{
			// Rebuilds the command list and caption for the Portable dialog and returns 0 on
			// success or 1 otherwise. It returns -1 when the host name is empty.
			ArrayList cmds = new ArrayList();
			if (AttemptFileOperation == IWEnumAttemptFileOperation.IW_AFO_UNKNOWN)
			{
				AttemptFileOperation = IWEnumAttemptFileOperation.IW_AFO_INSERT_MASK;
			}
			// Uses the same label@number format as Execute, with unknown already replaced by the
			// insert mask.
			cmds.Add(string.Format("{0}@{1}", LocalizableResources.IDS_INSERT_CMD, (int)AttemptFileOperation));
			ContextItems.Add("daldaTia.CommandList", cmds);
			string strCaption = string.Empty;
			if (string.IsNullOrEmpty(ApplicationName))
			{
				return -1;
			}
			if ((ApplicationName.ToLowerInvariant()).Contains("word"))
			{
				strCaption = LocalizableResources.IDS_INSERTWD_DIALOG_CAPTION;
			}
			else if ((ApplicationName.ToLowerInvariant()).Contains("visio"))
			{
				strCaption = LocalizableResources.IDS_INSERTVSO_DIALOG_CAPTION;
			}
			// The caption is the host caption followed by the offline-mode label in square
			// brackets. For a host that is neither Word nor Visio, the caption part is empty.
			ContextItems.Add("daldaTia.Browse.Caption", string.Format("{0} [{1}]", strCaption, LocalizableResources.KEY_PRODUCT_MODE_OFFLINE));

			_PortableFileOpenCmd.Initialize(ContextItems);
			_PortableFileOpenCmd.IsUIVisible = IsUIVisible;
			// Passes this command's own SelectionType rather than the Word/Visio choice made in
			// Execute.
			_PortableFileOpenCmd.SelectionType = SelectionType;
			_PortableFileOpenCmd.FileOperation = AttemptFileOperation;
			_PortableFileOpenCmd.Options = Options;
			_PortableFileOpenCmd.Execute();

			// This call has no captured connection mode, unlike the call in Execute.
			_miscUtil.UpdateCommandCommonPropertiesPostExecute(this, _PortableFileOpenCmd);

			// Both keys added above are removed once the Portable run is over.
			ContextItems.RemoveByName("daldaTia.Browse.Caption");
			ContextItems.RemoveByName("daldaTia.CommandList");
			// Any other status, including failed or init, is turned into cancelled and returns 1.
			if (CommandExecuteStatus != IWCommandExecuteStatus.IWExtensionCmdExecSuccessfulExtnedTasks)
			{
				CommandExecuteStatus = IWCommandExecuteStatus.IWExtensionCmdExecCancelled;
				return 1L;
			}
			return 0L;
		}

		private void PortableFileOpenCmd_OnInitializeUI(object sender, WCommandCallbackEventArgs e)
		{
			if (sender is WPortableFileOpenCmd call)
			{
				ContextItems.Replace(call.ContextItems);
				CommandExecuteStatus = IWCommandExecuteStatus.IWExtensionCmdUITiemout;
				object UI = e.UI;
				IWEnumCallbackStatusType callbackStatus = IWEnumCallbackStatusType.IWEnumCallbackStatusType_OK;
				Fire_OnInitilizeUI(ref UI, ref callbackStatus);
				e.CommandCallbackStatus = callbackStatus;
				e.UI = UI;
			}
		}

		private void PortableFileOpenCmd_PreExecute(object sender, WCommandCallbackEventArgs e)
		{
			if (sender is WPortableFileOpenCmd call)
			{
				ContextItems.Replace(call.ContextItems);
				CommandExecuteStatus = IWCommandExecuteStatus.IWExtensionCmdInit;
				object UI = e.UI;
				IWEnumCallbackStatusType callbackStatus = IWEnumCallbackStatusType.IWEnumCallbackStatusType_OK;
				Fire_PreExecute(ref UI, ref callbackStatus);
				e.CommandCallbackStatus = callbackStatus;
				e.UI = UI;
			}
		}

		private void PortableFileOpenCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
		{
			if (sender is WPortableFileOpenCmd call)
			{
				// Uses Append instead of the Replace used by the other handlers. The
				// null-conditional call skips the merge when ContextItems is null.
				ContextItems?.Append(call.ContextItems);

				string subId;
				IWEnumAttemptFileOperation opid = _miscUtil.GetSelectedCommandID(call.ContextItems, out subId);
				if (opid != IWEnumAttemptFileOperation.IW_AFO_UNKNOWN)
				{
					AttemptFileOperation = opid;
				}
				// The download list is read from the merged bag here, whereas the picked command
				// ID above is read from the inner command's own context.
				if (ContextItems?.ObjectByName("daldaTia.Open.DownloadedFileFullNames") is ArrayList alDownloadedFullFiles)
				{
					foreach (string fullfilename in alDownloadedFullFiles)
					{
						if (File.Exists(fullfilename))
						{
							WAddinFile addinFile = new WAddinFile
							{
								FullName = fullfilename,
								ReadOnly = FileUtil.IsReadOnly(fullfilename)
							};
							if (SelectedFiles == null)
							{
								SelectedFiles = new WAddinFiles();
							}
							SelectedFiles.Add(addinFile);
						}
					}
					// As on the server path, success is set whenever the download list is present,
					// even if it held no existing file.
					CommandExecuteStatus = IWCommandExecuteStatus.IWExtensionCmdExecSuccessfulExtnedTasks;
					object UI = null;
					IWEnumCallbackStatusType callbackStatus = IWEnumCallbackStatusType.IWEnumCallbackStatusType_OK;
					Fire_ExecuteSucceeded(ref UI, ref callbackStatus, out ArrayList tasks);
					Fire_ExecuteSucceeded(ref UI, ref callbackStatus, out IWCommand taskCommand);
					Fire_ExecuteSucceeded(ref UI, ref callbackStatus, out string taskCfg);

					e.AddToTaskList(tasks);
					e.TaskConfigFile = taskCfg;
					e.TaskCommand = taskCommand;
					e.CommandCallbackStatus = callbackStatus;
				}
			}
		}

		private void PortableFileOpenCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
		{
			if (sender is WPortableFileOpenCmd call)
			{
				ContextItems.Replace(call.ContextItems);
				CommandExecuteStatus = IWCommandExecuteStatus.IWExtensionCmdExecFailed;
				object UI = e.UI;
				// The relayed status starts from e's current value, and listeners may change it
				// before it is written back.
				IWEnumCallbackStatusType callbackStatus = e.CommandCallbackStatus;
				Fire_ExecuteFailed(e.Error, ref UI, ref callbackStatus);
				e.UI = UI;
				e.CommandCallbackStatus = callbackStatus;
			}
		}

		private void PortableFileOpenCmd_OnCancel(object sender, EventArgs e)
		{
			if (sender is WPortableFileOpenCmd call)
			{
				// After this, PortableExecute returns 1 because the status is not
				// successful-with-extended-tasks.
				ContextItems.Replace(call.ContextItems);
				CommandExecuteStatus = IWCommandExecuteStatus.IWExtensionCmdExecCancelled;
				Fire_OnCancel();
			}
		}

		private void PortableFileOpenCmd_OnRefresh(object sender, EventArgs e)
		{
			if (sender is WPortableFileOpenCmd call)
			{
				ContextItems.Replace(call.ContextItems);
				Fire_OnRefresh();
			}
		}
		#endregion

	}
}
