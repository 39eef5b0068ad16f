namespace daldaTia.iwObjects
{
    /// <summary>
    /// FileUtil.FileExists results, as WSysConfig and WTypesMapping compare them.
    /// </summary>
    public enum FileProperties
    {
        WIInvalidPath = daldaTia.Utilities.FileUtil.FileExistResult.invalidPath,
        WIFileNotExist = daldaTia.Utilities.FileUtil.FileExistResult.fileNotExisted,
        WIFileExist = daldaTia.Utilities.FileUtil.FileExistResult.fileExisted,
        WIDirectoryExist = daldaTia.Utilities.FileUtil.FileExistResult.directoryExisted
    }
}
