namespace daldaTia.Work.Tools
{
    using System;
    using daldaTia.IWInterfaces;
    using daldaTia.Utilities;

    /// <summary>
    /// implementation of IPowerPointPlugInHost interface for PowerPoint
    /// </summary>
    public class PowerPointPlugInHost : WOfficePlugInHost,
        IPowerPointPlugInHost,
        IPowerPointPlugInHostNotifications
    {
        /// <summary>
        /// enum of PowerPoint supported events, 
        /// corresponding to PlugInResult.SuppPlugInResult.XmlVal
        /// </summary>
        public enum SupportedActions
        {
            /// <summary>
            /// Member names must match the event names sent by the client, since the mapping
            /// converts to this enum.
            /// </summary>
            OnAfterNewPresentation,
            OnPresentationOpen,
            OnPresentationBeforeSave,
            OnPresentationSave,
            OnPresentationBeforeClose,
            OnPresentationClose,
            OnPresentationCloseFinal,
            OnPresentationPrint,
            OnPresentationCompare,
            OnPresentationSaveAs,
            // the names the PowerPoint add-in raises
            OnNewPresentation = OnAfterNewPresentation,
            OnOpenPresentation = OnPresentationOpen,
            OnBeforeSave = OnPresentationBeforeSave,
            OnSavePresentation = OnPresentationSave,
            OnClosePresentation = OnPresentationBeforeClose,
            OnCloseFinal = OnPresentationClose,
            OnClosePresentationFinal = OnPresentationCloseFinal,
            OnPrint = OnPresentationPrint,
            SaveAs = OnPresentationSaveAs
        };

        /// <summary>
        /// enum of PowerPoint supported notifications, 
        /// corresponding to PlugInNotificationResult.NotificationType.XmlVal
        /// </summary>
        public enum SupportedNotifications
        {
            /// <summary>
            /// This is the only member, so every notification that converts to this enum is
            /// unsupported.
            /// </summary>
            OnDummy, // used for testing unsupported notification
        };

        #region public members

        /// <summary>
        /// initialize a new PlugInHost instance
        /// </summary>
        public PowerPointPlugInHost()
            :
            base()
        {
        }

        #region form events

        public event WOfficeEventHandler AfterNewPresentation;

        public event WOfficeEventHandler PresentationOpen;

        public event WOfficeEventHandler PresentationBeforeSave;

        public event WOfficeEventHandler PresentationSave;

        public event WOfficeEventHandler PresentationBeforeClose;

        public event WOfficeEventHandler PresentationClose;

        public event WOfficeEventHandler PresentationCloseFinal;

        public event WOfficeEventHandler PresentationPrint;

        public event WDocumentCompareEventHandler PresentationCompare;

        public event WOfficeSaveAsEventHandler PresentationSaveAs;

        #endregion //form events

        #region notification events

        #endregion //notification events

        /// <summary>
        /// PowerPoint Application object.
        /// it is null if PowerPoint is not running
        /// </summary>
        public object PowerPointApplication
        {
            get
            {
                // Returns null when the host application is not PowerPoint or PowerPoint is not
                // running.
                return base.Application as Microsoft.Office.Interop.PowerPoint.Application;
            }
        }

        /// <summary>
        /// Ribbon object with can handle iWork requested
        /// customized tab/group/buttons
        /// </summary>
        public IPowerPointRibbon PowerPointRibbon
        {
            get;
            set;
        }

        /// <summary>
        /// get application specific document(element/profile)
        /// </summary>
        /// <param name="oPresentation">
        /// corresponding native PowerPoint object(Microsoft.Office.Interop.PowerPoint.Presentation)
        /// </param>
        /// <returns>
        /// IWDocumentProfile instance
        /// </returns>
        public IWDocumentProfile GetWDocument(object oPresentation)
        {
            // Only a PowerPoint Presentation is accepted; any other object, or null, throws
            // ArgumentOutOfRangeException.
            Microsoft.Office.Interop.PowerPoint.Presentation presentation = oPresentation as Microsoft.Office.Interop.PowerPoint.Presentation;
            if (null == presentation)
            {
                throw new ArgumentOutOfRangeException("oPresentation");
            }

            // The profile is found by the presentation's full path, so a presentation that has
            // never been saved may have no profile.
            return GetWDocumentFromPath(presentation.FullName);
        }

        /// <summary>
        /// get application OPERAND object for given document(element/profile)
        /// </summary>
        /// <param name="oPresentation">
        /// corresponding native PowerPoint object(Microsoft.Office.Interop.PowerPoint.Presentation)
        /// </param>
        /// <returns>
        /// application specific proxy instance
        /// </returns>
        public IPowerPointDocumentProxy GetDocumentProxy(object oPresentation)
        {
            // A presentation with no stored profile still gets a proxy, whose IsWorkDocument is
            // false.
            return WPowerPointDocumentProxy.CreateInstance(GetWDocument(oPresentation), oPresentation);
        }
        #endregion // public members

        #region protected members

        #region plugin load

        /// <summary>
        /// Load all ready to load plugins of category "powerpoint".
        /// </summary>
        /// <returns></returns>
        public override bool LoadPlugIns()
        {
            // Limits loading to plug-ins registered under the "powerpoint" category.
            return base.LoadPlugIns("powerpoint");
        }
        #endregion //plugin load

        #region event

        /// <summary>
        /// map action name to delegate
        /// returned value can be casted to action specific event fo this plugin host.
        /// </summary>
        /// <param name="actionEnum">
        /// enum values defined in this class. or callback function enum directly provided
        /// by iw_client.dll.
        /// </param>
        /// <returns>
        /// casted delegate variable of PowerPointPlugInHost object.
        /// if failed, it will calls base class's MapToActionDelegate() for mapping.
        /// or it will return null.
        /// </returns>
        protected override MulticastDelegate MapToActionDelegate(object actionEnum)
        {
            SupportedActions action;
            try
            {
                // Values that cannot be converted to this enum are passed to the base class for
                // the shared actions.
                action = (SupportedActions)Convert.ChangeType(actionEnum, typeof(SupportedActions));
            }
            catch
            {
                return base.MapToActionDelegate(actionEnum);
            }

            // Returns null when the matched event has no subscribers.
            MulticastDelegate action_handler = null;
            switch (action)
            {
                case SupportedActions.OnAfterNewPresentation:
                    action_handler = this.AfterNewPresentation;
                    break;
                case SupportedActions.OnPresentationOpen:
                    action_handler = this.PresentationOpen;
                    break;
                case SupportedActions.OnPresentationBeforeSave:
                    action_handler = this.PresentationBeforeSave;
                    break;
                case SupportedActions.OnPresentationSave:
                    action_handler = this.PresentationSave;
                    break;
                case SupportedActions.OnPresentationBeforeClose:
                    action_handler = this.PresentationBeforeClose;
                    break;
                case SupportedActions.OnPresentationClose:
                    action_handler = this.PresentationClose;
                    break;
                case SupportedActions.OnPresentationCloseFinal:
                    action_handler = this.PresentationCloseFinal;
                    break;
                case SupportedActions.OnPresentationPrint:
                    action_handler = this.PresentationPrint;
                    break;
                case SupportedActions.OnPresentationCompare:
                    // Compare and SaveAs use their own handler types; callers must cast the
                    // returned delegate to match.
                    action_handler = this.PresentationCompare;
                    break;
                case SupportedActions.OnPresentationSaveAs:
                    action_handler = this.PresentationSaveAs;
                    break;
                default:
                    break;
            }

            return action_handler;
        }
        #endregion // event

        /// <summary>
        /// Finds an open presentation by path; returns null when PowerPoint is absent, the file
        /// does not exist, no window matches, or a COM call fails.
        /// </summary>
        public override object GetOfficeDocument(IWDocument wDoc)
        {
            Log.TraceEnter();

            var application = this.Application as Microsoft.Office.Interop.PowerPoint.Application;
            if (null == application)
            {
                Log.Debug("powerpoint application object is null");
                Log.TraceExit();
                return null;
            }

            Microsoft.Office.Interop.PowerPoint.Presentation presentation = null;
            try
            {
                string specific_file = wDoc.FilePath;
                if (!IWorkFile.Exists(specific_file))
                {
                    Log.Debug(String.Format("file (\"{0}\") does not exist", specific_file));
                    Log.TraceExit();
                    return null;
                }

                // Protected View windows are searched first, because presentations open there are
                // not listed in Presentations.
                if (application.ProtectedViewWindows.Count > 0)
                {
                    foreach (Microsoft.Office.Interop.PowerPoint.ProtectedViewWindow win in application.ProtectedViewWindows)
                    {
                        // Compares full paths case-insensitively, matching Windows file-system
                        // naming.
                        if (null != win.Presentation &&
                            0 == String.Compare(win.Presentation.FullName, specific_file, true))
                        {
                            Log.Debug("found matched presentation in protected view mode");
                            presentation = win.Presentation;
                            break;
                        }
                    }
                }

                if (null == presentation && application.Presentations.Count > 0)
                {
                    foreach (Microsoft.Office.Interop.PowerPoint.Presentation obj in application.Presentations)
                    {
                        if (0 == String.Compare(obj.FullName, specific_file, true))
                        {
                            Log.Debug("found matched presentation in presentation collection");
                            presentation = obj;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.COM,
                    ex,
                    String.Format("{0}::{1}",
                        System.Reflection.MethodBase.GetCurrentMethod().DeclaringType,
                        System.Reflection.MethodBase.GetCurrentMethod().Name
                        )
                    );
            }
            Log.TraceExit();
            return presentation;
        }

        #region notification event

        /// <summary>
        /// map notification name to delegate
        /// returned value can be casted to notification specific event fo this plugin host.
        /// </summary>
        /// <param name="notificationEnum">
        /// enum values defined in this class. or callback function enum directly provided
        /// by iw_client.dll.
        /// </param>
        /// <returns>
        /// casted delegate variable of PowerPointPlugInHost object.
        /// if failed, it will calls base class's MapToNotificationDelegate() for mapping.
        /// or it will log an error and return null.
        /// </returns>
        protected override MulticastDelegate MapToNotificationDelegate(object notificationEnum)
        {
            SupportedNotifications notification;
            try
            {
                notification = (SupportedNotifications)Convert.ChangeType(notificationEnum, typeof(SupportedNotifications));
            }
            catch
            {
                return base.MapToNotificationDelegate(notificationEnum);
            }

            // Every value that converts to SupportedNotifications is unsupported here; it is
            // logged and null is returned.
            Log.Error(string.Format("not supported notification: {0}", notification));
            // there is no supported notification
            return null;
        }
        #endregion // notification
        #endregion // protected members
    } // end of class PowerPointPlugInHost
}
