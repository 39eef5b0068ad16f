/*
 * Computes a footer string for the active file as a COM-visible add-in command. Enabled and
 * ConnectionMode decide whether the command is available, using the server of the file's cached
 * document or the preferred server. Execute first lets a plug-in host cancel the action through a
 * shared WOfficeEventArgs object. For a co-authored file it then resolves the document by path;
 * otherwise it uses the file's WDocument. It stores the formatted file name in FooterString, sets
 * CommandExecuteStatus, and returns 0 on success or -1 on any failure.
 */
namespace Com.daldaTia.iwAddinExtension
{
    using global::daldaTia.Common.Properties;
    using global::daldaTia.IWInterfaces;
    using global::daldaTia.iwObjects;
    using global::daldaTia.Utilities;
    using global::daldaTia.Work.Tools;
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using IWAddinInterface = Com.daldaTia.IWAddinInterfaces;
    using IWComObjects = Com.daldaTia.iwAddinObjects;
    using IWException = Com.daldaTia.IWAddinInterfaces.IWAddinBaseInterface3;
    using IWS = Com.daldaTia.iwCommandUtilities.IWorkDocument;
    using IWSDoc = Com.daldaTia.iwCommandUtilities.WDocumentManager;

    /// <summary>
    /// The fixed Guid and ProgId identify this class to COM, and ClassInterfaceType.None exposes
    /// only the interfaces it implements, so changing either breaks existing registrations.
    /// </summary>
    [Guid("16E5B3B5-5CF9-4CA2-BD7B-4E0B472CB4E9")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinGetFooter")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    [ComVisible(true)]
    public class WAddinGetFooter : IWComObjects.WAddinBaseCommand, IWAddinInterface.IWAddinFooter, IWException
    {
        public WAddinGetFooter()
        {
            // Name repeats the ProgId string.
            this.Name = "Com.daldaTia.iwAddinExtension.WAddinGetFooter";

            this.CommandType = IWCommandType.Trigger;

            this.MenuText = LocalizableResources.Jaldenex_WorkSiteInsertFooter;
            this.ImageName = "insert_foot.bmp";
            this.IsUIVisible = true;

            this.Label = LocalizableResources.LABEL_INSERTFOOTER;
            this.Screentip = "";
            // The resource text holds literal backslash-n and backslash-r pairs, which are turned
            // into real line breaks; Description and Supertip receive the same text.
            this.Description = this.Supertip = LocalizableResources.SUPERTIP_INSERTFOOTER.Replace("\\n", "\n").Replace("\\r", "\r");

            this.AttemptFileOperation = IWEnumAttemptFileOperation.NeedToCheckin;
        }

        public IWAddinInterface.IWAddinFile ActiveFile { get; set; }

        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        /// <summary>
        /// Set only on the two success paths; a failed Execute leaves whatever value it held
        /// before.
        /// </summary>
        public string FooterString { get; set; }

        public override IWEnumConnectionMode ConnectionMode
        {
            get
            {
                // The null-conditional chain yields null unless ActiveFile is a file cache whose
                // cached document is an IWObject; in that case the preferred server is used
                // instead.
                IWDaldaTiaServer iwDaldaTiaServer = ((ActiveFile as IWAddinInterface.IWAddinFileCache)?.CachedWDocument as IWObject)?.Server;
                if (iwDaldaTiaServer is null)
                {
                    iwDaldaTiaServer = WServerMgr.Instance.PreferredServer;
                }
                // The checks run in priority order, so a connected server reports Normal even if
                // its LastReachableStatus is NotReachable.
                if (iwDaldaTiaServer != null)
                {
                    if (iwDaldaTiaServer.Connected)
                    {
                        return IWEnumConnectionMode.Normal;
                    }
                    if (iwDaldaTiaServer.LoginCanceled)
                    {
                        return IWEnumConnectionMode.NotLoggedIn;
                    }
                    if (iwDaldaTiaServer.LastReachableStatus == IWServerReachableStatus.NotReachable)
                    {
                        return IWEnumConnectionMode.Offline;
                    }
                }

                // Reached when no server is found, or when the server is disconnected without a
                // cancelled login or a NotReachable status.
                return base.ConnectionMode;
            }
        }

        public override bool Enabled
        {
            get
            {
                if (this.ConnectionMode == IWEnumConnectionMode.Offline)
                {
                    return false;
                }

                // The case-insensitive match disables the command in any host whose name contains
                // "visio".
                if (this.ApplicationName.ToLowerInvariant().Contains("visio"))
                {
                    return false;
                }

                if (this.ActiveFile == null || !(this.ActiveFile is IWAddinInterface.IWAddinFileCache))
                {
                    return false;
                }

                // An offline virtual document counts as unavailable even though a cached document
                // exists.
                if (((this.ActiveFile as IWAddinInterface.IWAddinFileCache).CachedWDocument != null) && (this.ActiveFile as IWAddinInterface.IWAddinFileCache).CachedWDocument.IsOfflineVirtual)
                {
                    return false;
                }

                // A co-authored file with no cached document is enabled without consulting
                // base.Enabled; any other uncached file is disabled below.
                if (((this.ActiveFile as IWAddinInterface.IWAddinFileCache).CachedWDocument == null) && WCoauthoredDocument.IsCoauthoredDocument(ActiveFile.FullName))
                {
                    return true;
                }

                if ((this.ActiveFile as IWAddinInterface.IWAddinFileCache).CachedWDocument == null)
                {
                    return false;
                }

                return base.Enabled;
            }
        }

        public override long Execute()
        {
            Log.TraceEnter(0);
            base.Execute();

            // Without an active file the status is NotMet, unlike the PreConditionNotMet used when
            // the file is not stored on the server.
            if (this.ActiveFile == null)
            {
                this.CommandExecuteStatus = IWCommandExecuteStatus.NotMet;

                // The warning is suppressed when the UI is hidden or when the context items
                // contain a "daldaTia.UnitTest" object; the same test guards every message box
                // here.
                if (this.IsUIVisible && (this.ContextItems.ObjectByName("daldaTia.UnitTest") == null))
                {
                    iwMessageBox.Show(LocalizableResources.IDS_NO_AVAILABLE_DOCUMENT, LocalizableResources._WORKSITE,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                Log.TraceExit("There is no available document for this operation.", 0);

                return -1L;
            }

            base.Execute();
            var wDocument = this.ActiveFile.WDocument;

            // The args are built before the co-authored check, so DocumentProfile and ServerName
            // are null when the file has no WDocument.
            var args = new WOfficeEventArgs
            {
                DocumentProfile = wDocument != null ? WDocumentProfile.Parse(wDocument) : null,
                OfficeDocument = this.ActiveFile.Object,
                ServerName = wDocument?.Server?.Display_name
            };

            if (WPlugInHost.ThisHost != null)
            {
                WPlugInHost.ThisHost.OnAction(WordPlugInHost.SupportedActions.INSERT_FOOTER, args);
            }

            // A plug-in can set Cancel during OnAction to stop the footer from being computed.
            if (args.Cancel)
            {
                this.CommandExecuteStatus = IWCommandExecuteStatus.CancelledByUser;
                Log.TraceExit("event handled by third party plug-in", 0);
                return -1L;
            }

            // Checked before the WDocument null test, so a co-authored file still gets a footer
            // even when it has no WDocument.
            if (WCoauthoredDocument.IsCoauthoredDocument(ActiveFile.FullName))
            {
                long returnValue = this.GetCoauthoredDocumentFooter();
                Log.TraceExit("return : " + this.FooterString + " for co-authored doc: " + this.ActiveFile.FullName, 0);
                return returnValue;
            }

            if (wDocument == null)
            {
                this.CommandExecuteStatus = IWCommandExecuteStatus.PreConditionNotMet;
                if (this.IsUIVisible && (this.ContextItems.ObjectByName("daldaTia.UnitTest") == null))
                {
                    iwMessageBox.Show(
                        string.Format(LocalizableResources.IDS_MSG_INFO10, this.ActiveFile.Name),
                        LocalizableResources._WORKSITE,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }

                Log.TraceExit("The document needs to be saved to daldaTia before using this command. ", 0);
                return -1L;
            }

            // The footer is the file name formatted with the command's Options in the PullDown
            // caption style.
            this.FooterString = IWSDoc.GetFormattedFileName(wDocument, this.Options, IWEnumCaptionFormatType.PullDown);
            this.CommandExecuteStatus = IWCommandExecuteStatus.Normal;
            Log.TraceExit("return : " + this.FooterString + " for doc: " + wDocument.ID, 0);
            return 0L;
        }

        /// <summary>
        /// Resolves the server from partial document info looked up by the co-authored object's ID,
        /// then fetches the full document by path from that server. If either step yields null, the
        /// method sets PreConditionNotMet, shows the save-first message and returns -1.
        /// </summary>
        private long GetCoauthoredDocumentFooter()
        {
            IWDocument iwDocument = null;
            IWDaldaTiaServer iwDaldaTiaServer;

            iwDaldaTiaServer = IWSDoc.GetPartialDocumentInfoFromID(new WCoauthoredDocument(this.ActiveFile?.FullName).GetWObject().ID)?.Server;

            if (iwDaldaTiaServer != null)
            {
                // The document is fetched only once a server is known; otherwise iwDocument stays
                // null and the failure branch below runs.
                iwDocument = IWS.GetCoauthoredDocument(this.ActiveFile?.FullName, iwDaldaTiaServer, "imPortable");
            }

            if (iwDocument == null)
            {
                this.CommandExecuteStatus = IWCommandExecuteStatus.PreConditionNotMet;

                Log.TraceExit("The document needs to be saved to daldaTia before using this command. ", 0);
                if (this.IsUIVisible && (this.ContextItems.ObjectByName("daldaTia.UnitTest") == null))
                {
                    iwMessageBox.Show(
                        string.Format(LocalizableResources.IDS_MSG_INFO10, this.ActiveFile.Name),
                        LocalizableResources._WORKSITE,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }

                return -1L;
            }

            // Same formatting as the non-co-authored path in Execute, so both kinds of file
            // produce footers in one style.
            this.FooterString = IWSDoc.GetFormattedFileName(iwDocument, this.Options, IWEnumCaptionFormatType.PullDown);
            this.CommandExecuteStatus = IWCommandExecuteStatus.Normal;
            return 0L;
        }
    }
}
