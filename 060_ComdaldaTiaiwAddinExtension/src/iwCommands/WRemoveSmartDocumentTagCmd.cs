using daldaTia.IWInterfaces;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Removes the smart document tag (the link to its server document: the mail-filing properties
    /// matching the server user's e-mail domain) from a local file.
    /// </summary>
    public class WRemoveSmartDocumentTagCmd : WOfficeFileStepCmd
    {
        public WRemoveSmartDocumentTagCmd()
        {
            Name = "daldaTia.iwCommands.WRemoveSmartDocumentTagCmd";
        }

        protected override string Step => "remove the smart document tag";

        protected override bool DoStep(IWOfficeDocument officeDoc, IWDocument profile, IWDaldaTiaServer server)
        {
            string email = server?.RestService?.LoginUser?.email;
            if (string.IsNullOrEmpty(email))
                return false;
            officeDoc.RemoveWMailFileProperties(email);
            return true;
        }
    }
}
