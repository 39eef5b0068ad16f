namespace daldaTia.Work.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Globalization;
    using Microsoft.Office.Interop.Outlook;
    using daldaTia.Utilities;
    using daldaTia.IWInterfaces;
    using Marshal = System.Runtime.InteropServices.Marshal;

    /// <summary>
    /// implementation of IPlugInHost interface for Outlook
    /// </summary>
    public class OutlookPlugInHost : WOfficePlugInHost,
        IOutlookPlugInHost,
        IOutlookPlugInHostForms,
        IOutlookPlugInHostNotifications
    {
        #region public members

        /// <summary>
        /// initialize a new PlugInHost instance
        /// </summary>
        public OutlookPlugInHost()
            :
            base()
        {
        }

        /// <summary>
        /// Outlook Application object.
        /// it is null if outlook is not running
        /// </summary>
        public object OutlookApplication
        {
            get
            {
                // The "as" cast returns null when the base Application is not an Outlook
                // Application, as well as when Outlook is not running.
                return base.Application as Microsoft.Office.Interop.Outlook.Application;
            }
        }

        /// <summary>
        /// current locale
        /// </summary>
        public CultureInfo Locale
        {
            get
            {
                return daldaTia.Utilities.Locale.EffectiveLocale
                    ;
            }
        }

        /// <summary>
        /// enumerate all buttons from all indirect loaded plugins
        /// </summary>
        /// <returns></returns>
        private List<IOutlookUIButton> GetButtonsFromLoadedPlugins()
        {
            List<IOutlookUIButton> buttons = new List<IOutlookUIButton>();
            // Collects buttons only from loaded plug-ins that implement IOutlookUIProvider and
            // expose a non-null Buttons list.
            foreach (var entry in this.LoadedPlugIns)
            {
                var ui = entry.Value as IOutlookUIProvider;
                if (null != ui && null != ui.Buttons)
                {
                    buttons.AddRange(ui.Buttons);
                }
            }

            return buttons;
        }
        private List<IOutlookUIButton> m_oBtns;

        /// <summary>
        /// get the button array.
        /// </summary>
        public List<IOutlookUIButton> Buttons
        {
            get
            {
                // Built once on first access; plug-ins loaded after that do not add buttons, and
                // nothing resets the cache.
                if (m_oBtns == null)
                {
                    m_oBtns = GetButtonsFromLoadedPlugins();
                }
                return m_oBtns;
            }
        }

        #region form events

        public event WFormEventHandler SendAndFileForm_OnInitialize;

        public event WFormEventHandler SendAndFileForm_PreOnOK;

        public event WFormEventHandler SendAndFileForm_PostOnOK;

        public event EventHandler SendAndFileForm_OnCancel;

        public event WFormEventHandler InsertAttachmentForm_OnInitialize;

        public event WFormEventHandler InsertAttachmentForm_PreOnOK;

        public event WFormEventHandler InsertAttachmentForm_PostOnOK;

        public event EventHandler InsertAttachmentForm_OnCancel;

        #endregion //form events

        #region notification events

        public event WEMailUploadNotificationHandler OnBeforeEMailUpload;

        #endregion //notification events

        #endregion // public members

        #region protected members

        #region plugin load

        /// <summary>
        /// Load all ready to load plugins of category "outlook".
        /// </summary>
        /// <returns></returns>
        public override bool LoadPlugIns()
        {
            // Limits loading to plug-ins registered under the "outlook" category.
            return base.LoadPlugIns("outlook");
        }
        #endregion //plugin load

        #region event

        /// <summary>
        /// enum of Outlook supported actions, corresponding to PlugInResult.SuppPlugInResult.XmlVal
        /// </summary>
        public enum SupportedActions
        {
            /// <summary>
            /// Member names must match the action names sent by the client, since the mapping
            /// converts to this enum.
            /// </summary>
            OnSendAndFileFormInitialize,
            OnSendAndFileFormCancel,
            OnSendAndFileFormPreOK,
            OnSendAndFileFormPostOK,
            OnInsertAttachmentFormInitialize,
            OnInsertAttachmentFormCancel,
            OnInsertAttachmentFormPreOK,
            OnInsertAttachmentFormPostOK,
        };

        /// <summary>
        /// map action name to delegate
        /// returned value can be casted to action specific event fo this plugin host.
        /// </summary>
        /// <param name="actionEnum">
        /// enum values defined in this class outlook. or callback function enum directly provided
        /// by iw_client.dll.
        /// </param>
        /// <returns>
        /// casted delegate variable of OutlookPlugInHost object.
        /// if failed, it will calls base class's MapToActionDelegate() for mapping.
        /// or it will return null.
        /// </returns>
        protected override MulticastDelegate MapToActionDelegate(object actionEnum)
        {
            SupportedActions action;
            try
            {
                // Values that cannot be converted to this enum are passed to the base class, which
                // handles the shared actions.
                action = (SupportedActions)Convert.ChangeType(actionEnum, typeof(SupportedActions));
            }
            catch
            {
                return base.MapToActionDelegate(actionEnum);
            }

            // An action with no subscribed handler yields null, because an event field is null
            // until something subscribes.
            MulticastDelegate action_handler = null;
            switch (action)
            {
                case SupportedActions.OnSendAndFileFormInitialize:
                    action_handler = this.SendAndFileForm_OnInitialize;
                    break;
                case SupportedActions.OnSendAndFileFormCancel:
                    action_handler = this.SendAndFileForm_OnCancel;
                    break;
                case SupportedActions.OnSendAndFileFormPreOK:
                    action_handler = this.SendAndFileForm_PreOnOK;
                    break;
                case SupportedActions.OnSendAndFileFormPostOK:
                    action_handler = this.SendAndFileForm_PostOnOK;
                    break;
                case SupportedActions.OnInsertAttachmentFormInitialize:
                    action_handler = this.InsertAttachmentForm_OnInitialize;
                    break;
                case SupportedActions.OnInsertAttachmentFormCancel:
                    action_handler = this.InsertAttachmentForm_OnCancel;
                    break;
                case SupportedActions.OnInsertAttachmentFormPreOK:
                    action_handler = this.InsertAttachmentForm_PreOnOK;
                    break;
                case SupportedActions.OnInsertAttachmentFormPostOK:
                    action_handler = this.InsertAttachmentForm_PostOnOK;
                    break;
                default:
                    break;
            }

            return action_handler;
        }
        #endregion // event

        #region notification event
        /// <summary>
        /// enum of Outlook supported notifications, corresponding to PlugInNotificationResult.NotificationType.XmlVal
        /// </summary>
        public enum SupportedNotifications
        {
            /// <summary>
            /// Member names must match the notification names sent by the client.
            /// </summary>
            OnBeforeEMailUpload,

            /// <summary>
            /// Kept so tests can send a notification that has no handler.
            /// </summary>
            OnDummy // used for testing unsupported notification
        };

        /// <summary>
        /// map notification name to delegate
        /// returned value can be casted to notification specific event fo this plugin host.
        /// </summary>
        /// <param name="notificationEnum">
        /// enum values defined in this class outlook. or callback function enum directly provided
        /// by iw_client.dll.
        /// </param>
        /// <returns>
        /// casted delegate variable of OutlookPlugInHost object.
        /// if failed, it will calls base class's MapToNotificationDelegate() for mapping.
        /// or it will log an error and return null.
        /// </returns>
        protected override MulticastDelegate MapToNotificationDelegate(object notificationEnum)
        {
            MulticastDelegate notification_handler = null;
            SupportedNotifications notification;
            try
            {
                // Values that cannot be converted to this enum go to the base class instead.
                notification = (SupportedNotifications)Convert.ChangeType(notificationEnum, typeof(SupportedNotifications));
            }
            catch
            {
                return base.MapToNotificationDelegate(notificationEnum);
            }

            switch (notification)
            {
                case SupportedNotifications.OnBeforeEMailUpload:
                    notification_handler = this.OnBeforeEMailUpload;
                    break;
                default:
                    break;
            }

            // Logs both unsubscribed OnBeforeEMailUpload and enum members with no mapping, such as
            // OnDummy.
            if (null == notification_handler)
                Log.Error(string.Format("not supported notification: {0}", notification));
            return notification_handler;
        }
        #endregion // notification
        #endregion // protected members
    }
}
