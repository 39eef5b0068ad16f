/*
 * Adds a command that shows the version history of a co-authored document owned by the current
 * user. Execute validates the active file, records the co-authored object and the path in fields,
 * asks the integrated application to close the file and starts a one-second Windows Forms timer.
 * The tick handler stops the timer and calls ShowHistory, which runs an inner WCoAuthorHistoryCmd
 * with the recorded values. It ignores that command's return code and only publishes exceptions.
 * Nothing is removed from the MRU here.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;
using Log = daldaTia.Utilities.Log;
using Properties = daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using daldaTia.iwObjects;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.iwCommands;
using Forms = System.Windows.Forms;

namespace Com.daldaTia.iwAddinExtension
{
    [Guid("FF215F54-859C-42C3-AB86-13737F1AB064")]
    [ComVisible(true)]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinCoauthorVersionHistory")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    [SuppressMessage("Roslynator", "RCS1046:Asynchronous method name should end with 'Async'.") ]
    public class WAddinCoauthorVersionHistory : WAddinBaseCommand, IWAddinFileHandler
    {
        /// <summary>
        /// Used by Enabled for the add-in support check and the login user id.
        /// </summary>
        private readonly MiscUtil _miscUtil;
        /// <summary>
        /// Delays ShowHistory until the UI message loop runs again after Execute; it fires only
        /// once per Execute.
        /// </summary>
        private readonly Forms.Timer _timer;

        /// <summary>
        /// Set by Execute just before the timer starts and read by ShowHistory on the tick.
        /// </summary>
        private IWObject _oDoc;
        private string _fullName;

        public WAddinCoauthorVersionHistory()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinCoauthorVersionHistory";

            CommandType = IWCommandType.IWSecondLevel;

            Label = Properties.LocalizableResources.LABEL_COAUTHOR_VERSIONHISTORY;
            Screentip = string.Empty;
            Description = Supertip = Properties.LocalizableResources.SUPERTIP_COAUTHOR_VERSIONHISTORY;

            AttemptFileOperation = IWEnumAttemptFileOperation.IWFileOperationAlways;

            _miscUtil = new MiscUtil();

            _timer = new Forms.Timer();
            _timer.Enabled = false;
            _timer.Interval = 1000;//1 sec
            _timer.Tick += _timer_Tick;
        }

        private void _timer_Tick(object sender, System.EventArgs e)
        {
            // The timer is switched off before the history is shown, so it does not tick again
            // while ShowHistory runs.
            _timer.Enabled = false;
            ShowHistory();
        }

        /// <summary>
        /// Runs on the tick, after the close request, and reads only the stored fields, never
        /// ActiveFile.
        /// </summary>
        private void ShowHistory()
        {
            try
            {
                var innerContextItems = new WContextItems();
                innerContextItems.Append(this.ContextItems as WContextItems);

                IWCommand cmdHistory = new WCoAuthorHistoryCmd();
                cmdHistory.IsUIVisible = false;
                cmdHistory.Initialize(innerContextItems);
                // Options is assigned here after Initialize, whereas the stop and unlock commands
                // assign it before.
                cmdHistory.Options = this.Options;

                innerContextItems.Add("daldaTia.SelectedWObject", this._oDoc);
                innerContextItems.Add("daldaTia.Local.FileFullName", _fullName);
                Log.Debug($"stop co-authoring document {_oDoc}");
                // The return code is discarded: a failing history command is neither logged nor
                // reported.
                cmdHistory.Execute();
            }
            catch (System.Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "failed to unlock co-authoring document");
            }
        }

        /// <summary>
        /// Prefers the cached document's server, then the preferred server, and otherwise falls
        /// back to the base class; IsConnected supplies the mode.
        /// </summary>
        public override IWEnumConnectionMode ConnectionMode
        {
            get
            {
                var fileCache = this.ActiveFile as IWAddinFileCache;

                IWDaldaTiaServer server = fileCache?.CachedWDocument?.Server;
                if (server == null)
                    server = WServerMgr.Instance.PreferredServer;
                if (server != null)
                    return server.IsConnected;

                return base.ConnectionMode;
            }
        }

        public override bool Enabled
        {
            get
            {
                if (this.ApplicationName.ToLowerInvariant().Contains("visio"))
                    return false;
                if (this.ActiveFile == null)
                    return false;
                // A disconnected server disables the command before the add-in and ownership
                // checks run.
                if (this.ConnectionMode == IWEnumConnectionMode.IW_CONNECTIONMODE_SELECTED_DISCONNECTED)
                    return false;
                if (!_miscUtil.IsSupportedOfficeAddin(this.ApplicationObject))
                    return false;
                // Same ownership rule as stop and unlock: the path must be co-authored and owned
                // by the login user's id.
                return WCoauthoredDocument.IsOwnedCoauthoredDocument(this.ActiveFile.FullName, _miscUtil.GetLoginUser(false)?.id);
            }
        }

        public IWAddinFile ActiveFile { get; set; }

        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }
        public override long Execute()
        {
            Log.TraceEnter();

            long rc;
            if ((rc = base.Execute()) != IWConstants.IWCMDRC_OK)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWCMD_STATUS_FAIL;
                Log.TraceExit("base command execution failed");
                return rc;
            }

            if (!Enabled)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWCMD_STATUS_NOT_ENABLED;
                Log.TraceExit("command not enabled");
                return IWConstants.IWCMDRC_ERROR;
            }

            // A null object ends with INVALID_SELECTION; the file is then neither closed nor the
            // timer started.
            _oDoc = WCoauthoredDocument.GetWObjectFromPath(this.ActiveFile.FullName);
            if (_oDoc == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWCMD_STATUS_INVALID_SELECTION;
                Log.TraceExit("command not enabled");
                return IWConstants.IWCMDRC_ERROR;
            }
            _fullName = this.ActiveFile.FullName;
            Log.Debug($"force closing {_fullName}");

            // Only an IWOfficeApplication host is asked to close the file.
            var integratedApplication = this.IntegratedApplication as IWOfficeApplication;
            if (integratedApplication != null)
            {
                integratedApplication.CloseFile(_fullName);
            }
            // Enabled last, after the fields are set, so the tick sees this run's object and path.
            _timer.Enabled = true;

            this.CommandExecuteStatus = IWCommandExecuteStatus.IWCMD_STATUS_SUCCESS;
            Log.TraceExit();
            return IWConstants.IWCMDRC_OK;
        }
    }
}
