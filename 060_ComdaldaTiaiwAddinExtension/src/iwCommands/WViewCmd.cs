using System.IO;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Views a document: downloads a read-only copy from its server into the temporary document
    /// folder and opens it with the program the system associates with its type.
    /// </summary>
    public class WViewCmd : WBaseCommand
    {
        public WViewCmd()
        {
            Name = "daldaTia.iwCommands.WViewCmd";
        }

        /// <summary>The local copy the last View made.</summary>
        public string ViewedFile { get; private set; }

        public void View(object clientObject, IWDocument document, IWOptions options)
        {
            IWDaldaTiaServer server = document?.Server;
            if (server == null)
            {
                Log.Warn("view rejected, the document has no server");
                return;
            }
            string path = WDocumentManager.GetDocumentFullPath(document, options, true);
            if (string.IsNullOrEmpty(path))
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (File.Exists(path))
                File.SetAttributes(path, FileAttributes.Normal);
            if (!server.RestAgency.DocumentAgent.DownloadDocument(document, path, IWEnumAttemptFileOperation.iwAttemptDownload))
            {
                Log.Warn("view failed, download of " + document.ID + " to " + path);
                return;
            }
            File.SetAttributes(path, FileAttributes.ReadOnly);
            ViewedFile = path;
            try
            {
                IWorkProcess.StartWithFileName(path);
            }
            catch (System.Exception e)
            {
                // No program is associated with the type here: the copy stays in the folder.
                Log.Warn("no program opened " + path + ": " + e.Message);
            }
        }

        public void View(object clientObject, string documentProfileJSON, IWOptions options)
        {
            View(clientObject, WDocProfileManager.CreateDocumentObjectFromJToken(documentProfileJSON, null, null), options);
        }
    }
}
