/*
 * Saves the host application's active file to a document server, either importing it as a new
 * document or checking it in as a new version, and falls back to an offline (portable) save when
 * the server is unreachable. Execute resolves the active file and then takes one of two paths.
 * When a VirtualDocument with a virtual ID is already set, HandleSavingVirtualDocumentToServer
 * chooses import or new version, and PortableSavingVirtualDocument runs if the server is marked
 * unreachable. Otherwise GetVirtualDocument opens a save dialog command, online or portable, whose
 * success handler fills VirtualDocument. State passes through ContextItems, VirtualDocument,
 * ReturnWDocument, FileSaveDisposition and CommandExecuteStatus, which the inner commands' event
 * handlers set and which the callers read right after each inner Execute returns.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections;
using System.Reflection;
using System.IO;

using daldaTia.Utilities;

using Com.daldaTia.IWAddinInterfaces;
using WAddinBaseCommand = Com.daldaTia.iwAddinObjects.WAddinBaseCommand;
using WAddinFile = Com.daldaTia.iwAddinObjects.WAddinFile;
using WBaseCommand = daldaTia.iwObjects.WBaseCommand;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.iwCommands;
using daldaTia.Common.Properties;
using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.WorkOfficeAddIn.Patcher;

namespace Com.daldaTia.iwAddinExtension
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[DefaultMember("Name")]
	[ProgId("Com.daldaTia.iwAddinExtension.WAddinSaveFileMgr")]
	[Guid("D921173D-0B6A-400F-A043-7FD484F8B3D5")]
	public class WAddinSaveFileMgr : WAddinBaseCommand, IWAddinSaveDocument
	{
		/// <summary>
		/// Names of context items this command accepts, filled by InitContextItemsHelper; the
		/// property setter replaces the whole list.
		/// </summary>
		protected ArrayList _acceptedContextItems;

		internal MiscUtil _miscUtil;

		/// <summary>
		/// _docServer is resolved lazily in RunFileSaveAsCommand from the preferred server and then
		/// kept for later calls on the same instance.
		/// </summary>
		protected FileUtil _fileUtil;
		protected IWDaldaTiaServer _docServer = null;

		/// <summary>
		/// Server document of ActiveFile, refreshed from ActiveFile.WDocument in Execute,
		/// GetNewVirtualDocument, IsPortableSaveAllowed and PreparePreSaveAContextItems; null means
		/// the active file carries no server document.
		/// </summary>
		private IWDocument _wDoc = null;
		/// <summary>
		/// Guards only the Enabled getter, so concurrent evaluations of its checks do not
		/// interleave.
		/// </summary>
		private readonly object _lock = new object();

		public WAddinSaveFileMgr() : base()
		{
			_acceptedContextItems = new ArrayList();
			_miscUtil = new MiscUtil();
			_fileUtil = new FileUtil();

			SelectionType = IWEnumSelectionType.defaultOneSelect;  
			Name = "Com.daldaTia.iwAddinExtension.WAddinSaveFileMgr";
			CommandType = IWCommandType.clientCmd;
			IsUIVisible = true;
			Label = LocalizableResources.LABEL_WORKSITESAVEAS;
			Screentip = Supertip = Description = LocalizableResources.SUPERTIP_CHECKINWSDOC; 
			ReturnedContextItems = new ArrayList();
			// Must run after _acceptedContextItems and ReturnedContextItems are created, because
			// it adds names to both lists.
			InitContextItemsHelper();
		}

		public override ArrayList AcceptedContextItems
		{
			get 
			{
				return _acceptedContextItems;
			}
			set 
			{
				_acceptedContextItems = value;
			}
		}

		/// <summary>
		/// ConnectionMode
		/// </summary>
		public override IWEnumConnectionMode ConnectionMode
		{
			// Checks run in a fixed order, so a connected server reports Online even if
			// LoginCanceled is also set; the base mode is used when ActiveFile is not a cache
			// file, has no cached document, or its server matches none of the three states.
			get
			{
				IWAddinFileCache cacheAddinFile = ActiveFile as IWAddinFileCache;
				IWDaldaTiaServer server = cacheAddinFile?.CachedWDocument?.Server;
				if (server != null && server.Connected)
				{
					return IWEnumConnectionMode.Online;
				}
				else if (server != null && server.LoginCanceled)
				{
					return IWEnumConnectionMode.UserSignOff;
				}
				else if (server != null && server.LastReachableStatus == IWServerReachableStatus.NotReachable) 
				{
					return IWEnumConnectionMode.Offline;
				}
				return base.ConnectionMode;
			}
		}

		public IWAddinFile ActiveFile { get; set; }

		/// <summary>
		/// Gets IsSaveAllowed
		/// </summary>
		/// <remarks>If a save is currently in progress, we do not allow other saves, especially save to the file just got checked in.</remarks>
		public bool IsSaveAllowed
		{
			get
			{
				// Delegates to the patcher; a false result lets callers refuse a second save while
				// one is in progress.
				return BaseOfficeAppPatcher.IsSaveAllowed(ApplicationObject, true);
			}
		}

		#region IWAddinSaveDocument Members

		/// <summary>
		/// this property will be used in client's save as dialog multiple
		/// document case and for setting a new file name when doing save as new version
		/// </summary>
		public string FileName { get; set; }

		/// <summary>
		/// Set from the host's save-as types when the dialog is prepared, then passed back to the
		/// caller.
		/// </summary>
		public string NativeFileType { get; set; }

		/// <summary>
		/// Reset to -1 at the start of every Execute, then set from the dialog's chosen type index,
		/// or to 0 when the dialog returns no index.
		/// </summary>
		public int NativeSaveAsTypeIndex { get; set; }

		public string[] NativeSaveAsTypeExtensions { get; set; }

		public ArrayList NativeSaveAsTypes { get; set; }

		/// <summary>
		/// Result of an import or new-version run; ImportDocument and SaveAsNewVersion return 0
		/// only when this is non-null after the inner command runs.
		/// </summary>
		public IWAddinFile ReturnWDocument { get; set; }


		/// <summary>
		/// isdUnknown tells GetVirtualDocument and HandleSavingVirtualDocumentToServer to derive
		/// the disposition themselves; the dialog's success handlers overwrite it with the user's
		/// choice.
		/// </summary>
		public IWEnumSaveDisposition FileSaveDisposition { get; set; }

		/// <summary>
		/// If set with a non-empty VirtualID before Execute, the dialog is skipped and this
		/// document is saved directly; the import and new-version success handlers set it back to
		/// null.
		/// </summary>
		public IWDocument VirtualDocument { get; set; }

		/// <summary>
		/// Passed to every inner command under the "daldaTia.Save.SaveAsOption" key.
		/// </summary>
		public IWEnumFileLockOption FileLockOption { get; set; }

		public bool EnableSaveAsTypeSelection { get; set; }

		/// <summary>
		/// When true, ImportDocument derives the description from the file name even if
		/// VirtualDocument already has one.
		/// </summary>
		public bool UseFileNameAsDescription { get; set; }

		#endregion // IWAddinSaveDocument Members

		#region virtual function

        /// <summary>
        /// Enabled property
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Each check returns false at the first failure, and base.Enabled is consulted
                // only when all of them pass.
                lock (_lock)
                {
                    if (!(ActiveFile is IWAddinFileCache))
                        return false;

                    if (_miscUtil.IsSupportedOfficeAddin(ApplicationObject) == false)
                        return false;

                    // Lost contexts causes the downloaded temp file exist without any bookmark info.
                    // Disable the command so that we won't save a mess to server.
                    var cacheFile = (ActiveFile as IWAddinFileCache);
                    // A coauthored file that has no cached server document is disabled, because
                    // saving it would lose its context.
                    if (cacheFile.CachedWDocument == null &&
                        WCoauthoredDocument.IsCoauthoredDocument(ActiveFile.FullName))
                    {
                        return false;
                    }

                    // WorkAuto: E-Mail1:MSG is shown as opened but no preview is available
                    if (BaseOfficeAppPatcher.IsProtectedViewActivated(ApplicationObject, ActiveFile.Object))
                    {
                        return false;
                    }

                    // Using Save As New Version to save a document is opened within other product's container,
                    // and we choose to save a copy, the changes are saved into the original document.
                    var officeApp = IntegratedApplication as IWOfficeApplication;
                    // When the host is not an IWOfficeApplication, the container check and the
                    // visibility check are both skipped.
                    if (officeApp != null)
                    {
                        // Disable save to avoid changes being applied to a mis-matched document.
                        if (officeApp.IsOperatingInsideOtherContainer())
                            return false;

						// File Save is enabled when an MSG contains an attachment, which is opened in Outlook Inspector.
						var wDoc = officeApp.ActiveDocument;
						if (wDoc != null && !wDoc.IsVisible)
							return false;
                    }

                    return base.Enabled;
                }
            }
        }

		/// <summary>
		/// Overwrite the base class Execute method
		/// </summary>
		public override long Execute()
		{
			Log.TraceEnter();
			// Base execution runs first; the resets that follow clear results left over from a
			// previous run on this instance.
			base.Execute();

			ReturnWDocument = null;
			long returnValue = -1;
			NativeSaveAsTypeIndex = -1;

			this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_NORMAL;

			// True when the caller supplied no active file; GetAcceptAddinFile may then create one
			// for this run, and that file is disposed before returning so it does not outlive the
			// call.
			bool isAddedToActiveFileCache = (ActiveFile == null);
			if (ActiveFile == null)
			{
				// With no active file and zero open documents in the host, there is nothing to
				// save, so the command fails early with a missing-file error.
				if (_miscUtil.IsSupportedOfficeAddin(ApplicationObject) && 
					ApplicationObject != null && BaseOfficeAppPatcher.GetDocumentCount(ApplicationObject, false, false) == 0)
				{
					this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_ERROR;
					_miscUtil.Fire_ExecuteFailed(this, LocalizableResources.E_MISSING_FILE);
					Log.TraceExit("There is no active document to save and sync.");
					return -1;
				}
			}

			var cachedFile = ActiveFile;
			// GetAcceptAddinFile may replace cachedFile through the ref parameter; on failure, a
			// file it created for this run is disposed.
			if (!_miscUtil.GetAcceptAddinFile(this, ref cachedFile, ApplicationObject, FileName))
			{
				if (isAddedToActiveFileCache)
				{
					(cachedFile as IWAddinFileCache)?.Dispose();
				}

				this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_ERROR;
				_miscUtil.Fire_ExecuteFailed(this, LocalizableResources.E_MISSING_FILE);
				Log.TraceExit();
				return returnValue;
			}

			ActiveFile = cachedFile;
			_wDoc = ActiveFile.WDocument;

			if (VirtualDocument != null && !string.IsNullOrEmpty(VirtualDocument.VirtualID))
			{

				// A nonzero result with status COMMAND_RUN_DISCONNECTED means the server was
				// unreachable, so the portable save replaces the result; other failures keep the
				// -1.
				if ((returnValue = HandleSavingVirtualDocumentToServer()) != 0)
				{
					// Connection issue. Run Portable function
					if (this.CommandExecuteStatus == IWCommandExecuteStatus.COMMAND_RUN_DISCONNECTED)
					{
						returnValue = PortableSavingVirtualDocument();
					}
				}
			}
			else
			{
				// The dialog path needs ApplicationName; the warning box is suppressed when a
				// "daldaTia.UnitTest" context item is present.
				if (string.IsNullOrEmpty(ApplicationName))
				{
					this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_ERROR;
					Log.TraceExit(string.Format("{0} command requires the host application name", nameof(WAddinSaveFileMgr)));
					if (IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
					{
						iwMessageBox.Show(string.Format(LocalizableResources.E_OP_MISSING_APPLICATION_NAME, nameof(WAddinSaveFileMgr)), LocalizableResources._WORKSITE,
											MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					Log.TraceExit();
					return returnValue;
				}

				returnValue = GetVirtualDocument();
			}

			if (isAddedToActiveFileCache)
			{
				(ActiveFile as IWAddinFileCache)?.Dispose();
			}
			Log.TraceExit();
			return returnValue;
		}

		/// <summary>
		/// PortableSavingVirtualDocument
		/// </summary>
		/// <returns>
		/// 0: succeeded
		///-1: failed or canceled
		/// </returns>
		private long PortableSavingVirtualDocument()
		{
			// An offline save only needs the local file; when it is missing, the result is an
			// error and -1, with a message box unless running under the unit-test item.
			if (!File.Exists(VirtualDocument.FilePath))
			{
				this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_ERROR;
				Log.TraceExit(string.Format("PortableSavingVirtualDocument failed: File {0} does not exist", VirtualDocument.FilePath));
				if (this.IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
				{
					iwMessageBox.Show(string.Format(LocalizableResources.IDS_MISSING_FILE, VirtualDocument.FilePath), LocalizableResources._WORKSITE,
									  MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				return -1;
			}
			// A profile is written to the file only when none is found at that path, so an
			// existing profile is never overwritten here.
			if (WDocumentManager.GetWObjectFromPath(VirtualDocument.FilePath) == null)
			{
				WDocProfileManager.WriteDocumentProfile(VirtualDocument, VirtualDocument.FilePath);
			}
			this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_WORK_COMPLETED;
			return 0;
		}

		/// <summary>
		/// Get the virtual document from a local file(Word, Excel, PowerPoint,...)
		/// </summary>
		protected long GetVirtualDocument()
		{
			Log.TraceEnter();

			// Only an unknown disposition is resolved; GetSaveDisposition yields either isdImport
			// or isdUnknown, and an explicit choice from the caller is kept.
			if (FileSaveDisposition == IWEnumSaveDisposition.isdUnknown)
				FileSaveDisposition = GetSaveDisposition();

			long returnValue = GetNewVirtualDocument();
			Log.TraceExit();
			return returnValue;
		}

		/// <summary>
		/// Get the virtual document from a local file(Word, Excel, PowerPoint,...) for 
		/// a new version
		/// </summary>
		protected long GetNewVirtualDocument()
		{
			Log.TraceEnter();
			bool fDoesExist = true;
			// For a new version, the local file must still exist; paths starting with "http" are
			// not checked on disk.
			if (FileSaveDisposition == IWEnumSaveDisposition.isdNewVersion)
			{
				try
				{
					if (ActiveFile != null)
					{
						_wDoc = ActiveFile.WDocument;
						if (!ActiveFile.FullName.StartsWith("http") && !File.Exists(ActiveFile.FullName))
						{
							// Save as dialog was just opened midleway when doing offline new deliverable for the closed e-mail MSG file.
							fDoesExist = false;
						}
					}
				}
				catch (Exception ex)
				{
					fDoesExist = false;
					WProdCloudLog.PublishException(ExceptionType.getActiveObjectFailed, ex, "GetVirtualNewVersion");
				}

				// Error occurs when user enters too long file name
				// When ActiveFile is not found and its directory exist, return to instruct application not to update document.
				if (!fDoesExist && !string.IsNullOrEmpty(Path.GetDirectoryName(ActiveFile.FullName)))
				{
					this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_ERROR;
					Log.TraceExit(string.Format("File {0} does not exist. ", ActiveFile.FullName));
					return -1;
				}
			}

			WContextItems wContextItems = PreparePreSaveAContextItems();

			// A new version without a known server document gets a picker caption, and mail file
			// properties are read from the host only when a preferred server exists.
			if (FileSaveDisposition == IWEnumSaveDisposition.isdNewVersion && _wDoc == null)
			{
				// Provide title for new version if working document is not available
				wContextItems.Add("daldaTia.Browse.Caption", LocalizableResources.IDS_SELECT_FOR_NEW_VER);
				IWMailFileProperties mailFileProperties = null;
				var preferredServer = WServerMgr.Instance.PreferredServer;
				if (preferredServer != null)
				{
					var additionalProperties = BaseOfficeAppPatcher.GetWMailFileProperties(ApplicationObject, ActiveFile.Object, preferredServer?.LoginUser?.email);
					if (!string.IsNullOrWhiteSpace(additionalProperties))
					{
						mailFileProperties = WMailFileProperties.FromXml(additionalProperties);
					}
				}
				// This goes into this.ContextItems, the same collection
				// PreparePreSaveAContextItems returned as wContextItems, so the dialog command
				// sees it.
				if (mailFileProperties != null)
				{
					// Provide base filename and version type for new version
					ContextItems.Add("daldaTia.MailedDcoumentProperties", mailFileProperties);
				}
			}

			// The dialog's return value is ignored; the outcome arrives through
			// FileSaveCmd_ExecuteSucceeded setting VirtualDocument.
			RunFileSaveAsCommand(ref wContextItems);

			CleanupContextItems();

			// Success means only that a virtual document was produced; a cancel or failure leaves
			// VirtualDocument null and gives -1.
			long returnValue = (VirtualDocument != null) ? 0 : -1;
			Log.TraceExit(string.Format("return : {0}, saveDisp : {1}, commandStatus : {2}", returnValue, FileSaveDisposition, CommandExecuteStatus));
			return returnValue;
		}

		/// <summary>
		/// OnCancel 
		/// </summary>
		protected void FileSaveCmd_OnCancel(object sender, EventArgs e)
		{
			this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_CANCELED;
		}

		/// <summary>
		/// Execute is succeeded
		/// </summary>
		protected void FileSaveCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
		{
			WFileSaveCmd cmd = sender as WFileSaveCmd;
			// The inner command's context items replace this command's, so every key the dialog
			// set becomes visible to the caller.
			this.ContextItems.Replace(cmd.ContextItems);

			FileSaveDisposition = (IWEnumSaveDisposition)Convert.ChangeType(
				this.ContextItems.ObjectByName("daldaTia.Save.SaveDisposition"), typeof(IWEnumSaveDisposition));

			var saveTypesIndex = this.ContextItems.ObjectByName("daldaTia.Browse.TypesIndex");
			// A missing type index defaults to 0.
			NativeSaveAsTypeIndex = saveTypesIndex != null ? (int)Convert.ChangeType(saveTypesIndex, typeof(int)) : 0;

			WDocument virtualDoc = this.ContextItems.ObjectByName("daldaTia.Save.VirtualDocument") as WDocument;
			// Status becomes work-completed only when the dialog produced a virtual document;
			// otherwise the status set by other handlers is kept.
			if (virtualDoc != null)
			{
				VirtualDocument = virtualDoc;
				this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_WORK_COMPLETED;
				Log.TraceExit(string.Format("virtual document's id is {0} and path is {1}", virtualDoc.VirtualID, virtualDoc.FilePath));
			}
		}

		/// <summary>
		/// runs the file save as command
		/// </summary>
		protected long RunFileSaveAsCommand(ref WContextItems wContextItems)
		{
			Log.TraceEnter();

			// The preferred server is captured on the first call and reused afterwards, even if
			// the preferred server changes.
			if (_docServer == null)
			{
				_docServer = WServerMgr.Instance.PreferredServer;
			}

			long returnValue = -1;

			if (wContextItems == null)
				wContextItems = new WContextItems();

			// The online dialog runs when no server is known or the server is not marked
			// NotReachable; only a known unreachable server triggers the portable dialog.
			if (_docServer == null || _docServer.LastReachableStatus != IWServerReachableStatus.NotReachable)
			{
				// The connection mode is captured before the dialog runs, so the post-execute
				// update compares against the state at the start.
				IWEnumConnectionMode currentConnectionMode = base.ConnectionMode;

				WFileSaveCmd fileSaveCmd = new WFileSaveCmd();
                fileSaveCmd.SelectionType = IWEnumSelectionType.defaultOneSelect;
				fileSaveCmd.Options = Options;

				fileSaveCmd.ExecuteSucceeded += new ExecuteSucceededCallbackHandler(FileSaveCmd_ExecuteSucceeded);
				fileSaveCmd.OnCancel += new EventHandler(FileSaveCmd_OnCancel);

				wContextItems.Add("ApplicationName", ApplicationName);
				wContextItems.Add("daldaTia.Save.SaveDisposition", FileSaveDisposition);
				wContextItems.Add("daldaTia.Save.SaveAsOption", FileLockOption);
				// A caption already supplied, such as the new-version picker title from
				// GetNewVirtualDocument, is kept; the default save title is added only when none
				// exists.
				if (wContextItems.ObjectByName("daldaTia.Browse.Caption") == null)
				{
					// If command from Outlook Sharing Bar: wContextItems will be null.
					wContextItems.Add("daldaTia.Browse.Caption", LocalizableResources.IDS_SAVE_DIALOG_TITLE);
				}

				fileSaveCmd.Initialize(wContextItems);
				fileSaveCmd.IsUIVisible = IsUIVisible;
				returnValue = fileSaveCmd.Execute();

				// Exclude virtual document object
				if (fileSaveCmd.ContextItems.ItemByName("daldaTia.Save.VirtualDocument") == null)
				{
					// The shared post-execute update of this command's properties runs only when
					// the dialog left no virtual document in its context items.
					_miscUtil.UpdateCommandCommonPropertiesPostExecute(this, fileSaveCmd, currentConnectionMode);
				}
			}
			else
			{
				returnValue = PortableExecute(ref wContextItems);
			}
			Log.TraceExit();
			return returnValue;
		}

		/// <summary>
		/// runs the file save as command
		/// </summary>
		protected long PortableExecute(ref WContextItems wContextItems)
		{
			Log.TraceEnter();
			// A blocked offline save reports an internal error without opening any dialog;
			// IsPortableSaveAllowed has already shown the reason.
			if (!IsPortableSaveAllowed())
			{
				this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_INTERNAL_ERROR;
				Log.TraceExit();
				return -1;
			}

			WBaseCommand command = new WPortableFileSaveCmd();

			command.SelectionType = IWEnumSelectionType.defaultOneSelect;
			command.Options = Options;

			command.ExecuteSucceeded += new ExecuteSucceededCallbackHandler(PortableFileSaveCmd_ExecuteSucceeded);
			command.OnCancel += new EventHandler(PortableFileSaveCmd_OnCancel);

			wContextItems.Add("ApplicationName", ApplicationName);
			wContextItems.Add("daldaTia.Save.SaveDisposition", FileSaveDisposition);
			// The offline dialog's title is the normal save title with the offline-mode marker
			// appended in square brackets.
			wContextItems.Add("daldaTia.Browse.Caption", $"{LocalizableResources.IDS_SAVE_DIALOG_TITLE} [{LocalizableResources.KEY_PRODUCT_MODE_OFFLINE}]");

			command.Initialize(wContextItems);
			command.IsUIVisible = IsUIVisible;
			// As with the online dialog, the result document arrives through
			// PortableFileSaveCmd_ExecuteSucceeded, not through this return value.
			long returnValue = command.Execute();

			Log.TraceExit();
			return returnValue;
		}

		protected bool IsPortableSaveAllowed()
		{
			// Offline saving is refused only for a new version of a file that has a server
			// document; every other case is allowed.
			if (ActiveFile == null)
				return true;
			_wDoc = ActiveFile.WDocument;
			if (_wDoc == null)
				return true;
			if (FileSaveDisposition != IWEnumSaveDisposition.isdNewVersion)
				return true;

			bool portable;

			string msg = string.Empty;
			portable = true;
			if (WPortableManager.IsPortableDocument(_wDoc))
			{
				msg = LocalizableResources.ERROR_SAVEASNEWVERSION_PORTABLE;
				portable = false;
			}
			// The second check runs only if the first passed, so when both apply, the
			// portable-document message is the one shown.
			if (portable && !string.IsNullOrEmpty(WPortableManager.FindFirstOfflineNewVersion(_wDoc, Options)))
			{
				msg = LocalizableResources.ERROR_SAVEASNEWVERSION_UNLOADED;
				portable = false;
			}

			if (!portable && IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
			{
				Log.Debug(msg);
				iwMessageBox.Show(msg, LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			return portable;
		}

		/// <summary>
		/// OnCancel 
		/// </summary>
		protected void PortableFileSaveCmd_OnCancel(object sender, EventArgs e)
		{
			this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_CANCELED;
		}

		/// <summary>
		/// Execute is succeeded
		/// </summary>
		protected void PortableFileSaveCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
		{
			WPortableFileSaveCmd cmd = sender as WPortableFileSaveCmd;
			this.ContextItems.Replace(cmd.ContextItems);

			var saveDisposition = this.ContextItems.ObjectByName("daldaTia.Save.SaveDisposition");
			// Unlike the online handler, a missing disposition falls back to isdUnknown instead of
			// being converted from null.
			FileSaveDisposition = saveDisposition != null ? (IWEnumSaveDisposition)Convert.ChangeType(saveDisposition, typeof(IWEnumSaveDisposition)) : IWEnumSaveDisposition.isdUnknown;

			var saveTypesIndex = this.ContextItems.ObjectByName("daldaTia.Browse.TypesIndex");
			NativeSaveAsTypeIndex = saveTypesIndex != null ? (int)Convert.ChangeType(saveTypesIndex, typeof(int)) : 0;

			WDocument virtualDoc = this.ContextItems.ObjectByName("daldaTia.Save.VirtualDocument") as WDocument;
			if (virtualDoc != null)
			{
				// Records the working server document's ID on the offline result so the new
				// version can later be tied to the original; virtual working documents are
				// skipped.
				if (_wDoc != null && _wDoc.IsVirtual == false)
				{
					virtualDoc.AdditionalProperties.AddItem("OriginalDocumentID", _wDoc.ID);
				}
				VirtualDocument = virtualDoc;
				this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_WORK_COMPLETED;
				Log.TraceExit(string.Format("virtual document's id is {0} and path is {1}", virtualDoc.VirtualID, virtualDoc.FilePath));
			}
		}

		protected void CleanupContextItems()
		{
			// Can't edit a file already in use
			if (this.ContextItems.Count > 0)
			{
				// Removes the dialog-related keys that PreparePreSaveAContextItems and the dialog
				// added, so they do not leak into a later run on this instance.
				this.ContextItems.RemoveByName("daldaTia.CommandList");
				this.ContextItems.RemoveByName("daldaTia.Browse.Caption");
				this.ContextItems.RemoveByName("daldaTia.Browse.SaveFilterTypes");
				this.ContextItems.RemoveByName("daldaTia.Browse.FilterType.Extensions");
				this.ContextItems.RemoveByName("daldaTia.Browse.TypesIndex");
				this.ContextItems.RemoveByName("daldaTia.Import.DocExtion");
				this.ContextItems.RemoveByName("daldaTia.GetNewDocumentPath");
			}
		}

		/// <summary>
		/// Handle saving virtual document to server
		/// </summary>
		protected long HandleSavingVirtualDocumentToServer()
		{
			Log.TraceEnter();
			// Clears a previous run's in-use flag so the flag reflects this run only;
			// ImportDocument and SaveAsNewVersion set it again when the file is locked.
			ContextItems.RemoveByName("daldaTia.Local.FileInUse");
			IWDaldaTiaServer server = VirtualDocument?.Server;
			if (server == null)
			{
				// A virtual document without its own server falls back to the preferred server for
				// the reachability test.
				server = WServerMgr.Instance.PreferredServer;
			}
			if (server != null && server.LastReachableStatus == IWServerReachableStatus.NotReachable)
			{
				// connection issue, fall back to portable mode
				this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_DISCONNECTED;
				Log.TraceExit();
				return -1;
			}
			if (!FileExists(VirtualDocument.FilePath))
			{
				this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_ERROR;
				Log.TraceExit("WAddinSaveFileMgr::HandleSavingVirtualDocumentToServer failed: File " + VirtualDocument.FilePath + " does not exist");
				return -1;
			}
			// Returns the profile already stored at the file path, or null after writing a new
			// one, so a non-null wObjDoc means the file had a prior profile.
			IWDocument wObjDoc = CheckVirtualDocADS(VirtualDocument);
			this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_WORK_STARTED;

			// With no explicit disposition, a prior virtual profile whose ID equals its VirtualID
			// (ignoring case, e.g. "ab12" and "AB12") at version 1 is treated as never uploaded
			// and imported; every other unknown case becomes a new version.
			if (FileSaveDisposition == IWEnumSaveDisposition.isdUnknown
				&& wObjDoc != null
				&& wObjDoc.IsVirtual
				&& String.Compare(wObjDoc.ID, wObjDoc.VirtualID, StringComparison.OrdinalIgnoreCase) == 0 && wObjDoc.VersionNumber == 1)
			{
				FileSaveDisposition = IWEnumSaveDisposition.isdImport;
			}
			if (FileSaveDisposition == IWEnumSaveDisposition.isdImport)
			{
				Log.TraceExit();
				return ImportDocument();
			}
			Log.TraceExit();
			return SaveAsNewVersion();
		}

		/// <summary>
		/// Import the document with virtual document object 
		/// </summary>
		protected long ImportDocument()
		{
			Log.TraceEnter();
			try
			{
				// Without a virtual document or its path there is nothing to import, so the method
				// returns -1 directly.
				if (VirtualDocument == null || string.IsNullOrEmpty(VirtualDocument.FilePath))
				{
					return -1;
				}

				if (this.ContextItems == null)
				{
					this.ContextItems = new WContextItems();
				}

				this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_WORK_STARTED;

				// set -1 to new version pop up defaultVersionFlag during Import
				ReturnWDocument = null;
				// Removes results of an earlier run so the success handler sees only this import's
				// new document.
				this.ContextItems.RemoveByName("daldaTia.NewDocument");
				this.ContextItems.RemoveByName("daldaTia.NewDocuments");


				WDocImportCmd command = new WDocImportCmd();

				command.ExecuteSucceeded += new ExecuteSucceededCallbackHandler(DocImportCmd_ExecuteSucceeded);
				command.ExecuteFailed += new ExecuteFailedCallbackHandler(DocImportCmd_ExecuteFailed);
				command.OnCancel += new EventHandler(DocImportCmd_OnCancel);


				// for import, need provide the file full name, or document's file path
				this.ContextItems.Add("daldaTia.Save.SaveDisposition", IWEnumSaveDisposition.isdImport);
				this.ContextItems.Add("daldaTia.Save.VirtualDocument", VirtualDocument);
				this.ContextItems.Add("daldaTia.Local.FileFullName", VirtualDocument.FilePath);

				// File Conversion is not working for DOT documents with Microsoft Word 2010
				// 1. Check if FileFullName file is locked.
				bool isTempDocRequired = false;
				string virtualDocFilePath = string.Empty;
				string virtualDocOrgFilePath = VirtualDocument.FilePath;
				var connectionMode = base.ConnectionMode;
				// A file that is locked or open in the host is first copied to an importable path;
				// if GetValidImportableFile returns the same path (compared ignoring case), no
				// copy was possible, so "daldaTia.Local.FileInUse" is set and -1 is returned.
				if (FileUtil.IsInUse(VirtualDocument.FilePath) || BaseOfficeAppPatcher.GetOfficeObjectByFileName(ApplicationObject, VirtualDocument.FilePath) != null)
				{
					virtualDocFilePath = FileUtil.GetValidImportableFile(virtualDocOrgFilePath, true);
					isTempDocRequired = string.Compare(virtualDocFilePath, virtualDocOrgFilePath, true) != 0;
					if (!isTempDocRequired)
					{
						ContextItems.Add("daldaTia.Local.FileInUse", true);
						Log.TraceExit();
						return -1;
					}
					// The copy's path is added under the same key, so the import reads the copy
					// rather than the locked original.
					ContextItems.Add("daldaTia.Local.FileFullName", virtualDocFilePath);
				}
				this.ContextItems.Add("daldaTia.Import.DocExtion", VirtualDocument.DocExtension);
				//Add codes to get ApplicationName
				this.ContextItems.Add("ApplicationName", ApplicationName);
				// When an e-mail is saved into Worksite & Check-in, it asks for document description.
				// Add the logic: Use the main email body as the Green Message Description
				if (UseFileNameAsDescription || string.IsNullOrEmpty(VirtualDocument.Description))
				{
					string newDescription = WDocumentManager.GetDescriptionFromFileName(VirtualDocument.FilePath, this.Options);
					if (!string.IsNullOrEmpty(newDescription))
					{
						this.ContextItems.Add("daldaTia.Import.DocDescription", newDescription);
					}
				}

				this.ContextItems.Add("daldaTia.Save.SaveAsOption", FileLockOption);

				command.IsUIVisible = IsUIVisible;
				command.Initialize(this.ContextItems);
				command.Options = Options;
				// The return value is not used; success is judged by whether
				// DocImportCmd_ExecuteSucceeded set ReturnWDocument.
				command.Execute();

				_miscUtil.UpdateCommandCommonPropertiesPostExecute(this, command, connectionMode);

				// The temporary copy is deleted, and VirtualDocument, if the success handler has
				// not cleared it, gets its original path back.
				if (isTempDocRequired)
				{
					FileUtil.DeleteFile(virtualDocFilePath);
					if (VirtualDocument != null)
					{
						VirtualDocument.FilePath = virtualDocOrgFilePath;
					}
				}

				// Removes every key added for this import so a later command on the same context
				// starts clean.
				this.ContextItems.RemoveByName("daldaTia.Save.SaveDisposition");
				this.ContextItems.RemoveByName("daldaTia.Save.VirtualDocument");
				this.ContextItems.RemoveByName("daldaTia.Local.FileFullName");
				this.ContextItems.RemoveByName("daldaTia.Import.DocExtion");
				this.ContextItems.RemoveByName("ApplicationName");
				this.ContextItems.RemoveByName("daldaTia.Import.DocDescription");
				this.ContextItems.RemoveByName("daldaTia.Save.SaveAsOption");
			}
			catch (Exception ex)
			{
				// Exceptions are only published; the result still falls through to the
				// ReturnWDocument check and becomes -1 if no document came back.
				WProdCloudLog.PublishException(ExceptionType.executeCommandFailed, ex, string.Format("ImportDocument: {0}", VirtualDocument != null ? VirtualDocument.FilePath : "VirtualDocumen is null"));
			}
			IWDocument iwDoc = ReturnWDocument?.WDocument;
			Log.TraceExit("return id: " + iwDoc?.ID);
			return (ReturnWDocument != null) ? 0 : -1;
		}

		/// <summary>
		/// Import execute is Failed
		/// </summary>
		protected void DocImportCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
		{
			this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_INTERNAL_ERROR;
		}

		/// <summary>
		/// Import execute is succeeded
		/// </summary>
		protected void DocImportCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
		{
			WDocImportCmd cmd = sender as WDocImportCmd;
			// Nothing changes unless the import produced a new document, so a run that returns no
			// document leaves ReturnWDocument null and ImportDocument returns -1.
			object newDocument = cmd.ContextItems.ObjectByName("daldaTia.NewDocument");
			if (newDocument != null)
			{
				// release temp file lock
				VirtualDocument = null;
				this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_WORK_COMPLETED;
				WDocument wDoc = newDocument as WDocument;
				if (wDoc != null && string.IsNullOrEmpty(wDoc.DocExtension))
				{
					wDoc.DocExtension = ActiveFile.Extension;
				}
				// The document extension doesn't contain the '.'
				if (wDoc != null && !string.IsNullOrEmpty(wDoc.DocExtension))
				{
					// Extensions are stored without a leading dot, so ".docx" becomes "docx".
					wDoc.DocExtension = wDoc.DocExtension.TrimStart('.');
				}
				if (ReturnWDocument == null)
				{
					ReturnWDocument = new WAddinFile();
				}

				// A result that points at a temp file is redirected to the active file's path, and
				// its checkout path too when it was the same temp path, so the caller gets the
				// user's file rather than a temp location.
				if (wDoc != null && _fileUtil.IsdaldaTiaTempFile(wDoc.FilePath))
				{
					// Return checkout path instead of Temp path
					if (String.Compare(wDoc.checkout_path, wDoc.FilePath, true) == 0)
						wDoc.checkout_path = ActiveFile.FullName;

					wDoc.FilePath = ActiveFile.FullName;
				}

				ReturnWDocument.FullName = wDoc?.FilePath;
				ReturnWDocument.WDocument = wDoc;
				// The profile is written at the returned path so the local file can later be
				// matched to the new server document.
				WDocProfileManager.WriteDocumentProfile(wDoc, ReturnWDocument.FullName);

				this.ContextItems.RemoveByName("daldaTia.NewDocument");
				Fire_OnRefresh();
			}
		}


		/// <summary>
		/// OnCancel 
		/// </summary>
		protected void DocImportCmd_OnCancel(object sender, EventArgs e)
		{
			this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_CANCELED;
		}

		/// <summary>
		/// Save as new version using virtual document object 
		/// </summary>
		protected long SaveAsNewVersion()
		{
			Log.TraceEnter();

			this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_WORK_STARTED;

			WNewVersionCmd command = new WNewVersionCmd();

			// Removes selection and previous-result keys so the new-version command and its
			// success handler see only this run's data.
			this.ContextItems.RemoveByName("daldaTia.SelectedWObject");
			this.ContextItems.RemoveByName("daldaTia.SelectedWObjects");
			this.ContextItems.RemoveByName("daldaTia.NewVersion.Document");

			// save as new version
			this.ContextItems.Add("daldaTia.Save.VirtualDocument", VirtualDocument);
			this.ContextItems.Add("daldaTia.Local.FileFullName", VirtualDocument.FilePath);

			command.ExecuteSucceeded += new ExecuteSucceededCallbackHandler(NewVerCmd_ExecuteSucceeded);
			command.ExecuteFailed += new ExecuteFailedCallbackHandler(NewVerCmd_ExecuteFailed);
			command.OnCancel += new EventHandler(NewVerCmd_OnCancel);

			bool isTempDocRequired = false;
			string virtualDocFilePath = string.Empty;
			// Same locked-file handling as in ImportDocument, except that a failure here also sets
			// an internal-error status before returning -1.
			if (FileUtil.IsInUse(VirtualDocument.FilePath) || BaseOfficeAppPatcher.GetOfficeObjectByFileName(ApplicationObject, VirtualDocument.FilePath) != null)
			{
				virtualDocFilePath = FileUtil.GetValidImportableFile(VirtualDocument.FilePath, true);
				isTempDocRequired = string.Compare(virtualDocFilePath, VirtualDocument.FilePath, true) != 0;
				if (!isTempDocRequired)
				{
					ContextItems.Add("daldaTia.Local.FileInUse", true);
					this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_INTERNAL_ERROR;
					Log.TraceExit(string.Format("WAddinSaveFileMgr::SaveAsNewVersion:Unable to save file '{0}' as new version due to it's used by an application. ", VirtualDocument.FilePath));
					return -1;
				}
				ContextItems.Add("daldaTia.Local.FileFullName", virtualDocFilePath);
			}
			this.ContextItems.Add("daldaTia.Import.DocExtion", VirtualDocument.DocExtension);
			this.ContextItems.Add("ApplicationName", ApplicationName);
			this.ContextItems.Add("daldaTia.Save.SaveDisposition", IWEnumSaveDisposition.isdNewVersion);
			this.ContextItems.Add("daldaTia.Save.SaveAsOption", FileLockOption);

			// The original document is the virtual document itself when its ID differs from
			// VirtualID (an ordinal, case-sensitive comparison); otherwise it comes from the
			// context item, and then from the profile at the active file's path.
			IWDocument originalDoc = (VirtualDocument.ID != VirtualDocument.VirtualID) ? VirtualDocument as WDocument : null;
			if (originalDoc == null)
				originalDoc = ContextItems.ObjectByName("daldaTia.OriginalDocument") as WDocument;
			if (originalDoc == null)
				originalDoc = WDocumentManager.GetWObjectFromPath(ActiveFile.FullName);

			IWEnumConnectionMode currentConnectionMode = base.ConnectionMode;
			// With no original document found, the command never runs and the method returns -1,
			// since ReturnWDocument was cleared at the start of Execute.
			if (originalDoc != null)
			{
				// In case of a NRTA application, origianl document is needed to get server context
				// WorkAuto-Message+attachment: Save as new version, the attachment saved in daldaTia is empty.
				// Pass it on so that later code will be able to determine how the new version shall be related.

				this.ContextItems.Add("daldaTia.OriginalDocument", originalDoc);

				command.IsUIVisible = IsUIVisible;
				command.Initialize(this.ContextItems);
				command.Options = Options;
				command.Execute();

				_miscUtil.UpdateCommandCommonPropertiesPostExecute(this, command, currentConnectionMode);

				// After the temp copy is deleted, a run that returned no document repoints
				// VirtualDocument at its full document path, so the file can still be located
				// afterwards.
				if (isTempDocRequired)
				{
					FileUtil.DeleteFile(virtualDocFilePath);
					// WorkAuto: New version, Keep both files, MSG remains open for both files
					if (ReturnWDocument == null && VirtualDocument != null)
					{
						// Update the file path of the virtual document to its document full path.
						string sVirtualDocumentFilePath = WDocumentManager.GetDocumentFullPath(VirtualDocument, Options, false, true);
						VirtualDocument.FilePath = sVirtualDocumentFilePath;
					}
				}

				// Cleanup happens only inside this branch, because the keys added before it are
				// used only when the command runs.
				this.ContextItems.RemoveByName("daldaTia.Save.VirtualDocument");
				this.ContextItems.RemoveByName("daldaTia.Local.FileFullName");
				this.ContextItems.RemoveByName("daldaTia.Import.DocExtion");
				this.ContextItems.RemoveByName("ApplicationName");
				this.ContextItems.RemoveByName("daldaTia.Save.SaveDisposition");
				this.ContextItems.RemoveByName("daldaTia.Save.SaveAsOption");
				this.ContextItems.RemoveByName("daldaTia.OriginalDocument");
			}

			Log.TraceExit();
			return (ReturnWDocument != null) ? 0 : -1;
		}

		/// <summary>
		/// new version execute is Failed
		/// </summary>
		protected void NewVerCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
		{
			this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_INTERNAL_ERROR;
		}

		/// <summary>
		/// OnCancel 
		/// </summary>
		protected void NewVerCmd_OnCancel(object sender, EventArgs e)
		{
			this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_CANCELED;
		}

		/// <summary>
		/// New version command succeeded
		/// </summary>
		protected void NewVerCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
		{
			WNewVersionCmd cmd = sender as WNewVersionCmd;
			object newVersionDocument = cmd.ContextItems.ObjectByName("daldaTia.NewVersion.Document");
			// Mirrors DocImportCmd_ExecuteSucceeded for the new-version result, but writes no
			// document profile and leaves the result key in the inner command's context.
			if (newVersionDocument != null)
			{
				// release temp file lock
				VirtualDocument = null;
				this.CommandExecuteStatus = IWCommandExecuteStatus.COMMAND_RUN_WORK_COMPLETED;
				WDocument wDoc = newVersionDocument as WDocument;
				if (wDoc != null && string.IsNullOrEmpty(wDoc.DocExtension))
				{
					wDoc.DocExtension = ActiveFile.Extension;
				}
				// The document extension doesn't contain the '.'
				if (wDoc != null && !string.IsNullOrEmpty(wDoc.DocExtension))
				{
					wDoc.DocExtension = wDoc.DocExtension.TrimStart('.');
				}
				if (ReturnWDocument == null)
				{
					ReturnWDocument = new WAddinFile();
				}

				if (wDoc != null && _fileUtil.IsdaldaTiaTempFile(wDoc.FilePath))
				{
					// Return checkout path instead of Temp path
					// if the file is closed before command return, return original MSG file path
					if (String.Compare(wDoc.checkout_path, wDoc.FilePath, true) == 0)
						wDoc.checkout_path = ActiveFile.FullName;

					wDoc.FilePath = ActiveFile.FullName;
				}

				ReturnWDocument.FullName = wDoc?.FilePath;
				ReturnWDocument.WDocument = wDoc;
				Fire_OnRefresh();
			}
		}
		#endregion // virtual functions

		/// <summary>
		/// Get context object for pre save process
		/// </summary>
		protected virtual WContextItems PreparePreSaveAContextItems()
		{
			// Works directly on this command's ContextItems, so every key added here stays visible
			// to later steps until CleanupContextItems or the callers remove it.
			WContextItems returnValue = this.ContextItems as WContextItems;
			int nativeTypeIndex = this.NativeSaveAsTypeIndex;
			bool areSaveVersionsSupported = true;
			string[] nativeTypeExtensions = this.NativeSaveAsTypeExtensions;

			string activeFileFilename = ActiveFile.FullName;
			string newActiveFileFilenameExtension = this.ContextItems.ObjectByName("iMaange.Save.NewVersionFileExtension") as string;
			var updatedActiveFileFilename = false;
			// A requested new extension replaces the file's own extension before asking for save
			// types; e.g. "C:\d\memo.msg" with "docx" or ".docx" becomes "C:\d\memo.docx", and the
			// flag tells the patcher the name was changed.
			if (!string.IsNullOrEmpty(newActiveFileFilenameExtension))
			{
				var activeFileFilenameDirectory = Path.GetDirectoryName(activeFileFilename);
				var activeFileFilenameBasename = Path.GetFileNameWithoutExtension(activeFileFilename);
				activeFileFilename = Path.Combine(activeFileFilenameDirectory, $"{activeFileFilenameBasename}.{newActiveFileFilenameExtension.TrimStart('.')}");
				updatedActiveFileFilename = true;
			}



			// The patcher updates the extensions, the selected index and the version-support flag
			// through ref parameters; the values are then written back to the public properties.
			this.NativeSaveAsTypes = BaseOfficeAppPatcher.GetDocumentSaveAsTypes(ApplicationObject, activeFileFilename, updatedActiveFileFilename, ref nativeTypeExtensions, ref nativeTypeIndex, ref areSaveVersionsSupported);
            this.NativeSaveAsTypeExtensions = nativeTypeExtensions;
			this.NativeSaveAsTypeIndex = nativeTypeIndex;

            if (ActiveFile != null)
            {
				returnValue.Add("daldaTia.Local.FileFullName", ActiveFile.FullName);

				_wDoc = ActiveFile.WDocument;
				if (_wDoc != null)
                    ActiveFile.DefaultDescription = _wDoc.Description;
			}

            // Except for a new version, the description comes from the server document, else from
            // a description placed in the context, else from the host's active document; the
            // default save caption is added as well.
            if (FileSaveDisposition != IWEnumSaveDisposition.isdNewVersion)
			{
				if (_wDoc != null)
					ActiveFile.DefaultDescription = _wDoc.Description;
				else
				{
					string defaultDescription = returnValue.ObjectByName("daldaTia.AcrobatActiveDocumentDefaultDescription") as string;
					if (string.IsNullOrEmpty(defaultDescription))
					{
						ActiveFile.DefaultDescription = BaseOfficeAppPatcher.GetActiveDocumentDefaultDescription(ApplicationObject);
					}
					else
					{
						ActiveFile.DefaultDescription = defaultDescription;
					}
				}
				returnValue.Add("daldaTia.Browse.Caption", LocalizableResources.IDS_SAVE_DIALOG_TITLE);
            }
            
			// The description, when present, also pre-fills the file name in the dialog.
			if (!string.IsNullOrEmpty(ActiveFile.DefaultDescription))
			{
				returnValue.Add("daldaTia.Save.FileName", ActiveFile.DefaultDescription);
			}

			//***************added for saveFilterFormat******************
			//for dtemResult save filter format
			if (returnValue.ObjectByName("daldaTia.Browse.SaveFilterTypes") == null)
			{
				returnValue.Add("daldaTia.Browse.SaveFilterTypes", this.NativeSaveAsTypes);
			}

			if (returnValue.ObjectByName("daldaTia.Browse.TypesIndex") == null)
			{
				returnValue.Add("daldaTia.Browse.TypesIndex", this.NativeSaveAsTypeIndex);
			}

			if (returnValue.ObjectByName("daldaTia.Browse.FilterType.Extensions") == null)
			{
				returnValue.Add("daldaTia.Browse.FilterType.Extensions", this.NativeSaveAsTypeExtensions);
			}

			if (returnValue.ObjectByName("daldaTia.OriginalDocument") == null)
			{
				returnValue.Add("daldaTia.OriginalDocument", _wDoc);
			}

			returnValue.Add("daldaTia.GetNewDocumentPath", true);

			//***************************************************************

			if (this.IsUIVisible)
			{
				// A single command entry of the form "label@N", where N is the integer value of
				// FileSaveDisposition, is offered only when the UI is shown.
				ArrayList commandList = new ArrayList() { $"{LocalizableResources.IDS_ACTION_SAVE}@{(int)FileSaveDisposition}" };
				returnValue.Add("daldaTia.CommandList", commandList);
			}

			return returnValue;
		}

		/// <summary>
		/// gets the save disposition
		/// </summary>
		protected IWEnumSaveDisposition GetSaveDisposition()
		{
			// An explicit disposition is returned unchanged, and an unknown one becomes isdImport
			// only when the connection mode is not Offline.
			IWEnumSaveDisposition returnValue = FileSaveDisposition;

			if (returnValue == IWEnumSaveDisposition.isdUnknown)
			{
				// For example, a read-only active file while online resolves to isdImport; the
				// same file while Offline stays isdUnknown.
				if ((ActiveFile == null || _wDoc == null || ActiveFile.ReadOnly) && ConnectionMode != IWEnumConnectionMode.Offline)
				{
					returnValue = IWEnumSaveDisposition.isdImport;
				}
				else if (FileSaveDisposition == IWEnumSaveDisposition.isdUnknown || ConnectionMode == IWEnumConnectionMode.Offline)
				{
					returnValue = IWEnumSaveDisposition.isdUnknown;
				}
			}
			return returnValue;
		}

		#region Initialize Context Item helpers

		protected void InitContextItemsHelper()
		{
			_acceptedContextItems.Add("daldaTia.Local.FileFullName");
			_acceptedContextItems.Add("daldaTia.Save.SaveDisposition");

			base.ReturnedContextItems.Add("daldaTia.Local.FileInUse");
		}

		#endregion // Initialize Context Item helpers

		#region toolbar helpers

		private bool FileExists(string sFilePath)
		{
			// Only an empty path or an explicit fileNotExisted result counts as missing; every
			// other result from FileUtil.FileExists is treated as present.
			if (string.IsNullOrEmpty(sFilePath) || FileUtil.FileExists(sFilePath) == FileUtil.FileExistResult.fileNotExisted)
			{
				if (IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
				{
					iwMessageBox.Show(string.Format(LocalizableResources.IDS_MISSING_FILE, sFilePath), LocalizableResources._WORKSITE,
										MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				return false;
			}
			return true;
		}
		/// <summary>
		///  get the virtual document uk info by  comparing the path of uk drive and physical path 
		/// </summary>
		private IWDocument CheckVirtualDocADS(IWDocument virtualDocument)
		{
			IWDocument existingDoc = null;
			if(virtualDocument == null)
			{
				return existingDoc;
			}

			// When the file has no stored profile, its creation and modification times (UTC) are
			// copied onto the virtual document and a profile is written, yet null is still
			// returned so the caller can tell that no profile existed before.
			existingDoc =  WDocumentManager.GetWObjectFromPath(virtualDocument.FilePath);
			if (existingDoc == null)
			{
				FileInfo fi = new FileInfo(virtualDocument.FilePath);
				virtualDocument.SetAttributeByID(WSProfileAttributeID.CREATE_DATE, fi.CreationTimeUtc);
				virtualDocument.FileModifyDate = fi.LastWriteTimeUtc;

				WDocProfileManager.WriteDocumentProfile(virtualDocument, virtualDocument.FilePath);
			}
			return existingDoc;
		}
		#endregion // toolbar helpers
	}
}
