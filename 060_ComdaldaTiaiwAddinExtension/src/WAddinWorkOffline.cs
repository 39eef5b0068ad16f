/*
 * Runs the ribbon command that switches work-offline mode and decides whether that command is
 * shown. Both use one per-user registry value. Execute reads the requested mode from the context
 * item "daldaTia.EnableWorkOffline" and, only when it holds a bool, logs an analytics event and
 * writes that value as 1 or 0. Visible and the analytics logic read the same value back, with 0
 * used when the value is absent.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Microsoft.Win32;
using Com.daldaTia.iwAddinObjects;

namespace Com.daldaTia.iwAddinExtension
{
    [ComVisible(true)]
    [Guid("37195016-6F76-4948-9A39-CE0D86C84E8C")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinWorkOffline")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    public class WAddinWorkOffline : WAddinBaseCommand
    {
        #region Properties

        public override bool Visible
        {
            // The command shows only while the registry value is 0 or missing, so it is hidden
            // once offline mode has been stored as 1.
            get { return IsWorkOfflineDisabled(); }
        }

        #endregion

        #region Constructor

        public WAddinWorkOffline()
        {
            // Sets the command name, label and ribbon type before the host calls Initialize.
            Name = "daldaTia.iwCommands.WWorkOfflineCmd";
            Label = LocalizableResources.IDS_WORK_OFFLINE;
            CommandType = IWCommandType.iwCmdTypeRibbonPrimary;
        }

        #endregion

        #region RibbonBase overrides

        public override long Initialize(IWContextItems context)
        {
            Log.TraceEnter();

            base.Initialize(context);

            Log.TraceExit();

            return 0;
        }

        public override long Execute()
        {
            Log.TraceEnter();

            base.Execute();

            try
            {
                this.SwitchWorkOffline();

                // Tells the host to close the pane, which is only reached when the switch did not
                // throw.
                CommandExecuteStatus = IWCommandExecuteStatus.iwCmdExecuteStatusClosePaneOnSucceeded;
            }
            catch (Exception exception)
            {
                // Any failure is handed to the shared exception handling and reported as -1. The
                // trace exit is skipped on this path.
                this.CheckCommonException(exception);
                return -1;
            }

            Log.TraceExit();
            return 0;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Set value to registry
        /// </summary>
        /// <param name="key">The registry key</param>
        /// <param name="location">The registry key path</param>
        /// <param name="name">The value name</param>
        /// <param name="value">value to set</param>
        public virtual void SetRegistryValue(RegistryKey key, string location, string name, int value)
        {
            RegistryHandler.SetDWORDValue(key, location, name, value);
        }

        /// <summary>
        /// Get value from registry
        /// </summary>
        /// <param name="key">The registry key</param>
        /// <param name="location">The registry key path</param>
        /// <param name="name">The value name</param>
        /// <param name="defaultValue">default value if no existing value</param>
        public virtual int GetRegistryValue(RegistryKey key, string location, string name, int defaultValue)
        {
            return RegistryHandler.GetDWORDValue(key, location, name, defaultValue);
        }

        #endregion

        #region Private Methods

        private void SwitchWorkOffline()
        {
            object workOffline = ContextItems.ObjectByName(@"daldaTia.EnableWorkOffline");

            // A missing or non-bool context value leaves the registry and analytics untouched.
            if (workOffline is bool)
            {
                bool bOffline = (bool)workOffline;

                // The event is logged before the registry write, so the "still offline" check in
                // LogWorkOfflineAnalyticEvent sees the previous mode.
                LogWorkOfflineAnalyticEvent(bOffline);

                SetRegistryValue(Registry.CurrentUser, @"Software\daldaTia\Work\10.0\ADFS\RegisteredServers", "WorkOffline", bOffline ? 1 : 0);
            }
        }

        private bool IsWorkOfflineDisabled()
        {
            // Returns true when the value is 0, and also when it is absent, because 0 is passed as
            // the default.
            int nWorkOffline = GetRegistryValue(Registry.CurrentUser, @"Software\daldaTia\Work\10.0\ADFS\RegisteredServers", "WorkOffline", 0);

            return nWorkOffline == 0;
        }

        private void LogWorkOfflineAnalyticEvent(bool bOffline)
        {
            Log.TraceEnter();
            // With no preferred server or analytics agent, no event is sent, and the trace exit is
            // skipped.
            IWRestAnalyticsAgent analyticsAgency = WServerMgr.Instance.PreferredServer?.RestAgency.AnalyticsAgent;
            if (analyticsAgency == null)
                return;

            Dictionary<string, object> properties = new Dictionary<string, object>();

            if (bOffline)
            {
                analyticsAgency.Track("Work Offline Clicked", properties);
            }
            else
            {
                // Switching back online is tracked only when offline mode is currently stored as
                // 1. For example, a stored 1 with a requested false sends "Server Clicked While
                // Working Offline".
                if (!IsWorkOfflineDisabled())
                {
                    analyticsAgency.Track("Server Clicked While Working Offline", properties);
                }
            }
            Log.TraceExit();
        }

        #endregion
    }
}
