/*
 * Specializes the shared config download for office integration settings by supplying its own
 * mutex name and repository. It passes TIME_TO_DOWNLOAD to the base constructor and reads the last
 * download time from the repository's field. GetInstance makes a new instance on each call, with
 * IgnoreTimeThreshold set.
 */
using daldaTia.IWInterfaces;
using System;

namespace daldaTia.iwObjects
{
    public class WOfficeIntegrationConfigDownload : WConfigDownload
    {
        #region constants

        private const string OFFICE_INTEGRATION_CONFIG_ACCESS_MUTEX_OBJECT = @"3D30CA00-4DA7-4783-9F40-74B59074D70F";

        private const int TIME_TO_DOWNLOAD = 12;

        #endregion constants

        #region overrides

        protected override string MutexName => OFFICE_INTEGRATION_CONFIG_ACCESS_MUTEX_OBJECT;

        protected override System.DateTime TimeLastDownloaded => GetRetrievalDateTime ( ConfigRepo.ConfigFieldName );

        internal override WConfigRepo ConfigRepo => configRepo;

        #endregion overrides

        #region constructors

        public WOfficeIntegrationConfigDownload ( IiClientV2 webAPIService )
            : base ( webAPIService, TIME_TO_DOWNLOAD )
        {

        }

        #endregion constructors

        #region methods

        /// <summary>
        /// Field initializers run before the base constructor, so ConfigRepo already returns this
        /// repository if the base reads it during construction.
        /// </summary>
        private WOfficeIntegrationConfigRepo configRepo = new WOfficeIntegrationConfigRepo ();

        public static IWConfigDownload GetInstance ( IiClientV2 webAPIService, bool bIgnoreTimeThreshold )
        {
            return new WOfficeIntegrationConfigDownload ( webAPIService )
            {
                IgnoreTimeThreshold = bIgnoreTimeThreshold
            };
        }

        #endregion methods
    }
}
