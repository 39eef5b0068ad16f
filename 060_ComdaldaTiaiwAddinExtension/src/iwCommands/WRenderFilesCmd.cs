using System;
using System.IO;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Renders the selected document ("daldaTia.SelectedWObject") for a preview: downloads its file
    /// from its server into the temp preview folder and hands the path back in
    /// "daldaTia.Preview.FileFullName" (ExecuteSucceeded), else raises ExecuteFailed.
    /// </summary>
    public class WRenderFilesCmd : WBaseCommand
    {
        public const string PreviewFileFullName = "daldaTia.Preview.FileFullName";

        public WRenderFilesCmd()
        {
            Name = "daldaTia.iwCommands.WRenderFilesCmd";
        }

        public override long Execute()
        {
            base.Execute();
            object ui = null;
            IWEnumCallbackStatusType status = IWEnumCallbackStatusType.iwContinueCommand;
            try
            {
                var selected = ContextItems.ObjectByName("daldaTia.SelectedWObject") as IWObject;
                IWDaldaTiaServer server = selected == null ? null : WServerMgr.Instance.Connect2DocServerByWObject(selected, ContextItems);
                IWDocument doc = server?.RestAgency?.DocumentAgent.GetDocument(selected);
                if (doc == null)
                    throw new InvalidOperationException("no document to render");
                string folder = Path.Combine(Path.GetTempPath(), "daldaTia", "Preview");
                Directory.CreateDirectory(folder);
                string path = Path.Combine(folder, (doc.ID ?? "document").Replace('!', '_').Replace(':', '_') + "." + (doc.DocExtension ?? "").TrimStart('.'));
                if (!server.RestAgency.DocumentAgent.DownloadDocument(doc, path, IWEnumAttemptFileOperation.iwAttemptDownload))
                    throw new IOException("could not download " + doc.ID);
                ContextItems.RemoveByName(PreviewFileFullName);
                ContextItems.Add(PreviewFileFullName, path);
                CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
                Fire_ExecuteSucceeded(ref ui, ref status);
                return 0;
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, Name);
                CommandExecuteStatus = IWCommandExecuteStatus.iwFailed;
                Fire_ExecuteFailed(ex, ref ui, ref status);
                return -1;
            }
        }
    }
}
