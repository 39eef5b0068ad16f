/*
 * Wraps a REST feature-flag contract behind the IWAppFeature interface as read-only boolean
 * properties, each passed straight through from the wrapped contract. A null contract is replaced
 * by a newly constructed one, so each flag then reports what that default object holds instead of
 * throwing.
 */
namespace daldaTia.iwObjects
{
    using IWInterfaces;
    using Work.RestServices;

    public class WAppFeature : IWAppFeature
    {
        public WAppFeature(WRestResponseContracts.AppFeature feature)
        {
            // Putting an empty contract in place of null keeps every getter below free of null
            // checks. The wrapped object is never replaced after construction, and each getter
            // reads it at the moment it is called.
            this._feature = feature ?? new WRestResponseContracts.AppFeature();
        }

        private WRestResponseContracts.AppFeature _feature { get; set; }

        #region IWAppFeature Properties

        /// <summary>
        /// Getters add no caching or conversion. A new flag means adding a matching property both
        /// here and on the interface this class implements.
        /// </summary>
        public bool AppStore
        {
            get
            {
                return this._feature.AppStore;
            }
        }

        public bool EmailConversations
        {
            get
            {
                return this._feature.EmailConversations;
            }
        }

        public bool EmailReply
        {
            get
            {
                return this._feature.EmailReply;
            }
        }

        public bool Forms
        {
            get
            {
                return this._feature.Forms;
            }
        }

        public bool GlobalUsers
        {
            get
            {
                return this._feature.GlobalUsers;
            }
        }

        public bool LinkSite
        {
            get
            {
                return this._feature.LinkSite;
            }
        }

        public bool Spm
        {
            get
            {
                return this._feature.Spm;
            }
        }

        public bool SubclassNormalization
        {
            get
            {
                return this._feature.SubclassNormalization;
            }
        }

        public bool AppAuthInfo
        {
            get
            {
                return this._feature.AppAuthInfo;
            }
        }

        public bool AppAuthInfoV2
        {
            get
            {
                return this._feature.AppAuthInfoV2;
            }
        }

        public bool MailboxSync
        {
            get
            {
                return this._feature.MailboxSync;
            }
        }

        public bool DocumentBulkImportSupport
        {
            get
            {
                return this._feature.DocumentBulkImportSupport;
            }
        }

        public bool CustomDomains
        {
            get
            {
                return this._feature.CustomDomains;
            }
        }

        public bool IpAddressAuthorization
        {
            get
            {
                return this._feature.IpAddressAuthorization;
            }
        }

        #endregion
    }
}
