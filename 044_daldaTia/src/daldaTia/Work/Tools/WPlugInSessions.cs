/*
 * Holds IPlugInSession2 objects in a private list, in the order they were added. Callers can
 * index, count and enumerate them, find the preferred session, look one up by server name and log
 * every session out. At construction the collection creates its IPlugInSessionsFactory and passes
 * itself in, so the factory works on this live collection.
 */
namespace daldaTia.Work.Tools
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using daldaTia.Utilities;
    using daldaTia.IWInterfaces;

    /// <summary>
    /// collection of WSession objects
    /// </summary>
    public class WPlugInSessions :
        IPlugInSessions
    {
        private List<IPlugInSession2> Sessions { get; set; }

        /// <summary>
        /// initialize a new PlugInSessions instance
        /// </summary>
        public WPlugInSessions()
        {
            Sessions = new List<IPlugInSession2>();
            // The default factory keeps a reference to this collection, not a snapshot, so
            // sessions added later are visible to the pickers it builds.
            this.Factory = WPlugInSessionsFactory.CreateInstance(this);
        }

        #region public members

        public IPlugInSessionsFactory Factory { get; protected set; }

        /// <summary>
        /// Reads the list directly, so an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public IPlugInSession2 this[int index] => Sessions[index];

        public int Count => Sessions.Count;

        /// <summary>
        /// Returns the first session, in insertion order, whose IsPreferred is true. An empty list
        /// or no preferred session gives null.
        /// </summary>
        public IPlugInSession2 PreferredSession
        {
            get
            {
                IPlugInSession2 result = null;

                if (Sessions != null && Sessions.Any())
                {
                    foreach (var session in Sessions)
                    {
                        if (session.IsPreferred)
                        {
                            result = session;
                            break;
                        }
                    }
                }

                return result;
            }
        }

        public bool Contains(IPlugInSession2 item)
        {
            return Sessions.Contains(item);
        }

        public void Clear()
        {
            Sessions.Clear();
        }

        /// <summary>
        /// No checks are made, so duplicates are kept and counted twice.
        /// </summary>
        public void Add(IPlugInSession2 session)
        {
            Sessions.Add(session);
        }

        public int IndexOf(IPlugInSession2 item)
        {
            return Sessions.IndexOf(item);
        }

        /// <summary>
        /// Compares serverName case-insensitively with each session's derived server name and
        /// returns the first matching index, or -1 if none matches. A session with a blank Url that
        /// is reached before a match makes GetServerName throw.
        /// </summary>
        public int IndexOf(string serverName)
        {
            int rc = -1;

            for (int i = 0; i < Sessions.Count; i++)
            {
                if (0 == String.Compare(serverName, this.GetServerName(Sessions[i]), true))
                {
                    rc = i;
                    break;
                }
            }

            return rc;
        }

        /// <summary>
        /// Sessions stay in the list after logout. An exception from one Logout stops the loop, so
        /// the remaining sessions are not logged out.
        /// </summary>
        public void LogoutAll()
        {
            foreach (var session in Sessions)
            {
                session.Logout();
            }
        }
        #endregion // public members

        #region IEnumerable<IPlugInSession2> members

        public IEnumerator<IPlugInSession2> GetEnumerator()
        {
            return Sessions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Sessions.GetEnumerator();
        }
        #endregion // IEnumerable<IPlugInSession2> members

        #region private members

        /// <summary>
        /// The server name is UrlUtil.GetRelativeUrl applied to session.Url. A null or whitespace
        /// Url throws ArgumentNullException instead of producing a name.
        /// </summary>
        private string GetServerName(IPlugInSession2 session)
        {
            if (String.IsNullOrWhiteSpace(session.Url))
                throw new ArgumentNullException("session", "null session Url");

            return daldaTia.Utilities.UrlUtil.GetRelativeUrl(session.Url, true);
        }

        #endregion // private members
    } // end of class WPlugInSessions
}
