using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.Work.Link
{
    public abstract partial class LinkHandler<T> where T : class
    {
        /// <summary>
        /// Loads the registered servers (the user's server configuration) so that the repair and
        /// lookup calls that follow see the servers registered now.
        /// </summary>
        protected virtual void InitServerManager()
        {
            IWDaldaTiaServers servers = WServerMgr.InstanceEx.AllServers;
            Log.Debug(string.Format("registered servers: {0}", servers?.Count ?? 0));
        }
    }
}
