using System;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// A plug-in's session on one server (WPlugInHost.CreateSession / CreateSession2): the server's
    /// login (token, user, URLs) seen through the plug-in session interfaces.
    /// </summary>
    public class WPlugInSession : IPlugInSession, IPlugInSession2
    {
        public static Func<IWDaldaTiaServer, IPlugInHost, PlugInBase, IPlugInSession> CreateInstance = (srv, host, plugin) => new WPlugInSession(srv, host, plugin);

        protected WPlugInSession(IWDaldaTiaServer server, IPlugInHost host, PlugInBase plugin)
        {
            Server = server ?? throw new ArgumentNullException(nameof(server));
            Host = host;
            PlugIn = plugin;
        }

        protected IWDaldaTiaServer Server { get; }

        public IPlugInHost Host { get; }
        public PlugInBase PlugIn { get; }
        public object ActiveServer => Server;
        public IPlugInSessionFactory Factory => WPlugInSessionFactory2.CreateInstance(this);

        public string AuthToken
        {
            get { return Server.RestService?.Token?.ToString(); }
            set { Server.RestService.Token = value; }
        }

        public DateTime AuthTokenExpiry
        {
            get { return Server.RestService?.TokenExpires ?? DateTime.MinValue; }
            set { Server.RestService.TokenExpires = value; }
        }

        public string RestBaseUri => Server.RestService?.RestUrl;
        public string Domain => Server.Domain;
        public string UserId => Server.LoginUserID;
        public string Url => Server.Url;
        public string CustomerRestEndPoint => Server.RestService?.CustomerRestEndPoint;
        public string PreferredLibrary => Server.LoginUser?.preferred_database;
        public string CustomerId => Server.CustomerID;
        public string RestHostUrl => Server.RestService?.RestHostUrl;
        public string WebUrlPrefix => Server.WebUrlPrefix;
        public bool Connected => Server.Connected;

        public bool IsPreferred
        {
            get
            {
                IWDaldaTiaServer preferred = WServerMgr.Instance.PreferredServer;
                return preferred != null && string.Compare(preferred.Url, Server.Url, true) == 0;
            }
        }

        public bool RenewAuthToken()
        {
            string old = AuthToken;
            Server.ForceRefreshToken();
            return Server.TokenExists && AuthToken != old;
        }

        public IPlugInSession Reconnect()
        {
            Server.Logout();
            Server.AutoLogin(out int _, out string _);
            return this;
        }

        public void Logout()
        {
            Server.Logout();
        }

        // The document is opened through its iwl link, with the verb of the open mode.
        public bool OpenDocument(IWDocumentProfile wdoc) { return Open(wdoc, IWLink.Verbs.OPEN); }
        public bool OpenDocumentProtected(IWDocumentProfile wdoc) { return Open(wdoc, IWLink.Verbs.OPENPROTECTED); }
        public bool OpenDocumentReadOnly(IWDocumentProfile wdoc) { return Open(wdoc, IWLink.Verbs.OPENREADONLY); }

        private static bool Open(IWDocumentProfile wdoc, string verb)
        {
            if (string.IsNullOrEmpty(wdoc?.IWL))
            {
                Log.Error("open document: no iwl link");
                return false;
            }
            return IWLink.FromIWL(wdoc.IWL).AppendVerb(verb).Start() != null;
        }
    }

    /// <summary>
    /// Session handed out by WPlugInHost.CreateSession2, on the server cloned for the plug-in.
    /// </summary>
    public class WPlugInSession2 : WPlugInSession
    {
        public static new Func<IWDaldaTiaServer, IPlugInHost, PlugInBase, IPlugInSession2> CreateInstance = (srv, host, plugin) => new WPlugInSession2(srv, host, plugin);

        protected WPlugInSession2(IWDaldaTiaServer server, IPlugInHost host, PlugInBase plugin) : base(server, host, plugin) { }
    }
}
