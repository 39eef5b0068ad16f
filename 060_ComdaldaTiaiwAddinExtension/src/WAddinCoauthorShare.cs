/*
 * Starts co-authoring for the active Office file. Enabled decides whether the context-menu command
 * applies by checking the host app, the connection, protected view, ownership and format. Along
 * the way it caches the matching document in _oDoc, which Execute reuses. Execute lets a plug-in
 * cancel, then handles a managed document by closing the file in the host and polling once a
 * second until it is no longer checked out here. After that, InvitePeople runs the co-author share
 * command and removes the file from the recent-files list. Any other document object is shared at
 * once.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

using System.Windows.Forms;

using daldaTia.Common.Properties;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using iwForms;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using daldaTia.Work.Tools;

using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
	[ComVisible(true)]
	[Guid("48AC9ABB-4278-49A0-9338-11799DCB1B1F")]
	[ProgId("Com.daldaTia.iwAddinExtension.WAddinCoauthorShare")]
	[ClassInterface(ClassInterfaceType.None)]
	[DefaultMember("Name")]
	public class WAddinCoauthorShare : WAddinBaseCommand, IWAddinFileHandler
	{
		private readonly MiscUtil _miscUtil;
		/// <summary>
		/// A Windows Forms timer, so Tick runs on the UI thread through the message loop.
		/// </summary>
		private readonly Timer _timer;
		/// <summary>
		/// The document matched to the active file. Enabled caches it and Execute reuses it; it is
		/// cleared for files already co-authored so Execute re-resolves them from the path.
		/// </summary>
		private IWObject _oDoc;
		private string _fullName;
		/// <summary>
		/// Counts ticks spent waiting for check-in. Execute resets it before each new wait.
		/// </summary>
		private int _retry;
		/// <summary>
		/// The document being shared. Each tick replaces it with a fresh lookup by file path.
		/// </summary>
		private IWObject _coauthoringDoc;

		public WAddinCoauthorShare()
			: base ()
		{
			Name = "Com.daldaTia.iwAddinExtension.WAddinCoauthorShare";
			CommandType = IWCommandType.kCommandTypeContextMenu;

			Label = LocalizableResources.LABEL_COAUTHOR_SHARE;
			Screentip = "";
			Description = Supertip = LocalizableResources.SUPERTIP_COAUTHOR_SHARE;

			AttemptFileOperation = IWEnumAttemptFileOperation.kAttemptOpenReadWrite;

			_miscUtil = new MiscUtil();

			_timer = new Timer();
			_timer.Enabled = false;
			_timer.Interval = 1000;
			_timer.Tick += _timer_Tick;

			_retry = 0;
			_coauthoringDoc = null;
		}

		/// <summary>
		/// While the document is still checked out to this location, the tick returns and keeps
		/// waiting. _retry is incremented only in that case, thanks to short-circuiting. Ticks 1 to
		/// 9 raise it to 1 through 9, all under 10, so they wait. Tick 10 raises it to 10, so the
		/// wait ends after about ten seconds and invitation proceeds anyway.
		/// </summary>
		private void _timer_Tick(object sender, EventArgs e)
		{
			if (_coauthoringDoc is global::daldaTia.IWInterfaces.IWDocument)
			{
				var doc = WDocProfileManager.GetWDocumentFromPath((_coauthoringDoc as global::daldaTia.IWInterfaces.IWDocument).FilePath);
				_coauthoringDoc = doc;

				if (doc != null && doc.IsCheckedOut && doc.IsCheckedout2CurrentLocation && ++_retry < 10)
					return; //wait till the doc was checked in
			}

			//Stop the timer
			_timer.Enabled = false;

			// If the path lookup returned null, the timer stops without inviting.
			if (_coauthoringDoc != null)
				InvitePeople();
		}

		private void InvitePeople()
		{
			try
			{
				//check if the file is being opened by another process
				if (FileUtil.IsInUse(_fullName))
				{
					Log.Warn("co-authoring operation aborted - document is in use, file: " + _fullName);
					return;
				}

				// A fresh collection seeded from the command's items takes the selected object and
				// file name, rather than the command's own ContextItems.
				var ctx = new WContextItems();
				ctx.Append(ContextItems as WContextItems);

				IWCommand share = new WCoAuthorShareCmd();
				share.IsUIVisible = false;
				share.Initialize(ctx);
				share.Options = Options;

				// The share command gets a new WObject built from the database and ID, not the
				// document object itself.
				ctx.Add("daldaTia.SelectedWObject", new WObject(_coauthoringDoc.Database, _coauthoringDoc.ID));
				ctx.Add("daldaTia.Local.FileFullName", _fullName);

				Log.Debug(string.Format("start co-authoring document {0}", _coauthoringDoc.ID));

				// The file is removed from the recent-files list only on success, through the
				// integrated Office app if there is one, otherwise through the patcher. Failures
				// there are ignored so they can't affect the share result.
				if (share.Execute() == IWConstants.IWCMDRC_OK)
				{
					//remove from MRU
					try
					{
						var officeApplication = IntegratedApplication as IWOfficeApplication;
						if (officeApplication != null)
							officeApplication.RemoveFromFileMRU(_fullName, true);
						else WorkOfficeAddIn.Patcher.BaseOfficeAppPatcher.RemoveFromFileMRU(ApplicationObject, _fullName, true);
					}
					catch { }
				}
			}
			catch(Exception ex)
			{
				// Exceptions are published, not rethrown; this also runs from the timer tick,
				// where there is no caller to catch them.
				WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.kDefault, ex, "failed to start co-authoring document");
			}
		}

		#region IWCommand
		/// <summary>
		/// Uses the server of the cached document matching the file, then the preferred server.
		/// Only if neither exists does it fall back to the base mode.
		/// </summary>
		public override IWEnumConnectionMode ConnectionMode
		{
			get
			{
				var docMatchingActiveFile = (ActiveFile as IWAddinFileCache)?.CachedWDocument;
				var serverObj = docMatchingActiveFile?.Server;

				if (serverObj == null)
					serverObj = WServerMgr.Instance.PreferredServer;

				if (serverObj != null)
					return serverObj.IsConnected;
				else
					return base.ConnectionMode;
			}
		}

		public override bool Enabled
		{
			get
			{
				if (ApplicationName.ToLowerInvariant().Contains("visio")) //do not show it with Visio
					return false;

				if (ActiveFile == null)
					return false;

				if (ConnectionMode == IWEnumConnectionMode.kConnectModeOffline)
					return false;

				if (!_miscUtil.IsSupportedOfficeAddin(ApplicationObject))
					return false;

				if (ApplicationObject != null && WorkOfficeAddIn.Patcher.BaseOfficeAppPatcher.IsProtectedViewActivated(ApplicationObject, ActiveFile.Object))
					return false;

				//only show the command for users who owns the file
				if (WCoauthoredDocument.IsCoauthoredDocument(ActiveFile.FullName))
				{
					_oDoc = null;
					return WCoauthoredDocument.IsOwnedCoauthoredDocument(ActiveFile.FullName, _miscUtil.GetLoginUser(false)?.id);
				}

				//only workspace documents could be coAuthored
				if (!WCoauthoredDocument.IsSupportedFormat(ActiveFile.FullName))
					return false;

				// The cached document is re-fetched only when the path differs, compared
				// case-insensitively, so repeated Enabled calls for the same file reuse it.
				if (_oDoc == null || string.Compare((_oDoc as IWDocument)?.FilePath, ActiveFile.FullName, true) != 0)
				{
					_oDoc = (ActiveFile as IWAddinFileCache).CachedWDocument;
				}

				//workspace document
				if (_oDoc == null || _oDoc is IWDocument && (_oDoc as IWDocument).IsVirtual)
					return false;

				return base.Enabled;
			}
		}

		public IWAddinFile ActiveFile { get; set; }

		public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

		public override long Execute()
		{
			Log.TraceEnter();

			var result = base.Execute();
			if (result != 0L)
			{
				CommandExecuteStatus = IWCommandExecuteStatus.kCmdExeStatusFailExceptionOccurred;
				Log.TraceExit("base command execution failed");
				return result;
			}

			// Enabled is evaluated again here because it also refreshes _oDoc.
			if (!Enabled)
			{
				CommandExecuteStatus = IWCommandExecuteStatus.kCmdExeStatusFailNotApplicable;
				Log.TraceExit("command not enabled");
				return -1;
			}

			if (_oDoc == null)
			{
				_oDoc = global::daldaTia.iwObjects.WCoauthoredDocument.GetWObjectFromPath(ActiveFile.FullName);
			}
			if (_oDoc == null)
			{
				CommandExecuteStatus = IWCommandExecuteStatus.kCmdExeStatusFail;
				Log.TraceExit("command not enabled");
				return -1;
			}
			WOfficeEventArgs e = new WOfficeEventArgs
			{
				DocumentProfile = ActiveFile?.WDocument != null
				? WDocumentProfile.Parse(ActiveFile.WDocument)
				: null,
				OfficeDocument = ActiveFile.Object,
				ServerName = ActiveFile?.WDocument?.Server?.Display_name
			};
			// If a plug-in cancels, the command returns 1 rather than -1 and the file stays open.
			WPlugInHost.ThisHost?.OnAction(WOfficePlugInHost.SupportedActions.kCoAuthorShare, e);
			if (e.Cancel)
			{
				CommandExecuteStatus = IWCommandExecuteStatus.kCmdExeStatusFailCanceled;
				Log.TraceExit("plugin cancelled the command");
				return 1;
			}

			//force close the file
			_fullName = ActiveFile.FullName;
			Log.Debug(string.Format("force closing {0}", _fullName));

			_coauthoringDoc = _oDoc;
			if (_oDoc is global::daldaTia.IWInterfaces.IWDocument)
			{
				var officeApplication = IntegratedApplication as IWOfficeApplication;
				if (officeApplication != null)
				{
					// The file must close so the document can be checked in. If the close fails or
					// there is no Office app, it returns -1 without starting the timer.
					if (!officeApplication.CloseFile(_fullName))
					{
						CommandExecuteStatus = IWCommandExecuteStatus.kCmdExeStatusFailExceptionOccurred;
						Log.TraceExit("command execution failed - cannot close the document");
						return -1;
					}
				}
				else
				{
					CommandExecuteStatus = IWCommandExecuteStatus.kCmdExeStatusFailExceptionOccurred;
					Log.TraceExit("command execution failed - cannot close the document");
					return -1;
				}

				//wait till the document is checked
				_retry = 0;
				_timer.Enabled = true;
			}
			else
			{
				InvitePeople();
			}

			// Success means sharing was started or scheduled; for managed documents, the
			// invitation happens later on a timer tick.
			CommandExecuteStatus = IWCommandExecuteStatus.kCmdExeStatusSuccess;
			Log.TraceExit();
			return 0;
		}
		#endregion
	}
}
