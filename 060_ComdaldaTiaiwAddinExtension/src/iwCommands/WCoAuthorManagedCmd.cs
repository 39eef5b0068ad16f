using System;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using SolleNix.Extension.CoAuthor;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// The inner co-author commands that the add-ins' co-author buttons and the iwl links run: each
    /// reads the selected document ("daldaTia.SelectedWObject") from its server and starts the
    /// co-authoring extension's command through its managed entry point, with this command's
    /// context items (as "CoAuthoringDocument" the document) and options. The extension's own
    /// context items ("IManExt.CmdNoUI", "IManExt.Editors", ...) pass through unchanged.
    /// </summary>
    public abstract class WCoAuthorManagedCmd : WBaseCommand
    {
        protected WCoAuthorManagedCmd(string name)
        {
            Name = "daldaTia.iwCommands." + name;
        }

        /// <summary>The extension's command this one starts.</summary>
        protected abstract IfIWorkManagedCommand CreateCommand();

        /// <summary>Adds what the extension's command reads besides the document.</summary>
        protected virtual void OnContext(IfIWorkContextItems ctx) { }

        /// <summary>The link's "param" (custom property of an iwl link), else null.</summary>
        protected string LinkParam()
        {
            var custom = ContextItems?.ObjectByName("daldaTia.Command.CustomProperties") as IWContextItems;
            return custom?.ObjectByName("param") as string;
        }

        /// <summary>The selected document as the extension sees it (its server connected first), null when there is none.</summary>
        protected IfIWorkDocument SelectedDocument(out IWDaldaTiaServer server)
        {
            // The add-ins give one object, the iwl links a list of them.
            var selected = ContextItems?.ObjectByName("daldaTia.SelectedWObject") as IWObject;
            if (selected == null && ContextItems?.ObjectByName("daldaTia.SelectedWObjects") is IWObjects list && list.Count > 0)
                selected = list.Item(0);
            server = selected == null ? null : WServerMgr.Instance.Connect2DocServerByWObject(selected, ContextItems);
            IWDocument doc = server?.RestAgency.DocumentAgent.GetDocument(selected, true, true);
            if (doc == null)
            {
                Log.Warn(Name + ": no selected document");
                return null;
            }
            return IWorkDocument.CreateInstance(doc, server);
        }

        /// <summary>The online copy of the selected co-authored document, null when there is none.</summary>
        protected IfOneDriveDocument SelectedOnlineDocument(out IfIWorkDocument document, out IWDaldaTiaServer server)
        {
            document = SelectedDocument(out server);
            return document != null && document.IsCoAuthorCheckedOut && CoAuthorInspector.Connect()
                ? CoauthorDocumentFactory.NewDocument(document) as IfOneDriveDocument : null;
        }

        public override long Execute()
        {
            base.Execute();
            IfIWorkDocument document = SelectedDocument(out IWDaldaTiaServer server);
            if (document == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.iwFailed;
                return -1;
            }

            IfIWorkContextItems ctx = Com.daldaTia.iwCommandUtilities.IWorkContextItems.CreateInstance(ContextItems);
            ctx.Remove("CoAuthoringDocument");
            ctx.Add("CoAuthoringDocument", document);
            OnContext(ctx);
            try
            {
                CreateCommand().Execute(ctx, IWorkOptions.CreateInstance(server, Options));
            }
            finally
            {
                ctx.Remove("CoAuthoringDocument");
            }
            CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
            return 0;
        }
    }

    /// <summary>Shares the document for co-authoring (checks it out and uploads it the first time).</summary>
    public class WCoAuthorShareCmd : WCoAuthorManagedCmd
    {
        public WCoAuthorShareCmd() : base("WCoAuthorShareCmd") { }

        protected override IfIWorkManagedCommand CreateCommand() { return new CoAuthorShareCmd(); }
    }

    /// <summary>Invites more people to a co-authored document: the share command again.</summary>
    public class WCoAuthorInvitePeopleCmd : WCoAuthorManagedCmd
    {
        public WCoAuthorInvitePeopleCmd() : base("WCoAuthorInvitePeopleCmd") { }

        protected override IfIWorkManagedCommand CreateCommand() { return new CoAuthorShareCmd(); }
    }

    /// <summary>Saves the online edits back as a new version and keeps co-authoring.</summary>
    public class WCoAuthorSyncCmd : WCoAuthorManagedCmd
    {
        public WCoAuthorSyncCmd() : base("WCoAuthorSyncCmd") { }

        protected override IfIWorkManagedCommand CreateCommand() { return new CoAuthorSyncCmd(); }
    }

    /// <summary>Finishes co-authoring: checks the online copy in and unshares it.</summary>
    public class WCoAuthorCheckinCmd : WCoAuthorManagedCmd
    {
        public WCoAuthorCheckinCmd() : base("WCoAuthorCheckinCmd") { }

        protected override IfIWorkManagedCommand CreateCommand()
        {
            var cmd = new CoAuthorCheckinCmd();
            cmd.CheckinAsNewDocument += OnCheckinAsNewDocument;
            return cmd;
        }

        /// <summary>
        /// Check-in as a new document, as the Classic import does: the online copy's download is
        /// imported where the original is filed, with its profile; the extension's OneDrive
        /// version command records the online editors on it; the original is unlocked.
        /// </summary>
        private void OnCheckinAsNewDocument(object sender, WCheckinAsNewDocumentNotificationArgs e)
        {
            var profile = new WDocument();
            profile.Clone(e.Document.DocumentObject as IWDocument);
            var items = new WContextItems();
            items.Add("daldaTia.Save.VirtualDocument", profile);
            items.Add("daldaTia.Local.FileFullName", e.CheckinFileName);
            items.Add("DestinationObject", e.Document.WhereUsed);
            items.Add("daldaTia.Import.DocDescription", e.Document.Description);
            items.Add("daldaTia.Save.SaveAsOption", e.KeepCheckedout ? IWEnumFileLockOption.iwKeepLock : IWEnumFileLockOption.FileIsReadOnly);
            if (new WDocImportCmd { ContextItems = items, Options = Options }.Execute() != IWConstants.IWCMDRC_OK)
                return;
            var newDoc = (IWDocument)items.ObjectByName("daldaTia.NewDocument");
            IfIWorkContextItems ctx = Com.daldaTia.iwCommandUtilities.IWorkContextItems.CreateInstance(new WContextItems());
            ctx.Add("IManExt.Import.FileName", e.Document.CheckedoutPath);
            ctx.Add("ImportedDocument", newDoc);
            new CoAuthorOneDriveVerCmd().Execute(ctx, IWorkOptions.CreateInstance(newDoc.Server, Options));
            e.NewDocument = IWorkDocument.CreateInstance(newDoc, newDoc.Server);
            e.Document.Unlock();
        }
    }

    /// <summary>Cancels co-authoring: unlocks the document and removes the online copy.</summary>
    public class WCoAuthorUnlockCmd : WCoAuthorManagedCmd
    {
        public WCoAuthorUnlockCmd() : base("WCoAuthorUnlockCmd") { }

        protected override IfIWorkManagedCommand CreateCommand() { return new CoAuthorUnlockCmd(); }
    }

    /// <summary>
    /// Grants edit access to the people who asked for it: the e-mail addresses in the link's
    /// "param" (comma separated), else "IManExt.Editors".
    /// </summary>
    public class WCoAuthorGrantEditAccessCmd : WCoAuthorManagedCmd
    {
        public WCoAuthorGrantEditAccessCmd() : base("WCoAuthorGrantEditAccessCmd") { }

        protected override IfIWorkManagedCommand CreateCommand() { return new GrantEditAccessCmd(); }

        protected override void OnContext(IfIWorkContextItems ctx)
        {
            string param = LinkParam();
            if (!string.IsNullOrEmpty(param))
                ctx.Set("IManExt.Editors", param.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries));
        }
    }

    /// <summary>Grants view access the same way ("IManExt.Viewers").</summary>
    public class WCoAuthorGrantViewAccessCmd : WCoAuthorManagedCmd
    {
        public WCoAuthorGrantViewAccessCmd() : base("WCoAuthorGrantViewAccessCmd") { }

        protected override IfIWorkManagedCommand CreateCommand() { return new GrantViewAccessCmd(); }

        protected override void OnContext(IfIWorkContextItems ctx)
        {
            string param = LinkParam();
            if (!string.IsNullOrEmpty(param))
                ctx.Set("IManExt.Viewers", param.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries));
        }
    }

    /// <summary>
    /// Asks the owner of a co-authored document for access: the request-access notice goes to
    /// the co-authoring owner, with the link's "param" as the requester's message.
    /// </summary>
    public class WCoAuthorRequestAccessCmd : WCoAuthorManagedCmd
    {
        public WCoAuthorRequestAccessCmd() : base("WCoAuthorRequestAccessCmd") { }

        protected override IfIWorkManagedCommand CreateCommand() { return null; }

        public override long Execute()
        {
            if (ContextItems == null)
                return -1;
            IfOneDriveDocument online = SelectedOnlineDocument(out IfIWorkDocument document, out IWDaldaTiaServer server);
            IfIWorkUser owner = online == null ? null : document.CoAuthoringOwner;
            if (owner == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.iwFailed;
                return -1;
            }
            IWorkConfigure.TurnOffClassic(IWorkOptions.CreateInstance(server, Options));
            online.CoAuthorTemplateNotifyOnRequestAccess(
                new[] { new OneDriveSharing { UserEmail = owner.Email, UserDisplayName = owner.FullName } }, LinkParam());
            CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
            return 0;
        }
    }

    /// <summary>Opens the online copy of a co-authored document and records the view.</summary>
    public class WCoAuthorOpenCmd : WCoAuthorManagedCmd
    {
        public WCoAuthorOpenCmd() : base("WCoAuthorOpenCmd") { }

        protected override IfIWorkManagedCommand CreateCommand() { return null; }

        public override long Execute()
        {
            if (ContextItems == null)
                return -1;
            IfOneDriveDocument online = SelectedOnlineDocument(out IfIWorkDocument document, out _);
            if (online == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.iwFailed;
                return -1;
            }
            online.Open();
            document.CoAuthorAddViewHistory(LocalizableResources.IDS_COMMENT_COAUTHOR_OPEN);
            CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
            return 0;
        }
    }

    /// <summary>
    /// Shows the version history of a co-authored document. A document action chosen there runs
    /// the matching inner command with this command's context; a revision comparison runs the
    /// extension's compare command.
    /// </summary>
    public class WCoAuthorHistoryCmd : WCoAuthorManagedCmd
    {
        public WCoAuthorHistoryCmd() : this("WCoAuthorHistoryCmd") { }

        protected WCoAuthorHistoryCmd(string name) : base(name) { }

        protected override IfIWorkManagedCommand CreateCommand() { return Connect(new CoAuthorHistoryCmd()); }

        protected IfIWorkManagedCommand Connect(IfCoAuthorHistoryCmd cmd)
        {
            cmd.CoauthorOpen += (s, e) => Run(new WCoAuthorOpenCmd());
            cmd.CoauthorSync += (s, e) => Run(new WCoAuthorSyncCmd());
            cmd.CoauthorShare += (s, e) => Run(new WCoAuthorShareCmd());
            cmd.CoauthorStop += (s, e) => Run(new WCoAuthorCheckinCmd());
            cmd.CoauthorUnlock += (s, e) => Run(new WCoAuthorUnlockCmd());
            cmd.RevisionCompare += (s, e) =>
            {
                IfIWorkContextItems ctx = Com.daldaTia.iwCommandUtilities.IWorkContextItems.CreateInstance(new WContextItems());
                ctx.Add("OriginalFileName", e.OriginalFileName);
                ctx.Add("RevisedFileName", e.RevisedFileName);
                new CoAuthorCompareCmd().Execute(ctx, IWorkOptions.CreateInstance(null, Options));
            };
            return cmd;
        }

        private void Run(IWCommand cmd)
        {
            cmd.IsUIVisible = IsUIVisible;
            cmd.Initialize(ContextItems);
            cmd.Options = Options;
            cmd.Execute();
        }
    }

    /// <summary>The co-authoring worklist of the selected document: the history command's form and actions.</summary>
    public class WCoAuthorWorklistCmd : WCoAuthorHistoryCmd
    {
        public WCoAuthorWorklistCmd() : base("WCoAuthorWorklistCmd") { }

        protected override IfIWorkManagedCommand CreateCommand() { return Connect(new CoAuthorWorklistCmd()); }
    }
}
