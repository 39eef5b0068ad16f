/*
 * Synchronizes a co-authored file owned by the current user. Execute checks Enabled, resolves the
 * document object from the file path and closes the file in the host. It then starts a one-second
 * timer, and the single tick that follows runs Sync with the reopen flag set. Sync runs the
 * co-author sync command with a fresh context built from _oDoc and _fullName, the state Execute
 * stores for it.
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

using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
	[ComVisible(true)]
	[Guid("BC35F9BE-B3A0-4E9D-95CF-2FE0FAC55187")]
	[ProgId("Com.daldaTia.iwAddinExtension.WAddinCoauthorSync")]
	[ClassInterface(ClassInterfaceType.None)]
	[DefaultMember("Name")]
	public class WAddinCoauthorSync : WAddinBaseCommand, IWAddinFileHandler
	{
		private readonly MiscUtil _miscUtil;
		private readonly Timer _timer;
		private IWObject _oDoc;
		/// <summary>
		/// Captured before the file is closed so Sync can still pass the path.
		/// </summary>
		private string _fullName;

		public WAddinCoauthorSync()
			: base()
		{
			Name = "Com.daldaTia.iwAddinExtension.WAddinCoauthorSync";
			CommandType = IWCommandType.kCommandTypeContextMenu;

			Label = LocalizableResources.LABEL_COAUTHOR_SYNC;
			Screentip = "";
			Description = Supertip = LocalizableResources.SUPERTIP_COAUTHOR_SYNC;

			AttemptFileOperation = IWEnumAttemptFileOperation.kAttemptOpenReadWrite;

			_miscUtil = new MiscUtil();
			_timer = new Timer();
			_timer.Enabled = false;
			_timer.Interval = 1000;
			_timer.Tick += _timer_Tick;
		}

		/// <summary>
		/// Disabling first makes the timer one-shot: each Execute leads to exactly one Sync.
		/// </summary>
		private void _timer_Tick(object sender, EventArgs e)
		{
			//Stop the timer
			_timer.Enabled = false;

			Sync(true);
		}

		/// <summary>
		/// The tick handler passes true, so the sync command is told to reopen the synchronized
		/// document.
		/// </summary>
		private void Sync(bool reopenDocument = false)
		{
			try
			{
				var ctx = new WContextItems();
				// A new collection seeded from the command's items, so the additions below go
				// there and not into ContextItems.
				ctx.Append(ContextItems as WContextItems);

				IWCommand sync = new WCoAuthorSyncCmd();
				sync.IsUIVisible = false;
				sync.Initialize(ctx);
				sync.Options = Options;

				ctx.Add("daldaTia.SelectedWObject", _oDoc);
				ctx.Add("daldaTia.Local.FileFullName", _fullName);

				Log.Debug(string.Format("sync co-authoring document {0}", _oDoc));

				// The reopen flag is present only for this Execute call and removed afterwards.
				ctx.Add("daldaTia.ReOpenCoAuthoringSynchronizedDocument", reopenDocument);
				sync.Execute();
				ctx.RemoveByName("daldaTia.ReOpenCoAuthoringSynchronizedDocument");
			}
			catch (Exception ex)
			{
				// Exceptions are published, not rethrown, because Sync runs from the timer tick.
				WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.kDefault, ex, "failed to stop co-authoring document");
			}
		}

		#region IWCommand
		/// <summary>
		/// Fewer checks than for sharing: there is no protected-view or format test. Only
		/// co-authored documents owned by the logged-in user qualify.
		/// </summary>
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

				//only show the command for users who owns the file
				return WCoauthoredDocument.IsOwnedCoauthoredDocument(ActiveFile.FullName, _miscUtil.GetLoginUser(false)?.id);
			}
		}

		public IWAddinFile ActiveFile { get; set; }

		public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

		/// <summary>
		/// Uses the server of the cached document, then the preferred server, and only then the
		/// base mode.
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

		public override long Execute()
		{
			Log.TraceEnter();

			long res = base.Execute();
			if (res != 0L)
			{
				CommandExecuteStatus = IWCommandExecuteStatus.kCmdExeStatusFailExceptionOccurred;
				Log.TraceExit("base command execution failed");
				return res;
			}

			if (!Enabled)
			{
				CommandExecuteStatus = IWCommandExecuteStatus.kCmdExeStatusFailNotApplicable;
				Log.TraceExit("command not enabled");
				return -1;
			}

			// Resolved fresh on each Execute, unlike the sharing command's cached lookup.
			_oDoc = WCoauthoredDocument.GetWObjectFromPath(ActiveFile.FullName);
			if (_oDoc == null)
			{
				CommandExecuteStatus = IWCommandExecuteStatus.kCmdExeStatusFail;
				Log.TraceExit("command not enabled");
				return -1;
			}

			//force close the file
			_fullName = ActiveFile.FullName;
			Log.Debug(string.Format("force closing {0}", _fullName));
			// The close goes only through the integrated Office app, and its result doesn't stop
			// the sync.
			var officeApplication = IntegratedApplication as IWOfficeApplication;
			if (officeApplication != null)
			{
				officeApplication.CloseFile(_fullName);
			}

			// Sync runs about a second later on the UI thread, after the close has been processed.
			_timer.Enabled = true;

			CommandExecuteStatus = IWCommandExecuteStatus.kCmdExeStatusSuccess;
			Log.TraceExit();
			return 0;
		}
		#endregion
	}
}
