/*
 * Adds a command that unlocks a co-authored document the current user owns. The work is split
 * around a one-second Windows Forms timer. Execute validates the active file, stores the
 * co-authored object and the path in fields, asks the integrated application to close the file,
 * starts the timer and reports success. When the timer ticks, Unlock runs an inner
 * WCoAuthorUnlockCmd with the stored values. If that command succeeds, Unlock removes the path
 * from the host's file MRU. Exceptions in Unlock are published and never reach Execute, whose
 * result was fixed when it returned.
 */
using System;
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
    [Guid("82C33455-BCB6-4887-B2A2-397E423D3528")]
    [ComVisible(true)]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinCoauthorUnlock")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    [SuppressMessage("Roslynator", "RCS1046:Asynchronous method name should end with 'Async'.") ]
    public class WAddinCoauthorUnlock : WAddinBaseCommand, IWAddinFileHandler
    {
        /// <summary>
        /// Supplies the supported-add-in check and the login user used in the ownership test.
        /// </summary>
        private readonly MiscUtil _miscUtil;
        /// <summary>
        /// Defers Unlock until after Execute has returned; it is stopped again on its first tick.
        /// </summary>
        private readonly Forms.Timer _timer;

        /// <summary>
        /// State handed from Execute to the tick. A second Execute before the tick overwrites these
        /// values.
        /// </summary>
        private IWObject _oDoc;
        private string _fullName;

        public WAddinCoauthorUnlock()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinCoauthorUnlock";

            CommandType = IWCommandType.IWSecondLevel;

            Label = Properties.LocalizableResources.LABEL_COAUTHOR_UNLOCK;
            Screentip = string.Empty;
            Description = Supertip = Properties.LocalizableResources.SUPERTIP_COAUTHOR_UNLOCK;

            AttemptFileOperation = IWEnumAttemptFileOperation.IWFileOperationAlways;

            _miscUtil = new MiscUtil();

            _timer = new Forms.Timer();
            _timer.Enabled = false;
            // Forms.Timer raises Tick on the UI message loop, at least 1000 ms after it is
            // enabled.
            _timer.Interval = 1000;//1 sec
            _timer.Tick += _timer_Tick;
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            // Turning the timer off first keeps Unlock to a single call per Execute.
            _timer.Enabled = false;
            Unlock();
        }

        /// <summary>
        /// Works only from _oDoc and _fullName, because by now the file may already be closed and
        /// ActiveFile is not consulted.
        /// </summary>
        private void Unlock()
        {
            try
            {
                var innerContextItems = new WContextItems();
                innerContextItems.Append(this.ContextItems as WContextItems);

                IWCommand cmdUnlock = new WCoAuthorUnlockCmd();
                cmdUnlock.IsUIVisible = false;
                cmdUnlock.Options = this.Options;
                // The selected object and path are added below, after Initialize, into the same
                // collection instance.
                cmdUnlock.Initialize(innerContextItems);

                innerContextItems.Add("daldaTia.SelectedWObject", this._oDoc);
                innerContextItems.Add("daldaTia.Local.FileFullName", _fullName);
                Log.Debug($"stop co-authoring document {_oDoc}");
                // Removal from the MRU depends on the unlock returning IWCMDRC_OK; any other code
                // just ends the method.
                if (cmdUnlock.Execute() == IWConstants.IWCMDRC_OK)
                {
                    // The empty catch means an MRU failure neither logs an error nor affects the
                    // completed unlock.
                    try
                    {
                        var integratedApplication = this.IntegratedApplication as IWOfficeApplication;
                        // The integrated application handles removal when it exists; otherwise the
                        // patcher is given the application object directly.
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
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "failed to unlock co-authoring document");
            }
        }

        /// <summary>
        /// Resolves the server from the cached document first and the preferred server second; with
        /// no server at all the base mode is used.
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
                // The unlock needs a connected server, so a disconnected mode disables the
                // command.
                if (this.ConnectionMode == IWEnumConnectionMode.IW_CONNECTIONMODE_SELECTED_DISCONNECTED)
                    return false;
                if (!_miscUtil.IsSupportedOfficeAddin(this.ApplicationObject))
                    return false;
                // Enabled only for a co-authored document owned by the logged-in user; a missing
                // user yields a null id in the call.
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
                CommandExecuteStatus =IWCommandExecuteStatus.IWCMD_STATUS_FAIL;
                Log.TraceExit("base command execution failed");
                return rc;
            }

            if (!Enabled)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWCMD_STATUS_NOT_ENABLED;
                Log.TraceExit("command not enabled");
                return IWConstants.IWCMDRC_ERROR;
            }

            // The object found by path is what Unlock later selects; if it is null, the command
            // stops here with INVALID_SELECTION.
            _oDoc = WCoauthoredDocument.GetWObjectFromPath(this.ActiveFile.FullName);
            if (_oDoc == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWCMD_STATUS_INVALID_SELECTION;
                Log.TraceExit("command not enabled");
                return IWConstants.IWCMDRC_ERROR;
            }

            _fullName = this.ActiveFile.FullName;
            Log.Debug($"force closing {_fullName}");

            // The close request is sent only to an IWOfficeApplication host; other hosts keep the
            // file open, but the unlock is still scheduled.
            var integratedApplication = this.IntegratedApplication as IWOfficeApplication;
            if (integratedApplication != null)
            {
                integratedApplication.CloseFile(_fullName);
            }
            // Scheduling happens last, after _oDoc and _fullName are set, so the tick always finds
            // them filled.
            _timer.Enabled = true;

            // Success here means the unlock was scheduled; its own outcome is only logged later.
            this.CommandExecuteStatus = IWCommandExecuteStatus.IWCMD_STATUS_SUCCESS;
            Log.TraceExit();
            return IWConstants.IWCMDRC_OK;
        }
    }
}
