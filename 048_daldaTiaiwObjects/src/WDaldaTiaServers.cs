/*
 * Keeps an ordered, COM-visible list of server objects keyed by display name. Add is the only path
 * into the list, and it drops nulls, empty names and names already present, so a lookup through
 * ItemByID meets at most one match. AppendWObjects feeds another collection through Add, while
 * Item, Count and enumeration all read the same list.
 */
using daldaTia.IWInterfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace daldaTia.iwObjects
{
    [Serializable,
    ClassInterface(ClassInterfaceType.None),
    Guid("7CB24648-8AA8-42C5-91C6-DEE1FD73BAFB"), ComVisible(true)]
    public class WDaldaTiaServers : daldaTia.IWInterfaces.IWDaldaTiaServers, System.Collections.IEnumerable
    {
        public WDaldaTiaServers()
        {
        }

        /// <summary>
        /// Compares the id with each server's Display_name ordinally, so case matters, and returns
        /// the first match or null when nothing matches.
        /// </summary>
        public virtual daldaTia.IWInterfaces.IWDaldaTiaServer ItemByID(string id)
        {
            foreach (daldaTia.IWInterfaces.IWDaldaTiaServer server in m_list)
            {
                if (string.CompareOrdinal(server.Display_name, id) == 0)
                {
                    return server;
                }
            }

            return null;
        }

        /// <summary>
        /// An index outside 0..Count-1 yields null rather than an exception.
        /// </summary>
        public virtual daldaTia.IWInterfaces.IWDaldaTiaServer Item(int index)
        {
            if (index >= 0 && index < m_list.Count)
            {
                return m_list[index];
            }
            return null;
        }

        public virtual int Count
        {
            get { return m_list.Count; }
        }

        public virtual System.Collections.IEnumerator GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        public virtual void Add(daldaTia.IWInterfaces.IWDaldaTiaServer server)
        {
            if (server != null && !string.IsNullOrEmpty(server.Display_name) &&
                ItemByID(server.Display_name) == null)
            {
                m_list.Add(server);
            }
        }

        /// <summary>
        /// Every entry goes through Add, so names already held here, or repeated inside colObjects,
        /// are skipped and only the first of each is kept.
        /// </summary>
        public virtual void AppendWObjects(daldaTia.IWInterfaces.IWDaldaTiaServers colObjects)
        {
            if (colObjects != null && colObjects.Count > 0)
            {
                foreach (daldaTia.IWInterfaces.IWDaldaTiaServer server in
                    (System.Collections.IEnumerable)colObjects)
                {
                    Add(server);
                }
            }
        }

        public virtual void Clear()
        {
            m_list.Clear();
        }

        readonly System.Collections.Generic.List<daldaTia.IWInterfaces.IWDaldaTiaServer> m_list =
            new List<daldaTia.IWInterfaces.IWDaldaTiaServer>();
    }
}
