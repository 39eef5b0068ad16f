/*
 * Represents one named library on a server connection, exposing its login user and the server's
 * display name and looking up users through the server's REST user agent. Instances come from the
 * CreateInstance delegate, which is the only shown place that sets Name. All three public lookups
 * funnel into one private method that builds a query with a single key plus a result limit.
 */
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using SolleNix.Extension.CoAuthor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.daldaTia.iwCommandUtilities
{
    public class IWorkLibrary : IWorkObject, IfIWorkLibrary
    {
        private const string QUERY_PARAM_LIMIT = "limit";

        private IWorkLibrary() { }
        public IWorkLibrary(IWDaldaTiaServer s) : base(s) { }

        public       object         LibraryObject { get { throw new NotImplementedException(); } }
        public       IfIWorkUser    LoginUser     { get { return IWorkUser.CreateInstance(Server.LoginUser, Server); } }
        public       string         Name          { get; private set; }
        public       string         ServerName    { get { return Server.Display_name; } }
        /// <summary>
        /// Requires both a server and a non-empty name, so a library created through the private
        /// constructor or with an empty name reports not OK.
        /// </summary>
        public override bool        IsOK          { get { return Server != null && !string.IsNullOrEmpty(Name); } }
        public override string      ObjectID      { get { throw new NotImplementedException(); } }

        public IfIWorkUser[] LookupUser(string user)
        {
            return LookupUser("query", user);
        }

        private IfIWorkUser[] LookupUser(string queryKey, string queryValue)
        {
            var users = new List<IfIWorkUser>();
            // The null-conditional chain turns a missing server, agency or agent into null, which
            // becomes an empty array instead of an exception. The result count is capped by
            // CoAuthorPreferences.UserLookupMaxResults.
            var wus = Server?.RestAgency?.UserAgent?.LookupUsers(new WRestQuery().Add(queryKey, queryValue)
                                                                                  .Add(QUERY_PARAM_LIMIT, CoAuthorPreferences.UserLookupMaxResults));
            if (wus != null && wus.Any())
                foreach (var wu in wus)
                    users.Add(IWorkUser.CreateInstance(wu, Server));
            return users.ToArray();
        }

        public IfIWorkUser[] LookupUserByFullName(string fullName)
        {
            // Same lookup path as LookupUser, with the "full_name" key instead of the general
            // "query" key.
            return LookupUser("full_name", fullName);
        }

        public IfIWorkUser[] LookupUserByID(string id)
        {
            // Searches by the "alias" key.
            return LookupUser("alias", id);
        }

        public string ProfileCaption(int profileID)
        {
            Log.TraceEnter();
            // The int is cast to WSProfileAttributeID without a range check, and the library Name
            // scopes the caption. Unlike the lookups, this call dereferences Server directly, so a
            // null server throws.
            string name = Server.RestAgency.SettingAgent.GetProfileCaption((WSProfileAttributeID)profileID, Name);
            Log.TraceExit(name);
            return name;
        }

        /// <summary>
        /// Name has a private setter, so it can be set here through the object initializer.
        /// </summary>
        public static Func<IWDaldaTiaServer, string, IfIWorkLibrary> CreateInstance = (s, n) => { return new IWorkLibrary(s) { Name = n }; };
    }
}
