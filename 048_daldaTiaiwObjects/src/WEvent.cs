/*
 * Holds an event ID, the action to run for it and an optional assembly name, trimming surrounding
 * whitespace from each value as it is stored. DefaultMember makes EventId the default member for
 * late-bound callers.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    [Serializable]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("118513AF-05DB-40CC-ADDB-682014FAD316")]
    [DefaultMember("EventId")]
    public sealed class WEvent : IWEvent
    {
        string m_eventId;
        string m_onAction;
        string m_assemblyName;

        public WEvent()
        {
            m_eventId = null;
            m_onAction = null;
            m_assemblyName = null;
        }

        /// <summary>
        /// When EventId or OnAction is null or empty, the constructor returns before assigning
        /// anything, so all three fields stay null even if AssemblyName was given. A null
        /// AssemblyName is kept as null.
        /// </summary>
        public WEvent(string EventId, string OnAction, string AssemblyName)
        {
            if (string.IsNullOrEmpty(EventId) || string.IsNullOrEmpty(OnAction))
                return;
            m_eventId = EventId.Trim();
            m_onAction = OnAction.Trim();
            m_assemblyName = ((null == AssemblyName) ? AssemblyName : AssemblyName.Trim());
        }

        public string EventId
        {
            get 
            {
                return m_eventId;
            }
            set
            {
                // Null and empty values are stored unchanged, while whitespace-only text trims to
                // an empty string, so "  " becomes "".
                m_eventId = ((!string.IsNullOrEmpty(value)) ? value.Trim() : value);
            }
        }

        public string OnAction
        {
            get 
            {
                return m_onAction;
            }
            set
            {
                m_onAction = ((!string.IsNullOrEmpty(value)) ? value.Trim() : value);
            }
        }

        public string AssemblyName
        {
            get
            {
                return m_assemblyName;
            }
            set
            {
                m_assemblyName = ((!string.IsNullOrEmpty(value)) ? value.Trim() : value);
            }
        }
    }
}
