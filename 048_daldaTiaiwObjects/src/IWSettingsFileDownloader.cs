namespace daldaTia.iwObjects
{
    /// <summary>
    /// Downloads one configuration file into a staging folder (WSettingsFileDownloader).
    /// </summary>
    public interface IWSettingsFileDownloader
    {
        string ConfigurationFullName { get; }

        void DownloadSettingFile(string stagingFolderPath);
    }
}
