namespace jalvoTra
{
    /// <summary>
    /// How the cleanup removes an install: delete its folders and keys (/k), or run its uninstaller (/x).
    /// </summary>
    public enum ERemoveType
    {
        Cleanup,
        Uninstall
    }
}
