using daldaTia.IWInterfaces;
using daldaTia.iwObjects;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// The connect command WServerMgr.SnapConnect runs: logs in to the server handed in, else to
    /// the one the "daldaTia.Selected.ServerName" context item names, else to the preferred one,
    /// and hands back the connected server. The sign-in asks when it needs to (the user can cancel).
    /// </summary>
    public class WConnectCmd : WBaseCommand, IWRequestServer
    {
        public WConnectCmd()
        {
            Name = "daldaTia.iwCommands.WConnectCmd";
        }

        public IWDaldaTiaServer daldaTiaServer { get; set; }

        public override long Execute()
        {
            base.Execute();
            IWDaldaTiaServer server = daldaTiaServer;
            if (server == null)
            {
                string serverName = ContextItems?.ObjectByName("daldaTia.Selected.ServerName") as string;
                server = string.IsNullOrEmpty(serverName) ? WServerMgr.Instance.PreferredServer : WServerMgr.Instance.GetServerByServerName(serverName);
            }
            if (server == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.iwNotConnected;
                return -1;
            }

            int ret = server.AutoLogin(out _, out _);
            if (ret == 1)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.iwCanceled;
                return 1;
            }
            daldaTiaServer = server;
            CommandExecuteStatus = ret == 0 ? IWCommandExecuteStatus.iwSucceeded : IWCommandExecuteStatus.iwFailed;
            return ret == 0 ? 0 : -1;
        }
    }
}
