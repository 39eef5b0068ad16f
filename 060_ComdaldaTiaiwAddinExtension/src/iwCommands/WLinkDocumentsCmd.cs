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
    /// The iwl link actions on the link's documents ("daldaTia.SelectedWObjects"): each connects
    /// to their server as the open command does, reads every document with its checkout info
    /// and works on them (one by one unless Run says otherwise). A failure, thrown or returned,
    /// is logged and fails the command.
    /// </summary>
    public abstract class WLinkDocumentsCmd : WBaseCommand
    {
        protected WLinkDocumentsCmd(string name)
        {
            Name = "daldaTia.iwCommands." + name;
        }

        /// <summary>Works on one document; false when it failed.</summary>
        protected virtual bool Handle(IWDaldaTiaServer server, IWDocument doc) => false;

        /// <summary>Works on all the link's documents; false when one failed.</summary>
        protected virtual bool Run(IWDaldaTiaServer server, List<IWDocument> documents) => documents.All(doc => Handle(server, doc));

        public override long Execute()
        {
            base.Execute();
            bool done = false;
            try
            {
                var objects = ContextItems.ObjectByName("daldaTia.SelectedWObjects") as IWObjects;
                IWDaldaTiaServer server = objects == null ? null : WServerMgr.Instance.Connect2DocServerByWObjects(objects, ContextItems);
                if (server == null)
                    throw new InvalidOperationException("no connection to the documents' server");
                var documents = new List<IWDocument>();
                for (int i = 0; i < objects.Count; i++)
                    documents.Add(server.RestAgency.DocumentAgent.GetDocument(objects.Item(i), true, true)
                                  ?? throw new InvalidOperationException("document not found: " + objects.Item(i).ID));
                done = Run(server, documents);
                if (!done)
                    Log.Warn(Name + " failed");
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, Name);
            }
            CommandExecuteStatus = done ? IWCommandExecuteStatus.iwSucceeded : IWCommandExecuteStatus.iwFailed;
            return done ? 0 : -1;
        }
    }

    /// <summary>Checks each document out (locks it) and downloads it into the local document folder.</summary>
    public class WFileCheckoutCmd : WLinkDocumentsCmd
    {
        public WFileCheckoutCmd() : base("WFileCheckoutCmd") { }

        protected override bool Handle(IWDaldaTiaServer server, IWDocument doc)
        {
            IWorkDocument.CreateInstance(doc, server).CheckoutTo(WDocumentManager.GetDocumentFullPath(doc, Options));
            return true;
        }
    }

    /// <summary>
    /// Checks each checked-out document in: uploads its local copy (where it was checked out to,
    /// else its file in the local document folder) as the next version and releases the lock.
    /// </summary>
    public class WFileCheckinCmd : WLinkDocumentsCmd
    {
        public WFileCheckinCmd() : base("WFileCheckinCmd") { }

        protected override bool Handle(IWDaldaTiaServer server, IWDocument doc)
        {
            string local = File.Exists(doc.checkout_path) ? doc.checkout_path : WDocumentManager.GetDocumentFullPath(doc, Options);
            return IWorkDocument.CreateInstance(doc, server).CheckinAsNewVersionFrom(local) != null;
        }
    }

    /// <summary>Saves a copy of each document into the user's Downloads folder under the file name format.</summary>
    public class WFileDownloadCmd : WLinkDocumentsCmd
    {
        public WFileDownloadCmd() : this("WFileDownloadCmd") { }

        protected WFileDownloadCmd(string name) : base(name) { }

        /// <summary>Where the copy of the document goes.</summary>
        protected virtual string TargetPath(IWDocument doc) =>
            Path.Combine(FolderUtil.GetPath(KnownFolder.Downloads), WDocumentManager.GetFormattedFileName(doc, Options, IWEnumCaptionFormatType.IW_FileNameFormat));

        /// <summary>What is done with the saved copy.</summary>
        protected virtual bool AfterDownload(string path) => true;

        protected override bool Handle(IWDaldaTiaServer server, IWDocument doc)
        {
            string path = TargetPath(doc);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return server.RestAgency.DocumentAgent.DownloadDocument(doc, path, IWEnumAttemptFileOperation.iwAttemptDownload) && AfterDownload(path);
        }
    }

    /// <summary>
    /// A download asked for from the web client: into the web download folder under the web
    /// download file name format (options "webdownload"), with no folder set the Downloads folder.
    /// </summary>
    public class WWebDownloadCmd : WFileDownloadCmd
    {
        public WWebDownloadCmd() : base("WWebDownloadCmd") { }

        protected override string TargetPath(IWDocument doc)
        {
            string path = WDocumentManager.GetWebDownloadsFullPath(doc, Options);
            return string.IsNullOrEmpty(path) ? WDocumentManager.GetWebDownloadsFullPath(doc, Options, FolderUtil.GetPath(KnownFolder.Downloads)) : path;
        }
    }

    /// <summary>
    /// Prints each document: downloads a temporary copy and hands it to the print verb of the
    /// program the system associates with its type (none here under Mono: logged, failed).
    /// </summary>
    public class WShellFilePrintCmd : WFileDownloadCmd
    {
        public WShellFilePrintCmd() : base("WShellFilePrintCmd") { }

        protected override string TargetPath(IWDocument doc) => WDocumentManager.GetDocumentFullPath(doc, Options, true);

        protected override bool AfterDownload(string path)
        {
            IfIWorkProcessStartInfo print = IWorkProcessStartInfo.CreateInstance.Invoke();
            print.FileName = path;
            print.Verb = "print";
            print.UseShellExecute = true;
            if (!print.Verbs.Contains(print.Verb, StringComparer.OrdinalIgnoreCase))
            {
                Log.Warn("no program prints " + path);
                return false;
            }
            IWorkProcess.StartWithStartInfo(print);
            return true;
        }
    }
}
