/*
 * Implements a COM-visible add-in command that asks the host document to select the source of an
 * OLE link. Execute resets the command state first. It returns -1 when the OLE linking feature is
 * off, or when CanExecuteCommand finds no active file, no link, an embedded or missing host, or a
 * missing local file. When the checks pass, it gets the open document for ActiveFile as an
 * IWOleLinkHandler and passes OleLink and LinkId to its SelOleLinkObject. Callers set ActiveFile,
 * OleLink and, as needed, LinkId before Execute, because every check and the final call read them.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

using daldaTia.Utilities;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Work.Integration.Objects;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;


namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// The Guid and ProgId identify this class to COM clients, and ClassInterfaceType.None exposes
    /// it to COM only through the interfaces it implements.
    /// </summary>
    [Guid("E4507429-4698-4199-ABA5-46A777DD4E11")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinSelOleObject")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [DefaultMember("Name")]
    public class WAddinSelOleObject : WAddinBaseCommand, IWAddinOleLink
    {
        /// <summary>
        /// Holds the document handler for the current Execute; it is assigned from
        /// GetContainerOleLinkHandler and disposed in Execute's finally block when it implements
        /// IDisposable.
        /// </summary>
        private IWOleLinkHandler _handler;

        #region Constructor

        /// <summary>
        /// Sets the defaults the base command reports to the host: an add-in command, shown in the
        /// UI, usable with any selection and attempting all file operations.
        /// </summary>
        public WAddinSelOleObject()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinSelOleObject";
            CommandType = IWCommandType.IW_CMD_TYPE_ADDIN;
            IsUIVisible = true;
            SelectionType = IWEnumSelectionType.IW_SEL_ANY;
            AttemptFileOperation = IWEnumAttemptFileOperation.IW_ATTEMPT_ALL;
        }

        #endregion

        public IWAddinFile ActiveFile { get; set; }

        public IWOleLink OleLink { get; set; }

        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        /// <summary>
        /// Any read or write throws NotSupportedException, and reading Refresh or
        /// RequestSyncOnDrive below does the same.
        /// </summary>
        public string NewOleLinkPath
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public bool Refresh => throw new NotSupportedException();

        public bool RequestSyncOnDrive => throw new NotSupportedException();

        public string LinkId { get; set; }

        /// <summary>
        /// Returns 0 once the handler has been called, and -1 when a check refuses, no handler is
        /// found or an exception occurs; CommandExecuteStatus is set to successful first and then
        /// overwritten by a failing check or by the catch.
        /// </summary>
        public override long Execute()
        {
            Log.TraceEnter();

            try
            {
                InitializeCmd();

                if (!FeatureEnabled() || !CanExecuteCommand())
                {
                    Log.TraceExit();
                    return -1;
                }

                // A null handler means either the file is not open in the host, in which case a
                // message was already shown, or its document does not implement IWOleLinkHandler.
                _handler = GetContainerOleLinkHandler();
                if (_handler == null)
                {
                    Log.TraceExit();
                    return -1;
                }

                SelectLinkSource();
            }
            catch (Exception ex)
            {
                // An exception from the checks or from SelOleLinkObject marks the command failed,
                // is published, and is shown to the user with the select-source error text.
                CommandExecuteStatus = IWCommandExecuteStatus.IW_STATUS_COMMAND_EXECUTE_FAILED;
                WProdCloudLog.PublishException(ExceptionType.LEGACY, ex);
                MiscUtil.ShowError(ex, LocalizableResources.ERROR_SELECT_OLE_SOURCE);
                return -1;
            }
            finally
            {
                (_handler as IDisposable)?.Dispose();
            }

            Log.TraceExit();
            return 0;
        }

        /// <summary>
        /// OleLink is non-null here because CanExecuteCommand checked it, while LinkId is handed
        /// over exactly as the caller set it.
        /// </summary>
        private void SelectLinkSource()
        {
            _handler.SelOleLinkObject(OleLink, LinkId);
        }

        /// <summary>
        /// Reads the global OLE linking setting; when it is off, the command is marked not
        /// supported and Execute stops before any user message is shown.
        /// </summary>
        private bool FeatureEnabled()
        {
            if (!WOfficeSettings.OleLinking.FeatureEnabled)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IW_STATUS_COMMAND_NOT_SUPPORTED;
                Log.Debug("OleLinking feature support is disabled.");
                return false;
            }

            return true;
        }

        private void InitializeCmd()
        {
            // remove selected WObject from ContextItems
            ContextItems?.RemoveByName("daldaTia.SelectedWObject");
            // If the caller left AttemptFileOperation at NONE, it is replaced by ALL before the
            // checks run.
            if (AttemptFileOperation == IWEnumAttemptFileOperation.IW_ATTEMPT_NONE)
            {
                AttemptFileOperation = IWEnumAttemptFileOperation.IW_ATTEMPT_ALL;
            }

            CommandExecuteStatus = IWCommandExecuteStatus.IW_STATUS_COMMAND_EXECUTE_SUCCESSFUL;
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, which shows a message, sets the
        /// status and returns false; ActiveFile is tested first because check 4 reads its FullName.
        /// </summary>
        protected virtual bool CanExecuteCommand()
        {
            Log.TraceEnter();

            // 1: active file must be available
            if (ActiveFile == null)
            {
                MiscUtil.DisplayMessage(LocalizableResources.IDS_NO_AVAILABLE_DOCUMENT);
                Log.TraceExit("There is no available document for this operation.");
                CommandExecuteStatus = IWCommandExecuteStatus.IW_STATUS_COMMAND_EXECUTE_CANCEL;
                return false;
            }

            // 2: OLE link
            if (OleLink == null)
            {
                MiscUtil.DisplayMessage(LocalizableResources.E_MISSING_FILE);
                Log.TraceExit("There is no available ole link object for this operation.");
                CommandExecuteStatus = IWCommandExecuteStatus.IW_STATUS_COMMAND_EXECUTE_CANCEL;
                return false;
            }

            // 3: operate outside container application
            var officeApp = IntegratedApplication as IWOfficeApplication;
            // Passes when a host application exists and it is either not an IWOfficeApplication or
            // one not running inside another container; a null host and an embedded Office host
            // both fall through to the refusal below.
            if (IntegratedApplication != null && (officeApp == null || !officeApp.IsOperatingInsideOtherContainer()))
            {
                // ok
            }
            else
            {
                MiscUtil.DisplayMessage(string.Format(LocalizableResources.W_OP_NOT_SUPPORT_CONTAINER_APP,
                    LocalizableResources.IDS_SELECT_OLE_SOURCE, ApplicationName));
                CommandExecuteStatus = IWCommandExecuteStatus.IW_STATUS_COMMAND_NOT_SUPPORTED;
                Log.TraceExit($"Inserting daldaTia files will not be supported when the host application {ApplicationName} is embedded.");
                return false;
            }

            // 4: file must be available
            if (FileUtil.FileExists(ActiveFile.FullName) != FileUtil.FileExistResult.fileExisted)
            {
                // Any result other than fileExisted refuses the command, not only a missing file;
                // the same text is both shown and logged.
                MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_MISSING_LOCAL_FILE, ActiveFile.FullName));
                CommandExecuteStatus = IWCommandExecuteStatus.IW_STATUS_COMMAND_EXECUTE_CANCEL;
                Log.Error(string.Format(LocalizableResources.IDS_MISSING_LOCAL_FILE, ActiveFile.FullName));
                Log.TraceExit();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks the Office host whether ActiveFile.FullName is open and, if so, returns that
        /// document cast to IWOleLinkHandler; a closed file shows the change-link-failed message
        /// and yields null.
        /// </summary>
        private IWOleLinkHandler GetContainerOleLinkHandler()
        {
            var officeApplication = IntegratedApplication as IWOfficeApplication;
            if (!officeApplication.IsFileOpened(ActiveFile.FullName, false, out IWIntegratedDocument doc))
            {
                MiscUtil.DisplayMessage(string.Format(LocalizableResources.IDS_CHANGE_LINK_FAILED_FILECLOSED, ActiveFile.FullName));
                return null;
            }

            return doc as IWOleLinkHandler;
        }
    }
}
