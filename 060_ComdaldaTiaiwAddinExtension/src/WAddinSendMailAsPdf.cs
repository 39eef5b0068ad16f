/*
 * Runs a document audit command for a send-mail action on the given document, after letting a
 * plug-in host cancel it. SendDocument first offers the active Office document and its profile to
 * the plug-in as a send-copy action. If the plug-in cancels, the command is marked aborted and
 * returns -1. Otherwise the audit command runs on a copy of the context items with the document
 * selected, and the shared utility updates this command from it. Exceptions mark the command in
 * error, are logged and shown, and leave -1 as the return.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using daldaTia.IWInterfaces;

using daldaTia.iwCommands;
using Com.daldaTia.IWAddinInterfaces;

using daldaTia.iwObjects;
using daldaTia.Common.Properties;
using daldaTia.Work.Tools;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    [ComVisible(true),
        Guid("5158484C-3ECD-4532-A57E-5160AD385B41"),
        ProgId("Com.daldaTia.iwAddinExtension.WAddinSendMailAsPdf"),
        ClassInterface(ClassInterfaceType.None),
        DefaultMember("Name")]
    public class WAddinSendMailAsPdf : WAddinSendLink
    {        
        /// <summary>
        /// Unlike WAddinSendMail, this constructor sets no label, menu text or tip.
        /// </summary>
        public WAddinSendMailAsPdf()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinSendMailAsPdf";
            AttemptFileOperation = IWEnumAttemptFileOperation.ecmSendMailLinkAsPDF;            
        }
       
        protected override long SendDocument(IWDocument wDoc)
        {
            long lRet = -1;            
            try
            {
                #region Plugin action: Send copy    
                if (WPlugInHost.ThisHost != null)
                {
                    WOfficeEventArgs args = new WOfficeEventArgs
                    {
                        OfficeDocument = ActiveFile.Object,
                        DocumentProfile = wDoc != null ? WDocumentProfile.Parse(wDoc) : null,
                        ServerName = wDoc?.Server?.Display_name
                    };

                    WPlugInHost.ThisHost.OnAction(WOfficePlugInHost.SupportedActions.SendCopy, args);
                    // On cancel nothing has been written to disk here, so there is no temp file to
                    // remove.
                    if (args.Cancel)
                    {
                        Log.Debug("Plug-in cancelled the operation");
                        CommandExecuteStatus = IWCommandExecuteStatus.ecmAbortCommand;
                        return -1;
                    }
                }
                #endregion

                // Read after the plug-in step, unlike WAddinSendMail, which reads it at entry.
                IWEnumConnectionMode connMode = ConnectionMode;

                WDocAuditCmd histCmd = new WDocAuditCmd();

                WContextItems historyContextItems = new WContextItems();
                historyContextItems.Append(ContextItems);
                
                historyContextItems.Add("daldaTia.SelectedWObject", wDoc);
                historyContextItems.Add("ApplicationName", ApplicationName);
                
                // An audit trail type already supplied in the context items is kept. Send-mail is
                // only the default.
                if (historyContextItems.ObjectByName("daldaTia.AuditTrailType") == null)
                {
                    historyContextItems.Add("daldaTia.AuditTrailType", IWDocumentHistoryType.ecmSendMailHistoryType);
                }
                
                // UI visibility and options are copied from this command. Options is assigned
                // after Initialize.
                histCmd.IsUIVisible = IsUIVisible;
                histCmd.Initialize(historyContextItems);
                histCmd.Options = this.Options;
                lRet = histCmd.Execute();
                // The connection mode passed here is the one read just before the audit command
                // ran.
                _miscUtil.UpdateCommandCommonPropertiesPostExecute(this, histCmd, connMode);
            }
            catch (Exception exp)
             {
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
