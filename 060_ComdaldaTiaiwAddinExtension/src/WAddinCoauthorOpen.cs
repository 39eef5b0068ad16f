/*
 * Adds a command that opens a co-authored document by running an inner WCoAuthorOpenCmd. Execute
 * runs the base command, checks Enabled again, sets CommandExecuteStatus to success and then calls
 * Open. Open can lower that shared status, and Execute reads it afterwards to choose its return
 * code. Open copies the caller's context items into a new WContextItems, adds the selected object
 * and the file path, and runs the inner command without UI. ActiveFile is a plain settable
 * property that both Enabled and Open read.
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
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.iwCommands;

namespace Com.daldaTia.iwAddinExtension
{
    [Guid("853F832C-280A-4632-BBA0-C44F1C8162EF")]
    [ComVisible(true)]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinCoauthorOpen")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    [SuppressMessage("Roslynator", "RCS1046:Asynchronous method name should end with 'Async'.") ]
    public class WAddinCoauthorOpen : WAddinBaseCommand, IWAddinFileHandler
    {
        /// <summary>
        /// Helper that Enabled uses to test whether the host application is a supported Office
        /// add-in.
        /// </summary>
        private MiscUtil _miscUtil;

        public WAddinCoauthorOpen()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinCoauthorOpen";
            CommandType = IWCommandType.IWSecondLevel;
            // The stop, unlock and history commands use IWFileOperationAlways; this command
            // declares IWFileOperationBeforeOpenSaveAsNewSaveClose instead.
            AttemptFileOperation = IWEnumAttemptFileOperation.IWFileOperationBeforeOpenSaveAsNewSaveClose;

            _miscUtil = new MiscUtil();
        }

        /// <summary>
        /// Reports its outcome only through CommandExecuteStatus and never throws, so Execute must
        /// set the status to success before calling it.
        /// </summary>
        private void Open()
        {
            try
            {
                // A new collection keeps the selected object and the file path added below out of
                // this command's own ContextItems.
                var innerContextItems = new WContextItems();
                innerContextItems.Append(this.ContextItems as WContextItems);

                IWCommand cmdOpen = new WCoAuthorOpenCmd();
                cmdOpen.IsUIVisible = false;
                cmdOpen.Initialize(innerContextItems);
                cmdOpen.Options = this.Options;

                // The document already attached to the active file is preferred. The object is
                // looked up by path only when WDocument is null.
                var oDoc = this.ActiveFile.WDocument;
                if (oDoc != null)
                {
                    innerContextItems.Add("daldaTia.SelectedWObject", oDoc);
                }
                else
                {
                    var oCoauthored = WCoauthoredDocument.GetWObjectFromPath(this.ActiveFile.FullName);
                    if (oCoauthored == null)
                    {
                        // This status is reported by Execute as the outcome of the open.
                        CommandExecuteStatus = IWCommandExecuteStatus.IWCMD_STATUS_INVALID_SELECTION;
                        Log.Debug("command not enabled");
                        return;
                    }
                    innerContextItems.Add("daldaTia.SelectedWObject", oCoauthored);
                }
                // The path is added in both branches, after the selected object and before the
                // inner command runs.
                innerContextItems.Add("daldaTia.Local.FileFullName", this.ActiveFile.FullName);
                Log.Debug($"open co-authored document {this.ActiveFile.FullName}");
                // A failing inner command is reported by Execute as a failed open.
                if (cmdOpen.Execute() != IWConstants.IWCMDRC_OK)
                    CommandExecuteStatus = IWCommandExecuteStatus.IWCMD_STATUS_FAIL;
            }
            catch (System.Exception ex)
            {
                // Any exception, including one from the path lookup or from the inner command,
                // becomes a failed open and is published, not rethrown.
                CommandExecuteStatus = IWCommandExecuteStatus.IWCMD_STATUS_FAIL;
                WProdCloudLog.PublishException(ExceptionType.Error, ex, "failed to open co-authored document");
            }
        }

        public override bool Enabled
        {
            get
            {
                // Visio is excluded first, by a case-insensitive substring match on the
                // application name.
                if (this.ApplicationName.ToLowerInvariant().Contains("visio"))
                    return false;
                if (this.ActiveFile == null)
                    return false;
                if (!_miscUtil.IsSupportedOfficeAddin(this.ApplicationObject))
                    return false;
                var integratedApplication = this.IntegratedApplication as IWOfficeApplication;
                // A host that is not an IWOfficeApplication skips this container check entirely.
                if (integratedApplication != null && integratedApplication.IsOperatingInsideOtherContainer())
                    return false;
                // Any path recognised as co-authored enables the command. Unlike the sibling
                // commands, there is no ownership or connection check here.
                return WCoauthoredDocument.IsCoauthoredDocument(this.ActiveFile.FullName);
            }
        }

        public IWAddinFile ActiveFile { get; set; }

        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }
        public override long Execute()
        {
            Log.TraceEnter();

            long rc;
            // A base failure returns the base code unchanged, while every later failure returns
            // IWCMDRC_ERROR.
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

            // Set before Open so that an unchanged status after the call means the open succeeded.
            CommandExecuteStatus = IWCommandExecuteStatus.IWCMD_STATUS_SUCCESS;
            this.Open();
            if (CommandExecuteStatus != IWCommandExecuteStatus.IWCMD_STATUS_SUCCESS)
            {
                Log.TraceExit("open failed");
                return IWConstants.IWCMDRC_ERROR;
            }

            Log.TraceExit();
            return IWConstants.IWCMDRC_OK;
        }
    }
}
