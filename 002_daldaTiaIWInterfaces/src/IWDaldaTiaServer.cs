/*
 * Declares the COM-visible contract for one server connection, extending IWConnector with login
 * state, tokens, database lists, server configuration and a status-change event. Connection state
 * comes in three forms: the IWEnumConnectionMode returned by IsConnected and RecheckConnection,
 * the bool Connected, and the int LastReachableStatus next to the bool IsReachable.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// COM clients bind to this interface by its Guid and, because the interface is dual by
    /// default, by member order too. Changing the Guid or reordering members breaks callers that
    /// were compiled against it.
    /// </summary>
    [ComVisible(true)]
    [Guid("EE7B5613-DA4B-41E7-BAB1-D3B22F3B506B")]
    public interface IWDaldaTiaServer : IWConnector
    {
        #region Properties
        IWEnumLoginType[] Authentication { get; set; }
        string[] Databases { get; set; }
        string[] FarDatabases { get; set; }
        string Display_name { get; } // port number shall be included
        string Domain { get; }
        IWEnumLoginType LoginType { get; set; }
        IWEnumConnectionMode IsConnected { get; }
        bool IsReachable { get; }
        IWUser LoginUser { get; set; }//document creator
        string LoginUserID { get; }
        IiClientV2 RestService { get; }
        bool TokenExists { get; }
        #endregion 

        #region Methods

        IWDaldaTiaServer Clone();
        IWDaldaTiaServer Clone(string extensionID); //pass empty string to clone session only
        void Clear();
        IWCaptionInfos Captions { get; }
        IWOptionKeys SysConfigurations { get; }
        IWAppTypes TypesMapping { get; }
        bool DatabaseExists(string db);
        bool IsFarDatabase(string db);
        /// <summary>
        /// Force checking connectivity regardless of last checked time. Use this method when your app is from
        /// offline to online( i.e. reconnect to internet)
        /// </summary>
        /// <returns></returns>
        IWEnumConnectionMode RecheckConnection();
        void RefreshTokenIfExpired();
        void ForceRefreshToken();
        void UpdateAuthentication(IWEnumLoginType loginType);
        /// <summary>
        /// The int result and the two out values report the outcome separately. bSilentLogin is an
        /// optional parameter, so its default value is compiled into each caller.
        /// </summary>
        int AutoLogin(out int lastErrorCode, out string lastError, bool bSilentLogin = false);
        void Logout();
        IWOptionKeys GetSysConfig();

        IWServerCompatibilityChecker CompatibilityChecker { get; }

        bool HasSameUserID(IWDaldaTiaServer server);

        String WebUrlPrefix { get; }

        IWRestAgency RestAgency { get; }
        int LastReachableStatus { get; }

        bool Connected { get; }

        bool LoginCanceled { get; }

        String CustomerID { get; }
        #endregion

        event EventHandler ServerStatusChanged;

        string PingUrl { get; set; }

        void SilentAuth();
    }
}
