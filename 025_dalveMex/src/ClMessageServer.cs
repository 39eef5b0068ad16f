/*
 * Declares two plain data classes that only carry values: each string property starts as an empty
 * string rather than null, and neither class has behavior of its own.
 */
using daldaTia.IWInterfaces;

namespace dalveMex
{
    /// <summary>
    /// 描述outlook的文件夹
    /// </summary>
    public class CLinkFolder
    {
        public long m_iServerSid { get; set; }
        public string m_strFolderEntryID { get; set; } = string.Empty;
        public string m_strStoreEntryID { get; set; } = string.Empty;
        public string m_strFolderName { get; set; } = string.Empty;
        public string m_strDatabase { get; set; } = string.Empty;
        public string m_strFolderID { get; set; } = string.Empty;
    }

    /// <summary>
    /// 文件夹信息，主要是web notification
    /// </summary>
    public class CFolderInfo
    {
        public string m_sOutlookFolderEntryID { get; set; } = string.Empty;
        public string m_sStoreEntryID { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to zero, and no status values are defined here.
        /// </summary>
        public int m_nTaskStatus { get; set; }

        public int m_nRequestID { get; set; }
        public string m_sWorkFolderID { get; set; } = string.Empty;
        /// <summary>
        /// Starts true rather than false, so a new instance reports true until a caller sets it
        /// otherwise.
        /// </summary>
        public bool m_bCopy { get; set; } = true;
        public string m_sOutlookFolderName { get; set; } = string.Empty;
        public int m_nItemsCount { get; set; }
    }
    
}
