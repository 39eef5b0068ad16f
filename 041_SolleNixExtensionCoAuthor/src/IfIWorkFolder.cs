namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// solleNix folder interface, which is a row in the folder tile of the explorer.
    /// The folder can be a folder, DMS Search, Work Search.
    /// </summary>
    public interface IfIWorkFolder
    {
        /// <summary>
        /// The host folder object that this wrapper sits on.
        /// </summary>
        object FolderObject { get; }

        /// <summary>
        /// Check if this folder can contain documents. All folders are potential to contain document, search in the future
        /// </summary>
        bool IsDocumentFolder { get; }

        /// <summary>
        /// Is this a Document Search folder
        /// </summary>
        bool IsDocumentSearchFolder { get; }

        /// <summary>
        /// Check if user has create permission in the folder
        /// </summary>
        bool CanImportDocument { get; }
    }
}
