namespace daldaTia.Work.Tools
{
    using Newtonsoft.Json;
    using System;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using daldaTia.Utilities;
    using daldaTia.RestService;
    using daldaTia.iwObjects;
    using daldaTia.IWInterfaces;

    ///  <summary>
    ///  factory class for plugin session
    /// </summary>
    public class WPlugInSessionFactory2 :
        IPlugInSessionFactory2
    {
        /// <summary>
        /// Replaceable creation delegate, typed to the base IPlugInSessionFactory, so callers must
        /// cast to reach the version-2 members.
        /// </summary>
        public static Func<IPlugInSession2, IPlugInSessionFactory> CreateInstance = (session) =>
        {
            return new WPlugInSessionFactory2(session);
        };

        protected IPlugInSession2 Session { get; set; }

        /// <summary>
        /// create factory object for session
        /// </summary>
        /// <param name="session"></param>
        public WPlugInSessionFactory2(IPlugInSession2 session)
        {
            // Every member dereferences Session, so a null session is rejected at construction.
            if (session == null)
                throw new ArgumentNullException("session");

            this.Session = session;
        }

        #region IPlugInSessionFactory2 members

        /// <summary>
        /// create missing thread request sender
        /// </summary>
        /// <returns></returns>
        public IWHttpRequester CreateHttpRequester()
        {
            return WHttpRequester.CreateInstance(this.Session);
        }

        /// <summary>
        /// create ui component for file picking for this session
        /// </summary>
        /// <returns>
        /// iw file picker form or null if not implemented
        /// </returns>
        public IWFilePicker CreateFilePicker()
        {
            // Only this session is offered in the dialog, because the server list is built from a
            // one-element collection.
            return (this.Session.Host as IPlugInHostForms).FormFactory.CreateFilePicker(this.Session.RestHostUrl, this.Session.AuthToken,
                this.CreateServerList(this.Session));
        }

        /// <summary>
        /// create ui component for managed location picking for this session
        /// </summary>
        /// <returns>
        /// iw location picker form or null if not implemented
        /// </returns>
        public IWLocationPicker CreateLocationPicker()
        {
            return (this.Session.Host as IPlugInHostForms).FormFactory.CreateLocationPicker(this.Session.RestHostUrl, this.Session.AuthToken,
                this.CreateServerList(this.Session));
        }

        /// <summary>
        /// create ui component for new profile picking for this session
        /// </summary>
        /// <returns>
        /// iw location picker form or null if not implemented
        /// </returns>
        public IWNewProfilePicker CreateNewProfilePicker()
        {
            return (this.Session.Host as IPlugInHostForms).FormFactory.CreateNewProfilePicker(this.Session.RestHostUrl, this.Session.AuthToken,
                this.CreateServerList(this.Session));
        }

        /// <summary>
        /// create a new version picker object
        /// </summary>
        /// <returns></returns>
        public IWNewVersionPicker CreateNewVersionPicker()
        {
            // No server list is passed; the version picker is tied to this session's server alone.
            return (this.Session.Host as IPlugInHostForms).FormFactory.CreateNewVersionPicker(this.Session.RestHostUrl, this.Session.AuthToken);
        }

        /// <summary>
        /// create ui component for file picking for this session
        /// </summary>
        /// <returns>
        /// iw file picker form or null if not implemented
        /// </returns>
        public IWFilePicker2 CreateFilePicker2()
        {
            return new WFilePicker2(this.Session);
        }

        /// <summary>
        /// create ui component for managed location picking for this session
        /// </summary>
        /// <returns>
        /// iw location picker form or null if not implemented
        /// </returns>
        public IWLocationPicker2 CreateLocationPicker2()
        {
            return new WLocationPicker2(this.Session);
        }

        /// <summary>
        /// create ui component for new profile picking for this session
        /// </summary>
        /// <returns>
        /// iw location picker form or null if not implemented
        /// </returns>
        public IWNewProfilePicker2 CreateNewProfilePicker2()
        {
            return new WNewProfilePicker2(this.Session);
        }

        /// <summary>
        /// create a new version picker object
        /// </summary>
        /// <returns></returns>
        public IWNewVersionPicker2 CreateNewVersionPicker2(IWDocumentProfile doc)
        {
            return new WNewVersionPicker2(this.Session, doc);
        }

        /// <summary>
        /// create WDocumentProfile object from given jsonized profile
        /// </summary>
        /// <param name="jsonProfile"></param>
        /// <returns></returns>
        public IWDocumentProfile CreateDocumentProfile(string jsonProfile)
        {
            // Empty or whitespace JSON yields null instead of a parse error.
            if (String.IsNullOrWhiteSpace(jsonProfile))
                return null;

            return WDocumentProfile.Parse(new daldaTia.iwObjects.WDocument(jsonProfile, null, null));
        }
        #endregion //IPlugInSessionFactory2 members

        #region extended factory methods

        /// <summary>
        /// Wraps the single session in a new collection; that collection's constructor also builds
        /// its own sessions factory.
        /// </summary>
        private IWFormServerList CreateServerList(IPlugInSession2 session)
        {
            // Collection initializer, which relies on WPlugInSessions having a public Add method.
            var sessions = new WPlugInSessions() { session };
            return new WPickerSessionList(sessions);
        }

        #endregion
    } // end of class WPlugInSessionFactory2
}
