using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
    public class WAddinLogout : IWAddinLogout
    {
        /// <summary>
        /// Implementation of API from IWAddinLogout interface.
        /// 
        /// </summary>
        /// <param name="serversToLogout">List of daldaTia servers to log out of </param>
        public void LogoutServers(IWDaldaTiaServers serversToLogout)
        {
            // A null list is ignored. Each server is logged out in enumeration order, and an
            // exception from one stops the remaining logouts.
            if (serversToLogout != null)
            {
                foreach (IWDaldaTiaServer server in serversToLogout)
                {
                    server.Logout();
                }
            }
        }

    }
}
