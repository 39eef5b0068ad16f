// Base of the grant edit/view access commands, which the owner runs from the link in a
// request-access e-mail: the people who asked ("IManExt.Editors" for edit, "IManExt.Viewers" for
// view) get access through the share command, which starts co-authoring first when the
// document isn't shared yet.
using System;
using System.Reflection;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    public abstract class GrantAccessCmdImpl : CoAuthorCommandImpl
    {
        /// <summary>Enabled for a document nobody else holds: not checked out, or co-authored by me.</summary>
        public override void Update()
        {
            Status = IWORK_MGDCMD_STATUS.IWORK_MGDCMD_STATUS_DISABLED;
            try
            {
                if (WContext.IsOffSiteMode())
                    return;
                IfIWorkDocument doc = GetSelectedDocument(WContext);
                if (doc == null || !OfficeInspector.IsCoAuthoringSupported(doc.FileExtension))
                    return;
                if (doc.IsCheckedOut && !(doc.IsCheckedOutByMe && doc.IsCoAuthorCheckedOut))
                    return;
                Status = IWORK_MGDCMD_STATUS.IWORK_MGDCMD_STATUS_ENABLED;
            }
            catch (Exception e)
            {
                IWorkLogger.Error(e);
            }
        }

        /// <summary>Asks the owner, then shares the document with the requesters (read only for view).</summary>
        protected void Execute(bool bReadOnly)
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => bReadOnly);
            try
            {
                ResourceInitializer.SetThreadLocale();
                IfIWorkDocument doc = GetSelectedDocument(WContext);
                string[] requesters = WContext.Item<string[]>(bReadOnly ? "IManExt.Viewers" : "IManExt.Editors", null);
                if (doc == null || requesters == null || requesters.Length == 0)
                    throw new MissingFieldException("missing document or requester");

                string who = string.Join(", ", requesters);
                string question = doc.IsCoAuthorCheckedOut
                    ? (bReadOnly ? LocalizableResources.IDS_QUESTION_VIEWREQUESTACCESS : LocalizableResources.IDS_QUESTION_EDITREQUESTACCESS)
                    : (bReadOnly ? LocalizableResources.IDS_QUESTION_VIEWREQUESTACCESS_STARTCOAUTHORING : LocalizableResources.IDS_QUESTION_EDITREQUESTACCESS_STARTCOAUTHORING1);
                if (IWorkMessage.ShowQuestion(question.Replace("%1", who), LocalizableResources.IDS_PRODUCT, MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    IWorkLogger.CallReturn("user cancelled operation");
                    return;
                }

                // The share command takes the requesters without its dialog.
                object noUI = WContext.Item("IManExt.CmdNoUI");
                WContext.Set("IManExt.CmdNoUI", true);
                if (IWorkConfigure.IsClassic)
                    ExecuteCommand("CalleRel.CoAuthorShareCmd", WContext);
                else
                    ExecuteManagedCommand(typeof(CoAuthorShareCmd), WContext);
                WContext.Set("IManExt.CmdNoUI", noUI ?? false);
            }
            catch (Exception e)
            {
                IWorkLogger.Error(e);
            }
            finally
            {
                ResourceInitializer.RestoreThreadLocale();
            }
            IWorkLogger.CallReturn();
        }
    }
}
