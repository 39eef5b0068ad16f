/*
 * Holds IWEvent objects in an ordered list and also in a hashtable keyed by the lowercased event
 * id, so one event can be fetched by position or by id. Add writes each event to both stores, and
 * every removal method takes it out of both, so Count and the id lookup stay in step. Ids match
 * without regard to case.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [Guid("0D29EA29-6FAE-40A7-AEA2-138DCCA57078")]
    [ComVisible(true)]
    [Serializable]
    [DefaultMemberAttribute("Count")]
    public sealed class WEvents : IWEvents
    {
        /// <summary>
        /// Gives insertion order and index access; ItemByIndex, RemoveByIndex and enumeration read
        /// this list.
        /// </summary>
        private ArrayList m_aWSEvent;
        /// <summary>
        /// Maps each lowercased EventId to the same event object held in the list.
        /// </summary>
        private Hashtable m_aWSEventHash;

        public WEvents()
        {
            m_aWSEvent = new ArrayList();
            m_aWSEventHash = new Hashtable();
        }

        #region IWEvents Interface
        /// <summary>
        /// Only the upper bound is checked here. A negative index reaches the ArrayList indexer,
        /// which throws its own ArgumentOutOfRangeException.
        /// </summary>
        public IWEvent ItemByIndex(int index)
        {
            if (index >= m_aWSEvent.Count)
            {
                throw new RangeException(RangeException.RangeErrors.IndexOutOfRange);
            }

            return (IWEvent)m_aWSEvent[index];
        }

        public IWEvent ItemByEventId(string EventId)
        {
            if (string.IsNullOrEmpty(EventId))
                return null;

            // Trimmed and lowercased before lookup, so " Evt1 " finds an event that was added as
            // "EVT1".
            string strKey = EventId.Trim().ToLowerInvariant();
            if (m_aWSEventHash.Contains(strKey))
                return m_aWSEventHash[strKey] as IWEvent;
            else
                return null;
        }


        public void Add(IWEvent wsEvent)
        {
            // A null event or one with an empty id is skipped without error and is not counted.
            if (wsEvent == null  || string.IsNullOrEmpty(wsEvent.EventId)) return;

            string strKey = wsEvent.EventId.ToLowerInvariant();
            // Ids that differ only in case clash: adding "evt1" after "Evt1" throws
            // ObjectAlreadyExists.
            if (m_aWSEventHash.ContainsKey(strKey))
            {
                throw new CollectionException(CollectionException.CollectionErrors.ObjectAlreadyExists);
            }
            m_aWSEvent.Add(wsEvent);
            m_aWSEventHash.Add(strKey, wsEvent);
        }

        public void RemoveByEventId(string EventId)
        {
            if (string.IsNullOrEmpty(EventId)) return;

            string strKey = EventId.Trim().ToLowerInvariant();
            if (m_aWSEventHash.ContainsKey(strKey))
            {
                IWEvent e = m_aWSEventHash[strKey] as IWEvent;
                // Removes from both stores together, so the list and the hash keep the same
                // members.
                if (e != null && m_aWSEvent.Contains(e))
                {
                    m_aWSEvent.Remove(e);
                    m_aWSEventHash.Remove(strKey);
                }
            }
        }

        public void RemoveByObject(object WSEvent)
        {
            if (WSEvent == null)
                return;

            // An object that is in the list but is not an IWEvent returns at the next check and
            // stays stored.
            if (m_aWSEvent.Contains(WSEvent))
            {
                var obj = WSEvent as IWEvent;
                if (obj == null) return;

                m_aWSEventHash.Remove(obj.EventId.ToLowerInvariant());
                m_aWSEvent.Remove(WSEvent);
            }
        }

        public void RemoveByIndex(int index)
        {
            if (index >= m_aWSEvent.Count)
            {
                throw new RangeException(RangeException.RangeErrors.IndexOutOfRange);
            }

            // If the entry at this index is not an IWEvent, nothing is removed.
            IWEvent e = m_aWSEvent[index] as IWEvent;
            if (e != null)
            {
                m_aWSEventHash.Remove(e.EventId.ToLowerInvariant());
                m_aWSEvent.RemoveAt(index);
            }
        }

        public void Clear()
        {
            if (m_aWSEvent != null)
            {
                m_aWSEvent.Clear();
            }
            if (m_aWSEventHash != null)
            {
                m_aWSEventHash.Clear();
            }
        }

        public int Count
        {
            get { return m_aWSEvent.Count; }
        }

        /// <summary>
        /// Enumerates in insertion order, as later shifted by removals.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_aWSEvent.GetEnumerator();
        }
        #endregion
    }
}
