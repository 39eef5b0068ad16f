using System;
using System.IO;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Imports a local file ("daldaTia.Local.FileFullName") as a new document into a server folder
    /// ("DestinationObject", else a selected folder), with the profile of "daldaTia.Save.VirtualDocument"
    /// when given, the description "daldaTia.Import.DocDescription" and the extension
    /// "daldaTia.Import.DocExtion". Out: "daldaTia.NewDocument" and ExecuteSucceeded, or ExecuteFailed.
    /// </summary>
    public class WDocImportCmd : WBaseCommand
    {
        public WDocImportCmd()
        {
            Name = "daldaTia.iwCommands.WDocImportCmd";
        }

        public override long Execute()
        {
            base.Execute();
            ContextItems.RemoveByName("daldaTia.NewDocument");
            try
            {
                string sFile = ContextItems.ObjectByName("daldaTia.Local.FileFullName") as string;
                var folder = (ContextItems.ObjectByName("DestinationObject") ?? ContextItems.ObjectByName("daldaTia.SelectedWObject")) as IWFolder;
                if (string.IsNullOrEmpty(sFile) || !File.Exists(sFile) || folder == null)
                    throw new ArgumentException("no file or destination folder to import it to");
                IWDaldaTiaServer server = WServerMgr.Instance.GetServerByID(folder.ID) ?? folder.Server;
                IWRestDocumentAgent agent = server?.RestAgency?.DocumentAgent;
                if (agent == null)
                    throw new InvalidOperationException("not connected to the server of " + folder.ID);

                var profile = ContextItems.ObjectByName("daldaTia.Save.VirtualDocument") as WDocument ?? new WDocument();
                profile.Database = folder.Database;
                string sExt = ContextItems.ObjectByName("daldaTia.Import.DocExtion") as string;
                profile.DocExtension = string.IsNullOrEmpty(sExt) ? Path.GetExtension(sFile).TrimStart('.') : sExt;
                if (string.IsNullOrEmpty(profile.Type))
                    profile.Type = profile.DocExtension.ToUpperInvariant();
                if (string.IsNullOrEmpty(profile.Class)) // the server takes no new document without a class (as WFileSaveCmd)
                    profile.Class = ContextItems.ObjectByName("daldaTia.Import.DocClass") as string ?? "DOC";
                object description = ContextItems.ObjectByName("daldaTia.Import.DocDescription");
                profile.SetAttributeByID(WSProfileAttributeID.imProfileDescription, description ?? Path.GetFileNameWithoutExtension(sFile));

                bool keepLocked = !(ContextItems.ObjectByName("daldaTia.Save.SaveAsOption") is IWEnumFileLockOption lockOption
                                    && lockOption == IWEnumFileLockOption.FileIsReadOnly);
                IWDocument newDoc = agent.CreateNewDocument(folder, profile, sFile, ContextItems.ObjectByName("daldaTia.Import.Comment") as string, keepLocked);
                if (newDoc == null)
                    throw new InvalidOperationException("the server did not take " + Path.GetFileName(sFile));

                ContextItems.Add("daldaTia.NewDocument", newDoc);
                CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
                object ui = null;
                IWEnumCallbackStatusType status = IWEnumCallbackStatusType.iwContinueCommand;
                Fire_ExecuteSucceeded(ref ui, ref status);
                return 0;
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, Name);
                CommandExecuteStatus = IWCommandExecuteStatus.iwFailed;
                object ui = null;
                IWEnumCallbackStatusType status = IWEnumCallbackStatusType.iwContinueCommand;
                Fire_ExecuteFailed(ex, ref ui, ref status);
                return -1;
            }
        }
    }
}
