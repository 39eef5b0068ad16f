namespace daldaTia.Work.Tools
{
    public class WOfficeSaveAsEventArgs : WOfficeEventArgs
    {
        /// <summary>
        /// The DocumentProfile of the new document created in Save As.
        /// </summary>
        public IWDocumentProfile NewDocumentProfile { get; set; }
        /// <summary>
        /// Says whether Save As creates a new version rather than a separate document.
        /// </summary>
        public bool AsNewVersion { get; set; }
    }
}
