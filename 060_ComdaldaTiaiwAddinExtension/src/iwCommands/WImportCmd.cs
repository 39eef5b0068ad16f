using System.Collections;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Imports one local file (FileFullName) into TargetFolder as a new document through
    /// WDocImportCmd, unlocked or kept checked out as LockOption says; the new document is
    /// ImportedDocument. With no target folder there is nowhere to import to: canceled.
    /// </summary>
    public class WImportCmd : WBaseCommand
    {
        public WImportCmd()
        {
            Name = "daldaTia.iwCommands.WImportCmd";
        }

        public string FileFullName { get; set; }

        public IWDaldaTiaServer daldaTiaServer { get; set; }

        public IWFolder TargetFolder { get; set; }

        public IWEnumFileLockOption LockOption { get; set; }

        /// <summary>The "text@value" actions offered to the user.</summary>
        public ArrayList CommandList { get; set; }

        public bool SwitchServer { get; set; }

        /// <summary>A document imported before in the same run.</summary>
        public IWDocument ReferenceDocument { get; set; }

        public IWDocument ImportedDocument { get; private set; }

        public override long Execute()
        {
            Log.TraceEnter();
            ImportedDocument = null;
            if (TargetFolder == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.iwCanceled;
                Log.TraceExit("no target folder");
                return -1;
            }
            var items = new WContextItems();
            items.Append(ContextItems);
            items.RemoveByName("DestinationObject");
            items.Add("DestinationObject", TargetFolder);
            items.RemoveByName("daldaTia.Local.FileFullName");
            items.Add("daldaTia.Local.FileFullName", FileFullName);
            items.RemoveByName("daldaTia.Save.SaveAsOption");
            items.Add("daldaTia.Save.SaveAsOption", LockOption);
            var import = new WDocImportCmd { ContextItems = items, Options = Options, IsUIVisible = IsUIVisible };
            long result = import.Execute();
            CommandExecuteStatus = import.CommandExecuteStatus;
            ImportedDocument = items.ObjectByName("daldaTia.NewDocument") as IWDocument;
            Log.TraceExit();
            return result;
        }
    }
}
