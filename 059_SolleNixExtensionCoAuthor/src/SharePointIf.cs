/*
 * Wraps the SharePoint client context, web, lists and a stream reader so that client object model
 * queries can be built and run through interfaces. The usual order holds: reach objects through
 * Web, pass them to Load with the properties wanted, call ExecuteQuery, then read the values. Each
 * navigation property returns a new wrapper around the same underlying object.
 * IfSharePointInputStream_ reads a stream into a buffer sized to its full length.
 */
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.UserProfiles;
using Microsoft.SharePoint.Client.Search.Query;
using Microsoft.SharePoint.Client.Utilities;
using System.Net;


namespace SolleNix.Extension.CoAuthor
{
    public interface IfSharePointClientContext : IDisposable
    {
        ClientContext Object { get; }

        /// <summary>
        /// The authentication mode and credentials must be set before the first ExecuteQuery.
        /// </summary>
        ClientAuthenticationMode AuthenticationMode { get; set; }

        bool FormDigestHandlingEnabled { get; set; }

        IfSharePointWeb Web { get; }


        /// <summary>
        /// Passes the retrievals to ClientContext.Load; nothing is fetched until ExecuteQuery.
        /// </summary>
        void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals)
            where T : ClientObject;

        void ExecuteQuery();

        ICredentials Credentials { get; set; }

        string Url { get; }

        /// <summary>
        /// Handlers attach straight to the wrapped context and are called for each outgoing
        /// request.
        /// </summary>
        event EventHandler<WebRequestEventArgs> ExecutingWebRequest;

        /// <summary>
        /// ServerVersion is known only after a query has run, so reading this earlier fails.
        /// </summary>
        int ServerMajorVersion { get; }
    }

    public class IfSharePointClientContext_ : IfSharePointClientContext
    {

        protected ClientContext m_clientContext;

        public IfSharePointClientContext_(ClientContext clientContext)
        {
            m_clientContext = clientContext;
        }
        public ClientContext Object { get { return m_clientContext; } }

        public IfSharePointWeb Web { get { return new IfSharePointWeb_(Object.Web); } }

        public bool FormDigestHandlingEnabled { get { return Object.FormDigestHandlingEnabled; } set { Object.FormDigestHandlingEnabled = value; } }

        public ClientAuthenticationMode AuthenticationMode { get { return Object.AuthenticationMode; } set { Object.AuthenticationMode = value; } }

        public void ExecuteQuery() { Object.ExecuteQuery(); }

        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            Object.Load(clientObject, retrievals);
        }

        public ICredentials Credentials { get { return Object.Credentials; } set { Object.Credentials = value; } }

        public event EventHandler<WebRequestEventArgs> ExecutingWebRequest
        {
            add { Object.ExecutingWebRequest += value; }
            remove { Object.ExecutingWebRequest -= value; }
        }

        public string Url { get { return Object.Url; } }

        public int ServerMajorVersion { get { return Object.ServerVersion.Major; } }

        /// <summary>
        /// Disposing the wrapper disposes the wrapped context.
        /// </summary>
        public void Dispose()
        {
            Object.Dispose();
        }
    }

    public interface IfSharePointWeb
    {
        Web Object { get; }

        IfSharePointUser CurrentUser { get; }

        IfSharePointUser EnsureUser(string logonName);

        IfSharePointFile GetFileByUrl(string fileUrl);

        IfSharePointFolder GetFolderByServerRelativeUrl(string serverRelativeUrl);

        string Url { get; }

        IfSharePointRoleDefinitionCollection RoleDefinitions { get; }

        IfSharePointFile GetFileByServerRelativeUrl(string serverRelativeUrl);

        IfSharePointListCollection Lists { get; }
    }

    public class IfSharePointWeb_ : IfSharePointWeb
    {
        protected Web m_web;

        public IfSharePointWeb_(Web web)
        {
            m_web = web;
        }

        public Web Object { get { return m_web; } }

        public IfSharePointFile GetFileByServerRelativeUrl(string serverRelativeUrl)
        {
            return new IfSharePointFile_(Object.GetFileByServerRelativeUrl(serverRelativeUrl));

        }

        public IfSharePointListCollection Lists { get { return new IfSharePointListCollection_(m_web.Lists); } }

        public IfSharePointUser CurrentUser { get { return new IfSharePointUser_(m_web.CurrentUser); } }

        /// <summary>
        /// EnsureUser adds the user to the site if needed; the user is resolved when the query
        /// runs.
        /// </summary>
        public IfSharePointUser EnsureUser(string logonName) { return new IfSharePointUser_(m_web.EnsureUser(logonName)); }

        public IfSharePointFile GetFileByUrl(string fileUrl) { return new IfSharePointFile_(m_web.GetFileByUrl(fileUrl)); }

        public IfSharePointFolder GetFolderByServerRelativeUrl(string serverRelativeUrl) { return new IfSharePointFolder_(m_web.GetFolderByServerRelativeUrl(serverRelativeUrl)); }

        public string Url { get { return m_web.Url; } }

        public IfSharePointRoleDefinitionCollection RoleDefinitions { get { return SharePointRoleDefinitionCollection.CreateInstance(m_web.RoleDefinitions); } }
    }

    public interface IfSharePointListCollection
    {
        Microsoft.SharePoint.Client.ListCollection Object { get; }

        int Count { get; }

        IfSharePointList this[int index] { get; }


        /// <summary>
        /// Finds the list by its title; a missing list shows up as an error at ExecuteQuery.
        /// </summary>
        IfSharePointList GetByTitle(string title);
    }

    public class IfSharePointListCollection_ : IfSharePointListCollection
    {
        protected ListCollection m_listCollection;

        public IfSharePointListCollection_(ListCollection listCollection)
        {
            m_listCollection = listCollection;
        }

        public ListCollection Object { get { return m_listCollection; } }

        public int Count { get { return m_listCollection.Count; } }

        public IfSharePointList this[int index] { get { return new IfSharePointList_(m_listCollection[index]); } }

        public IfSharePointList GetByTitle(string title)
        {
            return new IfSharePointList_(m_listCollection.GetByTitle(title));
        }
    }

    public interface IfSharePointList
    {
        Microsoft.SharePoint.Client.List Object { get; }
        IfSharePointFolder RootFolder { get; }
        string Title { get; }


    }

    public class IfSharePointList_ : IfSharePointList
    {
        protected List m_list;

        public IfSharePointList_(List list)
        {
            m_list = list;
        }

        public List Object { get { return m_list; } }

        public IfSharePointFolder RootFolder { get { return new IfSharePointFolder_(m_list.RootFolder); } }

        public string Title { get { return m_list.Title; } }
    }


    public interface IfSharePointInputStream
    {
        Int64 TextByteLength { get; }

        void Read(IfSharePointClientContext input);
    }

    public class IfSharePointInputStream_ : IfSharePointInputStream
    {
        protected IfIWorkStream m_stream;
        /// <summary>
        /// The next write offset into m_streamBuffer, advanced by what each Read returns.
        /// </summary>
        protected Int64 m_streamReadPosition = 0;
        protected Byte[] m_streamBuffer = null;

        public IfSharePointInputStream_(IfIWorkStream stream)
        {
            m_stream = stream;
        }

        public Int64 TextByteLength { get { return m_stream.Object.Length; } }

        /// <summary>
        /// The first call allocates a buffer of the full stream length; each call then reads from
        /// the current offset into the rest of it, so a 1000-byte stream that returns 600 and then
        /// 400 is filled in two calls.
        /// </summary>
        public void Read(IfSharePointClientContext input)
        {
            if (m_streamBuffer == null)
            {
                m_streamBuffer = new Byte[TextByteLength];
            }
            int streamRead = m_stream.Read(m_streamBuffer, (int)m_streamReadPosition, (int)(TextByteLength - m_streamReadPosition));
            if (m_streamBuffer.Length >= streamRead)
            {
                m_streamReadPosition += streamRead;
            }
        }

    }
}
