namespace daldaTia.iwObjects
{
    /// <summary>
    /// The activities that WIPC messages tell of; sent as numbers.
    /// </summary>
    public enum WIPCActivityType
    {
        ACTIVITY_NONE = 0,
        CHECKOUT,
        CHECKIN,
        DOC_CLOSE,
        DOWNLOAD,
        PRINT,
        WEBDOWNLOAD,
        OfflineListing,
        UpdateStatus,
        IPC_UPDATE_AVAIL,
        IPC_UPDATE_DOWNLOADED,
        IPC_UPDATE_INSTALLED,
        IPC_UPDATE_CHECKED,
        IPC_DOWNLOADING,
        IPC_INSTALLING,
        IPC_UNATTENDED_INSTALLED,
        RestSdkResumeMonitorFile,
        RestSdkSaveSyncFile,
        WIPCActivityTypeSystem,
        IAT_SYNC,
        IAT_INVALID = ACTIVITY_NONE,
        IAT_CHECKIN = CHECKIN,
        UpdateChecked = IPC_UPDATE_CHECKED,
        InstallingUpdate = IPC_INSTALLING,
        UnattendedUpdateInstalled = IPC_UNATTENDED_INSTALLED,
    }
}
