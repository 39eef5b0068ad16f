/*
 * Implements the co-authoring sync command, which checks the online co-authored file back into the
 * document store as a new version or over the original. Update enables it only when not off-site
 * and the single selected document is checked out by the current user for co-authoring. The
 * managed Execute(ctx, options) entry sets the context, calls Update and runs Execute only if
 * enabled. Execute repeats those checks with messages, routes to the protocol handler on classic
 * REST servers, asks how to check in, warns when the file is in use, then calls
 * SyncWithVersionHistoryLog. On success the checkout path is updated, the document may be reopened
 * and a folder refresh is requested; on failure the document is reinstated and the error logged.
 */
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;

namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// With ClassInterfaceType.None only the implemented interfaces are exposed to COM; the ProgId
    /// and Guid identify the class when it is created by ProgID or CLSID, as the base class helpers
    /// do.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("CalleRel.CoAuthorSyncCmd")]
    [Guid("7EDA5C74-B9D5-4E2A-94FC-3903E05674AC")]
    public class CoAuthorSyncCmd : CoAuthorCommandImpl, IfCoAuthorSyncCmd, IfIWorkManagedCommand
    {
        #region ctor
        /// <summary>
        /// The locale is initialized before the localized strings are read, so title, menu and help
        /// texts load in that language. Both icon objects come from the same Sync bitmap, at the
        /// system small and large icon sizes.
        /// </summary>
        public CoAuthorSyncCmd() : base()
        {
            ResourceInitializer.InitializeLocale();

            this.Name = "CalleRel.CoAuthorSyncCmd";
            this.Title = LocalizableResources.IDS_COAUTHORSYNCCMD;
            this.MenuText = LocalizableResources.IDS_COAUTHORSYNCCMD;
            this.HelpText = LocalizableResources.IDS_COAUTHORSYNCCMD_HELP_TEXT;
            this.SmallIconObject = IWorkIcon.New(SolleNix.Extension.CoAuthor.Properties.Resources.Sync, 
                System.Windows.Forms.SystemInformation.SmallIconSize);
            this.LargeIconObject = IWorkIcon.New(SolleNix.Extension.CoAuthor.Properties.Resources.Sync, 
                System.Windows.Forms.SystemInformation.IconSize);
        }
        #endregion

        #region interface of CoAuthorCommandImpl
        /// <summary>
        /// Status starts at 1 and becomes 0 only after every check passes; an exception is logged
        /// and leaves it at 1.
        /// </summary>
        public override void Update()
        {
            this.Status = 1;

            try
            {
                // return invalid on offline mode
                if (this.WContext.IsOffSiteMode())
                {
                    return;
                }

                // get selected doc
                var iwDoc = base.GetSelectedDocument(this.WContext);
                if (iwDoc == null)
                {
                    return;
                }

                // Both conditions must hold, so a document checked out normally, or checked out
                // for co-authoring by another user, keeps the command disabled.
                if (!iwDoc.IsCoAuthorCheckedOut ||
                    !iwDoc.IsCheckedOutByMe)
                {
                    return;
                }

                this.Status = 0;
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
            }
        }
        /// <summary>
        /// Every failure is signalled by throwing, so the single catch reinstates the document,
        /// hides the wait cursor and logs; nothing is rethrown to the caller.
        /// </summary>
        public override void Execute()
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());

            IfIWorkDocument iwDoc = null;
            try
            {
                // initialize resource for current thread
                ResourceInitializer.SetThreadLocale();

                // in case that offsite or is not check out for co-authoring
                base.BringFrontProcessWindow();
                if (this.WContext.IsOffSiteMode())
                {
                    throw new InvalidOperationException("offline mode is not supported");
                }

                iwDoc = base.GetSelectedDocument(this.WContext);
                if (iwDoc == null)
                {
                    // The exception only routes control to the catch block; iwDoc is still null
                    // there, so reinstating does nothing.
                    throw new System.MissingFieldException("missing selected document context item");
                }
                IWorkLogger.Debug("selected document = {0}", iwDoc.ObjectID);

                // check reason for not executing command
                if (!iwDoc.IsCheckedOutByMe)
                {
                    IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_NOTCHECKEDOUTBYME.Replace("%1",
                        iwDoc.IntegratedCheckoutFileName), LocalizableResources.IDS_PRODUCT, "");

                    throw new InvalidOperationException("selected document not checked out by me");
                }
                if (!iwDoc.IsCoAuthorCheckedOut)
                {
                    IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_OPEN_UNCOAUTHORED_DOC.Replace("%1",
                        iwDoc.IntegratedCheckoutFileName),
                    LocalizableResources.IDS_PRODUCT, "");

                    throw new InvalidOperationException("selected document not checked out for co-authoring");
                }

                // in case that is not supported by compact classic driver
                if (IWorkConfigure.IsCompactClassic())
                {
                    // route to natural protocol incase that library server is rest server
                    if (!string.IsNullOrEmpty(iwDoc.Library?.ServerName) &&
                        IWorkConfigure.IsClassicRestServer(iwDoc.Library.ServerName))
                    {
                        base.RouteCommandToNP("daldaTia.iwCommands.WCoAuthorSyncCmd", iwDoc);
                        return;
                    }
                }

                // create OneDireve document
                var odDoc = CoauthorDocumentFactory.NewDocument(iwDoc) as IfOneDriveDocument;
                // A result that is not an IfOneDriveDocument is handled like a failed creation.
                if (odDoc == null)
                {
                    throw new OperationCanceledException("failed to create OneDriveDocument");
                }

                // Connect to OneDrive service
                if (!CoAuthorInspector.Connect())
                {
                    throw new OperationCanceledException("not connected to OneDrive");
                }

                // confirm replacement of daldaTia file
                var keepOnlineFileData = false;
                
                // check weather is activated replace original
                if (CoAuthorConfigure.AllowReplaceOriginalOnSync())
                {
                    var cif = CoAuthorCheckinForm.CreateInstance();
                    cif.ReplaceOriginalEnabled = true;
                    cif.ReplaceOriginalChecked = false;
                    cif.NewVersionEnabled = true;
                    cif.NewVersionChecked = true;
                    cif.NewDocumentEnabled = false;
                    cif.NewDocumentChecked = false;
                    cif.Message =
                        LocalizableResources.IDS_QUESTION_COAUTHORINGSYNC.Replace("%1",
                            odDoc.FileName);

                    // check what kind method will be executed
                    if (cif.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    {
                        throw new OperationCanceledException("user cancelled operation");
                    }
                    keepOnlineFileData = cif.NewVersionChecked;
                }
                else
                {
                    // conform to execute operation from user
                    if (System.Windows.Forms.DialogResult.Yes !=
                        IWorkMessage.ShowQuestion(LocalizableResources.IDS_QUESTION_COAUTHORINGSYNC.Replace("%1",
                            odDoc.FileName), LocalizableResources.IDS_PRODUCT, System.Windows.Forms.MessageBoxButtons.YesNo))
                    {
                        throw new OperationCanceledException("user cancelled operation");
                    }
                    keepOnlineFileData = true;
                }

                // display wait cursor 
                CoAuthorWaitCursor.ShowAsync(LocalizableResources.IDS_PROGRESS_FILEINUSE);

                // check file in used
                if (odDoc.FileInUse)
                {
                    // switch to wait message
                    CoAuthorWaitCursor.Hide();

                    // confirm sync anytime
                    if (System.Windows.Forms.DialogResult.Yes !=
                        IWorkMessage.ShowQuestion(LocalizableResources.IDS_QUESTION_SYNC_FILEINUSE.Replace("%1",
                            odDoc.FileName), LocalizableResources.IDS_PRODUCT, System.Windows.Forms.MessageBoxButtons.YesNo))
                    {
                        throw new OperationCanceledException("user cancelled operation");
                    }
                }

                // switch to wait message
                CoAuthorWaitCursor.Hide();

                // display wait cursor 
                CoAuthorWaitCursor.ShowAsync(LocalizableResources.IDS_PROGRESS_SYNCDOCUMENT);

                // sync with version history
                var editedDoc = this.SyncWithVersionHistoryLog(odDoc, keepOnlineFileData);
                if (editedDoc == null)
                {
                    // switch to wait message
                    CoAuthorWaitCursor.Hide();

                    // display error message response
                    IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_SYNCFAILED.Replace("%1", odDoc.FileName),
                        LocalizableResources.IDS_PRODUCT, "");
                }
                else
                {
                    // change checkout path with integrated work document well to apply following syncing.
                    editedDoc.UpdateCheckoutPath(odDoc.OnlineCheckoutPath);

                    // re-open document anytime if was-opened at sharepoint 
                    this.ReinstateDocumentState(editedDoc);

                    // refresh folder view now
                    this.WContext.Set("IManExt.RefreshFolder", true);

                    // switch to wait message
                    CoAuthorWaitCursor.Hide();
                }
            }
            catch (Exception ex)
            {
                // restore down document
                this.ReinstateDocumentState(iwDoc);

                // switch to wait message
                CoAuthorWaitCursor.Hide();
                IWorkLogger.Error(ex);
            }
            finally
            {
                // restore resource for current thread to previous value
                ResourceInitializer.RestoreThreadLocale();
            }
            IWorkLogger.CallReturn(null);
        }
        #endregion

        #region interface of IfIWorkManagedCommand
        /// <summary>
        /// The given context replaces WContext without an Initialize call, so Context is not
        /// updated; classic options are turned off before Update runs.
        /// </summary>
        public void Execute(IfIWorkContextItems ctx, IfWorkOptions options)
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());

            // turn off classic option
            IWorkConfigure.TurnOffClassic(options);

            // set context item
            this.WContext = ctx;

            // update command status 
            this.Update();
            IWorkLogger.Debug("updated command status: {0}", this.Status);

            if (this.Status == 0)
            {
                this.Execute();
            }
            IWorkLogger.CallReturn(null);
        }
        #endregion

        #region private members
        /// <summary>
        /// The document is reopened only when the context item
        /// daldaTia.ReOpenCoAuthoringSynchronizedDocument is a boolean true, and a view history
        /// entry is added. Any error, including a null cast result from NewDocument, is swallowed,
        /// so this never throws into Execute's catch block.
        /// </summary>
        private void ReinstateDocumentState(IfIWorkDocument documentToReinstate)
        {
            if (documentToReinstate != null)
            {
                try
                {
                    // re-open doc anytime if it is opened as already.
                    var open = this.WContext.Item("daldaTia.ReOpenCoAuthoringSynchronizedDocument");
                    if ((open is bool) && (bool)open)
                    {
                        (CoauthorDocumentFactory.NewDocument(documentToReinstate) as IfOneDriveDocument).Open();
                        documentToReinstate.CoAuthorAddViewHistory(LocalizableResources.IDS_COMMENT_COAUTHOR_OPEN);
                    }
                }
                catch
                {
                } 
            }
        }
        /// <summary>
        /// Builds a comment suffix listing the distinct creator emails of the online versions,
        /// downloads the online file, and checks it in from that local file as a new version or
        /// over the original. It then records one modify-history entry per distinct creator.
        /// Returns the checked-in document, or null if any step throws.
        /// </summary>
        protected virtual IfIWorkDocument SyncWithVersionHistoryLog(IfOneDriveDocument odDoc, bool asNewVersion)
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => odDoc);

            IfIWorkDocument checkedInWorkDoc = null;

            try
            {
                // load version history first.
                OneDriveFileVersion[] onlineVersions = odDoc.Versions;

                string versionHistoryLog = string.Empty; //default user only
                if (onlineVersions.IsNotEmpty())
                {
                    // create user version log
                    StringBuilder sb = new StringBuilder();
                    // For versions by a@x, b@x and a@x, the suffix is ", " plus the modified-by
                    // text with %1 removed, then "a@x,b@x" in first-seen order; with no versions
                    // it stays empty.
                    sb.AppendFormat(", {0}", LocalizableResources.IDS_MODIFIED_BY.Replace("%1", ""));

                    // remove duplicated user col
                    List<string> onlineVersionUsers = new List<string>();
                    foreach (var onlineVersion in onlineVersions)
                    {
                        if (!onlineVersionUsers.Contains(onlineVersion.Creator.Email))
                        {
                            // store user transient variable for duplicate checking 
                            onlineVersionUsers.Add(onlineVersion.Creator.Email);
                        }
                    }

                    sb.Append(string.Join(",", onlineVersionUsers.ToArray()));
                    versionHistoryLog = sb.ToString();
                }

                // get synced local file name
                string syncedLocalFileName = odDoc.Download();
                if (asNewVersion)
                {
                    // create modify version 
                    checkedInWorkDoc = odDoc.WorkDocument.CheckinAsNewVersionFrom(syncedLocalFileName,
                        LocalizableResources.IDS_COAUTHORSYNC_COMMENT + versionHistoryLog, true);
                }
                else
                {
                    // create modify version 
                    checkedInWorkDoc = odDoc.WorkDocument.CheckinReplaceOriginalFrom(syncedLocalFileName,
                        LocalizableResources.IDS_COAUTHORSYNC_COMMENT + versionHistoryLog, true);
                }

                // merge history both improved and enable access
                if (onlineVersions != null)
                {
                    // When the checked-in document supports IfCoAuthoringHistory, entries are
                    // gathered with LoadModifyHistory and written in one CommitLoadedHistories
                    // call; otherwise each entry is added directly.
                    var undertaker = checkedInWorkDoc as IfCoAuthoringHistory;
                    // store user transient variable for duplicate checking 
                    var onlineVersionUsers = new List<string>();

                    // The array is walked from its last element back, each email once; for
                    // versions by a, b and a, index 2 adds a, index 1 adds b and index 0 is
                    // skipped.
                    for (var i = onlineVersions.Length - 1; i >= 0; i -= 1)
                    {
                        var onlineVersion = onlineVersions[i];
                        if (!onlineVersionUsers.Contains(onlineVersion.Creator.Email))
                        {
                            // create hostory of version 
                            if (undertaker != null)
                            {
                                // load modify history that cannot duplicate
                                undertaker.LoadModifyHistory(
                                    LocalizableResources.IDS_MODIFIED_BY.Replace("%1", onlineVersion.Creator.Email),
                                    onlineVersion.Creator.Email);
                            }
                            else
                            {
                                checkedInWorkDoc.CoAuthorAddVersionHistory(
                                    LocalizableResources.IDS_MODIFIED_BY.Replace("%1", onlineVersion.Creator.Email));
                            }
                            onlineVersionUsers.Add(onlineVersion.Creator.Email);
                        }
                    }

                    if (undertaker != null)
                    {
                        // write modify history loaded.
                        undertaker.CommitLoadedHistories();
                    }
                }
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
            }

            IWorkLogger.CallReturn(checkedInWorkDoc);
            return checkedInWorkDoc;
        }

        #endregion
    }
}
