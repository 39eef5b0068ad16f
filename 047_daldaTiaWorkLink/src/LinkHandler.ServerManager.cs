using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.Work.Link
{
    public abstract partial class LinkHandler<T> where T : class
    {
        /// <summary>
        /// Loads the registered servers (the user's server configuration) and connects them, so that
        /// the repair and lookup calls that follow see the servers registered now and their
        /// libraries (a library is matched only on a connected server).
        /// </summary>
        protected virtual void InitServerManager()
        {
            IWDaldaTiaServers servers = WServerMgr.InstanceEx.AllServers;
            Log.Debug(string.Format("registered servers: {0}", servers?.Count ?? 0));
            for (int i = 0; i < (servers?.Count ?? 0); i++)
            {
                IWDaldaTiaServer server = servers.Item(i);
                WServerMgr.InstanceEx.SnapConnect(null, ref server);
            }
        }
    }
}
