using System.Threading.Tasks;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Typed reads of the options the server manager holds (section, key as OptionNames names them).
    /// </summary>
    public static class WOptionsSettings
    {
        public static class Accessibility
        {
            public static bool Enhanced => WOptionsManager.GetOptionValueAsBoolean(WServerMgr.Instance.Options,
                OptionNames.g_strCommon, OptionNames.g_VALUE_DALDATIA_ENHANCED_ACCESSIBILITY, false);
        }

        public static class Footer
        {
            public static string FontName => WOptionsManager.GetOptionValue(WServerMgr.Instance.Options,
                OptionNames.g_strFooter, OptionNames.g_strFooterFontName, null);

            public static int FontSize => WOptionsManager.GetOptionValueAsInt(WServerMgr.Instance.Options,
                OptionNames.g_strFooter, OptionNames.g_strFooterFontSize, 0);

            public static string Alignment => WOptionsManager.GetOptionValue(WServerMgr.Instance.Options,
                OptionNames.g_strFooter, OptionNames.g_strFooterAlignment, null);
        }

        public static class OleLinking
        {
            /// <summary>
            /// The administrator's switch in the options.
            /// </summary>
            public static bool FeatureEnabled => WOptionsManager.GetOptionValueAsBoolean(WServerMgr.Instance.Options,
                OptionNames.g_strCommon, OptionNames.g_VALUE_DALDATIA_OLE_LINKING, false);

            /// <summary>
            /// The user's own choice (client registry key), on top of the switch.
            /// </summary>
            public static bool OptionEnabled => FeatureEnabled &&
                RegistryHandler.GetDWORDValue(WConstants.RegKey.KEY_CLIENT, OptionNames.g_VALUE_DALDATIA_OLE_LINKING, 0) != 0;

            public static bool FeatureEnabledOnDrive => WRestAgency.DriveAgent.IsIntegratedOleLinkingFeatureSupported;

            public static Task<bool> FeatureEnabledOnDriveAsync() => WRestAgency.DriveAgent.IsIntegratedOleLinkingFeatureSupportedAsync();

            /// <summary>
            /// Cleared when the user ticks "do not show again" on the convert-classic-links prompt.
            /// </summary>
            public static bool AskBeforeConvertClassLinks
            {
                get => RegistryHandler.GetDWORDValue(WConstants.RegKey.KEY_CLIENT, WConstants.RegKey.VALUE_ASK_BEFORE_CONVERT_CLASSIC_LINKS, 1) != 0;
                set => RegistryHandler.SetDWORDValue(WConstants.RegKey.KEY_CLIENT, WConstants.RegKey.VALUE_ASK_BEFORE_CONVERT_CLASSIC_LINKS, value ? 1 : 0);
            }
        }

        public static class AutoUpdate
        {
            public static bool ChannelSelectionEnabled => WOptionsManager.GetOptionValueAsBoolean(WServerMgr.Instance.Options,
                OptionNames.g_strWorkAgent, OptionNames.g_strChannelSelectionEnabled, false);
        }
    }
}
