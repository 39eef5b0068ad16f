/*
 * Holds plain data about one mail item. ItemFilingInfo describes an item to be filed.
 * ItemFiledInfo records the outcome: status code, filing date, return code, rate-limit value and
 * the uploaded document.
 */
namespace dalveMex
{
    public class ItemFilingInfo
    {
        public string m_strStoreId { get; set; }
        public string m_strEntryid { get; set; }
        public string m_strSearchKey { get; set; }
        public string m_strDescription { get; set; }
        public string m_strOriginalMessageClass { get; set; }

        public string m_sFolderID { get; set; }

        public string OriginalFilingStatus { get; set; }

        public ItemFilingInfo()
        {
            m_strStoreId = null;
            m_strEntryid = null;
            m_strSearchKey = null;
            m_strDescription = null;
            m_strOriginalMessageClass = null;
            // Unlike the other identifiers, the folder ID and the original filing status start as
            // empty strings, not null.
            m_sFolderID = "";
            OriginalFilingStatus = string.Empty;
        }
    }

    public class ItemFiledInfo
    {
        public string m_strEntryid { get; set; }
        public string m_storeid { get; set; }
        public string m_docid { get; set; }
        public string m_filingfolder { get; set; }
        public virtual string m_messageclass { get; set; }
        public int m_filingStatusCode { get; set; }
        public System.DateTime m_filingDate { get; set; }
        public bool m_bDelete { get; set; }
        public int LastReturnCode { get; set; }
        public int XRateLimit { get; set; }
        public daldaTia.IWInterfaces.IWDocument UploadedEmail { get; set; }

        public ItemFiledInfo()
        {
            m_strEntryid = null;
            m_storeid = null;
            m_docid = null;
            m_filingfolder = null;
            m_messageclass = null;
            m_filingStatusCode = 0;
            // The filing date starts at the default DateTime value, and counters and flags start
            // at zero or false.
            m_filingDate = new System.DateTime();
            m_bDelete = false;
            LastReturnCode = 0;
            XRateLimit = 0;
        }
    }
}
