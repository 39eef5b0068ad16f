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
    /// Base of the inner open commands: takes the selected documents ("daldaTia.SelectedWObject" or
    /// "daldaTia.SelectedWObjects"), gets each to a local file (GetLocalFile) and hands the local
    /// paths back in "daldaTia.Open.DownloadedFileFullNames", then raises ExecuteSucceeded; with
    /// nothing selected it raises OnCancel.
    /// </summary>
    public abstract class WFileBrowseCmd : WBaseCommand
    {
        public const string DownloadedFileFullNames = "daldaTia.Open.DownloadedFileFullNames";

        public IWEnumAttemptFileOperation FileOperation { get; set; }

        private void Put(string name, object value)
        {
            ContextItems.RemoveByName(name);
            ContextItems.Add(name, value);
        }

        protected abstract string GetLocalFile(IWDaldaTiaServer server, IWDocument doc);

        public override long Execute()
        {
            base.Execute();
            if (ContextItems == null)
                Initialize(null);
            IWObjects objects = ContextItems.ObjectByName("daldaTia.SelectedWObjects") as IWObjects;
            if ((objects == null || objects.Count == 0) && ContextItems.ObjectByName("daldaTia.SelectedWObject") is IWObject one)
            {
                var list = new WObjects();
                list.AddItem(one);
                objects = list;
            }
            if (objects == null || objects.Count == 0)
            {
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
                Fire_ExecuteSucceeded(ref ui, ref status);
                return 0;
            }
            catch (Exception e)
            {
                Log.Error("open failed", e);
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
            return server.RestAgency.DocumentAgent.DownloadDocument(doc, path, IWEnumAttemptFileOperation.iwAttemptDownload) ? path : null;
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
