/*
 * Runs a WRenderFilesCmd behind a hidden add-in command, forwarding most display properties and
 * both context-item lists to that inner command. Execute requires a selected object in the context
 * items. It pushes context, visibility, selection type and options onto the inner command, runs
 * it, and then copies common properties back through MiscUtil. Failures reported by the inner
 * command raise ExecuteFailed, which shows an error box only when the UI is visible and no
 * unit-test marker is present.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Com.daldaTia.iwAddinObjects;
using daldaTia.IWInterfaces;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using daldaTia.Utilities;

using EnumCommandExecuteStatus = daldaTia.IWInterfaces.IWCommandExecuteStatus;
using EnumCommandType = daldaTia.IWInterfaces.IWCommandType;
using EnumSelectionType = daldaTia.IWInterfaces.IWEnumSelectionType;
using EnumConnectionMode = daldaTia.IWInterfaces.IWEnumConnectionMode;
using EnumBrowseObjectType = daldaTia.IWInterfaces.IWEnumBrowseObjectType;
using EnumAttemptFileOperation = daldaTia.IWInterfaces.IWEnumAttemptFileOperation;

namespace Com.daldaTia.iwAddinExtension
{
    [Guid("df0bb8bf-b528-40c3-bda1-c63a2f573ac5")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinGetPreviewImageCmd")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class WAddinGetPreviewImage : WAddinBaseCommand
    {
        /// <summary>
        /// Kept here rather than forwarded. It is copied onto the inner command on each Execute.
        /// </summary>
        private IWEnumSelectionType _selectionType;
        /// <summary>
        /// One inner command is created per wrapper and reused by every Execute.
        /// </summary>
        private readonly WRenderFilesCmd _renderFilesCmd;
        private MiscUtil _miscUtil;

        public WAddinGetPreviewImage()
        {
            _renderFilesCmd = new WRenderFilesCmd();

            //
            //Set command default values 
            //
            Name = "Com.daldaTia.iwAddinExtension.WAddinGetPreviewImageCmd";
            CommandType = EnumCommandType.EWCT_DYNAMIC_MENU_COMMAND_PROVIDER; // support hidden commands (not on command bar)
            IsUIVisible = false;
            _selectionType = EnumSelectionType.EWEST_NONE;
            _miscUtil = new MiscUtil();
        }
        
        #region IWCommand Interface


        /// <summary>
        /// Both lists belong to the inner command, so this wrapper advertises exactly the items
        /// WRenderFilesCmd accepts and returns.
        /// </summary>
        public override ArrayList AcceptedContextItems
        {
            get { return _renderFilesCmd.AcceptedContextItems; }
        }
        public override ArrayList ReturnedContextItems
        {
            get { return _renderFilesCmd.ReturnedContextItems; }
        }
        
        /// <summary>
        /// Prefers the connection state of the server that owns the selected object, then the
        /// preferred server, and otherwise NONE. A null ContextItems falls through to the
        /// preferred-server check.
        /// </summary>
        public override IWEnumConnectionMode ConnectionMode
        {
            get
            {
                object wObj = null;

                object obj = ContextItems?.ObjectByName("daldaTia.SelectedWObject");
                wObj = obj;

                if (obj != null)
                {

                    // A selected object that no known server claims yields null, and the preferred
                    // server is used instead.
                    IWDaldaTiaServer server = WServerMgr.Instance.GetServerByKnownObjects(wObj);

                    if (server != null)
                        return server.IsConnected;
                }

                if (WServerMgr.Instance.PreferredServer != null)
                    return WServerMgr.Instance.PreferredServer.IsConnected;

                return EnumConnectionMode.ECMNONE;
            }
        }

        public override string Description
        {
            get { return _renderFilesCmd.Description; }
            set { _renderFilesCmd.Description = value; }
        }
        public override string HelpFile
        {
            get { return _renderFilesCmd.HelpFile; }
            set { _renderFilesCmd.HelpFile = value; }
        }
        public override string HelpID
        {
            get { return _renderFilesCmd.HelpID; }
            set { _renderFilesCmd.HelpID = value; }
        }
        /// <summary>
        /// The "as" cast means that a value which is not an Icon is stored as null. Picture below
        /// behaves the same way with Image.
        /// </summary>
        public override object Icon
        {
            get { return _renderFilesCmd.Icon; }
            set { _renderFilesCmd.Icon = value as System.Drawing.Icon; }
        }
        public override IWEnumImageSize iMageSize
        {
            get { return _renderFilesCmd.iMageSize; }
            set { _renderFilesCmd.iMageSize = value; }
        }
        public override string KeyTip
        {
            get { return _renderFilesCmd.KeyTip; }
            set { _renderFilesCmd.KeyTip = value; }
        }
        public override string Label
        {
            get { return _renderFilesCmd.Label; }
            set { _renderFilesCmd.Label = value; }
        }
        public override string MenuText
        {
            get { return _renderFilesCmd.MenuText; }
            set { _renderFilesCmd.MenuText = value; }
        }
        public override object Picture
        {
            get { return _renderFilesCmd.Picture; }
            set { _renderFilesCmd.Picture = value as System.Drawing.Image; }
        }
        public override string Screentip
        {
            get { return _renderFilesCmd.Screentip; }
            set { _renderFilesCmd.Screentip = value; }
        }
        
        public override IWEnumSelectionType SelectionType
        {
            get { return _selectionType; }
            set { _selectionType = value; }
        }
        public override string Supertip
        {
            get { return _renderFilesCmd.Supertip; }
            set { _renderFilesCmd.Supertip = value; }
        }
        public override object Tag
        {
            get { return _renderFilesCmd.Tag; }
            set { _renderFilesCmd.Tag = value; }
        }
        public override long Execute()
        {
            Log.TraceEnter();
            base.Execute();

            // check for context items
            if (ContextItems.ObjectByName("daldaTia.SelectedWObject") == null)
            {
                // Stops before touching the inner command. Unlike ConnectionMode, this check
                // dereferences ContextItems directly, so it must be non-null here.
                CommandExecuteStatus = EnumCommandExecuteStatus.EWCESTOP;
                Log.TraceExit($"Missing context item : {"daldaTia.SelectedWObject"}");
                return -1;
            }
            // Read from the base class before the inner command runs, and handed to the
            // post-execute update alongside the inner command.
            var connectionMode = base.ConnectionMode;
            _renderFilesCmd.Initialize(ContextItems);
            _renderFilesCmd.IsUIVisible = IsUIVisible;
            _renderFilesCmd.SelectionType = SelectionType;
            // Subscribed before Execute so that failures raised during the run reach the handler
            // below.
            _renderFilesCmd.ExecuteFailed += new ExecuteFailedCallbackHandler(RenderFilesCmd_ExecuteFailed);
            _renderFilesCmd.Options = Options;
            _renderFilesCmd.Execute();
            _miscUtil.UpdateCommandCommonPropertiesPostExecute(this, _renderFilesCmd, connectionMode);
            Log.TraceExit();
            // The return value does not depend on the inner command's outcome. Its results reach
            // this command through UpdateCommandCommonPropertiesPostExecute.
            return 0;
        }
        #endregion
        #region RenderFilesCmd event handlers
        /// <summary>
        /// Shows the failure message only for a WRenderFilesCmd sender while the UI is visible.
        /// </summary>
        private void RenderFilesCmd_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            var cmd = sender as WRenderFilesCmd;
            if (cmd != null && IsUIVisible)
            {

                // The presence of a "daldaTia.UnitTest" context item suppresses the modal box, so
                // tests can run without user input.
                if (cmd.ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                {
                    iwMessageBox.Show(e.Error.Message, global::daldaTia.Common.Properties.LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        #endregion
    }
}
