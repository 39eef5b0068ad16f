namespace daldaTia.iwObjects
{
    /// <summary>
    /// What the manifest asks for a file: its name is the text written in the manifest line.
    /// </summary>
    public enum WConfigurationManifestEntryTypes
    {
        Delete,
        cmetDelete = Delete,
        Removed = Delete,
    }

    /// <summary>
    /// Entry into the configuration manifest file.
    /// </summary>
    public class WConfigurationManifestEntry
    {
        /// <summary>
        /// Set only by the constructor; the entry cannot change afterwards.
        /// </summary>
        private WConfigurationManifestEntryTypes configManifestEntryType;
        private string fileName;

        /// <summary>
        /// Initializes a new instance of the <see cref="WConfigurationManifestEntry"/> class.
        /// </summary>
        /// <param name="configManifestEntryType">Type of the configuration manifest entry.</param>
        /// <param name="fileName">Name of the file.</param>
        public WConfigurationManifestEntry(WConfigurationManifestEntryTypes configManifestEntryType, string fileName)
        {
            this.configManifestEntryType = configManifestEntryType;
            this.fileName = fileName;
        }

        /// <summary>
        /// Gets the type of the configuration manifest entry.
        /// </summary>
        /// <value>
        /// The type of the configuration manifest entry.
        /// </value>
        public WConfigurationManifestEntryTypes ConfigurationManifestEntryType
        {
            get { return this.configManifestEntryType; }
        }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        public string FileName
        {
            get { return this.fileName; }
        }
    }
}
