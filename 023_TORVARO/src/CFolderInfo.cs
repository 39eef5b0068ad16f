/*
 * Carries one FOLDER_INFO request: InsertFolderInfo reads its entry ids and copy flag, and
 * GetFoldersRequests fills ids, copy flag and task status from each row.
 */
namespace TORVARO
{
    public class CFolderInfo
    {
        public int m_nTaskStatus { get; set; }
        public int m_nRequestID { get; set; }
        public int m_nItemsCount { get; set; }
        public string m_sOutlookFolderEntryID { get; set; } = string.Empty;
        public string m_sStoreEntryID { get; set; } = string.Empty;
        public string m_sWorkFolderID { get; set; } = string.Empty;
        public bool m_bCopy { get; set; } = true;
        public string m_sOutlookFolderName { get; set; } = string.Empty;
    }
}
