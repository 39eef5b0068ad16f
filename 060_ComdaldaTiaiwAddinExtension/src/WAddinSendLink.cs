using System.Reflection;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.Tools;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwCommandUtilities;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// This class represents the implementation of the DaldaTia iwaddin collaborator.
    /// This command is used to send document link to the latest version of the document
    /// </summary>
    /// <remarks>iWAddin version 5.6</remarks>
    [ComVisible(true)]
    [Guid("022CAAB4-4C05-4D4D-8B3E-D828AB511163")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinSendLink")]
    [DefaultMember("Name")]
    public class WAddinSendLink : WAddinBaseCommand, IWAddinFileHandler
    {
        #region Field

        /// <summary>
        /// Misc util
        /// </summary>
        internal readonly MiscUtil _miscUtil;
        #endregion // Field

        #region Constructor

        /// <summary>
        /// Constructs a SendLink control
        /// </summary>
        public WAddinSendLink()
        {
            // Created before the other setters so Enabled and Execute can rely on it; both
            // dereference it without a null check.
            _miscUtil = new MiscUtil();
            Name = typeof(WAddinSendLink).ToString();
            CommandType = IWCommandType.iwctCustom;
            MenuText = LocalizableResources.Jaldenex_SendWorkSiteLink;
            ImageName = @"sendlink.bmp";
            Label = LocalizableResources.LABEL_SENDLINK;
            Screentip = string.Empty;
            // Description and Supertip share one resource string, so the ribbon tooltip and the
            // command description never differ.
            Description = Supertip = LocalizableResources.SUPERTIP_SENDWORKSITELINK;
            //add a flag
            AttemptFileOperation = IWEnumAttemptFileOperation.iwaFileOpAsPatching | IWEnumAttemptFileOperation.iwaFileOpAsBasicFileOps | IWEnumAttemptFileOperation.iwaFileOpAsFallback;
        }

        #endregion // Constructor

        #region Public Property
        /// <summary>
        /// Gets the value indicating if this command can be executed.
        /// </summary>
        public override bool Enabled
        {
            // The checks run from cheapest to costliest, and each returns false on its own, so the
            // base value is reached only when every condition passes.
            get
            {
                if (ApplicationObject == null)
                    return false;
                if (!BaseOfficeAppPatcher.IsApplicationVisible(ApplicationObject))
                {
                    return false;
                }
                if (!_miscUtil.IsSupportedOfficeAddin(ApplicationObject))
                {
                    return false;
                }
                //Disabled when the document is not cached or is offline
                if (ActiveFile == null || !(ActiveFile is IWAddinFileCache) ||
                    (ActiveFile as IWAddinFileCache).CachedWDocument == null || (ActiveFile as IWAddinFileCache).CachedWDocument.IsOfflineVirtual)
                {
                    return false;
                }

                // This reads the overridden ConnectionMode, which is worked out from the cached
                // document's server rather than from the base command.
                if (ConnectionMode == IWEnumConnectionMode.iwcmOffline)
                {
                    return false;
                }
                return base.Enabled;
            }
        }

        /// <summary>
        /// Gets the connection Status for this iw command.
        /// </summary>
        public override IWEnumConnectionMode ConnectionMode
        {
            // The order matters: a connected server reports online even if an earlier login was
            // canceled, and a canceled login takes precedence over an unreachable network.
            get
            {
                IWDaldaTiaServer server = (ActiveFile as IWAddinFileCache)?.CachedWDocument?.Server;

                if (server != null && server.Connected)
                {
                    return IWEnumConnectionMode.iwcmOnline;
                }
                else if (server != null && server.LoginCanceled)
                {
                    return IWEnumConnectionMode.iwcmLoginCanceled;
                }
                else if (server != null && server.LastReachableStatus == IWEnumServerReachableStatus.IWEnumServerNetworkUnreachable)
                {
                    return IWEnumConnectionMode.iwcmOffline;
                }

                // A missing file, cache or server also ends here as unknown, which Enabled does
                // not treat as offline.
                return IWEnumConnectionMode.iwcmUnknown;
            }
        }

        /// <summary>
        /// The link of the file's co-authoring copy that a co-authoring command sends in place of
        /// the document's link; null: the document's link.
        /// </summary>
        public virtual string NgcFileLink => null;

        #endregion // Public Property

        #region IWAddinFileHandler Interface Implementation

        /// <summary>
        /// Gets or sets an instance of <see cref="IWAddinFile"/> for this command.
        /// This property will be set by daldaTia Work module to allow IW Command to execute on an
        /// arbitrary document, which was not opened previously through the iW interface.
        /// If this property is set to <value>null</value>, the command write should assume execution  
        /// should be done for the currently active document, and can refer to IW add-in
        /// object model (IWAddin -> IWApplication -> ActiveDocument) to do so.
        /// </summary>
        public IWAddinFile ActiveFile { get; set; }

        /// <summary>
        /// Gets or Sets the file opertion type.
        /// </summary>
        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        #endregion

        #region ABstact Members from WAddinBaseCommand

        /// <summary>
        /// Proceses the Choice
        /// </summary>
        /// <returns>The ststus code indicates the result of command execution</returns>
        public override Int64 Execute()
        {
            Log.TraceEnter();

            base.Execute();

            if (ActiveFile == null)
            {
                // Fails only when the host is supported and has no open documents; with documents
                // open, the active one is resolved further down.
                if (_miscUtil.IsSupportedOfficeAddin(ApplicationObject) && ApplicationObject != null && BaseOfficeAppPatcher.GetDocumentCount(ApplicationObject, false, false) == 0)
                {
                    CommandExecuteStatus = IWCommandExecuteStatus.iwesFailedNoQuit;

                    if (IsUIVisible)
                    {
                        // The message box is suppressed when the unit-test context item is
                        // present, so automated runs do not block on a modal dialog.
                        if (ContextItems != null && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                            iwMessageBox.Show(LocalizableResources.IDS_NO_AVAILABLE_DOCUMENT, LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                    }
                    Log.TraceExit("There is no active document to send.");
                    return -1;
                }
            }

            // Fail Log is not written for following call since it internally calls Execute()
            // of another command, hence exceptions appropriately written in logs.
            Int64 iwCmdExe = -1;

            // ActiveFile can still be null here when the host has open documents; the
            // null-conditional keeps this from throwing.
            IWDocument wDoc = ActiveFile?.WDocument;

            if (wDoc == null)
            {
                //returning the active file or opened file if no selection is done in explorer tree.
                if (ActiveFile == null)
                {
                    // GetAddinFileFromPath fills in an existing instance, so one has to exist
                    // before it is called.
                    ActiveFile = new WAddinFile();
                }
                MiscUtil.GetAddinFileFromPath(ApplicationObject, Options, ActiveFile, string.Empty);
                wDoc = ActiveFile?.WDocument;

                if (wDoc == null)
                {
                    CommandExecuteStatus = IWCommandExecuteStatus.iwesAborted;
                    if (IsUIVisible)
                    {
                        if (ContextItems != null && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                        {
                            // ActiveFile is non-null here because it was created above if it was
                            // missing, so FullName can be read safely.
                            iwMessageBox.Show(String.Format(LocalizableResources.IDS_MSG_INFO10, ActiveFile.FullName), LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    Log.TraceExit("The document needs to be saved to daldaTia before using this command. ");
                    return -1;
                }
            }

            //execute the send document function
            iwCmdExe = SendDocument(wDoc);

            Log.TraceExit($"return : {iwCmdExe}");
            return iwCmdExe;
        }

        /// <summary>
        /// Send latest document version
        /// </summary>
        /// <param name="wDoc">The IWDocument</param>
        protected virtual Int64 SendDocument(IWDocument wDoc)
        {
            Int64 iwCmdExe = -1;
            try
            {
                //call here send cancel cmd to send.
                if (WPlugInHost.ThisHost != null)
                {
                    // The plug-in host receives the document and its profile before anything is
                    // sent, and it can cancel by setting args.Cancel.
                    WOfficeEventArgs args = new WOfficeEventArgs
                    {
                        OfficeDocument = ActiveFile.Object,
                        DocumentProfile = wDoc != null ? WDocumentProfile.Parse(wDoc) : null,
                        ServerName = wDoc != null ? wDoc.Server?.Display_name : null
                    };

                    WPlugInHost.ThisHost.OnAction(WOfficePlugInHost.SupportedActions.saDocSendLink, args);
                    if (args.Cancel)
                    {
                        Log.Debug("Plug-in cancelled the operation");
                        CommandExecuteStatus = IWCommandExecuteStatus.iwesCancel;
                        // A plug-in cancel returns -1 like a failure; only CommandExecuteStatus
                        // tells the two apart.
                        return -1;
                    }
                }
                // Captured before the inner command runs, so the post-execute update can compare
                // the connection state before and after.
                IWEnumConnectionMode preExecuteConnectionMode = base.ConnectionMode;

                //Collection for the custom method pramaeters.
                WContextItems ctxItems = new WContextItems();
                // Caller context items are copied into a new collection, so the keys added below
                // do not leak into this command's own ContextItems.
                ctxItems.Append(ContextItems);
                ctxItems.Add("daldaTia.SelectedWObject", wDoc);
                //Set context item as fasle so that SendLink cmd can use latest version
                ctxItems.Add("daldaTia.SendLatestVersion", false);
                ctxItems.Add("ApplicationName", ApplicationName);
                if (NgcFileLink != null)
                {
                    ctxItems.Add("daldaTia.LinkToSend", NgcFileLink);
                }

                // Initialize with the selected context items.
                WSendLinkCmd SendDocLinkCmd = new WSendLinkCmd()
                {
                    ContextItems = ctxItems,
                    SelectionType = IWEnumSelectionType.iwstDocument,
                    Options = Options
                };

                // The inner command shows its own failures, which is why no failure log is written
                // for this call.
                iwCmdExe = SendDocLinkCmd.Execute();

                _miscUtil.UpdateCommandCommonPropertiesPostExecute(this, SendDocLinkCmd, preExecuteConnectionMode);

                //Cleaning up context Items
                ctxItems.RemoveByName("daldaTia.SelectedWObject");
                ctxItems.RemoveByName("daldaTia.SendLatestVersion");
            }
            catch (Exception ex)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.iwesFailed;
                //publishing error in sendLink command whenever failure occurs
                WProdCloudLog.PublishException(ExceptionType.iwCommand, ex, string.Empty);
                // Theming is enabled only while the error box is shown, so the dialog is drawn
                // with visual styles.
                using (new EnableThemingInScope(true))
                    iwErrorBox.Show(LocalizableResources.E_ING_SEND_LINK_FAILURE, ex);
            }
            return iwCmdExe;
        }

        #endregion
    }
}
