/*
 * Base for agents that need a REST connector, which must be non-null at construction. It also lets
 * them notify desktop client windows: NotifyClient posts a string to windows found by two names,
 * in turn.
 */
using System;

namespace daldaTia.iwObjects
{
    using IWInterfaces;
    using Utilities;

    /// <summary>
    /// rest agent for online server only
    /// </summary>
    public abstract class WRestOnlineAgentBase : WRestAgentBase
    {
        protected IWRestConnector RestConnector { get; set; }

        protected WRestOnlineAgentBase( IWRestConnector c)
        {
            this.RestConnector = c ?? throw new ArgumentNullException("c", "null IWRestConnector object");
        }

        #region NotifyClient
        protected void NotifyClient( string v)
        {
            NotifyClient(v, "NRTWindow");
            NotifyClient(v, "DaldaTiaWndClass");
        }

        private void NotifyClient( string v, string wndName)
        {
            IntPtr handle = StaticMethods.FindWindow(wndName, null);
            if (handle != IntPtr.Zero)
            {
                // The string travels as a global atom id. If posting fails, the atom is deleted
                // here; on success it is not deleted here.
                short a = StaticMethods.GlobalAddAtom(v);
                if (StaticMethods.PostMessage(handle, 1025u, IntPtr.Zero, new IntPtr(a)))
                {
                    Log.Debug("notified classic client with Window named " + wndName);
                    return;
                }

                StaticMethods.GlobalDeleteAtom(a);
            }
        }
        #endregion
    }
}
