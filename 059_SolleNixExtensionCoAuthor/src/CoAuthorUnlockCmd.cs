/*
 * Offers a host command that ends co-authoring on the selected document. Update turns the command
 * on only when the client is not off site and the selected document is co-author checked out by
 * the current user. Execute repeats those checks, asks for confirmation unless the context
 * requests no UI, connects, and refuses when the online file is in use. Before unlocking, it reads
 * the sharings and the co-authoring owner so the cancel notification can use them afterwards. The
 * context-taking overload stores the host context and runs Update before Execute. Failures are
 * logged, and the thread locale set at the start is restored in a finally block.
 */
using daldaTia.Utilities;
using System;
using System.Runtime.InteropServices;



namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// COM clients create this command through the GUID and ProgId, so changing either breaks
    /// existing registrations.
    /// </summary>
    [Guid("1D15EDEE-4A74-4ED0-B0FB-6C243403457F")]
    [ProgId("CalleRel.CoAuthorUnlockCmd")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class CoAuthorUnlockCmd : CoAuthorCommandImpl, IfCoAuthorUnlockCmd, IfIWorkManagedCommand
    {
        #region Public Members

        /// <summary>
        /// The locale is initialized before any localized title, menu or help text is read. Icons
        /// are built at the system's small and large icon sizes.
        /// </summary>
        public CoAuthorUnlockCmd()
        {
            ResourceInitializer.InitializeLocale();

            Name = "CalleRel.CoAuthorUnlockCmd";
            Title = LocalizableResources.IDS_COAUTHORUNLOCKCMD;
            MenuText = LocalizableResources.IDS_COAUTHORUNLOCKCMD;
            HelpText = LocalizableResources.IDS_COAUTHORUNLOCKCMD_HELP_TEXT;

            SmallIconObject = IWorkIcon.New(Properties.Resources.Unlock, System.Windows.Forms.SystemInformation.SmallIconSize);
            LargeIconObject = IWorkIcon.New(Properties.Resources.Unlock, System.Windows.Forms.SystemInformation.IconSize);


        }

        /// <summary>
        /// Status starts OFF and becomes ON only after every check passes. An exception is logged
        /// and leaves it OFF.
        /// </summary>
        public override void Update()
        {
            Status = IMPORTANCE_LEVEL_OFF;

            try
            {
                if (WContext.IsOffSiteMode())
                {
                    return;
                }

                // use selected document
                var document = GetSelectedDocument(WContext);
                if (document == null)
                {
                    return;
                }

                if (document.IsCoAuthorCheckedOut == false || document.IsCheckedOutByMe == false)
                {
                    return;
                }

                Status = IMPORTANCE_LEVEL_ON;
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
            }
        }

        public override void Execute()
        {
            IWorkLogger.CallEnter(System.Reflection.MethodBase.GetCurrentMethod());

            var isMenuCommand = false;
            var noUI = false;
            try
            {
                ResourceInitializer.SetThreadLocale();

                if (WContext.IsOffSiteMode())
                {
                    IWorkLogger.CallReturn(null);
                    return;
                }

                BringFrontProcessWindow();

                // Both flags default to false when the context lacks them. Error dialogs appear
                // only when neither is set.
                isMenuCommand = WContext.Item("IManExt.CalledFromICommand", false);
                noUI = WContext.Item("IManExt.CmdNoUI", false);

                // check select item
                var document = GetSelectedDocument(WContext);
                if (document == null)
                {
                    throw new MissingFieldException("missing selected document context item");
                }

                // check user session
                if (false == document.IsCheckedOutByMe)
                {
                    if (isMenuCommand == false && noUI == false)
                    {
                        IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_NOTCHECKEDOUTBYME.Replace("%1", document.IntegratedCheckoutFileName), LocalizableResources.IDS_PRODUCT);
                    }
                    IWorkLogger.CallReturn(null);
                    return;
                }

                // check coauthoring status
                if (false == document.IsCoAuthorCheckedOut)
                {
                    if (isMenuCommand == false && noUI == false)
                    {
                        IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_OPEN_UNCOAUTHORED_DOC.Replace("%1", document.IntegratedCheckoutFileName), LocalizableResources.IDS_PRODUCT);
                    }
                    IWorkLogger.CallReturn(null);
                    return;
                }

                if (isMenuCommand == true)
                {
                    // Tells a menu caller that this command handled the call.
                    WContext.Set("IManExt.ICommandHandled", true);
                }

                // The factory result must be a OneDrive document. Any other result is thrown to
                // the outer catch, which only logs it.
                var onlineDocument = CoauthorDocumentFactory.NewDocument(document) as IfOneDriveDocument;
                if (onlineDocument is null)
                {
                    throw new OperationCanceledException("failed to OneDriveDocument");
                }

                // ask user confirmation
                if (noUI == false)
                {
                    var promptForm = CoAuthorPromptForm.CreateInstance();
                    promptForm.Message = LocalizableResources.IDS_QUESTION_CANCELCOAUTHORING.Replace("%1", onlineDocument.FileName);
                    // Any answer other than Yes cancels without changes.
                    if (System.Windows.Forms.DialogResult.Yes != promptForm.ShowDialog())
                    {
                        IWorkLogger.CallReturn(null);
                        return;
                    }
                }

                // connect to One Drive
                if (false == CoAuthorInspector.Connect())
                {
                    // A failed connection is likewise only logged by the outer catch, with no
                    // message shown.
                    throw new OperationCanceledException("not connected to OneDrive");
                }

                // update document 
                try
                {
                    if (noUI == false)
                    {
                        CoAuthorWaitCursor.ShowAsync(LocalizableResources.IDS_PROGRESS_UNLOCKDOCUMENT);
                    }

                    // check file lock
                    if (onlineDocument.FileInUse)
                    {
                        // The wait cursor is hidden here even in no-UI mode, where it was never
                        // shown.
                        CoAuthorWaitCursor.Hide();
                        // show message
                        if (noUI == false)
                        {
                            IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_CHECKIN_ONLINEFILE_INUSE.Replace("%1", onlineDocument.FileName), LocalizableResources.IDS_PRODUCT);
                        }
                        IWorkLogger.CallReturn(null);
                        return;
                    }

                    //get sharing before unlock
                    var sharings = onlineDocument.Sharings;
                    IfIWorkUser oldowner = document.CoAuthoringOwner;
                    onlineDocument.Unlock();

                    // The host is asked to refresh only after Unlock returns.
                    WContext.Set("IManExt.Refresh", true);
                    if (noUI == false)
                    {
                        CoAuthorWaitCursor.Hide();
                    }
                    if (noUI == false)
                    {
                        onlineDocument.CoAuthorTemplateNotifyOnCancel(sharings, oldowner);
                    }

                }
                catch (Exception e)
                {
                    // A failure after the document was resolved shows an unlock error naming the
                    // file. Earlier failures reach the outer catch and are only logged.
                    CoAuthorWaitCursor.Hide();

                    IWorkLogger.Error(e);
                    if (noUI == false)
                    {
                        IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_UNLOCK.Replace("%1", onlineDocument.FileName), LocalizableResources.IDS_PRODUCT);
                    }
                }
            }
            catch (Exception e)
            {
                CoAuthorWaitCursor.Hide();
                IWorkLogger.Error(e);
            }
            finally
            {
                // Runs on every exit from the try block, including the early returns, so the
                // locale is always restored.
                ResourceInitializer.RestoreThreadLocale();
            }

            IWorkLogger.CallReturn(null);
        }

        /// <summary>
        /// The host entry point. Update runs first, and a result other than ON means the document
        /// is not co-author checked out by this user (or the client is off site), so an error is
        /// shown instead of executing.
        /// In that case the method returns before CallReturn is logged.
        /// </summary>
        public void Execute(IfIWorkContextItems ctx, IfWorkOptions options)
        {
            IWorkLogger.CallEnter(System.Reflection.MethodBase.GetCurrentMethod());

            IWorkConfigure.TurnOffClassic(options);

            // The context must be stored first because Update reads it through WContext.
            WContext = ctx;
            Update();

            if (Status != IMPORTANCE_LEVEL_ON)
            {
                IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_STOP_COAUTHORING, LocalizableResources.IDS_PRODUCT);
                return;
            }
            else
            {
                Execute();
            }

            IWorkLogger.CallReturn(null);
        }

        #endregion Public Members
    }

}
