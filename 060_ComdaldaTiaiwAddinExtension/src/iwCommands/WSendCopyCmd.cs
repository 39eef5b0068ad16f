using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Sends copies of documents by mail: opens a new mail in the system's mail program (a mailto:
    /// address) whose subject names the copies and which attaches each copy's file.
    /// Context item "daldaTia.SelectedWObject": a mail document (or a list of them) whose
    /// MailFilePath holds the saved copy. Each copy is tagged with the sender before it is handed on.
    /// </summary>
    public class WSendCopyCmd : WBaseCommand
    {
        public WSendCopyCmd()
        {
            Name = "daldaTia.iwCommands.WSendCopyCmd";
        }

        /// <summary>The mailto: address the last Execute opened.</summary>
        public string MailTo { get; private set; }

        public override long Execute()
        {
            Log.TraceEnter();
            object selected = ContextItems?.ObjectByName("daldaTia.SelectedWObject");
            var copies = new List<WMailDocument>();
            if (selected is WMailDocument copy)
                copies.Add(copy);
            else if (selected is IEnumerable list)
                copies.AddRange(list.OfType<WMailDocument>());
            copies.RemoveAll(c => string.IsNullOrEmpty(c.MailFilePath) || FileUtil.FileExists(c.MailFilePath) != FileUtil.FileExistResult.fileExisted);
            if (copies.Count == 0)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.iwesFailed;
                Log.TraceExit("nothing to send");
                return -1;
            }

            foreach (WMailDocument mailDoc in copies)
            {
                IWUser sender = mailDoc.Server?.LoginUser;
                if (sender != null)
                    mailDoc.PrepareMailFile(sender);
            }
            string subject = string.Join("; ", copies.Select(c => c.GetSubject()));
            MailTo = "mailto:?subject=" + Uri.EscapeDataString(subject) +
                string.Concat(copies.Select(c => "&attach=" + Uri.EscapeDataString(c.MailFilePath)));
            IWorkProcess.StartWithFileName(MailTo);
            CommandExecuteStatus = IWCommandExecuteStatus.iwesSucceeded;
            Log.TraceExit();
            return 0;
        }
    }
}
