/*
 * Resolves users through REST calls on the connector and keeps converted users in a per-agent
 * cache keyed by lowercase user id and database. LookupUsers runs a users query against the login
 * user's preferred database and caches every user it converts. GetUser answers from the login user
 * object first, then the cache, then a single-user request. GetLoginUser asks the server for the
 * current user on each call and bypasses the cache. An empty database argument means the login
 * user's preferred database throughout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.RestServices;

namespace daldaTia.iwObjects
{
    public class WRestUserAgent : WRestOnlineAgentBase, IWRestUserAgent, IDisposable
    {
        /// <summary>
        /// Created in the constructor and owned by this agent, so each agent instance has its own
        /// cache.
        /// </summary>
        private WUserCache UserCache { get; set; }

        public static Func<IWRestConnector, IWRestUserAgent> CreateInstance { get; set; } = (c) => new WRestUserAgent(c);

        public WRestUserAgent(IWRestConnector c) : base(c)
        {
            this.UserCache = new WUserCache();
        }

        #region IWRestUserAgent implementation

        public IWUser[] LookupUsers(IWRestQuery query)
        {
            Log.TraceEnter();

            // A null query and a query with no entries are both rejected with
            // ArgumentNullException.
            if (query == null || !query.Any())
            {
                throw new ArgumentNullException("query");
            }

            List<IWUser> found = new List<IWUser>();
            string database = RestConnector.LoginUser.preferred_database;
            WRestUsers usersApiRequest = new WRestUsers(database) { Connector = RestConnector };
            usersApiRequest.Query.Add(query);

            var usersApiResponse = usersApiRequest.Get();
            PostRequest(usersApiRequest);

            // A null response or an empty item list yields an empty array, not null. Users the
            // converter returns null for are skipped.
            if (usersApiResponse?.Items != null && usersApiResponse.Items.Any())
            {
                foreach (var data in usersApiResponse.Items)
                {
                    var user = WRestConvert.ToWUser(data);
                    if (user != null)
                    {
                        this.UserCache.Add(user, database);
                        found.Add(user);
                    }
                }
            }

            Log.TraceExit(string.Format("{0}", found.Count));
            return found.ToArray();
        }

        public IWUser GetUser(string userId)
        {
            return GetUser(userId, String.Empty);
        }

        public IWUser GetUser(string userId, string database)
        {
            Log.TraceEnter();

            if (string.IsNullOrEmpty(userId))
            {
                throw new ArgumentNullException("userId");
            }

            if (string.IsNullOrEmpty(database))
            {
                database = RestConnector.LoginUser.preferred_database;
            }

            // return login user object if userId is same
            if (userId.Equals(RestConnector.LoginUser.id, StringComparison.InvariantCultureIgnoreCase) &&
                database.Equals(RestConnector.LoginUser.preferred_database, StringComparison.InvariantCultureIgnoreCase))
            {
                Log.TraceExit("return login user object");
                return RestConnector.LoginUser;
            }

            // lookup in the cache first
            IWUser user = this.UserCache.GetCachedUser(userId, database);
            // Cache keys are lowercased, so an id or database that differs only in case still hits
            // an entry added by an earlier lookup.
            if (user != null)
            {
                Log.Debug($"got user object from cache, user id: {userId}, database: {database}");
                Log.TraceExit();

                return user;
            }

            var request = new WRestUser(database, userId) { Connector = RestConnector };
            var response = request.Get();
            PostRequest(request);

            // A null response or item leaves user null. Only a converted user is cached, so a
            // failed lookup goes to the server again on the next call.
            if ((user = WRestConvert.ToWUser(response?.Item)) != null)
            {
                this.UserCache.Add(user, database);
            }

            Log.TraceExit(user?.id ?? "");
            return user;
        }

        public IWUser GetLoginUser()
        {
            return GetLoginUser(String.Empty);
        }

        public IWUser GetLoginUser(string database)
        {
            Log.TraceEnter();

            if (string.IsNullOrEmpty(database))
            {
                database = RestConnector.LoginUser.preferred_database;
            }

            var userMeRequest = new WRestUserMe(database) { Connector = RestConnector };
            var userMeResponse = userMeRequest.Get();
            PostRequest(userMeRequest);

            // The result is neither cached nor compared with RestConnector.LoginUser. The log
            // records only whether share_jwt is empty, never its value.
            var user = WRestConvert.ToWUser(userMeResponse?.Item);
            Log.Debug("share_jwt: " + (string.IsNullOrEmpty(user?.share_jwt) ? "empty" : "not empty"));

            Log.TraceExit(user?.id ?? "");

            return user;
        }

        #endregion

        #region IDispose implementation

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Maps (user id, database) pairs to users. Both parts are lowercased with the invariant
        /// culture before use, which makes lookups case-insensitive. The value 43200 is passed
        /// unchanged to the WRestAgentCache base.
        /// </summary>
        public class WUserCache : WRestAgentCache<Tuple<string, string>, IWUser>
        {
            public WUserCache() : base(43200)
            {
            }

            public IWUser GetCachedUser(string id, string database)
            {
                // Empty arguments throw instead of returning null, so callers must resolve the
                // database beforehand, as GetUser does.
                if (string.IsNullOrEmpty(id))
                {
                    throw new ArgumentNullException("id");
                }

                if (string.IsNullOrEmpty(database))
                {
                    throw new ArgumentNullException("database");
                }

                return Get(new Tuple<string, string>(id.ToLowerInvariant(), database.ToLowerInvariant()));
            }

            public void Add(IWUser wUser, string database)
            {
                if (wUser == null)
                {
                    throw new ArgumentNullException("wUser");
                }

                if (string.IsNullOrEmpty(database))
                {
                    throw new ArgumentNullException("database");
                }

                // A user whose id and database match an existing entry in any letter case produces
                // the same key; how a repeat is handled is left to the base Add.
                base.Add(new Tuple<string, string>(wUser.id.ToLowerInvariant(), database.ToLowerInvariant()), wUser);
            }

            protected override bool KeyEquals(Tuple<string, string> x, Tuple<string, string> y)
            {
                // Plain string equality is enough here because both parts were lowercased when the
                // key was built.
                return x.Item1 == y.Item1 && x.Item2 == y.Item2;
            }

            protected override int GetKeyHashCode(Tuple<string, string> obj)
            {
                // Combines the two hashes with XOR. Swapped pairs hash alike, but KeyEquals still
                // tells them apart.
                return obj.Item1.GetHashCode() ^ obj.Item2.GetHashCode();
            }
        }
    }
}
