#region

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using daldaTia.Common.Properties;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.Integration.Objects;

#endregion

namespace Com.daldaTia.iwAddinExtension
{
	/// <summary>
	/// Implementation of Com.daldaTia.iwAddinExtension.IWAddinOpenFiles.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[Guid("800C6816-EDCA-4BF6-9274-C291C1BD110B")]
	[ProgId("Com.daldaTia.iwAddinExtension.WAddinOpenFiles")]
	[DefaultMember("Name")]
	public class WAddinOpenFiles : WAddinBaseCommand, IWAddinOpenFiles
	{
		#region Members

		protected WAddinFiles _aFiles;
		protected IWEnumAttemptFileOperation _enumOpenType;
		protected string _openCmddID;
		internal MiscUtil _miscUtil;

		protected WFileOpenCmd _FileOpenCmd;
		protected WPortableFileOpenCmd _PortableFileOpenCmd;
		protected IWServerMgr _serverMgr;

		#endregion

		#region Constructor

		/// <summary>
		/// Default constructor. Initialize Name, Command Type, Selecttion Type,
		/// UI visibility, and event handlers.
		/// </summary>
		public WAddinOpenFiles()
		{
			Name = "Com.daldaTia.iwAddinExtension.WAddinOpenFiles";
			CommandType = IWCommandType.iwContactSheet;
			SelectionType = IWEnumSelectionType.iwEnumMultipleSelection;
			_enumOpenType = IWEnumAttemptFileOperation.iwAttemptCheckoutInsert;
			IsUIVisible = true;

			_aFiles = new WAddinFiles();
			_miscUtil = new MiscUtil();
			_FileOpenCmd = new WFileOpenCmd();
			_FileOpenCmd.OnInitializeUI += FileOpenCmd_OnInitializeUI;
			_FileOpenCmd.PreExecute += FileOpenCmd_PreExecute;
			_FileOpenCmd.ExecuteSucceeded += FileOpenCmd_ExecuteSucceeded;
			_FileOpenCmd.ExecuteFailed += FileOpenCmd_ExecuteFailed;
			_FileOpenCmd.OnCancel += FileOpenCmd_OnCancel;
			_FileOpenCmd.OnRefresh += FileOpenCmd_OnRefresh;
			_openCmddID = string.Empty;

			_PortableFileOpenCmd = new WPortableFileOpenCmd();
			_PortableFileOpenCmd.OnInitializeUI += PortableFileOpenCmd_OnInitializeUI;
			_PortableFileOpenCmd.PreExecute += PortableFileOpenCmd_PreExecute;
			_PortableFileOpenCmd.ExecuteSucceeded += PortableFileOpenCmd_ExecuteSucceeded;
			_PortableFileOpenCmd.ExecuteFailed += PortableFileOpenCmd_ExecuteFailed;
			_PortableFileOpenCmd.OnCancel += PortableFileOpenCmd_OnCancel;
			_PortableFileOpenCmd.OnRefresh += PortableFileOpenCmd_OnRefresh;

			_serverMgr = WServerMgr.Instance;
		}

		#endregion

		#region Public property access methods

		#region From WAddinBaseCommand

		public override string Description
		{
			get => _FileOpenCmd.Description;
			set => _FileOpenCmd.Description = value;
		}

		public override object Icon
		{
			get => _FileOpenCmd.Icon;
			set => _FileOpenCmd.Icon = value as Icon;
		}

		public override IWEnumImageSize iMageSize
		{
			get => _FileOpenCmd.iMageSize;
			set => _FileOpenCmd.iMageSize = value;
		}

		public override string KeyTip
		{
			get => _FileOpenCmd.KeyTip;
			set => _FileOpenCmd.KeyTip = value;
		}

		public override string Label
		{
			get => _FileOpenCmd.Label;
			set => _FileOpenCmd.Label = value;
		}

		public override string MenuText
		{
			get => _FileOpenCmd.MenuText;
			set => _FileOpenCmd.MenuText = value;
		}

		public override object Picture
		{
			get => _FileOpenCmd.Picture;
			set => _FileOpenCmd.Picture = value as Image;
		}

		public override string Screentip
		{
			get => _FileOpenCmd.Screentip;
			set => _FileOpenCmd.Screentip = value;
		}

		public override string Supertip
		{
			get => _FileOpenCmd.Supertip;
			set => _FileOpenCmd.Supertip = value;
		}

		public override object Tag
		{
			get => _FileOpenCmd.Tag;
			set => _FileOpenCmd.Tag = value;
		}

		public override string HelpFile
{
			get => _FileOpenCmd.HelpFile;

			set => _FileOpenCmd.HelpFile = value;
		}

		public override string HelpID
{
			get => _FileOpenCmd.HelpID;

			set => _FileOpenCmd.HelpID = value;
		}

		#endregion

		#region IWAddinOpenFiles Members

		///<summary>
		/// 	Description
		/// 
		/// Indicates file open type.
		///</summary>
		public virtual IWEnumAttemptFileOperation FileOpenType
		{
			get => _enumOpenType;
			set => _enumOpenType = value;
		}

		///<summary>
		/// 	Description
		/// 
		/// Collection of files added through AddFileToOpen, with attributes.
		///</summary>
		public virtual IWAddinFiles FilesToOpen
		{
			get => _aFiles;
		}

		/// <summary>
		/// Read-only property of the selected open command id
		/// </summary>
		public virtual string OpenCommandID
		{
			get => _openCmddID;
		}

		#endregion

		#region IWAddinCommand Members

		public override ArrayList AcceptedContextItems
		{
			get { return _FileOpenCmd.AcceptedContextItems; }
		}

		public override ArrayList ReturnedContextItems
		{
			get { return _FileOpenCmd.ReturnedContextItems; }
		}

		public override bool Enabled
		{
			get
			{
				// Hosts other than Excel, or a host with no name, are always enabled. Excel also
				// needs a supported add-in and either an application object or an integrated
				// application.
				if (string.IsNullOrEmpty(ApplicationName) || !ApplicationName.ToLowerInvariant().Contains("excel"))
				{
					return true;
				}
				if (!_miscUtil.IsSupportedOfficeAddin(ApplicationObject))
				{
					return false;
				}
				if (ApplicationObject == null && IntegratedApplication == null)
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Files that have to be closed and reopened to be edited.
		/// </summary>
		public IWObjects FilesToReopen { get; private set; }

		#endregion

		#region IWCommand Members

		/// <summary>
		/// 	Description
		/// 
		/// Execute the command.
		/// </summary>
		///  <returns>
		/// 	Description
		/// 	Return value depends on command type.
		/// 	The return value of IW calls depends on command type. To find out the return value, check a specific command implementation. 
		/// 	-  0 means success
		/// 	- -1 means falure
		/// 	- -2 means cancelled by user
		/// 	-  1 means success and custom job file is created
		///	 
		/// 	Refer to GetLastCompletedCommandType, GetCustomJobCreationType for additional requirements.		/// 
		/// </returns>
		public override long Execute()
		{
			Log.TraceEnter(0);

			try
			{
				// Results from a previous run are cleared right after the base call, so
				// FilesToOpen and FilesToReopen only ever hold this run's files.
				base.Execute();

				_aFiles?.Clear();
				FilesToReopen = null;
				// The connection mode is captured before the open runs because the post-execute
				// update gets this value, while the open itself may change the mode.
				var oriConnMode = base.ConnectionMode;
				CommandExecuteStatus = IWCommandExecuteStatus.iwCommandExecNone;
				// Without a host name, the filters and command list below cannot be chosen. The
				// run aborts with -1, and no message box is shown when the unit-test context item
				// is present.
				if (string.IsNullOrEmpty(ApplicationName))
				{
					CommandExecuteStatus = IWCommandExecuteStatus.iwCommandExecAborted;
					if (IsUIVisible && ContextItems?.ObjectByName("daldaTia.UnitTest") == null)
					{
						iwMessageBox.Show(string.Format(LocalizableResources.E_OP_MISSING_APPLICATION_NAME, nameof(WAddinOpenFiles)),
							LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					Log.TraceExit(nameof(WAddinOpenFiles) + " command requires the host application name");
					return -1;
				}
				//If host application is Preview daldaTia menu then default open type is Attempt CheckOut and Insert
				if (FileOpenType == IWEnumAttemptFileOperation.iwAttemptDefaultOpenType)
				{
					FileOpenType = IWEnumAttemptFileOperation.iwAttemptCheckoutInsert;
				}

				//From the dialog to select open command, if user clicks on browse we will receive open type from context item
				var currentCmdObj = ContextItems.ObjectByName("daldaTia.SelectedCommand");
				if (currentCmdObj != null)
				{
					// A command picked in the selection dialog overrides every default. Its value
					// is converted to int and then cast to the open-type enum.
					FileOpenType = (IWEnumAttemptFileOperation)Convert.ChangeType(currentCmdObj, typeof(int));
				}

				//The SetOpenFileFilter will prepare the filter types for different applications, work file types or documents types
				//Then set the File Open Dialog focus on the given document type
				ContextItems.RemoveByName("daldaTia.Browse.FilterTypes");
				
				//Only set the Default Browsing FilterTypes for Visio VSD, VSDX, VSSX in Initialization. Not to affect other applications because it was working already.
				bool isBrowseFilterTypesDefault = true; 
				// The match is a case-insensitive substring of the host name. For Visio the filter
				// is left open until documents are chosen, so TypesIndex becomes "0".
				if (ApplicationName.ToLowerInvariant().Contains("visio"))
				{
					isBrowseFilterTypesDefault = false; //Wait till user select the documents to open
				}

				var filterTypes = _miscUtil.GetDefaultFilterByApp(_serverMgr.PreferredServer, this, isBrowseFilterTypesDefault);
				ContextItems.Add("daldaTia.Browse.FilterTypes", filterTypes);
				// "1" selects the second filter entry. It is used only when there is more than one
				// filter and the default filter is active; otherwise the first entry is selected.
				ContextItems.Add("daldaTia.Browse.TypesIndex", filterTypes?.Count > 1 & isBrowseFilterTypesDefault ? "1" : "0");

				//Based on the commands created in _miscUtil.GetFileOpenCommandlist, we will set the 1st command as default
				var cmdsList = ContextItems.ObjectByName("daldaTia.CommandList");
				// The list is built only when the caller has not supplied one. Each entry has the
				// form "<text>@<integer open type>", and the number after '@' is parsed back into
				// the open type.
				if (cmdsList == null)
				{
					var opkeysArgs = _miscUtil?.GetFileOpenCommandlist(Options, ApplicationName);
					System.Collections.ArrayList items = new System.Collections.ArrayList();
					//no open options keys defined, use the default commands
					if (opkeysArgs == null)
					{
						// With no configured keys, the open type falls back to checkout-and-insert
						// when it is still the default.
						if (_enumOpenType == IWEnumAttemptFileOperation.iwAttemptDefaultOpenType)
						{
							_enumOpenType = IWEnumAttemptFileOperation.iwAttemptCheckoutInsert;
						}
						items.Add(string.Format("{0}@{1}", LocalizableResources.IDS_OPEN_CMD1, (int)IWEnumAttemptFileOperation.iwAttemptCheckoutInsert));
						items.Add(string.Format("{0}@{1}", LocalizableResources.IDS_OPEN_CMD2, (int)IWEnumAttemptFileOperation.iwAttemptCheckoutNoInsert));
						items.Add(string.Format("{0}@{1}", LocalizableResources.IDS_OPEN_CMD3, (int)IWEnumAttemptFileOperation.iwCheckout));
						// The working-copy command is offered only to hosts whose name contains
						// word, excel or powerpoint.
						if (ApplicationName.ToLowerInvariant().Contains("word") || ApplicationName.ToLowerInvariant().Contains("excel") || ApplicationName.ToLowerInvariant().Contains("powerpoint"))
						{
							items.Add(string.Format("{0}@{1}", LocalizableResources.IDS_OPEN_CMD6,
								(int)IWEnumAttemptFileOperation.iwRetrieveWorking));
						}
					}
					else //process the open commands in config file
					{
						for (var i = 0; i < opkeysArgs.Count; i++)
						{
							var contextItem = opkeysArgs.ItemByIndex(i);
							IWEnumAttemptFileOperation opType = _miscUtil.GetFileOpenTypeFromString(contextItem.Name);
							//the default op type is the first command
							if (i == 0)
							{
								// The first configured command replaces the open type only while
								// the open type is still the default or checkout-and-insert. Any
								// other explicit choice is kept.
								if (_enumOpenType == IWEnumAttemptFileOperation.iwAttemptDefaultOpenType ||
												_enumOpenType == IWEnumAttemptFileOperation.iwAttemptCheckoutInsert)
								{
									_enumOpenType = opType;
								}
							}
							items.Add(string.Format("{0}@{1}", _miscUtil.GetFileOpenCommandText(opType, contextItem.Object.ToString()),
								(int)opType));
						}
					}
					ContextItems.Add("daldaTia.CommandList", items);
				}
				else 
				{
					var commands = cmdsList as System.Collections.ArrayList;
					if (commands != null && commands.Count > 0)
					{
						string firstCommand = commands[0] as string;
						//when the UI is not visible, use the 1st command
						if (!string.IsNullOrEmpty(firstCommand))
						{
							int iSep = firstCommand.IndexOf('@');
							// The separator must not be the first character and must have text
							// after it. For example, "Open@3" gives iSep 4 and the text "3". Text
							// that is not numeric makes Convert.ChangeType throw.
							if (iSep > 0 && iSep + 1 < firstCommand.Length)
							{
								string strOpenType = firstCommand.Substring(iSep + 1);
								if (_enumOpenType == IWEnumAttemptFileOperation.iwAttemptDefaultOpenType ||
												_enumOpenType == IWEnumAttemptFileOperation.iwAttemptCheckoutInsert)
								{
									_enumOpenType = (IWEnumAttemptFileOperation)Convert.ChangeType(strOpenType, typeof(int));
								}
									
							}
						}
					}
				}

				if (ContextItems.ObjectByName("daldaTia.Browse.Caption") == null)
				{
					ContextItems.Add("daldaTia.Browse.Caption", LocalizableResources.IDS_OPEN);
				}

				//workaround to set Integrated Application object for command execute if it has not been set.
				if (IntegratedApplication == null && (ApplicationObject != null)) //application has provided the application object
				{
					// The integrated application is built from the application object only when
					// the caller did not supply one. The finally block clears it again at the end
					// of every run.
					IntegratedApplication = WIntegratedAppFactory.CreateOfficeApplication(ApplicationObject);
				}

				//enable insert/add for apps: wordpreview/outlook+wordnote/powerpoint
				(IntegratedApplication as IWOfficeApplication)?.EnableFileOpenOrInsert();

				// These are cleared so the result handlers read only what this run produces, and
				// not values left in the shared context items by an earlier run.
				ContextItems.RemoveByName("daldaTia.LastOpenedIntegratedFile");
				ContextItems.RemoveByName("daldaTia.Open.DriveFiles");
				ContextItems.RemoveByName("daldaTia.Open.Files2CloseAndReopen");
				//it has been used in _miscUtil.Open2UpdateDriveFileok .
				ContextItems.Add("ApplicationObject", ApplicationObject);
				//we have checked if file is in use. do not need to check before c2o for better performance
				ContextItems.Add("daldaTia.IgnoreInUseFile", true);

				//To update the Drive files with Actual Com objects (Eg- Word.Document obj, Excel.Workbook obj)
				//we need the IWIntegratedApplication
				ContextItems.Add("IntegratedApplication", IntegratedApplication);
				// All context items must be added before Initialize, because the inner command
				// receives the collection at this point.
				_FileOpenCmd.Initialize(ContextItems);
				_FileOpenCmd.IsUIVisible = IsUIVisible;
				_FileOpenCmd.SelectionType = SelectionType;
				_FileOpenCmd.Options = Options;
				_FileOpenCmd.FileOperation = FileOpenType;
				_FileOpenCmd.Execute();
				// The in-use flag is removed again so later commands sharing these context items
				// still check for files in use.
				ContextItems.RemoveByName("daldaTia.IgnoreInUseFile");

				CommandExecuteStatus = _FileOpenCmd.CommandExecuteStatus;

				//need to reopen to edit
				IWObjects dfs2ReloadFromServer = _FileOpenCmd.ContextItems.ObjectByName("daldaTia.Open.Files2CloseAndReopen") as IWObjects;
				// FilesToReopen stays null unless the inner command reported files that must be
				// closed and reopened from the server.
				if (dfs2ReloadFromServer != null)
				{
					FilesToReopen = dfs2ReloadFromServer;
				}

				// When the run falls through to the portable path, the post-execute update is left
				// to PortableExecute, so it is not applied twice.
				if (_FileOpenCmd.CommandExecuteStatus != IWCommandExecuteStatus.iwCommandExecRunOtherCommand)
				{
					_miscUtil.UpdateCommandCommonPropertiesPostExecute(this, _FileOpenCmd, oriConnMode);
				}

				// A cancel returns 1 and never falls back to portable mode.
				if (CommandExecuteStatus == IWCommandExecuteStatus.iwCommandExecCancelled)
				{
					return 1;
				}

				//If mode in Online then only Change mode to Portable
				if (_FileOpenCmd.CommandExecuteStatus != IWCommandExecuteStatus.iwCommandExecSucceeded &&
							ConnectionMode == IWEnumConnectionMode.iwOnLineConnection)
				{
					CommandExecuteStatus = IWCommandExecuteStatus.iwCommandExecRunOtherCommand;
				}

				//Portable only if Open Cancelled
				if (CommandExecuteStatus == IWCommandExecuteStatus.iwCommandExecRunOtherCommand)
				{
					Log.TraceExit(0);
					//sync and close
					return PortableExecute();

				}
			}
			finally
			{
				// This is cleared on every exit, including exceptions and the portable path.
				IntegratedApplication = null;
			}
			Log.TraceExit(0);
			// Every status other than a failure, including aborted, returns 0.
			return CommandExecuteStatus != IWCommandExecuteStatus.iwCommandExecFail ? 0 : -1;
		}
		#endregion

		#endregion

		/// <summary>
		/// No online server is available, prompt the user to perform the open operation in portable mode.
		/// </summary>
		/// <returns></returns>
		protected long PortableExecute()
		{
			//Add a new context item daldaTia.Browse.Caption to modify the default browse dialog caption
			var opItems = new ArrayList();
			// Offline mode offers a single command, checkout-and-insert, and the open type is
			// forced to match it.
			opItems.Add($"{LocalizableResources.IDS_OPEN_CMD1}@{(int)IWEnumAttemptFileOperation.iwAttemptCheckoutInsert}");
			ContextItems.Add("daldaTia.CommandList", opItems);

			//set open type
			FileOpenType = IWEnumAttemptFileOperation.iwAttemptCheckoutInsert;

			// The caption shows the offline mode marker next to the normal open text.
			ContextItems.Add("daldaTia.Browse.Caption", string.Format("{0} [{1}]", LocalizableResources.IDS_OPEN,
				LocalizableResources.KEY_PRODUCT_MODE_OFFLINE));
			var oriConnMode = base.ConnectionMode;

			ContextItems.Add("ApplicationObject", ApplicationObject);

			ContextItems.Add("IntegratedApplication", IntegratedApplication);
			_PortableFileOpenCmd.Initialize(ContextItems);
			_PortableFileOpenCmd.IsUIVisible = IsUIVisible;
			_PortableFileOpenCmd.SelectionType = SelectionType;
			_PortableFileOpenCmd.FileOperation = FileOpenType;

			_PortableFileOpenCmd.Options = Options;
			_PortableFileOpenCmd.Execute();
			// The post-execute update may change CommandExecuteStatus, so the status is checked
			// only after this call.
			_miscUtil.UpdateCommandCommonPropertiesPostExecute(this, _PortableFileOpenCmd, oriConnMode);
			// The portable-only caption, command list and drive files are removed so a later
			// online run does not see them.
			ContextItems.RemoveByName("daldaTia.Browse.Caption");
			ContextItems.RemoveByName("daldaTia.CommandList");
			ContextItems.RemoveByName("daldaTia.Open.DriveFiles");

			// Any result other than success, including a failure, is reported as a cancel and
			// returns 1.
			if (CommandExecuteStatus != IWCommandExecuteStatus.iwCommandExecSucceeded)
			{
				CommandExecuteStatus = IWCommandExecuteStatus.iwCommandExecCancelled;
				return 1;
			}
			return 0;
		}

		#region Event Handlers

		protected void FileOpenCmd_OnRefresh(object sender, EventArgs e)
		{
			WFileOpenCmd cmd = sender as WFileOpenCmd;
			if (cmd != null)
			{
				// The inner command's context items are copied back before the event is relayed,
				// so subscribers see the inner command's current state.
				ContextItems.Replace(cmd.ContextItems);
				Fire_OnRefresh();
			}
		}

		protected void FileOpenCmd_PreExecute(object sender, WCommandCallbackEventArgs e)
		{
			WFileOpenCmd cmd = sender as WFileOpenCmd;
			if (cmd != null)
			{
				ContextItems.Replace(cmd.ContextItems);
				CommandExecuteStatus = IWCommandExecuteStatus.iwCommandExecInProgress;

				object ui = e.UI;
				IWEnumCallbackStatusType ret = IWEnumCallbackStatusType.iwCallbackOK;

				// Whatever status and UI the subscribers set are written back, so the inner
				// command acts on their answer.
				Fire_PreExecute(ref ui, ref ret);

				e.CommandCallbackStatus = ret;
				e.UI = ui;
			}
		}


		protected void FileOpenCmd_OnInitializeUI(object sender, WCommandCallbackEventArgs e)
		{
			WFileOpenCmd cmd = sender as WFileOpenCmd;
			if (cmd != null)
			{
				ContextItems.Replace(cmd.ContextItems);
				CommandExecuteStatus = IWCommandExecuteStatus.iwCommandExecUIInitialized;

				//get the response to the caller
				object ui = e.UI;
				IWEnumCallbackStatusType ret = IWEnumCallbackStatusType.iwCallbackOK;

				Fire_OnInitilizeUI(ref ui, ref ret);
				e.CommandCallbackStatus = ret;
				e.UI = ui;
			}
		}

		protected void FileOpenCmd_OnCancel(object sender, EventArgs e)
		{
			WFileOpenCmd cmd = sender as WFileOpenCmd;
			if (cmd != null)
			{
				ContextItems.Replace(cmd.ContextItems);
				CommandExecuteStatus = IWCommandExecuteStatus.iwCommandExecCancelled;

				Fire_OnCancel();
			}
		}

		protected void FileOpenCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
		{
			WFileOpenCmd cmd = sender as WFileOpenCmd;
			if (cmd != null)
			{
				ContextItems.Replace(cmd.ContextItems);
				CommandExecuteStatus = IWCommandExecuteStatus.iwCommandExecFail;

				object ui = e.UI;
				// The failure status starts from the inner command's own value, so subscribers
				// that leave it alone keep that value.
				IWEnumCallbackStatusType ret = e.CommandCallbackStatus;

				Fire_ExecuteFailed(e.Error, ref ui, ref ret);

				e.UI = ui;
				e.CommandCallbackStatus = ret;
			}
		}

		//it is valid to call other commands here (except ExecuteCommand - RunOtherCommand is deprecated,
		//use a separate command to execute the chain commands)
		protected void FileOpenCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
		{
			WFileOpenCmd cmd = sender as WFileOpenCmd;
			if (cmd != null)
			{
				ContextItems.Replace(cmd.ContextItems);

				// The selected command id is always refreshed. The open type changes only when a
				// specific type was selected.
				IWEnumAttemptFileOperation enumOpenType = _miscUtil.GetSelectedCommandID(cmd.ContextItems, out _openCmddID);
				if (enumOpenType != IWEnumAttemptFileOperation.iwAttemptDefaultOpenType)
				{
					_enumOpenType = enumOpenType;
				}

				// These three calls each set the status to succeeded when their context item is
				// present, and they all add to or act on _aFiles and the open documents.
				GetDownloadedFileNamesResult();

				//this is the code that handles drive files being opened (MS Outlook Attachment files)
				Get2OpenedDriveFilesResult();

				//set the last opened file as Active.
				Need2SetOpenedFileActive();

				//_FileOpenCmd.CommandExecuteStatus is iwCommandExecSucceeded if Cancelled in File Open Dialog
				//this is to distinguish a Cancel in File Open Dialog (BackStage Click) from a Refresh (Clicking Refresh Button In BackStage)
				if (_aFiles.Count > 0)
				{
					CommandExecuteStatus = IWCommandExecuteStatus.iwCommandExecSucceeded;

					//propagate changed contextItem back
					object contextItems = null; // pass nothing back
					IWEnumCallbackStatusType ret = IWEnumCallbackStatusType.iwCallbackOK;
					ArrayList taskList;
					//AddToTasklist is an expensive call since it launches the RunOtherCommand. To improve performace
					// we will pass the TaskConfigFile or Command Object so that eh caller can just call the RoC once.
					Fire_ExecuteSucceeded(ref contextItems, ref ret, out taskList);

					IWCommand taskCommand;

					Fire_ExecuteSucceeded(ref contextItems, ref ret, out taskCommand);

					string taskConfigFile;

					Fire_ExecuteSucceeded(ref contextItems, ref ret, out taskConfigFile);

					// The task list, config file and task command gathered from subscribers are
					// passed back so the caller can run the follow-up work once.
					e.AddToTaskList(taskList);
					e.TaskConfigFile = taskConfigFile;
					e.TaskCommand = taskCommand;
					e.CommandCallbackStatus = ret;
				}
			}
		}
		protected void PortableFileOpenCmd_OnRefresh(object sender, EventArgs e)
		{
			WPortableFileOpenCmd cmd = sender as WPortableFileOpenCmd;
			if (cmd != null)
			{
				ContextItems.Replace(cmd.ContextItems);
				Fire_OnRefresh();
			}
		}

		protected void PortableFileOpenCmd_PreExecute(object sender, WCommandCallbackEventArgs e)
		{
			WPortableFileOpenCmd cmd = sender as WPortableFileOpenCmd;
			if (cmd != null)
			{
				ContextItems.Replace(cmd.ContextItems);
				CommandExecuteStatus = IWCommandExecuteStatus.iwCommandExecInProgress;

				object ui = e.UI;
				IWEnumCallbackStatusType ret = IWEnumCallbackStatusType.iwCallbackOK;

				Fire_PreExecute(ref ui, ref ret);

				e.CommandCallbackStatus = ret;
				e.UI = ui;
			}
		}


		protected void PortableFileOpenCmd_OnInitializeUI(object sender, WCommandCallbackEventArgs e)
		{
			WPortableFileOpenCmd cmd = sender as WPortableFileOpenCmd;
			if (cmd != null)
			{
				ContextItems.Replace(cmd.ContextItems);
				CommandExecuteStatus = IWCommandExecuteStatus.iwCommandExecUIInitialized;
				//get the response to the caller
				object ui = e.UI;
				IWEnumCallbackStatusType ret = IWEnumCallbackStatusType.iwCallbackOK;

				Fire_OnInitilizeUI(ref ui, ref ret);
				e.CommandCallbackStatus = ret;
				e.UI = ui;
			}
		}

		protected void PortableFileOpenCmd_OnCancel(object sender, EventArgs e)
		{
			WPortableFileOpenCmd cmd = sender as WPortableFileOpenCmd;
			if (cmd != null)
			{
				ContextItems.Replace(cmd.ContextItems);
				CommandExecuteStatus = IWCommandExecuteStatus.iwCommandExecCancelled;

				Fire_OnCancel();
			}
		}

		protected void PortableFileOpenCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
		{
			WPortableFileOpenCmd cmd = sender as WPortableFileOpenCmd;
			if (cmd != null)
			{
				ContextItems.Replace(cmd.ContextItems);
				CommandExecuteStatus = IWCommandExecuteStatus.iwCommandExecFail;

				object ui = e.UI;
				IWEnumCallbackStatusType ret = e.CommandCallbackStatus;

				Fire_ExecuteFailed(e.Error, ref ui, ref ret);

				e.UI = ui;
				e.CommandCallbackStatus = ret;
			}
		}

		protected void PortableFileOpenCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
		{
			WPortableFileOpenCmd cmd = sender as WPortableFileOpenCmd;
			if (cmd == null)
			{
				return;
			}
			
			ContextItems.Replace(cmd.ContextItems);
			GetDownloadedFileNamesResult();

			//this is the code that handles drive files being opened (MS Outlook Attachment files)
			Get2OpenedDriveFilesResult();
			Need2SetOpenedFileActive();

			//_FileOpenCmd.CommandExecuteStatus is iwCommandExecSucceeded if Cancelled in File Open Dialog
			//this is to distinguish a Cancel in File Open Dialog (BackStage Click) from a Refresh (Clicking Refresh Button In BackStage)
			if (CommandExecuteStatus != IWCommandExecuteStatus.iwCommandExecSucceeded)
			{
				return;
			}
			//propagate changed contextItem back

			object contextItems = null; // pass nothing back
			IWEnumCallbackStatusType ret = IWEnumCallbackStatusType.iwCallbackOK;
            ArrayList taskList;
            //AddToTasklist is an expensive call since it launches the RunOtherCommand. To improve performace
            // we will pass the TaskConfigFile or Command Object so that eh caller can just call the RoC once.
            Fire_ExecuteSucceeded(ref contextItems, ref ret, out taskList);

			IWCommand taskCommand;

			Fire_ExecuteSucceeded(ref contextItems, ref ret, out taskCommand);

			string taskConfigFile;

			Fire_ExecuteSucceeded(ref contextItems, ref ret, out taskConfigFile);

            e.AddToTaskList(taskList);
			e.TaskConfigFile = taskConfigFile;
			e.TaskCommand = taskCommand;
			e.CommandCallbackStatus = ret;
		}


		//get downloaded files
		private void GetDownloadedFileNamesResult()
		{
			//get downloaded files
			ArrayList results = ContextItems.ObjectByName("daldaTia.Open.DownloadedFileFullNames") as ArrayList;
			if (results != null)
			{
				CommandExecuteStatus = IWCommandExecuteStatus.iwCommandExecSucceeded;
				// Only paths that exist on disk are added, and each one is turned into an add-in
				// file with its attributes.
				foreach (string path in results)
				{
					if (FileUtil.FileExists(path) != FileUtil.FileExistResult.fileNotExisted)
					{
						IWAddinFile afile = new WAddinFile();
						MiscUtil.GetAddinFileFromPath(ApplicationObject, Options, afile, path);
						_aFiles.Add(afile);
					}
				}
			}
		}

		/// <summary>
		/// Add 2 opened drive files to _FilesToOpen.
		/// </summary>
		private void Get2OpenedDriveFilesResult()
		{
			//this is the code that handles drive files being opened (MS Outlook Attachment files)
			string[] driveFiles = ContextItems.ObjectByName("daldaTia.Open.DriveFiles") as string[];
			if (driveFiles != null)
			{
				CommandExecuteStatus = IWCommandExecuteStatus.iwCommandExecSucceeded;

				foreach (var driveFile in driveFiles)
				{
					// some unit testa delete odma test files, so the FileExists case change from i0 to i1 ==> use FileExists api.
					if (FileUtil.FileExists(driveFile) == FileUtil.FileExistResult.fileExisted)
					{
						IWIntegratedDocument existingDoc;
						// A file that is already open in the host is activated instead of being
						// added again. Errors from releasing the document wrapper are ignored so
						// the remaining files are still processed.
						if (IntegratedApplication != null && 
								IntegratedApplication.IsFileOpened(driveFile, out existingDoc))
						{
							//If file is already open concern MO role in native app now that it has been downloaded.
							existingDoc.Activate();
							try
							{
								(existingDoc as IDisposable)?.Dispose();
							}
							catch
							{
								//ignore
							}
						}
						else
						{
							WAddinFile afile = new WAddinFile();
							MiscUtil.GetAddinFileFromPath(ApplicationObject, Options, afile, driveFile);
							_aFiles.Add(afile);
						}
					}
				}
				
				// The drive files are removed after processing so a later read in the same session
				// does not add them a second time.
				ContextItems.RemoveByName("daldaTia.Open.DriveFiles");
			}
		}

		//set the last opened file as Active.(word and powerpoint only)
		//a special case is: if last opened file is wordPane, we cannot create it there(bug in word),
		//keep it in pane (opened but not active) instead of close and recreate it.
		private void Need2SetOpenedFileActive()
		{
			// When the inner command reports a last opened document, the run counts as successful
			// and that document is brought to the front.
			IWIntegratedDocument lastOpenedDoc = ContextItems.ObjectByName("daldaTia.LastOpenedIntegratedFile") as IWIntegratedDocument;
			if (lastOpenedDoc != null)
			{
				CommandExecuteStatus = IWCommandExecuteStatus.iwCommandExecSucceeded;
				lastOpenedDoc.Activate();
			}
		}
		#endregion
	}
}
