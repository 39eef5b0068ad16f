namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Typed wrapper around the host's command context. Item names come from Constants.ContextItem.
    /// </summary>
    public interface IfIWorkContextItems
    {
        /// <summary>
        /// The object context
        /// </summary>
        object Context { get; }

        /// <summary>
        /// Check if the work is in offsite mode
        /// </summary>
        /// <returns></returns>
        bool IsOffSiteMode();

        /// <summary>
        /// Retrieve the list of work sessions in the context
        /// </summary>
        /// <returns></returns>
        IfIWorkSession[] GetSessions();
        /// <summary>
        /// Removes the items that a search left in the context, so they do not spill over into the
        /// next command.
        /// </summary>
        void RemoveSearchContextItems();

        /// <summary>
        /// Get the item in the context as object
        /// </summary>
        /// <param name="item">item name</param>
        /// <returns>item value</returns>
        object Item(string item);

        /// <summary>
        /// Get the typed item in the context
        /// </summary>
        /// <typeparam name="T">item type</typeparam>
        /// <param name="item">item name</param>
        /// <returns>item value</returns>
        T Item<T>(string item);

        /// <summary>
        /// Returns defaultValue when the item is missing or cannot be converted to T.
        /// </summary>
        T Item<T>(string item, T defaultValue);

        /// <summary>
        /// Add a item to the context
        /// </summary>
        /// <param name="item">item name</param>
        /// <param name="obj">item value</param>
        void Add(string item, object obj);

        /// <summary>
        /// Remove a item from the context
        /// </summary>
        /// <param name="item">item name</param>
        void Remove(string item);

        /// <summary>
        /// Replace the value of a given item in the context
        /// </summary>
        /// <param name="item"></param>
        /// <param name="value"></param>
        void Set(string item, object value);

        /// <summary>
        /// Writes the context contents to a diagnostic output.
        /// </summary>
        void Dump();

    }
}
