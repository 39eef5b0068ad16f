namespace iwWCS
{
    /// <summary>The filer jobs the scheduler queues and FilerMonitor runs, and the mail client's logon/shutdown events.</summary>
    public enum FILER_TYPE
    {
        NO_FILER = 0,
        INBOX_FILER,
        MAPPED_FOLDER,
        DIRTY_FOLDER,
        MAILBOX_SYNC,
        RECONCILIATION,
        SEARCH_KEY_INDEX_BUILDER,
        OUTLOOK_LOGON,
        OUTLOOK_SHUTDOWN
    }
}
