/*
 * Takes a local file path, looks up the drive document it belongs to, and reopens that document
 * through a WAddinOpenFiles command, as long as the ReopeniManDriveFile integration option is on.
 * The caller sets FileName, and optionally AttemptFileOperation, then calls Execute. Execute
 * validates the file, resolves the Office application object, and registers success and failure
 * handlers on the open command that write results back into this command's fields. When a reopened
 * file comes back, the original local file is closed and removed from the MRU list. If it cannot
 * be closed, its name is left in Request2ClosedFileName. Callers read ReturnedFileName and
 * ReturnedAddinFile after Execute.
 */
using System;
using System.Windows.Forms;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.Integration.Objects;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using Com.daldaTia.iwCommandUtilities;

using WOptionsManager = daldaTia.iwObjects.WOptionsManager;

namespace Com.daldaTia.iwAddinExtension
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("B36F9E37-343E-499C-A53B-49C86E9B3534")]
    [System.Runtime.InteropServices.ProgId("Com.daldaTia.iwAddinExtension.WAddinReOpenDriveFile")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class WAddinReOpenDriveFile : WAddinBaseCommand, IWAddinReOpenDriveFile
    {
        /// <summary>
        /// Both are set only by the success callback and reset at the start of every Execute; a
        /// non-empty name is what triggers closing FileName afterwards.
        /// </summary>
        private string _returnedFileFullName;
        private IWAddinFile _wReturnedAddinFile;

        public WAddinReOpenDriveFile()
        {
            IsUIVisible = false;
        }

        public string FileName { get; set; }
        public string ReturnedFileName
        {
            get { return _returnedFileFullName; }
        }

        public IWAddinFile ReturnedAddinFile
        {
            get { return _wReturnedAddinFile; }
        }

        /// <summary>
        /// Holds FileName when the host could not close it after a successful reopen; null
        /// otherwise.
        /// </summary>
        public string Request2ClosedFileName { get; protected set; }

        public IWEnumAttemptFileOperation AttemptFileOperation
        {
            get;
            set;
        }
        public override bool Enabled
        {
            get
            {
                if (string.IsNullOrEmpty(FileName))
                    return false;
                // Any FileUtil result other than fileExisted disables the command, not only a
                // missing file.
                if (FileUtil.FileExists(FileName) != FileUtil.FileExistResult.fileExisted) {
                    return false;
                }
                return base.Enabled;
            }
        }

        public override long Execute()
        {
            Log.TraceEnter();
            // Outputs are reset first so a failed or aborted run never reports the result of a
            // previous one.
            _returnedFileFullName = string.Empty;
            _wReturnedAddinFile = null;
            Request2ClosedFileName = null;
            long rtnVal = -1;
            try
            {
                if (!Enabled)
                {
                    Log.TraceExit("Missing file name! or " + FileName + " does not exist!");
                    return -1;
                }
                if (ApplicationObject == null && OfficeApplication == null)
                {
                    Log.Error("Missing valid integrated application object!");
                    return -1;
                }
                base.Execute();
                // The value is read from the integration section of the server options and
                // defaults to false when absent, so the command does nothing unless the option is
                // turned on.
                bool flag = (WOptionsManager.GetOptionValueAsBoolean(WServerMgr.Instance.Options, "integration", "ReopeniManDriveFile", false));
                if (!flag)
                {
                    Log.TraceExit("ReopeniManDriveFile is not enabled.");
                    return -1;
                }
                IWDriveDocument woDrvDoc = WDriveDocumentFactory.Instance.CreateDocumentByFilePath(FileName);
                // A path that yields no document, no profile, or a document number of zero or less
                // is treated as not a drive file.
                if (woDrvDoc == null || woDrvDoc.DocumentProfile == null || woDrvDoc.DocumentProfile.DocNum <= 0)
                {
                    Log.TraceExit(FileName + " is not a drive file.");
                    return -1;
                }
                // If no OfficeApplication is set, a wrapper is created from ApplicationObject
                // unless ApplicationObject already implements IWOfficeApplication, in which case
                // it is used directly.
                if (OfficeApplication == null && !(ApplicationObject is IWOfficeApplication))
                {
                    OfficeApplication = WIntegratedAppFactory.CreateOfficeApplication(ApplicationObject);
                }
                else if (OfficeApplication == null)
                    OfficeApplication = ApplicationObject as IWOfficeApplication;
                if (OfficeApplication == null)
                {
                    Log.Error("The application " + ApplicationName + " is not currently integrated!");
                    return -1;
                }
                if(OfficeApplication.IsOperatingInsideOtherContainer()) {
                    Log.TraceExit(ApplicationName+ " does not handle embedded application.");
                    return -1;
                }

                OfficeApplication.EnableFileOpenOrInsert();
                // Zero means the caller chose no operation, so edit mode is the default.
                if (AttemptFileOperation == 0)
                {
                    AttemptFileOperation = IWEnumAttemptFileOperation.IW_ATTFILEOP_EDIT_MODE;
                }

                if (ContextItems == null) this.ContextItems = new WContextItems();
                // The drive document reaches the open command through this context key and is
                // removed as soon as that command returns.
                this.ContextItems.Add("daldaTia.SelectedWObject", woDrvDoc);
                WAddinOpenFiles openFile = new WAddinOpenFiles();
                openFile.ApplicationObject = this.ApplicationObject;
                openFile.OfficeApplication = OfficeApplication;
                openFile.ApplicationName = ApplicationName;
                openFile.FileOpenType = AttemptFileOperation;
                openFile.CommandExecuteStatus = IWCommandExecuteStatus.IW_CMD_SUCCESS;
				openFile.ContextItems = ContextItems;
				openFile.HelpFile = "Work_for_Office.html";
                openFile.ExecuteFailed += new ExecuteFailedCallbackHandler(WAddinOpenFiles_ExecuteFailed);
                openFile.ExecuteSucceeded += new ExecuteSucceededCallbackHandler(WAddinOpenFiles_ExecuteSucceeded);
                // The ReturnedFileName check below relies on the callbacks having run during this
                // call; the handlers are detached afterwards.
                rtnVal = openFile.Execute();
                openFile.ExecuteFailed -= new ExecuteFailedCallbackHandler(WAddinOpenFiles_ExecuteFailed);
                openFile.ExecuteSucceeded -= new ExecuteSucceededCallbackHandler(WAddinOpenFiles_ExecuteSucceeded);
                this.ContextItems.RemoveByName("daldaTia.SelectedWObject");
                if (!string.IsNullOrEmpty(ReturnedFileName))
                {
                    if (!OfficeApplication.CloseFile(FileName))
                    {
                        Log.Warn("Unable to close file: " + FileName + ".");
                        Request2ClosedFileName = FileName;
                    }
                    else
                    {
                        // OfficeApplication's own MRU removal is used when it is set; the patcher
                        // is used with ApplicationObject only when it is null. A failed removal is
                        // not logged.
                        if ((OfficeApplication != null && OfficeApplication.RemoveFromFileMRU(FileName, false)) ||
                                (OfficeApplication == null && BaseOfficeAppPatcher.RemoveFromFileMRU(ApplicationObject, FileName)))

                        {
                            Log.Info(FileName + " has been removed from MRU.");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions go to CheckCommonException, and Execute then returns whatever rtnVal
                // holds, which is still -1 if the open command never ran.
                CheckCommonException(e);
            }
            finally
            {
                // This block also runs on every early return above, releasing OfficeApplication
                // whenever it is a COM object.
                if (OfficeApplication != null && IWorkMarshal.IsComObject(OfficeApplication))
                    IWorkMarshal.ReleaseComObject(OfficeApplication);
            }   
            Log.TraceExit();
            return rtnVal;
        }

        /// <summary>
        /// Copies the open type actually used back into AttemptFileOperation and takes the first
        /// file of FilesToOpen as the result. When at least one file came back, this command's
        /// status is set to cancel.
        /// </summary>
        void WAddinOpenFiles_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            WAddinOpenFiles cmd = sender as WAddinOpenFiles;
            if (cmd != null)
            {
                AttemptFileOperation = cmd.FileOpenType;
                WAddinFiles files = cmd.FilesToOpen as WAddinFiles;
                if (files != null && files.Count > 0)
                {
                    _returnedFileFullName = files.ItemByIndex(0).FullName;
                    _wReturnedAddinFile = files.ItemByIndex(0);
                    CommandExecuteStatus = IWCommandExecuteStatus.IW_CMD_CANCEL;
                }
            }
        }

        /// <summary>
        /// Clearing the returned name makes Execute skip closing the original file; this command's
        /// status is copied from the failed command.
        /// </summary>
        void WAddinOpenFiles_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            _returnedFileFullName = string.Empty;
            WAddinOpenFiles cmd = sender as WAddinOpenFiles;
            if (cmd != null)
            {
                CommandExecuteStatus = cmd.CommandExecuteStatus; 
            }
        }

    }
}
