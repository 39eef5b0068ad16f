/*
 * Wraps a connect-to-server command object so the host can drive it through the add-in command
 * interface. Most presentation properties read and write straight through to the inner command,
 * while context items and the image name are kept on the wrapper. Execute copies the wrapper's
 * server, context, type, tag, options and UI flag into the inner command, runs it, then reacts to
 * the resulting connection state. Each inner event is relayed by a handler that first copies the
 * inner context items and status back into the wrapper, so listeners of the wrapper's events see
 * the inner command's current state.
 */
using daldaTia.IWInterfaces;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using System.Windows.Forms;
using daldaTia.Utilities;
using System.Collections;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using daldaTia.Common.Properties;
using iwForms;

namespace Com.daldaTia.iwAddinExtension
{
    [ComVisible(true)]
    [Guid("8AF226AA-1B42-452E-9C5E-8E4BB155274D")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinConnect")]
    [ClassInterface(ClassInterfaceType.None)]
    
    [DefaultMember("Name")]
    public class WAddinConnect : WAddinBaseCommand, IWRequestServer, IDisposable
    {
        
        /// <summary>
        /// Inner command that does the actual connect; it is created in the constructor, receives
        /// state in Execute and is disposed and set to null by Dispose.
        /// </summary>
        private WConnectCmd _wConnCmd;
        
        /// <summary>
        /// Kept on the wrapper only and never passed to the inner command.
        /// </summary>
        private string _imageName;
        /// <summary>
        /// Context items the host assigns; every event handler refreshes their contents from the
        /// inner command.
        /// </summary>
        private WContextItems _contextItems;
        private readonly MiscUtil _miscUtil;
        public WAddinConnect()
        {
            // Create the command
            this._wConnCmd = new WConnectCmd();

            // add in the handlers
            this._wConnCmd.PreExecute += this.ConnCmd_PreExecute;
            // The handlers are attached once here, so events raised during any later Execute reach
            // the wrapper without resubscribing.
            this._wConnCmd.ExecuteSucceeded += this.ConnCmd_ExecuteSucceeded;
            this._wConnCmd.ExecuteFailed += this.ConnCmd_ExecuteFailed;
            this._wConnCmd.OnInitializeUI += this.ConnCmd_OnInitializeUI;
            this._wConnCmd.OnCancel += this.ConnCmd_OnCancel;
            this._wConnCmd.OnRefresh += this.ConnCmd_OnRefresh;
            this._wConnCmd.IsUIVisible = true;
            

            // Name and CommandType are set on the wrapper itself, not on the inner command;
            // Execute copies CommandType across on each run.
            this.Name = "Com.daldaTia.iwAddinExtension.WAddinConnect";
            this.CommandType = IWCommandType.IWCOMMANDTYPE_ACTION;
            _miscUtil = new MiscUtil();
        }




        #region daldaTia.IWInterfaces.IWCommand Members
        public override IWContextItems ContextItems
        {
            get { return this._contextItems; }
            // The `as` cast stores null when the value is not a WContextItems, even if it
            // implements IWContextItems.
            set
            {
                this._contextItems = value as WContextItems;
            }
        }
        public override System.Collections.ArrayList AcceptedContextItems
        {
            get { return this._wConnCmd.AcceptedContextItems; }
        }
        public override System.Collections.ArrayList ReturnedContextItems
        {
            get { return this._wConnCmd.ReturnedContextItems; }
        }


        public override string Description
        {
            get { return this._wConnCmd.Description; }
            set { this._wConnCmd.Description = value; }
        }

        public override string MenuText
        {
            get { return this._wConnCmd.MenuText; }
            set { this._wConnCmd.MenuText = value; }
        }
        public override object Icon
        {
            get { return this._wConnCmd.Icon; }
            // A value that is not an Icon is stored as null.
            set { this._wConnCmd.Icon = value as Icon; }
        }

        public override string Label
        {
            get { return this._wConnCmd.Label; }
            set { this._wConnCmd.Label = value; }
        }

        public override string Screentip
        {
            get { return this._wConnCmd.Screentip; }
            set { this._wConnCmd.Screentip = value; }
        }

        public override string Supertip
        {
            get { return this._wConnCmd.Supertip; }
            set { this._wConnCmd.Supertip = value; }
        }

        public override bool IsUIVisible
        {
            get { return this._wConnCmd.IsUIVisible; }
            set { this._wConnCmd.IsUIVisible = value; }
        }

        public override string HelpFile
        {
            get { return this._wConnCmd.HelpFile; }
            set { this._wConnCmd.HelpFile = value; }
        }

        public override string HelpID
        {
            get { return this._wConnCmd.HelpID; }
            set { this._wConnCmd.HelpID = value; }
        }

        public override IWEnumImageSize iMageSize
        {
            get { return this._wConnCmd.iMageSize; }
            set { this._wConnCmd.iMageSize = value; }
        }

        public override string ImageName
        {
            get { return this._imageName; }
            set { this._imageName = value; }
        }

        public override string KeyTip
        {
            get { return this._wConnCmd.KeyTip; }
            set { this._wConnCmd.KeyTip = value; }
        }

        public override object Picture
        {
            get { return this._wConnCmd.Picture; }
            // A value that is not an Image is stored as null.
            set { this._wConnCmd.Picture = value as Image; }
        }

        public override object Tag
        {
            get { return this._wConnCmd.Tag; }
            set { this._wConnCmd.Tag = value; }
        }

        #endregion

        public virtual IWDaldaTiaServer daldaTiaServer
        {
            get { return this._wConnCmd.daldaTiaServer; }
            set { this._wConnCmd.daldaTiaServer = value; }
        }

        public override long Execute()
        {
            Log.TraceEnter();
            // The connection mode is read before the inner command runs and is later passed to the
            // post-execute property update.
            var enConnMode = ConnectionMode;
            // The server is written back to the inner command even though this getter reads it
            // from there; the other assignments push the wrapper's current state so the run uses
            // what the host set on the wrapper.
            this._wConnCmd.daldaTiaServer = this.daldaTiaServer;
            this._wConnCmd.ContextItems = this.ContextItems;
            this._wConnCmd.CommandType = this.CommandType;
            this._wConnCmd.Tag = this.Tag;
            this._wConnCmd.Options = this.Options;

            this._wConnCmd.IsUIVisible = this.IsUIVisible;

            // Refresh events are relayed once, by the constructor's ConnCmd_OnRefresh handler.
            var status = this._wConnCmd.Execute();
            // Success alone is not enough: the server must also report connected before the
            // browser window preloader is loaded and the switch-server checkpoint is emitted.
            if (_wConnCmd.CommandExecuteStatus == IWCommandExecuteStatus.IWCOMMANDEXECUTESTATUS_SUCCEEDED &&
                this._wConnCmd.daldaTiaServer?.IsConnected == IWEnumConnectionMode.IWCONN_MODE_CONNECTED)
            {
                WBrowserPreloaders.Instance?.Load(this._wConnCmd.daldaTiaServer,
                    EBrowserPreloaderTypes.BROWSER_PRELOADER_BROWSERWINDOW);
                WGlobals.FeatureCheckpoint.EmitOnComplete(EnumCheckpointEnabledFeature.SWITCH_SERVER_V10, new WSwitchServerCheckpointResult { CurrentServer = this._wConnCmd.daldaTiaServer });
            }
            else if (ContextItems.ObjectByName("daldaTia.UnitTest") == null &&
                this._wConnCmd.daldaTiaServer?.IsConnected == IWEnumConnectionMode.IWCONN_MODE_UNREACHABLE)
            {
                iwMessageBox.Show(
                    string.Format(LocalizableResources.IDS_SERVER_NOT_REACHABLE, this.daldaTiaServer.Display_name),
                    LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // The post-execute update runs when there is no server or when the server is in any
            // state other than not connected, such as connected or unreachable; it is skipped only
            // for a server that reports not connected.
            if (_wConnCmd.daldaTiaServer == null || _wConnCmd.daldaTiaServer.IsConnected != IWEnumConnectionMode.IWCONN_MODE_NOT_CONNECTED)
            {
                this._miscUtil.UpdateCommandCommonPropertiesPostExecute(this, this._wConnCmd, enConnMode);
            }

            Log.TraceExit("return : " + status);
            return (status);
        }

        /// <summary>
        /// Defaults to true when the "daldaTia.CanRefreshUI" item is absent. A present value must be
        /// a boxed Boolean or the cast throws.
        /// </summary>
        private bool CanRefreshUI()
        {
            var canRefreshUI = ContextItems.ObjectByName("daldaTia.CanRefreshUI");
            var bResult = true;
            if (canRefreshUI != null)
            {
                bResult = (Boolean)canRefreshUI;
            }
            return bResult;
        }

        private void wConnCmd_OnRefresh(object sender, EventArgs e)
        {
            this.Fire_OnRefresh();
        }

        private void ConnCmd_OnRefresh(object sender, EventArgs e)
        {
            if (sender is WConnectCmd cmd)
            {
                this.ContextItems.Replace(cmd.ContextItems);
                this.CommandExecuteStatus = cmd.CommandExecuteStatus;
                this.Fire_OnRefresh();
            }
        }

        /// <summary>
        /// Relays the inner command's pre-execute callback to the wrapper's listeners.
        /// </summary>
        private void ConnCmd_PreExecute(object sender, WCommandCallbackEventArgs e)
        {
            if (sender is WConnectCmd cmd)
            {
                this.ContextItems.Replace(cmd.ContextItems);
                this.CommandExecuteStatus = cmd.CommandExecuteStatus;
                
                // Listeners start from the default callback status; whatever UI object and status
                // they set through the ref arguments is written back to the event args so the
                // inner command acts on their choice.
                IWEnumCallbackStatusType enuDisplayUI = IWEnumCallbackStatusType.IWENUM_CALLBACK_STATUS_DEFAULT;
                object ui = e.UI;
                this.Fire_PreExecute(ref ui, ref enuDisplayUI);
                e.CommandCallbackStatus = enuDisplayUI;
                e.UI = ui;
            }
        }

        /// <summary>
        /// Relays UI initialization the same way as pre-execute: the default status goes in, and
        /// the listener's UI and status are written back to the inner command's args.
        /// </summary>
        private void ConnCmd_OnInitializeUI(object sender, WCommandCallbackEventArgs e)
        {
            if (sender is WConnectCmd cmd)
            {
                this.ContextItems.Replace(cmd.ContextItems);
                this.CommandExecuteStatus = cmd.CommandExecuteStatus;
                IWEnumCallbackStatusType enuDisplayUI = IWEnumCallbackStatusType.IWENUM_CALLBACK_STATUS_DEFAULT;
                object ui = e.UI;
                this.Fire_OnInitilizeUI(ref ui, ref enuDisplayUI);
                e.CommandCallbackStatus = enuDisplayUI;
                e.UI = ui;
            }
        }

        private void ConnCmd_OnCancel(object sender, EventArgs e)
        {
            if (sender is WConnectCmd cmd)
            {
                this.ContextItems.Replace(cmd.ContextItems);
                this.CommandExecuteStatus = cmd.CommandExecuteStatus;
                this.Fire_OnCancel();
            }
        }

        /// <summary>
        /// Unlike the other callbacks, the status passed to listeners starts from the value already
        /// on the event args rather than the default, and the error is forwarded with it.
        /// </summary>
        private void ConnCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            if (sender is WConnectCmd cmd)
            {
                this.ContextItems.Replace(cmd.ContextItems);
                this.CommandExecuteStatus = cmd.CommandExecuteStatus;
                IWEnumCallbackStatusType enuCallbackStatus = e.CommandCallbackStatus;
                object ui = e.UI;
                this.Fire_ExecuteFailed(e.Error, ref ui, ref enuCallbackStatus);
                e.UI = ui;
                e.CommandCallbackStatus = enuCallbackStatus;
            }
        }

        /// <summary>
        /// Context and status are copied on every success, but listeners are told of success only
        /// when the server reports connected, so a run that succeeds without a connection raises no
        /// succeeded event.
        /// </summary>
        private void ConnCmd_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            if (sender is WConnectCmd cmd)
            {
                this.ContextItems.Replace(cmd.ContextItems);
                this.CommandExecuteStatus = cmd.CommandExecuteStatus;
                if (cmd.daldaTiaServer?.IsConnected == IWEnumConnectionMode.IWCONN_MODE_CONNECTED)
                {
                    IWEnumCallbackStatusType enuCallbackStatus = e.CommandCallbackStatus;
                    this.Fire_ExecuteSucceeded(ref enuCallbackStatus);
                }
            }
        }



        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Only the disposing path does work; the null check makes a second Dispose call skip the
        /// inner command, which is already released.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this._wConnCmd != null)
                {
                    this._wConnCmd.Dispose();
                    this._wConnCmd = null;
                }

                GC.SuppressFinalize(this);
            }
        }
    }
}
