using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.IWInterfaces;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// application auth info request
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestAppAuthInfo : WRestApiBase
    {
        #region constructors

        /// <summary>
        /// initializes a new instance of WRestAppAuthInfo
        /// </summary>
        /// <param name="appId"></param>
        public WRestAppAuthInfo(string appId)
        {
            // Stored without checks. A null id formats as an empty segment, giving
            // "apps//auth-info".
            AppId = appId;
        }
        #endregion

        #region public methods

        /// <summary>
        /// returns extension info
        /// </summary>
        /// <param name="claims"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        public GetData Get(string claims, string settings)
        {
            // A new query is built on each call, so parameters never carry over between calls.
            WHttpRequestQuery query = new WHttpRequestQuery();
            query.Add("jwt_claims", claims);
            query.Add("settings", settings);

            // AppId fills the path, for example "abc" gives "apps/abc/auth-info". Claims and
            // settings travel in the query string under the keys jwt_claims and settings.
            return Get<GetData>(string.Format(Operation, AppId), query);
        }
        #endregion

        #region response contracts
        /// <summary>
        /// external app auth request get response "app_settings"
        /// </summary>
        [DataContract]
        public class AppSettings
        {
            /// <summary>
            /// "data.settings.app_settings.domain"
            /// </summary>
            [DataMember(Name = "app_settings.domain")]
            public string AppSettingsDomain { get; protected set; }

            /// <summary>
            /// "data.settings.domain"
            /// </summary>
            [DataMember(Name = "domain")]
            public string Domain { get; protected set; }
        }

        /// <summary>
        /// external app auth request get response "data"
        /// </summary>
        [DataContract]
        public class AppAuthInfo
        {
            /// <summary>
            /// "data.jwt"
            /// </summary>
            [DataMember(Name = "jwt")]
            public string Jwt { get; protected set; }

            /// <summary>
            /// "data.settings"
            /// </summary>
            [DataMember(Name = "settings")]
            public AppSettings Settings { get; protected set; }
        }

        /// <summary>
        /// external app auth request("{AppExtensionSite}/apps/{appId}/auth-info") get response
        /// </summary>
        [DataContract]
        public class GetData
        {
            /// <summary>
            /// "data"
            /// </summary>
            [DataMember(Name = "data")]
            public AppAuthInfo AuthInfo { get; protected set; }
        }
        #endregion

        #region private properties
        private string AppId { get; set; }
        #endregion

        #region private fields
        /// <summary>
        /// AppSettings reads "app_settings.domain" as one literal JSON key name, not as a nested
        /// path.
        /// </summary>
        private const string Operation = "apps/{0}/auth-info";
        #endregion
    }
}
