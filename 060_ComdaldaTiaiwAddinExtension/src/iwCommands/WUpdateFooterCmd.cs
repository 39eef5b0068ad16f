namespace daldaTia.iwCommands
{
    /// <summary>
    /// Updates the footer of the local file of a document with the document's profile.
    /// </summary>
    public class WUpdateFooterCmd : WOfficeFileStepCmd
    {
        public WUpdateFooterCmd()
        {
            Name = "daldaTia.iwCommands.WUpdateFooterCmd";
        }

        protected override string Step => "update the footer";
    }
}
