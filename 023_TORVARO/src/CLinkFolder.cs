/*
 * Holds one LINK_FOLDERS row as GetLinkedFolder reads it, with every column copied as text except
 * ServerSid, which is converted to a 64-bit integer.
 */
namespace TORVARO
{
    public class CLinkFolder
    {
        public long m_iServerSid { get; set; }
        public string m_strFolderEntryID { get; set; } = string.Empty;
        public string m_strStoreEntryID { get; set; } = string.Empty;
        public string m_strFolderName { get; set; } = string.Empty;
        public string m_strDatabase { get; set; } = string.Empty;
        public string m_strFolderID { get; set; } = string.Empty;

    }
}
