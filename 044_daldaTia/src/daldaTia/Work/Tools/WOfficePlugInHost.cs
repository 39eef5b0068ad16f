using System;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// Base class for all the Office application plugin hosts, such as WORD and Excel
    /// </summary>
    public abstract class WOfficePlugInHost : WPlugInHost, IOfficePlugInHost, IOfficePlugInHostNotifications
    {
        /// <summary>
        /// Each event below is returned by MapToActionDelegate for the SupportedActions member of
        /// the same name, and raised through OnAction.
        /// </summary>
        public event WSendAttachmentEventHandler SendAsAttachment;
        public event WOfficeEventHandler SendAsLink;
        public event WOfficeEventHandler SendAsPdf;
        public event WOfficeEventHandler CoauthoringShare;

        /// <summary>
        /// supported host action functions (plus SaveForm/OpenForm/NewVersionForm actions defined in base class)
        /// </summary>
        public enum SupportedActions
        {
            OnSendAsAttachment,
            OnSendAsLink,
            OnSendAsPdf,
            OnCoauthoringShare,
            // the names the add-in commands raise
            SendAttachment = OnSendAsAttachment,
            SendCopy = OnSendAsPdf,
            saDocSendLink = OnSendAsLink,
            kCoAuthorShare = OnCoauthoringShare
        };

        /// <summary>
        /// supported host notification functions
        /// </summary>
        public enum SupportedNotifications
        {
            OnDummy
        };

        /// <summary>
        /// Holds whatever the native add-in passed to OnStartup(object). Derived hosts cast it to
        /// their own application type, and it stays null until startup.
        /// </summary>
        protected object Application { get; set; }

        /// <summary>
        /// Call back function, called from native Addin during host initialization
        /// </summary>
        /// <param name="application"></param>
        override public void OnStartup(object application)
        {
            // This must be stored before OnStartup() runs, so that plug-ins handling Startup can
            // already reach the application through this host.
            Application = application;
            OnStartup();
        }

        /// <summary>
        /// customization point, obtain host application document object from daldaTia document object
        /// </summary>
        /// <param name="wDoc"></param>
        /// <returns></returns>
        public virtual object GetOfficeDocument(IWDocument wDoc)
        {
            // The base host cannot map documents, so callers must handle null. WordPlugInHost
            // overrides this.
            return null;
        }

        /// <summary>
        /// open a document from an IW link
        /// </summary>
        /// <param name="iwl"></param>
        public void OpenDocumentFromLink(string iwl)
        {
            //sanity test
            if (String.IsNullOrEmpty(iwl))
            {
                // Both null and empty links are rejected, because the verb suffix alone would not
                // be a usable link.
                throw new ArgumentNullException("iwl");
            }

            //launch the IW link with the file open verb
            IWorkProcess.StartWithFileName(string.Format("{0}&&verb=WShellFileOpenCmd", iwl));
        }

        /// <summary>
        /// map action enum to action delegate instance
        /// </summary>
        /// <param name="actionEnum"></param>
        /// <returns></returns>
        protected override MulticastDelegate MapToActionDelegate(object actionEnum)
        {
            SupportedActions en;

            //fall back to base class in case invalid enum
            try
            {
                // Convert.ChangeType succeeds only when the value is already this enum type. An
                // int, a null or another class's enum throws, and the base class then handles that
                // value.
                en = (SupportedActions)Convert.ChangeType(actionEnum, typeof(SupportedActions));
            }
            catch
            {
                return (base.MapToActionDelegate(actionEnum));
            }

            MulticastDelegate tgt = null;

            //supported actions
            switch (en)
            {
                case SupportedActions.OnSendAsAttachment:
                    tgt = SendAsAttachment;
                    break;
                case SupportedActions.OnSendAsLink:
                    tgt = SendAsLink;
                    break;
                case SupportedActions.OnSendAsPdf:
                    tgt = SendAsPdf;
                    break;
                case SupportedActions.OnCoauthoringShare:
                    tgt = CoauthoringShare;
                    break;
            }

            // Stays null when nobody subscribed, and OnEvent then does nothing.
            return tgt;
        }

        /// <summary>
        /// map notification enum to notification delegate instance
        /// </summary>
        /// <param name="notificationEnum"></param>
        /// <returns>host needs to implement the method in case this method is invoked (when the associated notification happens)</returns>
        protected override MulticastDelegate MapToNotificationDelegate(object notificationEnum)
        {
            SupportedNotifications en;

            //fall back to base class in case invalid enum
            try
            {
                // Only values of this class's own SupportedNotifications type get past here. Every
                // other value goes to WPlugInHost.
                en = (SupportedNotifications)Convert.ChangeType(notificationEnum, typeof(SupportedNotifications));
            }
            catch
            {
                return (base.MapToNotificationDelegate(notificationEnum));
            }

            //host needs to implement the method in case this method is invoked (when the associated notification happens)
            Log.Error(string.Format("not supported notification: {0}", en));
            return null;
        }

        /// <summary>
        /// Take the file path as input parameter, use WDocumentManager to obtain the IWDocument, returns IWDocumentProfile!
        /// </summary>
        /// <param name="fullFileName"></param>
        /// <returns>if failed, return null</returns>
        protected IWDocumentProfile GetWDocumentFromPath(string fullFileName)
        {
            // Returns null when the path does not belong to a managed document, and no profile is
            // parsed in that case.
            IWDocument doc = WDocumentManager.GetWObjectFromPath(fullFileName);
            return (doc == null) ? null : WDocumentProfile.Parse(doc);
        }
    }
}
