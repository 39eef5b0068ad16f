/*
 * Sends a copy of the active document as a mail attachment. SendDocument first saves a copy of the
 * open document to the mail document's temp path. It then lets a plug-in host inspect or cancel
 * the attachment. Finally it runs a send-copy command on a copy of the context items with the mail
 * document selected, and updates this command from it through the shared utility. A failed copy or
 * a plug-in cancel marks the command aborted and returns -1. An exception marks it in error and
 * shows an error box.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

using daldaTia.IWInterfaces;

using daldaTia.iwCommands;
using Com.daldaTia.IWAddinInterfaces;

using daldaTia.iwObjects;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.Work.Tools;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    [ComVisible(true),
        Guid("8822FEEC-15E2-43A7-A1BA-DC934B0FE87D"),
        ProgId("Com.daldaTia.iwAddinExtension.WAddinSendMail"),
        ClassInterface(ClassInterfaceType.None),
        DefaultMember("Name")]
    public class WAddinSendMail : WAddinSendLink
    {        
        /// <summary>
        /// Uses the same attempted file operation value as WAddinSendMailAsPdf, with its own label,
        /// menu text and tip.
        /// </summary>
        public WAddinSendMail()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinSendMail";            
            AttemptFileOperation = IWEnumAttemptFileOperation.ecmSendMailLinkAsPDF;
            Description = Supertip = LocalizableResources.SUPERTIP_SENDWSMAIL;
            Label = LocalizableResources.LABEL_SENDCOPY;
            MenuText = LocalizableResources.LABEL_SENDCOPY;
        }
       
        protected override long SendDocument(IWDocument wDoc)
        {
            long lRet = -1;
            
            // The connection mode is captured at entry and passed to the post-execute update after
            // sending.
            IWEnumConnectionMode connMode = ConnectionMode;
            
            try
            {
                WMailDocument mailDoc = new WMailDocument(wDoc);
                #region 1. save document to temp file.

                // A failed copy shows a stop box only when UI is visible and no unit-test marker
                // is set.
                if (!BaseOfficeAppPatcher.SaveDocumentCopyAs(ApplicationObject, ActiveFile.Object, mailDoc.MailFilePath))
                {
                    Log.TraceExit("failed to save as copy for attachment, abort.");

                    if (IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                    {
                        iwMessageBox.Show(LocalizableResources.IDS_SAVEASCOPY_FAILED, LocalizableResources._WORKSITE,
                            MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                    CommandExecuteStatus = IWCommandExecuteStatus.ecmAbortCommand;
                    return -1;
                }                
                #endregion

                #region Plugin action: Send attachment
                // Without a plug-in host, the send goes ahead directly. The profile and server
                // name given to the plug-in are null when wDoc is null.
                if (WPlugInHost.ThisHost != null)
                {
                    WSendAttachmentEventArgs args = new WSendAttachmentEventArgs
                    {
                        OfficeDocument = ActiveFile.Object,
                        DocumentProfile = wDoc != null ? WDocumentProfile.Parse(wDoc) : null,
                        AttachmentFilePath = mailDoc.MailFilePath,
                        ServerName = wDoc?.Server?.Display_name
                    };

                    WPlugInHost.ThisHost.OnAction(WOfficePlugInHost.SupportedActions.SendAttachment, args);
                    if (args.Cancel)
                    {
                        // The temp file is removed before returning on cancel. A delete failure is
                        // only logged.
                        try
                        {
                            System.IO.File.Delete(mailDoc.MailFilePath);
                        }
                        catch (Exception exc)
                        {
                            WProdCloudLog.PublishException(ExceptionType.DebugException, exc,
                                $"delete temp file {mailDoc.MailFilePath}");
                        }
                        Log.Debug("Plug-in cancelled the operation");
                        CommandExecuteStatus = IWCommandExecuteStatus.ecmAbortCommand;
                        return -1;
                    }
                }
                #endregion


                WContextItems sendCopyContextItems = new WContextItems();
                sendCopyContextItems.Append(ContextItems);
                // The selected object is the WMailDocument wrapping wDoc and its temp file path,
                // not wDoc itself.
                sendCopyContextItems.Add("daldaTia.SelectedWObject", mailDoc);
                sendCopyContextItems.Add("daldaTia.SendLatestVersion", false);
                sendCopyContextItems.Add("ApplicationName", ApplicationName);
                
                WSendCopyCmd sendCopyCmd = new WSendCopyCmd
                {
                    ContextItems = sendCopyContextItems,
                    SelectionType = IWEnumSelectionType.ecmSingleSelection,
                    Options = Options
                };
                
                lRet = sendCopyCmd.Execute();
                // The shared utility updates this command from sendCopyCmd, using the connection
                // mode captured at entry.
                _miscUtil.UpdateCommandCommonPropertiesPostExecute(this, sendCopyCmd, connMode);

                // These keys are removed from sendCopyContextItems only, and the command's ContextItems stay
                // unchanged.
                sendCopyContextItems.RemoveByName("daldaTia.SelectedWObject");
                sendCopyContextItems.RemoveByName("daldaTia.SendLatestVersion");

                try
                {
                    // Deletion runs whatever lRet is. A delete failure is only logged and does not
                    // change the return value.
                    System.IO.File.Delete(mailDoc.MailFilePath);
                }
                catch (Exception e)
                {
                    WProdCloudLog.PublishException(ExceptionType.DebugException, e,
                        $"delete temp file {mailDoc.MailFilePath}");
                }

            }
            catch (Exception exp)
            {
                // lRet still holds -1 if the exception came before the send command returned.
                CommandExecuteStatus = IWCommandExecuteStatus.ecmError;
                WProdCloudLog.PublishException(ExceptionType.DebugException, exp);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(LocalizableResources.E_ING_SEND_COPY_FAILURE, exp);
                }
            }
            return lRet;
        } 
    }
}
