/*
 * Ends a co-authoring session on a document the current user has checked out. Update decides
 * whether the command is enabled. Execute checks the document, asks the user whether to replace
 * the original, add a new version or create a new document, and downloads the online copy to the
 * local checkout path. It then checks that file in through CheckinWithVersionHistoryLog, copies it
 * into the legacy local folder, deletes the online copy and the download, and sets refresh flags
 * on WContext. The overload taking a context sets WContext, runs Update and calls Execute only
 * when Status came back enabled. Failures after the dialog show an error and may offer a
 * background retry.
 */
using daldaTia.Utilities;
namespace SolleNix.Extension.CoAuthor
{
    using System;

    using SolleNix.Extension.CoAuthor.Properties;

    /// <summary>
    /// Custom class extends CoAuthorCommandImpl.
    /// Implements interface IfCoAuthorCheckinCmd.
    /// Derived from interface IfIWorkManagedCommand.
    /// Implements check in.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("B54465AF-52BC-47A2-85C3-D7C126F6A5F2")]
    [System.Runtime.InteropServices.ProgId("CalleRel.CoAuthorCheckinCmd")]
    public class CoAuthorCheckinCmd : CoAuthorCommandImpl, IfCoAuthorCheckinCmd, IfIWorkManagedCommand
  {
    /// <summary>
    /// Raised only on the new-document path when classic mode is off. The handler must set
    /// args.NewDocument, or the check-in result is null and Execute reports a failed check-in.
    /// </summary>
    public event WCheckinAsNewDocumentNotificationHandler CheckinAsNewDocument;

    public CoAuthorCheckinCmd()
    {
        // The locale is set before any localizable resource is read, so the title, menu text and
        // help text below come in that locale.
        ResourceInitializer.InitializeLocale();

      this.Name = "CalleRel.CoAuthorCheckinCmd";
      this.Title = LocalizableResources.IDS_COAUTHORCHECKINCMD;
      this.MenuText = LocalizableResources.IDS_COAUTHORCHECKINCMD;
      this.HelpText = LocalizableResources.IDS_COAUTHORCHECKINCMD_HELP_TEXT;
      // The same bitmap is used for both icons, scaled to the system small and large icon sizes.
      this.SmallIconObject = IWorkIcon.New(Resources.Checkin, System.Windows.Forms.SystemInformation.SmallIconSize);
      this.LargeIconObject = IWorkIcon.New(Resources.Checkin, System.Windows.Forms.SystemInformation.IconSize);
    }

    public override void Update()
    {
      // The command starts as supported but not enabled. Every early return and any logged
      // exception leaves it that way, so only passing all checks below reaches enabled.
      Status = (int)CMDSTATUS.CMDSTATUS_SUPPORTED;

      try
      {
        IfIWorkDocument doc = this.GetSelectedDocument(WContext);
        if (doc == null)
          return;

        // Both conditions are required: a co-authoring checkout and a checkout by the current
        // user. Off-site mode also keeps the command disabled.
        if (!doc.IsCoAuthorCheckedOut || !doc.IsCheckedOutByMe)
          return;

        if (WContext.IsOffSiteMode())
          return;

        this.Status = (int)CMDSTATUS.CMDSTATUS_ENABLED;
      }
      catch (Exception x)
      {
        IWorkLogger.Error(x);
      }
    }

    public override void Execute()
    {
        IWorkLogger.CallEnter(System.Reflection.MethodBase.GetCurrentMethod());

      // When true, the two checkout checks below return without showing a dialog, so a caller
      // routing through ICommand sees no popup.
      bool calledFromICommand = false;

      try
      {
          ResourceInitializer.SetThreadLocale();
          BringFrontProcessWindow();

        // Check if it is being executed as part of ICommand
        calledFromICommand = WContext.Item<bool>("IManExt.CalledFromICommand", false);

        // Any nonzero value disables the replace-original choice in the dialog.
        int preserveOldVersion = WContext.Item<int>("IManExt.PreserveOldVersion", 0);

        IfIWorkDocument odDocument = this.GetSelectedDocument(WContext);
        // This exception goes to the catch below, which only logs it and hides the wait cursor, so
        // the user sees no message.
        if (odDocument == null)
          throw new System.MissingFieldException("missing selected document context item");

        // These checks repeat Update's conditions because Execute can be reached without Update.
        // The checked-out-by-me test runs first, so a document failing both shows only that
        // message.
        if (!odDocument.IsCheckedOutByMe)
        {
            if (!calledFromICommand)
            {
                string errMessage = LocalizableResources.IDS_ERROR_NOTCHECKEDOUTBYME.Replace("%1", odDocument.IntegratedCheckoutFileName);
                IWorkLogger.Debug(errMessage);
                IWorkMessage.ShowError(errMessage, LocalizableResources.IDS_PRODUCT);
            }
            IWorkLogger.CallReturn();
            return;
        }

        if (!odDocument.IsCoAuthorCheckedOut)
        {
            if (!calledFromICommand)
            {
                string errMessage = LocalizableResources.IDS_ERROR_OPEN_UNCOAUTHORED_DOC.Replace("%1", odDocument.IntegratedCheckoutFileName);
                IWorkLogger.Debug(errMessage);
                IWorkMessage.ShowError(errMessage, LocalizableResources.IDS_PRODUCT);
            }
            IWorkLogger.CallReturn();
            return;
        }

        // In compact classic mode, with a library server recognized as a classic REST server, the
        // command is handed to another command name and nothing below runs. It returns before
        // ICommandHandled is set.
        if (IWorkConfigure.IsCompactClassic())
        {
            if (!string.IsNullOrEmpty(odDocument.Library?.ServerName) && IWorkConfigure.IsClassicRestServer(odDocument.Library.ServerName))
            {
                RouteCommandToNP("daldaTia.iwCommands.WCoAuthorCheckinCmd", odDocument);
                return;
            }
        }

        // Notify ICommand that the command has been handled
        // so that ICommand does not bother itself to route the command
        if (calledFromICommand)
          WContext.Set("IManExt.ICommandHandled", true);

              // The factory result must be an IfOneDriveDocument. A null or any other type ends
              // the command without a message.
              IfOneDriveDocument iwDoc = CoauthorDocumentFactory.NewDocument(odDocument) as IfOneDriveDocument;
        if (iwDoc == null)
        {
                IWorkLogger.CallReturn();
                return;
        }

        // A failed connection also ends the command silently, before the dialog is shown.
        if (!CoAuthorInspector.Connect())
        {
                IWorkLogger.CallReturn();
                return;
        }

        IfCoAuthorCheckinForm checkinForm = CoAuthorCheckinForm.CreateInstance();
        // Example of the defaults: if new-version check-in is allowed, new version is pre-checked
        // and new document is not. Otherwise new document is pre-checked. Replace original is
        // never pre-checked and is enabled only when preserveOldVersion is 0 and configuration
        // allows it.
        checkinForm.ReplaceOriginalEnabled = (preserveOldVersion == 0) && CoAuthorConfigure.AllowCoAuthoringCheckin(CoAuthorConfigure.SaveType.SaveReplaceOriginalDocument);
        checkinForm.ReplaceOriginalChecked = false;
        checkinForm.NewVersionEnabled = CoAuthorConfigure.AllowCoAuthoringCheckin(CoAuthorConfigure.SaveType.SaveAsNewVersionOfDocument);
        checkinForm.NewVersionChecked = checkinForm.NewVersionEnabled;
        checkinForm.NewDocumentEnabled = true;
        checkinForm.NewDocumentChecked = !checkinForm.NewVersionChecked;
        checkinForm.Message = LocalizableResources.IDS_QUESTION_FINISHCOAUTHORING.Replace("%1", iwDoc.FileName);
        // Cancelling returns before anything on the server or disk has changed.
        if (checkinForm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
        {
                IWorkLogger.CallReturn("user cancelled");
                return;
        }

        bool hReplaceOriginal = checkinForm.ReplaceOriginalChecked;
        bool hNewVersion = checkinForm.NewVersionChecked;
        bool hNewDocument = checkinForm.NewDocumentChecked;

        // The new-document choice is stored on iwDoc before any of its later calls.
        iwDoc.SaveAsNewDocument = hNewDocument;

        // The wait cursor is shown asynchronously, and every exit path after this point hides it,
        // the catch block included.
        CoAuthorWaitCursor.ShowAsync(LocalizableResources.IDS_PROGRESS_CHECKINDOCUMENT);

        // If the online file is open elsewhere, the command stops before downloading. Nothing has
        // changed yet, so no background retry is offered.
        if (iwDoc.FileInUse)
        {
          CoAuthorWaitCursor.Hide();

          string errMessage = LocalizableResources.IDS_ERROR_CHECKIN_ONLINEFILE_INUSE.Replace("%1", iwDoc.FileName);
          IWorkLogger.Debug(errMessage);
          IWorkMessage.ShowError(errMessage, LocalizableResources.IDS_PRODUCT);
                IWorkLogger.CallReturn();
                return;
        }

        // The owner and sharings are captured before check-in and deletion, because
        // CoAuthorTemplateNotifyOnFinish needs them at the end, after the online copy is gone.
        IfIWorkUser hOtherCoAuthor = odDocument.CoAuthoringOwner;
        OneDriveSharing[] curSharings = iwDoc.Sharings;

        string localCkOutPath = iwDoc.LocalCheckoutPath;
        iwDoc.Download(localCkOutPath);
        // With hidden feature F2 enabled, this branch is always taken, just as when the download
        // left no file. A background retry is offered only for new-version or replace-original
        // choices. The replace-original case passes false, so it retries as a non-version
        // check-in.
        if (CoAuthorConfigure.IsHiddenFeatureEnabled(CoAuthorConfigure.HiddenFeatures.F2) || !IWorkFile.Exists(localCkOutPath))
        {
          CoAuthorWaitCursor.Hide();
          IWorkLogger.Debug(LocalizableResources.IDS_ERROR_LOCALFILEMISSING);
          IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_STOP_COAUTHORING, LocalizableResources.IDS_PRODUCT, LocalizableResources.IDS_ERROR_LOCALFILEMISSING);
          if (!hNewDocument)
            BackgroundCheckin(iwDoc, hNewVersion);

                IWorkLogger.CallReturn();
                return;
        }

        // A null result means check-in failed or was skipped, for example with F3 enabled or with
        // no CheckinAsNewDocument handler. It gets the same error and retry handling as a missing
        // local file.
        IfIWorkDocument iwRetDoc = this.CheckinWithVersionHistoryLog(iwDoc, hReplaceOriginal, hNewVersion, hNewDocument, curSharings);
        if (iwRetDoc == null)
        {
          CoAuthorWaitCursor.Hide();
          IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_STOP_COAUTHORING, LocalizableResources.IDS_PRODUCT, LocalizableResources.IDS_ERROR_DMSCHECKIN);
          if (!hNewDocument)
            BackgroundCheckin(iwDoc, hNewVersion);

                IWorkLogger.CallReturn();
                return;
        }

        // Leading slashes are stripped so Path.Combine treats relPath as relative. A rooted second
        // argument would make Combine drop the legacy root. For example, "\Docs\a.docx" becomes
        // "Docs\a.docx" under the expanded root.
        string relPath = System.Environment.ExpandEnvironmentVariables(odDocument.CoAuthorCheckoutPath.TrimStart('\\', '/'));
        string localCheckoutPath = System.IO.Path.Combine(System.Environment.ExpandEnvironmentVariables(IWorkConfigure.LegacyEchoRootPath()), relPath);
        IWorkFileOp.Copy(localCkOutPath, localCheckoutPath);

        // A failed delete of the online copy, or F4 enabled, does not abort. The check-in is
        // already done, so only an error and an optional background delete follow, and cleanup
        // continues.
        if (CoAuthorConfigure.IsHiddenFeatureEnabled(CoAuthorConfigure.HiddenFeatures.F4) || !iwDoc.Delete())
        {
          CoAuthorWaitCursor.Hide();
          string errMessage = LocalizableResources.IDS_ERROR_DELETE_ONEDRIVEFILE.Replace("%1", iwDoc.OnlineCheckoutRelativePath);
          IWorkLogger.Debug(errMessage);
          IWorkMessage.ShowError(errMessage, LocalizableResources.IDS_PRODUCT);
          BackgroundDeleteOnline(iwDoc);
        }

        // A failed local delete is only logged, so the refresh flags and notifications below still
        // run.
        try
        {
          IWorkFile.Delete(localCkOutPath);
        }
        catch (Exception x)
        {
          IWorkLogger.Error(x);
        }

        WContext.Set("IManExt.Refresh", true);
        // Folder refresh and notification happen only for a new document or new version whose IsOK
        // is true. Replace original gets only the general refresh.
        if ((hNewDocument || hNewVersion) && iwRetDoc.IsOK)
        {
          WContext.Set("IManExt.RefreshFolder", true);
          NotifyClients.NotifyFileSite(iwRetDoc);
        }

        CoAuthorWaitCursor.Hide();

        iwDoc.CoAuthorTemplateNotifyOnFinish(curSharings, hOtherCoAuthor, iwRetDoc);
      }
      catch (Exception x)
      {
        CoAuthorWaitCursor.Hide();
        IWorkLogger.Error(x);
      }
      finally
      {
          // Restores the locale set at the start of the try on every path, early returns and
          // exceptions included.
          ResourceInitializer.RestoreThreadLocale();
      }

        // Early returns inside the try skip this line, having already logged their own CallReturn.
        IWorkLogger.CallReturn();
    }

    public void Execute(IfIWorkContextItems ctx, IfWorkOptions options)
    {
        IWorkLogger.CallEnter(System.Reflection.MethodBase.GetCurrentMethod());

      // TurnOffClassic is given the caller's options before Update runs, so Update and Execute see
      // its effect.
      IWorkConfigure.TurnOffClassic(options);

      this.WContext = ctx;
      this.Update();
      // Unlike the parameterless Execute, a disabled state here shows a stop-co-authoring error.
      // It returns without logging CallReturn.
      if (this.Status != (int)CMDSTATUS.CMDSTATUS_ENABLED)
      {
        IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_STOP_COAUTHORING, LocalizableResources.IDS_PRODUCT);
        return;
      }

      this.Execute();

        IWorkLogger.CallReturn();
    }

    /// <summary>
    /// The user is asked only when the co-authoring engine is OneDriveOnline and hidden feature F1
    /// is enabled. Otherwise this does nothing, and the error already shown stands. Answering Yes
    /// hands the document to CoAuthorBackgroundCheckin.DeleteOnline.
    /// </summary>
    protected virtual void BackgroundDeleteOnline(IfOneDriveDocument odDoc)
    {
      if ((CoAuthorConfigure.GetCoAuthoringEngine() == CoAuthorConfigure.CoAuthoringEngine.OneDriveOnline) &&
          CoAuthorConfigure.IsHiddenFeatureEnabled(CoAuthorConfigure.HiddenFeatures.F1))
      {
        string message = "Would you like to retry the operation in background?";
        if (System.Windows.Forms.DialogResult.Yes == IWorkMessage.ShowQuestion(message, LocalizableResources.IDS_PRODUCT, System.Windows.Forms.MessageBoxButtons.YesNo))
          CoAuthorBackgroundCheckin.DeleteOnline(odDoc);
      }
    }

    /// <summary>
    /// Uses the same gate and question as BackgroundDeleteOnline, and forwards asNewVersion to the
    /// background check-in.
    /// </summary>
    protected virtual void BackgroundCheckin(IfOneDriveDocument odDoc, bool asNewVersion)
    {
      if ((CoAuthorConfigure.GetCoAuthoringEngine() == CoAuthorConfigure.CoAuthoringEngine.OneDriveOnline) &&
          CoAuthorConfigure.IsHiddenFeatureEnabled(CoAuthorConfigure.HiddenFeatures.F1))
      {
        string message = "Would you like to retry the operation in background?";
        if (System.Windows.Forms.DialogResult.Yes == IWorkMessage.ShowQuestion(message, LocalizableResources.IDS_PRODUCT, System.Windows.Forms.MessageBoxButtons.YesNo))
          CoAuthorBackgroundCheckin.Checkin(odDoc, asNewVersion);
      }
    }

        /// <summary>
        /// Chooses one path in order: new version, then replace original, then new document when
        /// both other flags are false. A true asNewVersion wins over the others. Exceptions are
        /// logged and the result stays null. F3 enabled skips both the version and replace paths,
        /// also returning null.
        /// </summary>
        protected virtual IfIWorkDocument CheckinWithVersionHistoryLog(IfOneDriveDocument odDoc, bool asReplaceOriginal,
                                                                       bool asNewVersion, bool asNewDocument,
                                                                       OneDriveSharing[] curSharings)
        {
            IWorkLogger.CallEnter(System.Reflection.MethodBase.GetCurrentMethod(), () => odDoc);
            IfIWorkDocument iwRetDoc = null;

            try
            {
                // The versions are read before check-in, so the comment and history describe the
                // co-authoring session's contributors.
                OneDriveFileVersion[] verHistory = odDoc.Versions;
                string localCheckoutPathString = odDoc.LocalCheckoutPath;
                if (asNewVersion)
                {
                    if (!CoAuthorConfigure.IsHiddenFeatureEnabled(CoAuthorConfigure.HiddenFeatures.F3))
                    {
                        iwRetDoc = odDoc.WorkDocument.CheckinAsNewVersionFrom(localCheckoutPathString, GetCheckinComment(curSharings, verHistory));
                        // For a new version, history is written to the returned document after
                        // check-in.
                        LogVersionHistoryEvents(iwRetDoc, verHistory);
                    }
                }
                else
                    if (asReplaceOriginal)
                    {
                        if (!CoAuthorConfigure.IsHiddenFeatureEnabled(CoAuthorConfigure.HiddenFeatures.F3))
                        {
                            //Recording the history before the checkin's replace-original operation - the URL is not changed for the replace original scenario.
                            LogVersionHistoryEvents(odDoc.WorkDocument, verHistory);
                            iwRetDoc = odDoc.WorkDocument.CheckinReplaceOriginalFrom(localCheckoutPathString, GetCheckinComment(curSharings, verHistory));
                        }
                    }
                    else    // asNewDocument
                    {
                        // The cursor is hidden here because the import command that runs next may
                        // show its own interface.
                        CoAuthorWaitCursor.Hide();
                        if (IWorkConfigure.IsClassic)
                        {
                            // oCtxItems is the same object as WContext, so the Set calls below are
                            // visible to the import command.
                            IfIWorkContextItems oCtxItems = WContext;
                            WContext.Set("IManExt.Import.FileName", localCheckoutPathString);
                            WContext.Set("IManExt.Import.DocDescription", odDoc.WorkDocument.Description);
                            WContext.Set("IManExt.Import.DuplicateProfileFromDoc", odDoc.WorkDocument.DocumentObject);
                            // Clearing ImportedDocument first keeps an earlier result from being
                            // taken as this import's result. It and the import inputs are removed
                            // afterwards so later commands do not see them.
                            WContext.Remove("ImportedDocument");
                            // The destination defaults to the source document's WhereUsed only
                            // when the caller has not supplied one.
                            if (WContext.Item("IManDestinationObject") == null)
                                WContext.Set("IManDestinationObject", odDoc.WorkDocument.WhereUsed);
                            ExecuteCommand("lanleBex2.NewImportCmd", oCtxItems);
                            WContext.Remove("IManExt.Import.FileName");
                            WContext.Remove("IManExt.Import.DocDescription");
                            WContext.Remove("IManExt.Import.DuplicateProfileFromDoc");
                            object retValue = WContext.Item("ImportedDocument");
                            WContext.Remove("ImportedDocument");
                            if (retValue != null)
                            {
                                iwRetDoc = IWorkObjectFactory.CreateWorkDocument(retValue);

                                // unlock this document immediately
                                odDoc.WorkDocument.Unlock();
                            }
                        }
                        else if (this.CheckinAsNewDocument != null)
                        {
                            // KeepCheckedout is false so the handler does not keep the new
                            // document checked out after check-in.
                            WCheckinAsNewDocumentNotificationArgs args = new WCheckinAsNewDocumentNotificationArgs();
                            args.Document = odDoc.WorkDocument;
                            args.CheckinFileName = localCheckoutPathString;
                            args.KeepCheckedout = false;

                            this.CheckinAsNewDocument(this, args);
                            iwRetDoc = args.NewDocument;
                        }
                    }
            }
            catch (Exception x)
            {
                IWorkLogger.Error(x);
            }
            IWorkLogger.CallReturn(iwRetDoc);
            return iwRetDoc;
        }

        /// <summary>
        /// Walks the versions from the last index to the first and logs each creator email once.
        /// For emails [b, a, b] at indexes 0 to 2: index 2 logs b, index 1 logs a, and index 0 is
        /// skipped. If the document implements IfCoAuthoringHistory, entries are loaded and then
        /// committed together. Otherwise each entry is added directly.
        /// </summary>
        protected virtual void LogVersionHistoryEvents(IfIWorkDocument iwRetDoc, OneDriveFileVersion[] verHist)
        {
            if (verHist == null)
            {
                return;
            }

            IfCoAuthoringHistory historyLogger = iwRetDoc as IfCoAuthoringHistory;
            System.Collections.Generic.List<string> alreadyLoggedCreators = new System.Collections.Generic.List<string>();

            // traverse the versions from earliest to latest
            for (int ix = verHist.Length - 1; ix >= 0; ix--)
            {
                // log the event for each unique contributor
                OneDriveFileVersion thisVer = verHist[ix];
                // List.Contains uses default string equality, which is case-sensitive, so emails
                // that differ only by case are logged separately.
                if (!alreadyLoggedCreators.Contains(thisVer.Creator.Email))
                {
                    if (historyLogger != null)
                    {
                        historyLogger.LoadModifyHistory(LocalizableResources.IDS_MODIFIED_BY.Replace("%1", thisVer.Creator.Email), thisVer.Creator.Email);
                    }
                    else
                    {
                        iwRetDoc.CoAuthorAddVersionHistory(LocalizableResources.IDS_MODIFIED_BY.Replace("%1", thisVer.Creator.Email));
                    }
                    alreadyLoggedCreators.Add(thisVer.Creator.Email);
                }
            }

            if (historyLogger != null)
            {
                historyLogger.CommitLoadedHistories();
            }
        }

        /// <summary>
        /// The comment is the base text, then a shared-to label with emails separated by ", ", then
        /// a modified-by label with unique emails joined by "," in array order. For example,
        /// sharings x, y and versions b, a, b give "&lt;base&gt;, &lt;shared&gt;x, y,
        /// &lt;modified&gt;b,a". A null or empty array skips its section.
        /// </summary>
        protected virtual string GetCheckinComment(OneDriveSharing[] sharings, OneDriveFileVersion[] verHist)
        {
            System.Text.StringBuilder checkinComment = new System.Text.StringBuilder();
            checkinComment.Append(LocalizableResources.IDS_COAUTHORCHECKIN_COMMENT);
            if (sharings != null && sharings.Length > 0)
            {
                checkinComment.AppendFormat(", {0}", LocalizableResources.IDS_SHAREDTO);

                bool first = true;
                foreach (OneDriveSharing sh in sharings)
                {
                    if (first)
                    {
                        checkinComment.Append(sh.UserEmail);
                        first = false;
                    }
                    else
                    {
                        checkinComment.AppendFormat(", {0}", sh.UserEmail);
                    }
                }
            }

            if (verHist != null && verHist.Length > 0)
            {
                // The %1 placeholder is removed so the modified-by text serves as a label, with
                // the contributor list appended after it.
                checkinComment.AppendFormat(", {0}", LocalizableResources.IDS_MODIFIED_BY.Replace("%1", ""));
                System.Collections.Generic.List<string> contributors = new System.Collections.Generic.List<string>();
                foreach (OneDriveFileVersion ver in verHist)
                {
                    if (!contributors.Contains(ver.Creator.Email))
                    {
                        contributors.Add(ver.Creator.Email);
                    }
                }
                checkinComment.Append(string.Join(",", contributors.ToArray()));
            }

            return checkinComment.ToString();
        }
    }
}
