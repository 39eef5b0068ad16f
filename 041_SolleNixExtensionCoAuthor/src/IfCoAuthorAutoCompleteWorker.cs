namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Auto-complete cache that is held in the registry. Load has to come before Add and Fill, and
    /// Save has to be called for changes to last.
    /// </summary>
    public interface IfCoAuthorAutoCompleteWorker
    {
        /// <summary>
        /// Load the data from work registry
        /// </summary>
        void Load();

        /// <summary>
        /// Save the data to work registry
        /// </summary>
        void Save();

        /// <summary>
        /// Add value to the cache
        /// </summary>
        /// <param name="key">key of the entry</param>
        /// <param name="value">value of the entry</param>
        /// <returns>ture if exists in the cache</returns>
        bool Add(string key, string value);

        /// <summary>
        /// Fillin the text box for autocompletion
        /// </summary>
        /// <param name="boxObject">box object</param>
        /// <param name="pattern">the input pattern</param>
        void FillinAutocompleteBox(object boxObject, string pattern);
    }
}
