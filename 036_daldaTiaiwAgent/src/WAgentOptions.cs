/*
 * Holds the agent's notification settings as a lazily created singleton. Count and age thresholds
 * come from the server's workagent options, each checked against a fixed range, and the
 * notification display choice is read from and saved to the current user's registry key.
 * Construction registers the instance and runs Load; Load does nothing after a success and retries
 * after a failure. The restart flag and the user-selected update channel bypass this state and
 * read the registry on every access.
 */
using System;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Microsoft.Win32;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Agent option manager.
    /// </summary>
    public class WAgentOptions : IWAgentOptions
    {
        /// <summary>
        /// The numeric values are what Persist writes and LoadRegOptions reads back, so they must
        /// not be renumbered.
        /// </summary>
        private enum ENotificationDisplayOption
        {
            AllNotifications = 0,
            AttentionsOnly = 1,
            NoNotifications = 2
        }
        
        /// <summary>
        /// The first read of Instance constructs an object whose constructor stores itself here, so
        /// later reads return that same object.
        /// </summary>
        private static WAgentOptions _instance;
        private ENotificationDisplayOption _notificationDispOption;

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static IWAgentOptions Instance => _instance ?? new WAgentOptions();

        #region Public members

        // explicit thresholds, read from configuration
        public int NotificationCountThreshold { get; protected set; }
        public int NotificationAgeThreshold { get; protected set; } // in days
        public int AttentionCountThreshold { get; protected set; }
        /// <summary>
        /// AttentionCountThreshold and AttentionAgeThreshold get no constructor default, so they
        /// remain 0 when the server options are unavailable.
        /// </summary>
        public int AttentionAgeThreshold { get; protected set; }

        public bool ShowAllNotifications
        {
            get { return _notificationDispOption == ENotificationDisplayOption.AllNotifications; }
            // Setting false is ignored and setting true selects this option, so the three flags
            // are mutually exclusive and exactly one reads true.
            set { if (value) _notificationDispOption = ENotificationDisplayOption.AllNotifications; }
        }

        public bool ShowAttentionsOnly
        {
            get { return _notificationDispOption == ENotificationDisplayOption.AttentionsOnly; }
            set { if (value) _notificationDispOption = ENotificationDisplayOption.AttentionsOnly; }
        }

        public bool ShowNoNotifications
        {
            get { return _notificationDispOption == ENotificationDisplayOption.NoNotifications; }
            set { if (value) _notificationDispOption = ENotificationDisplayOption.NoNotifications; }
        }

        public WUpdateChannels UpdateChannels { get; set; }

        public bool HideAutoUpdateMenu
        {
            get
            {
                bool hideAutoUpdateMenu = false;
                try
                {
                    // Read from the server options on every access; any exception is logged, and
                    // the property then returns false.
                    hideAutoUpdateMenu = WOptionsManager.GetOptionValueAsBoolean(WServerMgr.Instance.Options, "workagent", "HideAgentAutoUpdateMenu", false);
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.Client, ex, nameof(HideAutoUpdateMenu));
                }

                return hideAutoUpdateMenu;
            }
        }
        #endregion Public members

        #region private members

        /// <summary>
        /// Protected constructor
        /// </summary>
        protected WAgentOptions()
        {
            SetInstance(this);
            // These defaults are set before Load so they survive when server options are missing
            // or fail: a count of 50, an age of 7 days, and attentions only.
            NotificationCountThreshold = 50;
            NotificationAgeThreshold = 7;
            _notificationDispOption = ENotificationDisplayOption.AttentionsOnly;

            // Loaded is always false for a new object, so Load runs on every construction.
            if (!Loaded)
                Load();
        }

        private static void SetInstance(WAgentOptions o)
        {
            _instance = o;
        }

        private bool Loaded { get; set; } = false;

        /// <summary>
        /// Load options from the server configuration and the user's registry.
        /// </summary>
        public void Load()
        {
            if (Loaded)
                return;

            // Loaded is set only after both steps succeed; an exception is logged and leaves it
            // false, so a later call retries.
            try
            {
                LoadConfigureOptions();
                LoadRegOptions();
                Loaded = true;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Client, ex, "Load");
            }
        }

        private void LoadRegOptions()
        {
            using (var regKey = IWorkRegistry.CurrentUser().OpenSubKey("Software\\daldaTia\\Work\\10.0\\Client\\", false))
            {
                if (regKey != null)
                {
                    // A missing value falls back to AttentionsOnly, and values other than 0, 1 or
                    // 2 leave the current option unchanged. A value stored as a non-integer type
                    // fails the cast and is handled by Load's catch.
                    var notifyDispOption = (int)regKey.GetValue("Agent Notifications Display Option", (int)ENotificationDisplayOption.AttentionsOnly);
                    switch (notifyDispOption)
                    {
                        case 0:
                            _notificationDispOption = ENotificationDisplayOption.AllNotifications;
                            break;
                        case 1:
                            _notificationDispOption = ENotificationDisplayOption.AttentionsOnly;
                            break;
                        case 2:
                            _notificationDispOption = ENotificationDisplayOption.NoNotifications;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private void LoadConfigureOptions()
        {
            IWOptions iwOptions = WServerMgr.Instance.Options;
            // Without server options, the count and age thresholds keep their constructor
            // defaults.
            if (iwOptions != null)
            {
                NotificationCountThreshold = GetThresholdOption(iwOptions, "workagent", "NotificationCountThreshold", 50, 1, 100);
                NotificationAgeThreshold = GetThresholdOption(iwOptions, "workagent", "NotificationAgeThreshold", 7, 1, 30);
                AttentionCountThreshold = GetThresholdOption(iwOptions, "workagent", "AttentionCountThreshold", 50, 1, 100);
                AttentionAgeThreshold = GetThresholdOption(iwOptions, "workagent", "AttentionAgeThreshold", 7, 1, 30);
            }
        }

        private int GetThresholdOption(IWOptions options, string optionName, string optionKey, int defaultValue, int min, int max)
        {
            // Unparsable or out-of-range values fall back to the default: with range 1–100 and
            // default 50, "abc" or "200" yields 50, while "100" is kept.
            if (!int.TryParse(StaticMethods.WOptionsManager_GetOptionValue(options, optionName, optionKey, defaultValue.ToString()), out int value))
                value = defaultValue;
            if (value < min || value > max)
                value = defaultValue;

            return value;
        }
        /// <summary>
        /// Persist user saved options.
        /// Only user related options are persisted here.
        /// </summary>
        public void Persist()
        {
            // Only the display option is written; CreateSubKey opens the key, or creates it if
            // missing.
            using (var regKey = IWorkRegistry.CurrentUser().CreateSubKey("Software\\daldaTia\\Work\\10.0\\Client\\"))
            {
                if (regKey != null)
                {
                    regKey.SetValue("Agent Notifications Display Option", (int)_notificationDispOption);
                }
            }
        }

        public static bool UserInitiatedRestart
        {
            // Stored as a DWORD under the Agent subkey; any value other than 1, including a
            // missing value that defaults to 0, reads as false.
            get => RegistryHandler.GetDWORDValue("SOFTWARE\\daldaTia\\Work\\10.0\\Client\\Agent", "UserInitiatedRestart", 0) == 1;
            set => RegistryHandler.SetDWORDValue("SOFTWARE\\daldaTia\\Work\\10.0\\Client\\Agent", "UserInitiatedRestart", value ? 1 : 0);
        }
        /// <summary>
        /// Read on each access from the 32-bit view of the local machine hive, returning an empty
        /// string when absent.
        /// </summary>
        public string UserSelectedUpdateChannel => RegistryHandler.GetStringValue(RegistryHive.LocalMachine, RegistryView.Registry32, "SOFTWARE\\daldaTia\\AgentServices\\AutoUpdate", "Selected Update Channel", string.Empty);

        #endregion private members
    }
}
