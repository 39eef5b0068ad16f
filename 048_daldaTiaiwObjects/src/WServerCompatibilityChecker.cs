/*
 * Decides which server features can be used by comparing the server's web app version against
 * fixed minimums. WebAppVersion fetches the version from the server's setting agent while none is
 * loaded and the server is not known to be unreachable, then stores it in the registry under the
 * server's display name. IsCapabilityAvailableOffline reads that stored value when no version is
 * loaded. For health checking and the reset browser dialog, a six-digit build number selects the
 * cloud minimum, and any other build selects the on-premises minimum.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace daldaTia.iwObjects
{
    // This class is used to determine whether or not the web app version (work folder 10.4.0) supports the health checking status feature.
    [Guid("7D4FA31D-DE88-4A46-89BC-8D6E91DE3E84")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("daldaTia.iwObjects.WServerCompatibilityChecker")]
    [ComVisible(true)]
    public class WServerCompatibilityChecker : IWServerCompatibilityChecker
    {
        /// <summary>
        /// Also drives WebUrlPrefix: servers at or above this version are addressed under /work.
        /// </summary>
        private const string MIN_WEBAPP_VER = "10.2.1.0";

        private const string HEALTH_CHECKING_MIN_ON_PREM_WEBAPP_VER = "10.4.0.114";
        private const string HEALTH_CHECKING_MIN_CLOUD_WEBAPP_VER = "10.2.202107.31";

        private const string RESET_BROWSER_DIALOG_MIN_ON_PREM_WEBAPP_VER = "10.4.0.114";
        private const string RESET_BROWSER_DIALOG_MIN_CLOUD_WEBAPP_VER = "10.2.202107.44";

        private Version _webAppVersion;

        #region Properties

        protected IWDaldaTiaServer Server { get; set; }

        public static Func<IWDaldaTiaServer, IWServerCompatibilityChecker> CreateInstance { get; set; } = (server) => new WServerCompatibilityChecker(server);

        #endregion Properties

        public WServerCompatibilityChecker(IWDaldaTiaServer server)
        {
            Server = server ?? throw new ArgumentNullException("server");
        }

        public bool IsCapabilityAvailableOffline(EnumCapability capability)
        {
            Log.TraceEnter();

            // Saved so that the registry value loaded below is used only for this call; afterwards
            // the field goes back to what it was.
            Version current = _webAppVersion;
            bool result;

            if (_webAppVersion == null)
            {
                // Check if webapp version is cached in registry.
                if (Version.TryParse(RegistryHandler.GetStringValue($@"Software\daldaTia\Work\10.0\ADFS\RegisteredServers\{Server.Display_name}",
                    "WebAppVersion", ""), out Version v))
                {
                    Log.Debug($"cached web app version: {v}");
                    _webAppVersion = v;
                }

                // A missing or unparsable registry value gives false for every capability.
                if (_webAppVersion == null)
                {
                    Log.TraceExit("web app version not cached in the registry");
                    return false;
                }
            }

            result = IsCapabilityAvailable(capability);

            // Restoring null here means a later WebAppVersion read still queries the server rather
            // than relying on the registry copy.
            _webAppVersion = current;

            Log.TraceExit(result.ToString());
            return result;
        }

        public bool IsCapabilityAvailable(EnumCapability capability)
        {
            bool available = false;

            switch (capability)
            {
                case EnumCapability.WorkFolder1004Or102:
                    available = IsWebAppVersionMinimally(MIN_WEBAPP_VER);
                    break;

                case EnumCapability.HealthChecking:
                    if (WebAppVersion != null)
                    {
                        if (WebAppVersion.Build.ToString().Length == 6)
                        {
                            available = IsWebAppVersionMinimally(HEALTH_CHECKING_MIN_CLOUD_WEBAPP_VER);
                        }
                        else
                        {
                            available = IsWebAppVersionMinimally(HEALTH_CHECKING_MIN_ON_PREM_WEBAPP_VER);
                        }
                    }
                    break;

                case EnumCapability.ResetBrowserDialog:
                    if (WebAppVersion != null)
                    {
                        if (WebAppVersion.Build.ToString().Length == 6)
                        {
                            available = IsWebAppVersionMinimally(RESET_BROWSER_DIALOG_MIN_CLOUD_WEBAPP_VER);
                        }
                        else
                        {
                            available = IsWebAppVersionMinimally(RESET_BROWSER_DIALOG_MIN_ON_PREM_WEBAPP_VER);
                        }
                    }
                    break;
            }

            return available;
        }

        private bool IsWebAppVersionMinimally(string minVersion)
        {
            return null != WebAppVersion && WebAppVersion.CompareTo(new Version(minVersion)) > -1;
        }

        public Version WebAppVersion
        {
            get
            {
                // Get webapp version of the server if:
                // * It is not set or there is connection issue;
                // * It is null while the server is reachable;
                // LastReachableStatus is 0 when the server is known to be unreachable.
                if (null == _webAppVersion && null != Server
                    && IWServerReachableStatus.NotReachable != Server.LastReachableStatus)
                {
                    // A null return leaves the field null, so the next read asks the server again.
                    // A non-null version stays in the field for the life of this object.
                    _webAppVersion = Server.RestAgency.SettingAgent.GetWebAppVersion();

                    if (_webAppVersion != null)
                    {
                        // Save webapp version in registry.
                        RegistryHandler.SetStringValue($@"Software\daldaTia\Work\10.0\ADFS\RegisteredServers\{Server.Display_name}",
                            "WebAppVersion", _webAppVersion.ToString());
                    }
                }

                return _webAppVersion;
            }
        }

        /// <summary>
        /// Returns an empty prefix when the version is older than the minimum or unknown.
        /// </summary>
        public string WebUrlPrefix => IsWebAppVersionMinimally(MIN_WEBAPP_VER) ? "/work" : "";
    }
}
