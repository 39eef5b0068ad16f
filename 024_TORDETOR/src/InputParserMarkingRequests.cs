/*
 * Reads a marking request from a Hashtable through virtual typed properties. Each property reads
 * the table again on every access. Three entry ids are capped at 1024 characters. Other strings
 * come back as stored, and "as string" turns a missing key or a non-string value into null. The
 * int properties unbox directly, so they throw on a missing key or a value of another boxed type.
 * Validate checks that the required strings are all present.
 */
using System.Collections;

namespace TORDETOR
{
    public class InputParserMarkingRequests
    {
        private readonly Hashtable m_oHt;
        public InputParserMarkingRequests(Hashtable ht)
        {
            m_oHt = ht;
        }

        private string Truncate(string sValue, int nMaxLength)
        {
            // Unlike the string Truncate extension, a limit of 0 or less also returns the value
            // unchanged.
            if ((string.IsNullOrEmpty(sValue) || sValue.Length <= nMaxLength || nMaxLength <= 0))
            {
                return sValue;
            }
            else
            {
                return sValue.Substring(0, nMaxLength);
            }
        }

        public virtual string StoreEntryId
        {
            // Values of 1024 characters or fewer pass unchanged. Longer ones keep their first 1024
            // characters.
            get { return Truncate(m_oHt["StoreEntryId"] as string, 1024); }
        }

        public virtual string FolderEntryId
        {
            get { return Truncate(m_oHt["FolderEntryId"] as string, 1024); }
        }

        public virtual string MessageEntryId
        {
            get { return Truncate(m_oHt["MessageEntryId"] as string, 1024); }
        }

        public virtual string WorkServerName
        {
            get { return m_oHt["WorkServerName"] as string; }
        }

        public virtual string WorkDatabaseName
        {
            get { return m_oHt["WorkDatabaseName"] as string; }
        }

        public virtual string WorkFolderId
        {
            get { return m_oHt["WorkFolderId"] as string; }
        }

        public virtual string DocumentId
        {
            get { return m_oHt["DocumentId"] as string; }
        }

        public virtual string FilingOptions
        {
            get { return m_oHt["FilingOptions"] as string; }
        }

        public virtual string FilingLocation
        {
            get { return m_oHt["FilingLocation"] as string; }
        }

        public virtual string FilingFolder
        {
            get { return m_oHt["FilingFolder"] as string; }
        }

        public virtual string FilingStatus
        {
            get { return m_oHt["FilingStatus"] as string; }
        }

        public virtual int FilingStatusCode
        {
            // A missing key throws NullReferenceException. A boxed long or string throws
            // InvalidCastException.
            get { return (int)m_oHt["FilingStatusCode"]; }
        }

        public virtual int DeleteAfterFiling
        {
            get { return (int)m_oHt["DeleteAfterFiling"]; }
        }

        public virtual string FilingDate
        {
            // ToString accepts any stored type, but a missing key throws NullReferenceException.
            get { return m_oHt["FilingDate"].ToString(); }
        }

        public virtual int RequestStatus
        {
            get { return (int)m_oHt["RequestStatus"]; }
        }

        public virtual bool Validate()
        {
            // Eleven string properties must be non-empty, while FilingOptions and the int
            // properties are not checked. The checks stop at the first empty value, and FilingDate
            // is read last, so a missing FilingDate key throws rather than returning false.
            return !(
                        string.IsNullOrEmpty(StoreEntryId) ||
                        string.IsNullOrEmpty(FolderEntryId) ||
                        string.IsNullOrEmpty(MessageEntryId) ||
                        string.IsNullOrEmpty(WorkServerName) ||
                        string.IsNullOrEmpty(WorkDatabaseName) ||
                        string.IsNullOrEmpty(WorkFolderId) ||
                        string.IsNullOrEmpty(DocumentId) ||
                        string.IsNullOrEmpty(FilingLocation) ||
                        string.IsNullOrEmpty(FilingFolder) ||
                        string.IsNullOrEmpty(FilingStatus) ||
                        string.IsNullOrEmpty(FilingDate)
                        );
        }
    }
}
