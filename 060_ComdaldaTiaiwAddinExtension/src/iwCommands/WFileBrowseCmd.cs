using System;
using System.Collections;
using System.IO;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Base of the inner open commands, and the browse of the link commands: takes the selected documents ("daldaTia.SelectedWObject" or
    /// "daldaTia.SelectedWObjects"), gets each to a local file (GetLocalFile) and hands the local
    /// paths back in "daldaTia.Open.DownloadedFileFullNames", then raises ExecuteSucceeded; with
    /// nothing selected it raises OnCancel.
    /// </summary>
    public class WFileBrowseCmd : WBaseCommand
    {
        public const string DownloadedFileFullNames = "daldaTia.Open.DownloadedFileFullNames";

        public IWEnumAttemptFileOperation FileOperation { get; set; }

        /// <summary>
        /// The browse dialog, asked when the context names no document and the UI is visible: gives
        /// the documents the user picks in it (none: the browse is cancelled). By default the open
        /// form over the connected server.
        /// </summary>
        public static Func<IWContextItems, IWObjects> PickDocuments { get; set; } = context =>
        {
            var server = context?.ObjectByName("daldaTia.DocServer") as IWDaldaTiaServer ?? WServerMgr.Instance.PreferredServer;
            if (server == null || WServerMgr.Instance.SnapConnect(server.Display_name, ref server, context) != 0) // connects on demand
                return null;
            IfiwFileOpenForm form = global::iwForms.iwFileOpenForm.CreateInstance(server);
            try
            {
                return form.ShowForm() == System.Windows.Forms.DialogResult.OK ? (form as global::iwForms.iwFileOpenForm)?.SelectedDocuments : null;
            }
            finally
            {
                form.DisposeForm();
            }
        };

        private void Put(string name, object value)
        {
            ContextItems.RemoveByName(name);
            ContextItems.Add(name, value);
        }

        /// <summary>
        /// What stands for the document in "daldaTia.Open.DownloadedFileFullNames": here, a browse
        /// that only picks documents (e.g. to link to them), its link; the open commands download it.
        /// </summary>
        protected virtual string GetLocalFile(IWDaldaTiaServer server, IWDocument doc)
        {
            return WDocProfileManager.GetHttpLinkFromWDocument(doc, false);
        }

        public override long Execute()
        {
            base.Execute();
            if (ContextItems == null)
                Initialize(null);
            IWObjects objects = ContextItems.ObjectByName("daldaTia.SelectedWObjects") as IWObjects;
            if (objects == null || objects.Count == 0) // the documents handed to the open command (e.g. by the add-in's download and reopen)
                objects = ContextItems.ObjectByName("daldaTia.Open.SelectedDocuments") as IWObjects;
            if ((objects == null || objects.Count == 0) && ContextItems.ObjectByName("daldaTia.SelectedWObject") is IWObject one)
            {
                var list = new WObjects();
                list.AddItem(one);
                objects = list;
            }
            if ((objects == null || objects.Count == 0) && IsUIVisible)
                objects = PickDocuments(ContextItems);
            if (objects == null || objects.Count == 0)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.iwCanceled;
                Fire_OnCancel();
                return -1;
            }
            object ui = null;
            var status = IWEnumCallbackStatusType.IWEnumCallbackStatusType_OK;
            try
            {
                IWDaldaTiaServer server = WServerMgr.Instance.Connect2DocServerByWObjects(objects, ContextItems);
                if (server == null)
                    throw new InvalidOperationException("no connection to the documents' server");
                Put("daldaTia.DocServer", server);
                var paths = new ArrayList();
                var docs = new WObjects();
                for (int i = 0; i < objects.Count; i++)
                {
                    IWDocument doc = server.RestAgency.DocumentAgent.GetDocument(objects.Item(i));
                    string path = doc == null ? null : GetLocalFile(server, doc);
                    if (string.IsNullOrEmpty(path))
                        throw new FileNotFoundException("document not found: " + objects.Item(i).ID);
                    paths.Add(path);
                    docs.AddItem(doc);
                }
                Put(DownloadedFileFullNames, paths);
                Put("daldaTia.SelectedWObjects", docs);
                CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
                Fire_ExecuteSucceeded(ref ui, ref status);
                return 0;
            }
            catch (Exception e)
            {
                Log.Error("open failed", e);
                CommandExecuteStatus = IWCommandExecuteStatus.iwFailed;
                Fire_ExecuteFailed(e, ref ui, ref status);
                return -1;
            }
        }
    }

    /// <summary>Downloads the selected documents from the server into the local document folder.</summary>
    public class WFileOpenCmd : WFileBrowseCmd
    {
        public WFileOpenCmd()
        {
            Name = "daldaTia.iwCommands.WFileOpenCmd";
            FileOperation = IWEnumAttemptFileOperation.fileOpenLocal;
        }

        protected override string GetLocalFile(IWDaldaTiaServer server, IWDocument doc)
        {
            string path = WDocumentManager.GetDocumentFullPath(doc, Options);
            if (string.IsNullOrEmpty(path))
                return null;
            if (File.Exists(path))
                File.SetAttributes(path, FileAttributes.Normal);
            if (IsCheckout(FileOperation))
            {
                // The open types that check out (the add-in's default "check out and open") lock the
                // document to this local path on the server while downloading it.
                IWCheckoutInfo info = new WCheckoutInfo { checkout_path = path, app_name = System.Diagnostics.Process.GetCurrentProcess().ProcessName };
                if (!server.RestAgency.DocumentAgent.CheckoutDocument(doc, info)
                    || !server.RestAgency.DocumentAgent.DownloadDocument(doc, path, IWEnumAttemptFileOperation.checkout))
                    return null;
            }
            else if (!server.RestAgency.DocumentAgent.DownloadDocument(doc, path, IWEnumAttemptFileOperation.iwAttemptDownload))
                return null;
            // The local file keeps the profile of its server document, so the add-in knows it again.
            doc.FilePath = path;
            WDocProfileManager.WriteDocumentProfile(doc, path);
            return path;
        }

        private static bool IsCheckout(IWEnumAttemptFileOperation op)
        {
            return op == IWEnumAttemptFileOperation.iwAttemptCheckout || op == IWEnumAttemptFileOperation.iwAttemptCheckoutInsert
                   || op == IWEnumAttemptFileOperation.iwAttemptCheckoutNoInsert;
        }
    }

    /// <summary>Opens the local (portable) copies of the selected documents, downloading none.</summary>
    public class WPortableFileOpenCmd : WFileOpenCmd
    {
        public WPortableFileOpenCmd()
        {
            Name = "daldaTia.iwCommands.WPortableFileOpenCmd";
        }

        protected override string GetLocalFile(IWDaldaTiaServer server, IWDocument doc)
        {
            string path = WDocumentManager.GetDocumentFullPath(doc, Options);
            return File.Exists(path) ? path : null;
        }
    }
}
