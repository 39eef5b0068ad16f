using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Sends links to documents by mail: opens a new mail in the system's mail program (a mailto:
    /// address) whose subject names the documents and whose body holds one link per document.
    /// Context items: "daldaTia.SelectedWObject" (a document or a list of them),
    /// "daldaTia.SendLatestVersion" (false: the link of the version given) and
    /// "daldaTia.LinkToSend" (a link to send in place of the document's own, e.g. a co-authoring link).
    /// </summary>
    public class WSendLinkCmd : WBaseCommand
    {
        public WSendLinkCmd()
        {
            Name = "daldaTia.iwCommands.WSendLinkCmd";
        }

        /// <summary>The mailto: address the last Execute opened.</summary>
        public string MailTo { get; private set; }

        public override long Execute()
        {
            Log.TraceEnter();
            object selected = ContextItems?.ObjectByName("daldaTia.SelectedWObject");
            var documents = new List<IWDocument>();
            if (selected is IWDocument document)
                documents.Add(document);
            else if (selected is IEnumerable list)
                documents.AddRange(list.OfType<IWDocument>());
            if (documents.Count == 0)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.iwesFailed;
                Log.TraceExit("nothing to send");
                return -1;
            }
            bool latest = !(ContextItems.ObjectByName("daldaTia.SendLatestVersion") is bool sendLatest) || sendLatest;
            string givenLink = ContextItems.ObjectByName("daldaTia.LinkToSend") as string;

            string subject = string.Join("; ", documents.Select(NameOf));
            string body = string.Join("\r\n\r\n", documents.Select(d =>
                NameOf(d) + "\r\n" + (string.IsNullOrEmpty(givenLink) ? WDocProfileManager.GetHttpLinkFromWDocument(d, latest) : givenLink)));
            MailTo = "mailto:?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body);
            IWorkProcess.StartWithFileName(MailTo);
            CommandExecuteStatus = IWCommandExecuteStatus.iwesSucceeded;
            Log.TraceExit();
            return 0;
        }

        internal static string NameOf(IWDocument document) =>
            string.IsNullOrEmpty(document.DocExtension) ? document.Description : document.Description + "." + document.DocExtension;
    }
}
