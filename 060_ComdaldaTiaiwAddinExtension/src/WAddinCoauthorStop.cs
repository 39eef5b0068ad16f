/*
 * Adds a command that stops co-authoring the active document in two phases separated by a Windows
 * Forms timer. Execute checks Enabled and resolves the co-authored object from the active path. It
 * stores the object and the path in fields, asks the integrated application to close the file,
 * starts the timer and returns success straight away. On the first tick, Finish runs an inner
 * check-in command with the stored values. If the check-in succeeds, Finish removes the path from
 * the host's file MRU. Failures in Finish are only logged and never change what Execute already
 * reported.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;
using Log = daldaTia.Utilities.Log;
using Properties = daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using Forms = System.Windows.Forms;
using daldaTia.iwObjects;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using daldaTia.iwCommands;

namespace Com.daldaTia.iwAddinExtension
{
    [Guid("7A613579-CB12-4EF6-B952-338C8120EE17")]
    [ComVisible(true)]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinCoauthorStop")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    [SuppressMessage("Roslynator", "RCS1046:Asynchronous method name should end with 'Async'.")]
    public class WAddinCoauthorStop : WAddinBaseCommand, IWAddinFileHandler
    {
        /// <summary>
        /// Serves both the supported-add-in check and the login user whose id decides ownership in
        /// Enabled.
        /// </summary>
        private readonly MiscUtil _miscUtil;
        /// <summary>
        /// One-shot delay: Execute enables it and the first tick disables it again.
        /// </summary>
        private readonly Forms.Timer _timer;

        /// <summary>
        /// Written by Execute and read later by Finish, so the tick uses whatever the most recent
        /// Execute stored.
        /// </summary>
        private IWObject _oDoc;
        private string _fullName;

        public WAddinCoauthorStop()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinCoauthorStop";

            CommandType = IWCommandType.IWSecondLevel;

            Label = Properties.LocalizableResources.LABEL_COAUTHOR_STOP;
            Screentip = string.Empty;
            Description = Supertip = Properties.LocalizableResources.SUPERTIP_COAUTHOR_STOP;

            AttemptFileOperation = IWEnumAttemptFileOperation.IWFileOperationAlways;

            _miscUtil = new MiscUtil();

            _timer = new Forms.Timer();
            _timer.Enabled = false;
            // A Forms.Timer tick is raised on the UI thread's message loop, so Finish runs no
            // earlier than 1000 ms after Execute returns.
            _timer.Interval = 1000;//1 sec
            _timer.Tick += _timer_Tick;
        }

        private void _timer_Tick(object sender, System.EventArgs e)
        {
            // Disabling the timer before calling Finish makes each Execute lead to a single Finish
            // call.
            _timer.Enabled = false;
            Finish();
        }

        /// <summary>
        /// Runs after the file has been asked to close, so it relies on the stored _oDoc and
        /// _fullName rather than on ActiveFile.
        /// </summary>
        private void Finish()
        {
            try
            {
                var innerContextItems = new WContextItems();
                innerContextItems.Append(this.ContextItems as WContextItems);

                IWCommand cmdCheckin = new WCoAuthorCheckinCmd();
                cmdCheckin.IsUIVisible = false;
                cmdCheckin.Options = this.Options;
                cmdCheckin.Initialize(innerContextItems);

                // Added after Initialize, into the same collection instance that was passed to it.
                innerContextItems.Add("daldaTia.SelectedWObject", this._oDoc);
                innerContextItems.Add("daldaTia.Local.FileFullName", _fullName);
                Log.Debug($"stop co-authoring document {_oDoc}");
                // The path leaves the MRU only after a successful check-in; a failed check-in
                // leaves the list unchanged.
                if (cmdCheckin.Execute() == IWConstants.IWCMDRC_OK)
                {
                    // Errors from MRU removal are swallowed here, so the outer handler never
                    // publishes them as a failed stop.
                    try
                    {
                        var integratedApplication = this.IntegratedApplication as IWOfficeApplication;
                        // A host that is not an IWOfficeApplication is handled by the patcher,
                        // which works on the raw application object.
                        if (integratedApplication != null)
                        {
                            integratedApplication.RemoveFromFileMRU(this._fullName, true);
                        }
                        else
                        {
                            BaseOfficeAppPatcher.RemoveFromFileMRU(this.ApplicationObject, this._fullName);
                        }
                    }
                    catch { }
                }
            }
            catch (System.Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "failed to stop co-authoring document");
            }
        }

        /// <summary>
        /// Uses the server behind the cached document, then the preferred server, then the base
        /// mode when neither exists. The server's IsConnected value is returned directly as the
        /// mode.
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
                // A disconnected server disables the command, since Finish has to check the
                // document in.
                if (this.ConnectionMode == IWEnumConnectionMode.IW_CONNECTIONMODE_SELECTED_DISCONNECTED)
                    return false;
                if (!_miscUtil.IsSupportedOfficeAddin(this.ApplicationObject))
                    return false;
                // Ownership is tested against the current login user's id; when GetLoginUser
                // returns null, a null id is passed.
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

            // Enabled has already tested the path, but Finish needs the object itself. A null
            // lookup ends with INVALID_SELECTION and starts no timer.
            _oDoc = WCoauthoredDocument.GetWObjectFromPath(this.ActiveFile.FullName);
            if (_oDoc == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWCMD_STATUS_INVALID_SELECTION;
                Log.TraceExit("command not enabled");
                return IWConstants.IWCMDRC_ERROR;
            }


            _fullName = this.ActiveFile.FullName;
            Log.Debug($"force closing {_fullName}");

            // Without an integrated Office application the file is not closed here, yet the timer
            // below still starts.
            var integratedApplication = this.IntegratedApplication as IWOfficeApplication;
            if (integratedApplication != null)
            {
                integratedApplication.CloseFile(_fullName);
            }

            // Starts the deferred Finish. The success returned below reflects only the close
            // request, not the check-in.
            _timer.Enabled = true;

            this.CommandExecuteStatus = IWCommandExecuteStatus.IWCMD_STATUS_SUCCESS;
            Log.TraceExit();
            return IWConstants.IWCMDRC_OK;
        }
    }
}
