using System;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Adds an entry of the kind "daldaTia.AuditTrailType" (e.g. printed) to the history of the
    /// document "daldaTia.SelectedWObject" on its server.
    /// </summary>
    public class WDocAuditCmd : WBaseCommand
    {
        public WDocAuditCmd()
        {
            Name = "daldaTia.iwCommands.WDocAuditCmd";
        }

        public override long Execute()
        {
            base.Execute();
            try
            {
                var doc = ContextItems.ObjectByName("daldaTia.SelectedWObject") as IWDocument;
                object type = ContextItems.ObjectByName("daldaTia.AuditTrailType");
                if (doc == null || !(type is IWDocumentHistoryType activity))
                    throw new ArgumentException("no document or audit entry kind");
                var history = new WDocumentHistory { activity_code = activity, application = "WCS", comments = string.Empty };
                IWDaldaTiaServer server = WServerMgr.Instance.GetServerByID(doc.ID) ?? doc.Server;
                bool bDone = server?.RestAgency?.DocumentAgent?.UpdateDocumentHistory(doc, history) ?? false;
                CommandExecuteStatus = bDone ? IWCommandExecuteStatus.iwSucceeded : IWCommandExecuteStatus.iwFailed;
                return bDone ? 0 : -1;
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, Name);
                CommandExecuteStatus = IWCommandExecuteStatus.iwFailed;
                return -1;
            }
        }
    }
}
