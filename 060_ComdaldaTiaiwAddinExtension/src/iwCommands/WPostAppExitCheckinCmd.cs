using System;
using System.IO;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// After the host closed a document it had checked out ("daldaTia.SelectedWObject"), checks
    /// its local file back in to the server and unlocks it; a document not checked out, or
    /// without its local file, is left alone.
    /// </summary>
    public class WPostAppExitCheckinCmd : WBaseCommand
    {
        public WPostAppExitCheckinCmd()
        {
            Name = "daldaTia.iwCommands.WPostAppExitCheckinCmd";
        }

        public override long Execute()
        {
            base.Execute();
            var doc = ContextItems.ObjectByName("daldaTia.SelectedWObject") as IWDocument;
            try
            {
                if (doc == null || doc.IsVirtual || !doc.IsCheckedOut || string.IsNullOrEmpty(doc.FilePath) || !File.Exists(doc.FilePath))
                {
                    CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
                    return 0;
                }
                IWRestDocumentAgent agent = (WServerMgr.Instance.GetServerByID(doc.ID) ?? doc.Server)?.RestAgency?.DocumentAgent;
                if (agent == null)
                    throw new InvalidOperationException("not connected to the server of " + doc.ID);
                IWDocument updated = agent.CheckinDocument(doc, doc.FilePath, null, false);
                if (updated == null)
                    throw new InvalidOperationException("the server did not check in " + doc.ID);
                ContextItems.RemoveByName("daldaTia.UpdatedDocument");
                ContextItems.Add("daldaTia.UpdatedDocument", updated);
                CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
                return 0;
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
