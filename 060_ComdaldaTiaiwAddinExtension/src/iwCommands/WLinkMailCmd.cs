using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// The iwl link actions that mail the link's documents: as WSendCopyCmd and WSendLinkCmd do,
    /// each opens a new mail in the system's mail program (a mailto: address, which only Windows
    /// hands on to a mail program: under Mono the start throws, logged, failed). Copies to attach
    /// are downloaded as mail copies and tagged with the sender.
    /// </summary>
    public abstract class WLinkMailCmd : WLinkDocumentsCmd
    {
        protected WLinkMailCmd(string name) : base(name) { }

        /// <summary>The mailto: address the last Execute opened.</summary>
        public string MailTo { get; private set; }

        /// <summary>Whether the documents' copies go with the mail.</summary>
        protected virtual bool AttachCopies => true;

        /// <summary>The mail's recipients, copy recipients, subject and body (null: left out).</summary>
        protected abstract (string to, string cc, string subject, string body) Compose(IWDaldaTiaServer server, List<IWDocument> documents);

        protected override bool Run(IWDaldaTiaServer server, List<IWDocument> documents)
        {
            var copies = new List<string>();
            foreach (IWDocument doc in documents.Where(_ => AttachCopies))
            {
                var copy = new WMailDocument(doc);
                Directory.CreateDirectory(Path.GetDirectoryName(copy.MailFilePath));
                if (!server.RestAgency.DocumentAgent.DownloadDocument(doc, copy.MailFilePath, IWEnumAttemptFileOperation.iwAttemptDownload))
                    return false;
                if (server.LoginUser != null)
                    copy.PrepareMailFile(server.LoginUser);
                copies.Add(copy.MailFilePath);
            }
            var (to, cc, subject, body) = Compose(server, documents);
            var fields = new[] { ("subject", subject), ("cc", cc), ("body", body) }.Where(f => !string.IsNullOrEmpty(f.Item2))
                .Concat(copies.Select(c => ("attach", c)));
            MailTo = "mailto:" + Uri.EscapeDataString(to ?? "") + "?" + string.Join("&", fields.Select(f => f.Item1 + "=" + Uri.EscapeDataString(f.Item2)));
            IWorkProcess.StartWithFileName(MailTo);
            return true;
        }

        /// <summary>The addresses, but the signed-in user's own, joined for a mailto: field.</summary>
        protected static string Addresses(IWDaldaTiaServer server, IEnumerable<IWEmailAddress> addresses) =>
            string.Join(",", addresses.Where(a => a != null && !string.IsNullOrEmpty(a.Address) &&
                                                  !string.Equals(a.Address, server.LoginUser?.email, StringComparison.OrdinalIgnoreCase))
                                      .Select(a => a.Address).Distinct(StringComparer.OrdinalIgnoreCase));
    }

    /// <summary>Sends copies of the documents with a link to each in the body.</summary>
    public class WSendCopyAndLinkCmd : WLinkMailCmd
    {
        public WSendCopyAndLinkCmd() : base("WSendCopyAndLinkCmd") { }

        protected override (string to, string cc, string subject, string body) Compose(IWDaldaTiaServer server, List<IWDocument> documents) =>
            (null, null, string.Join("; ", documents.Select(WSendLinkCmd.NameOf)),
             string.Join("\r\n\r\n", documents.Select(d => WSendLinkCmd.NameOf(d) + "\r\n" + WDocProfileManager.GetHttpLinkFromWDocument(d, true))));
    }

    /// <summary>Forwards a filed mail: its copy goes with a new mail whose subject starts "FW: ".</summary>
    public class WForwardCmd : WLinkMailCmd
    {
        public WForwardCmd() : base("WForwardCmd") { }

        protected override (string to, string cc, string subject, string body) Compose(IWDaldaTiaServer server, List<IWDocument> documents) =>
            (null, null, "FW: " + (server.RestAgency.EmailAgent.GetEmailProfile(documents[0])?.Subject ?? documents[0].Description), null);
    }

    /// <summary>Replies to the sender of a filed mail, subject "RE: ...".</summary>
    public class WReplyCmd : WLinkMailCmd
    {
        public WReplyCmd() : this("WReplyCmd") { }

        protected WReplyCmd(string name) : base(name) { }

        protected override bool AttachCopies => false;

        /// <summary>Whether the mail's other recipients get the reply too.</summary>
        protected virtual bool ToAll => false;

        protected override (string to, string cc, string subject, string body) Compose(IWDaldaTiaServer server, List<IWDocument> documents)
        {
            IWEmailProfile mail = server.RestAgency.EmailAgent.GetEmailProfile(documents[0])
                                  ?? throw new InvalidOperationException(documents[0].ID + " is no filed mail");
            var to = mail.From ?? new IWEmailAddress[0];
            return (Addresses(server, ToAll ? to.Concat(mail.To ?? new IWEmailAddress[0]) : to),
                    ToAll ? Addresses(server, mail.CC ?? new IWEmailAddress[0]) : null, "RE: " + mail.Subject, null);
        }
    }

    /// <summary>Replies to the sender and all other recipients of a filed mail.</summary>
    public class WReplyAllCmd : WReplyCmd
    {
        public WReplyAllCmd() : base("WReplyAllCmd") { }

        protected override bool ToAll => true;
    }
}
