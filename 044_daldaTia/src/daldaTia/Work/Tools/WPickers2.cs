using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// The servers of a set of plug-in sessions, as the web pickers list them (server name: the
    /// session's relative REST host URL).
    /// </summary>
    public class WPickerSessionList : IWFormServerList
    {
        private readonly IPlugInSessions sessions;
        private string current;

        public WPickerSessionList(IPlugInSessions sessions)
        {
            this.sessions = sessions ?? throw new ArgumentNullException(nameof(sessions));
        }

        public string[] servers => sessions.Select(Name).ToArray();

        public string current_server
        {
            get { return current; }
            set
            {
                if (!servers.Contains(value, StringComparer.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException("the value does not exist in the server collection");
                }
                current = value;
            }
        }

        public bool TryGetServerByName(string name, object token, out IWFormServer server)
        {
            IPlugInSession2 s = sessions.FirstOrDefault(x => string.Compare(Name(x), name, true) == 0 || (token != null && x.AuthToken == token.ToString()));
            server = s == null ? null : new WFormServer { Url = s.RestHostUrl, Token = s.AuthToken, LoginUserId = s.UserId, CustomerId = s.CustomerId };
            return server != null;
        }

        private static string Name(IPlugInSession2 s)
        {
            return daldaTia.Utilities.UrlUtil.GetRelativeUrl(s.RestHostUrl, true);
        }
    }

    /// <summary>
    /// A folder picked in a location picker.
    /// </summary>
    public class WLocationProfile : IWLocationProfile
    {
        private readonly WPickerData.WObject obj;

        public WLocationProfile(WPickerData.WObject obj)
        {
            this.obj = obj ?? throw new ArgumentNullException(nameof(obj));
        }

        public string FolderID => obj.ID;
        public string FolderLibrary => obj["database"]?.ToString();
        public string OwnerID => obj["owner"]?.ToString();
        public string ParentID => obj["parent_id"]?.ToString();
        public string FolderName => obj["name"]?.ToString();
        public string WorkspaceID => obj["workspace_id"]?.ToString();

        public object GetAttributeValueByID(WSProfileAttributeID attrID)
        {
            return new WDocument(obj.ProfileAsJson, null, null).GetAttributeValueByID(attrID);
        }
    }

    /// <summary>
    /// Base of the session-aware pickers: the web picker (PickerObject) is made by the host's form
    /// factory for the selected session, listing the servers of all the sessions.
    /// </summary>
    public abstract class WPicker2<T> : IDisposable where T : class, IWPicker
    {
        private T picker;

        protected WPicker2(IPlugInSessions sessions)
        {
            Sessions = sessions;
        }

        protected IPlugInSessions Sessions { get; }

        public IPlugInSession2 SelectedSession { get; set; }

        public T PickerObject => picker ?? (picker = Create(((IPlugInHostForms)SelectedSession.Host).FormFactory, SelectedSession,
            Sessions == null ? null : new WPickerSessionList(Sessions) { current_server = daldaTia.Utilities.UrlUtil.GetRelativeUrl(SelectedSession.RestHostUrl, true) }));

        protected abstract T Create(IWFormFactory factory, IPlugInSession2 session, IWFormServerList servers);

        public DialogResult ShowModal() { return PickerObject.ShowModal(); }
        public DialogResult ShowModal(IWin32Window owner) { return PickerObject.ShowModal(owner); }

        protected static IWDocumentProfile ToProfile(WPickerData.WObject o)
        {
            return o == null ? null : WDocumentProfile.Parse(new WDocument(o.ProfileAsJson, null, null));
        }

        public void Dispose()
        {
            (picker as IDisposable)?.Dispose();
            picker = null;
        }
    }

    public class WFilePicker2 : WPicker2<IWFilePicker>, IWFilePicker2
    {
        public WFilePicker2(IPlugInSession2 session) : base(null) { SelectedSession = session; }
        public WFilePicker2(IPlugInSessions sessions) : base(sessions) { }

        protected override IWFilePicker Create(IWFormFactory factory, IPlugInSession2 session, IWFormServerList servers)
        {
            return factory.CreateFilePicker(session.RestHostUrl, session.AuthToken, servers);
        }

        public IWDocumentProfile SelectedDocument => SelectedDocuments.FirstOrDefault();
        public IWDocumentProfile[] SelectedDocuments => (PickerObject.SelectedDocuments ?? new WPickerData.WObjects()).Select(ToProfile).ToArray();
    }

    public class WLocationPicker2 : WPicker2<IWLocationPicker>, IWLocationPicker2
    {
        public WLocationPicker2(IPlugInSession2 session) : base(null) { SelectedSession = session; }
        public WLocationPicker2(IPlugInSessions sessions) : base(sessions) { }

        protected override IWLocationPicker Create(IWFormFactory factory, IPlugInSession2 session, IWFormServerList servers)
        {
            return factory.CreateLocationPicker(session.RestHostUrl, session.AuthToken, servers);
        }

        public IWLocationProfile SelectedLocation => SelectedLocations.FirstOrDefault();
        public IWLocationProfile[] SelectedLocations => (PickerObject.SelectedLocations ?? new WPickerData.WObjects()).Select(o => (IWLocationProfile)new WLocationProfile(o)).ToArray();
    }

    public class WNewProfilePicker2 : WPicker2<IWNewProfilePicker>, IWNewProfilePicker2
    {
        public WNewProfilePicker2(IPlugInSession2 session) : base(null) { SelectedSession = session; }
        public WNewProfilePicker2(IPlugInSessions sessions) : base(sessions) { }

        protected override IWNewProfilePicker Create(IWFormFactory factory, IPlugInSession2 session, IWFormServerList servers)
        {
            return factory.CreateNewProfilePicker(session.RestHostUrl, session.AuthToken, servers);
        }

        public IWLocationProfile SaveLocation => PickerObject.SaveLocation == null ? null : new WLocationProfile(PickerObject.SaveLocation);
        public IWDocumentProfile NewDocument => ToProfile(PickerObject.NewDocument);
    }

    public class WNewVersionPicker2 : WPicker2<IWNewVersionPicker>, IWNewVersionPicker2
    {
        public WNewVersionPicker2(IPlugInSession2 session, IWDocumentProfile doc) : base(null)
        {
            SelectedSession = session;
            OriginalDocument = doc;
        }

        protected override IWNewVersionPicker Create(IWFormFactory factory, IPlugInSession2 session, IWFormServerList servers)
        {
            IWNewVersionPicker p = factory.CreateNewVersionPicker(session.RestHostUrl, session.AuthToken);
            p.OriginalDocumentID = OriginalDocument?.DocumentID;
            return p;
        }

        public IWDocumentProfile OriginalDocument { get; }
        public IWDocumentProfile NewVersionDocument => ToProfile(PickerObject.NewVersionDocument);
    }
}
