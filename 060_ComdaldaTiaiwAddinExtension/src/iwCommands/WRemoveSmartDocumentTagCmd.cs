namespace daldaTia.iwCommands
{
    /// <summary>
    /// Removes the smart document tag (the link to its server document) from a local file.
    /// </summary>
    public class WRemoveSmartDocumentTagCmd : WOfficeFileStepCmd
    {
        public WRemoveSmartDocumentTagCmd()
        {
            Name = "daldaTia.iwCommands.WRemoveSmartDocumentTagCmd";
        }

        protected override string Step => "remove the smart document tag";
    }
}
