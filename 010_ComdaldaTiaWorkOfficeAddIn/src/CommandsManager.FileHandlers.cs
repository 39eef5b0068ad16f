/*
 * Routes add-in command objects to the right handling path based on which interface they
 * implement: multi-file handlers, single-file handlers, footer insertion, field insertion from a
 * ribbon id, and generic base commands. Most IsWS* and Handle* methods return whether the object
 * belonged to their path. They report through Canceled/cancelDefault whether the host's built-in
 * command should still run. Before Execute, each handler gets the host application, the
 * application name, ContextItems and options. Extensibility pre- and post-execute callbacks are
 * raised around it through g_objWSExtensibility. The Reset* helpers clear per-run file state from
 * reusable command objects, and active files that are IWAddinFileCache wrappers are disposed in
 * finally blocks.
 */
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using daldaTia.Work.Integration.Objects;

namespace Com.daldaTia.WorkOfficeAddIn
{
    public partial class CommandsManager : StandardOleMarshalObject, IDisposable, IWAddinCommon, IWTaskPanelActionHandler
    {
        /// <summary>
        /// Returns false only when baseObject is not an IWAddinFilesHandler, when the pre-execute
        /// callback cancels, or when a hyperlink cannot be inserted. Every other path returns true,
        /// including protected-view blocks, no open document, a disabled command and caught
        /// exceptions.
        /// </summary>
        private bool IsWSFilesHandler(IWAddinBaseInterface baseObject, ref bool Canceled, ref bool cancelDefault)
        {
            bool bRetVal = false;
            // The as cast yields null for any other type, which is the signal to let the caller
            // try its next handler kind.
            IWAddinFilesHandler wsFilesHandler = baseObject as IWAddinFilesHandler;

            if (wsFilesHandler == null)
            {
                return bRetVal;
            }
            bRetVal = true;
            // Declared outside the try so the finally block can dispose it whichever way the
            // method leaves.
            IWAddinFile ActiveAddinFile = null;
            try
            {
                //The below two checks apply to all the commands including "Build Email Link", "Group Files and Promote",
                //"Insert Hyperlink", "Get Document", "Manage Document", "Open", "Compare" and "Insert Picture".
                ////By the time user invokes the command, there is no valid window displayed, so IsAllowedinProtectedView will
                ////always return false, that's why "recursive = true"
                if (!BaseOfficeAppPatcher.IsAllowedinProtectedView(Application, LocalizableResources.IDS_PROTECTEDVIEW_COMMAND, true))
                {
                    // Only Canceled is set here; cancelDefault is left as the caller passed it,
                    // and the method still reports the interface as handled.
                    Canceled = true;
                    Log.Debug("IsAllowedinProtectedView is false", 0);
                    return bRetVal;
                }

                // A host embedded in another container is blocked the same way as protected view,
                // before any handler state is touched.
                if (OfficeApplication.IsOperatingInsideOtherContainer())
                {
                    Canceled = true;
                    Log.Debug("IsOperatingInsideOtherContainer is true", 0);
                    return bRetVal;
                }

                // When this stays false, nothing is wired or executed, Canceled and cancelDefault
                // stay unchanged, and the method returns true.
                bool bDisplayAppWnd = false;
                Log.Debug(string.Format("the command {0}'s AttemptFileOperation is {1}", baseObject.Name,
                        wsFilesHandler.AttemptFileOperation.ToString()), 0);
                // Compare and combine proceed whatever the open-document count is. Other
                // operations need at least one document, except InsertOrUpdate, which also
                // proceeds with none.
                if (wsFilesHandler.AttemptFileOperation == IWEnumAttemptFileOperation.WIAttemptFileOperationCompareDocument
                    || wsFilesHandler.AttemptFileOperation == IWEnumAttemptFileOperation.WIAttemptFileOperationCombineDocument)
                {
                    bDisplayAppWnd = true;
                }
                else if (BaseOfficeAppPatcher.GetDocumentCount(Application, true, true) > 0 || wsFilesHandler.AttemptFileOperation == IWEnumAttemptFileOperation.WIAttemptFileOperationInsertOrUpdate)
                {
                    //When there is a document(s) to check whether it is compatible
                    bDisplayAppWnd = true;
                }

                ////If there is no opened document, we will not handle the interface.
                if (bDisplayAppWnd)
                {
                    //Make sure everything's good to go
                    wsFilesHandler.IntegratedApplication = OfficeApplication;
                    // The application object and name are assigned before ActiveFile is read, so
                    // the handler has its host context when the active file is resolved.
                    wsFilesHandler.ApplicationObject = Application;
                    wsFilesHandler.ApplicationName = _APPLICATION_NAME;
                    wsFilesHandler.ContextItems = ContextItems;
                    // The files path always takes the live server options, not the cached copy
                    // that SetBaseInterface can use.
                    wsFilesHandler.Options = ServerMgr.Options;
                    // A file already set on the handler takes priority; only when it is null is
                    // the host's active document looked up through GetActiveDocument4WAddinFile.
                    ActiveAddinFile = wsFilesHandler.ActiveFile;
                    if (ActiveAddinFile == null)
                    {
                        //Search the active Document
                        GetActiveDocument4WAddinFile(WOptions, ref ActiveAddinFile, false);
                    }

                    // Written back even when the lookup left it null, so the handler never keeps a
                    // file from an earlier run.
                    wsFilesHandler.ActiveFile = ActiveAddinFile;

                    //// if command is disabled, pass the IM command to MSO document's default handler
                    //// Presenting IM UI without enabling IM commands leads to buggy and unacceptable
                    //// behaviour.

                    Object oReturnErrorDetails = null;

                    // When disabled, cancelDefault false lets the host run its own built-in
                    // command instead, and Canceled is not changed.
                    if (!wsFilesHandler.Enabled)
                    {
                        //do nothing
                        cancelDefault = false;
                    }
                    else
                    {
                        //Activate our client that is going to handle the command.
                        cancelDefault = true;
                        Canceled = false;
                        // Starts as Continue, so with no extensibility object registered the
                        // command goes ahead unconditionally.
                        IWEnumCallbackStatusType cbStatus = IWEnumCallbackStatusType.WICallbackStatusContinue;
                        if (g_objWSExtensibility != null)
                        {
                            // Listeners may switch cbStatus to Cancel through the ref argument;
                            // oReturnErrorDetails is not read afterwards in this method.
                            g_objWSExtensibility.Fire_CommandPreExecute(wsFilesHandler, ref oReturnErrorDetails, ref cbStatus);
                        }

                        // A cancel from the callback restores the host default and returns false,
                        // even though the interface matched; the finally block still disposes the
                        // active file.
                        if (cbStatus == IWEnumCallbackStatusType.WICallbackStatusCancel)
                        {
                            cancelDefault = false;
                            Canceled = true;
                            Log.Debug(string.Format("the command {0} has been cancelled by caller.", baseObject), 0);
                            return false;
                        }
                        else if (wsFilesHandler.AttemptFileOperation == IWEnumAttemptFileOperation.WIAttemptFileOperationInsertHyperLink)
                        {
                            // Returns false without executing; cancelDefault was already set to
                            // true above and is not reset, and Canceled stays false.
                            if (!BaseOfficeAppPatcher.CanInsertLink(Application, true))
                            {
                                Log.Debug(string.Format("the command {0} return false due to either the application does not support or the selection in active document doesn't allow inserting hyperlink.", baseObject.Name), 0);
                                return false;
                            }

                            bool bShowDefaultLinkText;
                            // The out flag is always assigned by the call, so it is passed on
                            // below even when no default text came back.
                            string sDefaultLinkText = BaseOfficeAppPatcher.GetDocumentDefaultLinkText(Application, out bShowDefaultLinkText);
                            if (!string.IsNullOrEmpty(sDefaultLinkText))
                            {
                                // The text is added only when non-empty. The post-execute
                                // hyperlink step reads this key back from ContextItems when
                                // daldaTia.UnitTest is present.
                                wsFilesHandler.ContextItems.Add("daldaTia.DefaultLinkText", sDefaultLinkText);
                            }
                            // This flag is added on every hyperlink run, unlike the default text
                            // above.
                            wsFilesHandler.ContextItems.Add("daldaTia.ShowDefaultLinkText", bShowDefaultLinkText);
                        }

                        // Post-processing runs right after Execute; it checks CommandExecuteStatus
                        // itself, so a cancelled or failed run does nothing there.
                        wsFilesHandler.Execute();
                        // The as cast gives null for handlers without compare options;
                        // Check4ExistingDocumentPreCompare returns early on null options.
                        AddinFilesHandlerPostExecute(wsFilesHandler, baseObject as IWAddinCompareOptions);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are published and shown in an error box but not rethrown, so the
                // caller still gets true.
                WProdCloudLog.PublishException(ExceptionType.InternalException, ex, string.Empty);
                // wsFilesHandler cannot be null here, because the null case returned before the
                // try.
                string strMsg = string.Format(LocalizableResources.ERROR_FILEHANDLER, wsFilesHandler.Name);

                using (EnableThemingInScope enableTheme = new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(strMsg, ex, null, null, true);
                }
            }
            finally
            {
                (ActiveAddinFile as IWAddinFileCache)?.Dispose();
            }

            // True on every path that reaches this point.
            return bRetVal;
        }

        /// <summary>
        /// Implement the post operations for AddinFilesHandler.
        /// </summary>
        /// <param name="wsFilesHandler">the file handler</param>
        private void AddinFilesHandlerPostExecute(IWAddinFilesHandler wsFilesHandler, IWAddinCompareOptions options)
        {
            // Runs only for a completed command that has a selection; each operation branch below
            // walks SelectedFiles from index 0 to Count - 1, so an empty selection does nothing.
            if (wsFilesHandler != null
                && wsFilesHandler.CommandExecuteStatus == IWCommandExecuteStatus.WICommandExecuteStatusCommandExecuteComplete
                && (wsFilesHandler.SelectedFiles != null))
            {
                // Defaults to Continue before the success callback, which receives it by
                // reference.
                IWEnumCallbackStatusType cbStatus = IWEnumCallbackStatusType.WICallbackStatusContinue;
                // g_objWSExtensibility is used here with the same null check that the pre-execute
                // call has.
                g_objWSExtensibility?.Fire_CommandPostExecuteSucceeded(wsFilesHandler, ref cbStatus);

                // Only compare and combine fill this, and only they reach the caption update at
                // the end.
                object objCompDoc = null;
                if (wsFilesHandler.AttemptFileOperation == IWEnumAttemptFileOperation.WIAttemptFileOperationCompareDocument)
                {
                    // Documents taking part in the compare are registered as opened before the
                    // comparison runs.
                    Check4ExistingDocumentPreCompare(wsFilesHandler, options);
                    objCompDoc = BaseOfficeAppPatcher.CompareDocument(Application, g_objWSExtensibility, options);
                    // Added after Check4ExistingDocumentPreCompare, which may already have put the
                    // same key with true when both sides share a DocNum.
                    wsFilesHandler.ContextItems.Add("daldaTia.NoVersionPrompts", false);
                }
                else if (wsFilesHandler.AttemptFileOperation == IWEnumAttemptFileOperation.WIAttemptFileOperationCombineDocument)
                {
                    Check4ExistingDocumentPreCompare(wsFilesHandler, options);
                    objCompDoc = BaseOfficeAppPatcher.CombineDocument(Application, g_objWSExtensibility, options);
                    wsFilesHandler.ContextItems.Add("daldaTia.NoVersionPrompts", false);
                }
                else if (wsFilesHandler.AttemptFileOperation == IWEnumAttemptFileOperation.WIAttemptFileOperationCompare)
                {
                    // Each selected file is compared one by one against the current document
                    // context.
                    IWAddinFiles compFiles = wsFilesHandler.SelectedFiles;
                    for (int iFileIndex = 0; iFileIndex < compFiles.Count; iFileIndex++)
                    {
                        IWAddinFile compFile = compFiles.ItemByIndex(iFileIndex);
                        // Each file is recorded as opened before the compare-merge, then watched
                        // for closing after it, in that order per file.
                        Add2OpenedFiles(compFile);
                        BaseOfficeAppPatcher.CompareMergeDocument(Application, g_objWSExtensibility, compFile, wsFilesHandler.AttemptFileOperation);
                        MonitorFiles2Close(compFile);
                    }
                    // Added once after the loop, not once per file.
                    wsFilesHandler.ContextItems.Add("daldaTia.NoVersionPrompts", false);
                }
                else if (wsFilesHandler.AttemptFileOperation == IWEnumAttemptFileOperation.WIAttemptFileOperationInsertOrUpdate)
                {
                    // Every selected file is inserted and then watched for closing.
                    IWAddinFiles objInsertFiles = wsFilesHandler.SelectedFiles;
                    for (int iFileIndex = 0; iFileIndex < objInsertFiles.Count; iFileIndex++)
                    {
                        IWAddinFile objInsertFile = objInsertFiles.ItemByIndex(iFileIndex);
                        BaseOfficeAppPatcher.InsertFile(Application, objInsertFile, wsFilesHandler.AttemptFileOperation);
                        MonitorFiles2Close(objInsertFile);
                        // Ordinal, case-insensitive comparison, so ".pdf" and ".PDF" both match;
                        // matching inserted files are also queued for deletion through
                        // AddFiles2Del.
                        if (string.Compare(objInsertFile.Extension, ".PDF", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            AddFiles2Del(objInsertFile);
                        }
                    }
                }
                else if (wsFilesHandler.AttemptFileOperation == IWEnumAttemptFileOperation.WIAttemptFileOperationInsertHyperLink ||
                    wsFilesHandler.AttemptFileOperation == IWEnumAttemptFileOperation.WIAttemptFileOperationCopyWSURL ||
                    wsFilesHandler.AttemptFileOperation == IWEnumAttemptFileOperation.WIAttemptFileOperationCreateEmailShortcut)
                {
                    // The same loop serves hyperlink insertion, copying the URL and creating an
                    // email shortcut; AttemptFileOperation tells InsertHyperLink which one to do.
                    IWAddinFiles objInsertFiles = wsFilesHandler.SelectedFiles;
                    for (int iFileIndex = 0; iFileIndex < objInsertFiles.Count; iFileIndex++)
                    {
                        // When the test condition holds, the same DefaultLinkText is applied to
                        // every selected file alike.
                        IWAddinFile objInsertFile = objInsertFiles.ItemByIndex(iFileIndex);
                        //We should set link text to the entered value, since the default value was set at HandleInsertHyperLink
                        if (ContextItems.ObjectByName("daldaTia.UnitTest") != null
                            && !string.IsNullOrEmpty((string)ContextItems.ObjectByName("daldaTia.DefaultLinkText")))
                        {
                            objInsertFile.LinkDisplayText = (string)ContextItems.ObjectByName("daldaTia.DefaultLinkText");
                        }
                        // Unlike the insert and picture branches, hyperlink files are not passed
                        // to MonitorFiles2Close.
                        BaseOfficeAppPatcher.InsertHyperLink(Application, g_objWSExtensibility, objInsertFile, wsFilesHandler.AttemptFileOperation);
                    }
                }
                else if (wsFilesHandler.AttemptFileOperation == IWEnumAttemptFileOperation.WIAttemptFileOperationInsertPicture ||
                    wsFilesHandler.AttemptFileOperation == IWEnumAttemptFileOperation.WIAttemptFileOperationInsertThumbnail ||
                    wsFilesHandler.AttemptFileOperation == IWEnumAttemptFileOperation.WIAttemptFileOperationCopyThumbnail)
                {
                    // Covers picture insertion, thumbnail insertion and thumbnail copy, told apart
                    // by AttemptFileOperation.
                    IWAddinFiles objInsertFiles = wsFilesHandler.SelectedFiles;
                    for (int iFileIndex = 0; iFileIndex < objInsertFiles.Count; iFileIndex++)
                    {
                        IWAddinFile objInsertFile = objInsertFiles.ItemByIndex(iFileIndex);
                        BaseOfficeAppPatcher.InsertPicture(Application, objInsertFile, wsFilesHandler.AttemptFileOperation);
                        MonitorFiles2Close(objInsertFile);
                    }
                }
                //Post Operation
                if (objCompDoc != null)
                {
                    // The full name of the comparison result is looked up first, so the window
                    // caption can be set before the COM reference is released.
                    string compareDocPath = BaseOfficeAppPatcher.GetDocumentFullName(Application, WOptions, objCompDoc);
                    UpdateWindowCaption(objCompDoc, compareDocPath);
                    // The result document's COM reference is released once its caption has been
                    // set.
                    ComUtil.ComRelease(objCompDoc);
                }
            }
        }           

        /// <summary>
        /// Does nothing when either argument is null; otherwise it records compare documents as
        /// opened and marks the run when both sides are the same WDocument.
        /// </summary>
        private void Check4ExistingDocumentPreCompare(IWAddinBaseInterface wsFilesHandler, IWAddinCompareOptions options)
        {
            if (wsFilesHandler == null || options==null)
                return;

            // destination Both sets both flags, Original sets only the first, and any other value
            // sets only the second.
            bool bMonitorOriginalFile = false;
            bool bMonitorRevisedFile = false;
            if (options.destination == WordCompareDestination.wdCompareDestinationBoth)
                bMonitorOriginalFile = bMonitorRevisedFile = true;
            else if (options.destination == WordCompareDestination.wdCompareDestinationOriginal)
                bMonitorOriginalFile = true;
            else
                bMonitorRevisedFile = true;

            // Each flag leads to an Add2OpenedFiles call on one of the two compare documents.
            if (bMonitorOriginalFile)
                Add2OpenedFiles(options.RevisedDocument);
            
            if (bMonitorRevisedFile)
                Add2OpenedFiles(options.OriginalDocument);
            //In addition, we have to consider when the options.RevisedDocument dociment id and options.OriginalDocument document id are the same. 
            //for example, both of them are unsaved or both of them are from a registered pdf file.
            IWDocument revisedDoc = options.RevisedDocument?.WDocument;
            // The null-conditional reads let either side be missing or have no WDocument; then no
            // flag is added.
            if (revisedDoc != null)
            {
                IWDocument originalDoc = options.OriginalDocument?.WDocument;
                // Equal DocNum values put NoVersionPrompts true into the handler's context items.
                if(originalDoc!=null && revisedDoc.DocNum == originalDoc.DocNum)
                    wsFilesHandler.ContextItems.Add("daldaTia.NoVersionPrompts", true);
            }
        }

        /// <summary>
        /// Returns true whenever baseObject is an IWAddinFileHandler, whatever happens afterwards;
        /// otherwise false with returnAddinFile null. Canceled is set only on the disabled and
        /// executed paths.
        /// </summary>
        private bool IsWSFileHandler(IWAddinBaseInterface baseObject, string fileName, out IWAddinFile returnAddinFile, ref bool Canceled)
        {
            // Stays false only when the cast fails; the early return below still reports true.
            bool bRetVal = false;
            returnAddinFile = null;
            IWAddinFileHandler wsFileHandler = baseObject as IWAddinFileHandler;
            if (wsFileHandler != null)
            {
                // The listed operations (SaveAs, Unknown, CloseAndNew, CloseAll, NewBasedOn, New)
                // skip the save check; any other operation needs IsSaveAllowed to be true.
                bRetVal = true;
                //No document to save or create new document or new based on template
                //so, we should continue
                if (wsFileHandler.AttemptFileOperation != IWEnumAttemptFileOperation.WIAttemptFileOperationSaveAs
                && wsFileHandler.AttemptFileOperation != IWEnumAttemptFileOperation.WIAttemptFileOperationUnknown
                && wsFileHandler.AttemptFileOperation != IWEnumAttemptFileOperation.WIAttemptFileOperationCloseAndNew
                && wsFileHandler.AttemptFileOperation != IWEnumAttemptFileOperation.WIAttemptFileOperationCloseAll
                && wsFileHandler.AttemptFileOperation != IWEnumAttemptFileOperation.WIAttemptFileOperationNewBasedOn
                && wsFileHandler.AttemptFileOperation != IWEnumAttemptFileOperation.WIAttemptFileOperationNew
                && !BaseOfficeAppPatcher.IsSaveAllowed(Application,true))

                {
                    // Returns with returnAddinFile still null and Canceled unchanged.
                    Log.Debug("return:interface is true, but there is no opened document.", 0);
                    return bRetVal;
                }
                try
                {
                    // A handler file with an empty FullName is treated like a missing one and
                    // replaced with the file found by fileName.
                    returnAddinFile = wsFileHandler.ActiveFile;
                    if (returnAddinFile == null || string.IsNullOrEmpty(returnAddinFile.FullName))
                    {
                        returnAddinFile = GetOrAddWAddinFile(null, fileName);
                    }
                    // The resolved file is written back so Execute works on it.
                    wsFileHandler.ActiveFile = returnAddinFile;

                    //// if command is disabled, pass the IM command to MSO document's default handler
                    //// Presenting IM UI without enabling IM commands leads to buggy and unacceptable
                    //// behaviour.

                    if (!wsFileHandler.Enabled)
                    {
                        Log.Debug(string.Format("return : interface is true, but command {0} is disabled", baseObject.Name), 0);
                        // Here a disabled command sets Canceled true, unlike the multi-file path,
                        // which only sets cancelDefault.
                        Canceled = true;
                    }
                    else
                    {
                        // No extensibility pre-execute callback is raised on this path before
                        // Execute.
                        Canceled = false;
                        wsFileHandler.Execute();

                        // On completion the file is read back from the handler, so the caller
                        // receives the file as it is after Execute.
                        if (wsFileHandler.CommandExecuteStatus == IWCommandExecuteStatus.WICommandExecuteStatusCommandExecuteComplete)
                        {
                            returnAddinFile = wsFileHandler.ActiveFile;
                        }
                        else if (wsFileHandler.CommandExecuteStatus == IWCommandExecuteStatus.WICommandExecuteStatusCommandExecuteFailed)
                        {
                            // A failure is only logged; returnAddinFile keeps the file resolved
                            // before Execute.
                            Log.Debug(string.Format("return : interface is true, but command {0} failed", baseObject.Name), 0);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is published and shown, not rethrown; returnAddinFile keeps
                    // whatever was set before it occurred.
                    WProdCloudLog.PublishException(ExceptionType.InternalException, ex, string.Empty);
                    string strMsg = string.Format(LocalizableResources.ERROR_FILEHANDLER, wsFileHandler.Name);

                    using (EnableThemingInScope enableTheme = new EnableThemingInScope(true))
                    {
                        iwErrorBox.Show(strMsg, ex, null, null, true);
                    }

                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Returns true whenever baseObject is an IWAddinFooter, even with no open document or
        /// after a caught exception; the footer is written only when Execute completes.
        /// </summary>
        private bool IsWSInsertFooter(IWAddinBaseInterface baseObject, ref bool Canceled, ref bool cancelDefault)
        {
            bool bRetVal = false;
            IWAddinFooter wsInsertHeaderFooter = baseObject as IWAddinFooter;
            if (wsInsertHeaderFooter != null)
            {
                bRetVal = true;
                IWAddinFile addinFile = null;
                try
                {
                    // With no document, it returns true with Canceled and cancelDefault unchanged;
                    // the finally block still runs with addinFile null.
                    if (BaseOfficeAppPatcher.GetDocumentCount(Application,false, true) == 0)
                    {
                        Log.Debug("return : interface is true, but there is no opened document.", 0);
                        return bRetVal;
                    }

                    // The handler's own file wins; only a missing one is looked up and assigned
                    // back to the handler.
                    addinFile = wsInsertHeaderFooter.ActiveFile;
                    if (addinFile == null)
                    {
                        //Search the active Document
                        GetActiveDocument4WAddinFile(WOptions, ref addinFile, false);
                        wsInsertHeaderFooter.ActiveFile = addinFile;
                    }

                    //// if command is disabled, pass the IM command to MSO document's default handler
                    //// Presenting IM UI without enabling IM commands leads to buggy and unacceptable
                    //// behaviour.

                    if (!wsInsertHeaderFooter.Enabled)
                    {
                        // A disabled command hands control back to the host's built-in command and
                        // leaves Canceled unchanged.
                        cancelDefault = false;
                    }
                    else
                    {
                        //Activate our client that is going to handle the command.
                        cancelDefault = true;
                        Canceled = false;
                        wsInsertHeaderFooter.Execute();

                        // A cancelled run sets Canceled but keeps cancelDefault true, so the
                        // host's built-in command does not run either.
                        if (wsInsertHeaderFooter.CommandExecuteStatus == IWCommandExecuteStatus.WICommandExecuteStatusCommandCancel)
                        {
                            Canceled = true;
                        }
                        else if (wsInsertHeaderFooter.CommandExecuteStatus == IWCommandExecuteStatus.WICommandExecuteStatusCommandExecuteComplete &&
                                wsInsertHeaderFooter.ActiveFile?.Object != null)
                        {
                            // The footer is written only for a completed run whose active file has
                            // an underlying document object; the using block disposes the wrapper
                            // afterwards.
                            using (IWOfficeDocument objDoc = WOfficeDocumentFactory.CreateOfficeDocument(wsInsertHeaderFooter.ActiveFile.Object, Application))
                            {
                                if (objDoc != null)
                                {
                                    // The footer text is inserted or updated first, then the
                                    // footer is opened for editing.
                                    objDoc.InsertOrUpdateFooter(wsInsertHeaderFooter.FooterString, false, true);
                                    objDoc.EditFooter();
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are published and shown; the finally block disposes the file whether
                    // or not it was looked up here.
                    WProdCloudLog.PublishException(ExceptionType.InternalException, ex, string.Empty);
                    string strMsg = string.Format(LocalizableResources.ERROR_FILEHANDLER, wsInsertHeaderFooter.Name);

                    using (EnableThemingInScope enableTheme = new EnableThemingInScope(true))
                    {
                        iwErrorBox.Show(strMsg, ex, null, null, true);
                    }
                }
                finally
                {
                    (addinFile as IWAddinFileCache)?.Dispose();
                }
            }
            // True for any IWAddinFooter, false only when the cast failed.
            return bRetVal;
        }

        /// <summary>
        /// Support the insert field command from the right panel and Metadata.
        /// Return true if this command is handled; false otherwise.
        /// The ribbon id is the field prefix followed by the profile attribute name.
        /// </summary>
        /// <param name="ribbonID"></param>
        /// <returns></returns>
        private bool HandleInsertField(string ribbonID)
        {
            // True as soon as the prefix matches, even when no document or Word document is found
            // and nothing is inserted.
            bool bRetVal = false;

            // The prefix test is case-sensitive; a null ribbonID would throw here.
            if (ribbonID.StartsWith("daldaTia.Field."))
            {
                bRetVal = true;

                //The message handler CommandManager_Fire_Ribbon_Invoke_Metadata->ParseMetadata
                //already fills the UI dialogue's ContextItems with the active file's profile attributes.
                //The question here is: we actually need prepare the context items for insert field, because 
                //it should be only the the cursor proving the structured tag need extracting the custom 
                //metdata. Within RequestMetadata->ParseMetadata, it currently uses the first selected one as default.
                IWAddinFile addinFile = GetOrAddWAddinFile(null, string.Empty, true);
                // A null result means there is no file to insert into, and the method still
                // returns true.
                if (addinFile != null)
                {
                    //// get the open document
                    IWOfficeDocument officeDoc = (addinFile as IWAddinFileCache).CachedOfficeDocument;
                    // The cached office document is used and then disposed through
                    // DisposeCachedOfficeDocument after the insert.
                    if (officeDoc != null)
                    {
                        IWWordDocument wordDoc = officeDoc as IWWordDocument;
                        // Replace removes every occurrence of the prefix, not just the leading
                        // one. For example, "daldaTia.Field.X" becomes "X", which is then
                        // converted to a WSProfileAttributeID.
                        WSProfileAttributeID atrID = MiscUtility.ToEnum<WSProfileAttributeID>(ribbonID.Replace("daldaTia.Field.", string.Empty));
                        wordDoc.InsertCustomDocumentPropertyInFooter(atrID, addinFile.WDocument);
                        (addinFile as IWAddinFileCache).DisposeCachedOfficeDocument();
                    }
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Prepares any command object for a run. getOptions false leaves its existing Options in
        /// place, and getCachedOptions true takes optionsCache instead of the server options. A
        /// null object is ignored.
        /// </summary>
        internal void SetBaseInterface(ref IWAddinBaseInterface3 baseObject, bool getOptions = true, bool getCachedOptions = false)
        {
            if (baseObject != null)
            {
                // The status is reset first, so a status left over from an earlier run cannot be
                // mistaken for this run's result when it is checked after Execute.
                baseObject.CommandExecuteStatus = IWCommandExecuteStatus.WICommandExecuteStatusUnknown;
                baseObject.IntegratedApplication = OfficeApplication;
                baseObject.ApplicationObject = Application;
                baseObject.ApplicationName = _APPLICATION_NAME;
                // The shared ContextItems is assigned before Initialize, which is later called
                // with the same collection.
                baseObject.ContextItems = ContextItems;
                if (getOptions)
                {
                    if (getCachedOptions)
                    {
                        // pass the cached options
                        baseObject.Options = optionsCache.Options;
                    }
                    else
                        baseObject.Options = ServerMgr.Options;
                }
                // refresh all loaded files (refresh files to support Autosave feature of SDS)
                baseObject.Initialize(ContextItems);
                //Because the commands are built here, and they do not exist in any plugin(nWCommandMgrs).
                //Command Mgr doesn't know where to find the help file path.
                baseObject.HelpFile = "Work_for_Office.html";
            }
        }

        /// <summary>
        /// Clears the close-file fields so a reused command starts without the previous file, name,
        /// save disposition or returned document; any other object type is left as it is.
        /// </summary>
        internal void ResetCloseFileProperties(ref IWAddinBaseInterface3 baseObject)
        {
            if (baseObject is IWAddinCloseFile closeFile)
            {
                closeFile.ActiveFile = null;
                closeFile.FileName = null;
                closeFile.FileSaveDisposition = IWEnumSaveDisposition.WISaveDispositionUnknown;
                closeFile.ReturnWDocument = null;
            }
        }

        /// <summary>
        /// Returns every save-as setting to its unset value (unknown lock option, index 0, null or
        /// empty types) for reuse; objects that are not IWAddinSaveDocument are untouched.
        /// </summary>
        private void ResetSaveFileProperties(ref IWAddinBaseInterface3 baseObject)
        {
            if (baseObject is IWAddinSaveDocument saveFile)
            {
                saveFile.FileLockOption = IWEnumFileLockOption.WIFileLockOptionUnknown;
                saveFile.NativeSaveAsTypeIndex = 0;
                saveFile.NativeSaveAsTypeExtensions = null;
                saveFile.NativeFileType = string.Empty;
                saveFile.NativeSaveAsTypes = null;
                saveFile.VirtualDocument = null;
                saveFile.EnableSaveAsTypeSelection = false;
                saveFile.UseFileNameAsDescription = false;
            }
        }

        /// <summary>
        /// Drops both compare documents so a later compare cannot reuse the previous pair.
        /// </summary>
        private void ResetCompareFileProperties(ref IWAddinBaseInterface3 baseObject)
        {
            if (baseObject is IWAddinCompareOptions compareFile)
            {
                compareFile.OriginalDocument = null;
                compareFile.RevisedDocument = null;
            }
        }

        /// <summary>
        /// Clears only the active file of a single-file handler.
        /// </summary>
        private void ResetAddinFileHandler(ref IWAddinBaseInterface3 baseObject)
        {
            if (baseObject is IWAddinFileHandler)
            {
                var fileHandler = baseObject as IWAddinFileHandler;
                fileHandler.ActiveFile = null;
            }
        }

        /// <summary>
        /// Clears the active file, so IsWSFilesHandler looks up the active document again on the
        /// next run.
        /// </summary>
        private void ResetAddinFilesHandler(ref IWAddinBaseInterface3 baseObject)
        {
            if (baseObject is IWAddinFilesHandler)
            {
                var FilesHandler = baseObject as IWAddinFilesHandler;
                FilesHandler.ActiveFile = null;
            }
        }

        /// <summary>
        /// Clears both the file and the footer text, so a later run cannot write the previous
        /// footer.
        /// </summary>
        private void ResetFooterHandler(ref IWAddinBaseInterface3 baseObject)
        {
            if (baseObject is IWAddinFooter)
            {
                var footerHandler = baseObject as IWAddinFooter;
                footerHandler.ActiveFile = null;
                footerHandler.FooterString = string.Empty;
            }            
        }

        /// <summary>
        /// Clears the file, the file name and the returned document of a save-and-sync command.
        /// </summary>
        private void ResetAddinSavenSync(ref IWAddinBaseInterface3 baseObject)
        {
            if (baseObject is IWAddinSavenSync)
            {
                var savenSync = baseObject as IWAddinSavenSync;
                savenSync.ActiveFile = null;
                savenSync.FileName = string.Empty;
                savenSync.ReturnWDocument = null;
            }
        }

        /// <summary>
        /// Generic path for commands without a specialised handler. It returns true only when the
        /// command is enabled and was executed, whatever the resulting status; it returns false
        /// when the object is null, disabled or cancelled by pre-execute.
        /// </summary>
        private bool HandleBaseInterface(IWAddinBaseInterface3 baseObject, ref bool Cancel, ref bool CancelDefault)
        {
            bool bRetVal = false;

            // Always takes the live server options, not the cache, and resets the status before
            // Execute.
            SetBaseInterface(ref baseObject, true, false);

            if (baseObject == null)
            {
                // SetBaseInterface ignores null, so the null check can come after it.
                return false;
            }

            //// if command is disabled, pass the IM command to MSO document's default handler
            //// Presenting IM UI without enabling IM commands leads to buggy and unacceptable
            //// behaviour.

            if (!baseObject.Enabled)
            {
                // A disabled command returns false with Cancel unchanged and lets the host's
                // default run.
                CancelDefault = false; //do nothing
            }
            else
            {
                //Activate our client that is going to handle the command.
                CancelDefault = true;
                Cancel = false;
                // Starts as Continue, so the command runs when no extensibility object is
                // registered.
                IWEnumCallbackStatusType cbStatus = IWEnumCallbackStatusType.WICallbackStatusContinue;
                object oReturnErrDetails = null;
                if (g_objWSExtensibility != null)
                {
                    // In this path, as in the files handler, a Cancel returned by pre-execute
                    // stops Execute.
                    g_objWSExtensibility.Fire_CommandPreExecute(baseObject, ref oReturnErrDetails, ref cbStatus);
                }
                if (cbStatus == IWEnumCallbackStatusType.WICallbackStatusCancel)
                {
                    // Cancel by a listener restores the host default, marks the command cancelled,
                    // and skips Execute and UpdateGlobalCache.
                    CancelDefault = false;
                    Cancel = true;
                    Log.Debug(string.Format("the command {0} has been cancelled by caller.", baseObject.Name), 0);
                    return false;
                }
                // Execute runs after the cancel check, so a pre-execute cancel never reaches it.
                baseObject.Execute();

                if (baseObject.CommandExecuteStatus == IWCommandExecuteStatus.WICommandExecuteStatusCommandExecuteComplete)
                {
                    // when report a problem failed, it might return execute fail
                    // then, we should not disble releation menu command
                    _bEnableInvokeBuildInOp = false;
                }
                else if (baseObject.CommandExecuteStatus == IWCommandExecuteStatus.WICommandExecuteStatusCommandCancel)
                {
                    // A cancel status only sets Cancel; CancelDefault stays true.
                    Cancel = true;
                }

                // Runs for every executed command, whether it completed, was cancelled or failed.
                UpdateGlobalCache(baseObject);

                // Set after Execute whatever its status, so a failed run still reports true.
                bRetVal = true;
            }
            // The pre-execute cancel returns before this line and writes its own log entry.
            Log.Debug(string.Format("command : {0} return : {1}", baseObject.Name, (bRetVal ? "true" : "false")), 0);
            return bRetVal;
        }

        /// <summary>
        /// Event handler for a command failure: it passes the error and the UI object from the
        /// event args to the post-execute-failed callback, starting from the status the args carry.
        /// Null args are ignored.
        /// </summary>
        private void BaseObject_ExecuteFailed(object sender, WCommandExceptionCallbackEventArgs e)
        {
            if (e == null)
                return;

            IWEnumCallbackStatusType cbStatus = e.CommandCallbackStatus;
            object oReturnErrDetails = e.UI;
            //Fire post extensibility for failure
            g_objWSExtensibility.Fire_CommandPostExecuteFailed(sender as IWAddinBaseInterface, e.Error, ref oReturnErrDetails, ref cbStatus);
            Log.Debug(string.Format("{0} failed", (sender as IWAddinBaseInterface).Name), 0);
        }
        /// <summary>
        /// Picks the success-callback overload from the event data in order: a non-empty task list,
        /// then a non-empty task config file, then a task command, otherwise the plain overload.
        /// For example, an empty list together with a config file name takes the second branch.
        /// </summary>
        private void BaseObject_ExecuteSucceeded(object sender, WCommandCallbackEventArgs e)
        {
            if (e == null)
                return;
            IWEnumCallbackStatusType cbStatus = e.CommandCallbackStatus;
            ArrayList AppCmdList = e.TaskList;
            string TaskCfgFile = e.TaskConfigFile;
            IWCommand TaskCommand = e.TaskCommand;
            if (AppCmdList != null && AppCmdList.Count > 0)
            {
                //Fire post extensibility for success
                g_objWSExtensibility.Fire_CommandPostExecuteSucceeded((sender as IWAddinBaseInterface), ref cbStatus, out AppCmdList);
                // AppCmdList is an out argument, so the count logged here is the list returned by
                // the callback, not the one from the event.
                Log.Debug(string.Format("{0} succeeded and cmdList count is {1}", (sender as IWAddinBaseInterface).Name, AppCmdList.Count), 0);
            }
            else if (!string.IsNullOrEmpty(TaskCfgFile))
            {
                //Fire post extensibility for success
                g_objWSExtensibility.Fire_CommandPostExecuteSucceeded((sender as IWAddinBaseInterface), ref cbStatus, out TaskCfgFile);
                // The logged config file name is the value the callback returned through out.
                Log.Debug(string.Format("{0} succeeded and taskConfigFile is {1}", (sender as IWAddinBaseInterface).Name, TaskCfgFile), 0);
            }
            else if (TaskCommand != null)
            {
                //Fire post extensibility for success
                g_objWSExtensibility.Fire_CommandPostExecuteSucceeded((sender as IWAddinBaseInterface), ref cbStatus, out TaskCommand);
                // The command name logged is the one returned by the callback through out.
                Log.Debug(string.Format("{0} succeeded and taskCommand is {1}", (sender as IWAddinBaseInterface).Name, TaskCommand.Name), 0);
            }
            else
            {
                //Fire post extensibility for success
                g_objWSExtensibility.Fire_CommandPostExecuteSucceeded((sender as IWAddinBaseInterface), ref cbStatus);
                // Reached when the args carry no task list, config file or command.
                Log.Debug(string.Format("{0} succeeded", (sender as IWAddinBaseInterface).Name), 0);
            }
        }
    }
}
