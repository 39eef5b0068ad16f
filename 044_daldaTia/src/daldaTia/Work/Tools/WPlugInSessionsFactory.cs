namespace daldaTia.Work.Tools
{
    using System;
    using System.Linq;
    using daldaTia.Utilities;
    using daldaTia.IWInterfaces;

    /// <summary>
    /// PlugInSessions factory
    /// </summary>
    public class WPlugInSessionsFactory :
        IPlugInSessionsFactory
    {
        /// <summary>
        /// initialize a new WPlugInSessionsFactory instance
        /// </summary>
        /// <param name="sessions"></param>
        public WPlugInSessionsFactory(IPlugInSessions sessions)
        {
            // A null collection is rejected here so every picker method can query Sessions without
            // a null check.
            if (sessions == null)
                throw new ArgumentNullException("sessions");

            this.Sessions = sessions;
        }

        protected IPlugInSessions Sessions { get; set; }

        /// <summary>
        /// Replaceable factory delegate; WPlugInSessions calls it from its constructor, so a
        /// replacement must not enumerate the collection, which is still empty at that point.
        /// </summary>
        public static Func<IPlugInSessions, IPlugInSessionsFactory> CreateInstance { set; get; } =
            (sessions) => { return new WPlugInSessionsFactory(sessions); };

        /// <summary>
        /// returns a file picker start from startSession.
        /// all sessions with a valid file list service are selectable in the dialog.
        /// </summary>
        /// <param name="startSession"></param>
        /// <returns></returns>
        public IWFilePicker CreateFilePicker(IPlugInSession2 startSession)
        {
            // With no sessions there is nothing to select, so null is returned instead of
            // throwing.
            if (!Sessions.Any())
                return null;

            // A start session outside this collection would leave the dialog preselecting a server
            // it does not list.
            if (startSession != null && !this.Sessions.Contains(startSession))
                throw new ArgumentOutOfRangeException("startSession");

            // A null start session falls back to the first session in the collection.
            if (startSession == null)
                startSession = this.Sessions[0];

            // The cast to IPlugInHostForms is not checked; a host without forms support makes
            // FormFactory throw NullReferenceException.
            return (startSession.Host as IPlugInHostForms).FormFactory.CreateFilePicker
                (startSession.RestHostUrl, startSession.AuthToken, this.CreateServerList(this.Sessions, startSession));
        }

        /// <summary>
        /// returns a location picker start from startSession.
        /// all sessions with a valid recent location list service are selectable in the dialog.
        /// </summary>
        /// <param name="startSession"></param>
        /// <returns></returns>
        public IWLocationPicker CreateLocationPicker(IPlugInSession2 startSession)
        {
            if (!Sessions.Any())
                return null;

            if (startSession != null && !this.Sessions.Contains(startSession))
                throw new ArgumentOutOfRangeException("startSession");

            if (startSession == null)
                startSession = this.Sessions[0];

            return (startSession.Host as IPlugInHostForms).FormFactory.CreateLocationPicker
                (startSession.RestHostUrl, startSession.AuthToken, this.CreateServerList(this.Sessions, startSession));
        }

        /// <summary>
        /// returns a new profile picker start from startSession.
        /// all sessions with a valid folder browse service are selectable in the dialog.
        /// </summary>
        /// <param name="startSession"></param>
        /// <returns></returns>
        public IWNewProfilePicker CreateNewProfilePicker(IPlugInSession2 startSession)
        {
            if (!Sessions.Any())
                return null;

            if (startSession != null && !this.Sessions.Contains(startSession))
                throw new ArgumentOutOfRangeException("startSession");

            if (startSession == null)
                startSession = this.Sessions[0];

            return (startSession.Host as IPlugInHostForms).FormFactory.CreateNewProfilePicker
                (startSession.RestHostUrl, startSession.AuthToken, this.CreateServerList(this.Sessions, startSession));
        }

        /// <summary>
        /// returns a file picker start from startSession.
        /// all sessions with a valid file list service are selectable in the dialog.
        /// </summary>
        /// <param name="startSession"></param>
        /// <returns></returns>
        public IWFilePicker2 CreateFilePicker2(IPlugInSession2 startSession)
        {
            // Same preconditions as CreateFilePicker, but the picker is built directly from the
            // whole collection instead of through the host form factory.
            if (!Sessions.Any())
                return null;

            if (startSession != null && !this.Sessions.Contains(startSession))
                throw new ArgumentOutOfRangeException("startSession");

            if (startSession == null)
                startSession = this.Sessions[0];

            return new WFilePicker2(this.Sessions) { SelectedSession = startSession };
        }

        /// <summary>
        /// returns a location picker start from startSession.
        /// all sessions with a valid recent location list service are selectable in the dialog.
        /// </summary>
        /// <param name="startSession"></param>
        /// <returns></returns>
        public IWLocationPicker2 CreateLocationPicker2(IPlugInSession2 startSession)
        {
            if (!Sessions.Any())
                return null;

            if (startSession != null && !this.Sessions.Contains(startSession))
                throw new ArgumentOutOfRangeException("startSession");

            if (startSession == null)
                startSession = this.Sessions[0];

            return new WLocationPicker2(this.Sessions) { SelectedSession = startSession };
        }

        /// <summary>
        /// returns a new profile picker start from startSession.
        /// all sessions with a valid folder browse service are selectable in the dialog.
        /// </summary>
        /// <param name="startSession"></param>
        /// <returns></returns>
        public IWNewProfilePicker2 CreateNewProfilePicker2(IPlugInSession2 startSession)
        {
            if (!Sessions.Any())
                return null;

            if (startSession != null && !this.Sessions.Contains(startSession))
                throw new ArgumentOutOfRangeException("startSession");

            if (startSession == null)
                startSession = this.Sessions[0];

            return new WNewProfilePicker2(this.Sessions) { SelectedSession = startSession };
        }

        /// <summary>
        /// The server list marks the start session's server as current, using the same name form
        /// that WPlugInSessions.IndexOf(string) matches against.
        /// </summary>
        private IWFormServerList CreateServerList(IPlugInSessions sessions, IPlugInSession2 startSession)
        {
            return new WPickerSessionList(sessions) { current_server = GetServerName(startSession) };
        }

        /// <summary>
        /// Derives the display name from RestHostUrl; WPlugInSessions derives it from Url, so the
        /// two names match only when both URLs reduce to the same relative form.
        /// </summary>
        private string GetServerName(IPlugInSession2 session)
        {
            // A blank RestHostUrl is reported as ArgumentNullException even though the URL is
            // empty rather than null.
            if (String.IsNullOrWhiteSpace(session.RestHostUrl))
                throw new ArgumentNullException("session", "null session RestHostUrl");

            return daldaTia.Utilities.UrlUtil.GetRelativeUrl(session.RestHostUrl, true);
        }
    } // end of class WPlugInSessionsFactory
}
