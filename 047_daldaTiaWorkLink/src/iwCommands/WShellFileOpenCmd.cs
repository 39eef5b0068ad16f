using System;
using System.IO;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Opens the selected documents ("daldaTia.SelectedWObjects") of an iwl link: signs in to
    /// their server, downloads each into the local document folder (under the name the options'
    /// file-name format gives) and opens the local copy with the program the system associates
    /// with its type.
    /// </summary>
    public class WShellFileOpenCmd : WBaseCommand
    {
        public WShellFileOpenCmd()
        {
            Name = "daldaTia.iwCommands.WShellFileOpenCmd";
        }

        /// <summary>
        /// A read-only copy cannot be saved back over the local file.
        /// </summary>
        protected virtual bool ReadOnlyCopy => false;

        public override long Execute()
        {
            base.Execute();
            IWObjects objects = ContextItems.ObjectByName("daldaTia.SelectedWObjects") as IWObjects;
            IWDaldaTiaServer server = WServerMgr.Instance.Connect2DocServerByWObjects(objects, ContextItems);
            if (server == null)
            {
                Log.Warn("open rejected, no connection to the documents' server");
                return -1;
            }

            for (int i = 0; i < objects.Count; i++)
            {
                IWDocument doc = server.RestAgency.DocumentAgent.GetDocument(objects.Item(i));
                string path = doc == null ? null : WDocumentManager.GetDocumentFullPath(doc, Options);
                if (string.IsNullOrEmpty(path))
                {
                    Log.Warn("open failed, document not found: " + objects.Item(i).ID);
                    return -1;
                }
                if (File.Exists(path))
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                }
                if (!server.RestAgency.DocumentAgent.DownloadDocument(doc, path, IWEnumAttemptFileOperation.iwAttemptDownload))
                {
                    Log.Warn("open failed, download of " + doc.ID + " to " + path);
                    return -1;
                }
                if (ReadOnlyCopy)
                {
                    File.SetAttributes(path, FileAttributes.ReadOnly);
                }
                try
                {
                    IWorkProcess.StartWithFileName(path);
                }
                catch (Exception e)
                {
                    // No program is associated with the type here: the copy stays in the local folder.
                    Log.Warn("no program opened " + path + ": " + e.Message);
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// The default open of a document link: a read-only copy.
    /// </summary>
    public class WProtectedFileOpenCmd : WShellFileOpenCmd
    {
        public WProtectedFileOpenCmd()
        {
            Name = "daldaTia.iwCommands.WProtectedFileOpenCmd";
        }

        protected override bool ReadOnlyCopy => true;
    }

    public class WFileOpenReadonlyCmd : WShellFileOpenCmd
    {
        public WFileOpenReadonlyCmd()
        {
            Name = "daldaTia.iwCommands.WFileOpenReadonlyCmd";
        }

        protected override bool ReadOnlyCopy => true;
    }
}
