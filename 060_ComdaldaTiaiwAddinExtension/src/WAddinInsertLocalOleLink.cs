using System.Reflection;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.Integration.Objects;
using Microsoft.Win32;
using IfiwForm = daldaTia.IWInterfaces.IfiwForm;
using IfiwLocalOpenFileDialog = daldaTia.IWInterfaces.IfiwLocalOpenFileDialog;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// this class is the command to insert local ole link source
    /// </summary>	
    [ComVisible(true)]
    [Guid("44EA5C18-3FA5-4745-B9F7-B113A4D36CF8")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinInsertLocalOleLink")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    public class WAddinInsertLocalOleLink : WAddinInsertOleLink
    {
        public WAddinInsertLocalOleLink()
        {
            Name             = "Com.daldaTia.iwAddinExtension.WAddinInsertLocalOleLink";
            CommandType      = IWCommandType.IWCommandTypeExtension;
            Screentip        = "";
            Label            = LocalizableResources.LABEL_INSERT_LOCAL_LINK;
            // Description is assigned through the chained assignment, so it gets the same text as
            // Supertip.
            Description      =
            Supertip         = LocalizableResources.LABEL_INSERT_LOCAL_LINK;
            AttemptFileOperation = IWEnumAttemptFileOperation.IWEnumAttemptFileOperationAll;
            IsUIVisible      = true;
            SelectionType    = IWEnumSelectionType.IWEnumSelectionTypeContainer|IWEnumSelectionType.IWEnumSelectionTypeLinkSource;
        }

        /// <summary>
        /// execute command
        /// </summary>
        /// <returns></returns>
        public override long Execute()
        {
            Log.TraceEnter();
            Stopwatch sw = new Stopwatch();

            sw.Start();

            try
            {
                //if the feature is not client-enabled, then quit
                if (!WOfficeSettings.OleLinking.FeatureEnabled)
                {
                    sw.Stop();
                    CommandExecuteStatus = IWCommandExecuteStatus.IWCommandExecuteCanceled;
                    Log.TraceExit();
                    // -1 is returned both when the command is refused and when an exception is
                    // caught.
                    return -1;
                }

                // State from an earlier run is cleared before the checks, so a failed check cannot
                // leave an old OleLink or document behind.
                InitializeCmd();

                //do further checking since assume no blocking issue
                if (!CanExecuteCommand())
                {
                    sw.Stop();
                    Log.TraceExit();
                    return -1;
                }
                //insert local link source
                if (ProcessLocalFile())
                {
                    sw.Stop();
                    CommandExecuteStatus = IWCommandExecuteStatus.IWCommandExecuteSuccessful;
                    Refresh = true;
                    Log.TraceExit($"Inserting the local link source into file '{ActiveFile.FullName}' was completed in {sw.ElapsedMilliseconds} ms.");
                    return 0;
                }
                Log.TraceExit();
                // Returns 1 when the user cancels the dialog or the link is not added, as distinct
                // from -1 for a disabled feature, a failed check or an exception. The status stays
                // None in that case.
                return 1;
            }
            catch (Exception ex)
            {
                sw.Stop();
                WProdCloudLog.PublishException(ExceptionType.EXCEPTION_UNEXPECTED, ex);
                CommandExecuteStatus = IWCommandExecuteStatus.IWCommandExecuteError;
                MiscUtil.ShowError(ex, LocalizableResources.ERROR_BREAK_LINKSOURCE);

                return -1;
            }
            finally
            {
                (_handler as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// initialize member variables of the class 
        /// </summary>
        private void InitializeCmd()
        {
            OleLink = null;
            _mainDriveDoc = null;
            _mainLocalWDoc = null;
            Refresh = false;
            if (ContextItems == null)
            {
                ContextItems = new WContextItems();
            }
            // A setting of None would make the handler work in a mode with no file operations, so
            // it is reset to All. AllReadOnly is kept as it is.
            if (AttemptFileOperation == IWEnumAttemptFileOperation.IWEnumAttemptFileOperationNone)
            {
                AttemptFileOperation = IWEnumAttemptFileOperation.IWEnumAttemptFileOperationAll;
            }
            CommandExecuteStatus = IWCommandExecuteStatus.IWCommandExecuteNone;
        }

        /// <summary>
        /// do the checking for disqualifying condition if any
        /// </summary>
        /// <returns></returns>
        protected override bool CanExecuteCommand()
        {
            // there is some disqualifying condition
            if (!base.CanExecuteCommand())
            {
                return false;
            }
            _handler = GetContainerOleLinkHandler();
            if (_handler == null)
            {
                return false;
            }

            // if active document is null, return false
            if (GetActiveIManDoc() == null)
            {
                return false;
            }
            return true;
        }

        protected virtual bool ProcessLocalFile()
        {
            string localFile;
            return GetValidLocalFile(out localFile) && HandleLocalFile(_handler, localFile);
        }

        protected virtual bool HandleLocalFile(IWOleLinkHandler handler, string localFileName)
        {
            // If _mainLocalWDoc was not set while the command was checked, there is nothing to
            // compare for self-linking, so the command stops.
            if (handler == null || _mainLocalWDoc == null)
            {
                return false;
            }

            Log.TraceEnter();

            MiscUtil miscUtil = new MiscUtil();

            var doc = miscUtil.GetDriveWDocByFilePathFallbackRecent(this, localFileName, out bool mruUsed);

            if (doc != null)
            {
                // Linking a document to itself would make a recursive link, so the user is told
                // and nothing is added.
                if (_mainLocalWDoc.HasSameID(doc))
                {
                    MiscUtil.DisplayMessage(LocalizableResources.IDS_CANTINSERTRECURSIVELINK);
                    Log.TraceExit();
                    return false;
                }

                if (handler.AddOleLink(doc, AttemptFileOperation == IWEnumAttemptFileOperation.IWEnumAttemptFileOperationAllReadOnly))
                {
                    var map = handler.ExtractLinkMapFromDocument();

                    // The link is recorded only when the map can be read and the entry is added or
                    // updated. If AddOleLink succeeded but this fails, the method still returns
                    // false.
                    if (map != null && map.AddOrUpdateLink(doc.FilePath, doc, AlwaysLatest))
                    {
                        handler.WriteLinkMapToDocument(map);
                        Refresh = true;

                        // The hidden copy is closed only after the link map has been written, so
                        // it stays open until the link has been recorded. The drive document's
                        // path is used here because the file was resolved to a drive document.
                        CloseHiddenLink(doc.FilePath);
                        Log.TraceExit();
                        return true;
                    }
                }
                Log.TraceExit();
                return false;
            }
            // No drive document matched the chosen path, so the file is linked as a plain local
            // path.
            var success = handler.AddLocalLink(localFileName, AttemptFileOperation == IWEnumAttemptFileOperation.IWEnumAttemptFileOperationAllReadOnly);
            if (success)
            {
                CloseHiddenLink(localFileName);
            }
            Log.TraceExit();
            return success;
        }
        /// <summary>
        /// Open a local file open dialog, and allow the user to select a file in the local machine.
        /// </summary>
        /// <param name="sourceFile">The file selected by the user.</param>
        /// <returns>true if a file is selected by user, otherwise false.</returns>
        protected virtual bool ShowLocalFileOpenDialog(out string sourceFile)
        {
            sourceFile = string.Empty;
            IfiwLocalOpenFileDialog openFileDialog = iwForms.iwLocalOpenFileDialog.CreateInstance();

            openFileDialog.CheckFileExists    = true;
            // The dialog starts in the Documents folder under the user profile.
            openFileDialog.InitialDirectory   = Path.Combine(Environment.ExpandEnvironmentVariables("%userprofile%"), @"Documents");
            openFileDialog.Multiselect        = false;
            openFileDialog.Title              = GetOpenFileDialogTitle();

            if (openFileDialog.ShowForm() == DialogResult.OK)
            {
                sourceFile = openFileDialog.FileName;
                Log.Debug("selected '" + sourceFile + "'.");
                return HandleOneDriveFile(ref sourceFile);
            }
            return false;
        }

        private static bool HandleOneDriveFile(ref string sourceFile)
        {
            if (!IsPersonelFile(sourceFile))
            {
                return true;
            }
            // Only files under the user profile are checked against the synced-folder accounts.
            // Files outside the profile are accepted without reading the registry.
            FindOneDriveFileUri(ref sourceFile);

            // An empty name means the file is in a synced folder and was refused, which also makes
            // the dialog report that nothing was chosen.
            return !String.IsNullOrEmpty(sourceFile);
        }

        // Method: Check that the select file is in the onedrive synced folder or not.
        // 1. Find the Microsoft one drive related account.
        // 2. Check the select file is in the synced folder or not: The syned folder's name is stored in the property "UserFolder" in the account.
        // 3. If it's in the synced folder, then give a message and abort the operation.
        private static void FindOneDriveFileUri(ref string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            string dirName = Path.GetDirectoryName(fileName);
            if (string.IsNullOrEmpty(dirName))
            {
                return;
            }
            string dirNameLow = dirName.ToLowerInvariant();

            string accountRegSubPath = "Software\\Microsoft\\OneDrive\\Accounts\\";

            //loop through all accounts, find the onedrive account related info
            using (IfIWorkRegistryKey accountRootKey = IWorkRegistry.CurrentUser.Invoke().OpenSubKey(accountRegSubPath))
            {
                if (accountRootKey == null)
                {
                    return;
                }

                var subKeyNames = accountRootKey.GetSubKeyNames();

                foreach (var keyName in subKeyNames)
                {
                    using (IfIWorkRegistryKey resourceAccountKey = accountRootKey.OpenSubKey(keyName))
                    {
                        if (resourceAccountKey == null)
                        {
                            // A sub-key that cannot be opened ends the whole scan, so any accounts
                            // after it are never checked.
                            return;
                        }
                        //There is a key "ServiceEndpointUri" whose value is a 'Microsoft SharePoint' address with the account key. 
                        //We need to filter it out.
                        string serviceEndpointUri = (resourceAccountKey.GetValue("ServiceEndpointUri") as string);
                        // Entries without ServiceEndpointUri are skipped, and their UserFolder is
                        // never compared.
                        if (string.IsNullOrEmpty(serviceEndpointUri))
                        {
                            continue;
                        }

                        string oneDriveFolder = (resourceAccountKey.GetValue("UserFolder") as string);
                        // The check is a case-insensitive substring match on the directory, not a
                        // path-prefix match. A file whose folder contains the synced folder name
                        // anywhere in its path is rejected.
                        if (!string.IsNullOrEmpty(oneDriveFolder) && dirNameLow.Contains(oneDriveFolder.ToLowerInvariant()))
                        {
                            MiscUtil.DisplayMessage(LocalizableResources.IDS_INSERT_ONEDRIVE_FILE_NOT_SUPPORT);
                            // Clearing the name is the signal to HandleOneDriveFile that the file
                            // must be refused; the user has already been shown the message.
                            fileName = string.Empty;
                            return;
                        }
                    }
                }
            }
        }

        private static bool IsPersonelFile(string fileName)
        {
            string personelFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            if (fileName.ToLowerInvariant().Contains(personelFolder.ToLowerInvariant()))
            {
                return true;
            }
            return false;
        }

        protected virtual string GetOpenFileDialogTitle()
        {
            return LocalizableResources.IDS_INSERT_CMD11;
        }

        protected virtual bool GetValidLocalFile(out string localFileName)
        {
            // FileUtil.FileExists must return exactly 1 for the file to be used. Any other result
            // is treated like a cancelled dialog.
            if (!ShowLocalFileOpenDialog(out localFileName) || FileUtil.FileExists(localFileName) != FileUtil.FileExistResult.fileExisted)
            {
                Log.Debug("User cancelled local open dialog or the local file " + localFileName+" does not exist.");
                return false;
            }
            return true;
        }

        private void CloseHiddenLink(string localFileName)
        {
            if ((IntegratedApplication as IWOfficeApplication).IsFileOpened(localFileName, false, out IWIntegratedDocument existingDoc))
            {
                if (existingDoc is IWOfficeDocument officeDoc)
                {
                    if (!officeDoc.IsVisible)
                    {
                        // Only a copy the user cannot see is closed, and it is closed with true; a
                        // copy the user already has open is left as it is. Dispose runs either
                        // way, so the wrapper returned by IsFileOpened is always released.
                        officeDoc.Close(true);
                    }
                    officeDoc.Dispose();
                }
            }
        }
    }
}
