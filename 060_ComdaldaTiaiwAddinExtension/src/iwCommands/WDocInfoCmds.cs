using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Reads the selected document ("daldaTia.SelectedWObject") again from its server and puts the
    /// fresh profile back under the same name.
    /// </summary>
    public class WGetDocInfoCmd : WBaseCommand
    {
        public WGetDocInfoCmd()
        {
            Name = "daldaTia.iwCommands.WGetDocInfoCmd";
        }

        public override long Execute()
        {
            base.Execute();
            var selected = ContextItems?.ObjectByName("daldaTia.SelectedWObject") as IWObject;
            IWDocument doc = selected?.Server?.RestAgency.DocumentAgent.GetDocument(selected, true, true);
            if (doc == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.iwFailed;
                return -1;
            }
            ContextItems.RemoveByName("daldaTia.SelectedWObject");
            ContextItems.Add("daldaTia.SelectedWObject", doc);
            CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
            return 0;
        }
    }

    /// <summary>
    /// Asks the server for the current online form of an object: for a document, its latest version
    /// (the document itself when it is the latest). The answer is in ReturnedObjects.
    /// </summary>
    public class WRequestOnlineObjectsCmd : WBaseCommand
    {
        public WRequestOnlineObjectsCmd()
        {
            Name = "daldaTia.iwCommands.WRequestOnlineObjectsCmd";
        }

        public IWEnumBrowseObjectType BrowseObjectType { get; set; }

        public IWObject SelectedDoc { get; set; }

        public IWObjects ReturnedObjects { get; private set; }

        public override long Execute()
        {
            base.Execute();
            ReturnedObjects = null;
            IWRestDocumentAgent agent = SelectedDoc?.Server?.RestAgency.DocumentAgent;
            if (agent == null)
                return -1;
            IWObject target = SelectedDoc;
            string latestId = agent.GetLatestVersionId(SelectedDoc);
            if (!string.IsNullOrEmpty(latestId) && latestId != SelectedDoc.ID)
                target = new WDocument { ID = latestId, ServerName = SelectedDoc.ServerName, Database = SelectedDoc.Database };
            IWDocument doc = target == null ? null : agent.GetDocument(target);
            if (doc == null)
            {
                Log.Warn("no online object for " + SelectedDoc.ID);
                return -1;
            }
            var list = new WObjects();
            list.AddItem(doc);
            ReturnedObjects = list;
            return 0;
        }
    }
}
