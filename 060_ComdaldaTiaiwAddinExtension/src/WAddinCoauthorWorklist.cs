/*
 * Adds a command that shows the co-authored document worklist through an inner
 * WCoAuthorWorklistCmd. Unlike its file-handling siblings it has no ActiveFile; ShowWorklist asks
 * MiscUtil for the current add-in file. If a file is found, its document, or the co-authored
 * object found from its path, is passed with the path to the inner command. Execute calls
 * ShowWorklist directly, with no timer. Enabled and ConnectionMode depend only on the application
 * and the preferred server, so the worklist can run with no document selected.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;
using Log = daldaTia.Utilities.Log;
using Properties = daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Com.daldaTia.iwAddinObjects;
using daldaTia.iwCommands;

namespace Com.daldaTia.iwAddinExtension
{
    [Guid("AAA8C835-D10C-4248-99CF-316EA64800E7")]
    [ComVisible(true)]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinCoauthorWorklist")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    [SuppressMessage("Roslynator", "RCS1046:Asynchronous method name should end with 'Async'.")]
    public class WAddinCoauthorWorklist : WAddinBaseCommand
    {
        /// <summary>
        /// Provides GetAcceptAddinFile, the only source of the file whose document is passed to the
        /// worklist.
        /// </summary>
        private readonly MiscUtil _miscUtil;

        public WAddinCoauthorWorklist()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinCoauthorWorklist";

            CommandType = IWCommandType.IWSecondLevel;

            Label = Properties.LocalizableResources.LABEL_COAUTHOR_WORKLIST;
            Screentip = string.Empty;
            Description = Supertip = Properties.LocalizableResources.SUPERTIP_COAUTHOR_WORKLIST;

            _miscUtil = new MiscUtil();
        }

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

            this.ShowWorklist();

            // Set whatever ShowWorklist did, since it reports nothing back and logs its own
            // exceptions.
            this.CommandExecuteStatus = IWCommandExecuteStatus.IWCMD_STATUS_SUCCESS;
            Log.TraceExit();
            return IWConstants.IWCMDRC_OK;

        }

        private void ShowWorklist()
        {
            try
            {
                var innerContextItems = new WContextItems();
                innerContextItems.Append(this.ContextItems as WContextItems);

                IWCommand cmdWorklist = new WCoAuthorWorklistCmd();
                cmdWorklist.IsUIVisible = false;
                cmdWorklist.Options = this.Options;
                cmdWorklist.Initialize(innerContextItems);

                // GetAcceptAddinFile fills this by reference. It stays null when no file is found,
                // and the worklist then runs with no selected object or path.
                IWAddinInterfaces.IWAddinFile file = null;
                _miscUtil.GetAcceptAddinFile(this, ref file, this.ApplicationObject, string.Empty);
                // The file is disposed through its IWAddinFileCache interface once its document
                // and path have been copied into the context.
                if (file != null)
                {
                    // Attached document first, then a lookup by path. If both are null the entries
                    // are left out, but the worklist still runs.
                    IWObject wDoc = file.WDocument;
                    if (wDoc == null)
                        wDoc = WCoauthoredDocument.GetWObjectFromPath(file.FullName);
                    if (wDoc != null)
                    {
                        innerContextItems.Add("daldaTia.SelectedWObject", wDoc);
                        innerContextItems.Add("daldaTia.Local.FileFullName", file.FullName);
                    }
                    (file as Com.daldaTia.IWAddinInterfaces.IWAddinFileCache).Dispose();
                }
                Log.Debug($"show co-authored document worklist");
                cmdWorklist.Execute();

            }
            catch (System.Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "failed to show co-authored document worklist");
            }
        }

        /// <summary>
        /// Only the preferred server is consulted, because this command has no active file whose
        /// cached document could name one.
        /// </summary>
        public override IWEnumConnectionMode ConnectionMode
        {
            get
            {
                IWDaldaTiaServer server = WServerMgr.Instance.PreferredServer;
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
                if (this.ConnectionMode == IWEnumConnectionMode.IW_CONNECTIONMODE_SELECTED_DISCONNECTED)
                    return false;
                var integratedApplication = this.IntegratedApplication as IWOfficeApplication;
                if (integratedApplication != null && integratedApplication.IsOperatingInsideOtherContainer())
                    return false;
                // After its own checks the base class decides; no active file or co-authored path
                // is required.
                return base.Enabled;
            }
        }
    }
}
