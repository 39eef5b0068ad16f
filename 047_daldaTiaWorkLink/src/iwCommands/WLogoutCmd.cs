using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Signs the current user out of every registered server that is connected.
    /// </summary>
    public class WLogoutCmd : WBaseCommand
    {
        public WLogoutCmd()
        {
            Name = "daldaTia.iwCommands.WLogoutCmd";
        }

        public override long Execute()
        {
            base.Execute();
            IWDaldaTiaServers servers = WServerMgr.InstanceEx.AllServers;
            for (int i = 0; i < (servers?.Count ?? 0); i++)
            {
                IWDaldaTiaServer server = servers.Item(i);
                if (server.Connected)
                {
                    Log.Info("log out of " + server.Display_name);
                    server.Logout();
                }
            }
            return 0;
        }
    }
}
