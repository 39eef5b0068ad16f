using System;
using System.IO;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Creates a new version of a document ("daldaTia.OriginalDocument", else "daldaTia.SelectedWObject",
    /// else "daldaTia.Save.VirtualDocument")
    /// from a local file ("daldaTia.Local.FileFullName"), with the comment "daldaTia.NewVersion.Comment".
    /// Out: "daldaTia.NewVersion.Document" and ExecuteSucceeded, or ExecuteFailed.
    /// </summary>
    public class WNewVersionCmd : WBaseCommand
    {
        public WNewVersionCmd()
        {
            Name = "daldaTia.iwCommands.WNewVersionCmd";
        }

        public override long Execute()
        {
            base.Execute();
            ContextItems.RemoveByName("daldaTia.NewVersion.Document");
            try
            {
                string sFile = ContextItems.ObjectByName("daldaTia.Local.FileFullName") as string;
                var original = (ContextItems.ObjectByName("daldaTia.OriginalDocument") ?? ContextItems.ObjectByName("daldaTia.SelectedWObject")
                    ?? ContextItems.ObjectByName("daldaTia.Save.VirtualDocument")) as IWDocument;
                if (string.IsNullOrEmpty(sFile) || !File.Exists(sFile) || original == null)
                    throw new ArgumentException("no file or document to make a new version of");
                IWRestDocumentAgent agent = (WServerMgr.Instance.GetServerByID(original.ID) ?? original.Server)?.RestAgency?.DocumentAgent;
                if (agent == null)
                    throw new InvalidOperationException("not connected to the server of " + original.ID);

                bool keepLocked = !(ContextItems.ObjectByName("daldaTia.Save.SaveAsOption") is IWEnumFileLockOption lockOption
                                    && lockOption == IWEnumFileLockOption.FileIsReadOnly);
                IWDocument newVersion = agent.CreateNewVersion(original, sFile, ContextItems.ObjectByName("daldaTia.NewVersion.Comment") as string, keepLocked);
                if (newVersion == null)
                    throw new InvalidOperationException("the server made no new version of " + original.ID);

                ContextItems.Add("daldaTia.NewVersion.Document", newVersion);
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
