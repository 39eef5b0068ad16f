/*
 * Shows the revision history of a co-authored document that the current user has checked out, then
 * acts on whatever the user picks in that dialog. Update decides availability from the shared
 * WContext. Execute(ctx, options) stores the context, reruns Update, and goes on to the
 * parameterless Execute only when the status is Available. Execute checks the selected document
 * and its online copy, shows the worklist form in revision-history mode, then dispatches on the
 * form's SelectedAction. Depending on IWorkConfigure.IsClassic, document actions and revision
 * compares either run commands by name or raise this class's events for a subscriber to handle.
 */
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using static SolleNix.Extension.CoAuthor.CoAuthorDocumentHelper;

namespace SolleNix.Extension.CoAuthor
{
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CalleRel.CoAuthorHistoryCmd")]
    [Guid("7E91120B-9E6E-46C5-9DA0-4313E1BAB1B9")]
    [ComVisible(true)]
    public class CoAuthorHistoryCmd : CoAuthorCommandImpl, IfCoAuthorHistoryCmd, IfIWorkManagedCommand
    {
        /// <summary>
        /// In non-classic mode these events are raised instead of running commands. Each document
        /// event carries the selected document, and the Finish action maps to CoauthorStop.
        /// </summary>
        public event WDocumentNotificationHandler CoauthorOpen;
        public event WDocumentNotificationHandler CoauthorUnlock;
        public event WDocumentNotificationHandler CoauthorStop;
        public event WDocumentNotificationHandler CoauthorShare;
        public event WDocumentNotificationHandler CoauthorSync;
        /// <summary>
        /// Raised in non-classic mode with the local paths of the two downloaded revisions.
        /// </summary>
        public event WFileCompareNotificationHandler RevisionCompare;

        public CoAuthorHistoryCmd()
        {
            // The locale is initialized before the localized resource strings below are read, so
            // the title, menu and help texts resolve for that locale.
            ResourceInitializer.InitializeLocale();

            Name = "CalleRel.CoAuthorHistoryCmd";
            Title = LocalizableResources.IDS_COAUTHORHISTORYCMD;
            MenuText = LocalizableResources.IDS_COAUTHORHISTORYCMD;
            HelpText = LocalizableResources.IDS_COAUTHORHISTORYCMD_HELP_TEXT;
            SmallIconObject = IWorkIcon.New(Extension.CoAuthor.Properties.Resources.History, SystemInformation.SmallIconSize);
            LargeIconObject = IWorkIcon.New(Extension.CoAuthor.Properties.Resources.History, SystemInformation.IconSize);
        }

        public override void Update()
        {
            // Status starts as InvisibleOrDisabled, so every early return and any caught exception
            // leave the command unavailable. Only the two explicit assignments make it Available.
            Status = (int)Commandstatus.InvisibleOrDisabled;
            try
            {
                if (WContext.IsOffSiteMode())
                {
                    return;
                }

                IfIWorkDocument selectedDoc = GetSelectedDocument(WContext);

                if (selectedDoc == null)
                {
                    return;
                }

                // A content shortcut is enabled without the checkout checks. Any other document
                // must be both checked out by me and co-author checked out. For example, a
                // document checked out by me but not co-author checked out stays disabled.
                if (selectedDoc.IsContentShortcut)
                {
                    Status = (int)Commandstatus.Available;
                    return;
                }
                else if (false == selectedDoc.IsCheckedOutByMe ||
                    false == selectedDoc.IsCoAuthorCheckedOut)
                {
                    return;
                }

                Status = (int)Commandstatus.Available;
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
            }
        }

        /// <summary>
        /// IWorkConfigure.TurnOffClassic gets the options before anything later reads IsClassic.
        /// WContext is assigned before Update because both Update and Execute read it, and
        /// rerunning Update makes a call on an unavailable document do nothing.
        /// </summary>
        public new void Execute(IfIWorkContextItems ctx, IfWorkOptions options)
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());

            IWorkConfigure.TurnOffClassic(options);
            WContext = ctx;

            Update();

            IWorkLogger.Debug($"updated command status: {Status}");

            if (Status == (int)Commandstatus.Available)
            {
                Execute();
            }

            IWorkLogger.CallReturn();
        }

        public override void Execute()
        {
            try
            {
                // The thread locale set here is restored in the finally block, so it is reverted
                // on every return path, including exceptions logged by the catch.
                ResourceInitializer.SetThreadLocale();

                if (WContext.IsOffSiteMode())
                {
                    return;
                }

                // The parent window is read before the process window is brought forward, and it
                // later becomes the owner of the modal dialog.
                IntPtr parentWindow = GetParentWindow(WContext);

                BringFrontProcessWindow();

                IfIWorkDocument selectedDoc = GetSelectedDocument(WContext);

                if (selectedDoc == null)
                {
                    return;
                }

                // A document that is not co-author checked out is rejected with an error whose %1
                // placeholder is replaced by its integrated checkout file name.
                if (selectedDoc.IsCoAuthorCheckedOut == false)
                {
                    IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_OPEN_UNCOAUTHORED_DOC.Replace("%1", selectedDoc.IntegratedCheckoutFileName), LocalizableResources.IDS_PRODUCT);
                    return;
                }
                // The factory result is used only if it is a OneDrive document; any other kind
                // ends the command silently. A OneDrive document that does not exist online
                // reports an error naming its file.
                var onlineFile = CoauthorDocumentFactory.NewDocument(selectedDoc) as IfOneDriveDocument;
                if (onlineFile == null)
                {
                    return;
                }

                if (!onlineFile.Exists)
                {
                    IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_ONLINEFILE_NOTEXIST.Replace("%1", onlineFile.FileName), LocalizableResources.IDS_PRODUCT);
                    return;
                }

                var calledFromIntegration = WContext.Item<bool>("IManExt.CalledFromIntegration", false);

                // The caption uses only the file name part of CoAuthorCheckoutPath, so a path
                // ending in \work\report.docx yields the revision-history text followed by ":
                // report.docx".
                StringBuilder caption = new StringBuilder(LocalizableResources.IDS_FORMCAPTION_REVISIONHISTORY);
                caption.AppendFormat(": {0}", Path.GetFileName(selectedDoc.CoAuthorCheckoutPath));

                IfCoAuthorWorklistUxForm frm = CoAuthorWorklistUxForm.CreateInstance();
                frm.FormCaption = caption.ToString();
                frm.ShowAsRevisionHistory = true;
                frm.CalledFromIntegration = calledFromIntegration;
                // Compare requests raised by the form go to Frm_CompareFile, the same handler that
                // classic-mode revision compares use.
                frm.CompareFile += Frm_CompareFile;
                frm.AddDocument(selectedDoc);

                frm.ShowDialog(new NativeMethods.WindowWrapper(parentWindow));

                // After the modal dialog closes, SelectedAction picks the follow-up.
                // CompareRevision uses OriginalRevision and RevisedRevision, OpenRevision uses
                // SelectedItem cast to OneDriveFileVersion, None does nothing, and any other value
                // goes to OnDocumentAction.
                switch (frm.SelectedAction)
                {
                    case CoAuthorWorklistUxForm.Action.CompareRevision:
                        OnCompareRevision(frm.OriginalRevision, frm.RevisedRevision);
                        break;
                    case CoAuthorWorklistUxForm.Action.OpenRevision:
                        OnOpenRevision(frm.SelectedItem as OneDriveFileVersion);
                        break;
                    case CoAuthorWorklistUxForm.Action.None:
                        break;
                    default:
                        OnDocumentAction(frm.SelectedAction, selectedDoc);
                        break;
                }

                return;
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
                return;
            }
            finally
            {
                ResourceInitializer.RestoreThreadLocale();
            }
        }

        /// <summary>
        /// Downloads the version under a wait cursor, then opens the local copy with the inspector
        /// matched to its extension. If no inspector matches, the file is downloaded but not
        /// opened.
        /// </summary>
        private void OnOpenRevision(OneDriveFileVersion selectedVer)
        {
            Cursor.Current = Cursors.WaitCursor;
            string localFileName = selectedVer.Download();
            Cursor.Current = Cursors.Default;

            var inspector = OfficeInspectorFactory.GetAssociatedInspectorByFileExt(Path.GetExtension(localFileName));
            if (inspector != null)
            {
                inspector.Open(localFileName);
            }
        }

        private void Frm_CompareFile(object sender, WFileCompareNotificationArgs e)
        {
            // A new context is built instead of reusing WContext, so the compare command receives
            // only the parent window and the two file names from the event args.
            IfIWorkContextItems ctx = IWorkContextItems.NewInstance();
            ctx.Add("ParentWindow", e.ParentWindow);
            ctx.Add("OriginalFileName", e.OriginalFileName);
            ctx.Add("RevisedFileName", e.RevisedFileName);

            ExecuteCustomizableCommand("CompareFile", "CalleRel.CoAuthorCompareCmd", ctx, true);
        }

        protected virtual void OnDocumentAction(CoAuthorWorklistUxForm.Action selectedAction, IfIWorkDocument selectedDoc)
        {
            // Classic configuration runs commands by name instead. Otherwise the matching event is
            // raised, and because of ?.Invoke an action with no subscriber does nothing.
            if (IWorkConfigure.IsClassic)
            {
                OnDocumentActionClassic(selectedAction, selectedDoc);
                return;
            }

            WDocumentNotificationArgs args = new WDocumentNotificationArgs { Document = selectedDoc };
            switch (selectedAction)
            {
                case CoAuthorWorklistUxForm.Action.Open:
                    CoauthorOpen?.Invoke(this, args);
                    break;
                case CoAuthorWorklistUxForm.Action.Finish:
                    // Finish stops co-authoring only when the current user holds the checkout;
                    // otherwise nothing is raised. The classic path applies the same rule.
                    if (selectedDoc.IsCheckedOutByMe)
                    {
                        CoauthorStop?.Invoke(this, args);
                    }
                    break;
                case CoAuthorWorklistUxForm.Action.Unlock:
                    CoauthorUnlock?.Invoke(this, args);
                    break;
                case CoAuthorWorklistUxForm.Action.Share:
                    CoauthorShare?.Invoke(this, args);
                    break;
                case CoAuthorWorklistUxForm.Action.Sync:
                    CoauthorSync?.Invoke(this, args);
                    break;
            }
        }
        /// <summary>
        /// The two revisions are downloaded in order, so if the first fails the second is never
        /// fetched. Each failure, whether an empty path or a missing file, is logged with its
        /// version label, and the cursor is reset before returning.
        /// </summary>
        protected virtual void OnCompareRevision(OneDriveFileVersion originalRevision, OneDriveFileVersion revisedRevision)
        {
            Cursor.Current = Cursors.WaitCursor;
            string revFileNameA = originalRevision.Download();
            if (string.IsNullOrEmpty(revFileNameA) || !IWorkFile.Exists(revFileNameA))
            {
                IWorkLogger.Debug($"failed to download revision {originalRevision.VersionLabel}");
                Cursor.Current = Cursors.Default;
                return;
            }
            string revFileNameB = revisedRevision.Download();
            if (string.IsNullOrEmpty(revFileNameB) || !IWorkFile.Exists(revFileNameB))
            {
                IWorkLogger.Debug($"failed to download revision {revisedRevision.VersionLabel}");
                Cursor.Current = Cursors.Default;
                return;
            }
            Cursor.Current = Cursors.Default;

            WFileCompareNotificationArgs args = new WFileCompareNotificationArgs();
            args.OriginalFileName = revFileNameA;
            args.RevisedFileName = revFileNameB;

            // In classic mode the compare goes straight through Frm_CompareFile; otherwise
            // RevisionCompare is raised with the two paths.
            if (IWorkConfigure.IsClassic)
            {
                Frm_CompareFile(this, args);
            }
            else
            {
                RevisionCompare?.Invoke(this, args);
            }
        }

        private void OnDocumentActionClassic(CoAuthorWorklistUxForm.Action selectedAction, IfIWorkDocument selectedDoc)
        {
            // commandName stays empty for actions not listed here, and for Finish when the
            // document is not checked out by me. In those cases no command runs.
            string commandName = string.Empty;
            switch (selectedAction)
            {
                case CoAuthorWorklistUxForm.Action.Open:
                    commandName = "CalleRel.CoAuthorOpenCmd";
                    break;
                case CoAuthorWorklistUxForm.Action.Finish:
                    if (selectedDoc.IsCheckedOutByMe)
                    {
                        commandName = "CalleRel.CoAuthorCheckinCmd";
                    }
                    break;
                case CoAuthorWorklistUxForm.Action.Unlock:
                    commandName = "CalleRel.CoAuthorUnlockCmd";
                    break;
                case CoAuthorWorklistUxForm.Action.Share:
                    commandName = "CalleRel.CoAuthorShareCmd";
                    break;
                case CoAuthorWorklistUxForm.Action.Sync:
                    commandName = "CalleRel.CoAuthorSyncCmd";
                    break;
            }

            if (!String.IsNullOrEmpty(commandName))
            {
                // The document object sits in WContext under CoAuthoringDocument only for the
                // duration of the command call. It is removed afterwards, so later users of the
                // shared context do not see it.
                WContext.Set("CoAuthoringDocument", selectedDoc.DocumentObject);
                ExecuteCommand(commandName, WContext);
                WContext.Remove("CoAuthoringDocument");
            }
        }
    }
}
