using System;
using System.IO;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// A mailed copy of a server document ("daldaTia.MailedDcoumentProperties": its DocumentId) came back
    /// as the local file "daldaTia.Local.FileFullName": finds that document on its server and gives it as
    /// the document to save the file to as a new version. Out: "daldaTia.Save.VirtualDocument" (the
    /// server's profile, FilePath a new path in the temp folder named as the local file) and
    /// ExecuteSucceeded, or ExecuteFailed.
    /// </summary>
    public class WMailedFileCmd : WBaseCommand
    {
        public WMailedFileCmd()
        {
            Name = "daldaTia.iwCommands.WMailedFileCmd";
        }

        public override long Execute()
        {
            base.Execute();
            ContextItems.RemoveByName("daldaTia.Save.VirtualDocument");
            try
            {
                var mailed = ContextItems.ObjectByName("daldaTia.MailedDcoumentProperties") as IWMailFileProperties;
                string localFile = ContextItems.ObjectByName("daldaTia.Local.FileFullName") as string;
                if (string.IsNullOrEmpty(mailed?.DocumentId) || string.IsNullOrEmpty(localFile) || !File.Exists(localFile))
                    throw new ArgumentException("no mailed document or local file");
                IWRestDocumentAgent agent = WServerMgr.Instance.GetServerByID(mailed.DocumentId)?.RestAgency?.DocumentAgent;
                if (agent == null)
                    throw new InvalidOperationException("not connected to the server of " + mailed.DocumentId);
                var doc = agent.GetDocument(new WDocument { ID = mailed.DocumentId, Database = mailed.Database }) as WDocument;
                if (doc == null)
                    throw new InvalidOperationException("the server has no document " + mailed.DocumentId);

                string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                doc.FilePath = Path.Combine(folder, Path.GetFileName(localFile));
                ContextItems.Add("daldaTia.Save.VirtualDocument", doc);
                CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
                object ui = null;
                IWEnumCallbackStatusType status = IWEnumCallbackStatusType.iwContinueCommand;
                Fire_ExecuteSucceeded(ref ui, ref status);
                return 0;
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, Name);
                CommandExecuteStatus = IWCommandExecuteStatus.iwFailed;
                object ui = null;
                IWEnumCallbackStatusType status = IWEnumCallbackStatusType.iwContinueCommand;
                Fire_ExecuteFailed(ex, ref ui, ref status);
                return -1;
            }
        }
    }
}
