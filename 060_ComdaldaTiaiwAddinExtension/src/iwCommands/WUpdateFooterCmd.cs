using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Updates the footer of the local file of a document with the document's profile (the footer
    /// text the add-in's footer command gives, written into the file's existing footer fields).
    /// </summary>
    public class WUpdateFooterCmd : WOfficeFileStepCmd
    {
        public WUpdateFooterCmd()
        {
            Name = "daldaTia.iwCommands.WUpdateFooterCmd";
        }

        protected override string Step => "update the footer";

        protected override bool DoStep(IWOfficeDocument officeDoc, IWDocument profile, IWDaldaTiaServer server)
        {
            return profile != null && officeDoc.UpdateFooter(WDocumentManager.GetFormattedFileName(profile, Options, IWEnumCaptionFormatType.PullDown));
        }
    }
}
