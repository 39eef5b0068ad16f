using System.Reflection;
using System;
using System.IO;
using System.Runtime.InteropServices;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.iwCommands;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.WorkOfficeAddIn.Patcher;

using WOptionsManager = daldaTia.iwObjects.WOptionsManager;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// This class represents the implementation of the daldaTia iwAddin file conversion command.
    /// </summary>
    /// <remarks>iWAddin version 5.8</remarks>
    [ComVisible(true)]
    [Guid("454C31C6-540C-463E-AE8E-F1EEEE0200CA")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinFileConversion")]
    [DefaultMember("Name")]
    public class WAddinFileConversion : WAddinBaseCommand, IWAddinFileHandler
    {
        #region Constructor

        /// <summary>
        /// Runs without UI by default, and only through the patching file operation.
        /// </summary>
        public WAddinFileConversion()
        {
            Name = typeof(WAddinFileConversion).ToString();
            IsUIVisible = false;
            AttemptFileOperation = IWEnumAttemptFileOperation.iwaFileOpAsPatching;
        }

        #endregion // Constructor

        #region Public Property

        /// <summary>
        /// This property indicates if the command should be applicable for 
        /// this document in current state (non-profiled, deactivated etc.).
        /// </summary>
        public override bool Visible
        {
            get
            {
                return ShouldBeVisible();
            }
        }

        #endregion // Public Property

        #region Open File handler

        /// <summary>
        ///  Gets or sets an instance of <see cref="IWAddinFile"/> for this command.
        ///  This property will be set by daldaTia Work module to allow IW Command to execute on an
        ///  arbitrary document, which was not opened previously through the iW interface.
        ///  If this property is set to <value>null</value>, the command write should assume execution  
        ///  should be done for the currently active document, and can refer to IW add-in
        ///  object model (IWAddin -> IWApplication -> ActiveDocument) to do so.
        /// </summary>
        public IWAddinFile ActiveFile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the type of file operation.
        /// </summary>
        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        #endregion // Open File handler

        #region ABstact Members from WAddinBaseCommand

        /// <summary>
        /// Proceses the Choice
        /// </summary>
        /// <returns>The ststus code indicates the result of command execution</returns>
        public override Int64 Execute()
        {
            try
            {
                // Marked busy at the start; each early exit below replaces this status.
                CommandExecuteStatus = IWCommandExecuteStatus.iwesBusy;
                base.Execute();

                if (ActiveFile == null)
                {
                    // Current version of daldaTia Work calls Execute() for files not opened,
                    //    which is not applicable to FC command, hence return silently.
                    CommandExecuteStatus = IWCommandExecuteStatus.iwesFailedNoQuit;
                    Log.TraceExit("There is no available document for this operation.");
                    return -1;
                }
                if (String.IsNullOrEmpty(ApplicationName) || ApplicationObject == null)
                {
                    CommandExecuteStatus = IWCommandExecuteStatus.iwesFailedNoQuit;
                    Log.TraceExit("WAddinFileConversion command requires the host application name and object");
                    return -1;
                }
                // A document that was never stored on the server has no profile to keep, so this
                // counts as a cancel rather than a failure.
                if (ActiveFile.WDocument == null)
                {
                    CommandExecuteStatus = IWCommandExecuteStatus.iwesCancel;
                    Log.TraceExit("The document needs to be saved to daldaTia before using this command. ");
                    return -1;
                }
                if (!ActiveFile.WDocument.IsCheckedOut)
                {
                    CommandExecuteStatus = IWCommandExecuteStatus.iwesFailedNoQuit;
                    Log.TraceExit("WAddinFileConversion command requires document checked out to the local machine");
                    return -1;
                }

                // Do not execute command if document is not checked out.
                if (string.IsNullOrEmpty(ActiveFile.WDocument.checkout_path) && !FileUtil.IsReadOnly(ActiveFile.FullName))
                {
                    ActiveFile.WDocument.checkout_path = ActiveFile.FullName;
                }
                // A pending new checkout path takes precedence over the recorded one; the
                // comparison ignores case, like Windows paths.
                if (string.Compare(ActiveFile.WDocument.New_CheckoutPath ?? ActiveFile.WDocument.checkout_path,
                    ActiveFile.FullName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    CommandExecuteStatus = IWCommandExecuteStatus.iwesFailedNoQuit;
                    Log.TraceExit("WAddinFileConversion command requires document checked out to the local machine");
                    return -1;
                }

                object args = null;
                IWEnumCallbackStatusType callbackResult=IWEnumCallbackStatusType.iwtcbPass;

                Fire_PreExecute(ref args, ref callbackResult);

                // Use a additional local object for thread safety.
                IWAddinFile addinFile = ActiveFile;
                // Read before the upgrade, while the document still points at its original
                // checkout location.
                var checkedOutByMeAtThisDevice = ActiveFile.WDocument.IsDocumentCheckedOutByMeAtThisDevice;
                //create a folder and update the path to the doc
                if (BaseOfficeAppPatcher.UpgradeDocument(ApplicationObject, ref addinFile, true))
                {
                    var iwDoc = addinFile.WDocument;
                    if (iwDoc != null)
                    {
                        if (checkedOutByMeAtThisDevice)
                        {
                            // Update Profile since document path has changed.
                            if (string.Compare(iwDoc.checkout_path, addinFile.FullName,
                                    StringComparison.OrdinalIgnoreCase) != 0)
                            {
                                if (iwDoc.Server.RestAgency.DocumentAgent.UpdateDocumentCheckoutPath(iwDoc,
                                        addinFile.FullName))
                                {
                                    // The profile is written for the new path first and then
                                    // restored, because profile data can only be carried over this
                                    // way.
                                    WDocProfileManager.WriteDocumentProfile(iwDoc, addinFile.FullName);

                                    // Now since daldaTia Work does not support other methods to copy profile over
                                    // we have to restore it for the new path.
                                    WDocProfileManager.RestoreDocumentProfile(addinFile.FullName, true);
                                }
                            }
                        }

                        ActiveFile = addinFile;
                        // Stays aborted unless save and sync runs and replaces this status with
                        // its own.
                        CommandExecuteStatus = IWCommandExecuteStatus.iwesAborted;

                        // New FR - Edit in native: Behaviour changed.
                        // The Save & Sync command should get invoked only if the legacy file post conversion action is null/none/"0"
                        if (WOptionsManager.GetOptionValue(Options, "integration",
                                "iwLegacyFilePostConvertionAction", "0") == "0")
                        {
                            //after conversion of open office files to office native we will have to sync and save again
                            HandleSavenSync();
                        }
                        Fire_ExecuteSucceeded(ref args, ref callbackResult);
                        Fire_OnRefresh();
                        return 0;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.iwCommand, ex, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    // Here ContextItems is dereferenced with no null check, unlike in the other
                    // commands.
                    if (ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                        iwErrorBox.Show(LocalizableResources.ERROR_ABOUTDIALOG, ex);
                }
            }
            // Reached on an exception, or when the upgrade fails, or when it yields no server
            // document.
            return -1;
        }

        /// <summary>
        /// Calls save & sync for the newly created and updated file.
        /// </summary>
        private void HandleSavenSync()
        {
            IWAddinSavenSync SaveSync = new WAddinSavenSync()
            {
                ApplicationName = ApplicationName,
                ApplicationObject = ApplicationObject,
                IntegratedApplication = IntegratedApplication,
                ContextItems = ContextItems,
                ActiveFile = ActiveFile
            };

            // Save and sync runs only if it is enabled for the converted file; otherwise the
            // aborted status stays.
            if (SaveSync.Enabled)
            {
                SaveSync.Execute();
                CommandExecuteStatus = SaveSync.CommandExecuteStatus;
            }
        }

        /// <summary>
        /// Indicates if the command is to be visible, this will be used by the Work
        /// </summary>
        /// <returns></returns>
        private Boolean ShouldBeVisible()
        {
            if (ApplicationObject == null)
            {
                return false;
            }

            // Files with no path are hidden, since conversion works on a file on disk.
            if (ActiveFile == null || string.IsNullOrEmpty(ActiveFile.FullName))
            {
                return false;
            }

            // First, check if we have an associated document in the cache.
            IWOfficeDocument doc = (ActiveFile as IWAddinFileCache).CachedOfficeDocument;
            if (doc == null)
            {
                // If we did not find it (unlikely), try to locate controller document.
                doc = (IntegratedApplication as IWOfficeApplication).GetOfficeDocument(ActiveFile.FullName, true);
            }

            // Make sure we found one, and it is in compatibility mode (i.e. need conversion)
            return (doc == null || doc.IsCompatibilityMode);
        }

        #endregion ABstact Members from WAddinBaseCommand
    }
}
