namespace iwWCS
{
    /// <summary>Why a mapped-folder message could not be filed.</summary>
    public enum ErrorReasons
    {
        Unknown = 0,
        InsufficientRights,
        FolderNotFound
    }
}
