namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Interface for MS Excel Application object that is linked
    /// to <see cref="IWExcelDocument"/> object
    /// </summary>
    public interface IWExcelApplication
    {
        /// <summary>
        /// Get total number of files opened in this Excel Application
        /// </summary>
        int GetFileCount(bool includeProtectedFile);
        /// <summary>
        /// Close a specific file opened in this Excel Application
        /// </summary>
        bool CloseFile(string fileName);
    }
}
