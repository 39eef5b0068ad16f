/*
 * Represents a session on one server, listing one library wrapper per database name and resolving
 * coauthored documents by checkout URL. The session is OK whenever it holds a server, and every
 * wrapper it creates shares that same server connection.
 */
using System.Collections.Generic;
using System;
using daldaTia.IWInterfaces;
using SolleNix.Extension.CoAuthor;
using daldaTia.Utilities;

namespace Com.daldaTia.iwCommandUtilities
{
    public class IWorkSession : IWorkObject, IfIWorkSession
    {
        public static Func<IWDaldaTiaServer, IfIWorkSession> CreateInstance = (s) => { return new IWorkSession(s); };

        private IWorkSession() { }
        public IWorkSession(IWDaldaTiaServer s) : base(s) { }

        public IfIWorkLibrary[] Libraries
        {
            get
            {
                var libraries = new List<IfIWorkLibrary>();
                // Builds a new array on each read, in the order of Server.Databases. A null server
                // throws here.
                foreach (string name in Server.Databases)
                    libraries.Add(IWorkLibrary.CreateInstance(Server, name));
                return libraries.ToArray();
            }
        }

        public object SessionObject { get { throw new NotImplementedException(); } }
        public string UserID        { get { return Server.LoginUser.id; } }
        public override bool   IsOK { get { return Server != null; } }
        public override string ObjectID { get { throw new System.NotImplementedException(); } }

        public IfIWorkDocument GetCoauthoredDocument(string checkoutUrl, string portableRoot)
        {
            Log.TraceEnter();
            // TraceExit is logged before the null check. A null lookup result returns null to the
            // caller instead of a wrapper.
            IWDocument doc = IWorkDocument.GetCoauthoredDocument(checkoutUrl, Server, portableRoot);
            Log.TraceExit();
            if (doc != null)
                return IWorkDocument.CreateInstance(doc, Server);
            return null;
        }
    }
}
