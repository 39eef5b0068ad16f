/*
 * Loads the saved servers and returns the preferred one by ref, saves one server per call, and
 * raises RefreshServerInstance.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWUserConfigureFile
    {
        IWDaldaTiaServers Load(ref IWDaldaTiaServer preferredServer);        
        void Save(IWDaldaTiaServer server);
        event EventHandler<RefreshServerInstanceEventArgs> RefreshServerInstance;
    }
}
