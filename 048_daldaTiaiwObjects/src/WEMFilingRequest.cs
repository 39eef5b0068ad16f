/*
 * Bundles one email-filing request: an email filing profile, a document profile, extra string
 * properties, an operation and a request type, each given a default when the request is built.
 * Server, Database and ServerName are not kept on the request; they are forwarded to the document
 * profile.
 */
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
  public class WEMFilingRequest : WObjectBase, IWEMFilingRequest
    {
        /// <summary>
        /// Each profile object is created once here and exposed only through getters, so callers
        /// fill in these instances rather than replace them.
        /// </summary>
        private IWEmailFilingProfile m_emailprofile = new WEmailFilingProfile();
        private IWDocument m_docprofile = new WDocument();
        private IWStrings m_strs = new WStrings();
        private WEMOperation m_ops = WEMOperation.Create;
        private WEMFilingRequestType m_requestType = WEMFilingRequestType.Document;

        public WEMFilingRequest()
            : base()
        {
            // A new request starts with no access rights until a caller assigns them.
            EffectiveRights = WSAccessRights.wsNoAccess;
        }

        public IWStrings Filters
        {
            get;
        }

        public WEMOperation Operation
        {
            get { return m_ops; }
            set { m_ops = value; }
        }

        public IWStrings OtherProperties
        {
            get { return m_strs; }
        }

        public IWDocument DocProfile
        {
            get { return m_docprofile; }
        }

        public WEMFilingRequestType RequestType
        {
            get { return m_requestType; }
            set { m_requestType = value; }
        }

        public IWObject CreateMultiple(IWStrings EMObjectIDs)
        {
            return null;
        }

        public IWEmailFilingProfile EmailFilingProfile
        {
            get { return m_emailprofile; }
        }

        public WSTypes ObjectType => WSTypes.wsDocument_Email;

        #region IWObject members

        public WSAccessRights EffectiveRights { get; set; }

        public IWDaldaTiaServer Server => DocProfile?.Server;

        /// <summary>
        /// Declared new, so code that holds this object as WObjectBase reads and writes the base
        /// Database value, not the document profile's.
        /// </summary>
        public new string Database
        {
            get { return DocProfile?.Database; }
            set
            {
                if (DocProfile != null)
                {
                    DocProfile.Database = value;
                }
            }
        }

        public new string ServerName
        {
            get { return DocProfile?.ServerName; }
            set
            {
                if (DocProfile != null)
                {
                    DocProfile.ServerName = value;
                }
            }
        }
        #endregion

        public string ExtensionID { get; set; }
    }
}
