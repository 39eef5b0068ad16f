using daldaTia.IWInterfaces;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// The implementation of IWAddinSnapConnectOnDemand. It is encapsulating and builds off of the IWCommand implementation WSnapConnectCmd.
    /// </summary>
    [ComVisible(true)]
    [Guid("76F05A69-6942-4C44-82B4-685895CB9E30")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinSnapConnectOnDemand")]
    public class WAddinSnapConnectOnDemand : WAddinBaseCommand, IWRequestServer
    {
        #region Fields

        /// <summary>
        /// The iw command snap connect
        /// </summary>
        private WSnapConnectCmd _snapConnectCmd;

        /// <summary>
        /// The misc util
        /// </summary>
        internal MiscUtil _miscUtil;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes the new instance of <see cref="WAddinSnapConnectOnDemand"/> class.
        /// </summary>
        public WAddinSnapConnectOnDemand()
        {
            // Every ribbon and help property below delegates to this wrapped command, so it has to
            // be created before anything sets Name or Label.
            _snapConnectCmd = new WSnapConnectCmd();
            Name = typeof(WAddinSnapConnectOnDemand).ToString();
            CommandType = IWCommandType.iwctCustom;
            // No selection is required, so the command can run with no document open.
            SelectionType = IWEnumSelectionType.iwstNone;
            IsUIVisible = true;
            _miscUtil = new MiscUtil();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the connection Status for this iw command.
        /// </summary>
        public override IWEnumConnectionMode ConnectionMode
        {
            get
            {
                // Once a server is assigned, its live connection status overrides the base value.
                if (_snapConnectCmd.daldaTiaServer != null)
                    return (_snapConnectCmd.daldaTiaServer.IsConnected);

                return base.ConnectionMode;
            }
        }

        /// <summary>
        /// <para>Gets/sets the description for command's button on ribbon.</para>
        /// <para>A newly added IWAddin Command will be able to pick this data</para>
        /// </summary>
        public override string Description
        {
            get { return _snapConnectCmd.Description; }
            set { _snapConnectCmd.Description = value; }
        }

        /// <summary>
        /// <para>Gets/sets the Custom icon for command's button on ribbon.</para>
        /// <para>A newly added IWAddin Command will be able to pick this data</para>
        /// </summary>
        public override object Icon
        {
            get { return _snapConnectCmd.Icon; }
            // A value that is not a System.Drawing.Icon becomes null through the as-cast rather
            // than throwing.
            set { _snapConnectCmd.Icon = value as System.Drawing.Icon; }
        }

        /// <summary>
        /// <para>Gets/sets size of the inmage in the command's button on ribbon.</para>
        /// <para>A newly added IWAddin Command will be able to pick this data</para>
        /// </summary>
        public override IWEnumImageSize iMageSize
        {
            get { return _snapConnectCmd.iMageSize; }
            set { _snapConnectCmd.iMageSize = value; }
        }

        /// <summary>
        /// <para>Gets/sets the keytip for command's button on ribbon.</para>
        /// <para>A newly added IWAddin Command will be able to pick this data</para>
        /// </summary>
        public override string KeyTip
        {
            get { return _snapConnectCmd.KeyTip; }
            set { _snapConnectCmd.KeyTip = value; }
        }

        /// <summary>
        /// <para>Gets/sets the label for command's button on ribbon.</para>
        /// <para>A newly added IWAddin Command will be able to pick this data</para>
        /// </summary>
        public override string Label
        {
            get { return _snapConnectCmd.Label; }
            set { _snapConnectCmd.Label = value; }
        }

        /// <summary>
        /// <para>Gets/sets custmo menu item text.</para>
        /// <para>A newly added IWAddin Command will be able to pick this data</para>
        /// </summary>
        public override string MenuText
        {
            get { return _snapConnectCmd.MenuText; }
            set { _snapConnectCmd.MenuText = value; }
        }

        /// <summary>
        /// <para>Gets/sets the Custom image for command's button on ribbon.</para>
        /// <para>A newly added IWAddin Command will be able to pick this data</para>
        /// </summary>
        public override object Picture
        {
            get { return _snapConnectCmd.Picture; }
            // A value that is not a System.Drawing.Image becomes null through the as-cast rather
            // than throwing.
            set { _snapConnectCmd.Picture = value as System.Drawing.Image; }
        }

        /// <summary>
        /// <para>Gets/sets the screentip for command's button on ribbon.</para>
        /// <para>A newly added IWAddin Command will be able to pick this data</para>
        /// </summary>
        public override string Screentip
        {
            get { return _snapConnectCmd.Screentip; }
            set { _snapConnectCmd.Screentip = value; }
        }

        /// <summary>
        /// <para>Gets/sets the supertip for command's button on ribbon.</para>
        /// <para>A newly added IWAddin Command will be able to pick this data</para>
        /// </summary>
        public override string Supertip
        {
            get { return _snapConnectCmd.Supertip; }
            set { _snapConnectCmd.Supertip = value; }
        }

        /// <summary>
        /// <para>Gets/sets the Custom Information related to command</para>
        /// </summary>
        public override object Tag
        {
            get { return _snapConnectCmd.Tag; }
            set { _snapConnectCmd.Tag = value; }
        }

        #endregion

        #region Variable implementation

        /// <summary>
        /// Holds the help file name associated with this command. If HelpFile property is not set then Work will use this HelpFile name.
        /// </summary>
        public override String HelpFile
        {
            get { return _snapConnectCmd.HelpFile; }
            set { _snapConnectCmd.HelpFile = value; }
        }

        /// <summary>
        /// Defines the unique Id used by Work to refer specific context sensitive help page from the html help page associated with this command.
        /// </summary>
        public override String HelpID
        {
            get { return _snapConnectCmd.HelpID; }
            set { _snapConnectCmd.HelpID = value; }
        }

        #endregion

        #region Overriden Properties

        /// <summary>
        /// <para>Gets the collection of context items that command accepts as input.</para>
        /// </summary>
        public override ArrayList AcceptedContextItems
        {
            get
            {
                // The wrapped command's collection is returned directly, so a caller that changes
                // it changes the inner command too.
                return _snapConnectCmd.AcceptedContextItems;
            }
        }

        /// <summary>
        /// <para>Gets the collection of context items that command returns on completion.</para>
        /// </summary>
        public override ArrayList ReturnedContextItems
        {
            get
            {
                return _snapConnectCmd.ReturnedContextItems;
            }
        }

        /// <summary>
        /// Gets or sets an instance of the daldaTia Server implementation which provides Connection Management to the daldaTia Server.
        /// </summary>
        public IWDaldaTiaServer daldaTiaServer
        {
            get
            {
                return _snapConnectCmd.daldaTiaServer;
            }

            set
            {
                _snapConnectCmd.daldaTiaServer = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// <para>A call back method which will be called by daldaTia Work to execute myIwCommand. This call back procedure encapsulates all operations
        /// that will be performed when this command is executed. This "Method" is required as per interface definition.</para>
        /// </summary>
        /// <remarks> Number: Major</remarks>
        /// <returns>Integer value to indicate success, warning or failure. Use constants: 0-Success, 1-Cancel, -1-Failure.</returns>
        public override Int64 Execute()
        {
            Log.TraceEnter();

            base.Execute();

            // Captured before the inner command runs, so the status copy afterwards can tell
            // whether the connection changed.
            var preExecuteConnectionMode = base.ConnectionMode;
            // Starts as succeeded so that, unless the post-execute update changes it, the command
            // reports 0.
            CommandExecuteStatus = IWCommandExecuteStatus.iwesSucceeded;

            // Context items are handed over first; the UI, selection and options settings follow
            // and must be in place before Execute.
            _snapConnectCmd.Initialize(ContextItems);
            _snapConnectCmd.IsUIVisible = IsUIVisible;
            _snapConnectCmd.SelectionType = SelectionType;
            _snapConnectCmd.Options = Options;
            // The inner return value is ignored; the outcome is read back through
            // CommandExecuteStatus after the update below.
            _snapConnectCmd.Execute();

            _miscUtil.UpdateCommandCommonPropertiesPostExecute(this, _snapConnectCmd, preExecuteConnectionMode);

            if (CommandExecuteStatus == IWCommandExecuteStatus.iwesCancel)
            {
                // Cancel returns 1 and skips the exit trace; failure returns -1, and any other
                // status, including aborted, returns 0.
                return 1;
            }

            Log.TraceExit();
            return CommandExecuteStatus == IWCommandExecuteStatus.iwesFailed? -1 : 0;
        }

        #endregion
    }
}
