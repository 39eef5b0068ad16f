namespace daldaTia.IWInterfaces
{
    /// <summary>Return values of a command's Execute: success, failure, or back to the previous command.</summary>
    public enum IWReturnCode : long
    {
        IW_FAILURE = -1,
        IW_SUCCESS = 0,
        IW_PREV_COMMAND = 1,
    }

    /// <summary>
    /// Flags of the items a document picker may return ("daldaTia.Open.AllowSelectionTypes"): a
    /// given version, or the latest version (follow-me).
    /// </summary>
    [System.Flags]
    public enum IWEnumItemTypeFilter
    {
        IWEnumVersion = 1,
        IWEnumFollowMe = 2,
    }
}
